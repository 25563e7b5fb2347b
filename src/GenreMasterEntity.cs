using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// ジャンルの入っているクラス用
    /// </summary>
    [DataContract]
    public class GenreMasterEntity
    {
        // ジャンルID
        [DataMember(Name = "genre_id")]
        public string GenreID { get; set; }

        // ジャンル名
        [DataMember(Name = "genre_name")]
        public string GenreName { get; set; }

        // ジャンル値
        [DataMember(Name = "genre_value")]
        public string GenreValue { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
