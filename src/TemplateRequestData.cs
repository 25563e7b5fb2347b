using Newtonsoft.Json;

namespace ValriTia {
    /// <summary>
    /// テンプレートリクエストデータクラス
    /// </summary>
    public class TemplateRequestData {

        /// <summary>
        /// 店舗ID
        /// </summary>
        [JsonProperty(PropertyName = "shop_id")]
        public long ShopID { get; set; }

        /// <summary>
        /// サブコンテンツID
        /// </summary>
        [JsonProperty(PropertyName = "sub_content_id")]
        public string SubContentID { get; set; }

        /// <summary>
        /// テンプレートID
        /// </summary>
        [JsonProperty(PropertyName = "template_id")]
        public int TemplateID { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmSubContentId"></param>
        /// <param name="prmTemplateId"></param>
        public TemplateRequestData(long prmShopId, string prmSubContentId, int prmTemplateId) {
            // The constructor sets all three fields that the JSON properties map to shop_id,
            // sub_content_id and template_id.
            ShopID = prmShopId;
            SubContentID = prmSubContentId;
            TemplateID = prmTemplateId;
        }
    }
}
