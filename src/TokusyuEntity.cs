using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// 特集テンプレート用クラス
    /// </summary>
    [DataContract]
    public class TokusyuEntity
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

        // アイコンID
        [DataMember(Name = "icon_id")]
        public string IconID { get; set; }

        // キャッチコピー
        [DataMember(Name = "catchcopy")]
        public string CatchCopy { get; set; }

        // メイン画像
        [DataMember(Name = "main_image")]
        public string MainImage { get; set; }

        // PR文
        [DataMember(Name = "pr")]
        public string PR { get; set; }

        // SP画像（左）
        [DataMember(Name = "sp_image_left")]
        public string ImageLeftSP { get; set; }

        // SP画像（中央）
        [DataMember(Name = "sp_image_center")]
        public string ImageCenterSP { get; set; }

        // SP画像（右）
        [DataMember(Name = "sp_image_right")]
        public string ImageRightSP { get; set; }

        // SPキャプション（左）
        [DataMember(Name = "sp_caption_left")]
        public string CaptionLeftSP { get; set; }

        // SPキャプション（中央）
        [DataMember(Name = "sp_caption_center")]
        public string CaptionCenterSP { get; set; }

        // SPキャプション（右）
        [DataMember(Name = "sp_caption_right")]
        public string CaptionRightSP { get; set; }

        // ボックス名（複数件取得時のみ。無い場合は送信しない）
        [DataMember(Name = "box_name", EmitDefaultValue = false)]
        public string BoxName { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
