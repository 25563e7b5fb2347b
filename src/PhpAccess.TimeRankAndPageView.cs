/*
 * Reads and writes time-sale ranking rows, ranking shop counts, ranking fetch states and page-view
 * rows by posting JSON to a table and mode path under Url, then turns the replies into entity
 * objects. SelectTimeRank only filters a list in memory. Every other method follows one pattern:
 * build a JSON array body, pass it through EncryptJsonString, post it as the form field json from
 * a fresh GetWebClient client, and try up to five times. Writes count as done only on the exact
 * reply "0". Reads pass the reply through DecryptJsonString, parse it with JavaScriptSerializer
 * into rows of key/value pairs, and check each row field by field, logging and dropping bad rows.
 * When no attempt succeeds, the last body and reply are written with Log.Output, and exceptions
 * from the post itself never reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web.Script.Serialization;

namespace ValriTia
{
    public static partial class PhpAccess
    {
        /// <summary>
        /// タイムセールランキング取得
        /// </summary>
        public static List<TimeRankEntity> SelectTimeRank(long prmThemeId, DateTime prmDate, List<TimeRankEntity> prmTimeRankList)
        {
            // No request is sent; the result is built only from the list the caller passes in, and
            // an empty input list gives an empty result.
            List<TimeRankEntity> wkTimeRankList = new List<TimeRankEntity>();
            foreach (TimeRankEntity wkTimeRank in prmTimeRankList)
            {
                DateTime wkDT = wkTimeRank.WriteDate;
                // This is a half-open window from prmDate up to, but not including, prmDate plus
                // one day. With prmDate at midnight, a WriteDate of 23:59 that day is kept, while
                // midnight of the next day is left out. If prmDate carries a time of day, the
                // 24-hour window starts at that time instead.
                if (DateTime.Compare(wkDT, prmDate) >= 0 && DateTime.Compare(wkDT, prmDate.AddDays(1)) < 0)
                {
                    // Matching entries are added in the order they appear in the input list.
                    wkTimeRankList.Add(wkTimeRank);
                }
            }

            return wkTimeRankList;
        }

        /// <summary>
        /// タイムセールランキングを挿入する
        /// </summary>
        public static void InsertTimeRank(TimeRankEntity prmTimeRank)
        {
            // wkResult and wkJson are declared outside the loop so the failure log after it can
            // show the body and reply of the last attempt.
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            // Up to five attempts. An attempt that throws jumps straight to the next one through
            // continue. A reply other than "0" also leads to another attempt. There is no pause
            // between attempts.
            for (int i = 0; i < 5; i++)
            {
                //jsonに変換
                DataContractJsonSerializer wkSerializer = new DataContractJsonSerializer(typeof(TimeRankEntity));
                // The entity is serialized again on every attempt. The output is the same each
                // time, because nothing changes the entity between attempts.
                using (MemoryStream wkMs = new MemoryStream())
                {
                    //書き込み
                    wkSerializer.WriteObject(wkMs, prmTimeRank);
                    // The serializer writes UTF-8 bytes, which are decoded here into a string so
                    // the text can be edited and wrapped.
                    wkJson = Encoding.UTF8.GetString(wkMs.ToArray());
                }

                // ConvertDateFormat is applied to the bare entity JSON, before the wrapper is
                // added. The other insert and update methods here do the same.
                wkJson = PhpAccess.ConvertDateFormat(wkJson);

                // Gives the request shape for insert: a one-element array whose object holds the
                // entity under json, for example [{"json":{...entity...}}].
                wkJson = "[{\"json\":" + wkJson + "}]";

                // A new client is taken for each attempt and disposed at the end of the block, so
                // the header added below is set once per client and does not pile up across
                // retries.
                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    // The body is a form post with the single field json=, followed by the output
                    // of EncryptJsonString.
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The path picks the table and the operation by segment, here t_timerank
                        // and insert.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank/mode:insert/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                    }
                    catch (Exception ex)
                    {
                        // The exception text replaces the reply, so if this was the last attempt
                        // the failure log shows it in the Response part.
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                // Only the exact reply "0" counts as success. Any other text, including an empty
                // reply, leads to another attempt.
                if (wkResult == "0")
                {
                    wkIsOK = true;
                    break;
                }

            }

            if (!wkIsOK)
            {
                // After five failed attempts the failure is only logged. The method returns
                // normally, so the caller cannot tell it failed. The logged json is the plain text
                // from before encryption.
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
        }

        /// <summary>
        /// タイムセールランキングを削除する
        /// </summary>
        public static void DeleteTimeRank(long prmThemeId)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            for (int i = 0; i < 5; i++)
            {
                // The body is built by hand, and the id is sent as a quoted string. For example,
                // theme id 42 gives [{"json":{"theme_id":"42"}}].
                wkJson = "[{\"json\":{";
                wkJson += "\"theme_id\":\"" + prmThemeId.ToString() + "\"";

                wkJson += "}}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The delete mode of t_timerank gets theme_id as its only field.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank/mode:delete/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                // Success needs the exact reply "0", as with the inserts.
                if (wkResult == "0")
                {
                    wkIsOK = true;
                    break;
                }
            }

            if (!wkIsOK)
            {
                // A failed delete is only logged, and the void return gives the caller no signal.
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
        }

        /// <summary>
        /// タイムセールランキング店舗数取得
        /// </summary>
        public static TimeRankShopNumEntity SelectTimeRankShopNum(long prmThemeId, string prmThemeType)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            // The result starts as a new entity. It is returned unchanged when every attempt
            // fails, when the reply holds no rows, or when no row passes the checks, so callers
            // get a default object rather than null.
            TimeRankShopNumEntity wkTimeRankShopNum = new TimeRankShopNumEntity();
            for (int i = 0; i < 5; i++)
            {
                wkJson = "[{\"json\":{";
                wkJson += "\"theme_id\":\"" + prmThemeId.ToString() + "\",";
                // prmThemeType is placed into the JSON text as it is. For example, theme id 7 and
                // type "x" give [{"json":{"theme_id":"7","theme_type":"x"}}].
                wkJson += "\"theme_type\":\"" + prmThemeType + "\"";

                wkJson += "}}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_shopnum/mode:select/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                        // Decryption sits inside the try, so a decryption exception also counts as
                        // a failed attempt and is retried.
                        wkResult = DecryptJsonString(wkResult);
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                // An empty decrypted reply leads to another attempt. Any non-empty reply ends the
                // retry loop after parsing, even if it holds no rows.
                if (wkResult != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // The reply must be a JSON array of objects. Each object becomes a dictionary
                    // whose values are read below as strings or null.
                    var wkRowList = serializer.Deserialize<List<Dictionary<string, object>>>(wkResult);
                    if (wkRowList.Count > 0)
                    {
                        foreach (var item in wkRowList)
                        {
                            // Each row is expected to carry all five keys, because the dictionary
                            // indexer and the string casts have no guard around them.
                            string wkThemeID = (string)item["theme_id"];
                            string wkThemeType = (string)item["theme_type"];
                            string wkShopNum = (string)item["shop_num"];
                            string wkRegistDate = (string)item["regist_date"];
                            string wkUpdateDate = (string)item["update_date"];

                            StringBuilder sb = new StringBuilder();
                            TimeRankShopNumEntity wkEntity = new TimeRankShopNumEntity();
                            // theme_id and theme_type are required. shop_num and both dates may be
                            // empty, but a non-empty value must parse, or the row is rejected.
                            if (!String.IsNullOrEmpty(wkThemeID))
                            {
                                long wkLong = 0;
                                // "15" parses to 15. "15a", or a number outside the range of long,
                                // fails and is recorded as an error for this row.
                                if (Int64.TryParse(wkThemeID, out wkLong))
                                {
                                    wkEntity.ThemeID = wkLong;
                                }
                                else
                                {
                                    sb.Append("theme_idエラー[" + wkThemeID + "]\r\n");
                                }
                            }
                            else
                            {
                                sb.Append("theme_idが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(wkThemeType))
                            {
                                wkEntity.ThemeType = wkThemeType;
                            }
                            else
                            {
                                sb.Append("theme_typeが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(wkShopNum))
                            {
                                int wkInt = 0;
                                // shop_num must fit in int. "3000000000" is above int.MaxValue, so
                                // it fails and is reported.
                                if (Int32.TryParse(wkShopNum, out wkInt))
                                {
                                    wkEntity.ShopNum = wkInt;
                                }
                                else
                                {
                                    sb.Append("shop_numエラー[" + wkShopNum + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkRegistDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                // DateTime.TryParse follows the current culture's date formats, so
                                // which strings parse depends on the machine's culture settings.
                                if (DateTime.TryParse(wkRegistDate, out wkTime))
                                {
                                    wkEntity.RegistDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + wkRegistDate + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkUpdateDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkUpdateDate, out wkTime))
                                {
                                    wkEntity.UpdateDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + wkUpdateDate + "]\r\n");
                                }
                            }

                            // A row with any message is logged in full, together with its theme
                            // id, and then dropped. An error in one row does not stop the rows
                            // after it.
                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ThemeID[" + wkThemeID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                            {
                                // Each valid row replaces the one kept before it, so when several
                                // rows are valid, the last one in reply order is returned.
                                wkTimeRankShopNum = wkEntity;
                            }
                        }
                    }
                    // Reaching this point counts as success even if every row was rejected. In
                    // that case only the per-row messages are logged.
                    wkIsOK = true;
                    break;
                }
            }

            if (!wkIsOK)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
            // The caller receives either the last valid row or the default entity.
            return wkTimeRankShopNum;
        }

        /// <summary>
        /// タイムセールランキング店舗数を挿入する
        /// </summary>
        public static void InsertTimeRankShopNum(TimeRankShopNumEntity prmTimeRankShopNum)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            for (int i = 0; i < 5; i++)
            {
                //jsonに変換
                DataContractJsonSerializer wkSerializer = new DataContractJsonSerializer(typeof(TimeRankShopNumEntity));
                using (MemoryStream wkMs = new MemoryStream())
                {
                    //書き込み
                    wkSerializer.WriteObject(wkMs, prmTimeRankShopNum);
                    wkJson = Encoding.UTF8.GetString(wkMs.ToArray());
                }

                wkJson = PhpAccess.ConvertDateFormat(wkJson);

                // Same wrapper as InsertTimeRank, with no key part: [{"json":{...entity...}}].
                wkJson = "[{\"json\":" + wkJson + "}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Posts to the insert mode of t_timerank_shopnum. Only the exact reply "0"
                        // ends the loop.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_shopnum/mode:insert/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                if (wkResult == "0")
                {
                    wkIsOK = true;
                    break;
                }

            }

            if (!wkIsOK)
            {
                // A failed insert is only logged. The method returns nothing, so callers cannot
                // check the outcome.
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
        }

        /// <summary>
        /// タイムセールランキング店舗数を更新する
        /// </summary>
        public static void UpdateTimeRankShopNum(TimeRankShopNumEntity prmTimeRankShopNum)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            for (int i = 0; i < 5; i++)
            {
                //jsonに変換
                DataContractJsonSerializer wkSerializer = new DataContractJsonSerializer(typeof(TimeRankShopNumEntity));
                using (MemoryStream wkMs = new MemoryStream())
                {
                    //書き込み
                    wkSerializer.WriteObject(wkMs, prmTimeRankShopNum);
                    wkJson = Encoding.UTF8.GetString(wkMs.ToArray());
                }

                // The date text is converted before the key object is added, so the key strings
                // below are never passed through ConvertDateFormat.
                wkJson = PhpAccess.ConvertDateFormat(wkJson);

                // Update requests carry a key object next to the new values. With ThemeID 12 and
                // ThemeType "a", the body is
                // [{"key":{"theme_id":"12","theme_type":"a"},"json":{...entity...}}].
                string wkKeyJson = "[{\"key\":{";
                wkKeyJson += "\"theme_id\":\"" + prmTimeRankShopNum.ThemeID.ToString() + "\",";
                // The key is read from the same entity that is sent as json, so the key always
                // matches the entity's own ThemeID and ThemeType.
                wkKeyJson += "\"theme_type\":\"" + prmTimeRankShopNum.ThemeType + "\"";
                wkKeyJson += "},";

                // wkKeyJson ends with "},", so appending the json member and "}]" closes both the
                // element object and the array.
                wkJson = wkKeyJson + "\"json\":" + wkJson + "}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Posts to the update mode of t_timerank_shopnum.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_shopnum/mode:update/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                if (wkResult == "0")
                {
                    wkIsOK = true;
                    break;
                }

            }

            if (!wkIsOK)
            {
                // After five failed attempts the update is only logged, and the caller cannot tell
                // it failed.
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
        }

        /// <summary>
        /// タイムセールランキング取得状況取得
        /// </summary>
        public static TimeRankStateEntity SelectTimeRankState(long prmShopId, string prmContentId)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            // The default entity is returned when every attempt fails, when the reply holds no
            // rows, or when no row passes the checks.
            TimeRankStateEntity wkTimeRankState = new TimeRankStateEntity();
            for (int i = 0; i < 5; i++)
            {
                wkJson = "[{\"json\":{";
                wkJson += "\"shop_id\":\"" + prmShopId.ToString() + "\",";
                // prmContentId is placed into the text as it is. For example, shop 5 and content
                // "c1" give [{"json":{"shop_id":"5","content_id":"c1"}}].
                wkJson += "\"content_id\":\"" + prmContentId + "\"";

                wkJson += "}}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_state/mode:select/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                        // A decryption exception also counts as a failed attempt.
                        wkResult = DecryptJsonString(wkResult);
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                // A non-empty reply ends the retry loop after parsing, whether or not any row is
                // valid.
                if (wkResult != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    var wkRowList = serializer.Deserialize<List<Dictionary<string, object>>>(wkResult);
                    if (wkRowList.Count > 0)
                    {
                        foreach (var item in wkRowList)
                        {
                            // Each row is expected to carry all eight keys, with string or null
                            // values.
                            string wkShopID = (string)item["shop_id"];
                            string wkContentID = (string)item["content_id"];
                            string wkPrefID = (string)item["pref_id"];
                            string wkThemeID = (string)item["theme_id"];
                            string wkThemeType = (string)item["theme_type"];
                            string wkTimerState = (string)item["timer_state"];
                            string wkRegistDate = (string)item["regist_date"];
                            string wkUpdateDate = (string)item["update_date"];

                            StringBuilder sb = new StringBuilder();
                            TimeRankStateEntity wkEntity = new TimeRankStateEntity();
                            // shop_id and content_id are required. Every other field may be empty,
                            // but a non-empty theme_id or date that fails to parse rejects the
                            // row.
                            if (!String.IsNullOrEmpty(wkShopID))
                            {
                                long wkLong = 0;
                                if (Int64.TryParse(wkShopID, out wkLong))
                                {
                                    wkEntity.ShopID = wkLong;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + wkShopID + "]\r\n");
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(wkContentID))
                            {
                                wkEntity.ContentID = wkContentID;
                            }
                            else
                            {
                                sb.Append("content_idが空です\r\n");
                            }
                            // pref_id, theme_type and timer_state are copied as text with no
                            // checks, and are left at the entity's defaults when empty.
                            if (!String.IsNullOrEmpty(wkPrefID))
                            {
                                wkEntity.PrefID = wkPrefID;
                            }
                            if (!String.IsNullOrEmpty(wkThemeID))
                            {
                                long wkLong = 0;
                                if (Int64.TryParse(wkThemeID, out wkLong))
                                {
                                    wkEntity.ThemeID = wkLong;
                                }
                                else
                                {
                                    sb.Append("theme_idエラー[" + wkThemeID + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkThemeType))
                            {
                                wkEntity.ThemeType = wkThemeType;
                            }
                            if (!String.IsNullOrEmpty(wkTimerState))
                            {
                                wkEntity.TimerState = wkTimerState;
                            }
                            if (!String.IsNullOrEmpty(wkRegistDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkRegistDate, out wkTime))
                                {
                                    wkEntity.RegistDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + wkRegistDate + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkUpdateDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkUpdateDate, out wkTime))
                                {
                                    wkEntity.UpdateDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + wkUpdateDate + "]\r\n");
                                }
                            }

                            // A rejected row is logged together with its shop id, and the loop
                            // moves on to the next row.
                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + wkShopID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                            {
                                // The first valid row is taken, and later rows are neither checked
                                // nor logged. SelectTimeRankShopNum instead keeps the last valid
                                // row.
                                wkTimeRankState = wkEntity;
                                // This break leaves only the row loop; the break after wkIsOK then
                                // leaves the retry loop.
                                break;
                            }
                        }
                    }
                    wkIsOK = true;
                    break;
                }
            }

            if (!wkIsOK)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
            // The caller receives either the first valid row or the default entity.
            return wkTimeRankState;
        }

        /// <summary>
        /// タイムセールランキング取得状態テーブルを取得
        /// </summary>
        public static List<TimeRankStateEntity> SelectTimeRankStateByThemeId(long prmThemeId)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            // An empty list is returned when all attempts fail or when no row passes the checks.
            List<TimeRankStateEntity> wkTimeRankStateList = new List<TimeRankStateEntity>();
            for (int i = 0; i < 5; i++)
            {
                wkJson = "[{\"json\":{";
                // Only theme_id is sent, so the request does not filter by shop or content.
                wkJson += "\"theme_id\":\"" + prmThemeId.ToString() + "\"";

                wkJson += "}}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Uses the same t_timerank_state select path as SelectTimeRankState; only
                        // the body fields differ.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_state/mode:select/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                        wkResult = DecryptJsonString(wkResult);
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                if (wkResult != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Parsing runs only on a non-empty decrypted reply. A reply that is not a JSON
                    // array of objects is not caught here.
                    var wkRowList = serializer.Deserialize<List<Dictionary<string, object>>>(wkResult);
                    if (wkRowList.Count > 0)
                    {
                        foreach (var item in wkRowList)
                        {
                            string wkShopID = (string)item["shop_id"];
                            string wkContentID = (string)item["content_id"];
                            string wkPrefID = (string)item["pref_id"];
                            string wkThemeID = (string)item["theme_id"];
                            string wkThemeType = (string)item["theme_type"];
                            string wkTimerState = (string)item["timer_state"];
                            string wkRegistDate = (string)item["regist_date"];
                            string wkUpdateDate = (string)item["update_date"];

                            StringBuilder sb = new StringBuilder();
                            TimeRankStateEntity wkEntity = new TimeRankStateEntity();
                            // The row checks are the same as in SelectTimeRankState: shop_id and
                            // content_id are required, and the other fields are optional but must
                            // parse when present.
                            if (!String.IsNullOrEmpty(wkShopID))
                            {
                                long wkLong = 0;
                                if (Int64.TryParse(wkShopID, out wkLong))
                                {
                                    wkEntity.ShopID = wkLong;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + wkShopID + "]\r\n");
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(wkContentID))
                            {
                                wkEntity.ContentID = wkContentID;
                            }
                            else
                            {
                                sb.Append("content_idが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(wkPrefID))
                            {
                                wkEntity.PrefID = wkPrefID;
                            }
                            if (!String.IsNullOrEmpty(wkThemeID))
                            {
                                long wkLong = 0;
                                if (Int64.TryParse(wkThemeID, out wkLong))
                                {
                                    wkEntity.ThemeID = wkLong;
                                }
                                else
                                {
                                    sb.Append("theme_idエラー[" + wkThemeID + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkThemeType))
                            {
                                wkEntity.ThemeType = wkThemeType;
                            }
                            if (!String.IsNullOrEmpty(wkTimerState))
                            {
                                wkEntity.TimerState = wkTimerState;
                            }
                            if (!String.IsNullOrEmpty(wkRegistDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkRegistDate, out wkTime))
                                {
                                    wkEntity.RegistDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + wkRegistDate + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkUpdateDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkUpdateDate, out wkTime))
                                {
                                    wkEntity.UpdateDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + wkUpdateDate + "]\r\n");
                                }
                            }

                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + wkShopID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                            {
                                // Every valid row is added in reply order, unlike
                                // SelectTimeRankState, which stops at the first one.
                                wkTimeRankStateList.Add(wkEntity);
                            }
                        }
                    }
                    // Success is recorded even when every row was dropped, so an empty list can
                    // mean either no rows or only bad rows.
                    wkIsOK = true;
                    break;
                }
            }

            if (!wkIsOK)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
            return wkTimeRankStateList;
        }

        /// <summary>
        /// タイムセールランキング取得状況を更新する
        /// </summary>
        public static void UpdateTimeRankState(TimeRankStateEntity prmTimeRankState)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            for (int i = 0; i < 5; i++)
            {
                //jsonに変換
                DataContractJsonSerializer wkSerializer = new DataContractJsonSerializer(typeof(TimeRankStateEntity));
                using (MemoryStream wkMs = new MemoryStream())
                {
                    //書き込み
                    wkSerializer.WriteObject(wkMs, prmTimeRankState);
                    wkJson = Encoding.UTF8.GetString(wkMs.ToArray());
                }

                // The date text is converted before the key object is added around it.
                wkJson = PhpAccess.ConvertDateFormat(wkJson);

                // The key is shop_id and content_id, read from the entity itself. With ShopID 5
                // and ContentID "c1", the body is
                // [{"key":{"shop_id":"5","content_id":"c1"},"json":{...entity...}}].
                string wkKeyJson = "[{\"key\":{";
                wkKeyJson += "\"shop_id\":\"" + prmTimeRankState.ShopID.ToString() + "\",";
                wkKeyJson += "\"content_id\":\"" + prmTimeRankState.ContentID + "\"";
                wkKeyJson += "},";

                wkJson = wkKeyJson + "\"json\":" + wkJson + "}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Posts to the update mode of t_timerank_state. Only the exact reply "0"
                        // counts as success.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_state/mode:update/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                if (wkResult == "0")
                {
                    wkIsOK = true;
                    break;
                }

            }

            if (!wkIsOK)
            {
                // A failed update is only logged, and the method returns nothing.
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
        }

        /// <summary>
        /// タイムセールランキング取得状況を挿入する
        /// </summary>
        public static void InsertTimeRankState(TimeRankStateEntity prmTimeRankState)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            for (int i = 0; i < 5; i++)
            {
                //jsonに変換
                DataContractJsonSerializer wkSerializer = new DataContractJsonSerializer(typeof(TimeRankStateEntity));
                using (MemoryStream wkMs = new MemoryStream())
                {
                    //書き込み
                    wkSerializer.WriteObject(wkMs, prmTimeRankState);
                    wkJson = Encoding.UTF8.GetString(wkMs.ToArray());
                }

                wkJson = PhpAccess.ConvertDateFormat(wkJson);

                // Unlike the other inserts, this body also carries a key object with shop_id and
                // content_id ahead of the json member, in the same shape the update method builds.
                string wkKeyJson = "[{\"key\":{";
                wkKeyJson += "\"shop_id\":\"" + prmTimeRankState.ShopID.ToString() + "\",";
                wkKeyJson += "\"content_id\":\"" + prmTimeRankState.ContentID + "\"";
                wkKeyJson += "},";

                wkJson = wkKeyJson + "\"json\":" + wkJson + "}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Posts to the insert mode of t_timerank_state, with the same five-attempt
                        // rule as the other writes.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_state/mode:insert/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                if (wkResult == "0")
                {
                    wkIsOK = true;
                    break;
                }

            }

            if (!wkIsOK)
            {
                // The failure is logged with the same title text the update method uses.
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
        }

        /// <summary>
        /// タイムセールランキング取得状況を削除する
        /// </summary>
        public static bool DeleteTimeRankState(long prmShopId)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            for (int i = 0; i < 5; i++)
            {
                wkJson = "[{\"json\":{";
                // Only shop_id is sent, as a quoted string. For example, shop 9 gives
                // [{"json":{"shop_id":"9"}}].
                wkJson += "\"shop_id\":\"" + prmShopId.ToString() + "\"";

                wkJson += "}}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Posts to the delete mode of t_timerank_state.
                        wkResult = wkWC.UploadString(Url + "table:t_timerank_state/mode:delete/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                if (wkResult == "0")
                {
                    wkIsOK = true;
                    break;
                }
            }

            if (!wkIsOK)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
            // This is the only delete here that reports its outcome: true after a "0" reply, false
            // after five failed attempts.
            return wkIsOK;
        }

        /// <summary>
        /// PVデータを全件取得する
        /// </summary>
        public static List<PageViewEntity> FindPageView()
        {
            bool wkIsOK = false;
            string wkResult = "";
            // Rows from every page read are collected into this one list, in page order.
            List<PageViewEntity> wkPageViewList = new List<PageViewEntity>();

            // Pages 1 to 25 are requested, with limit:10000 in the path, so one call asks for at
            // most 250,000 rows. Nothing past page 25 is requested.
            for (int wkPage = 1; wkPage <= 25; wkPage++)
            {
                // i is declared outside the retry loop so its final value shows, after the loop,
                // whether the attempts ran out.
                int i = 0;
                for (; i < 5; i++)
                {
                    using (WebClient wkWC = PhpAccess.GetWebClient())
                    {
                        try
                        {
                            // No filter is sent. The body is the json field left empty, and unlike
                            // the other requests here, no Content-Type header is added.
                            wkResult = wkWC.UploadString(Url + "table:t_pageview/mode:find/limit:10000/page:" + wkPage + "/", "json=");
                            // The page-over code is compared against the raw reply, before
                            // decryption. The break keeps that code in wkResult, so the check
                            // after the retry loop ends the paging.
                            if (wkResult == CommonDefine.AccessReturnCode_PageOver)
                            {
                                break;
                            }
                            wkResult = PhpAccess.DecryptJsonString(wkResult);
                            // One successful read ends the retry loop with i below 5.
                            break;
                        }
                        catch (Exception ex)
                        {
                            // After an exception wkResult holds the exception text. If all five
                            // attempts throw, paging stops below and that text is logged as a
                            // failure, with the rows read so far returned.
                            wkResult = ex.ToString();
                            continue;
                        }
                    }
                }

                // i reaches 5 only when all five attempts for this page threw.
                if (i == 5)
                {
                    // This clears any success recorded by earlier pages.
                    wkIsOK = false;
                    break;
                }

                // An empty decrypted reply skips this page and moves on to the next page number
                // instead of retrying it.
                if (wkResult != "")
                {
                    // The page-over code ends paging as a success, even on page 1, before any row
                    // has been read.
                    if (wkResult == CommonDefine.AccessReturnCode_PageOver)
                    {
                        wkIsOK = true;
                        break;
                    }

                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    var wkRowList = serializer.Deserialize<List<Dictionary<string, object>>>(wkResult);
                    // wkIsOK becomes true once any page parses. A run in which no page parsed, or
                    // a page failed all five attempts, is logged as a failure.
                    wkIsOK = true;
                    if (wkRowList.Count > 0)
                    {
                        foreach (var item in wkRowList)
                        {
                            // Each row is expected to carry all five keys, with string or null
                            // values.
                            string wkShopID = (string)item["shop_id"];
                            string wkPvTime = (string)item["pv_time"];
                            string wkTimeCount = (string)item["pv_time_count"];
                            string wkRegistDate = (string)item["regist_date"];
                            string wkUpdateDate = (string)item["update_date"];

                            StringBuilder sb = new StringBuilder();
                            PageViewEntity wkEntity = new PageViewEntity();
                            if (!String.IsNullOrEmpty(wkShopID))
                            {
                                long wkLong = 0;
                                if (Int64.TryParse(wkShopID, out wkLong))
                                {
                                    wkEntity.ShopID = wkLong;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + wkShopID + "]\r\n");
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です\r\n");
                            }
                            // pv_time is required and kept as text. The message for an empty value
                            // says "time".
                            if (!String.IsNullOrEmpty(wkPvTime))
                            {
                                wkEntity.PvTime = wkPvTime;
                            }
                            else
                            {
                                sb.Append("timeが空です\r\n");
                            }
                            // pv_time_count is optional, but when present it must fit in int, or
                            // the row is rejected.
                            if (!String.IsNullOrEmpty(wkTimeCount))
                            {
                                int wkInt = 0;
                                if (Int32.TryParse(wkTimeCount, out wkInt))
                                {
                                    wkEntity.PvTimeCount = wkInt;
                                }
                                else
                                {
                                    sb.Append("pv_time_countエラー[" + wkTimeCount + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkRegistDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkRegistDate, out wkTime))
                                {
                                    wkEntity.RegistDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + wkRegistDate + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkUpdateDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkUpdateDate, out wkTime))
                                {
                                    wkEntity.UpdateDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + wkUpdateDate + "]\r\n");
                                }
                            }

                            // A rejected row is logged with its shop id. Paging and the row loop
                            // both carry on.
                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + wkShopID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                            {
                                // Valid rows are appended across all pages, so the list grows page
                                // by page in reply order.
                                wkPageViewList.Add(wkEntity);
                            }
                        }
                    }
                }
            }
            if (!wkIsOK)
            {
                // The failure log holds only the last reply or exception text; there is no request
                // body to show, since none is sent.
                Log.Output(Log.LogKindError, "全件取得失敗", wkResult, false);
            }
            return wkPageViewList;
        }

        /// <summary>
        /// PVデータを取得する
        /// </summary>
        public static List<PageViewEntity> SelectPageView(long prmShopId)
        {
            bool wkIsOK = false;
            string wkResult = "";
            string wkJson = "";
            // An empty list is returned when all attempts fail or when no row passes the checks.
            List<PageViewEntity> wkPageViewList = new List<PageViewEntity>();
            for (int i = 0; i < 5; i++)
            {
                wkJson = "[{\"json\":{";
                // The filter is a single shop_id sent as a quoted string, for example
                // [{"json":{"shop_id":"9"}}].
                wkJson += "\"shop_id\":\"" + prmShopId.ToString() + "\"";

                wkJson += "}}]";

                using (WebClient wkWC = PhpAccess.GetWebClient())
                {
                    wkWC.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Uses the select mode of t_pageview with a shop filter, with no paging,
                        // unlike FindPageView's find mode.
                        wkResult = wkWC.UploadString(Url + "table:t_pageview/mode:select/", "json=" + PhpAccess.EncryptJsonString(wkJson));
                        wkResult = DecryptJsonString(wkResult);
                    }
                    catch (Exception ex)
                    {
                        wkResult = ex.ToString();
                        continue;
                    }
                }

                // A non-empty reply ends the retry loop after parsing. An empty reply leads to
                // another attempt.
                if (wkResult != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    var wkRowList = serializer.Deserialize<List<Dictionary<string, object>>>(wkResult);
                    if (wkRowList.Count > 0)
                    {
                        foreach (var item in wkRowList)
                        {
                            string wkShopID = (string)item["shop_id"];
                            string wkPvTime = (string)item["pv_time"];
                            string wkTimeCount = (string)item["pv_time_count"];
                            string wkRegistDate = (string)item["regist_date"];
                            string wkUpdateDate = (string)item["update_date"];

                            StringBuilder sb = new StringBuilder();
                            PageViewEntity wkEntity = new PageViewEntity();
                            // The row checks match FindPageView: shop_id and pv_time are required,
                            // while pv_time_count and the dates are optional but must parse when
                            // present.
                            if (!String.IsNullOrEmpty(wkShopID))
                            {
                                long wkLong = 0;
                                if (Int64.TryParse(wkShopID, out wkLong))
                                {
                                    wkEntity.ShopID = wkLong;
                                }
                                else
                                {
                                    sb.Append("shop_idエラー[" + wkShopID + "]\r\n");
                                }
                            }
                            else
                            {
                                sb.Append("shop_idが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(wkPvTime))
                            {
                                wkEntity.PvTime = wkPvTime;
                            }
                            else
                            {
                                sb.Append("timeが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(wkTimeCount))
                            {
                                int wkInt = 0;
                                if (Int32.TryParse(wkTimeCount, out wkInt))
                                {
                                    wkEntity.PvTimeCount = wkInt;
                                }
                                else
                                {
                                    sb.Append("pv_time_countエラー[" + wkTimeCount + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkRegistDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkRegistDate, out wkTime))
                                {
                                    wkEntity.RegistDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("regist_dateエラー[" + wkRegistDate + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(wkUpdateDate))
                            {
                                DateTime wkTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(wkUpdateDate, out wkTime))
                                {
                                    wkEntity.UpdateDate = wkTime;
                                }
                                else
                                {
                                    sb.Append("update_dateエラー[" + wkUpdateDate + "]\r\n");
                                }
                            }

                            if (!String.IsNullOrEmpty(sb.ToString()))
                            {
                                sb.Append("ShopID[" + wkShopID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sb.ToString(), false);
                            }
                            else
                            {
                                // Every valid row for the shop is added, in reply order.
                                wkPageViewList.Add(wkEntity);
                            }
                        }
                    }
                    // Success is recorded once a non-empty reply has been parsed, even if every
                    // row was dropped.
                    wkIsOK = true;
                    break;
                }
            }

            if (!wkIsOK)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + wkJson + "\r\nResponse:\r\n" + wkResult, false);
            }
            // The caller cannot tell a failed fetch from a shop with no rows; both give an empty
            // list.
            return wkPageViewList;
        }
    }
}
