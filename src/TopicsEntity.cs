using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// トピックステンプレート用クラス
    /// </summary>
    [DataContract]
    public class TopicsEntity
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID { get; set; }

        // サブコンテントID
        [DataMember(Name = "sub_content_id")]
        public string SubContentID { get; set; }

        // テンプレートID
        [DataMember(Name = "template_id")]
        public int TemplateID { get; set; }

        // テンプレート名
        [DataMember(Name = "template_name")]
        public string TemplateName { get; set; }

        // トピックス内容
        [DataMember(Name = "topics")]
        public string TopicsContent { get; set; }

        // 掲載期間ID
        [DataMember(Name = "term_id")]
        public string TermID { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
