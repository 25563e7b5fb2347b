// サマリ: 
//     System.Collections.Specialized.NameValueCollection クラスの拡張クラスです。
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Text;
using System.Web;

namespace ValriTia
{
        // サマリ: 
        //     System.Collections.Specialized.NameValueCollection クラスの拡張クラスです。
    /// <summary>NameValueCollection with helpers that write its pairs as URL-encoded POST data.</summary>
    [DebuggerDisplay("Count = {Count}")][DebuggerTypeProxy(typeof(CustomNameValueCollection.NameValueCollectionDebugView))]
    public class CustomNameValueCollection : NameValueCollection
    {
        /// <summary>
        /// Creates an empty collection that uses the base class's default key comparison.
        /// </summary>
        public CustomNameValueCollection()
        {
        }

        /// <summary>
        /// Keys are matched with prmEqualityComparer; a case-insensitive comparer, for example,
        /// makes "Id" and "id" one key.
        /// </summary>
        public CustomNameValueCollection(IEqualityComparer prmEqualityComparer)
            : base(prmEqualityComparer)
        {
        }

        /// <summary>
        /// Replaces the value at position prmIndex among the values of prmKey and returns this
        /// collection, so calls can be chained.
        /// </summary>
        public CustomNameValueCollection SetValue(string prmKey, int prmIndex, string prmNewValue)
        {

            // GetValues gives null for a missing key, and also for a key whose only value is null,
            // so in both cases nothing changes.
            string[] arrayValue = this.GetValues(prmKey);
            if (arrayValue == null)
            {
                return this;
            }

            // An index at or past the number of values leaves the collection unchanged. A negative
            // index passes this test and then throws.
            if (arrayValue.Length > prmIndex)
            {
                arrayValue[prmIndex] = prmNewValue;
                // Removing the key and adding every value back keeps the order of the values. It
                // moves the key to the end of the key order, and both GetUrlEncodedString
                // overloads follow that order.
                this.Remove(prmKey);

                foreach(string str in arrayValue)
                {
                    this.Add(prmKey, str);
                }
            }

            return this;
        }

        // サマリ: 
        //     System.Collections.Specialized.NameValueCollection の
        //     すべてのキーと値を 1 つにまとめた文字列を返します。
        //
        // パラメーター:
        //   prmEnc: URLエンコードに使用するエンコーディング。
        //
        // 戻り値:
        //     すべてのキーと値を、"&" で区切った文字列。
        public string GetUrlEncodedString(Encoding prmEnc)
        {

            string result = "";
            // Get(i) joins several values of one key with commas, which are encoded as "%2c". For
            // example, values "1" and "2" under "a" give "a=1%2c2", and a space is sent as "+".
            for (int i = 0; i < this.Count; i++)
            {

                //最終項目じゃない場合
                if (i != this.Count - 1)
                {
                    // Every pair except the last is followed by "&", so an empty collection gives
                    // "" and one pair gives "k=v".
                    result += HttpUtility.UrlEncode(this.GetKey(i), prmEnc) + "=" + HttpUtility.UrlEncode(this.Get(i), prmEnc) + "&";
                }
                else
                {
                    result += HttpUtility.UrlEncode(this.GetKey(i), prmEnc) + "=" + HttpUtility.UrlEncode(this.Get(i), prmEnc);
                }
            }

            return result;
        }

        /// <summary>
        /// 自身が持つコレクションをPost用文章に変更する。
        /// </summary>
        /// <param name="prmSeparate">値が複数ある場合はあるだけ添字分回す。</param>
        /// <returns></returns>
        public string GetUrlEncodedString(Encoding prmEnc, bool prmSeparate)
        {

            string result = "";

            for (int i = 0; i < this.Count; i++)
            {
                // With prmSeparate set to true, each value is sent as its own key=value pair, for
                // example "a=1&a=2" instead of "a=1%2c2". A key added with a null value has no
                // values and is sent once as "key=", as without prmSeparate.
                if (prmSeparate)
                {
                    string[] valueArr = this.GetValues(i) ?? new string[] { null };

                    foreach (string val in valueArr)
                    {
                        result += System.Web.HttpUtility.UrlEncode(this.GetKey(i), prmEnc) + "=" +
                                            System.Web.HttpUtility.UrlEncode(val, prmEnc) + "&";
                    }

                }
                else
                {
                    result += System.Web.HttpUtility.UrlEncode(this.GetKey(i), prmEnc) + "=" +
                                            System.Web.HttpUtility.UrlEncode(this.Get(i), prmEnc) + "&";
                }

            }

            // The loop leaves one "&" after the last pair, and only that one is cut off. An empty
            // collection stays "".
            if (result.Length > 0)
            {
                if (result.Substring(result.Length - 1, 1) == "&")
                {
                    result = result.Substring(0, result.Length - 1);
                }
            }

            return result;

        }

        /// <summary>
        /// Nvcを見る為のデバック用クラス
        /// </summary>
        internal class NameValueCollectionDebugView
        {
            /// <summary>
            /// Collection whose pairs the debugger shows in place of the raw collection.
            /// </summary>
            private NameValueCollection nameValueCollection;

            public NameValueCollectionDebugView(NameValueCollection prmNameValueCollection)
            {
                this.nameValueCollection = prmNameValueCollection;
            }

            /// <summary>
            /// RootHidden shows the array's elements directly under the collection, one row per
            /// key.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public KeyValuePair<string, string>[] Keys
            {
                get
                {
                    KeyValuePair<string, string>[] result = new KeyValuePair<string, string>[this.nameValueCollection.Count];
                    for (int i = 0; i < this.nameValueCollection.Count; i++)
                    {
                        // Get(i) shows a key's values joined by commas, the same way
                        // GetUrlEncodedString sends them without prmSeparate.
                        result[i] = new KeyValuePair<string, string>(this.nameValueCollection.GetKey(i), this.nameValueCollection.Get(i));
                    }

                    return result;

                }
            }
        }

    }
}
