/*
 * Reads and writes rows of the t_tokusyu and t_saishin tables by POSTing a single json= form field
 * to Url plus a "table:.../mode:.../" path, using a fresh WebClient from GetWebClient for each
 * attempt. Every method retries its request up to five times and logs through Log.Output when no
 * attempt succeeds. The two Find methods page through a whole table without a filter. The Select
 * methods and the write methods send a request wrapped as [{"json":...}], built by hand or by a
 * serializer and passed through EncryptJsonString. Read replies go through DecryptJsonString and
 * are turned into entities. In the Find and single-table Select methods, each row is checked field
 * by field, and a row with any bad required or date field is logged and left out rather than
 * returned half-filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace ValriTia
{
    public static partial class PhpAccess
    {
        /// <summary>
        /// Collects every t_tokusyu row by asking for pages 1, 2, 3 and so on until the server
        /// answers with the page-over marker. Rows that fail validation are left out, and the list
        /// of good rows is returned. The list can be partial when paging stops early because a page
        /// failed all five attempts.
        /// </summary>
        public static List<TokusyuEntity> FindTokusyu()
        {
            // Decides whether the closing "全件取得失敗" log is written. It becomes true on the
            // page-over marker or on any parsed page, and goes back to false when a page exhausts
            // its retries.
            bool lastResult = false;
            string response = "";
            List<TokusyuEntity> Results = new List<TokusyuEntity>();
            // Paging is capped at 250 pages of limit:5000 rows, so at most 250 × 5000 = 1,250,000
            // rows are read. If the table fills all 250 pages, the loop simply ends without ever
            // seeing the page-over marker.
            for (int i = 1; i <= 250; i++)
            {

                // j is declared outside the retry loop so that its value can be read afterwards.
                // Every successful path leaves through break with j below 5, so j == 5 can only
                // mean that all five attempts threw.
                int j = 0;
                for (; j < 5; j++)
                {
                    // A new WebClient is created and disposed for each attempt, so no headers or
                    // state carry over from a failed try to the next one.
                    using (WebClient wc = GetWebClient())
                    {
                        try
                        {
                            // The request body is a bare "json=" with no filter and no
                            // Content-Type header. The page number is the only thing that changes
                            // between requests, for example ".../limit:5000/page:3/" for the third
                            // page.
                            response = wc.UploadString(Url + "table:t_tokusyu/mode:find/limit:5000/page:" + i + "/", "json=");
                            // The page-over marker is checked before decryption and left in
                            // response as it came. The outer check at the page-over test compares
                            // against the same raw value, so decrypting first would keep paging
                            // from stopping.
                            if (response == CommonDefine.AccessReturnCode_PageOver) break;
                            // Decryption sits inside the try, so an exception thrown here counts
                            // as a failed attempt and is retried like a network error.
                            response = DecryptJsonString(response);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // When all five attempts throw, the text of the last exception stays
                            // in response. Paging stops and the final failure log reports it.
                            response = ex.ToString();
                        }
                    }
                }
                // All five attempts for this page threw, so paging stops and the rows already
                // collected are returned as they are.
                if (j == 5)
                {
                    lastResult = false;
                    break;
                }
                // An empty reply skips this page without deserializing it and moves on to the next
                // page number. If every page came back empty, lastResult stays false, and the
                // final log is written with an empty response.
                if (response != "")
                {

                    // This is the normal end of paging: the previous page was the last one that
                    // had data.
                    if (response == CommonDefine.AccessReturnCode_PageOver) { lastResult = true; break; }

                    JavaScriptSerializer js = new JavaScriptSerializer();
                    // Deserialization sits outside the retry try. A reply that is not a JSON array
                    // of objects therefore throws out of FindTokusyu, and the caller gets the
                    // exception instead of the rows gathered so far.
                    List<Dictionary<string, object>> data = js.Deserialize<List<Dictionary<string, object>>>(response);
                    // Set as soon as any page deserializes, even an empty one. The failure log at
                    // the end therefore fires only when no page was read at all or a page failed
                    // all five attempts.
                    lastResult = true;

                    // An empty array still counts as a successful page; it just adds no rows.
                    if (data.Count > 0)
                    {

                        foreach (Dictionary<string, object> tuple in data)
                        {
                            // The dictionary indexer throws KeyNotFoundException when a column is
                            // missing. The cast throws InvalidCastException when
                            // JavaScriptSerializer produced a number or bool for the value. So
                            // every column must arrive as a JSON string or null, and either
                            // exception ends the whole method.
                            String shop_id = (String)tuple["shop_id"];
                            String sub_content_id = (String)tuple["sub_content_id"];
                            String template_id = (String)tuple["template_id"];
                            String template_name = (String)tuple["template_name"];
                            String icon_id = (String)tuple["icon_id"];
                            String catchcopy = (String)tuple["catchcopy"];
                            String main_image = (String)tuple["main_image"];
                            String pr = (String)tuple["pr"];
                            String sp_image_left = (String)tuple["sp_image_left"];
                            String sp_image_center = (String)tuple["sp_image_center"];
                            String sp_image_right = (String)tuple["sp_image_right"];
                            String sp_caption_left = (String)tuple["sp_caption_left"];
                            String sp_caption_center = (String)tuple["sp_caption_center"];
                            String sp_caption_right = (String)tuple["sp_caption_right"];
                            String regist_date = (String)tuple["regist_date"];
                            String update_date = (String)tuple["update_date"];

                            // sb gathers every problem found in this row. If it is non-empty after
                            // all the checks, the row is logged and skipped instead of being
                            // added.
                            StringBuilder sb = new StringBuilder();

                            // A fresh entity is made for each row, so fields from a rejected row
                            // never leak into the next one.
                            TokusyuEntity rslt = new TokusyuEntity();

                            // shop_id is required and must parse as a long. For example, "00123"
                            // becomes 123, while "12.5" or "abc" adds a shop_idエラー line and the
                            // row is skipped.
                            if(shop_id != null && !String.IsNullOrEmpty(shop_id))
                            {
                                long val;
                                if(long.TryParse(shop_id,out val))
                                {
                                    rslt.ShopID = val;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + shop_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です" + Environment.NewLine);
                            }
                            // sub_content_id is required but is stored as text without any format
                            // check. Only null or "" rejects the row.
                            if (sub_content_id != null && !String.IsNullOrEmpty(sub_content_id))
                                rslt.SubContentID = sub_content_id;
                            else
                                sb.Append("sub_content_idが空です" + Environment.NewLine);
                            // template_id is required and must fit in an int. For example,
                            // "2147483648" overflows, so TryParse fails and the row is skipped.
                            if (template_id != null && !String.IsNullOrEmpty(template_id))
                            {
                                int val;
                                if (int.TryParse(template_id, out val))
                                {
                                    rslt.TemplateID = val;
                                }
                                else
                                {
                                    sb.Append("template_idエラー[" + template_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("template_idが空です" + Environment.NewLine);
                            }
                            // TemplateName, IconID, MainImage and the SP image fields are copied
                            // unchecked and may be null. They do not count toward the skip
                            // decision.
                            rslt.TemplateName = template_name;
                            rslt.IconID = icon_id;
                            // A null catchcopy is turned into "" before decoding and trimming, so
                            // CatchCopy is never null. For example, " &amp;Sale " becomes "&Sale".
                            rslt.CatchCopy = HttpUtility.HtmlDecode(catchcopy ?? "").Trim();
                            rslt.MainImage = main_image;
                            // HttpUtility.HtmlDecode returns null for null input, so PR and the
                            // three SP captions stay null when the column is null, unlike
                            // CatchCopy.
                            rslt.PR = HttpUtility.HtmlDecode(pr);
                            rslt.ImageLeftSP = sp_image_left;
                            rslt.ImageCenterSP = sp_image_center;
                            rslt.ImageRightSP = sp_image_right;
                            rslt.CaptionLeftSP = HttpUtility.HtmlDecode(sp_caption_left);
                            rslt.CaptionCenterSP = HttpUtility.HtmlDecode(sp_caption_center);
                            rslt.CaptionRightSP = HttpUtility.HtmlDecode(sp_caption_right);
                            
                            // Both dates are optional: null or "" leaves the property at its
                            // default. A non-empty value that DateTime.TryParse, using the current
                            // culture, cannot read still rejects the row.
                            if(regist_date != null && !String.IsNullOrEmpty(regist_date))
                            {
                                DateTime val;
                                if(DateTime.TryParse(regist_date,out val))
                                {
                                    rslt.RegistDate = val;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + regist_date + "]" + Environment.NewLine);
                                }
                            }
                            if (update_date != null && !String.IsNullOrEmpty(update_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(update_date, out val))
                                {
                                    rslt.UpdateDate = val;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + update_date + "]" + Environment.NewLine);
                                }
                            }
                            // The skip message ends with the row's three key values, so that the
                            // rejected row can be found. A row with any error is never added to
                            // Results.
                            if(!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + shop_id + "]SubContentID[" + sub_content_id + "]TemplateID[" + template_id + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                                Results.Add(rslt);

                        }
                    }
                }
            }

            // This is reached when no page was read, or when a page used up its five attempts.
            // response then holds the last exception text, or "" if every page replied empty.
            if (lastResult == false)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", response, false);
            }

            // Rows come back in page order, and within each page in the order the server sent
            // them.
            return Results;
        }

        /// <summary>
        /// 選択
        /// </summary>
        public static List<TokusyuEntity> SelectTokusyu(long prmShopId)
        {
            // lastResult is set only once a non-empty reply has been parsed. It controls the
            // "取得失敗" log at the end.
            bool lastResult = false;
            string response = "";
            List<TokusyuEntity> Results = new List<TokusyuEntity> { };
            string json = "";
            // Up to five attempts are made. An attempt that throws jumps straight to the next one,
            // and an empty reply also falls through to another try.
            for (int i = 0; i < 5; i++)
            {
                // The filter carries prmShopId as a JSON string. For example, 42 gives
                // [{"json":{"shop_id":"42"}}]. The same text is rebuilt on every attempt and kept
                // in json for the failure log.
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId + "\"}}]";
                using (WebClient wc = GetWebClient())
                {
                    // Unlike the Find methods, the Select, write and delete requests declare a
                    // form-urlencoded body, and the JSON is sent through EncryptJsonString.
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        response = wc.UploadString(Url + "table:t_tokusyu/mode:select/", "json=" + EncryptJsonString(json));
                        // As in FindTokusyu, decryption is inside the try, so a failure here is
                        // treated like a network error and retried.
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        // continue skips the parse below, so response keeps the exception text for
                        // the log if this was the last attempt.
                        continue;
                    }
                }
                // An empty reply neither parses nor breaks. After five empty replies, lastResult
                // is still false and the failure is logged with response "".
                if (response != "")
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    // Parsing is outside the try, so a reply that is not a JSON array throws out
                    // of the method rather than being retried.
                    List<Dictionary<string, object>> data = js.Deserialize<List<Dictionary<string, object>>>(response);

                    // Each row goes through the same required-field, decoding and date checks as
                    // in FindTokusyu. A rejected row is logged and left out.
                    if (data.Count > 0)
                    {
                        foreach (Dictionary<string, object> tuple in data)
                        {
                            String shop_id = (String)tuple["shop_id"];
                            String sub_content_id = (String)tuple["sub_content_id"];
                            String template_id = (String)tuple["template_id"];
                            String template_name = (String)tuple["template_name"];
                            String icon_id = (String)tuple["icon_id"];
                            String catchcopy = (String)tuple["catchcopy"];
                            String main_image = (String)tuple["main_image"];
                            String pr = (String)tuple["pr"];
                            String sp_image_left = (String)tuple["sp_image_left"];
                            String sp_image_center = (String)tuple["sp_image_center"];
                            String sp_image_right = (String)tuple["sp_image_right"];
                            String sp_caption_left = (String)tuple["sp_caption_left"];
                            String sp_caption_center = (String)tuple["sp_caption_center"];
                            String sp_caption_right = (String)tuple["sp_caption_right"];
                            String regist_date = (String)tuple["regist_date"];
                            String update_date = (String)tuple["update_date"];

                            StringBuilder sb = new StringBuilder();

                            TokusyuEntity rslt = new TokusyuEntity();

                            if (shop_id != null && !String.IsNullOrEmpty(shop_id))
                            {
                                long val;
                                if (long.TryParse(shop_id, out val))
                                {
                                    rslt.ShopID = val;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + shop_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です" + Environment.NewLine);
                            }
                            if (sub_content_id != null && !String.IsNullOrEmpty(sub_content_id))
                                rslt.SubContentID = sub_content_id;
                            else
                                sb.Append("sub_content_idが空です" + Environment.NewLine);
                            if (template_id != null && !String.IsNullOrEmpty(template_id))
                            {
                                int val;
                                if (int.TryParse(template_id, out val))
                                {
                                    rslt.TemplateID = val;
                                }
                                else
                                {
                                    sb.Append("template_idエラー[" + template_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("template_idが空です" + Environment.NewLine);
                            }
                            rslt.TemplateName = template_name;
                            rslt.IconID = icon_id;
                            rslt.CatchCopy = HttpUtility.HtmlDecode(catchcopy ?? "").Trim();
                            rslt.MainImage = main_image;
                            rslt.PR = HttpUtility.HtmlDecode(pr);
                            rslt.ImageLeftSP = sp_image_left;
                            rslt.ImageCenterSP = sp_image_center;
                            rslt.ImageRightSP = sp_image_right;
                            rslt.CaptionLeftSP = HttpUtility.HtmlDecode(sp_caption_left);
                            rslt.CaptionCenterSP = HttpUtility.HtmlDecode(sp_caption_center);
                            rslt.CaptionRightSP = HttpUtility.HtmlDecode(sp_caption_right);

                            if (regist_date != null && !String.IsNullOrEmpty(regist_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(regist_date, out val))
                                {
                                    rslt.RegistDate = val;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + regist_date + "]" + Environment.NewLine);
                                }
                            }
                            if (update_date != null && !String.IsNullOrEmpty(update_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(update_date, out val))
                                {
                                    rslt.UpdateDate = val;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + update_date + "]" + Environment.NewLine);
                                }
                            }
                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + shop_id + "]SubContentID[" + sub_content_id + "]TemplateID[" + template_id + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                                Results.Add(rslt);
                        }
                    }
                    // Any parsed reply ends the retries, even one with no rows or with every row
                    // rejected. An empty list can therefore mean either that nothing matched or
                    // that all matches were invalid.
                    lastResult = true;
                    break;
                }
            }

            if (lastResult == false)
            {
                // The log records both the request JSON and the last reply or exception text, so
                // that the failed call can be reproduced.
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response, false);
            }

            return Results;
        }

        /// <summary>
        /// 選択(特殊情報が存在する場合は返却)
        /// </summary>
        public static TokusyuEntity SelectTokusyu(long prmShopId, String prmSubContentId, int prmTemplateId)
        {
            bool lastResult = false;
            string response = "";
            // This default-constructed entity is what the method returns when no reply arrives,
            // when there are no rows, or when every row fails validation.
            TokusyuEntity Result = new TokusyuEntity();
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                // All three filter values are quoted as strings. For example, (42, "a1", 3) gives
                // [{"json":{"shop_id":"42","sub_content_id":"a1","template_id":"3"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId + "\",\"sub_content_id\":\"" + prmSubContentId + "\",\"template_id\":\"" + prmTemplateId + "\"}}]";
                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        response = wc.UploadString(Url + "table:t_tokusyu/mode:select/", "json=" + EncryptJsonString(json));
                        // Decryption stays inside the try, so a decryption error uses up one of
                        // the five attempts instead of escaping.
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                if (response != "")
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    // A reply that is not a JSON array throws here, outside the retry handling.
                    List<Dictionary<string, object>> data = js.Deserialize<List<Dictionary<string, object>>>(response);

                    // Rows are validated exactly as in the list overload, but only the first one
                    // that passes is kept.
                    if (data.Count > 0)
                    {
                        foreach (Dictionary<string, object> tuple in data)
                        {
                            String shop_id = (String)tuple["shop_id"];
                            String sub_content_id = (String)tuple["sub_content_id"];
                            String template_id = (String)tuple["template_id"];
                            String template_name = (String)tuple["template_name"];
                            String icon_id = (String)tuple["icon_id"];
                            String catchcopy = (String)tuple["catchcopy"];
                            String main_image = (String)tuple["main_image"];
                            String pr = (String)tuple["pr"];
                            String sp_image_left = (String)tuple["sp_image_left"];
                            String sp_image_center = (String)tuple["sp_image_center"];
                            String sp_image_right = (String)tuple["sp_image_right"];
                            String sp_caption_left = (String)tuple["sp_caption_left"];
                            String sp_caption_center = (String)tuple["sp_caption_center"];
                            String sp_caption_right = (String)tuple["sp_caption_right"];
                            String regist_date = (String)tuple["regist_date"];
                            String update_date = (String)tuple["update_date"];

                            StringBuilder sb = new StringBuilder();

                            TokusyuEntity rslt = new TokusyuEntity();

                            if (shop_id != null && !String.IsNullOrEmpty(shop_id))
                            {
                                long val;
                                if (long.TryParse(shop_id, out val))
                                {
                                    rslt.ShopID = val;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + shop_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です" + Environment.NewLine);
                            }
                            if (sub_content_id != null && !String.IsNullOrEmpty(sub_content_id))
                                rslt.SubContentID = sub_content_id;
                            else
                                sb.Append("sub_content_idが空です" + Environment.NewLine);
                            if (template_id != null && !String.IsNullOrEmpty(template_id))
                            {
                                int val;
                                if (int.TryParse(template_id, out val))
                                {
                                    rslt.TemplateID = val;
                                }
                                else
                                {
                                    sb.Append("template_idエラー[" + template_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("template_idが空です" + Environment.NewLine);
                            }
                            rslt.TemplateName = template_name;
                            rslt.IconID = icon_id;
                            rslt.CatchCopy = HttpUtility.HtmlDecode(catchcopy ?? "").Trim();
                            rslt.MainImage = main_image;
                            rslt.PR = HttpUtility.HtmlDecode(pr);
                            rslt.ImageLeftSP = sp_image_left;
                            rslt.ImageCenterSP = sp_image_center;
                            rslt.ImageRightSP = sp_image_right;
                            rslt.CaptionLeftSP = HttpUtility.HtmlDecode(sp_caption_left);
                            rslt.CaptionCenterSP = HttpUtility.HtmlDecode(sp_caption_center);
                            rslt.CaptionRightSP = HttpUtility.HtmlDecode(sp_caption_right);

                            if (regist_date != null && !String.IsNullOrEmpty(regist_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(regist_date, out val))
                                {
                                    rslt.RegistDate = val;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + regist_date + "]" + Environment.NewLine);
                                }
                            }
                            if (update_date != null && !String.IsNullOrEmpty(update_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(update_date, out val))
                                {
                                    rslt.UpdateDate = val;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + update_date + "]" + Environment.NewLine);
                                }
                            }
                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + shop_id + "]SubContentID[" + sub_content_id + "]TemplateID[" + template_id + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                            {
                                // The first valid row replaces the default entity. Rows after it
                                // are not examined at all.
                                Result = rslt;
                                // This break leaves only the foreach. The outer retry loop is left
                                // by the break after lastResult is set.
                                break;
                            }
                        }
                    }
                    // A parsed reply counts as success even when no row was valid. In that case
                    // the default entity from the top is returned and no "取得失敗" log is written.
                    lastResult = true;
                    break;
                }
            }

            if (lastResult == false)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response, false);
            }

            return Result;
        }

        /// <summary>
        /// Sends one entity to the insert mode and retries until the server answers "0". The method
        /// returns nothing, so a failed insert shows up only in the "挿入失敗" log.
        /// </summary>
        public static void InsertTokusyu(TokusyuEntity prmTokusyu)
        {
            bool lastResult = false;
            string response = "";
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                // The DataContractJsonSerializer and the serialization step are rebuilt on each
                // attempt. They produce the same JSON each time, because prmTokusyu is not changed
                // here.
                System.Runtime.Serialization.Json.DataContractJsonSerializer ser
                 = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TokusyuEntity));
                using (MemoryStream ms
                    = new MemoryStream())
                {
                    // The entity is written with its data-contract settings. Which members appear
                    // and under which names is decided by TokusyuEntity, not by this method.
                    ser.WriteObject(ms, prmTokusyu);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                // The serialized text passes through ConvertDateFormat before it is wrapped, so
                // the server receives the rewritten date form rather than the serializer's own
                // DateTime format.
                json = ConvertDateFormat(json);
                // The entity object becomes the value of "json" inside a one-element array, the
                // same envelope that the Select methods use for their filters.
                json = "[{\"json\":" + json + "}]";
                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The insert reply is not passed through DecryptJsonString. It is compared
                        // as raw text.
                        response = wc.UploadString(Url + "table:t_tokusyu/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // Only the exact reply "0" means success. Any other text, including "" or a server
                // message, leads to another attempt, and after five the method logs and returns.
                if (response == "0")
                {
                    lastResult = true;
                    break;
                }
            }

            if (lastResult == false)
            {
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response, false);
            }
        }

        /// <summary>
        /// テンプレートリクエストに基づいて複数件取得する
        /// </summary>
        public static List<TokusyuEntity> SelectMultiTokusyu(List<TemplateRequestData> prmTemplateRequestData)
        {
            // Results starts empty, so an empty list is returned when all five attempts fail or
            // reply "".
            bool lastResult = false;
            string response = "";
            List<TokusyuEntity> Results = new List<TokusyuEntity>();
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                // The whole request list is serialized by Newtonsoft as the "json" value, so one
                // call covers every TemplateRequestData at once. Property names follow
                // TemplateRequestData and the Newtonsoft defaults.
                json = "[{\"json\":" + JsonConvert.SerializeObject(prmTemplateRequestData) + "}]";
                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        response = wc.UploadString(Url + "table:t_tokusyu/mode:select_multi/", "json=" + EncryptJsonString(json));
                        // As in the other Select methods, decryption failures are caught and
                        // retried.
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }

                if (response != "")
                {
                    // The reply goes through ConvertSafeJsonString and is then mapped directly
                    // onto TokusyuEntity by Newtonsoft. Unlike the other read methods, no field is
                    // checked and no row is skipped, so missing IDs or dates simply keep their
                    // default values.
                    Results = JsonConvert.DeserializeObject<List<TokusyuEntity>>(ConvertSafeJsonString(response));
                    // The Select changes each entity in place and returns the same objects. It
                    // only undoes HTML encoding on the text fields.
                    Results = Results.Select(elem =>
                    {

                        // TemplateName and BoxName are decoded here, although the dictionary-based
                        // methods copy TemplateName unchanged and never read BoxName.
                        elem.TemplateName = HttpUtility.HtmlDecode(elem.TemplateName);
                        // As elsewhere, CatchCopy becomes "" when null and is trimmed, while the
                        // other decoded fields can stay null.
                        elem.CatchCopy = HttpUtility.HtmlDecode(elem.CatchCopy ?? "").Trim();
                        elem.PR = HttpUtility.HtmlDecode(elem.PR);
                        elem.CaptionLeftSP = HttpUtility.HtmlDecode(elem.CaptionLeftSP);
                        elem.CaptionCenterSP = HttpUtility.HtmlDecode(elem.CaptionCenterSP);
                        elem.CaptionRightSP = HttpUtility.HtmlDecode(elem.CaptionRightSP);
                        elem.BoxName = HttpUtility.HtmlDecode(elem.BoxName);
                        return elem;

                    }).ToList();
                    // Any non-empty reply ends the retries, even one that maps to an empty list.
                    lastResult = true;
                    break;
                }
            }

            if (lastResult == false)
            {
                // The log title names the table, unlike the other "取得失敗" messages in this file.
                Log.Output(Log.LogKindError, "取得失敗(t_tokusyu)", "json:\r\n" + json + "\r\nResponse:\r\n" + response, false);
            }

            return Results;
        }

        /// <summary>
        /// Sends the full entity to the update mode together with a key that identifies the row to
        /// change. Success is reported only through the absence of the "更新失敗" log.
        /// </summary>
        public static void UpdateTokusyu(TokusyuEntity prmTokusyu)
        {
            bool lastResult = false;
            string response = "";
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer ser
                 = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TokusyuEntity));
                using (MemoryStream ms
                    = new MemoryStream())
                {
                    ser.WriteObject(ms, prmTokusyu);
                    // The payload is produced the same way as in InsertTokusyu: data-contract
                    // serialization, then ConvertDateFormat.
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                json = ConvertDateFormat(json);
                // The key and the payload come from the same object, so the request names the row
                // by the entity's current ShopID, SubContentID and TemplateID. For example, 42,
                // "a1" and 3 give "key":{"shop_id":"42","sub_content_id":"a1","template_id":"3"}.
                json = "[{\"key\":{\"shop_id\":\"" + prmTokusyu.ShopID + "\",\"sub_content_id\":\"" + prmTokusyu.SubContentID + "\",\"template_id\":\"" + prmTokusyu.TemplateID + "\"},\"json\":" + json + "}]";
                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The reply is read without DecryptJsonString, just as for insert.
                        response = wc.UploadString(Url + "table:t_tokusyu/mode:update/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // As with insert, only the raw reply "0" stops the retries. Anything else is tried
                // again, up to five attempts in all.
                if (response == "0")
                {
                    lastResult = true;
                    break;
                }
            }

            if (lastResult == false)
            {
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response, false);
            }

        }

        /// <summary>
        /// Sends a delete request that carries only shop_id. It returns true only when an attempt
        /// got the reply "0", so callers can act on failure instead of relying on the log.
        /// </summary>
        public static bool DeleteTokusyu(long prmShopId)
        {
            bool lastResult = false;
            string response = "";
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                // For example, prmShopId 42 produces [{"json":{"shop_id":"42"}}]. No sub content
                // or template ID is sent.
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId + "\"}}]";
                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        response = wc.UploadString(Url + "table:t_tokusyu/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        // An exception uses up one attempt. If it is the fifth, response holds its
                        // text for the "削除失敗" log.
                        continue;
                    }
                }
                // The reply is compared as raw text, and only exactly "0" counts as a successful
                // delete.
                if (response == "0")
                {
                    lastResult = true;
                    break;
                }
            }

            if (lastResult == false)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response, false);
            }

            // This value is false after five failed or non-"0" replies. It is the same flag that
            // controlled the log just above.
            return lastResult;

        }

        /// <summary>
        /// Collects t_saishin rows page by page, with the same retry, page-over and skip rules as
        /// FindTokusyu, but with a different set of columns.
        /// </summary>
        public static List<SaishinEntity> FindSaishin()
        {
            bool lastResult = false;
            string response = "";
            List<SaishinEntity> Results = new List<SaishinEntity>();
            // Paging is capped at 50 pages of limit:5000, so at most 50 × 5000 = 250,000 rows, a
            // much lower ceiling than the 250 pages used for t_tokusyu.
            for (int i = 1; i <= 50; i++)
            {

                int j = 0;
                for (; j < 5; j++)
                {
                    using (WebClient wc = GetWebClient())
                    {
                        try
                        {
                            response = wc.UploadString(Url + "table:t_saishin/mode:find/limit:5000/page:" + i + "/", "json=");
                            // As in FindTokusyu, the raw page-over marker is checked before
                            // decryption, so that the outer comparison can match it.
                            if (response == CommonDefine.AccessReturnCode_PageOver) break;
                            response = DecryptJsonString(response);
                            break;
                        }
                        catch (Exception ex)
                        {
                            response = ex.ToString();
                        }
                    }
                }
                // Five failed attempts for one page stop paging and leave lastResult false, even
                // if earlier pages were read.
                if (j == 5)
                {
                    lastResult = false;
                    break;
                }
                if (response != "")
                {

                    if (response == CommonDefine.AccessReturnCode_PageOver) { lastResult = true; break; }

                    JavaScriptSerializer js = new JavaScriptSerializer();
                    // The reply must be a JSON array of objects. Anything else throws here,
                    // outside the retry try.
                    List<Dictionary<string, object>> data = js.Deserialize<List<Dictionary<string, object>>>(response);
                    // As in FindTokusyu, reading any one page is enough to suppress the final
                    // failure log, unless a page fails all five attempts.
                    lastResult = true;

                    if (data.Count > 0)
                    {

                        foreach (Dictionary<string, object> tuple in data)
                        {
                            // The same cast rules apply as in FindTokusyu: every listed column
                            // must be present, and each must be a string or null.
                            String shop_id = (String)tuple["shop_id"];
                            String sub_content_id = (String)tuple["sub_content_id"];
                            String template_id = (String)tuple["template_id"];
                            String template_name = (String)tuple["template_name"];
                            String main_image = (String)tuple["main_image"];
                            String genre_id = (String)tuple["genre_id"];
                            String pr = (String)tuple["pr"];
                            String start_flg = (String)tuple["start_flg"];
                            String start_date = (String)tuple["start_date"];
                            String end_flg = (String)tuple["end_flg"];
                            String end_date = (String)tuple["end_date"];
                            String regist_date = (String)tuple["regist_date"];
                            String update_date = (String)tuple["update_date"];

                            StringBuilder sb = new StringBuilder();

                            SaishinEntity rslt = new SaishinEntity();

                            // The required keys are the same three as for t_tokusyu. shop_id must
                            // parse as a long, sub_content_id must be non-empty, and template_id
                            // must parse as an int.
                            if (shop_id != null && !String.IsNullOrEmpty(shop_id))
                            {
                                long val;
                                if (long.TryParse(shop_id, out val))
                                {
                                    rslt.ShopID = val;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + shop_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です" + Environment.NewLine);
                            }
                            if (sub_content_id != null && !String.IsNullOrEmpty(sub_content_id))
                                rslt.SubContentID = sub_content_id;
                            else
                                sb.Append("sub_content_idが空です" + Environment.NewLine);
                            if (template_id != null && !String.IsNullOrEmpty(template_id))
                            {
                                int val;
                                if (int.TryParse(template_id, out val))
                                {
                                    rslt.TemplateID = val;
                                }
                                else
                                {
                                    sb.Append("template_idエラー[" + template_id + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                sb.Append("template_idが空です" + Environment.NewLine);
                            }
                            rslt.TemplateName = template_name;
                            rslt.MainImage = main_image;
                            // GenreID and the two flags are stored as raw strings without any
                            // check, and only PR is HTML-decoded among the text columns.
                            rslt.GenreID = genre_id;
                            rslt.PR = HttpUtility.HtmlDecode(pr);
                            rslt.StartFlg = start_flg;
                            // start_date is optional. Null or "" leaves StartDate at its default,
                            // but a non-empty value that cannot be parsed rejects the row.
                            if (start_date != null && !String.IsNullOrEmpty(start_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(start_date, out val))
                                {
                                    rslt.StartDate = val;
                                }
                                else
                                {
                                    sb.Append("start_dateエラー[" + start_date + "]" + Environment.NewLine);
                                }
                            }
                            // end_date follows the same rule as start_date. EndFlg is stored
                            // unchanged, whatever its value.
                            rslt.EndFlg = end_flg;
                            if (end_date != null && !String.IsNullOrEmpty(end_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(end_date, out val))
                                {
                                    rslt.EndDate = val;
                                }
                                else
                                {
                                    sb.Append("end_dateエラー[" + end_date + "]" + Environment.NewLine);
                                }
                            }
                            // The registration and update dates are also optional, and an
                            // unparsable one rejects the row just as in FindTokusyu.
                            if (regist_date != null && !String.IsNullOrEmpty(regist_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(regist_date, out val))
                                {
                                    rslt.RegistDate = val;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + regist_date + "]" + Environment.NewLine);
                                }
                            }
                            if (update_date != null && !String.IsNullOrEmpty(update_date))
                            {
                                DateTime val;
                                if (DateTime.TryParse(update_date, out val))
                                {
                                    rslt.UpdateDate = val;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + update_date + "]" + Environment.NewLine);
                                }
                            }
                            // Any message collected for this row, whether about a key or a date,
                            // causes the whole row to be logged and left out.
                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + shop_id + "]SubContentID[" + sub_content_id + "]TemplateID[" + template_id + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                                Results.Add(rslt);

                        }
                    }
                }
            }

            // This log is written only when no page was parsed, or when a page used up all five
            // attempts.
            if (lastResult == false)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", response, false);
            }

            // The returned list can be partial if paging stopped early. Rows come back in server
            // page order.
            return Results;
        }
    }
}
