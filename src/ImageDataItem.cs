/*
 * Describes one image file to be sent: its local path, a data name, a file name and a content
 * type, all fixed at construction because there are no setters. Length opens the file read-only
 * each time it is read, so it reports the size on disk at that moment, or 0 when the file is
 * absent. The Has… checks and IsFileExists treat null and empty strings alike as missing.
 */
using System.IO;

namespace ValriTia
{
    /// <summary>
    /// 画像データのクラス.
    /// </summary>
    public class ImageDataItem
    {
        // コンストラクタ - ImageDataItem
        public ImageDataItem(string prmFilePath, string prmFileDataName, string prmFileName , string prmContentType)
        {
            // These four fields are assigned only here, so the values cannot change after
            // construction.
            filePath = prmFilePath;
            fileDataName = prmFileDataName;
            fileName = prmFileName;
            contentType = prmContentType;
        }

        /// <summary>
        /// ファイルパス.
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
        }

        /// <summary>
        /// ファイル名.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// ファイルのデータ名.
        /// </summary>
        public string FileDataName
        {
            get { return fileDataName; }
        }
         
        /// <summary>
        /// ファイルのコンテントタイプ.
        /// </summary>
        public string ContentType
        {
            get { return contentType; }
        }

        /// <summary>
        /// ファイルの長さ.
        /// </summary>
        public long Length
        {
            get
            {
                // File.Exists returns false for a null or empty path, so those cases fall through
                // to 0 without throwing.
                if (File.Exists(filePath))
                {
                    // FileShare.ReadWrite lets the size be read even while another process has the
                    // file open for writing.
                    using (FileStream fs = new FileStream(filePath,
                        FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                    {
                        // The size is stored in the length field but recomputed on every read, so
                        // the stored value is never used as a cache.
                        length = fs.Length;
                    }
                }
                else
                {
                    length = 0;
                }

                return length;
            }
        }

        /// <summary>
        /// ファイル名が有るかを調べる.
        /// </summary>
        /// <returns></returns>
        public bool HasFileName()
        {
            bool retv;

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
        /// ファイルの存在チェック.
        /// </summary>
        /// <returns></returns>
        public bool IsFileExists()
        {
            bool retv;

            if ((filePath != null) && (filePath != ""))
            {
                // Checking for null and empty first keeps File.Exists from being called with no
                // path at all.
                retv = File.Exists(filePath);
            }
            else
            {
                retv = false;
            }

            return retv;
        }

        /// <summary>
        /// ファイルパスからファイル名だけ取得する.
        /// </summary>
        /// <returns></returns>
        public string GetFileNameFromFilePath()
        {
            string retv = "";

            if ((filePath != null) && (filePath != ""))
            {
                // Works from filePath, not from the fileName field. For example, a path of
                // C:\img\a.jpg yields a.jpg, and a null or empty path yields an empty string.
                retv = System.IO.Path.GetFileName(filePath);
            }

            return retv;
        }

        /// <summary>
        /// ファイルパス.
        /// </summary>
        string filePath;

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

        /// <summary>
        /// ファイルの長さ.
        /// </summary>
        long length = 0;
    }
}
