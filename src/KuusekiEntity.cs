using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 空席判子用クラス。
    /// </summary>
    [DataContract]
    public class KuusekiEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // コンテントID
        [DataMember(Name = "content_id")]
        public string ContentID { get; set; }

        // タイマーID
        [DataMember(Name = "timer_id")]
        public int TimerID { get; set; }

        // 空席テーブルID
        [DataMember(Name = "kuuseki_id")]
        public string KuusekiId { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }

        // 持ち帰りID
        public string TakeoutId { get; set; }
    }
}
