/*
 * Reads and writes rows of remote tables over HTTP: hotpepper messages (delete only), update
 * counts, time rank schedules and time ranks (read only). Each call builds a JSON array payload,
 * passes it through EncryptJsonString, and posts it as the form field "json" to Url plus a path
 * naming the table and mode. Each call makes up to five tries, with a fresh client from
 * GetWebClient on every try. Write calls count only the reply "0" as success. Paged reads stop at
 * CommonDefine.AccessReturnCode_PageOver, decrypt each page, check every field and skip bad rows.
 * When all tries fail, the last payload and reply are written to Log.Output.
 */
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValriTia
{
    /// <summary>
    /// PHPのAPIを使用する
    /// </summary>
    public static partial class PhpAccess
    {
        /// <summary>
        /// Deletes by shop_id in t_hotpepper_message and returns true only if some try gets back
        /// exactly "0". A thrown exception and any other reply both lead to the next try, up to
        /// five tries. The tries follow one another with no wait in between.
        /// </summary>
        public static bool DeleteHotpepperMessage(long prmShopId)
        {
            // Stays false unless a try gets back "0". It is both the return value and the signal
            // to log.
            var result = false;
            var response = "";
            var json = "";

            // The payload is rebuilt on every try even though it never changes. After the loop,
            // json and response hold the values from the last try.
            for (var i = 0; i < 5; i++)
            {
                // The id is sent as a quoted string inside a one-element array. For example,
                // prmShopId 123 gives [{"json":{"shop_id":"123"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";
                // With "using var", the client is disposed at the end of each pass through the
                // loop body, including when the catch takes the continue.
                using var webClient = GetWebClient();
                // The body is a form string of the shape json=..., so it is labelled as
                // form-encoded data.
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try { response = webClient.UploadString(Url + "table:t_hotpepper_message/mode:delete/", "json=" + EncryptJsonString(json)); }
                catch (Exception ex) { response = ex.ToString(); continue; }
                // Only the exact text "0" counts. An empty reply, an error message or anything
                // else falls through to another try.
                if (response == "0")
                {
                    result = true;
                    break;
                }
            }
            // On failure the log shows the last payload and the last reply. If the last try threw,
            // the reply is the exception text.
            if (!result)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }
            return result;
        }

        /// <summary>
        /// Returns every t_update_count row that passes the field checks. Pages 1 to 5 are read
        /// with 10000 rows each, so the list holds at most 50000 rows. The result is never null: on
        /// failure it holds whatever rows were read before paging stopped.
        /// </summary>
        public static List<UpdateCountEntity> FindUpdateCount()
        {
            // Ends true once a page is parsed or the page-over marker arrives. A false value at
            // the end triggers the "全件取得失敗" log.
            var result = false;
            var response = "";
            var resultList = new List<UpdateCountEntity>();

            for (var pageIndex = 1; pageIndex <= 5; pageIndex++)
            {
                // リトライ
                var retryIndex = 0;
                // retryIndex is declared outside the loop so its value survives it. A successful
                // try breaks out with a value below 5. Five thrown tries leave it at 5.
                for (; retryIndex < 5; retryIndex++)
                {
                    using var webClient = GetWebClient();

                    try
                    {
                        // No filter is sent: the body is only "json=" with nothing encrypted. The
                        // page number travels in the path, for example page:2/.
                        response = webClient.UploadString(Url + "table:t_update_count/mode:find/limit:10000/page:" + pageIndex.ToString() + "/", "json=");

                        // The page-over marker is compared before decryption, and the loop breaks
                        // with the marker still in response. That lets the check below end paging
                        // instead of trying to parse the marker.
                        if (response == CommonDefine.AccessReturnCode_PageOver) { break; }

                        // This runs inside the try block, so if decryption throws, the catch
                        // stores the exception text and the page is tried again.
                        response = DecryptJsonString(response);
                        break;
                    }
                    catch (Exception ex) { response = ex.ToString(); continue; }
                }

                // After 5 failed tries the response holds exception text. Paging stops, the fetch
                // counts as failed, and the rows read so far are returned.
                if (retryIndex == 5) { result = false; break; }

                // An empty reply after decryption adds no rows and leaves result as it was. Paging
                // then goes on to the next page.
                if (response != "")
                {
                    // Reaching the end of the data counts as success, even when page 1 already
                    // returns the marker and no rows were read.
                    if (response == CommonDefine.AccessReturnCode_PageOver) { result = true; break; }
                    var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    // Each row becomes a dictionary of field name to object. The casts below need
                    // every field to arrive as a JSON string or null: a missing key throws
                    // KeyNotFoundException, and a JSON number fails the string cast.
                    var dicList = jsSerializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // Set as soon as any page comes back as a list, even an empty one, so "全件取得失敗"
                    // is logged only when no page could be read or a page failed all 5 tries.
                    result = true;
                    // An empty page adds nothing but still counts as read. Because paging is not
                    // stopped here, the next page is requested anyway.
                    if (dicList.Count > 0)
                    {
                        foreach (var dic in dicList)
                        {
                            var shopId = (string)dic["shop_id"];
                            var contentId = (string)dic["content_id"];
                            var updateCount = (string)dic["update_count"];
                            var registDate = (string)dic["regist_date"];
                            var updateDate = (string)dic["update_date"];

                            // Collects every problem in the row so that one log entry lists all
                            // bad fields at once, rather than stopping at the first.
                            var errorMessage = new StringBuilder();
                            var update = new UpdateCountEntity();
                            // shop_id and content_id are required: an empty value is an error.
                            // update_count and the two dates are optional, and when empty they
                            // leave the entity's own default in place.
                            if (!string.IsNullOrEmpty(shopId))
                            {
                                var num = 0L;
                                // The text must parse as a whole long. For example "12a" or ""
                                // fails, and so does a value past long.MaxValue.
                                if (long.TryParse(shopId, out num)) { update.ShopID = num; }
                                else { errorMessage.Append("shop_idエラー[" + shopId + "]\r\n"); }
                            }
                            else { errorMessage.Append("shop_idが空です\r\n"); }
                            if (!string.IsNullOrEmpty(contentId))
                            {
                                update.ContentID = contentId;
                            }
                            else { errorMessage.Append("content_idが空です\r\n"); }
                            // An empty update_count is not an error. Count is simply left as the
                            // entity was built.
                            if (!string.IsNullOrEmpty(updateCount))
                            {
                                var num = 0;
                                // A value past int range, such as "3000000000", fails TryParse and
                                // rejects the whole row.
                                if (int.TryParse(updateCount, out num)) { update.Count = num; }
                                else { errorMessage.Append("update_countエラー[" + updateCount + "]\r\n"); }
                            }
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                // The starting NullDate only gives the variable its type. TryParse
                                // always overwrites the out value, and on failure the row gets an
                                // error instead of the date.
                                var date = CommonDefine.NullDate;
                                // DateTime.TryParse reads the text with the current culture's date
                                // formats.
                                if (DateTime.TryParse(registDate, out date)) { update.RegistDate = date; }
                                else { errorMessage.Append("regist_dateエラー[" + registDate + "]\r\n"); }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out date)) { update.UpdateDate = date; }
                                else { errorMessage.Append("update_dateエラー[" + updateDate + "]\r\n"); }
                            }

                            // Any collected error drops this row only. The ids are added to the
                            // message, the row is logged, and the loop moves on to the next row.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + shopId + "]ContentID[" + contentId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString());
                                continue;
                            }

                            resultList.Add(update);
                        }
                    }
                }
            }

            // The log carries only the last reply. That is exception text if a page failed five
            // times, or the last page's decrypted JSON otherwise.
            if (!result)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", response);
            }

            return resultList;
        }

        /// <summary>
        /// Fetches the t_update_count row matching both shop_id and content_id. If nothing is
        /// found, no row is valid, or all five tries fail, a blank UpdateCountEntity is returned,
        /// so callers cannot tell these cases apart by the return value alone.
        /// </summary>
        public static UpdateCountEntity SelectUpdateCount(long prmShopId, string prmContentId)
        {
            var result = false;
            var response = "";
            var json = "";
            // This starts as an empty entity, which is what comes back unless a valid row replaces
            // it.
            var update = new UpdateCountEntity();

            for (var i = 0; i < 5; i++)
            {
                // Both keys are sent as quoted strings. For example, shop 5 and content "abc" give
                // [{"json":{"shop_id":"5","content_id":"abc"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"content_id\":\"" + prmContentId + "\"}}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try
                {
                    response = webClient.UploadString(Url + "table:t_update_count/mode:select/", "json=" + EncryptJsonString(json));

                    // Unlike the paged reads, no page-over marker is checked here: every reply
                    // goes straight to decryption.
                    response = DecryptJsonString(response);
                }
                catch (Exception ex) { response = ex.ToString(); continue; }

                // An empty reply does not break out, so it uses up a try just as an exception
                // does.
                if (response != "")
                {
                    var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var dicList = jsSerializer.Deserialize<List<Dictionary<string, object>>>(response);
                    if (dicList.Count > 0)
                    {
                        // Rows are checked in server order. An invalid row is logged and skipped,
                        // and the first valid row is taken.
                        foreach (var dic in dicList)
                        {
                            var shopId = (string)dic["shop_id"];
                            var contentId = (string)dic["content_id"];
                            var updateCount = (string)dic["update_count"];
                            var registDate = (string)dic["regist_date"];
                            var updateDate = (string)dic["update_date"];

                            var errorMessage = new StringBuilder();
                            var row = new UpdateCountEntity();
                            if (!string.IsNullOrEmpty(shopId))
                            {
                                var num = 0L;
                                if (long.TryParse(shopId, out num)) { row.ShopID = num; }
                                else { errorMessage.Append("shop_idエラー[" + shopId + "]\r\n"); }
                            }
                            else { errorMessage.Append("shop_idが空です\r\n"); }
                            if (!string.IsNullOrEmpty(contentId))
                            {
                                row.ContentID = contentId;
                            }
                            else { errorMessage.Append("content_idが空です\r\n"); }
                            if (!string.IsNullOrEmpty(updateCount))
                            {
                                var num = 0;
                                if (int.TryParse(updateCount, out num)) { row.Count = num; }
                                else { errorMessage.Append("update_countエラー[" + updateCount + "]\r\n"); }
                            }
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out date)) { row.RegistDate = date; }
                                else { errorMessage.Append("regist_dateエラー[" + registDate + "]\r\n"); }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out date)) { row.UpdateDate = date; }
                                else { errorMessage.Append("update_dateエラー[" + updateDate + "]\r\n"); }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + shopId + "]ContentID[" + contentId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString());
                                continue;
                            }

                            // 1件のみのデータ
                            update = row;
                            break;
                        }
                    }
                    // Any non-empty reply ends the tries as a success, even one whose rows were
                    // all empty or invalid. In that case the blank entity is returned and "取得失敗"
                    // is not logged.
                    result = true;
                    break;
                }
            }

            if (!result)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }

            return update;
        }

        /// <summary>
        /// Sends the entity as new values for the t_update_count row picked out by its ShopID and
        /// ContentID. Nothing is returned. A failure after five tries is only logged, so callers
        /// cannot see it.
        /// </summary>
        public static void UpdateUpdateCount(UpdateCountEntity prmUpdateCount)
        {
            var result = false;
            var response = "";
            var json = "";

            for (var i = 0; i < 5; i++)
            {
                // A new serializer and stream are built on every try, but prmUpdateCount does not
                // change, so the payload is the same each time.
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(UpdateCountEntity));
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    serializer.WriteObject(ms, prmUpdateCount);
                    // The serializer writes UTF-8 bytes, which are read back into a string before
                    // wrapping.
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                // DataContractJsonSerializer writes DateTime values in its own "\/Date(...)\/"
                // form. Its output goes through ConvertDateFormat before being sent.
                json = ConvertDateFormat(json);
                // The key object names the row and the json object carries the values. For
                // example, ShopID 5 and ContentID "abc" give
                // [{"key":{"shop_id":"5","content_id":"abc"},"json":{...}}].
                json = "[{\"key\":{\"shop_id\":\"" + prmUpdateCount.ShopID.ToString() + "\",\"content_id\":\"" + prmUpdateCount.ContentID + "\"},\"json\":" + json + "}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try { response = webClient.UploadString(Url + "table:t_update_count/mode:update/", "json=" + EncryptJsonString(json)); }
                catch (Exception ex) { response = ex.ToString(); continue; }
                // As with the other writes, only "0" counts as success. Any other reply leads to
                // another try.
                if (response == "0")
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }
        }

        /// <summary>
        /// Adds prmUpdateCount as a new t_update_count row. The payload is built the same way as
        /// for an update, but with no key object. Failure is only logged.
        /// </summary>
        public static void InsertUpdateCount(UpdateCountEntity prmUpdateCount)
        {
            var result = false;
            var response = "";
            var json = "";

            for (var i = 0; i < 5; i++)
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(UpdateCountEntity));
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    serializer.WriteObject(ms, prmUpdateCount);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                json = ConvertDateFormat(json);
                // Only the serialized entity is wrapped, with no key, since the insert mode sends
                // just the row's values.
                json = "[{\"json\":" + json + "}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try { response = webClient.UploadString(Url + "table:t_update_count/mode:insert/", "json=" + EncryptJsonString(json)); }
                catch (Exception ex) { response = ex.ToString(); continue; }
                if (response == "0")
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }
        }

        /// <summary>
        /// Deletes from t_update_count using only shop_id as the filter; content_id is not sent.
        /// Returns true once a try gets back "0", and false after five failed tries.
        /// </summary>
        public static bool DeleteUpdateCount(long prmShopId)
        {
            var result = false;
            var response = "";
            var json = "";

            for (var i = 0; i < 5; i++)
            {
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try { response = webClient.UploadString(Url + "table:t_update_count/mode:delete/", "json=" + EncryptJsonString(json)); }
                catch (Exception ex) { response = ex.ToString(); continue; }
                if (response == "0")
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }
            return result;
        }

        /// <summary>
        /// 急上昇順位スケジュールの取得
        /// </summary>
        /// <returns></returns>
        public static List<TimeRankScheduleEntity> FindTimeRankSchedule()
        {
            // FindTimeRankSchedule reads all t_timerank_schedule rows, 1000 per page over pages 1
            // to 50, so at most 50000 rows. It uses the same retry, page-over and skip-bad-row
            // pattern as FindUpdateCount, and returns the rows read so far on failure.
            var result = false;
            var response = "";
            var resultList = new List<TimeRankScheduleEntity>();

            for (var pageIndex = 1; pageIndex <= 50; pageIndex++)
            {
                // リトライ
                var retryIndex = 0;
                for (; retryIndex < 5; retryIndex++)
                {
                    using var webClient = GetWebClient();

                    try
                    {
                        // The page size here is 1000, not the 10000 used for update counts. The
                        // body again carries no filter.
                        response = webClient.UploadString(Url + "table:t_timerank_schedule/mode:find/limit:1000/page:" + pageIndex.ToString() + "/", "json=");

                        if (response == CommonDefine.AccessReturnCode_PageOver) { break; }

                        response = DecryptJsonString(response);
                        break;
                    }
                    catch (Exception ex) { response = ex.ToString(); continue; }
                }

                // Five thrown tries on one page stop all paging, and "全件取得失敗" is logged with the
                // last exception text.
                if (retryIndex == 5) { result = false; break; }

                if (response != "")
                {
                    if (response == CommonDefine.AccessReturnCode_PageOver) { result = true; break; }
                    var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var dicList = jsSerializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // As in FindUpdateCount, parsing any page as a list marks the read as
                    // successful.
                    result = true;
                    if (dicList.Count > 0)
                    {
                        foreach (var dic in dicList)
                        {
                            var themeId = (string)dic["theme_id"];
                            var serverId = (string)dic["server_id"];
                            var scheduleDate = (string)dic["schedule_date"];
                            var lastScheduleDate = (string)dic["last_schedule_date"];
                            var betweenDay = (string)dic["between_day"];
                            var registDate = (string)dic["regist_date"];
                            var updateDate = (string)dic["update_date"];

                            var errorMessage = new StringBuilder();
                            var schedule = new TimeRankScheduleEntity();
                            // theme_id is the only required field in this table. server_id and the
                            // dates may be empty.
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                var num = 0L;
                                if (long.TryParse(themeId, out num)) { schedule.ThemeID = num; }
                                else { errorMessage.Append("theme_idエラー[" + themeId + "]\r\n"); }
                            }
                            else { errorMessage.Append("theme_idが空です\r\n"); }
                            if (!string.IsNullOrEmpty(serverId))
                            {
                                var num = 0;
                                // An empty server_id leaves ServerID as the entity was built. Only
                                // text that fails int parsing is an error.
                                if (int.TryParse(serverId, out num)) { schedule.ServerID = num; }
                                else { errorMessage.Append("server_idエラー[" + serverId + "]\r\n"); }
                            }
                            // Both an empty value and the CommonDefine.NullDate_String placeholder
                            // map to CommonDefine.NullDate without being parsed, so the
                            // placeholder never counts as a bad date.
                            if (!string.IsNullOrEmpty(scheduleDate) && scheduleDate != CommonDefine.NullDate_String)
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(scheduleDate, out date)) { schedule.ScheduleDate = date; }
                                else { errorMessage.Append("schedule_dateエラー[" + scheduleDate + "]\r\n"); }
                            }
                            else
                            {
                                schedule.ScheduleDate = CommonDefine.NullDate;
                            }
                            // Same placeholder handling as schedule_date, applied to the last run
                            // date.
                            if (!string.IsNullOrEmpty(lastScheduleDate) && lastScheduleDate != CommonDefine.NullDate_String)
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(lastScheduleDate, out date)) { schedule.LastScheduleDate = date; }
                                else { errorMessage.Append("last_schedule_dateエラー[" + lastScheduleDate + "]\r\n"); }
                            }
                            else
                            {
                                schedule.LastScheduleDate = CommonDefine.NullDate;
                            }

                            // An empty between_day is set to 0 explicitly, not left at the
                            // entity's default.
                            if (!string.IsNullOrEmpty(betweenDay))
                            {
                                var num = 0;
                                if (int.TryParse(betweenDay, out num)) { schedule.BetweenDay = num; }
                                else { errorMessage.Append("between_dayエラー[" + betweenDay + "]\r\n"); }
                            }
                            else
                            {
                                schedule.BetweenDay = 0;
                            }
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out date)) { schedule.RegistDate = date; }
                                else { errorMessage.Append("regist_dateエラー[" + registDate + "]\r\n"); }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out date)) { schedule.UpdateDate = date; }
                                else { errorMessage.Append("update_dateエラー[" + updateDate + "]\r\n"); }
                            }

                            // The skip message names only ThemeID, since this table has no second
                            // id field.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString());
                                continue;
                            }

                            resultList.Add(schedule);
                        }
                    }
                }
            }

            if (!result)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", response);
            }

            return resultList;
        }

        /// <summary>
        /// Fetches the t_timerank_schedule row for prmThemeId. The same rules apply as in
        /// SelectUpdateCount: the first valid row wins, and a blank TimeRankScheduleEntity comes
        /// back when nothing valid is found or every try fails.
        /// </summary>
        public static TimeRankScheduleEntity SelectTimeRankSchedule(long prmThemeId)
        {
            var result = false;
            var response = "";
            var json = "";
            var schedule = new TimeRankScheduleEntity();

            for (var i = 0; i < 5; i++)
            {
                // For example, prmThemeId 42 gives [{"json":{"theme_id":"42"}}].
                json = "[{\"json\":{\"theme_id\":\"" + prmThemeId.ToString() + "\"}}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try
                {
                    response = webClient.UploadString(Url + "table:t_timerank_schedule/mode:select/", "json=" + EncryptJsonString(json));

                    response = DecryptJsonString(response);
                }
                catch (Exception ex) { response = ex.ToString(); continue; }

                // An empty reply uses up a try. A non-empty reply ends the tries, whatever rows it
                // holds.
                if (response != "")
                {
                    var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var dicList = jsSerializer.Deserialize<List<Dictionary<string, object>>>(response);
                    if (dicList.Count > 0)
                    {
                        foreach (var dic in dicList)
                        {
                            var themeId = (string)dic["theme_id"];
                            var serverId = (string)dic["server_id"];
                            var scheduleDate = (string)dic["schedule_date"];
                            var lastScheduleDate = (string)dic["last_schedule_date"];
                            var betweenDay = (string)dic["between_day"];
                            var registDate = (string)dic["regist_date"];
                            var updateDate = (string)dic["update_date"];

                            var errorMessage = new StringBuilder();
                            var row = new TimeRankScheduleEntity();
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                var num = 0L;
                                if (long.TryParse(themeId, out num)) { row.ThemeID = num; }
                                else { errorMessage.Append("theme_idエラー[" + themeId + "]\r\n"); }
                            }
                            else { errorMessage.Append("theme_idが空です\r\n"); }
                            if (!string.IsNullOrEmpty(serverId))
                            {
                                var num = 0;
                                if (int.TryParse(serverId, out num)) { row.ServerID = num; }
                                else { errorMessage.Append("server_idエラー[" + serverId + "]\r\n"); }
                            }
                            // A placeholder or empty schedule date becomes CommonDefine.NullDate,
                            // as in FindTimeRankSchedule.
                            if (!string.IsNullOrEmpty(scheduleDate) && scheduleDate != CommonDefine.NullDate_String)
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(scheduleDate, out date)) { row.ScheduleDate = date; }
                                else { errorMessage.Append("schedule_dateエラー[" + scheduleDate + "]\r\n"); }
                            }
                            else
                            {
                                row.ScheduleDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(lastScheduleDate) && lastScheduleDate != CommonDefine.NullDate_String)
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(lastScheduleDate, out date)) { row.LastScheduleDate = date; }
                                else { errorMessage.Append("last_schedule_dateエラー[" + lastScheduleDate + "]\r\n"); }
                            }
                            else
                            {
                                row.LastScheduleDate = CommonDefine.NullDate;
                            }
                            // between_day defaults to 0 when empty, the same as in the paged read.
                            if (!string.IsNullOrEmpty(betweenDay))
                            {
                                var num = 0;
                                if (int.TryParse(betweenDay, out num)) { row.BetweenDay = num; }
                                else { errorMessage.Append("between_dayエラー[" + betweenDay + "]\r\n"); }
                            }
                            else
                            {
                                row.BetweenDay = 0;
                            }
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out date)) { row.RegistDate = date; }
                                else { errorMessage.Append("regist_dateエラー[" + registDate + "]\r\n"); }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out date)) { row.UpdateDate = date; }
                                else { errorMessage.Append("update_dateエラー[" + updateDate + "]\r\n"); }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString());
                                continue;
                            }

                            // 1件のみのデータ
                            schedule = row;
                            break;
                        }
                    }
                    // Set even when every row was skipped, so no "取得失敗" log appears for a reply
                    // full of bad rows.
                    result = true;
                    break;
                }
            }

            if (!result)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }

            return schedule;
        }

        /// <summary>
        /// Sends the serialized schedule to t_timerank_schedule in update mode. Unlike
        /// UpdateUpdateCount, no separate key object is sent, only the serialized entity. Failure
        /// after five tries is only logged.
        /// </summary>
        public static void UpdateTimeRankSchedule(TimeRankScheduleEntity prmSchedule)
        {
            var result = false;
            var response = "";
            var json = "";

            for (var i = 0; i < 5; i++)
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TimeRankScheduleEntity));
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    serializer.WriteObject(ms, prmSchedule);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                json = ConvertDateFormat(json);
                // The payload has the shape [{"json":{...}}], the same as an insert, even though
                // the mode is update.
                json = "[{\"json\":" + json + "}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try { response = webClient.UploadString(Url + "table:t_timerank_schedule/mode:update/", "json=" + EncryptJsonString(json)); }
                catch (Exception ex) { response = ex.ToString(); continue; }
                if (response == "0")
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }
        }

        /// <summary>
        /// Adds prmSchedule as a new t_timerank_schedule row. The entity is serialized and its
        /// dates converted as for an update, and only the reply "0" counts as success.
        /// </summary>
        public static void InsertTimeRankSchedule(TimeRankScheduleEntity prmSchedule)
        {
            var result = false;
            var response = "";
            var json = "";

            for (var i = 0; i < 5; i++)
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TimeRankScheduleEntity));
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    serializer.WriteObject(ms, prmSchedule);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                json = ConvertDateFormat(json);
                json = "[{\"json\":" + json + "}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try { response = webClient.UploadString(Url + "table:t_timerank_schedule/mode:insert/", "json=" + EncryptJsonString(json)); }
                catch (Exception ex) { response = ex.ToString(); continue; }
                if (response == "0")
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }
        }

        /// <summary>
        /// Deletes from t_timerank_schedule by theme_id. Unlike DeleteUpdateCount, nothing is
        /// returned, so a failure shows up only in the log.
        /// </summary>
        public static void DeleteTimeRankSchedule(long prmThemeId)
        {
            var result = false;
            var response = "";
            var json = "";

            for (var i = 0; i < 5; i++)
            {
                json = "[{\"json\":{\"theme_id\":\"" + prmThemeId.ToString() + "\"}}]";
                using var webClient = GetWebClient();
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                try { response = webClient.UploadString(Url + "table:t_timerank_schedule/mode:delete/", "json=" + EncryptJsonString(json)); }
                catch (Exception ex) { response = ex.ToString(); continue; }
                if (response == "0")
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }
        }

        /// <summary>
        /// 急上昇順位の取得
        /// </summary>
        /// <param name="prmThemeId"></param>
        /// <returns></returns>
        public static List<TimeRankEntity> SelectTimeRank(long prmThemeId)
        {
            // This overload returns all t_timerank rows for prmThemeId that pass the field checks.
            // It reads up to 50 pages of 10000 rows each, and returns the rows read so far if a
            // page fails five times.
            var result = false;
            var response = "";
            var json = "";
            var resultList = new List<TimeRankEntity>();

            for (var pageIndex = 1; pageIndex <= 50; pageIndex++)
            {
                // リトライ
                var retryIndex = 0;
                for (; retryIndex < 5; retryIndex++)
                {
                    // Unlike the Find methods, this paged read sends an encrypted theme_id filter
                    // on every try of every page, together with the page number in the path.
                    json = "[{\"json\":{\"theme_id\":\"" + prmThemeId.ToString() + "\"}}]";
                    using var webClient = GetWebClient();
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    try
                    {
                        response = webClient.UploadString(Url + "table:t_timerank/mode:select/limit:10000/page:" + pageIndex.ToString() + "/", "json=" + EncryptJsonString(json));

                        // The marker is left undecrypted, so the check after the retry loop can
                        // recognise it and end paging as a success.
                        if (response == CommonDefine.AccessReturnCode_PageOver)
                        {
                            break;
                        }

                        response = DecryptJsonString(response);

                        break;
                    }
                    catch (Exception ex) { response = ex.ToString(); continue; }
                }

                // A page that failed five times stops paging, and rows from earlier pages are
                // kept.
                if (retryIndex == 5) { result = false; break; }

                if (response != "")
                {
                    if (response == CommonDefine.AccessReturnCode_PageOver) { result = true; break; }
                    var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var dicList = jsSerializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // Any page parsed as a list, even an empty one, marks the read as successful.
                    result = true;
                    if (dicList.Count > 0)
                    {
                        foreach (var dic in dicList)
                        {
                            var themeId = (string)dic["theme_id"];
                            var writeDate = (string)dic["write_date"];
                            var type = (string)dic["theme_type"];
                            var registDate = (string)dic["regist_date"];
                            var updateDate = (string)dic["update_date"];

                            var errorMessage = new StringBuilder();
                            var timeRank = new TimeRankEntity();
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                var num = 0L;
                                if (long.TryParse(themeId, out num)) { timeRank.ThemeID = num; }
                                else { errorMessage.Append("theme_idエラー[" + themeId + "]\r\n"); }
                            }
                            else { errorMessage.Append("theme_idが空です\r\n"); }
                            // An empty write_date or the NullDate_String placeholder becomes
                            // CommonDefine.NullDate. The date-filtered overload relies on
                            // WriteDate, so such rows get NullDate as their date.
                            if (!string.IsNullOrEmpty(writeDate) && writeDate != CommonDefine.NullDate_String)
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(writeDate, out date)) { timeRank.WriteDate = date; }
                                else { errorMessage.Append("write_dateエラー[" + writeDate + "]\r\n"); }
                            }
                            else
                            {
                                timeRank.WriteDate = CommonDefine.NullDate;
                            }
                            // theme_type is copied as given, with no check, and may be null or
                            // empty.
                            timeRank.ThemeType = type;
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out date)) { timeRank.RegistDate = date; }
                                else { errorMessage.Append("regist_dateエラー[" + registDate + "]\r\n"); }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                var date = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out date)) { timeRank.UpdateDate = date; }
                                else { errorMessage.Append("update_dateエラー[" + updateDate + "]\r\n"); }
                            }

                            // A bad theme_id or a bad date drops the row and logs it. Rows after
                            // it on the page are still read.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString());
                                continue;
                            }

                            resultList.Add(timeRank);
                        }
                    }
                }
            }

            if (!result)
            {
                // Logs when no page could be read or a page failed all 5 tries. The json shown is
                // the filter sent on the last try.
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + response);
            }

            return resultList;
        }

        /// <summary>
        /// Returns the rows for prmThemeId whose WriteDate falls on the given day. It first loads
        /// every page through the one-argument overload, then filters in memory, so its cost and
        /// its failure logging are those of the full read.
        /// </summary>
        public static List<TimeRankEntity> SelectTimeRank(long prmThemeId, DateTime prmDate)
        {
            var result = new List<TimeRankEntity>();

            // 指定したthemeIDの急上昇順位リストを全て呼び出す
            var timeRankList = SelectTimeRank(prmThemeId);

            // 指定した日のデータを抽出
            // Exclusive upper bound one day after prmDate, so a row is kept when prmDate <=
            // WriteDate < prmDate + 1 day. With prmDate at 2020-01-05 00:00 the window covers
            // every time on that day. If prmDate carries a time of day, the window runs 24 hours
            // from that time instead, so callers pass a date with time 00:00.
            var nextDay = prmDate.AddDays(1);
            // Rows keep the order in which the server returned them. Rows whose WriteDate was
            // mapped to CommonDefine.NullDate fall outside the window unless prmDate is set to
            // that same date.
            foreach(var timeRank in timeRankList)
            {
                // データの作成日を参照
                var writeDate = timeRank.WriteDate;

                // 指定した日であれば
                if (DateTime.Compare(writeDate, prmDate) >= 0 && DateTime.Compare(writeDate,nextDay) < 0)
                {
                    result.Add(timeRank);
                }

            }

            // The list is empty rather than null when no row matches or when the full read failed.
            return result;
        }
    }
}
