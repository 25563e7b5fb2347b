/*
 * Holds a named, ordered collection of items for one posted field, plus an optional separator used
 * when the items' values are joined into one string. Each constructor stores the name, optionally
 * adds one item, and calls SetSeparateWord to turn a SeparateType into its character; after that
 * the separator cannot change, and only items can be added. GetValue and GetValues read each
 * item's public property named Value by reflection, so T is not constrained, but an item with no
 * such property adds nothing. That property's value must be non-null, because ToString is called
 * on it.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;

namespace ValriTia
{
    public class PostBaitaiData<T> : IEnumerable<T>
    {
        /// <summary>
        /// データの区切り文字.
        /// </summary>
        public enum SeparateType : int
        {
            /// <summary>
            /// データの区切り文字無し.
            /// </summary>
            Non = 0,

            /// <summary>
            /// 区切り文字はカンマ ,.
            /// </summary>
            Comma = 1,

            /// <summary>
            /// 区切り文字はコロン :.
            /// </summary>
            Colon = 2,

            /// <summary>
            /// 区切り文字はセミコロン ;.
            /// </summary>
            Semicolon = 3,

            /// <summary>
            /// 区切り文字はアンダーバー _.
            /// </summary>
            UnderBar = 4,

            /// <summary>
            /// 区切り文字はハイフン -.
            /// </summary>
            Hyphen = 5,

            /// <summary>
            /// 区切り文字はスラッシュ /.
            /// </summary>
            Slash = 6,

            /// <summary>
            /// 区切り文字は円マーク ￥.
            /// </summary>
            Yen = 7,

            /// <summary>
            /// 区切り文字は半角スペース.
            /// </summary>
            Space = 8,

            /// <summary>
            /// 区切り文字はアスタリスク *.
            /// </summary>
            Asterisk = 9
        }


        // データのカウントを返す.
        public int Count
        {
            get { return dataList.Count; }
        }

        /// <summary>
        /// アイテムをコレクションに追加
        /// </summary>
        /// <param name="prmItem"></param>
        public void Add(T prmItem)
        {
            dataList.Add(prmItem);
        }

        /// <summary>
        /// 区切り文字.
        /// </summary>
        public string SeparateWord
        {
            get { return separateWord; }
        }

        /// <summary>
        /// コレクションを反復処理する列挙子を返す
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            return dataList.GetEnumerator();
        }

        /// <summary>
        /// コレクションを反復処理する列挙子を返す
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// 投稿配信データ形式の値を取得.
        /// </summary>
        /// <returns></returns>
        public string GetValue()
        {
            string retv = "";

            // Reads only the first item, so the list must hold at least one; on an empty list the
            // indexer throws ArgumentOutOfRangeException, and a null item throws on GetType.
            T item = dataList[0];

            Type type = item.GetType();

            // The lookup is by exact, case-sensitive name; when no Value property exists, the
            // method returns an empty string.
            PropertyInfo propInfo = type.GetProperty("Value");
            if (propInfo != null)
            {
                retv = propInfo.GetValue(item, null).ToString();    // データがstringであるのを前提
            }

            return retv;
        }

        /// <summary>
        /// 投稿配信データ形式の値を取得.
        /// </summary>
        /// <param name="prmDataIndex"></param>
        /// <returns></returns>
        public string GetValue(int prmDataIndex)
        {
            string retv = "";

            // Only the upper bound is checked here. For example, with two items an index of 2
            // throws directly, while a negative index passes this check and the List indexer then
            // throws the same exception type.
            if (prmDataIndex < dataList.Count)
            {
                //ファイルデータのReflectionでの取り出し
                T item = dataList[prmDataIndex];
                Type type = item.GetType();
                PropertyInfo propInfo = type.GetProperty("Value");

                if (propInfo != null)
                {
                    retv = propInfo.GetValue(item, null).ToString();    // データがstringであるのを前提
                }
            }
            else
            {
                // もし、prmDataIndexが、dataListの要素数より大きかったら

                throw new ArgumentOutOfRangeException();
            }

            return retv;
        }

        /// <summary>
        /// 投稿配信データの値を取得.
        /// </summary>
        /// <param name="prmSeparateWord"></param>
        /// <returns></returns>
        public string GetValues(string prmSeparateWord)
        {
            // Appends the separator after every value, including the last. For example, items a
            // and b with "," give "a,b,", and with "" give "ab". An empty list gives "". A null
            // separator passes the != "" test, but StringBuilder.Append adds nothing for null, so
            // it behaves like "".
            StringBuilder sb = new StringBuilder();

            foreach (T data in dataList)
            {
                Type type = data.GetType();

                PropertyInfo propInfo = type.GetProperty("Value");  // PostBaitaiDataItemのValueの部分が指定されている.
                if (propInfo != null)
                {
                    sb.Append(propInfo.GetValue(data, null).ToString());

                    if (prmSeparateWord != "")
                    {
                        sb.Append(prmSeparateWord); // 区切り文字
                    }
                }
            }

            return sb.ToString();
        }

        // オーバーロード.
        public string GetValues()
        {
            // Same as the overload above, but uses the separator chosen at construction. For
            // example, Slash with items x and y gives "x/y/".
            StringBuilder sb = new StringBuilder();

            foreach (T data in dataList)
            {
                Type type = data.GetType();

                PropertyInfo propInfo = type.GetProperty("Value");  // PostBaitaiDataItemのValueの部分が指定されている.
                if (propInfo != null)
                {
                    sb.Append(propInfo.GetValue(data, null).ToString());

                    if (separateWord != "")
                    {
                        sb.Append(separateWord); // 区切り文字
                    }
                }
            }

            return sb.ToString();
        }


        // コンストラクタ - PostBaitaiData
        public PostBaitaiData(string prmDataName)
        {
            dataName = prmDataName;

            // Called in every constructor, so separateWord always reflects the requested type,
            // even when that type is Non.
            SetSeparateWord(SeparateType.Non);
        }

        // コンストラクタ - PostBaitaiData
        public PostBaitaiData(string prmDataName, T prmItem)
        {
            dataName = prmDataName;

            // Adds the first item immediately, so GetValue() can be called without a separate Add.
            dataList.Add(prmItem);

            SetSeparateWord(SeparateType.Non);
        }

        // コンストラクタ - PostBaitaiData
        public PostBaitaiData(string prmDataName, SeparateType prmSeparateType)
        {
            dataName = prmDataName;

            SetSeparateWord(prmSeparateType);
        }

        // コンストラクタ - PostBaitaiData
        public PostBaitaiData(string prmDataName, T prmItem, SeparateType prmSeparateType)
        {
            dataName = prmDataName;

            dataList.Add(prmItem);

            SetSeparateWord(prmSeparateType);
        }

        // データ名を取得.
        public string DataName
        {
            get { return dataName; }
        }

        /// <summary>
        /// 区切り文字があるかどうかを確認.
        /// </summary>
        public bool IsSeparate
        {
            get
            {
                // True for every SeparateType except Non, and false for any numeric value outside
                // the enum, since both map to an empty string.
                if (separateWord != "")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 区切り文字の設定.
        /// </summary>
        /// <param name="prmSeparateType"></param>
        void SetSeparateWord(SeparateType prmSeparateType)
        {
            // Maps each enum member to a one-character separator; Non and any value not listed
            // fall to the default case.
            switch (prmSeparateType)
            {
                case SeparateType.Comma:
                    separateWord = ",";
                    break;

                case SeparateType.Colon:
                    separateWord = ":";
                    break;

                case SeparateType.Semicolon:
                    separateWord = ";";
                    break;

                case SeparateType.UnderBar:
                    separateWord = "_";
                    break;

                case SeparateType.Hyphen:
                    separateWord = "-";
                    break;

                case SeparateType.Slash:
                    separateWord = "/";
                    break;

                case SeparateType.Yen:
                    // Yen produces a single backslash character.
                    separateWord = "\\";
                    break;

                case SeparateType.Space:
                    separateWord = " ";
                    break;

                case SeparateType.Asterisk:
                    separateWord = "*";
                    break;

                default:
                    separateWord = "";
                    break;
            }
        }

        /// <summary>
        /// データリスト.
        /// </summary>
        List<T> dataList = new List<T>();

        /// <summary>
        /// データ名.
        /// </summary>
        string dataName;

        /// <summary>
        /// 区切り文字.
        /// </summary>
        string separateWord = "";

    }
}
