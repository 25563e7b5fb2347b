/*
 * Static file-system helpers: a recursive directory delete that returns only after the folder is
 * gone, a read-only flag remover, and Shift_JIS text reading and writing. The methods share no
 * state and can be called in any order.
 */
namespace ValriTia {
    public class FileAccess {
        #region "- ファイルのI/O -"

        /// <summary>
        /// フォルダの削除
        /// </summary>
        /// <param name="path"></param>
        /// <param name="recursive"></param>
        public static void DeleteDirectorySync(string path, bool recursive) {
            //再帰的に子フォルダ、ファイルを削除する
            if (recursive) {
                //フォルダ以下のすべてのファイル、フォルダを削除
                string[] fileNames = System.IO.Directory.GetFiles(path);
                // Both lists are read before anything is deleted. Each file's attributes are reset
                // to Normal first, because File.Delete refuses read-only files.
                string[] dirNames = System.IO.Directory.GetDirectories(path);

                //ファイル削除
                foreach (string fileName in fileNames) {
                    //ファイルの属性を削除
                    System.IO.File.SetAttributes(fileName, System.IO.FileAttributes.Normal);
                    //ファイルを削除
                    FileAccess.DeleteFileSync(fileName);
                }

                //フォルダ削除
                foreach (string dirName in dirNames) {
                    // Subfolders are emptied the same way. The final Directory.Delete runs
                    // non-recursively, so a call with recursive false throws on a folder that is
                    // not empty. After the delete, the method spins until Directory.Exists reports
                    // false.
                    DeleteDirectorySync(dirName, recursive);
                }
            }

            //空になったフォルダを削除
            System.IO.Directory.Delete(path, false);

            //フォルダが削除されたか監視
            while (System.IO.Directory.Exists(path)) {
                //削除済みになるまで待つ
            }
        }

        /// <summary>
        /// File.Delete does not throw when the file is already absent.
        /// </summary>
        public static void DeleteFileSync(string path) {
            System.IO.File.Delete(path);
        }

        /// <summary>
        /// 強制的に読み取り専用を解除する
        /// </summary>
        /// <param name="prmFileName"></param>
        /// <remarks></remarks>
        public static void SetNoReadOnly(string prmFileName) {
            // A missing file is skipped. Only the ReadOnly bit is cleared, so ReadOnly plus Hidden
            // becomes Hidden.
            if (System.IO.File.Exists(prmFileName)) {
                //ファイルの属性取得
                System.IO.FileAttributes fa = System.IO.File.GetAttributes(prmFileName);
                //Readonly属性かどうかを調べる
                if ((fa & System.IO.FileAttributes.ReadOnly) ==
                    System.IO.FileAttributes.ReadOnly) {
                    //書き込みができるようにする
                    fa &= ~System.IO.FileAttributes.ReadOnly;
                    //属性設定
                    System.IO.File.SetAttributes(prmFileName, fa);
                }
            }
        }

        /// <summary>
        /// テキストファイルをシフトJISで読み込み返却をします
        /// </summary>
        /// <remarks></remarks>
        public static string ReadFile(string prmFilePath) {
            string ret = "";

            // A missing file yields "" instead of an exception, so callers cannot tell it apart
            // from an empty file.
            if (System.IO.File.Exists(prmFilePath)) {
                using (System.IO.StreamReader sReader = new System.IO.StreamReader(prmFilePath, System.Text.Encoding.GetEncoding("shift_jis"))) {

                    //ファイルを開く
                    ret = sReader.ReadToEnd();
                    sReader.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// テキストファイルをシフトJISで書込をおこない判定を返します
        /// </summary>
        /// <remarks>
        /// 判定・・・Ture、成功 , False、失敗
        /// </remarks>
        public static bool WriteTextFile(string prmFilePath, string prmText) {

            bool ret = true;

            // Passing append as false creates the file or overwrites it. Only a failure during
            // Write becomes false; an error while opening the file propagates out of the
            // constructor.
            using (System.IO.StreamWriter sWriter = new System.IO.StreamWriter(prmFilePath, false, System.Text.Encoding.GetEncoding("shift_jis"))) {

                //ファイルを開く
                try {
                    sWriter.Write(prmText);
                } catch {
                    ret = false;
                }
            }

            return ret;
        }

        #endregion
    }
}
