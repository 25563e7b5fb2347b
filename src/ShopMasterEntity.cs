using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 店舗用のクラス
    /// </summary>
    [DataContract]
    public class ShopMasterEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // サービスID
        [DataMember(Name = "belmenia_id")]
        public string BelmeniaID { get; set; }

        // グループID
        [DataMember(Name = "group_id")]
        public string GroupID { get; set; }

        // 店舗名
        [DataMember(Name = "shop_name")]
        public string ShopName { get; set; }

        // 店舗名2
        [DataMember(Name = "shop_name_2")]
        public string ShopName2 { get; set; }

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

        // ログインチェック
        [DataMember(Name = "login_check")]
        public string LoginCheck { get; set; }

        // ぐるなび ログインチェック
        [DataMember(Name = "login_check_gurunavi")]
        public string LoginCheckGurunavi { get; set; }

        // 食べログ ログインチェック
        [DataMember(Name = "login_check_tabelog")]
        public string LoginCheckTabelog { get; set; }

        // ホットペッパー ログインチェック
        [DataMember(Name = "login_check_hotpepper")]
        public string LoginCheckHotPepper { get; set; }

        // ヒトサラ ログインチェック
        [DataMember(Name = "login_check_hitosara")]
        public string LoginCheckHitosara { get; set; }

        // 並び順
        [DataMember(Name = "sort_num")]
        public int SortNum { get; set; }

        // サーバーID
        [DataMember(Name = "server_id")]
        public int ServerID { get; set; }

        // 削除予定日
        [DataMember(Name = "del_schedule_date")]
        public DateTime DelScheduleDate { get; set; }

        // 常時タイムランク
        [DataMember(Name = "always_timerank")]
        public string AlwaysTimerank { get; set; }

        // 食べログパスワード保持（無い場合は送信しない）
        [DataMember(Name = "keep_tabelog_password", EmitDefaultValue = false)]
        public string KeepTabelogPassword { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
