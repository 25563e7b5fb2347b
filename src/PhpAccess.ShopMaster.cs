/*
 * Reads and writes shop master records through an HTTP API for the m_shop table: a paged full
 * read, lookups by shop ID, server ID or belmenia_id, an update and a delete. Every method builds
 * its URL from mDomain and mSubDir, calls GetWebClient again on each try, and makes up to five
 * tries per request, keeping the last response or exception text for an error log written through
 * Log.Output. The lookup, update and delete requests send a JSON filter or entity through
 * EncryptJsonString, and the readers pass data responses through DecryptJsonString before parsing
 * them as an array of string dictionaries. Each row becomes a ShopMasterEntity by HTML-decoding
 * and trimming text columns and parsing numeric and date columns, and a row with any parse error
 * is logged and dropped. Failed network tries are reported through the log and return values
 * rather than exceptions, while malformed JSON, missing keys or null text columns still throw to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Net;
using System.Security.Cryptography;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Runtime.Serialization.Json;


namespace ValriTia
{
    /// <summary>
    /// PHPのWebAPIにアクセスするクラス群
    /// </summary>
    public static partial class PhpAccess
    {
        /// <summary>
        /// Path segment placed between the root and every "/table:m_shop/..." route, so URLs take
        /// the form root + "blapi/table:m_shop/mode:.../". The root must end with a slash for the
        /// two parts to stay separate.
        /// </summary>
        private static string mSubDir = "blapi";          //APIを叩くディレクトリ名

        /// <summary>
        /// Read from UrlRoot once, when the static fields are initialized; all six request methods
        /// in this file build their URLs from this copy rather than reading UrlRoot on each call.
        /// </summary>
        private static string mDomain = UrlRoot;

        /// <summary>
        /// Reads the whole m_shop table page by page, at most 10 pages of 1000 rows, so no more
        /// than 10,000 rows are requested in one call. Rows are appended in the order the pages and
        /// records arrive, and a page whose five tries all throw ends paging early.
        /// </summary>
        public static List<ShopMasterEntity> FindShopMaster()
        {
            // Decides only whether the failure log at the end is written; the list is returned
            // either way.
            bool isSucceed = false;

            // Shared across pages and tries: it holds whichever was set last, the raw or decrypted
            // response or the exception text, and that value is what the failure log shows.
            string json = "";

            // Built up across all pages; each page adds only its rows that pass the field checks.
            List<ShopMasterEntity> retList = new List<ShopMasterEntity>();

            // loop is the page number put in the URL, starting at 1 with a fixed limit of 1000.
            // After page 10 the loop ends even if the server still has rows, so a table larger
            // than 10,000 rows is returned cut short without any log entry.
            for (int loop = 1; loop <= 10; loop++)
            {
                //リトライ5回
                int i = 0;
                // i is declared outside the for so that it can be tested after the loop: a break
                // leaves it below 5, while five caught exceptions leave it at exactly 5.
                for (; i < 5; i++)
                {
                    // The using block disposes each client when its try ends, so no client is
                    // reused from one try or page to the next.
                    using (WebClient client = GetWebClient())
                    {
                        try
                        {
                            // The find request sends only the bare form field "json=" with no
                            // encrypted body; table, mode, page size and page number all travel in
                            // the URL path. For page 3 the path ends in
                            // "/table:m_shop/mode:find/limit:1000/page:3/".
                            json = client.UploadString(mDomain + mSubDir + "/table:m_shop/mode:find/limit:" + 1000.ToString() + "/page:" + loop.ToString() + "/", "json=");
                            // The page-over code is compared before decryption, so it must arrive
                            // as plain text while row data arrives encrypted. Breaking here leaves
                            // json equal to the code, which the check further down turns into a
                            // normal end of paging.
                            if (json == CommonDefine.AccessReturnCode_PageOver)
                            {
                                break;
                            }
                            // Only data pages are decrypted; if DecryptJsonString throws, the
                            // catch below records the exception and the same page is requested
                            // again.
                            json = DecryptJsonString(json);

                            // Leaving the retry loop here keeps i below 5, which marks the page as
                            // fetched.
                            break;
                        }
                        catch (Exception ex)
                        {
                            // The exception text is kept in json so it can be written to the
                            // failure log if all five tries for a page fail.
                            json = ex.ToString();
                            // continue starts the next of the five tries for the same page number;
                            // a failing page is never skipped in favour of the next one.
                            continue;
                        }
                        finally
                        {
                            if (client != null)
                                client.Dispose();
                        }
                    }
                }

                // All five tries failed: paging stops and the rows read so far are returned.
                if (i == 5)
                {
                    isSucceed = false;
                    break;
                }

                //取得成功
                if (json != "")
                {
                    if (json == CommonDefine.AccessReturnCode_PageOver)
                    {//データ無し
                        // Page-over ends paging as a success, even when it comes back for page 1
                        // and the list is empty, so an empty table writes no failure log.
                        isSucceed = true;
                        break;
                    }

                    // Rows arrive as a JSON array of objects, each read into a string-keyed
                    // dictionary. Text that is not such an array makes Deserialize throw, and
                    // nothing in this method catches it, so the exception reaches the caller and
                    // the rows gathered so far are not returned.
                    JavaScriptSerializer ser = new JavaScriptSerializer();
                    List<Dictionary<string, object>> deserializedList = ser.Deserialize<List<Dictionary<string, object>>>(json);
                    // isSucceed becomes true once any page parses, even a page with no rows, or
                    // answers "1011". The failure log below is written only when no page was read
                    // at all or a page failed all five tries.
                    isSucceed = true;

                    //取得レコードがあったらDictionaryからデータを取り出す    
                    if (deserializedList.Count > 0)
                    {
                        // Each row is converted on its own; a bad row is logged and skipped
                        // without affecting the other rows on the page.
                        foreach (Dictionary<string, object> obj in deserializedList)
                        {
                            // Every key read with the indexer must be present, or a
                            // KeyNotFoundException is thrown; each value must be a JSON string or
                            // null, because a number or boolean fails the (string) cast. Numeric
                            // and date columns such as shop_id and regist_date therefore have to
                            // arrive as strings.
                            string shopIdStr = (string)obj["shop_id"];
                            string bIdStr = (string)obj["belmenia_id"];
                            string groupId = (string)obj["group_id"];
                            string shopNameStr = (string)obj["shop_name"];
                            string shopNameStr2 = (string)obj["shop_name_2"];
                            string loginIdStr = (string)obj["login_id"];
                            string passStr = (string)obj["login_password"];
                            string gLoginidTabelog = (string)obj["login_id_tabelog"];
                            string gPasswordTabelog = (string)obj["login_password_tabelog"];
                            string gLoginidHotpepper = (string)obj["login_id_hotpepper"];
                            string gPasswordHotpepper = (string)obj["login_password_hotpepper"];
                            string gLoginIDHitosara = (string)obj["login_id_hitosara"];
                            string gPasswordHitosara = (string)obj["login_password_hitosara"];
                            string loginCheckStr = (string)obj["login_check"];
                            string loginCheckGurunavi = (string)obj["login_check_gurunavi"];
                            string loginCheckTabelog = (string)obj["login_check_tabelog"];
                            string loginCheckHotpepper = (string)obj["login_check_hotpepper"];
                            string loginCheckHitosara = (string)obj["login_check_hitosara"];
                            string sortNum = (string)obj["sort_num"];
                            string serverId = (string)obj["server_id"];
                            string delScheduleDateStr = (string)obj["del_schedule_date"];
                            string alwaysTimerank = (string)obj["always_timerank"];

                            // keep_tabelog_password is the only key checked with ContainsKey: when
                            // it is absent the entity gets null here, whereas the single-shop
                            // lookup by ID uses an empty string instead.
                            string keepTabelogPassword = null;

                            if (obj.ContainsKey("keep_tabelog_password"))
                            {
                                keepTabelogPassword = (string)obj["keep_tabelog_password"];
                            }


                            string registDateStr = (string)obj["regist_date"];
                            string updateDateStr = (string)obj["update_date"];

                            // Collects one line per field that fails to parse; a non-empty builder
                            // at the end drops the whole row.
                            StringBuilder parseError = new StringBuilder();
                            ShopMasterEntity chgEntity = new ShopMasterEntity();

                            // shop_id is mandatory: null, empty or non-numeric text each add an
                            // error line, so a row without a usable ID is never added to the list.
                            if (!string.IsNullOrEmpty(shopIdStr))
                            {
                                long shopId = 0;
                                // Example: "123" sets ShopID to 123, while "12a" fails TryParse,
                                // adds "shop_idエラー[12a]" and leaves ShopID at its default.
                                if (long.TryParse(shopIdStr, out shopId))
                                {
                                    chgEntity.ShopID = shopId;
                                }
                                else
                                {
                                    parseError.Append("shop_idエラー[" + shopIdStr + "]\r\n");
                                }
                            }
                            else
                                parseError.Append("shop_idが空です\r\n");

                            // Trim is called on belmenia_id without a null check, so a JSON null
                            // there throws instead of being logged as a parse error.
                            chgEntity.BelmeniaID = bIdStr.Trim();
                            // group_id is stored as received, with no trimming or decoding, and a
                            // JSON null stays null.
                            chgEntity.GroupID = groupId;
                            // Names and login values are HTML-decoded because the server returns
                            // them entity-encoded. For example, "&amp;" becomes "&" before the
                            // value reaches the entity.
                            chgEntity.ShopName = HttpUtility.HtmlDecode(shopNameStr);
                            chgEntity.ShopName2 = HttpUtility.HtmlDecode(shopNameStr2);
                            // HtmlDecode passes null through as null, so a null shop_name_2 is
                            // replaced by an empty string here; shop_name has no such replacement
                            // and may stay null.
                            if (chgEntity.ShopName2 == null)
                            {//入力がない場合はnullが格納される
                                chgEntity.ShopName2 = "";
                            }
                            // Each login ID and password is HTML-decoded and then trimmed, so
                            // these keys must hold strings: a JSON null reaches Trim and throws.
                            // Surrounding spaces are removed, so " abc " is stored as "abc".
                            chgEntity.LoginID = HttpUtility.HtmlDecode(loginIdStr).Trim();
                            chgEntity.LoginPassword = HttpUtility.HtmlDecode(passStr).Trim();
                            chgEntity.LoginIDTabelog = HttpUtility.HtmlDecode(gLoginidTabelog).Trim();
                            chgEntity.LoginPasswordTabelog = HttpUtility.HtmlDecode(gPasswordTabelog).Trim();
                            chgEntity.LoginIDHotpepper = HttpUtility.HtmlDecode(gLoginidHotpepper).Trim();
                            chgEntity.LoginPasswordHotpepper = HttpUtility.HtmlDecode(gPasswordHotpepper).Trim();
                            chgEntity.LoginIDHitosara = HttpUtility.HtmlDecode(gLoginIDHitosara).Trim();
                            chgEntity.LoginPasswordHitosara = HttpUtility.HtmlDecode(gPasswordHitosara).Trim();

                            // The five login check flags are copied as raw text; no range or
                            // format is checked and a null stays null.
                            chgEntity.LoginCheck = loginCheckStr;
                            chgEntity.LoginCheckGurunavi = loginCheckGurunavi;
                            chgEntity.LoginCheckTabelog = loginCheckTabelog;
                            chgEntity.LoginCheckHotPepper = loginCheckHotpepper;
                            chgEntity.LoginCheckHitosara = loginCheckHitosara;
                            // sort_num and server_id are optional: null or empty leaves the
                            // property at the entity's default, but text that does not parse as
                            // int, such as "1.5" or "3000000000" (above 2147483647), adds an error
                            // line and drops the row.
                            if (!string.IsNullOrEmpty(sortNum))
                            {
                                int sortn = 0;
                                if (int.TryParse(sortNum, out sortn))
                                {
                                    chgEntity.SortNum = sortn;
                                }
                                else
                                {
                                    parseError.Append("sort_numエラー[" + sortNum + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(serverId))
                            {
                                int sv = 0;
                                if (int.TryParse(serverId, out sv))
                                {
                                    chgEntity.ServerID = sv;
                                }
                                else
                                {
                                    parseError.Append("server_idエラー[" + serverId + "]\r\n");
                                }
                            }
                            // The all-zero date text is treated like an empty value and both give
                            // CommonDefine.NullDate; any other text must be readable by
                            // DateTime.TryParse under the current culture, or the row is dropped.
                            if (!string.IsNullOrEmpty(delScheduleDateStr) && delScheduleDateStr != "0000-00-00 00:00:00")
                            {
                                DateTime delDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(delScheduleDateStr, out delDt))
                                    chgEntity.DelScheduleDate = delDt;
                                else
                                    parseError.Append("del_schedule_dateエラー[" + delScheduleDateStr + "]\r\n");
                            }
                            else
                                chgEntity.DelScheduleDate = CommonDefine.NullDate;

                            // always_timerank is kept as raw text with no parsing.
                            chgEntity.AlwaysTimerank = alwaysTimerank;

                            // Null here when the key was missing, as set above; a present key with
                            // a JSON null value also gives null.
                            chgEntity.KeepTabelogPassword = keepTabelogPassword;

                            //登録日
                            if (!string.IsNullOrEmpty(registDateStr))
                            {
                                // Unlike del_schedule_date, an empty regist_date or update_date
                                // leaves the property at the entity's default instead of NullDate,
                                // and the all-zero date text is not special-cased, so it goes to
                                // TryParse, fails because year 0 is out of range for DateTime, and
                                // drops the row.
                                DateTime regDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDateStr, out regDt))
                                    chgEntity.RegistDate = regDt;
                                else
                                    parseError.Append("regist_dateエラー[" + registDateStr + "]\r\n");
                            }
                            //更新日
                            if (!string.IsNullOrEmpty(updateDateStr))
                            {
                                DateTime upDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDateStr, out upDt))
                                    chgEntity.UpdateDate = upDt;
                                else
                                    parseError.Append("update_dateエラー[" + updateDateStr + "]\r\n");
                            }

                            // Any collected error drops the row: a last line naming the raw
                            // shop_id is appended, the whole message is logged with a data-error
                            // title, and the row never reaches retList.
                            if (!string.IsNullOrEmpty(parseError.ToString()))
                            {
                                parseError.Append("ShopID[" + shopIdStr + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", parseError.ToString(), false);
                            }
                            else
                                retList.Add(chgEntity);
                        }
                    }
                }
            }

            // When no page was read or a page failed all five tries, json holds the last response
            // or exception text, and that text is logged for diagnosis.
            if (!isSucceed)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", json, false);
            }

            // The returned list is never null; after a failure it holds the rows from the pages
            // read before it, possibly none.
            return retList;
        }

        /// <summary>
        /// Looks up one shop by ID with up to five tries and returns the first row that passes the
        /// field checks. When no row matches, every row fails the checks, or all tries fail, a new
        /// ShopMasterEntity with its default values comes back instead of null, so callers have to
        /// inspect its fields, such as ShopID, to tell a miss from a hit.
        /// </summary>
        public static ShopMasterEntity SelectShopMaster(long prmShopId)
        {
            // Becomes true once a non-empty response has been parsed, whether or not it held a
            // usable row.
            bool isSucceed = false;

            string json = "";
            // Kept outside the loop so that the failure log can show the request text that was
            // sent.
            string postString = "";

            // Default result for a miss; it is replaced only by a row with no parse errors.
            ShopMasterEntity retEntity = new ShopMasterEntity();

            //リトライ5回
            for (int i = 0; i < 5; i++)
            {
                // Builds the request as a one-element JSON array whose "json" object holds the
                // filter, with the ID as a quoted string: 42 becomes [{"json":{"shop_id":"42"}}].
                postString = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";
                using (WebClient client = GetWebClient())
                {
                    // The body is a single form field, json=, whose value is the encrypted
                    // request, so the form content type is set on the client of every try.
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The request passes through EncryptJsonString on the way out and the
                        // response through DecryptJsonString on the way back; an exception from
                        // the upload or from either helper is caught below and counts as a failed
                        // try.
                        json = client.UploadString(mDomain + mSubDir + "/table:m_shop/mode:select/", "json=" + EncryptJsonString(postString));
                        json = DecryptJsonString(json);
                    }
                    catch (Exception ex)
                    {
                        json = ex.ToString();
                        // continue skips the parse step and keeps the exception text in json for
                        // the failure log, in case this was the last try.
                        continue;
                    }
                    finally
                    {
                        if (client != null)
                            client.Dispose();
                    }
                }

                //取得成功
                if (json != "")
                {
                    // An empty decrypted body does not end the retry loop: the check above fails,
                    // isSucceed stays false and the request is sent again, so five empty answers
                    // count as a failure.
                    JavaScriptSerializer ser = new JavaScriptSerializer();
                    // Only the upload and decryption are inside the try, so text that is not a
                    // JSON array of objects makes Deserialize throw out of this method rather than
                    // being retried.
                    List<Dictionary<string, object>> deserializedList = ser.Deserialize<List<Dictionary<string, object>>>(json);

                    //取得レコードがあったらDictionaryからデータを取り出す    
                    if (deserializedList.Count > 0)
                    {
                        // Rows are checked in order and the loop stops at the first one without
                        // parse errors; an earlier broken row is logged and the next row is tried.
                        foreach (Dictionary<string, object> obj in deserializedList)
                        {
                            string shopIdStr = (string)obj["shop_id"];
                            string bIdStr = (string)obj["belmenia_id"];
                            string groupId = (string)obj["group_id"];
                            string shopNameStr = (string)obj["shop_name"];
                            string shopNameStr2 = (string)obj["shop_name_2"];
                            string loginIdStr = (string)obj["login_id"];
                            string passStr = (string)obj["login_password"];
                            string gLoginidTabelog = (string)obj["login_id_tabelog"];
                            string gPasswordTabelog = (string)obj["login_password_tabelog"];
                            string gLoginidHotpepper = (string)obj["login_id_hotpepper"];
                            string gPasswordHotpepper = (string)obj["login_password_hotpepper"];
                            string gLoginIDHitosara = (string)obj["login_id_hitosara"];
                            string gPasswordHitosara = (string)obj["login_password_hitosara"        ];
                            string loginCheckStr = (string)obj["login_check"];
                            string loginCheckGurunavi = (string)obj["login_check_gurunavi"];
                            string loginCheckTabelog = (string)obj["login_check_tabelog"];
                            string loginCheckHotpepper = (string)obj["login_check_hotpepper"];
                            string loginCheckHitosara = (string)obj["login_check_hitosara"];
                            string sortNum = (string)obj["sort_num"];
                            string serverId = (string)obj["server_id"];
                            string delScheduleDateStr = (string)obj["del_schedule_date"];
                            string alwaysTimerank = (string)obj["always_timerank"];

                            // Unlike the other readers in this file, an absent
                            // keep_tabelog_password gives an empty string here, not null.
                            string keepTabelogPassword = "";

                            if (obj.ContainsKey("keep_tabelog_password"))
                            {
                                keepTabelogPassword = (string)obj["keep_tabelog_password"];
                            }

                            string registDateStr = (string)obj["regist_date"];
                            string updateDateStr = (string)obj["update_date"];

                            StringBuilder parseError = new StringBuilder();
                            ShopMasterEntity chgEntity = new ShopMasterEntity();

                            // shop_id must be present and numeric, as in FindShopMaster; a row
                            // that fails is logged and the next row is tried.
                            if (!string.IsNullOrEmpty(shopIdStr))
                            {
                                long shopId = 0;
                                if (long.TryParse(shopIdStr, out shopId))
                                {
                                    chgEntity.ShopID = shopId;
                                }
                                else
                                {
                                    parseError.Append("shop_idエラー[" + shopIdStr + "]\r\n");
                                }
                            }
                            else
                                parseError.Append("shop_idが空です\r\n");

                            // belmenia_id and every login field are trimmed, so each must be a
                            // non-null string; a JSON null in any of them throws out of the
                            // method.
                            chgEntity.BelmeniaID = bIdStr.Trim();
                            chgEntity.GroupID = groupId;
                            chgEntity.ShopName = HttpUtility.HtmlDecode(shopNameStr);
                            chgEntity.ShopName2 = HttpUtility.HtmlDecode(shopNameStr2);
                            // A null shop_name_2 becomes an empty string, since HtmlDecode returns
                            // null for null input.
                            if (chgEntity.ShopName2 == null)
                            {//入力がない場合はnullが格納される
                                chgEntity.ShopName2 = "";
                            }
                            chgEntity.LoginID = HttpUtility.HtmlDecode(loginIdStr).Trim();
                            chgEntity.LoginIDTabelog = HttpUtility.HtmlDecode(gLoginidTabelog).Trim();
                            chgEntity.LoginPasswordTabelog = HttpUtility.HtmlDecode(gPasswordTabelog).Trim();
                            chgEntity.LoginPassword = HttpUtility.HtmlDecode(passStr).Trim().Trim();

                            chgEntity.LoginIDHotpepper = HttpUtility.HtmlDecode(gLoginidHotpepper).Trim();
                            chgEntity.LoginPasswordHotpepper = HttpUtility.HtmlDecode(gPasswordHotpepper).Trim();

                            chgEntity.LoginIDHitosara = HttpUtility.HtmlDecode(gLoginIDHitosara).Trim();
                            chgEntity.LoginPasswordHitosara = HttpUtility.HtmlDecode(gPasswordHitosara).Trim();

                            chgEntity.LoginCheck = loginCheckStr;
                            chgEntity.LoginCheckGurunavi = loginCheckGurunavi;
                            chgEntity.LoginCheckTabelog = loginCheckTabelog;
                            chgEntity.LoginCheckHotPepper = loginCheckHotpepper;
                            chgEntity.LoginCheckHitosara = loginCheckHitosara;
                            // Same optional-int rule as FindShopMaster: empty leaves the default,
                            // unparsable text drops the row.
                            if (!string.IsNullOrEmpty(sortNum))
                            {
                                int sortn = 0;
                                if (int.TryParse(sortNum, out sortn))
                                {
                                    chgEntity.SortNum = sortn;
                                }
                                else
                                {
                                    parseError.Append("sort_numエラー[" + sortNum + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(serverId))
                            {
                                int sv = 0;
                                if (int.TryParse(serverId, out sv))
                                {
                                    chgEntity.ServerID = sv;
                                }
                                else
                                {
                                    parseError.Append("server_idエラー[" + serverId + "]\r\n");
                                }
                            }
                            // The all-zero date text and an empty value both map to
                            // CommonDefine.NullDate; other text must parse or the row is dropped.
                            if (!string.IsNullOrEmpty(delScheduleDateStr) && delScheduleDateStr != "0000-00-00 00:00:00")
                            {
                                DateTime delDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(delScheduleDateStr, out delDt))
                                    chgEntity.DelScheduleDate = delDt;
                                else
                                    parseError.Append("del_schedule_dateエラー[" + delScheduleDateStr + "]\r\n");
                            }
                            else
                                chgEntity.DelScheduleDate = CommonDefine.NullDate;

                            chgEntity.AlwaysTimerank = alwaysTimerank;

                            // Empty string when the key is missing, as set above; a JSON null
                            // value still gives null.
                            chgEntity.KeepTabelogPassword = keepTabelogPassword;

                            //登録日
                            if (!string.IsNullOrEmpty(registDateStr))
                            {
                                // An empty regist_date or update_date leaves the entity's default,
                                // while any non-empty text that fails to parse drops the row.
                                DateTime regDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDateStr, out regDt))
                                    chgEntity.RegistDate = regDt;
                                else
                                    parseError.Append("regist_dateエラー[" + registDateStr + "]\r\n");
                            }
                            //更新日
                            if (!string.IsNullOrEmpty(updateDateStr))
                            {
                                DateTime upDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDateStr, out upDt))
                                    chgEntity.UpdateDate = upDt;
                                else
                                    parseError.Append("update_dateエラー[" + updateDateStr + "]\r\n");
                            }

                            if (!string.IsNullOrEmpty(parseError.ToString()))
                            {
                                // The log names the raw shop_id, which may be empty or non-numeric
                                // when that field caused the error.
                                parseError.Append("ShopID[" + shopIdStr + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", parseError.ToString(), false);
                            }
                            else
                            {
                                // On a clean row retEntity is replaced and the row loop ends;
                                // later rows in the same response are not read even if they would
                                // also pass.
                                retEntity = chgEntity;
                                break;
                            }
                        }
                    }
                    // Reached with any parsed response, so an ID that matches no row still counts
                    // as a success and writes no failure log; the caller just gets the default
                    // entity.
                    isSucceed = true;
                    break;
                }
            }

            if (!isSucceed)
            {
                // The log shows the plain request JSON and the last response or exception text,
                // which is how a network error can be told apart from an unusable answer.
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + postString + "\r\n" + "Response:\r\n" + json, false);
            }

            return retEntity;
        }

        /// <summary>
        /// Returns every shop row whose server_id matches, with up to five tries. Rows with parse
        /// errors are logged and left out, and a failure after five tries also gives an empty list,
        /// so an empty result alone does not show whether the request failed.
        /// </summary>
        public static List<ShopMasterEntity> SelectShopMaster(int prmServerId)
        {
            bool isSucceed = false;

            string json = "";
            string postString = "";

            // Never null when returned; filled only from the one response that is parsed.
            List<ShopMasterEntity> retList = new List<ShopMasterEntity>();

            //リトライ5回
            for (int i = 0; i < 5; i++)
            {
                // The server ID is sent as a quoted string on the same mode:select route as the
                // shop ID lookup, only the key differs: 3 gives [{"json":{"server_id":"3"}}].
                postString = "[{\"json\":{\"server_id\":\"" + prmServerId.ToString() + "\"}}]";
                using (WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Encrypted request out, decrypted response back; an exception from the
                        // upload or either helper is caught and counts as a failed try.
                        json = client.UploadString(mDomain + mSubDir + "/table:m_shop/mode:select/", "json=" + EncryptJsonString(postString));
                        json = DecryptJsonString(json);
                    }
                    catch (Exception ex)
                    {
                        // The exception text stays in json so the failure log after the loop can
                        // show it.
                        json = ex.ToString();
                        continue;
                    }
                    finally
                    {
                        if (client != null)
                            client.Dispose();
                    }
                }

                //取得成功
                if (json != "")
                {
                    // As in the single-shop lookup, an empty decrypted body skips this block and
                    // the request is sent again on the next try.
                    JavaScriptSerializer ser = new JavaScriptSerializer();
                    // Deserialize sits outside the try, so a body that is not a JSON array of
                    // objects throws to the caller rather than being retried.
                    List<Dictionary<string, object>> deserializedList = ser.Deserialize<List<Dictionary<string, object>>>(json);

                    //取得レコードがあったらDictionaryからデータを取り出す    
                    if (deserializedList.Count > 0)
                    {
                        // Unlike the lookup by shop ID, every clean row is added and none of them
                        // stops the loop.
                        foreach (Dictionary<string, object> obj in deserializedList)
                        {
                            string shopIdStr = (string)obj["shop_id"];
                            string bIdStr = (string)obj["belmenia_id"];
                            string groupId = (string)obj["group_id"];
                            string shopNameStr = (string)obj["shop_name"];
                            string shopNameStr2 = (string)obj["shop_name_2"];
                            string loginIdStr = (string)obj["login_id"];
                            string passStr = (string)obj["login_password"];
                            string gLoginidTabelog = (string)obj["login_id_tabelog"];
                            string gPasswordTabelog = (string)obj["login_password_tabelog"];
                            string gLoginidHotpepper = (string)obj["login_id_hotpepper"];
                            string gPasswordHotpepper = (string)obj["login_password_hotpepper"];
                            string gLoginIDHitosara = (string)obj["login_id_hitosara"];
                            string gPasswordHitosara = (string)obj["login_password_hitosara"];
                            string loginCheckStr = (string)obj["login_check"];
                            string loginCheckGurunavi = (string)obj["login_check_gurunavi"];
                            string loginCheckTabelog = (string)obj["login_check_tabelog"];
                            string loginCheckHotpepper = (string)obj["login_check_hotpepper"];
                            string loginCheckHitosara = (string)obj["login_check_hitosara"];
                            string sortNum = (string)obj["sort_num"];
                            string serverId = (string)obj["server_id"];
                            string delScheduleDateStr = (string)obj["del_schedule_date"];
                            string alwaysTimerank = (string)obj["always_timerank"];

                            // keep_tabelog_password stays null when the key is absent, as in
                            // FindShopMaster.
                            string keepTabelogPassword = null;

                            if (obj.ContainsKey("keep_tabelog_password"))
                            {
                                keepTabelogPassword = (string)obj["keep_tabelog_password"];
                            }

                            string registDateStr = (string)obj["regist_date"];
                            string updateDateStr = (string)obj["update_date"];

                            StringBuilder parseError = new StringBuilder();
                            ShopMasterEntity chgEntity = new ShopMasterEntity();

                            // A row without a numeric shop_id is logged and skipped; the other
                            // rows are still read.
                            if (!string.IsNullOrEmpty(shopIdStr))
                            {
                                long shopId = 0;
                                if (long.TryParse(shopIdStr, out shopId))
                                {
                                    chgEntity.ShopID = shopId;
                                }
                                else
                                {
                                    parseError.Append("shop_idエラー[" + shopIdStr + "]\r\n");
                                }
                            }
                            else
                                parseError.Append("shop_idが空です\r\n");

                            // belmenia_id and the eight login fields below are trimmed, so a JSON
                            // null in any of them throws out of the method.
                            chgEntity.BelmeniaID = bIdStr.Trim();
                            chgEntity.GroupID = groupId;
                            chgEntity.ShopName = HttpUtility.HtmlDecode(shopNameStr);
                            chgEntity.ShopName2 = HttpUtility.HtmlDecode(shopNameStr2);
                            if (chgEntity.ShopName2 == null)
                            {//入力がない場合はnullが格納される
                                chgEntity.ShopName2 = "";
                            }
                            // Login IDs and passwords are HTML-decoded and trimmed, so " abc " is
                            // stored as "abc".
                            chgEntity.LoginID = HttpUtility.HtmlDecode(loginIdStr).Trim();
                            chgEntity.LoginPassword = HttpUtility.HtmlDecode(passStr).Trim();
                            chgEntity.LoginIDTabelog = HttpUtility.HtmlDecode(gLoginidTabelog).Trim();
                            chgEntity.LoginPasswordTabelog = HttpUtility.HtmlDecode(gPasswordTabelog).Trim();
                            chgEntity.LoginIDHotpepper = HttpUtility.HtmlDecode(gLoginidHotpepper).Trim();
                            chgEntity.LoginPasswordHotpepper = HttpUtility.HtmlDecode(gPasswordHotpepper).Trim();
                            chgEntity.LoginIDHitosara = HttpUtility.HtmlDecode(gLoginIDHitosara).Trim();
                            chgEntity.LoginPasswordHitosara = HttpUtility.HtmlDecode(gPasswordHitosara).Trim();
                            chgEntity.LoginCheck = loginCheckStr;
                            chgEntity.LoginCheckGurunavi = loginCheckGurunavi;
                            chgEntity.LoginCheckTabelog = loginCheckTabelog;
                            chgEntity.LoginCheckHotPepper = loginCheckHotpepper;
                            chgEntity.LoginCheckHitosara = loginCheckHitosara;
                            // Optional ints: empty leaves the default, unparsable text such as
                            // "x1" drops the row.
                            if (!string.IsNullOrEmpty(sortNum))
                            {
                                int sortn = 0;
                                if (int.TryParse(sortNum, out sortn))
                                {
                                    chgEntity.SortNum = sortn;
                                }
                                else
                                {
                                    parseError.Append("sort_numエラー[" + sortNum + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(serverId))
                            {
                                int sv = 0;
                                if (int.TryParse(serverId, out sv))
                                {
                                    chgEntity.ServerID = sv;
                                }
                                else
                                {
                                    parseError.Append("server_idエラー[" + serverId + "]\r\n");
                                }
                            }
                            // An empty value or the all-zero date text gives
                            // CommonDefine.NullDate; other text must parse or the row is dropped.
                            if (!string.IsNullOrEmpty(delScheduleDateStr) && delScheduleDateStr != "0000-00-00 00:00:00")
                            {
                                DateTime delDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(delScheduleDateStr, out delDt))
                                    chgEntity.DelScheduleDate = delDt;
                                else
                                    parseError.Append("del_schedule_dateエラー[" + delScheduleDateStr + "]\r\n");
                            }
                            else
                                chgEntity.DelScheduleDate = CommonDefine.NullDate;

                            // always_timerank and the login check flags are stored as raw text
                            // with no checks.
                            chgEntity.AlwaysTimerank = alwaysTimerank;

                            chgEntity.KeepTabelogPassword = keepTabelogPassword;

                            //登録日
                            if (!string.IsNullOrEmpty(registDateStr))
                            {
                                // An empty regist_date or update_date leaves the entity's default;
                                // non-empty text that fails to parse drops the row.
                                DateTime regDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDateStr, out regDt))
                                    chgEntity.RegistDate = regDt;
                                else
                                    parseError.Append("regist_dateエラー[" + registDateStr + "]\r\n");
                            }
                            //更新日
                            if (!string.IsNullOrEmpty(updateDateStr))
                            {
                                DateTime upDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDateStr, out upDt))
                                    chgEntity.UpdateDate = upDt;
                                else
                                    parseError.Append("update_dateエラー[" + updateDateStr + "]\r\n");
                            }

                            // A row with any parse error is logged with its raw shop_id and
                            // skipped; the remaining rows are still returned.
                            if (!string.IsNullOrEmpty(parseError.ToString()))
                            {
                                parseError.Append("ShopID[" + shopIdStr + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", parseError.ToString(), false);
                            }
                            else
                                retList.Add(chgEntity);
                        }
                    }
                    // Set after a parsed response regardless of row count, so zero matching shops
                    // is a success with no failure log.
                    isSucceed = true;
                    break;
                }
            }

            if (!isSucceed)
            {
                // Written only when every try threw or answered with an empty body; it shows the
                // request JSON and the last response or exception text.
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + postString + "\r\n" + "Response:\r\n" + json, false);
            }

            // Never null; empty both on failure and when no row matched or passed the checks.
            return retList;
        }

        /// <summary>
        /// Fetches all shops with the given belmenia_id, returning an empty list when there are
        /// none. The ID is placed into the JSON text without escaping. A value containing a double
        /// quote or backslash would change the structure of the request.
        /// </summary>
        public static List<ShopMasterEntity> SelectShopMaster(string prmBelmeniaId)
        {
            // Becomes true once a non-empty response has been parsed, whatever rows it held.
            bool isSucceed = false;

            string json = "";
            string postString = "";

            // Never null when returned; filled only from the one response that is parsed.
            List<ShopMasterEntity> retList = new List<ShopMasterEntity>();

            //リトライ5回
            for (int i = 0; i < 5; i++)
            {
                // Unlike the numeric overloads, the ID string is used exactly as given, so a null
                // prmBelmeniaId gives an empty value between the quotes:
                // [{"json":{"belmenia_id":""}}].
                postString = "[{\"json\":{\"belmenia_id\":\"" + prmBelmeniaId + "\"}}]";
                using (WebClient client = GetWebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Same route and encryption as the other lookups; each try ends either
                        // with decrypted text in json or with the exception text followed by
                        // continue.
                        json = client.UploadString(mDomain + mSubDir + "/table:m_shop/mode:select/", "json=" + EncryptJsonString(postString));
                        json = DecryptJsonString(json);
                    }
                    catch (Exception ex)
                    {
                        json = ex.ToString();
                        // Moves to the next try; after five failed tries the exception text is
                        // what the failure log shows.
                        continue;
                    }
                    finally
                    {
                        if (client != null)
                            client.Dispose();
                    }
                }

                //取得成功
                if (json != "")
                {
                    // An empty decrypted body skips this block and leads to another try, as in the
                    // other lookups.
                    JavaScriptSerializer ser = new JavaScriptSerializer();
                    // Deserialize is outside the try, so text that is not a JSON array of objects
                    // throws to the caller.
                    List<Dictionary<string, object>> deserializedList = ser.Deserialize<List<Dictionary<string, object>>>(json);

                    //取得レコードがあったらDictionaryからデータを取り出す    
                    if (deserializedList.Count > 0)
                    {
                        // All clean rows are kept; the stored BelmeniaID is the trimmed column
                        // value, so it can differ from prmBelmeniaId in surrounding spaces.
                        foreach (Dictionary<string, object> obj in deserializedList)
                        {
                            string shopIdStr = (string)obj["shop_id"];
                            string bIdStr = (string)obj["belmenia_id"];
                            string groupId = (string)obj["group_id"];
                            string shopNameStr = (string)obj["shop_name"];
                            string shopNameStr2 = (string)obj["shop_name_2"];
                            string loginIdStr = (string)obj["login_id"];
                            string passStr = (string)obj["login_password"];
                            string gLoginidTabelog = (string)obj["login_id_tabelog"];
                            string gPasswordTabelog = (string)obj["login_password_tabelog"];
                            string gLoginidHotpepper = (string)obj["login_id_hotpepper"];
                            string gPasswordHotpepper = (string)obj["login_password_hotpepper"];
                            string gLoginIDHitosara = (string)obj["login_id_hitosara"];
                            string gPasswordHitosara = (string)obj["login_password_hitosara"];
                            string loginCheckStr = (string)obj["login_check"];
                            string loginCheckGurunavi = (string)obj["login_check_gurunavi"];
                            string loginCheckTabelog = (string)obj["login_check_tabelog"];
                            string loginCheckHotpepper = (string)obj["login_check_hotpepper"];
                            string loginCheckHitosara = (string)obj["login_check_hitosara"];
                            string sortNum = (string)obj["sort_num"];
                            string serverId = (string)obj["server_id"];
                            string delScheduleDateStr = (string)obj["del_schedule_date"];
                            string alwaysTimerank = (string)obj["always_timerank"];

                            string keepTabelogPassword = null;

                            // keep_tabelog_password stays null when the key is absent.
                            if (obj.ContainsKey("keep_tabelog_password"))
                            {
                                keepTabelogPassword = (string)obj["keep_tabelog_password"];
                            }

                            string registDateStr = (string)obj["regist_date"];
                            string updateDateStr = (string)obj["update_date"];

                            StringBuilder parseError = new StringBuilder();
                            ShopMasterEntity chgEntity = new ShopMasterEntity();

                            // A row without a numeric shop_id is logged and skipped; the remaining
                            // rows are still read.
                            if (!string.IsNullOrEmpty(shopIdStr))
                            {
                                long shopId = 0;
                                if (long.TryParse(shopIdStr, out shopId))
                                {
                                    chgEntity.ShopID = shopId;
                                }
                                else
                                {
                                    parseError.Append("shop_idエラー[" + shopIdStr + "]\r\n");
                                }
                            }
                            else
                                parseError.Append("shop_idが空です\r\n");

                            // The trims here and on the login fields below need non-null strings;
                            // a JSON null throws out of the method.
                            chgEntity.BelmeniaID = bIdStr.Trim();
                            chgEntity.GroupID = groupId;
                            chgEntity.ShopName = HttpUtility.HtmlDecode(shopNameStr);
                            chgEntity.ShopName2 = HttpUtility.HtmlDecode(shopNameStr2);
                            if (chgEntity.ShopName2 == null)
                            {//入力がない場合はnullが格納される
                                chgEntity.ShopName2 = "";
                            }
                            chgEntity.LoginID = HttpUtility.HtmlDecode(loginIdStr).Trim();
                            chgEntity.LoginPassword = HttpUtility.HtmlDecode(passStr).Trim();
                            chgEntity.LoginIDTabelog = HttpUtility.HtmlDecode(gLoginidTabelog).Trim();
                            chgEntity.LoginPasswordTabelog = HttpUtility.HtmlDecode(gPasswordTabelog).Trim();
                            chgEntity.LoginIDHotpepper = HttpUtility.HtmlDecode(gLoginidHotpepper).Trim();
                            chgEntity.LoginPasswordHotpepper = HttpUtility.HtmlDecode(gPasswordHotpepper).Trim();
                            chgEntity.LoginIDHitosara = HttpUtility.HtmlDecode(gLoginIDHitosara).Trim();
                            chgEntity.LoginPasswordHitosara = HttpUtility.HtmlDecode(gPasswordHitosara).Trim();
                            chgEntity.LoginCheck = loginCheckStr;
                            chgEntity.LoginCheckGurunavi = loginCheckGurunavi;
                            chgEntity.LoginCheckTabelog = loginCheckTabelog;
                            chgEntity.LoginCheckHotPepper = loginCheckHotpepper;
                            chgEntity.LoginCheckHitosara = loginCheckHitosara;
                            // Optional ints: empty leaves the default, unparsable text drops the
                            // row.
                            if (!string.IsNullOrEmpty(sortNum))
                            {
                                int sortn = 0;
                                if (int.TryParse(sortNum, out sortn))
                                {
                                    chgEntity.SortNum = sortn;
                                }
                                else
                                {
                                    parseError.Append("sort_numエラー[" + sortNum + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(serverId))
                            {
                                int sv = 0;
                                if (int.TryParse(serverId, out sv))
                                {
                                    chgEntity.ServerID = sv;
                                }
                                else
                                {
                                    parseError.Append("server_idエラー[" + serverId + "]\r\n");
                                }
                            }
                            // An empty value or the all-zero date text gives
                            // CommonDefine.NullDate; other text must parse or the row is dropped.
                            if (!string.IsNullOrEmpty(delScheduleDateStr) && delScheduleDateStr != "0000-00-00 00:00:00")
                            {
                                DateTime delDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(delScheduleDateStr, out delDt))
                                    chgEntity.DelScheduleDate = delDt;
                                else
                                    parseError.Append("del_schedule_dateエラー[" + delScheduleDateStr + "]\r\n");
                            }
                            else
                                chgEntity.DelScheduleDate = CommonDefine.NullDate;

                            chgEntity.AlwaysTimerank = alwaysTimerank;

                            chgEntity.KeepTabelogPassword = keepTabelogPassword;

                            //登録日
                            if (!string.IsNullOrEmpty(registDateStr))
                            {
                                // An empty regist_date or update_date leaves the entity's default;
                                // non-empty text that fails to parse drops the row.
                                DateTime regDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDateStr, out regDt))
                                    chgEntity.RegistDate = regDt;
                                else
                                    parseError.Append("regist_dateエラー[" + registDateStr + "]\r\n");
                            }
                            //更新日
                            if (!string.IsNullOrEmpty(updateDateStr))
                            {
                                DateTime upDt = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDateStr, out upDt))
                                    chgEntity.UpdateDate = upDt;
                                else
                                    parseError.Append("update_dateエラー[" + updateDateStr + "]\r\n");
                            }

                            if (!string.IsNullOrEmpty(parseError.ToString()))
                            {
                                parseError.Append("ShopID[" + shopIdStr + "]データをスキップします");
                                // The row is left out of the result but the loop carries on with
                                // the next row.
                                Log.Output(Log.LogKindError, "データエラー", parseError.ToString(), false);
                            }
                            else
                                retList.Add(chgEntity);
                        }
                    }
                    // As in the server ID lookup, a parsed response with zero rows still counts as
                    // a success.
                    isSucceed = true;
                    break;
                }
            }

            if (!isSucceed)
            {
                // Shows the request JSON and the last response or exception text after five failed
                // tries.
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + postString + "\r\n" + "Response:\r\n" + json, false);
            }

            // Never null; empty both on failure and when no row matched or passed the checks.
            return retList;
        }

        /// <summary>
        /// Sends the whole entity to the update route with up to five tries and treats only a raw
        /// "0" response as success. Failed tries do not throw and the method returns nothing, so a
        /// failed update shows up only in the error log.
        /// </summary>
        public static void UpdateShopMaster(ShopMasterEntity prmShop, List<string> prmWhiteList = null)
        {
            // Set only when the server answers exactly "0".
            bool isSucceed = false;

            string json = "";
            // Kept outside the loop so the last request text stays available after the retries.
            string postString = "";

            for (int i = 0; i < 5; i++)
            {
                // The entity is serialized again on every try; prmShop is not changed in this
                // method, so each try sends the same payload.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ShopMasterEntity));
                using (MemoryStream ms = new MemoryStream())
                {
                    // DataContractJsonSerializer writes the serializable members of
                    // ShopMasterEntity, with DateTime values in its "\/Date(...)\/" form, and that
                    // text is what ConvertDateFormat receives next.
                    serializer.WriteObject(ms, prmShop);
                    // The serializer writes UTF-8 to the stream, so decoding the bytes as UTF-8
                    // gives back the JSON text unchanged.
                    postString = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                }
                //ここで日付のフォーマットを変換する
                postString = ConvertDateFormat(postString);

                // The white-list text is appended straight after the entity object inside the
                // outer braces, so it must be empty or begin with a comma for the request to stay
                // valid JSON.
                string whiteListJson = GetWhiteListJsonText(prmWhiteList);

                //UPDATEしないのは、created,regist_date,update_date //大文字小文字区別されない
                postString = "[{\"json\":" + postString + whiteListJson + "}]";


                using (WebClient client = GetWebClient())
                {
                    // The body is a single form field, json=, carrying the encrypted request.
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The request is encrypted like the lookups, but the response is compared
                        // as raw text below and never passed to DecryptJsonString.
                        json = client.UploadString(mDomain + mSubDir + "/table:m_shop/mode:update/", "json=" + EncryptJsonString(postString));
                    }
                    catch (Exception ex)
                    {
                        json = ex.ToString();
                        // continue skips the success check, leaving the exception text in json for
                        // the failure log.
                        continue;
                    }
                    finally
                    {
                        if (client != null)
                            client.Dispose();
                    }
                }

                // Only the exact text "0" counts as success; any other reply, such as an error
                // code or an empty body, leads to another try with the same payload.
                if (json == "0")
                {
                    isSucceed = true;
                    break;
                }
            }

            if (!isSucceed)
            {
                // The log names the shop ID and the last response or exception text, not the
                // request; a null prmShop gives an empty ID instead of throwing here.
                string shopIdText = (prmShop != null) ? prmShop.ShopID.ToString() : "";
                Log.Output(Log.LogKindError, "更新失敗", "ShopID:" + shopIdText + "\r\n" + "Response:\r\n" + json, false);
            }
        }

        /// <summary>
        /// Removes one shop by ID with up to five tries and returns true only when the server
        /// answered "0". false covers both thrown network errors and any other reply, and the
        /// details go to the error log.
        /// </summary>
        public static bool DeleteShopMaster(long prmShopId)
        {
            // The return value: true only after a "0" reply.
            bool isSucceed = false;

            string json = "";
            string postString = "";

            for (int i = 0; i < 5; i++)
            {
                // Same request shape as the lookup by shop ID, so 42 gives
                // [{"json":{"shop_id":"42"}}], but it goes to the mode:delete route.
                postString = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";
                using (WebClient client = GetWebClient())
                {
                    // The body is the single form field json= holding the encrypted request.
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    
                    try
                    {
                        // The response is not decrypted; it is compared as raw text below.
                        json = client.UploadString(mDomain + mSubDir + "/table:m_shop/mode:delete/", "json=" + EncryptJsonString(postString));
                    }
                    catch (Exception ex)
                    {
                        // The exception text stays in json for the failure log, and continue moves
                        // to the next try without checking it.
                        json = ex.ToString();
                        continue;
                    }
                    finally
                    {
                        if (client != null)
                            client.Dispose();
                    }
                }

                // A reply other than "0" is retried like a network error, so a delete the server
                // keeps rejecting is sent five times before false is returned.
                if (json == "0")
                {
                    isSucceed = true;
                    break;
                }
            }

            if (!isSucceed)
            {
                // The log holds the plain request JSON and the last reply or exception text.
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + postString + "\r\n" + "Response:\r\n" + json, false);
            }

            return isSucceed;
        }
    }
}
