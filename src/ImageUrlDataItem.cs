/*
 * Describes an image referenced by URL rather than a local path, carrying the same data name, file
 * name and content type as the file-based item. Length here is a plain settable property that
 * stays 0 until a caller assigns it, because nothing in this class measures it. GetFileName
 * derives a name from the text after the last slash of the URL.
 */
using System;
using System.Linq;

namespace ValriTia
{
    public class ImageUrlDataItem
    {
        // コンストラクタ - ImageUrlDataItem
        public ImageUrlDataItem(string prmUrl, string prmFileDataName, string prmFileName, string prmContentType)
        {
            // URL, data name, file name and content type are read-only after this point; only
            // Length can be changed later.
            url = prmUrl;
            fileDataName = prmFileDataName;
            fileName = prmFileName;
            contentType = prmContentType;
        }

        /// <summary>
        /// URL.
        /// </summary>
        public string Url
        {
            get { return url; }
        }

        /// <summary>
        /// ファイル名.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// 画像のデータ名.
        /// </summary>
        public string FileDataName
        {
            get { return fileDataName; }
        }

        /// <summary>
        /// 画像のコンテントタイプ.
        /// </summary>
        public string ContentType
        {
            get { return contentType; }
        }

        /// <summary>
        /// ファイルの長さを設定.
        /// </summary>
        public long Length { get; set; }


        /// <summary>
        /// ファイル名が有るかを調べる.
        /// </summary>
        /// <returns></returns>
        public bool HasFileName()
        {
            bool retv;

            // Null and empty both count as having no file name.
            if ((fileName != null) && (fileName != ""))
            {
                retv = true;
            }
            else
            {
                retv = false;
            }

            return retv;
        }

        /// <summary>
        /// コンテントタイプが有るかを調べる.
        /// </summary>
        /// <returns></returns>
        public bool HasContentType()
        {
            bool retv;

            if ((contentType != null) && (contentType != ""))
            {
                retv = true;
            }
            else
            {
                retv = false;
            }

            return retv;
        }

        /// <summary>
        /// URLからファイル名を取得する.
        /// </summary>
        /// <returns></returns>
        public string GetFileName()
        {
            string retv = "";

            if (!String.IsNullOrEmpty(url))
            {
                if (url.Contains("/"))
                {
                    string[] splitUrl = url.Split('/');
                    if (splitUrl != null)
                    {
                        if (splitUrl.Length > 1)
                        {
                            retv = splitUrl[splitUrl.Length - 1];    // 一番最後の部分がファイル名だもん
                        }
                    }
                }
            }

            return retv;
        }

        /// <summary>
        /// URL.
        /// </summary>
        string url;

        /// <summary>
        /// ファイル名.
        /// </summary>
        string fileName;

        /// <summary>
        /// ファイルデータ名.
        /// </summary>
        string fileDataName;

        /// <summary>
        /// ファイルのコンテントタイプ.
        /// </summary>
        string contentType;
    }
}
