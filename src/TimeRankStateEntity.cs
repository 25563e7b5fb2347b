using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイムランク状態用クラス
    /// </summary>
    [DataContract]
    public class TimeRankStateEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // コンテントID
        [DataMember(Name = "content_id")]
        public string ContentID { get; set; }

        // 都道府県ID
        [DataMember(Name = "pref_id")]
        public string PrefID { get; set; }

        // テーマID
        [DataMember(Name = "theme_id")]
        public long ThemeID { get; set; }

        // テーマタイプ
        [DataMember(Name = "theme_type")]
        public string ThemeType { get; set; }

        // タイマー状態
        [DataMember(Name = "timer_state")]
        public string TimerState { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
