using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイマー用クラス
    /// </summary>
    [DataContract]
    public class TimerEntity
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

        // 時間
        [DataMember(Name = "time")]
        public string Time { get; set; }

        // サブコンテントID
        [DataMember(Name = "sub_content_id")]
        public string SubContentID { get; set; }

        // テンプレートID
        [DataMember(Name = "template_id")]
        public int TemplateID { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
