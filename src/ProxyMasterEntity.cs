using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// プロキシ用クラス
    /// </summary>
    [DataContract]
    public class ProxyMasterEntity
    {
        // IPアドレス
        [DataMember(Name = "ip_address")]
        public string IPAddress { get; set; }

        // ポート番号
        [DataMember(Name = "port_no")]
        public int PortNo { get; set; }

        // ログインID
        [DataMember(Name = "login_id")]
        public string LoginID { get; set; }

        // ログインパスワード
        [DataMember(Name = "login_password")]
        public string LoginPassword { get; set; }

        // 実行順
        [DataMember(Name = "exec_order")]
        public int ExecOrder { get; set; }
    }
}
