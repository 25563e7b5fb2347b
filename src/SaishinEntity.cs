using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 最新情報テンプレート用クラス
    /// </summary>
    [DataContract]
    public class SaishinEntity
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

        // メイン画像
        [DataMember(Name = "main_image")]
        public string MainImage { get; set; }

        // ジャンルID
        [DataMember(Name = "genre_id")]
        public string GenreID { get; set; }

        // PR文
        [DataMember(Name = "pr")]
        public string PR { get; set; }

        // 掲載開始フラグ
        [DataMember(Name = "start_flg")]
        public string StartFlg { get; set; }

        // 掲載開始日
        [DataMember(Name = "start_date")]
        public DateTime StartDate { get; set; }

        // 掲載終了フラグ
        [DataMember(Name = "end_flg")]
        public string EndFlg { get; set; }

        // 掲載終了日
        [DataMember(Name = "end_date")]
        public DateTime EndDate { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
