using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// テーマ用クラス
    /// </summary>
    [DataContract]
    public class ThemeMasterEntity
    {
        // テーマID
        [DataMember(Name = "theme_id")]
        public long ThemeID { get; set; }

        // 都道府県ID
        [DataMember(Name = "pref_id")]
        public string PrefID { get; set; }

        // テーマ名
        [DataMember(Name = "theme_name")]
        public string ThemeName { get; set; }

        // テーマURL
        [DataMember(Name = "theme_url")]
        public string ThemeUrl { get; set; }

        // チェックエラー
        [DataMember(Name = "check_error")]
        public string CheckError { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
