/*
 * Reads and writes rows of two remote tables, t_saishin and t_hitosara_oshiraseboard, by posting
 * form-encoded requests to paths built from Url, each naming a table and a mode such as select,
 * select_multi, insert, update, delete or find. Most methods share one shape: build a one-element
 * JSON array, pass it through EncryptJsonString as the value of the json form field, send it with
 * a client from GetWebClient, and retry up to five times when the call throws or the reply does
 * not count as success. Readers decrypt the reply, turn rows into entities, HTML-decode text
 * fields, and log and drop rows that fail validation. Writers succeed only on a raw reply of "0".
 * When no attempt succeeds, the request and the last reply, which is often exception text, are
 * logged instead of thrown, so network failures show up as empty results, a false return or
 * nothing at all.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Data;
using Newtonsoft.Json;
using System.Net.Mail;

namespace ValriTia
{
    public static partial class PhpAccess
    {
        /************************************************
        * 最新情報テーブル
        ***********************************************/
        #region 最新情報テーブル

        /// <summary> 最新情報を取得する
        /// </summary>
        public static List<SaishinEntity> SelectSaishin(long prmShopId)
        {
            // Stays false until a non-empty reply has been parsed. It decides whether the failure
            // log after the loop is written.
            bool isSuccess = false;
            // Holds the last reply: decrypted text, or exception text from the catch. The failure
            // log therefore shows what the final attempt produced.
            string setValue = "";
            string sendJson = "";
            List<SaishinEntity> returnValue = new List<SaishinEntity>();
            // Five attempts at most. An attempt moves on to the next one when the call throws
            // (continue) or when the decrypted reply is empty (falls through without breaking).
            for (int loopVar = 0; loopVar < 5; loopVar++)
            {
                // Rebuilt on every pass with the same content. The shop id is sent as a quoted
                // string; for example 123 gives [{"json":{"shop_id":"123"}}].
                sendJson = "[{\"json\":{" +
                           "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
                           "}}]";
                // Each attempt uses its own client from GetWebClient inside a using block. The
                // client is disposed before the reply is parsed or the next attempt starts.
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The encrypted request travels as the json form field, and the reply is
                        // decrypted before any check. If either the upload or the decryption
                        // throws, the catch below handles it.
                        setValue = wc.UploadString(Url + "table:t_saishin/mode:select/",
                            "json=" + EncryptJsonString(sendJson));
                        setValue = DecryptJsonString(setValue);
                    }
                    catch (Exception e)
                    {
                        // The exception text is kept so that the failure log shows it if this was
                        // the fifth attempt. continue skips the parsing.
                        setValue = e.ToString();
                        continue;
                    }
                }
                // An empty decrypted reply is neither parsed nor counted as success, so the loop
                // tries again.
                if (setValue != "")
                {
                    //成功したらそこでループを抜ける
                    var ser = new JavaScriptSerializer();
                    // Deserialize sits outside the try, so reply text that is not a JSON array of
                    // objects throws out of this method instead of being retried.
                    // JavaScriptSerializer turns JSON strings into string values and JSON null
                    // into null.
                    var jsonobj = ser.Deserialize<List<Dictionary<string, object>>>(setValue);
                    // An empty array skips the row handling but still reaches the success flag, so
                    // it returns an empty list without a failure log.
                    if (jsonobj.Count() > 0)
                    {
                        // Each row becomes a fresh entity. The (string) casts below need every
                        // listed key to be present (otherwise KeyNotFoundException) and every
                        // value to be a JSON string or null (otherwise InvalidCastException).
                        // Numeric fields must therefore arrive as strings.
                        foreach (var obj in jsonobj)
                        {
                            //モデルに詰め込んでエンキューする
                            string shop_id = (string)obj["shop_id"];
                            string sub_content_id = (string)obj["sub_content_id"];
                            string template_id = (string)obj["template_id"];
                            string template_name = (string)obj["template_name"];
                            string main_image = (string)obj["main_image"];
                            string genre_id = (string)obj["genre_id"];
                            string pr = (string)obj["pr"];
                            string start_flg = (string)obj["start_flg"];
                            string start_date = (string)obj["start_date"];
                            string end_flg = (string)obj["end_flg"];
                            string end_date = (string)obj["end_date"];
                            string regist_date = (string)obj["regist_date"];
                            string update_date = (string)obj["update_date"];

                            //エラー内容作成用
                            StringBuilder errorReason = new StringBuilder();
                            // errorReason gathers every problem found in this row. If it is
                            // non-empty at the end, the row is logged and left out instead of
                            // being added half-filled.
                            SaishinEntity newSaishin = new SaishinEntity();
                            if (!string.IsNullOrEmpty(shop_id))
                            {
                                long longTryParse = 0;
                                // shop_id must parse as a long. For example "12a" fails and adds
                                // "shop_idエラー[12a]". An empty or null value is reported separately
                                // at 97.
                                if (long.TryParse(shop_id, out longTryParse))
                                {
                                    newSaishin.ShopID = longTryParse;
                                }
                                else
                                {
                                    errorReason.Append("shop_idエラー[" + shop_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("shop_idが空です" + "\r\n");
                            }
                            // sub_content_id is only checked for being non-empty and is kept as a
                            // string.
                            if (!string.IsNullOrEmpty(sub_content_id))
                            {
                                newSaishin.SubContentID = sub_content_id;
                            }
                            else
                            {
                                errorReason.Append("sub_content_idが空です" + "\r\n");
                            }
                            // template_id must parse as an int. A value outside the int range,
                            // such as "3000000000", fails and is reported like any other
                            // non-number.
                            if (!string.IsNullOrEmpty(template_id))
                            {
                                int intTryParse = 0;
                                if (int.TryParse(template_id, out intTryParse))
                                {
                                    newSaishin.TemplateID = intTryParse;
                                }
                                else
                                {
                                    errorReason.Append("template_idエラー[" + template_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("template_idが空です" + "\r\n");
                            }
                            // These fields are copied without checks, so null or empty values pass
                            // through.
                            newSaishin.TemplateName = template_name;
                            newSaishin.MainImage = main_image;
                            newSaishin.GenreID = genre_id;
                            // PR is HTML-decoded; for example "&amp;" becomes "&". TemplateName is
                            // stored as received here, while SelectMultiSaishin decodes it.
                            newSaishin.PR = System.Web.HttpUtility.HtmlDecode(pr);
                            newSaishin.StartFlg = start_flg;
                            // Start and end dates are optional. An unparsable value is ignored
                            // without an error and the field keeps its default. The NullDate
                            // initializer never reaches the entity, because TryParse overwrites
                            // its out value and the field is only set when TryParse succeeds.
                            if (!string.IsNullOrEmpty(start_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(start_date, out dtTryParse))
                                {
                                    newSaishin.StartDate = dtTryParse;
                                }
                            }
                            newSaishin.EndFlg = end_flg;
                            if (!string.IsNullOrEmpty(end_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(end_date, out dtTryParse))
                                {
                                    newSaishin.EndDate = dtTryParse;
                                }
                            }
                            // regist_date and update_date may be empty. A non-empty value that
                            // fails to parse, however, rejects the whole row.
                            if (!string.IsNullOrEmpty(regist_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(regist_date, out dtTryParse))
                                {
                                    newSaishin.RegistDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("regist_dateエラー[" + regist_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(update_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(update_date, out dtTryParse))
                                {
                                    newSaishin.UpdateDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("update_dateエラー[" + update_date + "]" + "\r\n");
                                }
                            }                          
                            // Example: a row with shop_id "" and template_id "x" collects two
                            // reasons. The IDs are then appended so the log line identifies the
                            // skipped row.
                            if (!string.IsNullOrEmpty(errorReason.ToString()))
                            {
                                errorReason.Append("ShopID[" + shop_id + "]"
                                    + "SubContentID[" + sub_content_id + "]"
                                    + "TemplateID[" + template_id + "]"
                                    + "データをスキップします");
                                // The rejected row is only logged; the loop continues with the
                                // next row.
                                Log.Output(Log.LogKindError, "データエラー", errorReason.ToString(), false);
                            }
                            else
                            {
                                returnValue.Add(newSaishin);
                            }
                        }
                    }
                    // Set even when every row was rejected. In that case an empty list is returned
                    // and only the per-row data errors are logged.
                    isSuccess = true;
                    break;
                }
            }
            // Reached with false only when all five attempts threw or returned an empty reply.
            if (!isSuccess)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + sendJson + Environment.NewLine + "Response:" + Environment.NewLine + setValue, false);
            }
            // Never null. Empty on failure, on an empty reply array, or when every row was
            // rejected.
            return returnValue;
        }

        /// <summary> 最新情報を取得する
        /// 最新情報単体取得用
        /// </summary>
        public static SaishinEntity SelectSaishin(long prmShopId, string prmSubContentId, int prmTemplateId)
        {
            // Same retry and logging scheme as the list overload; only the request keys and how
            // the result is chosen differ.
            bool isSuccess = false;
            string setValue = "";
            string sendJson = "";
            // Starts as a new default entity, so failure or the absence of any valid row returns a
            // non-null object with default field values instead of null.
            SaishinEntity returnValue = new SaishinEntity();
            for (int loopVar = 0; loopVar < 5; loopVar++)
            {
                // All three keys are sent as quoted strings, and prmSubContentId is inserted
                // exactly as given. For example shop 5, sub content "a1" and template 3 give
                // [{"json":{"shop_id":"5","sub_content_id":"a1","template_id":"3"}}].
                sendJson = "[{\"json\":{" +
                           "\"shop_id\":\"" + prmShopId.ToString() + "\"," +
                           "\"sub_content_id\":\"" + prmSubContentId + "\"," +
                           "\"template_id\":\"" + prmTemplateId.ToString() + "\"" +
                           "}}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Same select mode and path as the list overload. Only the extra keys in
                        // the payload differ.
                        setValue = wc.UploadString(Url + "table:t_saishin/mode:select/",
                            "json=" + EncryptJsonString(sendJson));
                        setValue = DecryptJsonString(setValue);
                    }
                    catch (Exception e)
                    {
                        setValue = e.ToString();
                        continue;
                    }
                }
                // As in the list overload, an empty decrypted reply leads to another attempt.
                if (setValue != "")
                {
                    //成功したらそこでループを抜ける
                    var ser = new JavaScriptSerializer();
                    // Malformed reply text throws out of the method here, because this call is
                    // outside the try.
                    var jsonobj = ser.Deserialize<List<Dictionary<string, object>>>(setValue);
                    if (jsonobj.Count() > 0)
                    {
                        // Rows are taken in reply order, and the first row that passes validation
                        // becomes the result.
                        foreach (var obj in jsonobj)
                        {
                            //モデルに詰め込んでエンキューする
                            string shop_id = (string)obj["shop_id"];
                            string sub_content_id = (string)obj["sub_content_id"];
                            string template_id = (string)obj["template_id"];
                            string template_name = (string)obj["template_name"];
                            string main_image = (string)obj["main_image"];
                            string genre_id = (string)obj["genre_id"];
                            string pr = (string)obj["pr"];
                            string start_flg = (string)obj["start_flg"];
                            string start_date = (string)obj["start_date"];
                            string end_flg = (string)obj["end_flg"];
                            string end_date = (string)obj["end_date"];
                            string regist_date = (string)obj["regist_date"];
                            string update_date = (string)obj["update_date"];

                            //エラー内容作成用
                            StringBuilder errorReason = new StringBuilder();
                            // Rows are checked with the same rules as in the list overload, so a
                            // rejected first row lets a later valid row be chosen.
                            SaishinEntity newSaishin = new SaishinEntity();
                            if (!string.IsNullOrEmpty(shop_id))
                            {
                                long longTryParse = 0;
                                if (long.TryParse(shop_id, out longTryParse))
                                {
                                    newSaishin.ShopID = longTryParse;
                                }
                                else
                                {
                                    errorReason.Append("shop_idエラー[" + shop_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("shop_idが空です" + "\r\n");
                            }
                            if (!string.IsNullOrEmpty(sub_content_id))
                            {
                                newSaishin.SubContentID = sub_content_id;
                            }
                            else
                            {
                                errorReason.Append("sub_content_idが空です" + "\r\n");
                            }
                            if (!string.IsNullOrEmpty(template_id))
                            {
                                int intTryParse = 0;
                                if (int.TryParse(template_id, out intTryParse))
                                {
                                    newSaishin.TemplateID = intTryParse;
                                }
                                else
                                {
                                    errorReason.Append("template_idエラー[" + template_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("template_idが空です" + "\r\n");
                            }
                            newSaishin.TemplateName = template_name;
                            newSaishin.MainImage = main_image;
                            newSaishin.GenreID = genre_id;
                            newSaishin.PR = System.Web.HttpUtility.HtmlDecode(pr);
                            newSaishin.StartFlg = start_flg;
                            if (!string.IsNullOrEmpty(start_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(start_date, out dtTryParse))
                                {
                                    newSaishin.StartDate = dtTryParse;
                                }
                            }
                            newSaishin.EndFlg = end_flg;
                            if (!string.IsNullOrEmpty(end_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(end_date, out dtTryParse))
                                {
                                    newSaishin.EndDate = dtTryParse;
                                }
                            }
                            if (!string.IsNullOrEmpty(regist_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(regist_date, out dtTryParse))
                                {
                                    newSaishin.RegistDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("regist_dateエラー[" + regist_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(update_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(update_date, out dtTryParse))
                                {
                                    newSaishin.UpdateDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("update_dateエラー[" + update_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(errorReason.ToString()))
                            {
                                errorReason.Append("ShopID[" + shop_id + "]"
                                    + "SubContentID[" + sub_content_id + "]"
                                    + "TemplateID[" + template_id + "]"
                                    + "データをスキップします");
                                // A rejected row is logged, and the search moves on to the next
                                // row.
                                Log.Output(Log.LogKindError, "データエラー", errorReason.ToString(), false);
                            }
                            else
                            {
                                // The break leaves only the foreach, so later rows are not read.
                                // The break at 354 then leaves the retry loop.
                                returnValue = newSaishin;
                                break;
                            }
                        }
                    }
                    // Counts as success even when no row was valid, so that outcome returns the
                    // default entity without a failure log.
                    isSuccess = true;
                    break;
                }
            }
            if (!isSuccess)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + sendJson + Environment.NewLine + "Response:" + Environment.NewLine + setValue, false);
            }
            // The caller gets either the first valid row or the default entity from 202.
            return returnValue;
        }

        /// <summary> 最新情報を取得する(複数)
        /// </summary>
        public static List<SaishinEntity> SelectMultiSaishin(List<TemplateRequestData> prmTemplateRequestData)
        {
            // Same retry and logging scheme, but the whole reply is mapped onto entities in one
            // call.
            bool isSuccess = false;
            string setValue = "";
            string sendJson = "";
            List<SaishinEntity> returnValue = new List<SaishinEntity>();
            for (int loopVar = 0; loopVar < 5; loopVar++)
            {
                // Json.NET serializes the entire request list into the json wrapper, so the
                // property names come from TemplateRequestData's serialization.
                sendJson = "[{\"json\":" + JsonConvert.SerializeObject(prmTemplateRequestData) + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The select_multi mode takes the list of requests in a single call.
                        setValue = wc.UploadString(Url + "table:t_saishin/mode:select_multi/",
                            "json=" + EncryptJsonString(sendJson));
                        setValue = DecryptJsonString(setValue);
                    }
                    catch (Exception e)
                    {
                        setValue = e.ToString();
                        continue;
                    }
                }
                if (setValue != "")
                {
                    //成功したらそこでループを抜ける
                    returnValue = JsonConvert.DeserializeObject<List<SaishinEntity>>(ConvertSafeJsonString(setValue));
                    // The lambda changes each entity in place and returns it. ToList runs the
                    // decoding immediately, so both TemplateName and PR come back HTML-decoded.
                    returnValue = returnValue.Select((elem) =>
                     {
                         elem.TemplateName = System.Web.HttpUtility.HtmlDecode(elem.TemplateName);
                         elem.PR = System.Web.HttpUtility.HtmlDecode(elem.PR);
                         return elem;
                     }).ToList();
                    isSuccess = true;
                    break;
                }
            }
            if (!isSuccess)
            {
                // The log title names the table, unlike the other readers' failure logs.
                Log.Output(Log.LogKindError, "取得失敗(t_saishin)", "json:" + Environment.NewLine + sendJson + Environment.NewLine + "Response:" + Environment.NewLine + setValue, false);
            }
            return returnValue;
        }

        /// <summary> 最新情報を挿入する
        /// </summary>
        public static void InsertSaishin(SaishinEntity prmSaishin)
        {
            // Writers use isSuccess the same way, but success is an exact reply text, not a parsed
            // body.
            bool isSuccess = false;
            string setValue = "";
            string sendJson = "";
            for (int loopVar = 0; loopVar < 5; loopVar++)
            {
                // The entity is serialized through its data contract on every attempt, so each
                // retry sends the same text.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SaishinEntity));
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, prmSaishin);
                    // The stream holds UTF-8 bytes, which are turned back into the JSON text.
                    sendJson = Encoding.UTF8.GetString(stream.ToArray());
                }
                // DataContractJsonSerializer writes DateTime values in its own \/Date(...)\/ form,
                // so the text goes through ConvertDateFormat before being wrapped.
                sendJson = ConvertDateFormat(sendJson);
                // The serialized entity becomes the json member of a one-element array, for
                // example [{"json":{...}}].
                sendJson = "[{\"json\":" + sendJson + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The insert reply is not decrypted; it is compared as raw text.
                        setValue = wc.UploadString(Url + "table:t_saishin/mode:insert/",
                            "json=" + EncryptJsonString(sendJson));
                    }
                    catch (Exception e)
                    {
                        setValue = e.ToString();
                        continue;
                    }
                }
                // Only the exact reply "0" counts as success. Any other text, including an empty
                // reply or an error message, leads to another attempt, so a reply that is never
                // "0" uses up all five attempts.
                if (setValue == "0")
                {
                    //成功したらそこでループを抜ける
                    isSuccess = true;
                    break;
                }
            }
            if (!isSuccess)
            {
                // The method returns nothing, so a failed insert shows up only in this log entry.
                Log.Output(Log.LogKindError, "挿入失敗", "json:" + Environment.NewLine + sendJson + Environment.NewLine + "Response:" + Environment.NewLine + setValue, false);
            }
        }

        /// <summary> 最新情報を更新する
        /// </summary>
        public static void UpdateSaishin(SaishinEntity prmSaishin)
        {
            // Same write scheme as InsertSaishin, with a key object added to the payload.
            bool isSuccess = false;
            string setValue = "";
            string sendJson = "";

            //フォーマットできないのでここで空文字に
            if (prmSaishin.StartDate.Year == 1) prmSaishin.StartDate = CommonDefine.NullDate;
            // Year 1 is the DateTime default, which is the value of an unset StartDate or EndDate.
            // Both dates are swapped for CommonDefine.NullDate before serialization. The change is
            // made on the caller's entity and stays after the call returns.
            if (prmSaishin.EndDate.Year == 1) prmSaishin.EndDate = CommonDefine.NullDate;

            // The serializer and conversion run again on each attempt and give the same text,
            // because the entity does not change inside the loop.
            for (int loopVar = 0; loopVar < 5; loopVar++)
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SaishinEntity));
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, prmSaishin);
                    sendJson = Encoding.UTF8.GetString(stream.ToArray());
                }
                sendJson = ConvertDateFormat(sendJson);
                // The key object picks the row by the entity's own shop_id, sub_content_id and
                // template_id, all as quoted strings, for example
                // [{"key":{"shop_id":"5","sub_content_id":"a1","template_id":"3"},"json":{...}}].
                // Changing any of those three fields changes which row is addressed.
                sendJson = "[{\"key\":{"
                    + "\"shop_id\":\"" + prmSaishin.ShopID.ToString() + "\","
                    + "\"sub_content_id\":\"" + prmSaishin.SubContentID + "\","
                    + "\"template_id\":\"" + prmSaishin.TemplateID.ToString() + "\""
                    + "},\"json\":" + sendJson + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The update reply is not decrypted and is compared as raw text.
                        setValue = wc.UploadString(Url + "table:t_saishin/mode:update/",
                            "json=" + EncryptJsonString(sendJson));
                    }
                    catch (Exception e)
                    {
                        setValue = e.ToString();
                        continue;
                    }
                }
                // As with insert, only an exact "0" ends the retries early.
                if (setValue == "0")
                {
                    //成功したらそこでループを抜ける
                    isSuccess = true;
                    break;
                }
            }
            if (!isSuccess)
            {
                // The method returns nothing; a failed update is visible only in this log entry.
                Log.Output(Log.LogKindError, "更新失敗", "json:" + Environment.NewLine + sendJson + Environment.NewLine + "Response:" + Environment.NewLine + setValue, false);
            }
        }

        /// <summary> 最新情報を中断中にする
        /// </summary>
        public static bool DeleteSaishin(long prmShopId)
        {
            // Unlike insert and update, the outcome is returned to the caller.
            bool isSuccess = false;
            string setValue = "";
            string sendJson = "";
            for (int loopVar = 0; loopVar < 5; loopVar++)
            {
                // Only shop_id is sent. No sub_content_id or template_id narrows the request.
                sendJson = "[{\"json\":{" +
                           "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
                           "}}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Uses the delete mode of t_saishin; the reply is compared as raw text.
                        setValue = wc.UploadString(Url + "table:t_saishin/mode:delete/",
                            "json=" + EncryptJsonString(sendJson));
                    }
                    catch (Exception e)
                    {
                        setValue = e.ToString();
                        continue;
                    }
                }
                // Any reply other than "0", including an empty one, leads to another attempt.
                if (setValue == "0")
                {
                    //成功したらそこでループを抜ける
                    isSuccess = true;
                    break;
                }
            }
            if (!isSuccess)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:" + Environment.NewLine + sendJson + Environment.NewLine + "Response:" + Environment.NewLine + setValue, false);
            }
            // True only when a "0" reply arrived within five attempts. False also follows the
            // failure log above.
            return isSuccess;
        }
        #endregion

        /************************************************
        * ひとさらお知らせ掲示板テーブル
        ***********************************************/
        #region ひとさらお知らせ掲示板テーブル

        /// <summary> ひとさらお知らせ掲示板を全件取得する
        /// </summary>
        /// <returns></returns>
        public static List<HitosaraOshiraseboardEntity> FindHitosaraOshiraseboard()
        {
            // Across pages this flag is set again after each page that parses or reports
            // page-over, and cleared when a page fails all five attempts.
            bool isSuccess = false;
            string setValue = "";
            // Collects valid rows from every page read. Rows from earlier pages are kept even if a
            // later page fails.
            List<HitosaraOshiraseboardEntity> returnValue = new List<HitosaraOshiraseboardEntity>();
            //page:1から順に取得していく
            for (int pageLoop = 1; pageLoop <= 50; pageLoop++)
            {
                // Declared outside the inner for so its value can be read after the loop: below 5
                // means an attempt broke out with a reply, and 5 means every attempt threw.
                int loopVar = 0;
                for (; loopVar < 5; loopVar++)
                {
                    // A client per attempt, disposed when the attempt ends. No Content-Type header
                    // is added here, unlike the other methods.
                    using (var wc = GetWebClient())
                    {
                        try
                        {
                            // The json field is empty, so no filter is sent; only the page number
                            // in the path changes. With 5000 rows per page and pages 1 to 50, at
                            // most 250,000 rows are requested.
                            setValue = wc.UploadString(Url + "table:t_hitosara_oshiraseboard/mode:find/limit:5000/page:" + pageLoop.ToString() + "/", "json=");
                            // The page-over code is checked on the raw reply, before decryption.
                            // The break keeps that code in setValue for the check at 594.
                            if (setValue == CommonDefine.AccessReturnCode_PageOver) break;
                            // Any reply that is not the page-over code is decrypted. The attempt
                            // then ends even if the result is empty, so an empty page is not
                            // retried.
                            setValue = DecryptJsonString(setValue);
                            break;
                        }
                        catch (Exception e)
                        {
                            // Exception text is kept so that the log at 746 shows it if all five
                            // attempts throw.
                            setValue = e.ToString();
                            continue;
                        }
                    }
                }
                // If all five attempts throw, setValue holds the exception text. Paging stops,
                // that text is logged below and the rows read so far are returned.
                if (loopVar == 5)
                {
                    // Clears any success from earlier pages, so the failure log fires even after
                    // some pages were read.
                    isSuccess = false;
                    break;
                }
                // An empty decrypted page adds no rows, leaves isSuccess unchanged and moves on to
                // the next page.
                if (setValue != "")
                {
                    //ページオーバーならここで抜ける
                    if (setValue == CommonDefine.AccessReturnCode_PageOver)
                    {
                        // Page-over is the normal way the paging ends. Running through all 50
                        // pages without it also ends the loop, keeping the last page's status.
                        isSuccess = true;
                        break;
                    }
                    //成功したらそこでループを抜ける
                    var ser = new JavaScriptSerializer();
                    // Deserialize is outside any try, so malformed page text throws out of the
                    // method and loses the rows already gathered.
                    var jsonobj = ser.Deserialize<List<Dictionary<string, object>>>(setValue);
                    // isSuccess is set as soon as any page deserialises or the page-over code
                    // comes, so the failure log below only fires when a page failed all five
                    // attempts or no page was read at all.
                    isSuccess = true;
                    if (jsonobj.Count() > 0)
                    {
                        // The casts below need every key present and every value a JSON string or
                        // null, as in SelectSaishin.
                        foreach (var obj in jsonobj)
                        {
                            //モデルに詰め込んでエンキューする
                            string shop_id = (string)obj["shop_id"];
                            string sub_content_id = (string)obj["sub_content_id"];
                            string template_id = (string)obj["template_id"];
                            string template_name = (string)obj["template_name"];
                            string title = (string)obj["title"];
                            string pr = (string)obj["pr"];
                            string link_url = (string)obj["link_url"];
                            string kikan_shitei_flg = (string)obj["kikan_shitei_flg"];
                            string dayspan = (string)obj["dayspan"];
                            string start_date = (string)obj["start_date"];
                            string end_date = (string)obj["end_date"];
                            string regist_date = (string)obj["regist_date"];
                            string update_date = (string)obj["update_date"];

                            //エラー内容作成用
                            StringBuilder errorReason = new StringBuilder();
                            // A fresh entity for each row, checked with the same ID rules as the
                            // t_saishin readers.
                            HitosaraOshiraseboardEntity newHitosaraOshiraseboard = new HitosaraOshiraseboardEntity();
                            if (!string.IsNullOrEmpty(shop_id))
                            {
                                long longTryParse = 0;
                                if (long.TryParse(shop_id, out longTryParse))
                                {
                                    newHitosaraOshiraseboard.ShopID = longTryParse;
                                }
                                else
                                {
                                    errorReason.Append("shop_idエラー[" + shop_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("shop_idが空です" + "\r\n");
                            }
                            if (!string.IsNullOrEmpty(sub_content_id))
                            {
                                newHitosaraOshiraseboard.SubContentID = sub_content_id;
                            }
                            else
                            {
                                errorReason.Append("sub_content_idが空です" + "\r\n");
                            }
                            if (!string.IsNullOrEmpty(template_id))
                            {
                                int intTryParse = 0;
                                if (int.TryParse(template_id, out intTryParse))
                                {
                                    newHitosaraOshiraseboard.TemplateID = intTryParse;
                                }
                                else
                                {
                                    errorReason.Append("template_idエラー[" + template_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("template_idが空です" + "\r\n");
                            }
                            // TemplateName is stored without HTML decoding, while the four fields
                            // below are decoded.
                            newHitosaraOshiraseboard.TemplateName = template_name;
                            //アンダースコアとかの問題でいくつかデコードが必要
                            newHitosaraOshiraseboard.HitosaraOshiraseboardTitle = System.Web.HttpUtility.HtmlDecode(title);
                            newHitosaraOshiraseboard.HitosaraOshiraseboardPr = System.Web.HttpUtility.HtmlDecode(pr);
                            newHitosaraOshiraseboard.HitosaraOshiraseboardLinkUrl = System.Web.HttpUtility.HtmlDecode(link_url);
                            // The period flag is HTML-decoded too, so a value such as "&#49;"
                            // would become "1".
                            newHitosaraOshiraseboard.HitosaraOshiraseboardKikanShiteiFlg = System.Web.HttpUtility.HtmlDecode(kikan_shitei_flg);
                            // The result of TryParse is ignored. A non-number such as "abc" stores
                            // 0 and adds no error. An empty value leaves the field at its default.
                            if (!string.IsNullOrEmpty(dayspan))
                            {
                                int intTryParse = 0;
                                int.TryParse(dayspan, out intTryParse);
                                newHitosaraOshiraseboard.HitosaraOshiraseboardDaySpan = intTryParse;
                            }
                            // Unlike the t_saishin readers, an unparsable start or end date
                            // rejects the row, unless the text equals
                            // CommonDefine.NullDate_String. That text is accepted and leaves the
                            // field at its default.
                            if (!string.IsNullOrEmpty(start_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(start_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.HitosaraOshiraseboardStartDate = dtTryParse;
                                }
                                else if (start_date != CommonDefine.NullDate_String)
                                {
                                    errorReason.Append("start_dateエラー[" + start_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(end_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(end_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.HitosaraOshiraseboardEndDate = dtTryParse;
                                }
                                else if (end_date != CommonDefine.NullDate_String)
                                {
                                    errorReason.Append("end_dateエラー[" + end_date + "]" + "\r\n");
                                }
                            }
                            // regist_date and update_date follow the same rule as in the t_saishin
                            // readers: empty is allowed, and an unparsable value rejects the row.
                            if (!string.IsNullOrEmpty(regist_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(regist_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.RegistDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("regist_dateエラー[" + regist_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(update_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(update_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.UpdateDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("update_dateエラー[" + update_date + "]" + "\r\n");
                                }
                            }
                            // A rejected row is logged with its IDs, and the page loop goes on
                            // with the next row.
                            if (!string.IsNullOrEmpty(errorReason.ToString()))
                            {
                                errorReason.Append("ShopID[" + shop_id + "]"
                                    + "SubContentID[" + sub_content_id + "]"
                                    + "TemplateID[" + template_id + "]"
                                    + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorReason.ToString(), false);
                            }
                            else
                            {
                                returnValue.Add(newHitosaraOshiraseboard);
                            }
                        }
                    }
                }
            }
            // The log holds only setValue, with no request JSON, because no payload is sent. That
            // is either exception text or the last page's reply.
            if (!isSuccess)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", setValue, false);
            }
            // May hold rows from pages read before a failure, even though the failure was logged.
            return returnValue;
        }

        /// <summary> 特定のショップで最新情報で追加するひとさらお知らせ掲示板を取得する
        /// </summary>
        public static List<HitosaraOshiraseboardEntity> SelectHitosaraOshiraseboard(long prmShopId)
        {
            // Same shape as SelectSaishin, applied to t_hitosara_oshiraseboard with the board's
            // field set.
            bool isSuccess = false;
            string setValue = "";
            string sendJson = "";
            List<HitosaraOshiraseboardEntity> returnValue = new List<HitosaraOshiraseboardEntity>();
            for (int loopVar = 0; loopVar < 5; loopVar++)
            {
                // Only shop_id is sent, as a quoted string, for example
                // [{"json":{"shop_id":"123"}}].
                sendJson = "[{\"json\":{" +
                           "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
                           "}}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Unlike FindHitosaraOshiraseboard, this request is encrypted, has a
                        // Content-Type header and has no paging.
                        setValue = wc.UploadString(Url + "table:t_hitosara_oshiraseboard/mode:select/",
                            "json=" + EncryptJsonString(sendJson));
                        setValue = DecryptJsonString(setValue);
                    }
                    catch (Exception e)
                    {
                        setValue = e.ToString();
                        continue;
                    }
                }
                // An empty decrypted reply is retried; any non-empty reply ends the retries after
                // parsing.
                if (setValue != "")
                {
                    //成功したらそこでループを抜ける
                    var ser = new JavaScriptSerializer();
                    // Malformed reply text throws out of the method here, because this call is
                    // outside the try.
                    var jsonobj = ser.Deserialize<List<Dictionary<string, object>>>(setValue);
                    if (jsonobj.Count() > 0)
                    {
                        // Each row needs every listed key, with string or null values, or the
                        // casts throw.
                        foreach (var obj in jsonobj)
                        {
                            //モデルに詰め込んでエンキューする
                            string shop_id = (string)obj["shop_id"];
                            string sub_content_id = (string)obj["sub_content_id"];
                            string template_id = (string)obj["template_id"];
                            string template_name = (string)obj["template_name"];
                            string title = (string)obj["title"];
                            string pr = (string)obj["pr"];
                            string link_url = (string)obj["link_url"];
                            string kikan_shitei_flg = (string)obj["kikan_shitei_flg"];
                            string dayspan = (string)obj["dayspan"];
                            string start_date = (string)obj["start_date"];
                            string end_date = (string)obj["end_date"];
                            string regist_date = (string)obj["regist_date"];
                            string update_date = (string)obj["update_date"];

                            //エラー内容作成用
                            StringBuilder errorReason = new StringBuilder();
                            // Validation matches FindHitosaraOshiraseboard, including the
                            // NullDate_String exception for start and end dates.
                            HitosaraOshiraseboardEntity newHitosaraOshiraseboard = new HitosaraOshiraseboardEntity();
                            if (!string.IsNullOrEmpty(shop_id))
                            {
                                long longTryParse = 0;
                                if (long.TryParse(shop_id, out longTryParse))
                                {
                                    newHitosaraOshiraseboard.ShopID = longTryParse;
                                }
                                else
                                {
                                    errorReason.Append("shop_idエラー[" + shop_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("shop_idが空です" + "\r\n");
                            }
                            if (!string.IsNullOrEmpty(sub_content_id))
                            {
                                newHitosaraOshiraseboard.SubContentID = sub_content_id;
                            }
                            else
                            {
                                errorReason.Append("sub_content_idが空です" + "\r\n");
                            }
                            if (!string.IsNullOrEmpty(template_id))
                            {
                                int intTryParse = 0;
                                if (int.TryParse(template_id, out intTryParse))
                                {
                                    newHitosaraOshiraseboard.TemplateID = intTryParse;
                                }
                                else
                                {
                                    errorReason.Append("template_idエラー[" + template_id + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorReason.Append("template_idが空です" + "\r\n");
                            }
                            newHitosaraOshiraseboard.TemplateName = template_name;
                            // Title, PR, link and flag are HTML-decoded; for example "&lt;b&gt;"
                            // becomes "<b>". TemplateName is stored as received.
                            newHitosaraOshiraseboard.HitosaraOshiraseboardTitle = System.Web.HttpUtility.HtmlDecode(title);
                            newHitosaraOshiraseboard.HitosaraOshiraseboardPr = System.Web.HttpUtility.HtmlDecode(pr);
                            newHitosaraOshiraseboard.HitosaraOshiraseboardLinkUrl = System.Web.HttpUtility.HtmlDecode(link_url);
                            newHitosaraOshiraseboard.HitosaraOshiraseboardKikanShiteiFlg = System.Web.HttpUtility.HtmlDecode(kikan_shitei_flg);
                            // A dayspan that is not a number silently becomes 0.
                            if (!string.IsNullOrEmpty(dayspan))
                            {
                                int intTryParse = 0;
                                int.TryParse(dayspan, out intTryParse);
                                newHitosaraOshiraseboard.HitosaraOshiraseboardDaySpan = intTryParse;
                            }
                            // A start or end date that fails to parse rejects the row, unless it
                            // equals CommonDefine.NullDate_String.
                            if (!string.IsNullOrEmpty(start_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(start_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.HitosaraOshiraseboardStartDate = dtTryParse;
                                }
                                else if (start_date != CommonDefine.NullDate_String)
                                {
                                    errorReason.Append("start_dateエラー[" + start_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(end_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(end_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.HitosaraOshiraseboardEndDate = dtTryParse;
                                }
                                else if (end_date != CommonDefine.NullDate_String)
                                {
                                    errorReason.Append("end_dateエラー[" + end_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(regist_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(regist_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.RegistDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("regist_dateエラー[" + regist_date + "]" + "\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(update_date))
                            {
                                DateTime dtTryParse = CommonDefine.NullDate;
                                if (DateTime.TryParse(update_date, out dtTryParse))
                                {
                                    newHitosaraOshiraseboard.UpdateDate = dtTryParse;
                                }
                                else
                                {
                                    errorReason.Append("update_dateエラー[" + update_date + "]" + "\r\n");
                                }
                            }
                            // Any collected reason skips the row, and the IDs are added to the log
                            // text.
                            if (!string.IsNullOrEmpty(errorReason.ToString()))
                            {
                                errorReason.Append("ShopID[" + shop_id + "]"
                                    + "SubContentID[" + sub_content_id + "]"
                                    + "TemplateID[" + template_id + "]"
                                    + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorReason.ToString(), false);
                            }
                            else
                            {
                                returnValue.Add(newHitosaraOshiraseboard);
                            }
                        }
                    }
                    // Counts as success even when no row was valid, so an all-rejected reply
                    // returns an empty list without the 取得失敗 log.
                    isSuccess = true;
                    break;
                }
            }
            // Written only when all five attempts threw or returned an empty reply.
            if (!isSuccess)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + sendJson + Environment.NewLine + "Response:" + Environment.NewLine + setValue, false);
            }
            // Never null; empty on failure or when no row passed validation.
            return returnValue;
        }
        #endregion
    }
}
