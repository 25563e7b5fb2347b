using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 人さらのお知らせ掲示板テンプレート用クラス
    /// </summary>
    [DataContract]
    public class HitosaraOshiraseboardEntity : ITemplate
    {
        // 店舗ID
        [DataMember(Name = "shop_id")]
        public long ShopID {get; set; }

        // サブコンテントID
        [DataMember(Name = "sub_content_id")]
        public string SubContentID { get; set; }

        // テンプレートID
        [DataMember(Name = "template_id")]
        public int TemplateID { get; set; }

        // テンプレート名
        [DataMember(Name = "template_name")]
        public string TemplateName { get; set; }

        // 件名
        [DataMember(Name = "title")]
        public string HitosaraOshiraseboardTitle { get; set; }

        // 本文
        [DataMember(Name = "pr")]
        public string HitosaraOshiraseboardPr { get; set; }

        // リンクURL
        [DataMember(Name = "link_url")]
        public string HitosaraOshiraseboardLinkUrl { get; set; }

        // 期間指定フラグ
        [DataMember(Name = "kikan_shitei_flg")]
        public string HitosaraOshiraseboardKikanShiteiFlg { get; set; }

        // 日数指定
        [DataMember(Name = "dayspan")]
        public int HitosaraOshiraseboardDaySpan { get; set; }

        // 表示開始日
        [DataMember(Name = "start_date")]
        public System.DateTime HitosaraOshiraseboardStartDate { get; set; }

        // 表示終了日
        [DataMember(Name = "end_date")]
        public System.DateTime HitosaraOshiraseboardEndDate { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
