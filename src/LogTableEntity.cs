/*
 * Holds one log entry as a data contract, tying free log text to a service ID, a shop ID and a
 * content ID, with registration and update timestamps serialized as regist_date and update_date.
 */
using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    [DataContract]
    public class LogTableEntity
    {
        // サービスID
        [DataMember(Name = "belmenia_id")]
        public string BelmeniaID { get; set; }

        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // コンテントID
        [DataMember(Name = "content_id")]
        public string ContentID { get; set; }

        // ログテキスト
        [DataMember(Name = "log_text")]
        public string LogText { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
