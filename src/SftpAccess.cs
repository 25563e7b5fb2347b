using System;
using System.Configuration;
using System.IO;
using System.Text;
using Renci.SshNet;

namespace ValriTia
{
    /// <summary>
    /// CSV格納先会社のSFTPサーバーにアクセスするクラス
    /// </summary>
    public class SftpAccess
    {
        /// <summary>
        /// ホスト名
        /// </summary>
        private string host;
        /// <summary>
        /// ポート番号
        /// </summary>
        private int port;
        /// <summary>
        /// ユーザー名
        /// </summary>
        private string user;
        /// <summary>
        /// パスワード
        /// </summary>
        private string password;

        /// <summary>
        /// コンストラクタ（接続先は設定の「会社種類名 + SftpHost / SftpPort / SftpUser / SftpPassword」から読む）
        /// </summary>
        /// <param name="prmCompanyKind">CSV格納先会社種類</param>
        public SftpAccess(CommonDefine.CsvCompanyKind prmCompanyKind)
        {
            string prefix = prmCompanyKind.ToString();
            this.host = ConfigurationManager.AppSettings[prefix + "SftpHost"];
            this.port = int.Parse(ConfigurationManager.AppSettings[prefix + "SftpPort"] ?? "22");
            this.user = ConfigurationManager.AppSettings[prefix + "SftpUser"];
            this.password = ConfigurationManager.AppSettings[prefix + "SftpPassword"];
        }

        /// <summary>
        /// 接続済みのSFTPクライアントを作成する
        /// </summary>
        /// <returns>SFTPクライアント</returns>
        private SftpClient Connect()
        {
            SftpClient client = new SftpClient(this.host, this.port, this.user, this.password);
            client.Connect();
            return client;
        }

        /// <summary>
        /// ファイルまたはディレクトリの存在確認
        /// </summary>
        /// <param name="prmPath">サーバー上のパス</param>
        /// <returns>true : 存在する / false : 存在しない</returns>
        public bool Exists(string prmPath)
        {
            using (SftpClient client = Connect())
            {
                return client.Exists(prmPath);
            }
        }

        /// <summary>
        /// テキストをファイルとしてアップロードする
        /// </summary>
        /// <param name="prmText">テキスト</param>
        /// <param name="prmDirPath">アップロード先ディレクトリ</param>
        /// <param name="prmFileName">ファイル名</param>
        /// <param name="prmEncoding">文字コード</param>
        public void UploadTextToFile(string prmText, string prmDirPath, string prmFileName, Encoding prmEncoding)
        {
            using (SftpClient client = Connect())
            using (MemoryStream stream = new MemoryStream(prmEncoding.GetBytes(prmText)))
            {
                client.UploadFile(stream, prmDirPath + "/" + prmFileName, true);
            }
        }
    }
}
