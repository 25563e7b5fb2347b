/*
 * Accumulates the text of one named part in a StringBuilder and converts it to bytes with the
 * Encoding given at construction, alongside an optional file path. Append rejects null with
 * ArgumentException, and Clear empties the buffer so the item can be reused. The two length
 * methods report different things: character count versus encoded byte count, which differ for
 * multi-byte text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ValriTia
{
    // ファイルとテキストのデータ.
    public class PostFileAndTextDataItem
    {
        // コンストラクタ - PostFileAndTextDataItem
        public PostFileAndTextDataItem(string prmName, Encoding prmEnc)
        {
            name = prmName;
            encode = prmEnc;
        }

        /// <summary>
        /// エンコードを取得.
        /// </summary>
        public Encoding Encode
        {
            get { return encode; }
        }

        /// <summary>
        /// データ名を取得.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 値を追加.
        /// </summary>
        /// <param name="prmValue"></param>
        public void Append(string prmValue)
        {
            if (prmValue != null)
            {
                sb.Append(prmValue);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// パラメータをクリア.
        /// </summary>
        public void Clear()
        {
            // Removing from 0 to Length empties the buffer but keeps the same builder, so later
            // Append calls continue on it.
            sb.Remove(0, sb.Length);
        }

        /// <summary>
        /// PostFileAndTextDataItemの値を文字列に変換して返す.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return sb.ToString();
        }

        /// <summary>
        /// PostFileAndTextDataItemの値をバイト配列に変換して返す.
        /// </summary>
        /// <returns></returns>
        public byte[] ToByte()
        {
            // Re-encodes the whole buffer on each call. Encoding.GetBytes emits no preamble, so no
            // byte-order mark is included.
            return encode.GetBytes(sb.ToString());
        }

        /// <summary>
        /// PostFileAndTextDataItemの値の文字列の長さを取得.
        /// </summary>
        /// <returns></returns>
        public int GetStringLength()
        {
            // Counts UTF-16 code units, so a character outside the Basic Multilingual Plane counts
            // as 2.
            return sb.ToString().Length;
        }

        /// <summary>
        /// PostFileAndTextDataItemの値のバイト配列の長さを取得.
        /// </summary>
        /// <returns></returns>
        public int GetByteLength()
        {
            // Counts bytes in the chosen encoding. For example, あ is 1 character but 3 bytes in
            // UTF-8 and 2 in UTF-16.
            return encode.GetBytes(sb.ToString()).Length;
        }

        /// <summary>
        /// ファイルのパスを取得または設定する
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// ファイルのパスが入っているかの確認
        /// </summary>
        /// <returns></returns>
        public bool HasFilePath()
        {
            // Null and empty paths both count as having no file path.
            if (!String.IsNullOrEmpty(filePath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// エンコート.
        /// </summary>
        Encoding encode;

        /// <summary>
        /// データ名.
        /// </summary>
        string name;

        /// <summary>
        /// 値.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        /// <summary>
        /// ファイルのパス
        /// </summary>
        private string filePath;

    }
}
