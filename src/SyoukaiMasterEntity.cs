using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 紹介コード用クラス
    /// </summary>
    [DataContract]
    public class SyoukaiMasterEntity
    {
        // 紹介コード
        [DataMember(Name = "syoukai_code")]
        public string SyoukaiCode { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
