/*
 * A named, ordered list that callers fill with Add and read back in insertion order by
 * enumeration. The group name is fixed at construction, and no item can be removed.
 */
using System.Collections.Generic;

namespace ValriTia
{
    // 投稿配信用のファイルとテキストのデータを管轄するクラス.
    public class PostFileAndTextData<T> : IEnumerable<T>
    {
        // データのカウントを返す.
        public int Count
        {
            get { return groupList.Count; }
        }

        /// <summary>
        /// Performs no checks, so duplicates are kept, and so are nulls when T is a reference type.
        /// </summary>
        public void Add(T prmItem)
        {
            groupList.Add(prmItem);
        }

        /// <summary>
        /// コレクションを反復処理する列挙子を返す
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            return groupList.GetEnumerator();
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
        ///  コンストラクタ -PostFileAndTextData
        /// </summary>
        public PostFileAndTextData(string prmGroupName)
        {
            // A null name is stored as is; GroupName then returns null.
            groupName = prmGroupName;
        }

        /// <summary>
        /// データ名を取得.
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
        }

        /// <summary>
        /// データリスト.
        /// </summary>
        List<T> groupList = new List<T>();

        /// <summary>
        /// データ名.
        /// </summary>
        string groupName;
    }
}
