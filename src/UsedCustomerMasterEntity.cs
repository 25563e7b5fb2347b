using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 使用済みサービスID用クラス
    /// </summary>
    [DataContract]
    public class UsedCustomerMasterEntity
    {
        // サービスID
        [DataMember(Name = "belmenia_id")]
        public string BelmeniaID { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
