using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// サーバー用クラス
    /// </summary>
    [DataContract]
    public class ServerMasterEntity
    {
        // サーバーID
        [DataMember(Name = "server_id")]
        public int ServerID { get; set; }

        // IPアドレス
        [DataMember(Name = "ip_address")]
        public string IPAddress { get; set; }

        // ユーザーID
        [DataMember(Name = "user_id")]
        public string UserID { get; set; }

        // ユーザーパスワード
        [DataMember(Name = "user_password")]
        public string UserPassword { get; set; }

        // コントロールパネルURL
        [DataMember(Name = "control_panel_url")]
        public string ControlPanelUrl { get; set; }

        // サーバー状態
        [DataMember(Name = "server_state")]
        public string ServerState { get; set; }

        // サーバー備考
        [DataMember(Name = "server_note")]
        public string ServerNote { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
