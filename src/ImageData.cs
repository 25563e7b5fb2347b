using System.Collections.Generic;

namespace ValriTia
{
    /// <summary>
    /// 画像データのクラス.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ImageData<T> : IEnumerable<T>
    {
        /// <summary>
        /// データのカウントを返す.
        /// </summary>
        public int Count
        {
            // Counts the items added through Add; there is no way to remove an item.
            get { return imageDataList.Count; }
        }

        /// <summary>
        /// アイテムをコレクションに追加.
        /// </summary>
        /// <param name="prmItem"></param>
        public void Add(T prmItem)
        {
            imageDataList.Add(prmItem);
        }

        /// <summary>
        /// コレクションを反復処理する列挙子を返す.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            return imageDataList.GetEnumerator();
        }

        /// <summary>
        /// コレクションを反復処理する列挙子を返す.
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator uses the same list, so foreach gives the same items
            // either way.
            return GetEnumerator();
        }

        /// <summary>
        /// 画像データのリスト.
        /// </summary>
        List<T> imageDataList = new List<T>();
    }
}
