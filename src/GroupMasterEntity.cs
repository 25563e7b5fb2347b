using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    ///  グループ用のクラス
    /// </summary>
    [DataContract]
    public class GroupMasterEntity
    {
        // サービスID
        [DataMember(Name = "belmenia_id")]
        public string BelmeniaID { get; set; }

        // グループID
        [DataMember(Name = "group_id")]
        public string GroupID { get; set; }

        // グループ名
        [DataMember(Name = "group_name")]
        public string GroupName { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
