using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    ///  ページビュー用クラス
    /// </summary>
    [DataContract]
    public class PageViewEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // PV時間
        [DataMember(Name = "pv_time")]
        public string PvTime { get; set; }

        // PV時間カウント
        [DataMember(Name = "pv_time_count")]
        public int PvTimeCount { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
