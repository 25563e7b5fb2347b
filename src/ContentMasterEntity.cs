using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// コンテント用クラス
    /// </summary>
    [DataContract]
    public class ContentMasterEntity
    {
        // コンテントID
        [DataMember(Name = "content_id")]
        public string ContentID { get; set; }

        // コンテント名
        [DataMember(Name = "content_name")]
        public string ContentName { get; set; }

        // 更新可能数
        [DataMember(Name = "updatable_count")]
        public int UpdatableCount { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
