using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// エラーコードが入っているクラス
    /// </summary>
    [DataContract]
    public class ErrorEntity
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

        // エラーコード
        [DataMember(Name = "error_code")]
        public string ErrorCode { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
