using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// アイコン判子用クラス
    /// </summary>
    [DataContract]
    public class IconMasterEntity
    {
        // アイコンID
        [DataMember(Name = "icon_id")]
        public string IconID { get; set; }

        // アイコン名
        [DataMember(Name = "icon_name")]
        public string IconName { get; set; }

        // アイコン値
        [DataMember(Name = "icon_value")]
        public string IconValue { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
