/*
 * Holds one prefecture row, an ID, a name and two timestamps, as a data contract serialized under
 * pref_id, pref_name, regist_date and update_date.
 */
using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 都道府県情報
    /// </summary>
    [DataContract]
    public class PrefMasterEntity
    {
        /// <summary>
        /// A string, matching the string PrefId stored on customer records.
        /// </summary>
        [DataMember(Name = "pref_id")]
        public string PrefID
        {
            get;
            set;
        }

        [DataMember(Name = "pref_name")]
        public string PrefName
        {
            get;
            set;
        }

        [DataMember(Name = "regist_date")]
        public DateTime RegistDate
        {
            get;
            set;
        }

        [DataMember(Name = "update_date")]
        public DateTime UpdateDate
        {
            get;
            set;
        }
    }
}
