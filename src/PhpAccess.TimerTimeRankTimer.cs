/*
 * Reads and writes timer rows of two server tables, t_timer and t_timerank_timer, by HTTP POSTs to
 * Url with table and mode path segments, each made with a fresh client from GetWebClient. Select,
 * update, insert and delete send a JSON array encrypted by EncryptJsonString in a form field named
 * json. Find sends an empty json field and walks result pages, and read replies go through
 * DecryptJsonString. Every request gets up to 5 attempts, and exceptions from the request are
 * caught and written with Log.Output instead of thrown. The read methods turn each returned object
 * into an entity, logging and skipping rows whose required fields are empty or do not parse.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web.Script.Serialization;

namespace ValriTia
{
    public static partial class PhpAccess
    {
        #region Timer

        /// <summary>
        /// タイマー全件取得
        /// </summary>
        /// <returns></returns>
        public static List<TimerEntity> FindTimer()
        {
            // Walks pages 1 to 300 of t_timer with limit:10000, so at most 300 × 10000 = 3,000,000
            // rows are requested. Rows from all pages are gathered into one list in page order.
            // ret only decides whether the closing error log is written, so it never changes what
            // is returned.
            bool ret = false;
            // response is declared outside both loops so the text of the last attempt on the last
            // page reached survives for the failure log.
            string response = "";
            // result is never null; an empty list covers both a table with no valid rows and a run
            // where every request failed.
            List<TimerEntity> result = new List<TimerEntity>();
            for (int i = 1; i <= 300; i++)
            {
                // Each page gets up to 5 attempts. A reply leaves its text in response, which the
                // code after this loop then treats as the page body.
                int retry = 0;
                // retry is declared before the for so it can be read after the loop. A break on
                // success or page-over leaves it between 0 and 4, and running out of attempts
                // leaves it at exactly 5, which the check below relies on.
                for (; retry < 5; retry++)
                {
                    // A new client is made for each attempt and disposed by the using block, also
                    // when break leaves the try from inside it.
                    using (System.Net.WebClient client = GetWebClient())
                    {
                        try
                        {
                            // Find posts an empty json field with no encrypted payload and sets no
                            // Content-Type header, unlike the select and write requests. The page
                            // number goes into the path, so page 3 requests
                            // .../limit:10000/page:3/.
                            response = client.UploadString(Url + "table:t_timer/mode:find/limit:10000/page:" + i.ToString() + "/", "json=");
                            // The page-over code is checked on the raw reply before decryption. It
                            // stays in response unchanged, and the check after the retry loop sees
                            // it and ends paging.
                            if (response == CommonDefine.AccessReturnCode_PageOver)
                            {
                                break;
                            }
                            // Only a normal page body is decrypted. An exception thrown here is
                            // handled like a failed request and uses up one attempt.
                            response = DecryptJsonString(response);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // There is no continue here, but the catch is the last statement in
                            // the loop, so the next attempt follows anyway; after 5 failures
                            // response holds the last exception text.
                            response = ex.ToString();
                        }
                    }
                }
                // After 5 failures paging stops, the exception text is logged below and the rows
                // read so far are returned.
                if (retry == 5)
                {
                    ret = false;
                    break;
                }
                // An empty response, from an empty reply or an empty decrypted result, skips the
                // page without ending paging, so the loop goes on to the next page number.
                if (!string.IsNullOrEmpty(response))
                {
                    // Paging stops only at "1011", after 5 failed attempts or after page 300.
                    if (response == CommonDefine.AccessReturnCode_PageOver)
                    {
                        // A page-over reply counts as a normal end, so ret is true even when it
                        // comes on page 1 before any row was read.
                        ret = true;
                        break;
                    }
                    // A new serializer is made per page. JavaScriptSerializer maps JSON objects to
                    // Dictionary<string, object> and JSON strings to string, which the casts below
                    // depend on. Its default MaxJsonLength caps how long a page body may be.
                    // Deserialize sits outside the try, so a parse error leaves FindTimer instead
                    // of being retried.
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    // Any non-empty response is parsed as a JSON array of objects.
                    List<Dictionary<string, object>> tlists = js.Deserialize<List<Dictionary<string, object>>>(response);
                    // ret becomes true once any page yields a body, even an empty array, or
                    // "1011", so the final failure log is written only when no page was read at
                    // all or a page failed all 5 attempts.
                    ret = true;
                    // An empty array adds nothing, but it still counts as a read page, and paging
                    // goes on with the next page number.
                    if (tlists.Count > 0)
                    {
                        foreach (Dictionary<string, object> tlist in tlists)
                        {
                            // Each field is read with the indexer and a string cast, so every
                            // object must hold all eight keys with string or null values. A key
                            // that is not there throws KeyNotFoundException and a JSON number
                            // throws InvalidCastException, and neither is caught here. A null
                            // value becomes a null string, which the checks below treat like an
                            // empty one.
                            string strShopID = (string)tlist["shop_id"];
                            string strContentID = (string)tlist["content_id"];
                            string strTimerID = (string)tlist["timer_id"];
                            string strTime = (string)tlist["time"];
                            string strSubContentID = (string)tlist["sub_content_id"];
                            string strTemplateID = (string)tlist["template_id"];
                            string strRegistDate = (string)tlist["regist_date"];
                            string strUpdateDate = (string)tlist["update_date"];

                            // errorMessage gathers one CR LF–ended line per bad field, so a row
                            // with several problems gives a single log entry. Whether it is
                            // non-empty is the only thing that decides if the row is kept.
                            StringBuilder errorMessage = new StringBuilder();
                            // The entity is filled field by field. A field that fails to parse is
                            // left unset, but the row is then thrown away, so a half-filled entity
                            // never reaches the result.
                            TimerEntity entity = new TimerEntity();
                            // shop_id is required and must parse as a long. For example "12a" adds
                            // shop_idエラー[12a], and an empty or null value adds the empty-field
                            // message instead.
                            if (!string.IsNullOrEmpty(strShopID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strShopID, out wkLong))
                                {
                                    entity.ShopID = wkLong;
                                }
                                else
                                {
                                    // The raw value is put in brackets so the log shows exactly
                                    // the text that failed to parse.
                                    errorMessage.Append("shop_idエラー[" + strShopID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            // content_id is required but is kept as text without any format check.
                            if (!string.IsNullOrEmpty(strContentID))
                            {
                                entity.ContentID = strContentID;
                            }
                            else
                            {
                                errorMessage.Append("content_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            // timer_id is required and must fit an int. A value such as
                            // "3000000000" is above Int32.MaxValue 2147483647, so TryParse fails
                            // and it is reported like any other text that does not parse.
                            if (!string.IsNullOrEmpty(strTimerID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTimerID, out wkInt))
                                {
                                    entity.TimerID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("timer_idエラー[" + strTimerID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("timer_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            // time and sub_content_id are copied as given, null or empty included,
                            // and never cause a row to be skipped.
                            entity.Time = strTime;
                            entity.SubContentID = strSubContentID;
                            // template_id is optional: empty or null leaves TemplateID unset with
                            // no error, but text that is present must parse as an int.
                            if (!string.IsNullOrEmpty(strTemplateID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTemplateID, out wkInt))
                                {
                                    entity.TemplateID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_idエラー[" + strTemplateID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            // Both dates are optional in the same way. DateTime.TryParse uses the
                            // current culture, so which date layouts are accepted depends on the
                            // machine running this code.
                            if (!string.IsNullOrEmpty(strRegistDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strRegistDate, out wkDt))
                                {
                                    entity.RegistDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + strRegistDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strUpdateDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strUpdateDate, out wkDt))
                                {
                                    entity.UpdateDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + strUpdateDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }

                            // Any recorded problem drops the whole row. The entry ends with the
                            // row's raw shop_id and timer_id, and the loop goes on to the next row
                            // instead of leaving the page.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + strShopID + "]TimerID[" + strTimerID + "]" + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                continue;
                            }

                            // Only rows that passed every check are added.
                            result.Add(entity);
                        }

                    }
                }
            }
            // Only the last response is logged. After a page failed all 5 attempts it holds that
            // page's exception text.
            if (!ret)
            {
                // Only the log sees this failure. The method still returns normally with the rows
                // collected before it.
                Log.Output(Log.LogKindError, "全件取得失敗", response, false);
            }
            return result;
        }

        /// <summary>
        /// タイマー取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmContentId"></param>
        /// <returns></returns>
        public static List<TimerEntity> SelectTimer(long prmShopId, string prmContentId)
        {
            // Sends one select request keyed by shop_id and content_id and returns every valid row
            // of the reply. ret is set only when a non-empty body was parsed, and it decides both
            // when the retry loop ends and whether the failure log is written.
            bool ret = false;
            string response = "";
            // json lives outside the loop so the last request text can be written to the failure
            // log.
            string json = "";
            List<TimerEntity> result = new List<TimerEntity>();
            // An attempt is repeated when the request throws or when the decrypted reply is empty.
            // The loop ends at the first non-empty reply, whether or not that reply held any valid
            // row.
            for (int retry = 0; retry < 5; retry++)
            {
                // The request is a one-element array whose json object holds the filter values,
                // both as JSON strings. It is rebuilt on each attempt with the same result. For
                // shop 7 and content "A1" it reads [{"json":{"shop_id":"7","content_id":"A1"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"content_id\":\"" + prmContentId + "\"}}]";
                using (System.Net.WebClient client = GetWebClient())
                {
                    // Select and write requests declare a form-encoded body, and the encrypted
                    // JSON is the value of the json field.
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Encryption, sending and decryption all run inside the same try, so an
                        // exception from any of them counts as one failed attempt.
                        response = client.UploadString(Url + "table:t_timer/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        // continue skips the empty check. After the fifth throw the loop ends with
                        // ret still false and response holding the exception text.
                        response = ex.ToString();
                        continue;
                    }
                }
                // An empty decrypted reply is not taken as zero rows. It falls through to the next
                // attempt, and after 5 empty replies the failure log is written and an empty list
                // is returned.
                if (!string.IsNullOrEmpty(response))
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    // Parsing is outside the try, so a body that is not a JSON array of objects
                    // throws out of the method instead of being retried.
                    List<Dictionary<string, object>> tlists = js.Deserialize<List<Dictionary<string, object>>>(response);
                    if (tlists.Count > 0)
                    {
                        foreach (Dictionary<string, object> tlist in tlists)
                        {
                            // The rules per row are the same as in FindTimer. All eight keys must
                            // be present with string or null values. shop_id, content_id and
                            // timer_id are required, and template_id and both dates are optional
                            // but must parse when given.
                            string strShopID = (string)tlist["shop_id"];
                            string strContentID = (string)tlist["content_id"];
                            string strTimerID = (string)tlist["timer_id"];
                            string strTime = (string)tlist["time"];
                            string strSubContentID = (string)tlist["sub_content_id"];
                            string strTemplateID = (string)tlist["template_id"];
                            string strRegistDate = (string)tlist["regist_date"];
                            string strUpdateDate = (string)tlist["update_date"];

                            StringBuilder errorMessage = new StringBuilder();
                            TimerEntity entity = new TimerEntity();
                            if (!string.IsNullOrEmpty(strShopID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strShopID, out wkLong))
                                {
                                    entity.ShopID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + strShopID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strContentID))
                            {
                                entity.ContentID = strContentID;
                            }
                            else
                            {
                                errorMessage.Append("content_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strTimerID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTimerID, out wkInt))
                                {
                                    entity.TimerID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("timer_idエラー[" + strTimerID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("timer_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            entity.Time = strTime;
                            entity.SubContentID = strSubContentID;
                            if (!string.IsNullOrEmpty(strTemplateID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTemplateID, out wkInt))
                                {
                                    entity.TemplateID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_idエラー[" + strTemplateID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strRegistDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strRegistDate, out wkDt))
                                {
                                    entity.RegistDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + strRegistDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strUpdateDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strUpdateDate, out wkDt))
                                {
                                    entity.UpdateDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + strUpdateDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }

                            // A bad row is logged and skipped, and the remaining rows of the same
                            // reply are still read.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + strShopID + "]TimerID[" + strTimerID + "]" + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                continue;
                            }

                            result.Add(entity);
                        }
                    }
                    // Success is set after the first non-empty reply even if every row was
                    // skipped. In that case the caller gets an empty list, and the log holds only
                    // data-error entries, with no failure entry.
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                // The entry holds the unencrypted request JSON and the last response, which is
                // either the decrypted reply or exception text.
                Log.Output(Log.LogKindError, "取得失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
            // Never null. The list is empty after failure, after an empty reply array, or when
            // every row was skipped.
            return result;
        }

        /// <summary>
        /// タイマー取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmContentId"></param>
        /// <param name="prmTimerId"></param>
        /// <returns></returns>
        public static TimerEntity SelectTimer(long prmShopId, string prmContentId, int prmTimerId)
        {
            // Uses the same request flow as the two-argument overload with timer_id added to the
            // filter, but keeps at most one entity, the first row that passes every check.
            bool ret = false;
            string response = "";
            string json = "";
            // result starts as a new TimerEntity, so the method never returns null. When nothing
            // valid is found the caller receives this fresh entity and can only tell it apart by
            // its field values.
            TimerEntity result = new TimerEntity();
            for (int retry = 0; retry < 5; retry++)
            {
                // For shop 7, content "A1" and timer 2 the text is
                // [{"json":{"shop_id":"7","content_id":"A1","timer_id":"2"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"content_id\":\"" + prmContentId + "\",\"timer_id\":\"" + prmTimerId.ToString() + "\"}}]";
                using (System.Net.WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        response = client.UploadString(Url + "table:t_timer/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // As in the overload above, an empty decrypted reply leads to another attempt
                // instead of an empty result.
                if (!string.IsNullOrEmpty(response))
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    List<Dictionary<string, object>> tlists = js.Deserialize<List<Dictionary<string, object>>>(response);
                    if (tlists.Count > 0)
                    {
                        // Rows are read in reply order. Invalid rows before the first valid one
                        // are logged and skipped, and rows after it are not looked at.
                        foreach (Dictionary<string, object> tlist in tlists)
                        {
                            // Keys and value types are read the same way as in the list methods,
                            // so a key that is not there or a value that is not a string throws
                            // instead of skipping the row.
                            string strShopID = (string)tlist["shop_id"];
                            string strContentID = (string)tlist["content_id"];
                            string strTimerID = (string)tlist["timer_id"];
                            string strTime = (string)tlist["time"];
                            string strSubContentID = (string)tlist["sub_content_id"];
                            string strTemplateID = (string)tlist["template_id"];
                            string strRegistDate = (string)tlist["regist_date"];
                            string strUpdateDate = (string)tlist["update_date"];

                            StringBuilder errorMessage = new StringBuilder();
                            TimerEntity entity = new TimerEntity();
                            if (!string.IsNullOrEmpty(strShopID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strShopID, out wkLong))
                                {
                                    entity.ShopID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + strShopID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strContentID))
                            {
                                entity.ContentID = strContentID;
                            }
                            else
                            {
                                errorMessage.Append("content_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strTimerID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTimerID, out wkInt))
                                {
                                    entity.TimerID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("timer_idエラー[" + strTimerID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("timer_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            entity.Time = strTime;
                            entity.SubContentID = strSubContentID;
                            if (!string.IsNullOrEmpty(strTemplateID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTemplateID, out wkInt))
                                {
                                    entity.TemplateID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_idエラー[" + strTemplateID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strRegistDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strRegistDate, out wkDt))
                                {
                                    entity.RegistDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + strRegistDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strUpdateDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strUpdateDate, out wkDt))
                                {
                                    entity.UpdateDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + strUpdateDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + strShopID + "]TimerID[" + strTimerID + "]" + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                // continue moves on to the next row of the same reply, not to
                                // another request.
                                continue;
                            }

                            // The first valid row is kept and break leaves the row loop. Its ids
                            // come from the reply, not from the parameters.
                            result = entity;
                            break;
                        }
                    }
                    // Any non-empty reply ends the attempts as a success. A reply whose rows were
                    // all invalid returns the fresh entity without a failure log.
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
            return result;
        }

        /// <summary>
        /// タイマー更新
        /// </summary>
        /// <param name="prmTimer"></param>
        public static void UpdateTimer(TimerEntity prmTimer)
        {
            // Sends the whole entity to update mode and reports nothing to the caller, so failures
            // show up only in the log.
            bool ret = false;
            string response = "";
            string json = "";
            // A request that throws and a reply other than "0" both lead to another attempt, so
            // the same update can be sent up to 5 times.
            for (int retry = 0; retry < 5; retry++)
            {
                // DataContractJsonSerializer writes the entity, so member names and which members
                // appear follow TimerEntity's data contract. The text is rebuilt on every attempt.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(TimerEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmTimer);
                    // The stream bytes are read back as UTF-8, which is the encoding
                    // DataContractJsonSerializer writes by default.
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                // ConvertDateFormat runs on the serialized entity text only, before it is wrapped,
                // and not on the key object added next.
                json = ConvertDateFormat(json);
                // key names the row by shop_id, content_id and timer_id as JSON strings, and json
                // carries the full entity. For shop 7, content "A1" and timer 2 the outer text is
                // [{"key":{"shop_id":"7","content_id":"A1","timer_id":"2"},"json":<entity>}].
                json = "[{\"key\":{\"shop_id\":\"" + prmTimer.ShopID.ToString() + "\",\"content_id\":\"" + prmTimer.ContentID + "\",\"timer_id\":\"" + prmTimer.TimerID.ToString() + "\"},\"json\":" + json + "}]";
                using (System.Net.WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The reply of a write is not decrypted. It is compared as raw text.
                        response = client.UploadString(Url + "table:t_timer/mode:update/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // Only the exact text "0" counts as success. Any other reply, including an empty
                // one, leads to another attempt and is logged after the last one.
                if (response == "0")
                {
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                // The entry holds the unencrypted JSON of the last attempt and either the server
                // reply or the exception text.
                Log.Output(Log.LogKindError, "更新失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
        }
        
        /// <summary>
        /// タイマー登録
        /// </summary>
        /// <param name="prmTimer"></param>
        public static void InsertTimer(TimerEntity prmTimer)
        {
            // Follows the same steps as UpdateTimer, but sends the entity alone to insert mode,
            // without a key object.
            bool ret = false;
            string response = "";
            string json = "";
            for (int retry = 0; retry < 5; retry++)
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(TimerEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmTimer);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                json = ConvertDateFormat(json);
                // The payload is the one-element array [{"json":<entity>}], so the row's ids are
                // the ones inside the entity.
                json = "[{\"json\":" + json + "}]";
                using (System.Net.WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        response = client.UploadString(Url + "table:t_timer/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // Success again needs the raw reply "0". Any other reply sends the same insert
                // again, up to 5 times in all.
                if (response == "0")
                {
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                // The failure is only logged and the method returns normally, so the caller cannot
                // see whether the insert went through.
                Log.Output(Log.LogKindError, "更新失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
        }

        /// <summary>
        /// タイマー削除
        /// </summary>
        /// <param name="prmShopId"></param>
        public static bool DeleteTimer(long prmShopId)
        {
            // Unlike the update and insert methods, this one returns ret, which is true only when
            // the server answered "0" within 5 attempts.
            bool ret = false;
            string response = "";
            string json = "";
            for (int retry = 0; retry < 5; retry++)
            {
                // Only shop_id is sent, with no content or timer id. For shop 7 the text is
                // [{"json":{"shop_id":"7"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";
                using (System.Net.WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        response = client.UploadString(Url + "table:t_timer/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // The raw reply is compared without decryption, and anything other than "0" leads
                // to another attempt.
                if (response == "0")
                {
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
            // false after 5 thrown requests or 5 replies other than "0", and in both cases the
            // failure log has already been written.
            return ret;
        }

        #endregion

        #region TimeRankTimer

        /// <summary>
        /// タイマー全件取得
        /// </summary>
        /// <returns></returns>
        public static List<TimeRankTimerEntity> FindTimeRankTimer()
        {
            // Pages through t_timerank_timer the way FindTimer pages through t_timer: pages 1 to
            // 300, limit:10000 per page, up to 5 attempts per page, stopping at the page-over
            // code.
            bool ret = false;
            string response = "";
            // Find sends no JSON body, so json stays empty and the json section of the failure log
            // is blank.
            string json = "";
            List<TimeRankTimerEntity> result = new List<TimeRankTimerEntity>();
            for (int i = 1; i <= 300; i++)
            {
                int retry = 0;
                // Each page gets up to 5 attempts. A break on success or page-over leaves retry
                // below 5, so the check after this loop can tell running out of attempts apart.
                for (; retry < 5; retry++)
                {
                    using (System.Net.WebClient client = GetWebClient())
                    {
                        try
                        {
                            // Apart from the table name, the request has the same form as
                            // FindTimer's: an empty json field and the page number in the path.
                            response = client.UploadString(Url + "table:t_timerank_timer/mode:find/limit:10000/page:" + i.ToString() + "/", "json=");
                            // The page-over check runs on the raw reply before decryption and
                            // leaves the code in response for the check after this loop.
                            if (response == CommonDefine.AccessReturnCode_PageOver)
                            {
                                break;
                            }
                            response = DecryptJsonString(response);
                            break;
                        }
                        catch (Exception ex)
                        {
                            response = ex.ToString();
                            // continue sends each failure straight to the next attempt, and after
                            // the fifth one retry equals 5.
                            continue;
                        }
                    }
                }
                // After 5 failures paging stops, the exception text is logged below and the rows
                // read so far are returned.
                if (retry == 5)
                {
                    ret = false;
                    break;
                }
                // An empty response skips the page and paging carries on with the next page number.
                if (!string.IsNullOrEmpty(response))
                {
                    if (response == CommonDefine.AccessReturnCode_PageOver)
                    {
                        //取得の上限値に達した場合 
                        ret = true;
                        break;
                    }
                    // Deserialize is outside the try, so a malformed page body throws out of the
                    // method, and the rows gathered from earlier pages never reach the caller.
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    List<Dictionary<string, object>> tlists = js.Deserialize<List<Dictionary<string, object>>>(response);
                    // Set as soon as any page produces a body or "1011", so the failure log below
                    // is written only when no page was read or a page failed all 5 attempts.
                    ret = true;
                    // An empty array still counts as a read page, and paging moves on.
                    if (tlists.Count > 0)
                    {
                        foreach (Dictionary<string, object> tlist in tlists)
                        {
                            // Rows of this table have seven keys, all read by indexer with a
                            // string cast, so each key must be present with a string or null
                            // value.
                            string strShopID = (string)tlist["shop_id"];
                            string strThemeID = (string)tlist["theme_id"];
                            string strThemeType = (string)tlist["theme_type"];
                            string strTimerID = (string)tlist["timer_id"];
                            string strTime = (string)tlist["time"];
                            string strRegistDate = (string)tlist["regist_date"];
                            string strUpdateDate = (string)tlist["update_date"];

                            StringBuilder errorMessage = new StringBuilder();
                            TimeRankTimerEntity entity = new TimeRankTimerEntity();
                            if (!string.IsNullOrEmpty(strShopID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strShopID, out wkLong))
                                {
                                    entity.ShopID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + strShopID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            // theme_id is required and parsed as a long like shop_id, so "9x" or
                            // an empty value drops the row.
                            if (!string.IsNullOrEmpty(strThemeID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strThemeID, out wkLong))
                                {
                                    entity.ThemeID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + strThemeID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            // theme_type is required text without any further check, and an empty
                            // string counts as not given.
                            if (!string.IsNullOrEmpty(strThemeType))
                            {
                                entity.ThemeType = strThemeType;
                            }
                            else
                            {
                                errorMessage.Append("theme_typeが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            // timer_id must fit an int, the range −2147483648 to 2147483647.
                            if (!string.IsNullOrEmpty(strTimerID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTimerID, out wkInt))
                                {
                                    entity.TimerID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("timer_idエラー[" + strTimerID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("timer_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            // time is copied as given and is never checked.
                            entity.Time = strTime;
                            // Both dates are optional. They are checked only when non-empty and
                            // must then parse with DateTime.TryParse.
                            if (!string.IsNullOrEmpty(strRegistDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strRegistDate, out wkDt))
                                {
                                    entity.RegistDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + strRegistDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strUpdateDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strUpdateDate, out wkDt))
                                {
                                    entity.UpdateDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + strUpdateDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }

                            // A row with any problem is logged with its raw shop_id and timer_id
                            // and skipped, and the rest of the page is still read.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + strShopID + "]TimerID[" + strTimerID + "]" + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                continue;
                            }

                            result.Add(entity);
                        }

                    }
                }
            }
            if (!ret)
            {
                // response holds the exception text after 5 failed attempts and is empty when the
                // pages only came back empty.
                Log.Output(Log.LogKindError, "取得失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
            // Rows from pages read before a failure are still returned.
            return result;
        }

        /// <summary>
        /// タイマー取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <returns></returns>
        public static List<TimeRankTimerEntity> SelectTimeRankTimer(long prmShopId)
        {
            // Selects the t_timerank_timer rows for one shop with a single request filtered on
            // shop_id alone, made up to 5 times.
            bool ret = false;
            string response = "";
            string json = "";
            List<TimeRankTimerEntity> result = new List<TimeRankTimerEntity>();
            for (int retry = 0; retry < 5; retry++)
            {
                // For shop 7 the text is [{"json":{"shop_id":"7"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";
                using (System.Net.WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Encryption, sending and decryption all run inside the try, so an
                        // exception from any of them counts as a failed attempt.
                        response = client.UploadString(Url + "table:t_timerank_timer/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // An empty reply leads to another attempt instead of meaning zero rows, and after
                // 5 of them the failure log is written.
                if (!string.IsNullOrEmpty(response))
                {
                    // Deserialize is outside the try, so a body that is not an array of objects
                    // throws out of the method.
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    List<Dictionary<string, object>> tlists = js.Deserialize<List<Dictionary<string, object>>>(response);
                    if (tlists.Count > 0)
                    {
                        foreach (Dictionary<string, object> tlist in tlists)
                        {
                            // Each reply object must hold all seven keys with string or null
                            // values, and the checks match those in FindTimeRankTimer.
                            string strShopID = (string)tlist["shop_id"];
                            string strThemeID = (string)tlist["theme_id"];
                            string strThemeType = (string)tlist["theme_type"];
                            string strTimerID = (string)tlist["timer_id"];
                            string strTime = (string)tlist["time"];
                            string strRegistDate = (string)tlist["regist_date"];
                            string strUpdateDate = (string)tlist["update_date"];

                            StringBuilder errorMessage = new StringBuilder();
                            TimeRankTimerEntity entity = new TimeRankTimerEntity();
                            if (!string.IsNullOrEmpty(strShopID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strShopID, out wkLong))
                                {
                                    entity.ShopID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + strShopID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strThemeID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strThemeID, out wkLong))
                                {
                                    entity.ThemeID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + strThemeID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strThemeType))
                            {
                                entity.ThemeType = strThemeType;
                            }
                            else
                            {
                                errorMessage.Append("theme_typeが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strTimerID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTimerID, out wkInt))
                                {
                                    entity.TimerID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("timer_idエラー[" + strTimerID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("timer_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            entity.Time = strTime;
                            if (!string.IsNullOrEmpty(strRegistDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strRegistDate, out wkDt))
                                {
                                    entity.RegistDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + strRegistDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strUpdateDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strUpdateDate, out wkDt))
                                {
                                    entity.UpdateDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + strUpdateDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + strShopID + "]TimerID[" + strTimerID + "]" + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                // A skipped row affects neither the other rows nor the outcome of
                                // the call.
                                continue;
                            }

                            result.Add(entity);
                        }
                    }
                    // The first non-empty reply ends the attempts and counts as success even when
                    // every row was skipped.
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
            // Never null. The list is empty after failure, after an empty array, or when only
            // invalid rows came back.
            return result;
        }

        /// <summary>
        /// タイマー取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmThemeId"></param>
        /// <param name="prmThemeType"></param>
        /// <returns></returns>
        public static List<TimeRankTimerEntity> SelectTimeRankTimer(long prmShopId, long prmThemeId, string prmThemeType)
        {
            // Same flow as the one-argument overload with the filter narrowed to shop, theme id
            // and theme type, and the result is still a list.
            bool ret = false;
            string response = "";
            string json = "";
            List<TimeRankTimerEntity> result = new List<TimeRankTimerEntity>();
            for (int retry = 0; retry < 5; retry++)
            {
                // theme_id is sent as a JSON string like the other ids. For shop 7, theme 3 and
                // type "T" the text is [{"json":{"shop_id":"7","theme_id":"3","theme_type":"T"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"theme_id\":\"" + prmThemeId.ToString() + "\",\"theme_type\":\"" + prmThemeType + "\"}}]";
                using (System.Net.WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Both overloads use the same select path, and only the filter object
                        // differs.
                        response = client.UploadString(Url + "table:t_timerank_timer/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        response = ex.ToString();
                        continue;
                    }
                }
                // As in the overload above, empty replies lead to another attempt.
                if (!string.IsNullOrEmpty(response))
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    List<Dictionary<string, object>> tlists = js.Deserialize<List<Dictionary<string, object>>>(response);
                    if (tlists.Count > 0)
                    {
                        foreach (Dictionary<string, object> tlist in tlists)
                        {
                            // Rows are checked as in FindTimeRankTimer. The returned ids are not
                            // compared with the parameters, so every valid row in the reply is
                            // kept.
                            string strShopID = (string)tlist["shop_id"];
                            string strThemeID = (string)tlist["theme_id"];
                            string strThemeType = (string)tlist["theme_type"];
                            string strTimerID = (string)tlist["timer_id"];
                            string strTime = (string)tlist["time"];
                            string strRegistDate = (string)tlist["regist_date"];
                            string strUpdateDate = (string)tlist["update_date"];

                            StringBuilder errorMessage = new StringBuilder();
                            TimeRankTimerEntity entity = new TimeRankTimerEntity();
                            if (!string.IsNullOrEmpty(strShopID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strShopID, out wkLong))
                                {
                                    entity.ShopID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + strShopID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strThemeID))
                            {
                                long wkLong = 0;
                                if (long.TryParse(strThemeID, out wkLong))
                                {
                                    entity.ThemeID = wkLong;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + strThemeID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                } 
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strThemeType))
                            {
                                entity.ThemeType = strThemeType;
                            }
                            else
                            {
                                errorMessage.Append("theme_typeが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            if (!string.IsNullOrEmpty(strTimerID))
                            {
                                int wkInt = 0;
                                if (int.TryParse(strTimerID, out wkInt))
                                {
                                    entity.TimerID = wkInt;
                                }
                                else
                                {
                                    errorMessage.Append("timer_idエラー[" + strTimerID + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            else
                            {
                                errorMessage.Append("timer_idが空です" + CommonDefine.STR_RETURN_CR_LF);
                            }
                            entity.Time = strTime;
                            if (!string.IsNullOrEmpty(strRegistDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strRegistDate, out wkDt))
                                {
                                    entity.RegistDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + strRegistDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }
                            if (!string.IsNullOrEmpty(strUpdateDate))
                            {
                                DateTime wkDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(strUpdateDate, out wkDt))
                                {
                                    entity.UpdateDate = wkDt;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + strUpdateDate + "]" + CommonDefine.STR_RETURN_CR_LF);
                                }
                            }

                            // Invalid rows are logged and skipped one at a time without ending the
                            // loop.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + strShopID + "]TimerID[" + strTimerID + "]" + "データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                continue;
                            }

                            result.Add(entity);
                        }
                    }
                    // ret marks success after the first non-empty reply, however many rows passed
                    // the checks.
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                // The entry shows the unencrypted filter JSON and the last decrypted reply or
                // exception text.
                Log.Output(Log.LogKindError, "取得失敗", "json:" + CommonDefine.STR_RETURN_CR_LF + json + CommonDefine.STR_RETURN_CR_LF + "Response:" + CommonDefine.STR_RETURN_CR_LF + response, false);
            }
            return result;
        }
        #endregion
    }
}
