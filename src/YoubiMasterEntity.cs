using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 曜日用クラス
    /// </summary>
    [DataContract]
    public class YoubiMasterEntity
    {
        // 曜日ID
        [DataMember(Name = "youbi_id")]
        public string YoubiID { get; set; }

        // 曜日名
        [DataMember(Name = "youbi_name")]
        public string YoubiName { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
