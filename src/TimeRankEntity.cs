using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイムランク（急上昇順位）用クラス
    /// </summary>
    [DataContract]
    public class TimeRankEntity
    {
        // テーマID
        [DataMember(Name = "theme_id")]
        public long ThemeID { get; set; }

        // 書込日時
        [DataMember(Name = "write_date")]
        public DateTime WriteDate { get; set; }

        // テーマタイプ
        [DataMember(Name = "theme_type")]
        public string ThemeType { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
