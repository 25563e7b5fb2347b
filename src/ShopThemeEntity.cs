using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 店舗テーマ用クラス
    /// </summary>
    [DataContract]
    public class ShopThemeEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // テーマID
        [DataMember(Name = "theme_id")]
        public long ThemeID { get; set; }

        // タイムランクタイマー有無
        [DataMember(Name = "timerank_timer_exists")]
        public string TimeRankTimerExists { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
