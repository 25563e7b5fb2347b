/*
 * Performs select, insert, update, delete and find requests for the t_error and m_syoukai tables.
 * Each request posts a form field named json to Url plus a "table:…/mode:…/" path, holding a
 * URL-encoded encrypted JSON array. Every call makes up to five attempts. A thrown WebClient
 * exception stores its text in response and moves on to the next attempt. Writes succeed only when
 * the body is exactly "0", and reads succeed when the decrypted body is non-empty. After five
 * failures, the payload and the last response are logged. The private helpers convert dates and
 * wrap CryptString.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using System.Globalization;

namespace ValriTia {
    /// <summary>
    /// Phpアクセスクラス
    /// </summary>
    /// <remarks></remarks>
    public static partial class PhpAccess {

        #region "[EJ表記結果]テーブル関連"

        /// <summary>
        /// [EJ表記結果]取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmSubContentId"></param>
        /// <param name="prmTemplateId"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static ErrorEntity SelectError(long prmShopId, string prmSubContentId, int prmTemplateId) {

            // Returns the first row that passes validation. If there is none, it returns the empty
            // ErrorEntity created below.
            bool isSuccess = false;
            string response = "";
            string param_json = "";

            ErrorEntity ret = new ErrorEntity();

            for (int i = 0; i < 5; i++) {
                // All three keys are sent as JSON strings, numbers included, in the shape
                // [{"json":{…}}].
                param_json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"sub_content_id\":\"" + prmSubContentId + "\",\"template_id\":\"" + prmTemplateId.ToString() + "\"}}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:t_error/mode:select/", "json=" + EncryptJsonString(param_json));
                        // DecryptJsonString returns "" when decryption fails, so a garbled reply
                        // falls through to the next attempt.
                        response = DecryptJsonString(response);
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response != "") {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Every value below is cast to string, so each listed key must be present and
                    // hold a string or null. A missing key or a non-string value throws out of
                    // this method, because this block has no catch.
                    List<Dictionary<string, object>> convertData = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    if (convertData.Count > 0) {

                        foreach (Dictionary<string, object> dData in convertData) {

                            //取得したデータを変換して戻り値として返す
                            string strShopId = (string)dData["shop_id"];
                            string strSubContentId = (string)dData["sub_content_id"];
                            string strTemplateId = (string)dData["template_id"];
                            string strErrorCode = (string)dData["error_code"];
                            string strRegistDate = (string)dData["regist_date"];
                            string strUpdateDate = (string)dData["update_date"];

                            StringBuilder strErrMsg = new StringBuilder();

                            ErrorEntity tmpEntity = new ErrorEntity();

                            // shop_id and sub_content_id are required. template_id and the two
                            // dates may be absent, but must parse when present. error_code is
                            // copied as it is.
                            if (!string.IsNullOrEmpty(strShopId)) {
                                long lngShopID = 0;
                                if (long.TryParse(strShopId, out lngShopID)) {
                                    tmpEntity.ShopID = lngShopID;
                                } else {
                                    strErrMsg.Append("shop_idエラー[" + strShopId + "]\r\n");
                                }
                            } else {
                                strErrMsg.Append("shop_idが空です\r\n");
                            }

                            if (!string.IsNullOrEmpty(strSubContentId)) {
                                tmpEntity.SubContentID = strSubContentId;
                            } else {
                                strErrMsg.Append("sub_content_idが空です\r\n");
                            }

                            if (!string.IsNullOrEmpty(strTemplateId)) {
                                int iTemplateId = 0;
                                if (int.TryParse(strTemplateId, out iTemplateId)) {
                                    tmpEntity.TemplateID = iTemplateId;
                                } else {
                                    strErrMsg.Append("template_idエラー[" + strTemplateId + "]\r\n");
                                }
                            }

                            tmpEntity.ErrorCode = strErrorCode;

                            if (!string.IsNullOrEmpty(strRegistDate)) {
                                DateTime dRegistDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(strRegistDate, out dRegistDate)) {
                                    tmpEntity.RegistDate = dRegistDate;
                                } else {
                                    strErrMsg.Append("regist_dateエラー[" + strRegistDate + "]\r\n");
                                }
                            }

                            if (!string.IsNullOrEmpty(strUpdateDate)) {
                                DateTime dUpdateDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(strUpdateDate, out dUpdateDate)) {
                                    tmpEntity.UpdateDate = dUpdateDate;
                                } else {
                                    strErrMsg.Append("update_dateエラー[" + strUpdateDate + "]\r\n");
                                }
                            }

                            // A row with any problem is logged and skipped. The first clean row
                            // ends the scan.
                            if (!string.IsNullOrEmpty(strErrMsg.ToString())) {
                                strErrMsg.Append("ShopID[" + strShopId + "]SubContentID[" + strSubContentId + "]TemplateID[" + strTemplateId + "]ErrorCode[" + strErrorCode + "]" + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", strErrMsg.ToString(), false);
                            } else {
                                ret = tmpEntity;
                                break;
                            }
                        }
                    }

                    // An empty list, or a list where every row was skipped, still counts as
                    // success, so the default ErrorEntity is returned without further attempts.
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }

            return ret;
        }

        /// <summary>
        /// [EJ表記結果]新規登録
        /// </summary>
        /// <param name="prmError"></param>
        /// <remarks></remarks>
        public static void InsertError(ErrorEntity prmError) {

            bool isSuccess = false;
            string response = "";
            string param_json = "";

            for (int i = 0; i < 5; i++) {

                // DataContractJsonSerializer writes DateTime values as "\/Date(ms+zone)\/", which
                // ConvertDateFormat rewrites before the payload is sent.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ErrorEntity));

                using (MemoryStream writeMs = new MemoryStream()) {
                    serializer.WriteObject(writeMs, prmError);
                    param_json = Encoding.UTF8.GetString(writeMs.ToArray());
                }

                //Json内の日付（「\/Date(～)\/」）を「yyyy-MM-dd HH:mm:ss」に変換する
                param_json = ConvertDateFormat(param_json);
                param_json = "[{\"json\":" + param_json + "}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:t_error/mode:insert/", "json=" + EncryptJsonString(param_json));
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                // Any body other than "0", including server error text, counts as a failed
                // attempt, and the insert is posted again.
                if (response == "0") {
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }
        }

        /// <summary>
        /// [EJ表記結果]更新
        /// </summary>
        /// <param name="prmError"></param>
        /// <remarks></remarks>
        public static void UpdateError(ErrorEntity prmError) {

            bool isSuccess = false;
            string response = "";
            string param_json = "";

            for (int i = 0; i < 5; i++) {

                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ErrorEntity));

                using (MemoryStream writeMs = new MemoryStream()) {
                    serializer.WriteObject(writeMs, prmError);
                    param_json = Encoding.UTF8.GetString(writeMs.ToArray());
                }

                //Json内の日付（「\/Date(～)\/」）を「yyyy-MM-dd HH:mm:ss」に変換する
                param_json = ConvertDateFormat(param_json);

                // The key object names the row by shop, sub-content, template and error code; json
                // carries the full new values, as in [{"key":{…},"json":{…}}].
                param_json = "[{\"key\":{"
                    + "\"shop_id\":\"" + prmError.ShopID.ToString() + "\""
                    + ",\"sub_content_id\":\"" + prmError.SubContentID + "\""
                    + ",\"template_id\":\"" + prmError.TemplateID.ToString() + "\""
                    + ",\"error_code\":\"" + prmError.ErrorCode + "\"}"
                    + ",\"json\":" + param_json + "}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:t_error/mode:update/", "json=" + EncryptJsonString(param_json));
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response == "0") {
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }
        }

        /// <summary>
        /// [EJ表記結果]削除
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmSubContentId"></param>
        /// <returns></returns>
        /// <remarks>TemplateIDがなしの場合、該当のサブコンテンツを丸々すべて削除</remarks>
        public static bool DeleteError(long prmShopId, string prmSubContentId) {

            // Filters only by shop and sub-content, so rows for every template under that
            // sub-content are removed. Returns whether the server answered "0".
            bool isSuccess = false;
            string response = "";
            string param_json = "";

            for (int i = 0; i < 5; i++) {
                param_json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"sub_content_id\":\"" + prmSubContentId + "\"}}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:t_error/mode:delete/", "json=" + EncryptJsonString(param_json));
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response == "0") {
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }

            return isSuccess;
        }

        /// <summary>
        /// [EJ表記結果]テンプレート指定削除
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmSubContentId"></param>
        /// <param name="prmTemplateId"></param>
        /// <returns></returns>
        /// <remarks>TemplateIDがなしの場合、該当のサブコンテンツを丸々すべて削除</remarks>
        public static bool DeleteError(long prmShopId, string prmSubContentId, int prmTemplateId) {

            bool isSuccess = false;
            string response = "";
            string param_json = "";

            for (int i = 0; i < 5; i++) {
                // The same as the two-argument overload, but the added template_id narrows the
                // delete to one template.
                param_json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"sub_content_id\":\"" + prmSubContentId + "\",\"template_id\":\"" + prmTemplateId.ToString() + "\"}}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:t_error/mode:delete/", "json=" + EncryptJsonString(param_json));
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response == "0") {
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }

            return isSuccess;
        }

        #endregion

        #region "[商コードマスタ]テーブル関連"

        /// <summary>
        /// [商コードマスタ]全件取得
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public static List<SyoukaiMasterEntity> FindSyoukaiMaster() {

            bool isSuccess = false;
            string response = "";
            List<SyoukaiMasterEntity> ret = new List<SyoukaiMasterEntity>();

            for (int i = 0; i < 5; i++) {
                using (WebClient wc = GetWebClient()) {
                    try {
                        // Sends an empty json field, so no filter or encryption is applied. Only
                        // the response is decrypted.
                        response = wc.UploadString(Url + "table:m_syoukai/mode:find/", "json=");
                        response = DecryptJsonString(response);
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response != "") {
                    // ConvertSafeJsonString runs first so that null or zero dates reach Newtonsoft
                    // as NullDate text.
                    ret = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SyoukaiMasterEntity>>(ConvertSafeJsonString(response));

                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "全件取得失敗", response, false);
            }

            return ret;
        }

        /// <summary>
        /// [商コードマスタ]取得
        /// </summary>
        /// <param name="prmSyoukaiCode"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static SyoukaiMasterEntity SelectSyoukaiMaster(string prmSyoukaiCode) {

            bool isSuccess = false;
            string response = "";
            string param_json = "";

            SyoukaiMasterEntity ret = new SyoukaiMasterEntity();

            for (int i = 0; i < 5; i++) {
                param_json = "[{\"json\":{\"syoukai_code\":\"" + prmSyoukaiCode + "\"}}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:m_syoukai/mode:select/", "json=" + EncryptJsonString(param_json));
                        response = DecryptJsonString(response);
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response != "") {
                    List<SyoukaiMasterEntity> convertData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SyoukaiMasterEntity>>(ConvertSafeJsonString(response));

                    // Only the first element is kept. An empty list leaves the default entity and
                    // still counts as success.
                    foreach (SyoukaiMasterEntity data in convertData) {
                        ret = data;
                        break;
                    }

                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }

            return ret;
        }

        /// <summary>
        /// [商コードマスタ]新規登録
        /// </summary>
        /// <param name="prmSyoukai"></param>
        /// <remarks></remarks>
        public static void InsertSyoukaiMaster(SyoukaiMasterEntity prmSyoukai) {
            bool isSuccess = false;
            string response = "";
            string param_json = "";

            for (int i = 0; i < 5; i++) {
                // Newtonsoft writes dates in its own format, so ConvertDateFormat is not applied
                // here, unlike the t_error writes.
                param_json = JsonConvert.SerializeObject(prmSyoukai);
                param_json = "[{\"json\":" + param_json + "}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:m_syoukai/mode:insert/", "json=" + EncryptJsonString(param_json));
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response == "0") {
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }
        }

        /// <summary>
        /// [商コードマスタ]更新
        /// </summary>
        /// <param name="prmSyoukai"></param>
        /// <remarks></remarks>
        public static void UpdateSyoukaiMaster(SyoukaiMasterEntity prmSyoukai) {

            bool isSuccess = false;
            string response = "";
            string param_json = "";

            for (int i = 0; i < 5; i++) {
                // Unlike UpdateError, no key object is sent; the payload has the same shape as an
                // insert.
                param_json = JsonConvert.SerializeObject(prmSyoukai);
                param_json = "[{\"json\":" + param_json + "}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:m_syoukai/mode:update/", "json=" + EncryptJsonString(param_json));
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response == "0") {
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }
        }

        /// <summary>
        /// [商コードマスタ]削除
        /// </summary>
        /// <param name="prmSyoukaiCode"></param>
        /// <remarks></remarks>
        public static void DeleteSyoukaiMaster(string prmSyoukaiCode) {
            bool isSuccess = false;
            string response = "";
            string param_json = "";

            for (int i = 0; i < 5; i++) {
                // The row to delete is identified by syoukai_code alone.
                param_json = "[{\"json\":{\"syoukai_code\":\"" + prmSyoukaiCode + "\"}}]";

                using (WebClient wc = GetWebClient()) {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try {
                        response = wc.UploadString(Url + "table:m_syoukai/mode:delete/", "json=" + EncryptJsonString(param_json));
                    } catch (Exception ex) {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response == "0") {
                    isSuccess = true;
                    break;
                }
            }

            if (!isSuccess) {
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + param_json + "\r\nResponse:\r\n" + response, false);
            }
        }
        #endregion

        /// <summary>
        /// Jsonテキストの日付文字列を変換して返します
        /// </summary>
        /// <param name="prmJsonText"></param>
        /// <returns></returns>
        private static string ConvertDateFormat(string prmJsonText) {
            // Turns every "\/Date(ms+zone)\/" value in serialized JSON into "yyyy-MM-dd HH:mm:ss"
            // text, or into a bare null. Matches that do not fit are left unchanged.
            string retString = prmJsonText;

            //Json解析（Date(1200007800000+0900の形式を拾って数字部分を変換したいので
            // 分割して 1200007800000 を取得します）
            //日付解析パターン、「\/Date(～)\/」文字列
            Regex rex = new Regex(@"\\/Date\((?<1>.+?)\)\\/");

            //正規表現用のMatchCollectionとする
            MatchCollection mat = rex.Matches(prmJsonText);
            //取得できる文字列数分ループする
            foreach (Match ma in mat) {
                string datetimeVal = ma.Groups[1].Value;

                string[] datetimeValChg = datetimeVal.Split('+'); // 1200007800000+0900 のような形式なので、'+'で区切ります。

                // Exactly one "+" is needed, so a value with no offset or a negative offset such
                // as "-0500" splits differently and is left as it is.
                if (datetimeValChg != null && datetimeValChg.Length == 2) {
                    DateTime dtt = new DateTime(1970, 1, 1); // Date(1200007800000+0900 のベース日付は'1970/1/1'
                    try {
                        long unixMilliseconds = long.Parse(datetimeValChg[0]);
                        dtt = dtt.AddMilliseconds(unixMilliseconds);
                        // Nine hours are always added, whatever offset the text carries. For
                        // example, 3600000 ms is one hour after the base, and with the nine hours
                        // added the time part reads 10:00:00.
                        dtt = dtt.AddHours(9); // JSTなので +9h

                        if (DateTime.Compare(dtt, CommonDefine.NullDate) != 0) {
                            // Replace swaps every occurrence of the same marker, so repeated
                            // identical dates are all converted on the first match. The
                            // surrounding quotes stay, leaving a JSON string.
                            retString = retString.Replace(ma.ToString(), dtt.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo));
                        } else {
                            //無効値の場合はnullに変換する
                            retString = retString.Replace("\"" + ma.ToString() + "\"", "null");
                        }
                    } catch {
                        //変換エラーはnullに変換する
                        retString = retString.Replace("\"" + ma.ToString() + "\"", "null");
                    }
                }
            }

            return retString;
        }

        /// <summary>
        /// Builds a ",\"whitelist\":[…]" fragment, with its leading comma, to append inside a JSON
        /// object. A null or empty list gives "" so that nothing is added.
        /// </summary>
        private static string GetWhiteListJsonText(List<string> prmWhiteList) {
            string retJsonText = "";

            if (prmWhiteList != null && prmWhiteList.Count > 0) {
                retJsonText = JsonConvert.SerializeObject(prmWhiteList);
                retJsonText = ",\"whitelist\":" + retJsonText;
            }

            return retJsonText;
        }

        /// <summary>
        /// 変換に失敗する恐れのあるNulldate文言を変更する
        /// </summary>
        /// <param name="prmJsonStr"></param>
        /// <returns></returns>
        private static string ConvertSafeJsonString(string prmJsonStr) {
            // Only the four listed date keys are touched, and only in the exact forms "key":null
            // and "key":"NullDate_String", with no space after the colon. Both forms become the
            // NullDate value formatted as yyyy-MM-dd HH:mm:ss.
            string retString = prmJsonStr;

            //null および 0000-00-00 00:00:00 は日付変換でおかしくなるため、NullDateの日付文字列に置き換える
            List<string> lstDateColomn = new List<string> { "start_date", "end_date", "regist_date", "update_date" };
            string replace_nulldate = "\"" + CommonDefine.NullDate.ToString("yyyy-MM-dd HH:mm:ss") + "\"";

            foreach (string strDateColomn in lstDateColomn) {
                retString = retString.Replace("\"" + strDateColomn + "\":null", "\"" + strDateColomn + "\":" + replace_nulldate);
                retString = retString.Replace("\"" + strDateColomn + "\":\"" + CommonDefine.NullDate_String + "\"", "\"" + strDateColomn + "\":" + replace_nulldate);
            }

            return retString;
        }

        /// <summary>
        /// Json文字列を暗号化して返します
        /// </summary>
        /// <param name="prmInput"></param>
        /// <returns></returns>
        private static string EncryptJsonString(string prmInput) {
            // URL-encoding is needed because Base64 contains "+", "/" and "=", and in a
            // form-encoded body an unescaped "+" would be read as a space.
            return HttpUtility.UrlEncode(CryptString.EncryptString(prmInput));
        }

        /// <summary>
        /// 暗号化されているJson文字列を復号化して返します
        /// </summary>
        /// <param name="prmInput"></param>
        /// <returns></returns>
        private static string DecryptJsonString(string prmInput) {
            // The response is not URL-decoded, and a failed decryption comes back as "", which the
            // read methods treat as a reason to try again.
            return CryptString.DecryptString(prmInput);
        }
    }
}
