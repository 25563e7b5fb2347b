using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 掲載期間判子用クラス
    /// </summary>
    [DataContract]
    public class TermMasterEntity
    {
        // 掲載期間ID
        [DataMember(Name = "term_id")]
        public string TermID { get; set; }

        // 掲載期間名
        [DataMember(Name = "term_name")]
        public string TermName { get; set; }

        // 掲載期間値
        [DataMember(Name = "term_value")]
        public string TermValue { get; set; }
    }
}
