/*
 * Reads and writes page-view, prefecture, server, weekday and log records by posting to a
 * table/mode path under Url, and builds the term, content, icon and genre lists in memory. Each
 * write serializes its argument with DataContractJsonSerializer, runs ConvertDateFormat, wraps the
 * result as [{"json":...}] and passes it through EncryptJsonString before posting it as the form
 * field json; a response body of exactly "0" counts as success. Each read posts, passes the body
 * through DecryptJsonString, deserializes a list of dictionaries and keeps only rows whose ID and
 * dates pass the checks. Every network method makes up to five attempts and writes one error entry
 * through Log.Output when none succeeds. Exceptions from the upload call and the encrypt or
 * decrypt helpers are caught, but serialization and deserialization run outside the try blocks.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Data;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Web.Script.Serialization;

namespace ValriTia
{
    /*
     * ＡＰＩクラス
     * 
     */
    public static partial class PhpAccess
    {
        /*
         * 指定された閲覧総数をＤＢに挿入する。
         * 
         * 引数：
         *   prmPageView        挿入先情報
         * 戻り値：
         *   なし
         */
        public static void InsertPageView(PageViewEntity prmPageView)
        {
            // result turns true only when the server answers the exact string "0". Any other body,
            // including the text of a caught exception, leaves it false and uses up one of the
            // five attempts.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                // Serialization is redone on every attempt, so each retry rebuilds the same JSON
                // from prmPageView. The serializer and ConvertDateFormat sit outside the try, so
                // an exception from either reaches the caller instead of being retried.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(PageViewEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmPageView);
                    tmpJson = Encoding.UTF8.GetString(ms.ToArray());
                }
                tmpJson = ConvertDateFormat(tmpJson);
                // The payload is a one-element array whose only object holds the record under
                // "json"; for example, a serialized {"a":1} becomes [{"json":{"a":1}}].
                tmpJson = "[{\"json\":" + tmpJson + "}]";
                using (var wc = GetWebClient())
                {
                    // The body is form-encoded text with the single field json, whose value is
                    // whatever EncryptJsonString returns for the wrapped payload.
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The endpoint is Url followed by table:t_pageview/mode:insert/.
                        // EncryptJsonString is evaluated inside the try, so an exception from it
                        // is handled exactly like a network failure.
                        tmpResponse = wc.UploadString(Url + "table:t_pageview/mode:insert/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        // Keeping the exception text makes the "0" check fail and preserves the
                        // text for the final log entry. The loop then tries again at once, with no
                        // wait between attempts.
                        tmpResponse = ex.ToString();
                    }
                }
                // Only the exact body "0" is success; a body such as " 0" or "0\r\n" counts as a
                // failure and is retried.
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                // Indexes 0 to 4 give five posts at most, after which the loop ends with result
                // still false.
                retryIndex++;
            }

            // When all five attempts fail, the entry holds the last wrapped JSON and the last
            // response or exception text. The method returns nothing, so the caller is not told
            // that the insert did not happen.
            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + tmpJson + "\r\nResponse:\r\n" + tmpResponse, false);
            }

        }

        /*
         * 指定された閲覧総数をＤＢに更新する。
         * 
         * 引数：
         *   prmPageView        更新先情報
         * 戻り値：
         *   なし
         */
        public static void UpdatePageView(PageViewEntity prmPageView)
        {
            // Uses the same five-attempt scheme as InsertPageView, with "0" meaning success, but
            // posts to mode:update of t_pageview.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(PageViewEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmPageView);
                    tmpJson = Encoding.UTF8.GetString(ms.ToArray());
                }
                tmpJson = ConvertDateFormat(tmpJson);
                // The update payload adds a "key" object beside "json" that names the row by
                // shop_id and pv_time, both as quoted strings. They are joined in by plain
                // concatenation of ShopID.ToString() and PvTime, so pv_time here takes PvTime's
                // own string form rather than the ConvertDateFormat output used inside "json".
                tmpJson = "[{\"key\":{\"shop_id\":\"" + prmPageView.ShopID.ToString() + "\",\"pv_time\":\"" + prmPageView.PvTime + "\"},\"json\":" + tmpJson + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Only the mode segment differs from the insert URL; the body is the same
                        // single encrypted form field.
                        tmpResponse = wc.UploadString(Url + "table:t_pageview/mode:update/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        // The exception text becomes the response, so it both fails the "0" check
                        // and is the text logged after the last attempt.
                        tmpResponse = ex.ToString();
                    }
                }
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                retryIndex++;
            }

            // A failed update is only logged; callers cannot tell from the return that the row was
            // not changed.
            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + tmpJson + "\r\nResponse:\r\n" + tmpResponse, false);
            }

        }

        /*
         * 指定されたショップＩＤの閲覧総数をＤＢから全件削除する。
         * 
         * 引数：
         *   prmShopId        ショップＩＤ
         * 戻り値：
         *   削除結果（true:成功 false:失敗）
         */
        public static bool DeletePageView(long prmShopId)
        {
            // This write method reports its outcome to the caller: true once a post returns "0",
            // false after five failed attempts.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                // Only the shop ID is sent, as a quoted string, with no pv_time as in the update
                // key. For example, prmShopId 42 gives [{"json":{"shop_id":"42"}}]. The payload is
                // built without ConvertDateFormat because no entity is serialized.
                tmpJson = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The endpoint is t_pageview with mode:delete; the body uses the same
                        // encrypted json field as the other writes.
                        tmpResponse = wc.UploadString(Url + "table:t_pageview/mode:delete/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                    }
                }
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                retryIndex++;
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + tmpJson + "\r\nResponse:\r\n" + tmpResponse, false);
            }

            // Returns the same outcome that decided whether the failure entry was written.
            return result;
        }

        /*
         * 登録されている都道府県をＤＢから全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   都道府県情報
         */
        public static List<PrefMasterEntity> FindPrefMaster()
        {
            // result records that a non-empty decrypted body arrived and was parsed. It does not
            // depend on how many rows survived the checks.
            bool result = false;
            string tmpResponse = "";
            // The list is created before any request, so callers receive an empty list, not null,
            // when every attempt fails.
            List<PrefMasterEntity> retData = new List<PrefMasterEntity>();

            for (int retryIndex = 0; retryIndex < 5; retryIndex++)
            {
                using (var wc = GetWebClient())
                {
                    try
                    {
                        // The find request sends an empty json field, so no filter is posted. The
                        // body is decrypted right away inside the same try, so an exception from
                        // decryption also counts as a failed attempt.
                        tmpResponse = wc.UploadString(Url + "table:m_prefecture/mode:find/", "json=");
                        tmpResponse = DecryptJsonString(tmpResponse);
                    }
                    catch (Exception ex)
                    {
                        // continue skips parsing for this attempt, and leaving the using block
                        // this way still disposes the client. After the fifth failure, this
                        // exception text is what gets logged.
                        tmpResponse = ex.ToString();
                        continue;
                    }
                }

                // An empty decrypted body neither succeeds nor throws; the loop moves to the next
                // attempt. Five empty bodies end with result false and an empty log message.
                if (tmpResponse != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Each row arrives as a dictionary keyed by column name. Deserialize is
                    // outside the try, so malformed JSON throws to the caller instead of being
                    // retried.
                    List<Dictionary<string, object>> tmpData = serializer.Deserialize<List<Dictionary<string, object>>>(tmpResponse);
                    if (tmpData.Count > 0)
                    {
                        foreach (Dictionary<string, object> resData in tmpData)
                        {
                            // Each cast requires its key to be present. A missing key throws
                            // KeyNotFoundException and a non-string value such as a number throws
                            // InvalidCastException, both outside any try. A JSON null casts to a
                            // null string and is then handled by the empty checks.
                            string prefID = (string)resData["pref_id"];
                            string prefName = (string)resData["pref_name"];
                            string registDate = (string)resData["regist_date"];
                            string updateDate = (string)resData["update_date"];

                            // Problems found in this row are collected here; if any text is
                            // present at the end, the row is dropped.
                            StringBuilder sbError = new StringBuilder();
                            PrefMasterEntity infoData = new PrefMasterEntity();

                            // pref_id is required but kept as text with no format check. pref_name
                            // is copied as it is, even when null or empty.
                            if (!string.IsNullOrEmpty(prefID))
                            {
                                infoData.PrefID = prefID;
                            }
                            else
                            {
                                sbError.Append("pref_idが空です\r\n");
                            }
                            infoData.PrefName = prefName;
                            // An empty date string is not an error, and the property keeps the
                            // value a new PrefMasterEntity starts with. A non-empty string must
                            // parse with DateTime.TryParse under the current culture, or the row
                            // is rejected.
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out tmpDate))
                                {
                                    infoData.RegistDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("regist_dateエラー[" + registDate + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out tmpDate))
                                {
                                    infoData.UpdateDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("update_dateエラー[" + updateDate + "]\r\n");
                                }
                            }

                            // A row with any problem is logged with its pref_id and left out, and
                            // the loop goes on to the next row, so one bad row never empties the
                            // whole result.
                            if (!string.IsNullOrEmpty(sbError.ToString()))
                            {
                                // エラーがあったらスキップ
                                sbError.Append("PrefID[" + prefID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sbError.ToString(), false);
                            }
                            else
                            {
                                retData.Add(infoData);
                            }
                        }

                    }
                    // Reached for any non-empty body, even an empty array or one where every row
                    // was skipped. Those cases return an empty or short list without the final
                    // failure entry.
                    result = true;
                    break;
                }
            }

            // The failure entry is written only when no attempt produced a non-empty body. It
            // holds the last exception text, or an empty string when the last body was empty.
            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "全件取得失敗", tmpResponse, false);
            }

            return retData;

        }

        /*
         * 指定された都道府県情報をＤＢに挿入する。
         * 
         * 引数：
         *   prmPref            挿入先情報
         * 戻り値：
         *   なし
         */
        public static void InsertPrefMaster(PrefMasterEntity prmPref)
        {
            // Follows the same insert flow as InsertPageView against m_prefecture; the serialized
            // PrefMasterEntity, after ConvertDateFormat, is the whole payload.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(PrefMasterEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmPref);
                    tmpJson = Encoding.UTF8.GetString(ms.ToArray());
                }
                // ConvertDateFormat is applied before wrapping, so only the entity's own JSON
                // passes through it.
                tmpJson = ConvertDateFormat(tmpJson);
                tmpJson = "[{\"json\":" + tmpJson + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_prefecture/mode:insert/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                    }
                }
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                retryIndex++;
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + tmpJson + "\r\nResponse:\r\n" + tmpResponse, false);
            }

        }

        /*
         * 指定された都道府県情報をＤＢから削除する。
         * 
         * 引数：
         *   prmPref            都道府県情報
         * 戻り値：
         *   なし
         */
        public static void DeletePrefMaster(PrefMasterEntity prmPref)
        {
            // Deletion sends the whole serialized entity under "json" rather than just pref_id,
            // using the same retry and logging as the inserts.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(PrefMasterEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmPref);
                    tmpJson = Encoding.UTF8.GetString(ms.ToArray());
                }
                tmpJson = ConvertDateFormat(tmpJson);
                // The wrapping is identical to InsertPrefMaster's payload; only the mode segment
                // of the URL tells the two requests apart.
                tmpJson = "[{\"json\":" + tmpJson + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_prefecture/mode:delete/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                    }
                }
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                retryIndex++;
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + tmpJson + "\r\nResponse:\r\n" + tmpResponse, false);
            }
        }

        /*
         * 登録されているサーバーをＤＢから全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   サーバーマスタ情報
         */
        public static List<ServerMasterEntity> FindServerMaster()
        {
            // Follows the same read flow as FindPrefMaster for m_server, except that server_id
            // must parse as an int.
            bool result = false;
            string tmpResponse = "";
            List<ServerMasterEntity> retData = new List<ServerMasterEntity>();

            for (int retryIndex = 0; retryIndex < 5; retryIndex++)
            {
                using (var wc = GetWebClient())
                {
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_server/mode:find/", "json=");
                        tmpResponse = DecryptJsonString(tmpResponse);
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                        continue;
                    }
                }

                if (tmpResponse != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    List<Dictionary<string, object>> tmpData = serializer.Deserialize<List<Dictionary<string, object>>>(tmpResponse);
                    if (tmpData.Count > 0)
                    {
                        foreach (Dictionary<string, object> resData in tmpData)
                        {
                            // All nine columns must be present as keys. The same cast rules as in
                            // FindPrefMaster apply, so an absent or non-string column throws out
                            // of the method.
                            string serverID = (string)resData["server_id"];
                            string ipAddress = (string)resData["ip_address"];
                            string userID = (string)resData["user_id"];
                            string userPassword = (string)resData["user_password"];
                            string controlPanelUrl = (string)resData["control_panel_url"];
                            string serverState = (string)resData["server_state"];
                            string serverNote = (string)resData["server_note"];
                            string registDate = (string)resData["regist_date"];
                            string updateDate = (string)resData["update_date"];

                            StringBuilder sbError = new StringBuilder();
                            ServerMasterEntity infoData = new ServerMasterEntity();

                            // server_id is required and must parse as an int. For example, "12"
                            // gives ServerID 12, while "", "12a" or an out-of-range "3000000000"
                            // marks the row bad.
                            if (!string.IsNullOrEmpty(serverID))
                            {
                                int tmpInt = 0;
                                if (int.TryParse(serverID, out tmpInt))
                                {
                                    infoData.ServerID = tmpInt;
                                }
                                else
                                {
                                    sbError.Append("server_idエラー[" + serverID + "]\r\n");
                                }
                            }
                            else
                            {
                                sbError.Append("server_idが空です\r\n");
                            }

                            // These six text columns, user_password among them, are copied without
                            // checks; only the ID and the two dates can reject a row.
                            infoData.IPAddress = ipAddress;
                            infoData.UserID = userID;
                            infoData.UserPassword = userPassword;
                            infoData.ControlPanelUrl = controlPanelUrl;
                            infoData.ServerState = serverState;
                            infoData.ServerNote = serverNote;

                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out tmpDate))
                                {
                                    infoData.RegistDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("regist_dateエラー[" + registDate + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out tmpDate))
                                {
                                    infoData.UpdateDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("update_dateエラー[" + updateDate + "]\r\n");
                                }
                            }

                            // The error text shows server_id as it was received, so an unparsable
                            // ID still appears in the log.
                            if (!string.IsNullOrEmpty(sbError.ToString()))
                            {
                                // エラーがあったらスキップ
                                sbError.Append("ServerID[" + serverID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sbError.ToString(), false);
                            }
                            else
                            {
                                retData.Add(infoData);
                            }
                        }
                    }
                    // As with the other reads, any non-empty body ends the attempts, even one
                    // whose rows were all skipped.
                    result = true;
                    break;
                }
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "全件取得失敗", tmpResponse, false);
            }

            // The returned list is never null; it is empty when every attempt failed or no row
            // passed.
            return retData;

        }

        /// <summary>
        /// Fetches one server row by ID with up to five attempts and returns the first row that
        /// passes the same checks as FindServerMaster. When no attempt gives a non-empty body, or
        /// every returned row fails the checks, the result is a freshly constructed
        /// ServerMasterEntity rather than null, so a miss cannot be detected by a null test.
        /// </summary>
        public static ServerMasterEntity SelectServerMaster(int prmServerId)
        {
            bool result = false;
            string tmpResponse = "";
            // Starting from a new entity means this method never returns null.
            ServerMasterEntity retData = new ServerMasterEntity();

            string tmpJson = "";

            for (int retryIndex = 0; retryIndex < 5; retryIndex++)
            {
                // The server is named by a quoted string; for example, prmServerId 3 gives
                // [{"json":{"server_id":"3"}}]. The string is rebuilt on each attempt, although it
                // never changes.
                tmpJson = "[{\"json\":{\"server_id\":\"" + prmServerId.ToString() + "\"}}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_server/mode:select/", "json=" + EncryptJsonString(tmpJson));
                        // Here both the request and the response pass through the helpers:
                        // EncryptJsonString on the way out and DecryptJsonString on the way back.
                        tmpResponse = DecryptJsonString(tmpResponse);
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                        // An exception skips the parse and starts the next attempt; the exception
                        // text is kept for the failure entry.
                        continue;
                    }
                }
                if (tmpResponse != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Deserialize and the column casts below run outside the try, so a malformed
                    // body or a missing column throws to the caller.
                    List<Dictionary<string, object>> tmpData = serializer.Deserialize<List<Dictionary<string, object>>>(tmpResponse);
                    if (tmpData.Count > 0)
                    {
                        foreach (Dictionary<string, object> resData in tmpData)
                        {
                            string serverID = (string)resData["server_id"];
                            string ipAddress = (string)resData["ip_address"];
                            string userID = (string)resData["user_id"];
                            string userPassword = (string)resData["user_password"];
                            string controlPanelUrl = (string)resData["control_panel_url"];
                            string serverState = (string)resData["server_state"];
                            string serverNote = (string)resData["server_note"];
                            string registDate = (string)resData["regist_date"];
                            string updateDate = (string)resData["update_date"];

                            StringBuilder sbError = new StringBuilder();
                            ServerMasterEntity infoData = new ServerMasterEntity();

                            // server_id must be non-empty and parse as an int, exactly as in
                            // FindServerMaster.
                            if (!string.IsNullOrEmpty(serverID))
                            {
                                int tmpInt = 0;
                                if (int.TryParse(serverID, out tmpInt))
                                {
                                    infoData.ServerID = tmpInt;
                                }
                                else
                                {
                                    sbError.Append("server_idエラー[" + serverID + "]\r\n");
                                }
                            }
                            else
                            {
                                sbError.Append("server_idが空です\r\n");
                            }

                            infoData.IPAddress = ipAddress;
                            infoData.UserID = userID;
                            infoData.UserPassword = userPassword;
                            infoData.ControlPanelUrl = controlPanelUrl;
                            infoData.ServerState = serverState;
                            infoData.ServerNote = serverNote;

                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out tmpDate))
                                {
                                    infoData.RegistDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("regist_dateエラー[" + registDate + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out tmpDate))
                                {
                                    infoData.UpdateDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("update_dateエラー[" + updateDate + "]\r\n");
                                }
                            }

                            // A rejected row is logged and the search moves on to the next row, so
                            // a valid row later in the array can still be returned.
                            if (!string.IsNullOrEmpty(sbError.ToString()))
                            {
                                // エラーがあったらスキップ
                                sbError.Append("ServerID[" + serverID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sbError.ToString(), false);
                            }
                            else
                            {
                                // The first valid row wins, and break leaves the row loop; any
                                // later rows the server sends are ignored.
                                retData = infoData;
                                break;
                            }
                        }
                    }
                    // Set even when every row failed the checks, so that case returns the empty
                    // entity without the final failure entry.
                    result = true;
                    break;
                }
            }

            // Unlike the find methods, this failure entry also includes the request JSON alongside
            // the last response.
            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + tmpJson + "\r\nResponse:\r\n" + tmpResponse, false);
            }

            return retData;

        }


        /*
         * 指定されたサーバー情報をＤＢに挿入する。
         * 
         * 引数：
         *   prmServer          挿入先情報
         * 戻り値：
         *   なし
         */
        public static void InsertServerMaster(ServerMasterEntity prmServer)
        {
            // Follows the same insert flow as the other writes, posting the serialized
            // ServerMasterEntity to m_server with mode:insert.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                // The whole entity is serialized each attempt, so every property the serializer
                // writes is part of the encrypted payload.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(ServerMasterEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmServer);
                    tmpJson = Encoding.UTF8.GetString(ms.ToArray());
                }
                tmpJson = ConvertDateFormat(tmpJson);
                tmpJson = "[{\"json\":" + tmpJson + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_server/mode:insert/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                    }
                }
                // Only "0" ends the loop; the exception text or any other body leads to another
                // attempt, up to five.
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                retryIndex++;
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                // 送信内容にはパスワードが含まれるため出力しない
                Log.Output(Log.LogKindError, "挿入失敗", "ServerID:\r\n" + prmServer.ServerID.ToString() + "\r\nResponse:\r\n" + tmpResponse, false);
            }
        }

        /*
         * 指定されたサーバー情報をＤＢに更新する。
         * 
         * 引数：
         *   prmServer          更新先情報
         * 戻り値：
         *   なし
         */
        public static void UpdateServerMaster(ServerMasterEntity prmServer)
        {
            // Sends the whole serialized entity to mode:update inside a plain "json" wrapper, with
            // no separate "key" object, unlike UpdatePageView.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(ServerMasterEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    ser.WriteObject(ms, prmServer);
                    tmpJson = Encoding.UTF8.GetString(ms.ToArray());
                }
                tmpJson = ConvertDateFormat(tmpJson);
                // The row to update can only be identified from the entity's own fields, since
                // nothing else is added to the payload.
                tmpJson = "[{\"json\":" + tmpJson + "}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_server/mode:update/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                    }
                }
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                retryIndex++;
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                // 送信内容にはパスワードが含まれるため出力しない
                Log.Output(Log.LogKindError, "更新失敗", "ServerID:\r\n" + prmServer.ServerID.ToString() + "\r\nResponse:\r\n" + tmpResponse, false);
            }

        }

        /*
         * 指定されたサーバー情報をＤＢから削除する。
         * 
         * 引数：
         *   prmServerId        サーバーＩＤ
         * 戻り値：
         *   なし
         */
        public static void DeleteServerMaster(int prmServerId)
        {
            // Sends only server_id, as a quoted string, the way DeletePageView sends shop_id. This
            // method returns nothing, so callers learn of a failure only through the log.
            bool result = false;
            string tmpResponse = "";
            string tmpJson = "";
            int retryIndex = 0;

            while (retryIndex < 5)
            {
                // For example, prmServerId 7 gives [{"json":{"server_id":"7"}}], built again on
                // every attempt.
                tmpJson = "[{\"json\":{\"server_id\":\"" + prmServerId.ToString() + "\"}}]";
                using (var wc = GetWebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_server/mode:delete/", "json=" + EncryptJsonString(tmpJson));
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                    }
                }
                // The same exact "0" check as the other writes decides success.
                if (tmpResponse == "0")
                {
                    result = true;
                    break;
                }
                retryIndex++;
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + tmpJson + "\r\nResponse:\r\n" + tmpResponse, false);
            }

        }

        /*
         * 期間マスタ情報を全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   期間マスタ情報
         */
        public static List<TermMasterEntity> FindTermMaster()
        {
            // Built in memory on each call with no server request. Each call returns a new list,
            // so changes a caller makes do not affect later calls.
            List<TermMasterEntity> retData = new List<TermMasterEntity>();

            // Entry "0", with an empty TermValue, comes first. The other ten entries map IDs "1"
            // to "10" to the value codes shown, which are returned unchanged.
            retData.Add(new TermMasterEntity { TermID = "0", TermName = "未選択", TermValue = "" });
            retData.Add(new TermMasterEntity { TermID = "1", TermName = "指定なし", TermValue = "y3" });
            retData.Add(new TermMasterEntity { TermID = "2", TermName = "6時間後まで", TermValue = "h6" });
            retData.Add(new TermMasterEntity { TermID = "3", TermName = "12時間後まで", TermValue = "h12" });
            retData.Add(new TermMasterEntity { TermID = "4", TermName = "1日後まで", TermValue = "d1" });
            retData.Add(new TermMasterEntity { TermID = "5", TermName = "3日後まで", TermValue = "d3" });
            retData.Add(new TermMasterEntity { TermID = "6", TermName = "5日後まで", TermValue = "d5" });
            retData.Add(new TermMasterEntity { TermID = "7", TermName = "7日後まで", TermValue = "d7" });
            retData.Add(new TermMasterEntity { TermID = "8", TermName = "10日後まで", TermValue = "d10" });
            retData.Add(new TermMasterEntity { TermID = "9", TermName = "30日後まで", TermValue = "d30" });
            // The last entry has ID "10", giving eleven entries in all.
            retData.Add(new TermMasterEntity { TermID = "10", TermName = "月末まで", TermValue = "m0" });

            return retData;

        }

        /*
         * コンテンツマスタ情報を全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   コンテンツマスタ情報
         */
        public static List<ContentMasterEntity> FindContentMaster()
        {
            // Returns two fixed entries, each with UpdatableCount 24, and makes no server call.
            List<ContentMasterEntity> retData = new List<ContentMasterEntity>();

            retData.Add(new ContentMasterEntity { ContentID = "1", ContentName = "特集", UpdatableCount = 24 });
            retData.Add(new ContentMasterEntity { ContentID = "2", ContentName = "最新情報", UpdatableCount = 24 });

            return retData;

        }

        /*
         * アイコンマスタ情報を全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   アイコンマスタ情報
         */
        public static List<IconMasterEntity> FindIconMaster()
        {
            // Seven fixed entries. For IDs "1" to "6", IconValue is one less than the ID (for
            // example, ID "3" has value "2"), while ID "0" has an empty value.
            List<IconMasterEntity> retData = new List<IconMasterEntity>();

            retData.Add(new IconMasterEntity { IconID = "0", IconName = "未選択", IconValue = "" });
            retData.Add(new IconMasterEntity { IconID = "1", IconName = "注目！", IconValue = "0" });
            retData.Add(new IconMasterEntity { IconID = "2", IconName = "お得！", IconValue = "1" });
            retData.Add(new IconMasterEntity { IconID = "3", IconName = "イチオシ", IconValue = "2" });
            retData.Add(new IconMasterEntity { IconID = "4", IconName = "期間限定", IconValue = "3" });
            retData.Add(new IconMasterEntity { IconID = "5", IconName = "駅近！", IconValue = "4" });
            retData.Add(new IconMasterEntity { IconID = "6", IconName = "おすすめコース", IconValue = "5" });

            return retData;

        }

        /*
         * ジャンルマスタ情報を全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   ジャンルマスタ情報
         */
        public static List<GenreMasterEntity> FindGenreMaster()
        {
            // Eight fixed entries. For IDs "1" to "7", GenreValue is the ID times ten (for
            // example, ID "4" gives "40"), while ID "0" has an empty value.
            List<GenreMasterEntity> retData = new List<GenreMasterEntity>();

            retData.Add(new GenreMasterEntity { GenreID = "0", GenreName = "未選択", GenreValue = "" });
            retData.Add(new GenreMasterEntity { GenreID = "1", GenreName = "ニュース", GenreValue = "10" });
            retData.Add(new GenreMasterEntity { GenreID = "2", GenreName = "イベント情報", GenreValue = "20" });
            retData.Add(new GenreMasterEntity { GenreID = "3", GenreName = "空席情報", GenreValue = "30" });
            retData.Add(new GenreMasterEntity { GenreID = "4", GenreName = "割引・クーポン情報", GenreValue = "40" });
            retData.Add(new GenreMasterEntity { GenreID = "5", GenreName = "日替わりランチ", GenreValue = "50" });
            retData.Add(new GenreMasterEntity { GenreID = "6", GenreName = "ランチクーポン", GenreValue = "60" });
            retData.Add(new GenreMasterEntity { GenreID = "7", GenreName = "ニュース(ランチ)", GenreValue = "70" });

            return retData;

        }

        /*
         * 登録されている曜日をＤＢから全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   曜日情報
         */
        public static List<YoubiMasterEntity> FindYoubiMaster()
        {
            // Follows the same read flow as FindPrefMaster for m_youbi: youbi_id is required text
            // with no format check, and the dates are optional.
            bool result = false;
            string tmpResponse = "";
            List<YoubiMasterEntity> retData = new List<YoubiMasterEntity>();

            for (int retryIndex = 0; retryIndex < 5; retryIndex++)
            {
                using (var wc = GetWebClient())
                {
                    try
                    {
                        tmpResponse = wc.UploadString(Url + "table:m_youbi/mode:find/", "json=");
                        tmpResponse = DecryptJsonString(tmpResponse);
                    }
                    catch (Exception ex)
                    {
                        tmpResponse = ex.ToString();
                        continue;
                    }
                }

                if (tmpResponse != "")
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    List<Dictionary<string, object>> tmpData = serializer.Deserialize<List<Dictionary<string, object>>>(tmpResponse);
                    if (tmpData.Count > 0)
                    {
                        foreach (Dictionary<string, object> resData in tmpData)
                        {
                            // The same cast rules apply: a missing key or a non-string value
                            // throws out of the method.
                            string youbiID = (string)resData["youbi_id"];
                            string youbiName = (string)resData["youbi_name"];
                            string registDate = (string)resData["regist_date"];
                            string updateDate = (string)resData["update_date"];

                            StringBuilder sbError = new StringBuilder();
                            YoubiMasterEntity infoData = new YoubiMasterEntity();

                            if (!string.IsNullOrEmpty(youbiID))
                            {
                                infoData.YoubiID = youbiID;
                            }
                            else
                            {
                                sbError.Append("youbi_idが空です\r\n");
                            }
                            infoData.YoubiName = youbiName;
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out tmpDate))
                                {
                                    infoData.RegistDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("regist_dateエラー[" + registDate + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime tmpDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out tmpDate))
                                {
                                    infoData.UpdateDate = tmpDate;
                                }
                                else
                                {
                                    sbError.Append("update_dateエラー[" + updateDate + "]\r\n");
                                }
                            }

                            // A bad row is logged with its youbi_id and skipped, and the rest of
                            // the rows are still read.
                            if (!string.IsNullOrEmpty(sbError.ToString()))
                            {
                                // エラーがあったらスキップ
                                sbError.Append("youbiID[" + youbiID + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", sbError.ToString(), false);
                            }
                            else
                            {
                                retData.Add(infoData);
                            }
                        }

                    }
                    // Any non-empty body ends the attempts, even when it yields no usable rows.
                    result = true;
                    break;
                }
            }

            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "全件取得失敗", tmpResponse, false);
            }

            return retData;

        }


        /*
         * 登録されているログを全件取得する。
         * 
         * 引数：
         *   なし
         * 戻り値：
         *   ログ情報
         */
        public static List<LogTableEntity> FindLogTable()
        {
            // Unlike the other reads, the request is paged, and each page gets its own set of five
            // attempts.
            bool result = false;
            string tmpResponse = "";
            List<LogTableEntity> retData = new List<LogTableEntity>();
            int page;

            // Pages are numbered from 1 and at most 500 are requested. The loop stops earlier on
            // the page-over reply or on a page that fails five times. Every URL carries
            // limit:5000; if that limits each page, 500 pages cover at most 2,500,000 rows.
            for (page = 1; page <= 500; page++)
            {
                // The counter is reset for each page, so a failure on one page does not use up the
                // attempts of the next.
                int retryIndex = 0;

                while (retryIndex < 5)
                {
                    using (var wc = GetWebClient())
                    {
                        try
                        {
                            // The page number goes into the path; for example, page 3 gives
                            // table:t_log/mode:find/limit:5000/page:3/. The json field is empty.
                            tmpResponse = wc.UploadString(Url + "table:t_log/mode:find/limit:5000/page:"+ page.ToString() +"/", "json=");
                            // The check runs before decryption, so only a raw body equal to
                            // AccessReturnCode_PageOver is recognised. tmpResponse keeps that code
                            // for the check after the attempt loop.
                            if (tmpResponse == CommonDefine.AccessReturnCode_PageOver)
                            {
                                break;
                            }
                            else
                            {
                                tmpResponse = DecryptJsonString(tmpResponse);
                                // Both branches break out of the attempt loop without incrementing
                                // retryIndex, so a count below five afterwards means the page was
                                // received.
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only an exception, from the post or from DecryptJsonString, moves on
                            // to the next attempt; five exceptions in a row leave retryIndex at 5.
                            tmpResponse = ex.ToString();
                        }
                    }

                    retryIndex++;
                }
                // After five failed attempts, tmpResponse holds exception text. Paging stops and
                // that text is logged below, with the rows read so far returned.
                if (retryIndex == 5)
                {
                    result = false;
                    break;
                }
                // An empty decrypted body skips this page without changing result, and paging
                // continues with the next page number.
                if (tmpResponse != "")
                {
                    // The page-over reply is the normal end of paging and counts as success.
                    if (tmpResponse == CommonDefine.AccessReturnCode_PageOver)
                    {
                        result = true;
                        break;
                    }
                    else
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        // Deserialize is outside the try, so malformed JSON on any page throws to
                        // the caller, and rows already collected are lost with it.
                        List<Dictionary<string, object>> tmpData = serializer.Deserialize<List<Dictionary<string, object>>>(tmpResponse);
                        // result becomes true once any page deserializes. A later page that
                        // fails all five attempts sets it back to false.
                        result = true;
                        if (tmpData.Count > 0)
                        {
                            foreach (Dictionary<string, object> resData in tmpData)
                            {
                                // All six columns must be present as string or null values;
                                // otherwise the cast throws out of the method.
                                string belmeniaID = (string)resData["belmenia_id"];
                                string shopID = (string)resData["shop_id"];
                                string contentID = (string)resData["content_id"];
                                string logText = (string)resData["log_text"];
                                string registDate = (string)resData["regist_date"];
                                string updateDate = (string)resData["update_date"];

                                StringBuilder sbError = new StringBuilder();
                                LogTableEntity infoData = new LogTableEntity();

                                // belmenia_id is stored without a check. Only shop_id and the dates
                                // can invalidate a row.
                                infoData.BelmeniaID = belmeniaID;
                                // shop_id is optional here. An empty value leaves ShopID at its
                                // default, while a non-empty value must parse as a long; for
                                // example, "x1" rejects the row.
                                if (!string.IsNullOrEmpty(shopID))
                                {
                                    long tmpLong = 0;
                                    if (long.TryParse(shopID, out tmpLong))
                                    {
                                        infoData.ShopID = tmpLong;
                                    }
                                    else
                                    {
                                        sbError.Append("shop_idエラー[" + shopID + "]\r\n");
                                    }
                                }

                                // content_id and log_text are copied without checks.
                                infoData.ContentID = contentID;
                                infoData.LogText = logText;

                                if (!string.IsNullOrEmpty(registDate))
                                {
                                    DateTime tmpDate = CommonDefine.NullDate;
                                    if (DateTime.TryParse(registDate, out tmpDate))
                                    {
                                        infoData.RegistDate = tmpDate;
                                    }
                                    else
                                    {
                                        sbError.Append("regist_dateエラー[" + registDate + "]\r\n");
                                    }
                                }
                                if (!string.IsNullOrEmpty(updateDate))
                                {
                                    DateTime tmpDate = CommonDefine.NullDate;
                                    if (DateTime.TryParse(updateDate, out tmpDate))
                                    {
                                        infoData.UpdateDate = tmpDate;
                                    }
                                    else
                                    {
                                        sbError.Append("update_dateエラー[" + updateDate + "]\r\n");
                                    }
                                }
                                // The skip message includes both shop_id and update_date, so a
                                // rejected row can be told apart in the log even when its shop_id
                                // is empty.
                                if (!string.IsNullOrEmpty(sbError.ToString()))
                                {
                                    // エラーがあったらスキップ
                                    sbError.Append("ShopID[" + shopID + "]update_date[" + updateDate + "]データをスキップします");
                                    Log.Output(Log.LogKindError, "データエラー", sbError.ToString(), false);
                                }
                                else
                                {
                                    retData.Add(infoData);
                                }
                            }
                        }
                    }
                }
            }
            // This log entry is written when no page was ever read or a page failed all five
            // attempts.
            if (result == false)
            {
                // リトライの上限まで達したらログ出力して終了
                Log.Output(Log.LogKindError, "全件取得失敗", tmpResponse, false);
            }

            // Returns the rows from every page read before paging stopped, even when the failure
            // entry was written.
            return retData;

        }

    }

}
