/*
 * Performs single FTP operations (list, download, upload, rename, delete, make folder) against a
 * server, user and password read from app settings. Each public method builds a fresh
 * FtpWebRequest through CreateRequest and closes its response before returning, so no connection
 * is held between calls and Dispose has nothing to release. Remote paths are appended straight to
 * the server string. Except for GetDairitenIdList, which logs and swallows errors, exceptions from
 * GetResponse reach the caller. DeleteFile first lists the parent folder through FileOrDirExists,
 * so it costs two requests.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;

namespace ValriTia
{
    /// <summary>
    /// FTPサーバーにアクセスするクラス（接続先は設定の FtpServer / FtpUser / FtpPassword から読む）
    /// </summary>
    public class FtpAccess : IDisposable
    {
        /// <summary>
        /// PVGetterのアプリケーションフォルダ（バージョンファイル・アップデートスケジュール・exeの置き場）
        /// </summary>
        public const string FtpAppPVFolderPath = "/app_pvgetter/";

        /// <summary>
        /// PVGetterのログフォルダ
        /// </summary>
        public const string FtpLogPVFolderPath = "/log_pvgetter/";

        /// <summary>
        /// 代理店IDリストファイル（1行に代理店IDを1つ）
        /// </summary>
        private const string FtpDairitenIdListFilePath = "/common/DairitenIdList.txt";

        /// <summary>
        /// サーバー（例 ftp://127.0.0.1:2121）
        /// </summary>
        private string server;
        /// <summary>
        /// ユーザー名
        /// </summary>
        private string user;
        /// <summary>
        /// パスワード
        /// </summary>
        private string password;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FtpAccess()
        {
            // A missing AppSettings key falls back to the built-in value. The server is joined to
            // paths beginning with "/", so a trailing slash here would produce "//".
            this.server = ConfigurationManager.AppSettings["FtpServer"] ?? @"ftp://ftp.service.example";
            this.user = ConfigurationManager.AppSettings["FtpUser"] ?? "<FTP_USER>";
            this.password = ConfigurationManager.AppSettings["FtpPassword"] ?? "<FTP_PASSWORD>";
        }

        /// <summary>
        /// サーバー上のパスへのリクエストを作成する
        /// </summary>
        /// <param name="prmPath">サーバー上のパス</param>
        /// <param name="prmMethod">FTPコマンド（WebRequestMethods.Ftp）</param>
        /// <returns>リクエスト</returns>
        private FtpWebRequest CreateRequest(string prmPath, string prmMethod)
        {
            // Plain concatenation: for example, the server plus "/common/DairitenIdList.txt" gives
            // the full ftp URI.
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(this.server + prmPath);
            request.Credentials = new NetworkCredential(this.user, this.password);
            request.Method = prmMethod;
            return request;
        }

        /// <summary>
        /// 代理店IDリストをサーバーから読み込み、CommonDefine.DairitenIdListに設定する
        /// </summary>
        public void GetDairitenIdList()
        {
            try
            {
                List<string> idList = new List<string>();
                // The whole file is read in one request, and both the response and the reader are
                // closed at the end of the using blocks.
                using (FtpWebResponse response = (FtpWebResponse)CreateRequest(FtpDairitenIdListFilePath, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Blank or whitespace-only lines are skipped, and IDs are stored trimmed.
                        if (line.Trim() != "")
                        {
                            idList.Add(line.Trim());
                        }
                    }
                }
                // The shared list is replaced only after the whole file is read. On any error, the
                // catch below leaves the previous list in place.
                CommonDefine.DairitenIdList = idList;
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "代理店IDリスト取得時にエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// ファイルまたはフォルダの存在確認（親フォルダの一覧に名前があるか）
        /// </summary>
        /// <param name="prmPath">サーバー上のパス（フォルダは末尾が "/"）</param>
        /// <returns>true : 存在する / false : 存在しない</returns>
        public bool FileOrDirExists(string prmPath)
        {
            // Folders are given with a trailing "/", which is trimmed so the last segment becomes
            // the name to look for. Example: "/log_pvgetter/" becomes "/log_pvgetter", index 0,
            // name "log_pvgetter", and the listing is of "/".
            string path = prmPath.TrimEnd('/');
            int index = path.LastIndexOf('/');
            string name = path.Substring(index + 1);

            // Lists the parent, path up to and including the last "/". For
            // "/app_pvgetter/PVGetter.exe", index is 13 and the listing is "/app_pvgetter/". With
            // no "/" at all, index is -1 and the server root is listed.
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path.Substring(0, index + 1), WebRequestMethods.Ftp.ListDirectory).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Exact, case-sensitive comparison after trimming each listing line.
                    if (line.Trim() == name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// フォルダを作成する
        /// </summary>
        /// <param name="prmPath">サーバー上のフォルダのパス</param>
        public void MakeDir(string prmPath)
        {
            // Closing the response is what completes the command. Failures, such as an existing
            // folder, throw.
            CreateRequest(prmPath, WebRequestMethods.Ftp.MakeDirectory).GetResponse().Close();
        }

        /// <summary>
        /// ファイルがあれば削除する
        /// </summary>
        /// <param name="prmPath">サーバー上のファイルのパス</param>
        public void DeleteFile(string prmPath)
        {
            // Skips the delete when the name is not in the parent's listing, so a missing file is
            // not an error here.
            if (FileOrDirExists(prmPath))
            {
                CreateRequest(prmPath, WebRequestMethods.Ftp.DeleteFile).GetResponse().Close();
            }
        }

        /// <summary>
        /// ファイルをアップロードする
        /// </summary>
        /// <param name="prmLocalPath">ローカルのファイルのパス</param>
        /// <param name="prmRemotePath">サーバー上のファイルのパス</param>
        public void UploadFileToFtp(string prmLocalPath, string prmRemotePath)
        {
            FtpWebRequest request = CreateRequest(prmRemotePath, WebRequestMethods.Ftp.UploadFile);
            // The request stream must be disposed before GetResponse at the end, or the upload is
            // not finished.
            using (FileStream fileStream = File.OpenRead(prmLocalPath))
            using (Stream requestStream = request.GetRequestStream())
            {
                fileStream.CopyTo(requestStream);
            }
            request.GetResponse().Close();
        }

        /// <summary>
        /// ファイル名を変更する
        /// </summary>
        /// <param name="prmFromPath">サーバー上の変更前のファイルのパス</param>
        /// <param name="prmToPath">サーバー上の変更後のファイルのパス</param>
        public void RenameFile(string prmFromPath, string prmToPath)
        {
            FtpWebRequest request = CreateRequest(prmFromPath, WebRequestMethods.Ftp.Rename);
            // The destination is passed through RenameTo on the same request, not as a second
            // request.
            request.RenameTo = prmToPath;
            request.GetResponse().Close();
        }

        /// <summary>
        /// ファイルをダウンロードする（サーバーにないときは例外となり、ローカルのファイルはそのまま）
        /// </summary>
        /// <param name="prmLocalPath">保存先のローカルのファイルのパス</param>
        /// <param name="prmRemotePath">サーバー上のファイルのパス</param>
        public void DownloadFileFromFtp(string prmLocalPath, string prmRemotePath)
        {
            // GetResponse runs before File.Create, so a missing remote file throws before the
            // local file is created or truncated.
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(prmRemotePath, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            using (FileStream fileStream = File.Create(prmLocalPath))
            {
                responseStream.CopyTo(fileStream);
            }
        }

        /// <summary>
        /// 破棄（接続はリクエストごとに閉じるため解放するものはない）
        /// </summary>
        public void Dispose()
        {
        }
    }
}
