using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 更新回数用クラス
    /// </summary>
    [DataContract]
    public class UpdateCountEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // コンテントID
        [DataMember(Name = "content_id")]
        public string ContentID { get; set; }

        // 更新回数
        [DataMember(Name = "update_count")]
        public int Count { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
