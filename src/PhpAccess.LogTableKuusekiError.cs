/*
 * Reads, inserts and deletes rows of three remote tables (t_log, t_kuuseki and t_error) by posting
 * form requests to Url plus a "table:.../mode:.../" path. Most calls wrap a filter or a serialized
 * entity as [{"json":...}], encrypt it with EncryptJsonString, and send it as the json form field.
 * Select replies are decrypted with DecryptJsonString and deserialized into dictionaries, one per
 * row. Each row is then parsed field by field: a row with any unparseable field is logged as a
 * data error and dropped, so callers only receive entities that parsed cleanly. Every request is
 * retried up to five times, with the last response or exception text logged if all attempts fail;
 * FindErrorTable instead pages through the whole error table without a filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Web.Script.Serialization;
using System.IO;
using System.Runtime.Serialization.Json;

namespace ValriTia
{
    public static partial class PhpAccess
    {
        /// <summary>
        /// 特定ショップIDのログを取得する
        /// </summary>
        /// <returns></returns>
        public static List<LogTableEntity> SelectLogTable(long prmShopId)
        {
            // Five attempts per call. The loop ends early on the first reply that is non-empty
            // after decryption.
            const int RETRY_LIMIT_DEFAULT = 5;

            // Set only once a non-empty reply has been deserialized. It decides whether the
            // failure log below is written; the returned list is built the same way either way.
            bool success = false;
            string response = "";
            string json = "";
            // Returned even when every attempt fails, so the caller gets an empty list rather than
            // null. By the return value alone, a failed call looks the same as a shop with no log
            // rows.
            List<LogTableEntity> results = new List<LogTableEntity>();

            // An attempt is repeated when UploadString, EncryptJsonString or DecryptJsonString
            // throws, or when the decrypted reply is empty. Any other reply ends the loop after
            // its rows are parsed.
            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                //ショップIDだけで検索できるよ。
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";

                // The filter is a one-element JSON array whose object holds the criteria under a
                // "json" key; shop 42 gives [{"json":{"shop_id":"42"}}], with the ID sent as a
                // string. A fresh WebClient is created for each attempt and disposed when the
                // using block ends, including when the catch continues.
                using (WebClient wc = GetWebClient())
                {
                    // The form-urlencoded type matches the "json=<ciphertext>" body, so the
                    // ciphertext arrives as the json form field.
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    try
                    {
                        // The path picks table t_log in select mode. The filter is encrypted
                        // before posting and the reply is decrypted straight after, so a
                        // decryption failure is retried like a network error.
                        response = wc.UploadString(Url + "table:t_log/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        // The exception text is kept in response so that the failure log after the
                        // loop shows the last error. continue skips the reply handling and starts
                        // the next attempt.
                        continue;
                    }
                }

                // An empty decrypted reply falls through without setting success, so the loop
                // tries again.
                if (response != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Deserialization sits outside the try, so a reply that is not a JSON array of
                    // objects throws to the caller instead of being retried. Each array element
                    // becomes a dictionary keyed by column name.
                    List<Dictionary<string, object>> tmpList = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // An empty array is a valid answer: no rows are added, but success is still
                    // set below and the loop stops.
                    if (tmpList.Count > 0)
                    {
                        foreach (Dictionary<string, object> tmpRow in tmpList)
                        {
                            // Each value is cast straight to string. A JSON null becomes a null
                            // string, which the IsNullOrEmpty checks below treat as absent; a
                            // missing key or a non-string value throws.
                            string tmpBelmeniaId = (string)tmpRow["belmenia_id"];
                            string tmpShopId = (string)tmpRow["shop_id"];
                            string tmpContentId = (string)tmpRow["content_id"];
                            string tmpLogText = (string)tmpRow["log_text"];
                            string tmpRegistDate = (string)tmpRow["regist_date"];
                            string tmpUpdateDate = (string)tmpRow["update_date"];

                            // Collects every parse problem for this row. If it ends up non-empty,
                            // the row is logged and dropped, so one bad field discards the whole
                            // row.
                            StringBuilder SkipOutput = new StringBuilder();

                            LogTableEntity LogTableEntityInst = new LogTableEntity();

                            LogTableEntityInst.BelmeniaID = tmpBelmeniaId;
                            // An empty or null shop_id leaves ShopID at the entity default and is
                            // not an error. Only non-numeric text counts: "12a" appends
                            // "shop_idエラー[12a]" and marks the row to be skipped.
                            if (!string.IsNullOrEmpty(tmpShopId))
                            {
                                long tmpLong = 0;
                                if (long.TryParse(tmpShopId, out tmpLong))
                                {
                                    LogTableEntityInst.ShopID = tmpLong;
                                }
                                else
                                {
                                    SkipOutput.Append("shop_idエラー[" + tmpShopId + "]" + Environment.NewLine);
                                }
                            }
                            LogTableEntityInst.ContentID = tmpContentId;
                            LogTableEntityInst.LogText = tmpLogText;
                            // NullDate only seeds the variable; TryParse always assigns its out
                            // value, and RegistDate is set only on success. An empty regist_date
                            // leaves the entity default and is not an error. DateTime.TryParse
                            // reads the text using the current culture.
                            if (!string.IsNullOrEmpty(tmpRegistDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpRegistDate, out tmpDateTime))
                                {
                                    LogTableEntityInst.RegistDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("regist_dateエラー[" + tmpRegistDate + "]" + Environment.NewLine);
                                }
                            }
                            // update_date follows the same rule: an empty value is tolerated, and
                            // unparseable text marks the row to be skipped.
                            if (!string.IsNullOrEmpty(tmpUpdateDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpUpdateDate, out tmpDateTime))
                                {
                                    LogTableEntityInst.UpdateDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("update_dateエラー[" + tmpUpdateDate + "]" + Environment.NewLine);
                                }
                            }
                            // Example: shop_id "12a" with update_date "x" yields two error lines
                            // plus the trailer "ShopID[12a]update_date[x]データをスキップします". This is
                            // logged once as a data error, and the entity is not added.
                            if (!string.IsNullOrEmpty(SkipOutput.ToString()))
                            {
                                SkipOutput.Append("ShopID[" + tmpShopId + "]update_date[" + tmpUpdateDate + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", SkipOutput.ToString(), false);
                            }
                            else
                            {
                                results.Add(LogTableEntityInst);
                            }
                        }
                    }
                    // Reached only after a non-empty reply deserialized, whether or not any row
                    // survived parsing, so no further attempts are made.
                    success = true;
                    break;
                }
            }

            // After five failed attempts, the log records the plain filter as built before
            // encryption, together with the last response or exception text. Nothing is thrown to
            // the caller.
            if (!success)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }

            return results;
        }

        /// <summary>
        /// 特定ショップIDかつコンテンツIDのログを取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <param name="prmContentId"></param>
        /// <returns></returns>
        public static List<LogTableEntity> SelectLogTable(long prmShopId, string prmContentId)
        {
            // Same attempt limit and flow as the shop-only overload; only the filter differs.
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";
            List<LogTableEntity> results = new List<LogTableEntity>();

            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                // Both criteria are sent as strings: shop 42 with content "A1" gives
                // [{"json":{"shop_id":"42","content_id":"A1"}}]. prmContentId is concatenated
                // exactly as given.
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"content_id\":\"" + prmContentId + "\"}}]";

                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    try
                    {
                        // Same t_log select endpoint and encrypt/decrypt pair as the shop-only
                        // overload.
                        response = wc.UploadString(Url + "table:t_log/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        continue;
                    }
                }

                // As in the other overload, an empty reply leads to another attempt, and a
                // deserialization error propagates to the caller.
                if (response != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();

                    List<Dictionary<string, object>> tmpList = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    if (tmpList.Count > 0)
                    {
                        foreach (Dictionary<string, object> tmpRow in tmpList)
                        {
                            // The rows are read as returned. content_id is copied into each entity
                            // but never compared with prmContentId here.
                            string tmpBelmeniaId = (string)tmpRow["belmenia_id"];
                            string tmpShopId = (string)tmpRow["shop_id"];
                            string tmpContentId = (string)tmpRow["content_id"];
                            string tmpLogText = (string)tmpRow["log_text"];
                            string tmpRegistDate = (string)tmpRow["regist_date"];
                            string tmpUpdateDate = (string)tmpRow["update_date"];

                            StringBuilder SkipOutput = new StringBuilder();

                            LogTableEntity LogTableEntityInst = new LogTableEntity();

                            LogTableEntityInst.BelmeniaID = tmpBelmeniaId;
                            if (!string.IsNullOrEmpty(tmpShopId))
                            {
                                long tmpLong = 0;
                                if (long.TryParse(tmpShopId, out tmpLong))
                                {
                                    LogTableEntityInst.ShopID = tmpLong;
                                }
                                else
                                {
                                    SkipOutput.Append("shop_idエラー[" + tmpShopId + "]" + Environment.NewLine);
                                }
                            }
                            LogTableEntityInst.ContentID = tmpContentId;
                            LogTableEntityInst.LogText = tmpLogText;
                            if (!string.IsNullOrEmpty(tmpRegistDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpRegistDate, out tmpDateTime))
                                {
                                    LogTableEntityInst.RegistDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("regist_dateエラー[" + tmpRegistDate + "]" + Environment.NewLine);
                                }
                            }
                            if (!string.IsNullOrEmpty(tmpUpdateDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpUpdateDate, out tmpDateTime))
                                {
                                    LogTableEntityInst.UpdateDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("update_dateエラー[" + tmpUpdateDate + "]" + Environment.NewLine);
                                }
                            }
                            // The skip trailer names shop_id and update_date only, even though
                            // this overload also filtered by content_id.
                            if (!string.IsNullOrEmpty(SkipOutput.ToString()))
                            {
                                SkipOutput.Append("ShopID[" + tmpShopId + "]update_date[" + tmpUpdateDate + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", SkipOutput.ToString(), false);
                            }
                            else
                            {
                                results.Add(LogTableEntityInst);
                            }
                        }
                    }
                    // A non-empty, deserialized reply ends the attempts even if every row was
                    // skipped.
                    success = true;
                    break;
                }
            }

            // The failure log includes the two-key filter, so the content ID that failed is
            // visible there.
            if (!success)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }

            return results;
        }

        /// <summary>
        /// ログテーブルの挿入
        /// </summary>
        /// <param name="prmLog"></param>
        public static void InsertLogTable(LogTableEntity prmLog)
        {
            // Five attempts; only an exact reply of "0" counts as a successful insert.
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";

            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                // Serializing with DataContractJsonSerializer takes the JSON key names from
                // LogTableEntity's data contract. The serialization is redone on every attempt and
                // produces the same text each time.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(LogTableEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    serializer.WriteObject(ms, prmLog);
                    // ms.ToArray copies the bytes the serializer wrote, and these are decoded as
                    // UTF-8 to get the JSON text.
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                // DataContractJsonSerializer writes DateTime values in its "/Date(...)/" string
                // form. The text passes through ConvertDateFormat before it is wrapped and
                // encrypted.
                json = ConvertDateFormat(json);

                //jsonをクエリにする
                json = "[{\"json\":" + json + "}]";

                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The t_log insert path is used. The reply is compared raw, without
                        // DecryptJsonString, unlike the select calls.
                        response = wc.UploadString(Url + "table:t_log/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        // As with the selects, the exception text is kept for the final log and
                        // the next attempt starts.
                        continue;
                    }
                }

                // Any other reply, including an empty one or server text, leads to a retry with an
                // identical request.
                if (response == "0")
                {
                    success = true;
                    break;
                }
            }

            // The failure log carries the wrapped JSON as built before encryption and the last
            // reply. The method returns nothing, so callers cannot see the outcome.
            if (!success)
            {
                Log.Output(Log.LogKindError, "挿入失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }
        }

        /// <summary>
        /// 空席テーブルからレコードを取得する
        /// </summary>
        public static KuusekiEntity SelectKuuseki(long prmShopId, string prmContentId, int prmTimerId)
        {
            // Five attempts, as in the other select calls. This overload returns one entity rather
            // than a list.
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";

            // Starts with KuusekiId "0" and is returned unchanged if every attempt fails or no row
            // parses cleanly. The caller can compare KuusekiId with "0" to tell whether a row was
            // found.
            KuusekiEntity kuusekiEntity = new KuusekiEntity();
            kuusekiEntity.KuusekiId = "0";

            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                // Three criteria, each sent as a string: shop 42, content "A1" and timer 3 give
                // [{"json":{"shop_id":"42","content_id":"A1","timer_id":"3"}}].
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"content_id\":\"" + prmContentId + "\",\"timer_id\":\"" + prmTimerId.ToString() + "\"}}]";

                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The path picks table t_kuuseki in select mode. It uses the same
                        // encrypt/decrypt pair as the log selects.
                        response = wc.UploadString(Url + "table:t_kuuseki/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        continue;
                    }
                }

                // An empty decrypted reply leads to the next attempt; anything else is
                // deserialized and ends the loop.
                if (response != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();

                    List<Dictionary<string, object>> tmpList = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // An empty array leaves the "0" placeholder in place but still counts as
                    // success.
                    if (tmpList.Count > 0)
                    {
                        foreach (Dictionary<string, object> tmpRow in tmpList)
                        {
                            string tmpShopId = (string)tmpRow["shop_id"];
                            string tmpContentId = (string)tmpRow["content_id"];
                            string tmpTimerId = (string)tmpRow["timer_id"];
                            string tmpKuusekiId = (string)tmpRow["kuuseki_id"];
                            string tmpRegistDate = (string)tmpRow["regist_date"];
                            string tmpUpdateDate = (string)tmpRow["update_date"];

                            StringBuilder SkipOutput = new StringBuilder();

                            KuusekiEntity tmpInst = new KuusekiEntity();
                            // As in the log readers, an empty shop_id is tolerated, and only
                            // non-numeric text flags the row.
                            if (!string.IsNullOrEmpty(tmpShopId))
                            {
                                long tmpLong = 0;
                                if (long.TryParse(tmpShopId, out tmpLong))
                                {
                                    tmpInst.ShopID = tmpLong;
                                }
                                else
                                {
                                    SkipOutput.Append("shop_idエラー[" + tmpShopId + "]" + Environment.NewLine);
                                }
                            }
                            tmpInst.ContentID = tmpContentId;
                            // timer_id must fit an int. "3000000000" exceeds int.MaxValue, so
                            // TryParse fails and the row is skipped.
                            if (!string.IsNullOrEmpty(tmpTimerId))
                            {
                                int tmpInt = 0;
                                if (int.TryParse(tmpTimerId, out tmpInt))
                                {
                                    tmpInst.TimerID = tmpInt;
                                }
                                else
                                {
                                    SkipOutput.Append("timer_idエラー[" + tmpTimerId + "]" + Environment.NewLine);
                                }
                            }
                            // Copied as text with no check. A row whose kuuseki_id is null yields
                            // an entity whose KuusekiId is null rather than "0".
                            tmpInst.KuusekiId = tmpKuusekiId;
                            if (!string.IsNullOrEmpty(tmpRegistDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpRegistDate, out tmpDateTime))
                                {
                                    tmpInst.RegistDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("regist_dateエラー[" + tmpRegistDate + "]" + Environment.NewLine);
                                }
                            }
                            if (!string.IsNullOrEmpty(tmpUpdateDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpUpdateDate, out tmpDateTime))
                                {
                                    tmpInst.UpdateDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("update_dateエラー[" + tmpUpdateDate + "]" + Environment.NewLine);
                                }
                            }
                            // A row with any parse error is logged and ignored; it does not
                            // replace the placeholder or an earlier valid row.
                            if (!string.IsNullOrEmpty(SkipOutput.ToString()))
                            {
                                SkipOutput.Append("ShopID[" + tmpShopId + "]update_date[" + tmpUpdateDate + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", SkipOutput.ToString(), false);
                            }
                            else
                            {
                                // Each clean row overwrites the previous one, so when several rows
                                // parse cleanly, the last one in reply order is returned.
                                kuusekiEntity = tmpInst;
                            }
                        }
                    }
                    // Any non-empty deserialized reply ends the attempts here, even when all its
                    // rows were skipped.
                    success = true;
                    break;
                }
            }

            // On failure the placeholder entity with KuusekiId "0" is still returned, after the
            // request and last reply are logged.
            if (!success)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }

            return kuusekiEntity;
        }

        /// <summary>
        /// Returns every kuuseki row for a shop. It uses the same request flow, retry rule and
        /// field checks as the three-key overload, but keeps every clean row instead of only the
        /// last.
        /// </summary>
        public static List<KuusekiEntity> SelectKuuseki(long prmShopId)
        {
            // Five attempts, ending on the first non-empty reply after decryption.
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";

            // Returned empty when all attempts fail, so failure and a shop with no rows give the
            // same result.
            List<KuusekiEntity> kuusekiEntities = new List<KuusekiEntity>();

            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                // Only shop_id is sent, so rows for every content ID and timer ID of that shop can
                // come back.
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";

                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Same t_kuuseki select endpoint as the single-row overload.
                        response = wc.UploadString(Url + "table:t_kuuseki/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        continue;
                    }
                }

                // An empty reply retries; a malformed one throws from Deserialize, outside the
                // try.
                if (response != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();

                    List<Dictionary<string, object>> tmpList = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    if (tmpList.Count > 0)
                    {
                        foreach (Dictionary<string, object> tmpRow in tmpList)
                        {
                            string tmpShopId = (string)tmpRow["shop_id"];
                            string tmpContentId = (string)tmpRow["content_id"];
                            string tmpTimerId = (string)tmpRow["timer_id"];
                            string tmpKuusekiId = (string)tmpRow["kuuseki_id"];
                            string tmpRegistDate = (string)tmpRow["regist_date"];
                            string tmpUpdateDate = (string)tmpRow["update_date"];

                            StringBuilder SkipOutput = new StringBuilder();

                            KuusekiEntity tmpInst = new KuusekiEntity();
                            // shop_id, timer_id and the two dates are parsed with the same rules
                            // as the single-row reader; an empty value is never an error.
                            if (!string.IsNullOrEmpty(tmpShopId))
                            {
                                long tmpLong = 0;
                                if (long.TryParse(tmpShopId, out tmpLong))
                                {
                                    tmpInst.ShopID = tmpLong;
                                }
                                else
                                {
                                    SkipOutput.Append("shop_idエラー[" + tmpShopId + "]" + Environment.NewLine);
                                }
                            }
                            tmpInst.ContentID = tmpContentId;
                            if (!string.IsNullOrEmpty(tmpTimerId))
                            {
                                int tmpInt = 0;
                                if (int.TryParse(tmpTimerId, out tmpInt))
                                {
                                    tmpInst.TimerID = tmpInt;
                                }
                                else
                                {
                                    SkipOutput.Append("timer_idエラー[" + tmpTimerId + "]" + Environment.NewLine);
                                }
                            }
                            // kuuseki_id is stored as received, null included.
                            tmpInst.KuusekiId = tmpKuusekiId;
                            if (!string.IsNullOrEmpty(tmpRegistDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpRegistDate, out tmpDateTime))
                                {
                                    tmpInst.RegistDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("regist_dateエラー[" + tmpRegistDate + "]" + Environment.NewLine);
                                }
                            }
                            if (!string.IsNullOrEmpty(tmpUpdateDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpUpdateDate, out tmpDateTime))
                                {
                                    tmpInst.UpdateDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("update_dateエラー[" + tmpUpdateDate + "]" + Environment.NewLine);
                                }
                            }
                            // A flagged row is logged with its shop_id and update_date and left
                            // out of the list.
                            if (!string.IsNullOrEmpty(SkipOutput.ToString()))
                            {
                                SkipOutput.Append("ShopID[" + tmpShopId + "]update_date[" + tmpUpdateDate + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", SkipOutput.ToString(), false);
                            }
                            else
                            {
                                // Clean rows are appended in reply order.
                                kuusekiEntities.Add(tmpInst);
                            }
                        }
                    }
                    // A deserialized reply ends the loop whether or not any rows were added.
                    success = true;
                    break;
                }
            }

            // The failure log shows the shop-only filter and the last response or exception text.
            if (!success)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }

            return kuusekiEntities;
        }

        /// <summary>
        /// 空席レコードの挿入
        /// </summary>
        public static void InsertKuuseki(KuusekiEntity prmKuuseki)
        {
            // Five attempts; success requires the exact reply "0".
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";

            // The sequence matches InsertLogTable: serialize the entity, adjust dates, wrap,
            // encrypt, post. Here it targets t_kuuseki.
            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                //以下クエリをオブジェクトから変換する様に変更

                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(KuusekiEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    // The key names in the JSON come from KuusekiEntity's data contract; the
                    // serializer writes into the memory stream, which is then decoded as UTF-8.
                    serializer.WriteObject(ms, prmKuuseki);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }
                // Date values pass through ConvertDateFormat before the JSON is wrapped, as in
                // InsertLogTable.
                json = ConvertDateFormat(json);

                // The serialized object becomes the value of "json" inside a one-element array,
                // the same shape as the select filters.
                json = "[{\"json\":" + json + "}]";

                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The t_kuuseki insert path is used, and the reply is read without
                        // decryption.
                        response = wc.UploadString(Url + "table:t_kuuseki/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        // A thrown exception is recorded for the final log, and another attempt
                        // follows.
                        continue;
                    }
                }

                // Only "0" stops the loop; any other text leads to another identical post.
                if (response == "0")
                {
                    success = true;
                    break;
                }
            }

            // After five attempts without "0", the wrapped JSON and the last reply are logged; the
            // caller is not told.
            if (!success)
            {
                Log.Output(Log.LogKindError, "挿入失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }
        }

        /// <summary>
        /// 空席レコードの削除
        /// </summary>
        public static bool DeleteKuuseki(long prmShopId)
        {
            // Five attempts; success requires the exact reply "0".
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";

            // Only shop_id is sent, so the request covers the shop's kuuseki rows whatever their
            // content or timer IDs.
            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";

                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The t_kuuseki delete path is used. The reply is compared raw, with no
                        // decryption.
                        response = wc.UploadString(Url + "table:t_kuuseki/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        // The exception text is kept for the log, and the next attempt starts.
                        continue;
                    }
                }

                // Any other reply retries. If the server had already acted before replying with
                // something else, the delete is sent again.
                if (response == "0")
                {
                    success = true;
                    break;
                }
            }

            // After five attempts without "0", the filter and the last reply are logged under a
            // delete-failure heading.
            if (!success)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }
            // Unlike the insert methods, the outcome is returned: true only if some attempt
            // received "0", false after all five did not.
            return success;
        }
        

        /// <summary>
        /// エラーテーブルの全件取得
        /// </summary>
        /// <returns></returns>
        public static List<ErrorEntity> FindErrorTable()
        {
            // success describes the paging run as a whole. It is set by any page that deserializes
            // and cleared if a later page fails every attempt.
            bool success = false;
            // Holds the raw or decrypted reply of the latest attempt, or its exception text. It is
            // shared across pages, so the final log shows only the last one.
            String response = "";

            // Collects the rows of every page read. Rows from earlier pages stay here even if a
            // later page fails.
            List<ErrorEntity> results = new List<ErrorEntity>();

            // Pages are requested from 1 upward, at most 500 of them; with 5000 rows per page,
            // this caps one read at 2,500,000 rows. Paging stops early on the page-over marker or
            // when a page fails all attempts.
            for (int j = 1; j <= 500; j++)
            {
                // Each page gets its own five attempts. fetched records whether any of them
                // returned without throwing.
                const int RETRY_LIMIT_DEFAULT = 5;
                bool fetched = false;

                for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
                {
                    // No Content-Type header is added, and the body is the bare "json=" with no
                    // filter. This call therefore encrypts nothing, and the find mode returns all
                    // rows page by page.
                    using (WebClient wc = GetWebClient())
                    {
                        try
                        {
                            // The page number goes into the path: page 3 gives
                            // "table:t_error/mode:find/limit:5000/page:3/".
                            response = wc.UploadString(Url + "table:t_error/mode:find/limit:5000/page:" + j.ToString() + "/", "json=");
                            // The page-over marker is compared on the raw reply, before
                            // DecryptJsonString. It is left in response unchanged so the check
                            // below can end paging.
                            if (response == CommonDefine.AccessReturnCode_PageOver)
                            {
                                fetched = true;
                                break;
                            }
                            response = DecryptJsonString(response);
                            // A decrypted page ends the attempt loop. The break leaves only the
                            // inner loop, and paging continues below.
                            fetched = true;
                            break;
                        }
                        catch (Exception ex)
                        {
                            //何らかのエラーの場合
                            response = ex.ToString();
                            // An exception leads to the next attempt for the same page. After five
                            // throws, fetched stays false.
                            continue;
                        }
                    }
                }

                // If all five attempts for a page threw, paging stops and the failure is logged
                // below. Rows gathered from earlier pages are still returned.
                if (!fetched)
                {
                    success = false;
                    break;
                }

                // An empty decrypted page adds nothing and leaves success as it was, and paging
                // moves on to the next page number.
                if (response != "")
                {
                    // response still holds the raw marker here, so paging ends with success true.
                    // If page 1 is already past the end, an empty list is returned without a
                    // failure log.
                    if (response == CommonDefine.AccessReturnCode_PageOver)
                    {
                        success = true;
                        break;
                    }
                    JavaScriptSerializer serializer = new JavaScriptSerializer();

                    // A reply that is not a JSON array of objects throws here and ends the whole
                    // read, discarding the rows collected so far.
                    List<Dictionary<string, object>> tmpList = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // success is set once any page has deserialized, even if that page holds no
                    // rows. A later page that fails all five attempts sets it back to false.
                    success = true;
                    if (tmpList.Count > 0)
                    {
                        foreach (Dictionary<string, object> tmpRow in tmpList)
                        {
                            // Values are cast to string: a JSON null becomes null, while a missing
                            // key or non-string value throws.
                            string tmpShopId = (string)tmpRow["shop_id"];
                            string tmpSubContentId = (string)tmpRow["sub_content_id"];
                            string tmpTemplateId = (string)tmpRow["template_id"];
                            string tmpErrCode = (string)tmpRow["error_code"];
                            string tmpRegistDate = (string)tmpRow["regist_date"];
                            string tmpUpdateDate = (string)tmpRow["update_date"];

                            StringBuilder SkipOutput = new StringBuilder();

                            ErrorEntity tmpInst = new ErrorEntity();
                            // Unlike the log and kuuseki readers, an empty shop_id is itself an
                            // error here. An error row must carry a numeric shop_id to be kept.
                            if (!string.IsNullOrEmpty(tmpShopId))
                            {
                                long tmpLong = 0;
                                if (long.TryParse(tmpShopId, out tmpLong))
                                {
                                    tmpInst.ShopID = tmpLong;
                                }
                                else
                                {
                                    SkipOutput.Append("shop_idエラー[" + tmpShopId + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                SkipOutput.Append("shop_idが空です" + Environment.NewLine);
                            }
                            // sub_content_id is required as well; null or empty text flags the
                            // row, and otherwise it is stored unparsed.
                            if (!string.IsNullOrEmpty(tmpSubContentId))
                            {
                                tmpInst.SubContentID = tmpSubContentId;
                            }
                            else
                            {
                                SkipOutput.Append("sub_content_idが空です" + Environment.NewLine);
                            }
                            // template_id may be empty, which leaves the entity default. Non-int
                            // text such as "t1" flags the row.
                            if (!string.IsNullOrEmpty(tmpTemplateId))
                            {
                                int tmpInt = 0;
                                if (int.TryParse(tmpTemplateId, out tmpInt))
                                {
                                    tmpInst.TemplateID = tmpInt;
                                }
                                else
                                {
                                    SkipOutput.Append("template_idエラー[" + tmpTemplateId + "]" + Environment.NewLine);
                                }
                            }
                            // error_code is copied as is and may be null; it never causes a skip.
                            tmpInst.ErrorCode = tmpErrCode;
                            if (!string.IsNullOrEmpty(tmpRegistDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpRegistDate, out tmpDateTime))
                                {
                                    tmpInst.RegistDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("regist_dateエラー[" + tmpRegistDate + "]" + Environment.NewLine);
                                }
                            }
                            // The dates follow the usual rule: an empty value is tolerated, and
                            // unparseable text flags the row.
                            if (!string.IsNullOrEmpty(tmpUpdateDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpUpdateDate, out tmpDateTime))
                                {
                                    tmpInst.UpdateDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("update_dateエラー[" + tmpUpdateDate + "]" + Environment.NewLine);
                                }
                            }
                            // Example: an empty sub_content_id gives "sub_content_idが空です", then a
                            // trailer naming ShopID, SubContentID, templeteID and ErrorCode. This
                            // is logged once, and the row is left out.
                            if (!string.IsNullOrEmpty(SkipOutput.ToString()))
                            {
                                SkipOutput.Append(
                                    "ShopID[" + tmpShopId + "]" +
                                    "SubContentID[" + tmpSubContentId + "]" +
                                    "templeteID[" + tmpTemplateId + "]" +
                                    "ErrorCode[" + tmpErrCode + "]" +
                                    "データをスキップします"
                                    );
                                Log.Output(Log.LogKindError, "データエラー", SkipOutput.ToString(), false);
                            }
                            else
                            {
                                // Clean rows from all pages end up in one list, in page order and
                                // then in reply order.
                                results.Add(tmpInst);
                            }
                        }
                    }
                }
            }
            // If paging stopped on a failed page, only the last exception text is logged; this
            // call has no request filter to log.
            if (!success)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", response, false);
            }

            // Can be partial: rows from pages read before a failed page are returned along with
            // the failure log.
            return results;
        }

        /// <summary>
        /// 特定ショップIDのエラーを取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <returns></returns>
        public static List<ErrorEntity> SelectError(long prmShopId)
        {
            // Five attempts, ending on the first non-empty decrypted reply.
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";
            // Returned empty when every attempt fails, so failure and a shop with no error rows
            // give the same result.
            List<ErrorEntity> results = new List<ErrorEntity>();

            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                //ショップIDだけで検索できるよ。
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";

                // The filter holds only shop_id, e.g. [{"json":{"shop_id":"42"}}], so every sub
                // content's error rows for that shop are requested.
                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The path picks table t_error in select mode. The filter is encrypted and
                        // the reply decrypted, as in the other selects.
                        response = wc.UploadString(Url + "table:t_error/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        continue;
                    }
                }

                // An empty reply retries; deserialization errors propagate to the caller.
                if (response != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();

                    List<Dictionary<string, object>> tmpList = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // An empty array is a valid answer and still ends the attempts with success.
                    if (tmpList.Count > 0)
                    {
                        foreach (Dictionary<string, object> tmpRow in tmpList)
                        {
                            string tmpShopId = (string)tmpRow["shop_id"];
                            string tmpSubContentId = (string)tmpRow["sub_content_id"];
                            string tmpTemplateId = (string)tmpRow["template_id"];
                            string tmpErrCode = (string)tmpRow["error_code"];
                            string tmpRegistDate = (string)tmpRow["regist_date"];
                            string tmpUpdateDate = (string)tmpRow["update_date"];

                            StringBuilder SkipOutput = new StringBuilder();

                            ErrorEntity tmpInst = new ErrorEntity();
                            // As in FindErrorTable, a missing shop_id is an error for error rows,
                            // not a default.
                            if (!string.IsNullOrEmpty(tmpShopId))
                            {
                                long tmpLong = 0;
                                if (long.TryParse(tmpShopId, out tmpLong))
                                {
                                    tmpInst.ShopID = tmpLong;
                                }
                                else
                                {
                                    SkipOutput.Append("shop_idエラー[" + tmpShopId + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                SkipOutput.Append("shop_idが空です" + Environment.NewLine);
                            }
                            // A missing sub_content_id also flags the row, so only rows naming
                            // both IDs are returned.
                            if (!string.IsNullOrEmpty(tmpSubContentId))
                            {
                                tmpInst.SubContentID = tmpSubContentId;
                            }
                            else
                            {
                                SkipOutput.Append("sub_content_idが空です" + Environment.NewLine);
                            }
                            // template_id is optional, but when present it must parse as an int.
                            if (!string.IsNullOrEmpty(tmpTemplateId))
                            {
                                int tmpInt = 0;
                                if (int.TryParse(tmpTemplateId, out tmpInt))
                                {
                                    tmpInst.TemplateID = tmpInt;
                                }
                                else
                                {
                                    SkipOutput.Append("template_idエラー[" + tmpTemplateId + "]" + Environment.NewLine);
                                }
                            }
                            tmpInst.ErrorCode = tmpErrCode;
                            if (!string.IsNullOrEmpty(tmpRegistDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpRegistDate, out tmpDateTime))
                                {
                                    tmpInst.RegistDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("regist_dateエラー[" + tmpRegistDate + "]" + Environment.NewLine);
                                }
                            }
                            if (!string.IsNullOrEmpty(tmpUpdateDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpUpdateDate, out tmpDateTime))
                                {
                                    tmpInst.UpdateDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("update_dateエラー[" + tmpUpdateDate + "]" + Environment.NewLine);
                                }
                            }
                            // The trailer lists all four key fields, so the log shows which error
                            // row was dropped.
                            if (!string.IsNullOrEmpty(SkipOutput.ToString()))
                            {
                                SkipOutput.Append(
                                    "ShopID[" + tmpShopId + "]" +
                                    "SubContentID[" + tmpSubContentId + "]" +
                                    "TemplateID[" + tmpTemplateId + "]" +
                                    "ErrorCode[" + tmpErrCode + "]" +
                                    "データをスキップします"
                                    );
                                Log.Output(Log.LogKindError, "データエラー", SkipOutput.ToString(), false);
                            }
                            else
                            {
                                // Clean rows are added in reply order.
                                results.Add(tmpInst);
                            }
                        }
                    }
                    // Any non-empty deserialized reply ends the attempts, even if every row was
                    // skipped.
                    success = true;
                    break;
                }
            }

            // The failure log shows the shop filter and the last reply or exception text.
            if (!success)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }

            return results;
        }

        /// <summary>
        /// 特定ショップIDかつサブコンテンツのエラーを取得
        /// </summary>
        /// <param name="prmShopId"></param>
        /// <returns></returns>
        public static List<ErrorEntity> SelectError(long prmShopId, string prmSubContentId)
        {
            // Same flow as the shop-only SelectError, with the sub content ID added to the filter.
            const int RETRY_LIMIT_DEFAULT = 5;

            bool success = false;
            string response = "";
            string json = "";
            List<ErrorEntity> results = new List<ErrorEntity>();

            for (int i = 0; i < RETRY_LIMIT_DEFAULT; i++)
            {
                // Both keys are sent as strings: shop 42 with sub content "S1" gives
                // [{"json":{"shop_id":"42","sub_content_id":"S1"}}]. prmSubContentId is
                // concatenated exactly as given.
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"sub_content_id\":\"" + prmSubContentId + "\"}}]";

                using (WebClient wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Same t_error select endpoint as the shop-only overload; only the filter
                        // differs.
                        response = wc.UploadString(Url + "table:t_error/mode:select/", "json=" + EncryptJsonString(json));
                        response = DecryptJsonString(response);
                    }
                    catch (Exception ex)
                    {
                        //何らかのエラーの場合
                        response = ex.ToString();
                        continue;
                    }
                }

                // An empty reply retries, as in every select here.
                if (response != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();

                    List<Dictionary<string, object>> tmpList = serializer.Deserialize<List<Dictionary<string, object>>>(response);
                    // The returned rows are parsed as they come; their sub_content_id is not
                    // compared with prmSubContentId.
                    if (tmpList.Count > 0)
                    {
                        foreach (Dictionary<string, object> tmpRow in tmpList)
                        {
                            string tmpShopId = (string)tmpRow["shop_id"];
                            string tmpSubContentId = (string)tmpRow["sub_content_id"];
                            string tmpTemplateId = (string)tmpRow["template_id"];
                            string tmpErrCode = (string)tmpRow["error_code"];
                            string tmpRegistDate = (string)tmpRow["regist_date"];
                            string tmpUpdateDate = (string)tmpRow["update_date"];

                            StringBuilder SkipOutput = new StringBuilder();

                            ErrorEntity tmpInst = new ErrorEntity();
                            // The same required-field rules apply: shop_id and sub_content_id must
                            // both be present and shop_id numeric.
                            if (!string.IsNullOrEmpty(tmpShopId))
                            {
                                long tmpLong = 0;
                                if (long.TryParse(tmpShopId, out tmpLong))
                                {
                                    tmpInst.ShopID = tmpLong;
                                }
                                else
                                {
                                    SkipOutput.Append("shop_idエラー[" + tmpShopId + "]" + Environment.NewLine);
                                }
                            }
                            else
                            {
                                SkipOutput.Append("shop_idが空です" + Environment.NewLine);
                            }
                            if (!string.IsNullOrEmpty(tmpSubContentId))
                            {
                                tmpInst.SubContentID = tmpSubContentId;
                            }
                            else
                            {
                                SkipOutput.Append("sub_content_idが空です" + Environment.NewLine);
                            }
                            if (!string.IsNullOrEmpty(tmpTemplateId))
                            {
                                int tmpInt = 0;
                                if (int.TryParse(tmpTemplateId, out tmpInt))
                                {
                                    tmpInst.TemplateID = tmpInt;
                                }
                                else
                                {
                                    SkipOutput.Append("template_idエラー[" + tmpTemplateId + "]" + Environment.NewLine);
                                }
                            }
                            tmpInst.ErrorCode = tmpErrCode;
                            if (!string.IsNullOrEmpty(tmpRegistDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpRegistDate, out tmpDateTime))
                                {
                                    tmpInst.RegistDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("regist_dateエラー[" + tmpRegistDate + "]" + Environment.NewLine);
                                }
                            }
                            if (!string.IsNullOrEmpty(tmpUpdateDate))
                            {
                                DateTime tmpDateTime = CommonDefine.NullDate;
                                if (DateTime.TryParse(tmpUpdateDate, out tmpDateTime))
                                {
                                    tmpInst.UpdateDate = tmpDateTime;
                                }
                                else
                                {
                                    SkipOutput.Append("update_dateエラー[" + tmpUpdateDate + "]" + Environment.NewLine);
                                }
                            }
                            // A flagged row is logged with its four key fields and dropped.
                            if (!string.IsNullOrEmpty(SkipOutput.ToString()))
                            {
                                SkipOutput.Append(
                                    "ShopID[" + tmpShopId + "]" +
                                    "SubContentID[" + tmpSubContentId + "]" +
                                    "TemplateID[" + tmpTemplateId + "]" +
                                    "ErrorCode[" + tmpErrCode + "]" +
                                    "データをスキップします"
                                    );
                                Log.Output(Log.LogKindError, "データエラー", SkipOutput.ToString(), false);
                            }
                            else
                            {
                                results.Add(tmpInst);
                            }
                        }
                    }
                    // A deserialized reply ends the attempts regardless of how many rows were
                    // kept.
                    success = true;
                    break;
                }
            }

            // The failure log includes both criteria from the filter.
            if (!success)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + Environment.NewLine + json + Environment.NewLine + "Response:" + Environment.NewLine + response, false);
            }

            // Returns the clean rows, or an empty list after five failed attempts.
            return results;
        }
    }
}
