using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイムランクタイマー用クラス
    /// </summary>
    [DataContract]
    public class TimeRankTimerEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // テーマID
        [DataMember(Name = "theme_id")]
        public long ThemeID { get; set; }

        // テーマタイプ
        [DataMember(Name = "theme_type")]
        public string ThemeType { get; set; }

        // タイマーID
        [DataMember(Name = "timer_id")]
        public int TimerID { get; set; }

        // 時間
        [DataMember(Name = "time")]
        public string Time { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
