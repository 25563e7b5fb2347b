using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイムランク店舗数用クラス
    /// </summary>
    [DataContract]
    public class TimeRankShopNumEntity
    {
        // テーマID
        [DataMember(Name = "theme_id")]
        public long ThemeID { get; set; }

        // テーマタイプ
        [DataMember(Name = "theme_type")]
        public string ThemeType { get; set; }

        // 店舗数
        [DataMember(Name = "shop_num")]
        public int ShopNum { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
