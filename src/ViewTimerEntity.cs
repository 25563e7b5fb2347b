using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイマー一覧ビュー（v_timer）用クラス
    /// </summary>
    [DataContract]
    public class ViewTimerEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // 時間
        [DataMember(Name = "time")]
        public string Time { get; set; }

        // コンテントID
        [DataMember(Name = "content_id")]
        public string ContentID { get; set; }

        // サブコンテントID
        [DataMember(Name = "sub_content_id")]
        public string SubContentID { get; set; }

        // テンプレートID
        [DataMember(Name = "template_id")]
        public int TemplateID { get; set; }

        // 店舗名
        [DataMember(Name = "shop_name")]
        public string ShopName { get; set; }

        // ログインID
        [DataMember(Name = "login_id")]
        public string LoginID { get; set; }

        // ログインパスワード
        [DataMember(Name = "login_password")]
        public string LoginPassword { get; set; }

        // 食べログ ログインID
        [DataMember(Name = "login_id_tabelog")]
        public string LoginIDTabelog { get; set; }

        // 食べログ ログインパスワード
        [DataMember(Name = "login_password_tabelog")]
        public string LoginPasswordTabelog { get; set; }

        // ホットペッパー ログインID
        [DataMember(Name = "login_id_hotpepper")]
        public string LoginIDHotpepper { get; set; }

        // ホットペッパー ログインパスワード
        [DataMember(Name = "login_password_hotpepper")]
        public string LoginPasswordHotpepper { get; set; }

        // ヒトサラ ログインID
        [DataMember(Name = "login_id_hitosara")]
        public string LoginIDHitosara { get; set; }

        // ヒトサラ ログインパスワード
        [DataMember(Name = "login_password_hitosara")]
        public string LoginPasswordHitosara { get; set; }

        // サーバーID
        [DataMember(Name = "server_id")]
        public int ServerID { get; set; }

        // 空席確認ID
        [DataMember(Name = "kuuseki_id")]
        public string KuusekiId { get; set; }

        // 曜日ID
        [DataMember(Name = "youbi_id")]
        public string YoubiID { get; set; }
    }
}
