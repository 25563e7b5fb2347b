/*
 * Reads and writes the m_customer and m_used_customer tables through a remote HTTP API, and maps
 * each JSON row onto CustomerMasterEntity or UsedCustomerMasterEntity. Every request uses a fresh
 * WebClient from GetWebClient, which carries a Basic Authorization header, and posts to Url plus a
 * path of table:, mode: and, for finds, limit: and page: segments. Select, update, insert and
 * delete send json= followed by the output of EncryptJsonString. Row-bearing replies go through
 * DecryptJsonString. The two find calls send a bare json= body. Each operation makes up to five
 * attempts, catching exceptions, and writes one summary entry through Log.Output when it gives up;
 * rows whose values fail the empty, integer or date checks are logged and skipped rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;

namespace ValriTia
{
    public static partial class PhpAccess
    {
        /// <summary>
        /// The API's root address; the setting ApiUrlRoot in the program's .config points it
        /// elsewhere (e.g. a test server on 127.0.0.1), otherwise this default is used.
        /// </summary>
        private static string UrlRoot { get { return System.Configuration.ConfigurationManager.AppSettings["ApiUrlRoot"] ?? @"https://cp.service.example/"; } }
        /// <summary>
        /// Plain concatenation with no separator check, so the root must end in a slash: a root
        /// ending in / gives root/blapi/, while one without it runs the host path and blapi
        /// together. Every request path below is appended straight to this value, and UrlRoot is
        /// evaluated on each access.
        /// </summary>
        private static string Url { get { return UrlRoot + "blapi/"; } }

        /// <summary>
        /// A fixed constant that does not come from UrlRoot, so pointing ApiUrlRoot at a test
        /// server leaves image addresses on the default host.
        /// </summary>
        public const string ImgUrlBase = @"https://cp.service.example/";

        // 更新Access用ID/Pass
        private const string BasicAuthId = "<BASIC_AUTH_ID>";
        private const string BasicAuthPass = "<BASIC_AUTH_PASSWORD>";
        /// <summary>
        /// GetWebClient sends this verbatim after the word Basic, so under the HTTP Basic scheme it
        /// must already hold the Base64 encoding of the id and password joined by a colon.
        /// </summary>
        public const string BasicAuthString = "<BASIC_AUTH_BASE64>";

        /// <summary>
        /// Returns a new client on each call with only the Authorization header set. Callers own it
        /// and dispose it in a using block. Each retry attempt below builds its own client, so
        /// headers added per request, such as Content-Type, never pile up across attempts.
        /// </summary>
        private static WebClient GetWebClient()
        {
            WebClient client = new WebClient();
            client.Headers.Add(HttpRequestHeader.Authorization, "Basic " + BasicAuthString);
            return client;
        }
        /// <summary>
        /// Reads m_customer page by page, pages 1 to 10 at 1000 rows each, so at most 10,000 rows
        /// come back and page 11 is never requested. Each page gets up to five attempts. The
        /// returned list keeps every cleanly converted row from all pages read, even when a later
        /// page fails.
        /// </summary>
        public static List<CustomerMasterEntity> FindCustomerMaster()
        {
            // Stays false until a page is parsed or the page-over reply arrives, and drops back to
            // false when a page fails all five attempts.
            bool success = false;
            // Shared across pages and attempts, so at the end it holds the last decrypted JSON,
            // page-over marker or exception text, and that is what the failure log prints.
            string html = "";
            List<CustomerMasterEntity> custList = new List<CustomerMasterEntity>();
            // i is the 1-based page number placed in the path. The loop ends early on the
            // page-over marker or on a page that fails five times.
            for (int i = 1; i <= 10; i++)
            {
                // Declared outside the inner loop so its final value survives it. A break on
                // success leaves j below 5, while five caught exceptions leave it at exactly 5,
                // which the check after the loop reads.
                int j = 0;
                for (; j < 5; j++)
                {
                    // A new client for each attempt, disposed before the next, so a failed
                    // connection's state never carries over to the retry.
                    using (WebClient client = GetWebClient())
                    {
                        // Both the network call and the decryption sit inside this try, so either
                        // failing costs one attempt; the JSON parse further down is outside it.
                        try
                        {
                            // The body is the bare key json= with no encrypted payload, and the
                            // page is chosen only by the path; for example i = 3 posts to Url +
                            // table:m_customer/mode:find/limit:1000/page:3/.
                            html = client.UploadString(Url + "table:m_customer"
                                + "/mode:find"
                                + "/limit:1000"
                                + "/page:" + i.ToString() + "/", "json=");

                            // Compared against the raw reply before decryption, so the server's
                            // page-over marker must arrive unencrypted. The break leaves html
                            // holding the marker, and the check after the retry loop uses it to
                            // stop paging.
                            if (html == CommonDefine.AccessReturnCode_PageOver) break;

                            // Only data replies get here. If DecryptJsonString throws, the catch
                            // turns this into another attempt with html set to the exception text.
                            html = DecryptJsonString(html);
                            // Leaves the retry loop; without it a page that already succeeded
                            // would be fetched again, up to five times.
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Keeps the exception text so that, when this was the fifth attempt,
                            // the final failure log shows the last error.
                            html = ex.ToString();
                            continue;
                        }
                    }
                }

                // All five attempts failed: paging stops, the failure is logged below and the rows
                // read so far are returned.
                if (j == 5)
                {
                    success = false;
                    break;
                }

                // An empty decrypted reply parses nothing and leaves success unchanged, and paging
                // moves on to the next page number.
                if (html != "")
                {
                    // The marker means there are no more pages. It counts as success even when
                    // page 1 is the first to return it, so an empty table is not logged as a
                    // failure.
                    if (html == CommonDefine.AccessReturnCode_PageOver) { success = true; break; }
                    var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    // The reply must be a JSON array of objects. Deserialize throws on malformed
                    // text, and since this is outside the try, that exception leaves the method
                    // with no failure log and without returning the rows already gathered.
                    var list = serializer.Deserialize<List<Dictionary<string, object>>>(html);

                    // Once any page has been parsed this is true, until a page fails all five
                    // attempts. It alone decides whether "全件取得失敗" is logged.
                    success = true;

                    // An empty array adds nothing, and paging continues with the next page.
                    if (list.Count > 0)
                    {
                        foreach (var record in list)
                        {
                            // Each cast needs the key to be present and its value to be a JSON
                            // string or null. A missing key throws KeyNotFoundException and a
                            // numeric or boolean value throws InvalidCastException, and neither is
                            // caught here, so the server must send every column, numbers included,
                            // as strings.
                            var belmenia_id = (string)record["belmenia_id"];
                            var belmenia_password = (string)record["belmenia_password"];
                            var customer_name = (string)record["customer_name"];
                            var shop_num = (string)record["shop_num"];
                            var order_date = (string)record["order_date"];
                            var change_shop_num = (string)record["change_shop_num"];
                            var customer_tantou_name = (string)record["customer_tantou_name"];
                            var customer_address = (string)record["customer_address"];
                            var customer_tel = (string)record["customer_tel"];
                            var customer_mail = (string)record["customer_mail"];
                            var eigyo_tantou_name = (string)record["eigyo_tantou_name"];
                            var dairiten_name = (string)record["dairiten_name"];
                            var dounyu_date = (string)record["dounyu_date"];
                            var kakunin_date = (string)record["kakunin_date"];
                            var otameshi_end_date = (string)record["otameshi_end_date"];
                            var kakin_date = (string)record["kakin_date"];
                            var touketsu_date = (string)record["touketsu_date"];
                            var ochi_date = (string)record["ochi_date"];
                            var delete_date = (string)record["delete_date"];
                            var ochi_tantou_name = (string)record["ochi_tantou_name"];
                            var delete_tantou_name = (string)record["delete_tantou_name"];
                            var pref_id = (string)record["pref_id"];
                            var eigyo_status = (string)record["eigyo_status"];
                            var jyuchu_id = (string)record["jyuchu_id"];
                            var next_end_date = (string)record["next_end_date"];
                            var houjin_name = (string)record["houjin_name"];
                            var renraku_time_start = (string)record["renraku_time_start"];
                            var renraku_time_end = (string)record["renraku_time_end"];
                            var syoukai_code = (string)record["syoukai_code"];
                            var oem_code = (string)record["oem_code"];
                            var csv_code = (string)record["csv_code"];
                            var regist_date = (string)record["regist_date"];
                            var update_date = (string)record["update_date"];

                            // Collects every problem in the row instead of stopping at the first,
                            // so a single log entry lists all the bad fields of that row.
                            StringBuilder convertError = new StringBuilder();
                            CustomerMasterEntity customer = new CustomerMasterEntity();

                            // BelmeniaID is the only column that must be non-empty; a null or
                            // empty id marks the row for skipping.
                            if (!string.IsNullOrEmpty(belmenia_id))
                            {
                                customer.BelmeniaID = belmenia_id;
                            }
                            else
                            {
                                convertError.Append("belmenia_idが空です\r\n");
                            }

                            // Text columns are copied as they arrive, null included, with no
                            // checks.
                            customer.BelmeniaPassword = belmenia_password;
                            customer.CustomerName = customer_name;

                            // A null or empty value leaves ShopNum at the entity's default.
                            // Otherwise the text must be a whole number within int range: 12 sets
                            // 12, while 12a or 99999999999 records a shop_num error and the row is
                            // later skipped.
                            if (!string.IsNullOrEmpty(shop_num))
                            {
                                int value = 0;
                                if (int.TryParse(shop_num, out value))
                                {
                                    customer.ShopNum = value;
                                }
                                else
                                {
                                    convertError.Append("shop_numエラー[" + shop_num + "]\r\n");
                                }
                            }
                            // The all-zero timestamp is treated like an empty value and stored as
                            // CommonDefine.NullDate, so absent dates read as NullDate afterwards.
                            // Any other text goes to DateTime.TryParse under the current culture;
                            // text with a month of 13, for example, adds an order_date error.
                            if (!string.IsNullOrEmpty(order_date)
                                && order_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(order_date, out value))
                                {
                                    customer.OrderDate = value;
                                }
                                else
                                {
                                    convertError.Append("order_dateエラー[" + order_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.OrderDate = CommonDefine.NullDate;
                            }
                            // Same integer rule as shop_num: an empty value leaves ChangeShopNum
                            // unset, and non-numeric text flags the row.
                            if (!string.IsNullOrEmpty(change_shop_num))
                            {
                                int value = 0;
                                if (int.TryParse(change_shop_num, out value))
                                {
                                    customer.ChangeShopNum = value;
                                }
                                else
                                {
                                    convertError.Append("change_shop_numエラー[" + change_shop_num + "]\r\n");
                                }
                            }
                            customer.CustomerTantouName = customer_tantou_name;
                            customer.CustomerAddress = customer_address;
                            customer.CustomerTel = customer_tel;
                            customer.CustomerMail = customer_mail;
                            customer.EigyoTantouName = eigyo_tantou_name;
                            customer.DairitenName = dairiten_name;
                            // dounyu_date and the date columns that follow use the same rule as
                            // order_date: empty or all-zero becomes NullDate, and any other text
                            // must parse or the row is flagged.
                            if (!string.IsNullOrEmpty(dounyu_date)
                                && dounyu_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(dounyu_date, out value))
                                {
                                    customer.DounyuDate = value;
                                }
                                else
                                {
                                    convertError.Append("dounyu_dateエラー[" + dounyu_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.DounyuDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(kakunin_date)
                                && kakunin_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(kakunin_date, out value))
                                {
                                    customer.KakuninDate = value;
                                }
                                else
                                {
                                    convertError.Append("kakunin_dateエラー[" + kakunin_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.KakuninDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(otameshi_end_date)
                                && otameshi_end_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(otameshi_end_date, out value))
                                {
                                    customer.OtameshiEndDate = value;
                                }
                                else
                                {
                                    convertError.Append("otameshi_end_dateエラー[" + otameshi_end_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.OtameshiEndDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(kakin_date)
                                && kakin_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(kakin_date, out value))
                                {
                                    customer.KakinDate = value;
                                }
                                else
                                {
                                    convertError.Append("kakin_dateエラー[" + kakin_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.KakinDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(touketsu_date)
                                && touketsu_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(touketsu_date, out value))
                                {
                                    customer.TouketsuDate = value;
                                }
                                else
                                {
                                    convertError.Append("touketsu_dateエラー[" + touketsu_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.TouketsuDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(ochi_date)
                                && ochi_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(ochi_date, out value))
                                {
                                    customer.OchiDate = value;
                                }
                                else
                                {
                                    convertError.Append("ochi_dateエラー[" + ochi_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.OchiDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(delete_date)
                                && delete_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(delete_date, out value))
                                {
                                    customer.DeleteDate = value;
                                }
                                else
                                {
                                    convertError.Append("delete_dateエラー[" + delete_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.DeleteDate = CommonDefine.NullDate;
                            }
                            customer.OchiTantouName = ochi_tantou_name;
                            customer.DeleteTantouName = delete_tantou_name;
                            customer.PrefId = pref_id;
                            customer.EigyoStatus = eigyo_status;
                            customer.JyuchuId = jyuchu_id;
                            // next_end_date is the last column with the all-zero check.
                            if (!string.IsNullOrEmpty(next_end_date)
                                && next_end_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(next_end_date, out value))
                                {
                                    customer.NextEndDate = value;
                                }
                                else
                                {
                                    convertError.Append("next_end_dateエラー[" + next_end_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.NextEndDate = CommonDefine.NullDate;
                            }
                            customer.HoujinName = houjin_name;
                            customer.RenrakuTimeStart = renraku_time_start;
                            customer.RenrakuTimeEnd = renraku_time_end;
                            customer.SyoukaiCode = syoukai_code;
                            customer.OemCode = oem_code;
                            customer.CsvCode = csv_code;
                            // Unlike the dates above, regist_date has no all-zero check and no
                            // else branch. An empty value leaves RegistDate at the entity's
                            // default, and 0000-00-00 00:00:00 fails TryParse, because year zero
                            // is not a valid DateTime, so the row is skipped.
                            if (!string.IsNullOrEmpty(regist_date))
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(regist_date, out value))
                                {
                                    customer.RegistDate = value;
                                }
                                else
                                {
                                    convertError.Append("regist_dateエラー[" + regist_date + "]\r\n");
                                }
                            }
                            // update_date follows the same rule as regist_date: empty leaves the
                            // default, and unparsable text flags the row.
                            if (!string.IsNullOrEmpty(update_date))
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(update_date, out value))
                                {
                                    customer.UpdateDate = value;
                                }
                                else
                                {
                                    convertError.Append("update_dateエラー[" + update_date + "]\r\n");
                                }
                            }

                            // Any recorded problem drops the whole row. The id, which may be
                            // empty, is appended, one データエラー entry is logged, and the loop moves
                            // on without adding this row.
                            if (!string.IsNullOrEmpty(convertError.ToString()))
                            {
                                convertError.Append("BelmeniaID[" + belmenia_id + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", convertError.ToString(), false);
                                continue;
                            }
                            // Rows are appended in reply order, page after page, with no check for
                            // duplicate ids across pages.
                            custList.Add(customer);
                        }
                    }
                }
            }
            // Written only when no page was read or a page failed all five attempts. html then
            // holds the last reply or exception text seen.
            if (!success)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", html, false);
            }
            return custList;
        }
        /// <summary>
        /// Looks up one customer by ID, with up to 5 attempts. Only an exception or an empty reply
        /// leads to another attempt. Returns the first row of the reply that converts cleanly. When
        /// the reply has no rows, or every row fails conversion, a new empty entity is returned
        /// instead of null, so callers must check its fields, e.g. BelmeniaID.
        /// </summary>
        public static CustomerMasterEntity SelectCustomerMaster(string prmBelmeniaId)
        {
            // Set once a non-empty reply has been parsed, whether or not it held a usable row.
            bool success = false;
            string html = "";
            string json = "";
            // Returned unchanged when nothing converts, which is why callers get an entity with
            // default fields rather than null.
            CustomerMasterEntity result = new CustomerMasterEntity();
            for (int i = 0; i < 5; i++)
            {
                // The id goes into the JSON text by plain concatenation without escaping, so it
                // must not contain a quote or a backslash; an id of ABC gives
                // [{"json":{"belmenia_id":"ABC"}}]. The same text is rebuilt on every attempt.
                json = @"[{""json"":{""belmenia_id"":""" + prmBelmeniaId + @"""}}]";
                using (WebClient client = GetWebClient())
                {
                    // Unlike the find calls, the keyed operations declare a form-encoded body to
                    // match the json= prefix.
                    client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
                    try
                    {
                        // The EncryptJsonString output is appended as the json value without
                        // URL-encoding at this point.
                        html = client.UploadString(Url + "table:m_customer"
                            + "/mode:select/", "json=" + EncryptJsonString(json));
                        // A throw from decryption is caught below in the same way as a network
                        // error and costs one attempt.
                        html = DecryptJsonString(html);
                    }
                    catch (Exception ex)
                    {
                        // Kept for the 取得失敗 log in case all five attempts fail.
                        html = ex.ToString();
                        continue;
                    }
                }
                if (html != "")
                {
                    var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    // This parse is outside the try, so malformed JSON leaves the method as an
                    // exception rather than causing a retry.
                    var list = serializer.Deserialize<List<Dictionary<string, object>>>(html);
                    if (list.Count > 0)
                    {
                        // Several rows may come back. The first one that passes every check is
                        // returned, and later rows are not examined.
                        foreach (var record in list)
                        {
                            // Same string-cast rule as in FindCustomerMaster: every key must be
                            // present with a string or null value.
                            var belmenia_id = (string)record["belmenia_id"];
                            var belmenia_password = (string)record["belmenia_password"];
                            var customer_name = (string)record["customer_name"];
                            var shop_num = (string)record["shop_num"];
                            var order_date = (string)record["order_date"];
                            var change_shop_num = (string)record["change_shop_num"];
                            var customer_tantou_name = (string)record["customer_tantou_name"];
                            var customer_address = (string)record["customer_address"];
                            var customer_tel = (string)record["customer_tel"];
                            var customer_mail = (string)record["customer_mail"];
                            var eigyo_tantou_name = (string)record["eigyo_tantou_name"];
                            var dairiten_name = (string)record["dairiten_name"];
                            var dounyu_date = (string)record["dounyu_date"];
                            var kakunin_date = (string)record["kakunin_date"];
                            var otameshi_end_date = (string)record["otameshi_end_date"];
                            var kakin_date = (string)record["kakin_date"];
                            var touketsu_date = (string)record["touketsu_date"];
                            var ochi_date = (string)record["ochi_date"];
                            var delete_date = (string)record["delete_date"];
                            var ochi_tantou_name = (string)record["ochi_tantou_name"];
                            var delete_tantou_name = (string)record["delete_tantou_name"];
                            var pref_id = (string)record["pref_id"];
                            var eigyo_status = (string)record["eigyo_status"];
                            var jyuchu_id = (string)record["jyuchu_id"];
                            var next_end_date = (string)record["next_end_date"];
                            var houjin_name = (string)record["houjin_name"];
                            var renraku_time_start = (string)record["renraku_time_start"];
                            var renraku_time_end = (string)record["renraku_time_end"];
                            var syoukai_code = (string)record["syoukai_code"];
                            var oem_code = (string)record["oem_code"];
                            var csv_code = (string)record["csv_code"];
                            var regist_date = (string)record["regist_date"];
                            var update_date = (string)record["update_date"];

                            // The conversion below applies the same integer, zero-date and
                            // required-id rules as FindCustomerMaster, row by row.
                            StringBuilder convertError = new StringBuilder();
                            CustomerMasterEntity customer = new CustomerMasterEntity();

                            if (!string.IsNullOrEmpty(belmenia_id))
                            {
                                customer.BelmeniaID = belmenia_id;
                            }
                            else
                            {
                                convertError.Append("belmenia_idが空です\r\n");
                            }

                            customer.BelmeniaPassword = belmenia_password;
                            customer.CustomerName = customer_name;

                            if (!string.IsNullOrEmpty(shop_num))
                            {
                                int value = 0;
                                if (int.TryParse(shop_num, out value))
                                {
                                    customer.ShopNum = value;
                                }
                                else
                                {
                                    convertError.Append("shop_numエラー[" + shop_num + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(order_date)
                                && order_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(order_date, out value))
                                {
                                    customer.OrderDate = value;
                                }
                                else
                                {
                                    convertError.Append("order_dateエラー[" + order_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.OrderDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(change_shop_num))
                            {
                                int value = 0;
                                if (int.TryParse(change_shop_num, out value))
                                {
                                    customer.ChangeShopNum = value;
                                }
                                else
                                {
                                    convertError.Append("change_shop_numエラー[" + change_shop_num + "]\r\n");
                                }
                            }
                            customer.CustomerTantouName = customer_tantou_name;
                            customer.CustomerAddress = customer_address;
                            customer.CustomerTel = customer_tel;
                            customer.CustomerMail = customer_mail;
                            customer.EigyoTantouName = eigyo_tantou_name;
                            customer.DairitenName = dairiten_name;
                            if (!string.IsNullOrEmpty(dounyu_date)
                                && dounyu_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(dounyu_date, out value))
                                {
                                    customer.DounyuDate = value;
                                }
                                else
                                {
                                    convertError.Append("dounyu_dateエラー[" + dounyu_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.DounyuDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(kakunin_date)
                                && kakunin_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(kakunin_date, out value))
                                {
                                    customer.KakuninDate = value;
                                }
                                else
                                {
                                    convertError.Append("kakunin_dateエラー[" + kakunin_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.KakuninDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(otameshi_end_date)
                                && otameshi_end_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(otameshi_end_date, out value))
                                {
                                    customer.OtameshiEndDate = value;
                                }
                                else
                                {
                                    convertError.Append("otameshi_end_dateエラー[" + otameshi_end_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.OtameshiEndDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(kakin_date)
                                && kakin_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(kakin_date, out value))
                                {
                                    customer.KakinDate = value;
                                }
                                else
                                {
                                    convertError.Append("kakin_dateエラー[" + kakin_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.KakinDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(touketsu_date)
                                && touketsu_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(touketsu_date, out value))
                                {
                                    customer.TouketsuDate = value;
                                }
                                else
                                {
                                    convertError.Append("touketsu_dateエラー[" + touketsu_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.TouketsuDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(ochi_date)
                                && ochi_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(ochi_date, out value))
                                {
                                    customer.OchiDate = value;
                                }
                                else
                                {
                                    convertError.Append("ochi_dateエラー[" + ochi_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.OchiDate = CommonDefine.NullDate;
                            }
                            if (!string.IsNullOrEmpty(delete_date)
                                && delete_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(delete_date, out value))
                                {
                                    customer.DeleteDate = value;
                                }
                                else
                                {
                                    convertError.Append("delete_dateエラー[" + delete_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.DeleteDate = CommonDefine.NullDate;
                            }
                            customer.OchiTantouName = ochi_tantou_name;
                            customer.DeleteTantouName = delete_tantou_name;
                            customer.PrefId = pref_id;
                            customer.EigyoStatus = eigyo_status;
                            customer.JyuchuId = jyuchu_id;
                            if (!string.IsNullOrEmpty(next_end_date)
                                && next_end_date != "0000-00-00 00:00:00")
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(next_end_date, out value))
                                {
                                    customer.NextEndDate = value;
                                }
                                else
                                {
                                    convertError.Append("next_end_dateエラー[" + next_end_date + "]\r\n");
                                }
                            }
                            else
                            {
                                customer.NextEndDate = CommonDefine.NullDate;
                            }
                            customer.HoujinName = houjin_name;
                            customer.RenrakuTimeStart = renraku_time_start;
                            customer.RenrakuTimeEnd = renraku_time_end;
                            customer.SyoukaiCode = syoukai_code;
                            customer.OemCode = oem_code;
                            customer.CsvCode = csv_code;
                            if (!string.IsNullOrEmpty(regist_date))
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(regist_date, out value))
                                {
                                    customer.RegistDate = value;
                                }
                                else
                                {
                                    convertError.Append("regist_dateエラー[" + regist_date + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(update_date))
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(update_date, out value))
                                {
                                    customer.UpdateDate = value;
                                }
                                else
                                {
                                    convertError.Append("update_dateエラー[" + update_date + "]\r\n");
                                }
                            }

                            // A failed row is logged and the next row is tried; if the first of
                            // two rows has a bad shop_num, for example, the second row is
                            // returned.
                            if (!string.IsNullOrEmpty(convertError.ToString()))
                            {
                                convertError.Append("BelmeniaID[" + belmenia_id + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", convertError.ToString(), false);
                                continue;
                            }

                            // This break leaves only the row loop; the success flag and the break
                            // below then end the retry loop.
                            result = customer;
                            break;
                        }
                    }
                    // Reached for any non-empty reply, so an empty result array also counts as
                    // success and is not logged, and the caller sees the empty entity.
                    success = true;
                    break;
                }
            }
            if (!success)
            {
                // Logs the request JSON beside the last reply or exception text, so the id that
                // could not be read is recorded.
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + html, false);
            }
            return result;
        }
        /// <summary>
        /// Sends the whole entity as JSON to mode:update and returns true only when the reply is
        /// exactly the text 0. Any other reply, such as an error page or message, is retried, with
        /// up to five attempts in all.
        /// </summary>
        public static bool UpdateCustomerMaster(CustomerMasterEntity prmCustomer)
        {
            // Stays false unless some attempt gets a reply of exactly 0.
            bool success = false;
            string html = "";
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                // Serialization repeats on each attempt with the same input, so every attempt
                // sends the same JSON.
                var ser1 = new DataContractJsonSerializer(typeof(CustomerMasterEntity));

                using (var ms = new MemoryStream())
                {
                    // DataContractJsonSerializer writes the entity's data-contract members, with
                    // DateTime values in its own \/Date(...)\/ form; the text is then passed
                    // through ConvertDateFormat before wrapping.
                    ser1.WriteObject(ms, prmCustomer);
                    // UTF-8 matches the encoding the serializer writes to a stream by default.
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }

                json = ConvertDateFormat(json);
                // Wraps the object in the same [{"json": ...}] envelope that the select and delete
                // calls build by hand.
                json = "[{\"json\":" + json + "}]";
                using (WebClient client = GetWebClient())
                {
                    client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
                    try
                    {
                        html = client.UploadString(Url + "table:m_customer"
                            + "/mode:update/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        html = ex.ToString();
                        continue;
                    }
                }
                // Only the exact string 0 counts. A caught exception skips this check through
                // continue, so it also leads to another attempt.
                if (html == "0")
                {
                    success = true;
                    break;
                }
            }
            if (!success)
            {
                // Only the last reply or exception text is logged, not the JSON that was sent.
                Log.Output(Log.LogKindError, "更新失敗", "Response:\r\n" + html, false);
            }
            return success;
        }
        /// <summary>
        /// Same flow as UpdateCustomerMaster, but with mode:insert; success again means a reply of
        /// exactly 0, with up to five attempts.
        /// </summary>
        public static bool InsertCustomerMaster(CustomerMasterEntity prmCustomer)
        {
            bool success = false;
            string html = "";
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                var ser1 = new DataContractJsonSerializer(typeof(CustomerMasterEntity));

                using (var ms = new MemoryStream())
                {
                    ser1.WriteObject(ms, prmCustomer);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }

                json = ConvertDateFormat(json);
                json = "[{\"json\":" + json + "}]";
                using (WebClient client = GetWebClient())
                {
                    client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
                    try
                    {
                        html = client.UploadString(Url + "table:m_customer"
                            + "/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        html = ex.ToString();
                        continue;
                    }
                }
                if (html == "0")
                {
                    success = true;
                    break;
                }
            }
            if (!success)
            {
                // Logged under 更新失敗, the same title as the update path, with only the last reply,
                // so the title alone does not show which operation failed.
                Log.Output(Log.LogKindError, "更新失敗", "Response:\r\n" + html, false);
            }
            return success;
        }
        /// <summary>
        /// Deletes by id using the same hand-built envelope as SelectCustomerMaster and the same
        /// rule that success means a reply of exactly 0; up to five attempts.
        /// </summary>
        public static bool DeleteCustomerMaster(string prmBelmeniaId)
        {
            bool success = false;
            string html = "";
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                // As in SelectCustomerMaster, the id is inserted without escaping and must not
                // contain a quote or backslash.
                json = @"[{""json"":{""belmenia_id"":""" + prmBelmeniaId + @"""}}]";
                using (WebClient client = GetWebClient())
                {
                    client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
                    try
                    {
                        html = client.UploadString(Url + "table:m_customer"
                            + "/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        html = ex.ToString();
                        continue;
                    }
                }
                if (html == "0")
                {
                    success = true;
                    break;
                }
            }
            if (!success)
            {
                // The log includes the request JSON, so the id that could not be deleted is
                // recorded.
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + html, false);
            }
            return success;
        }
        /// <summary>
        /// Same paging scheme as FindCustomerMaster, against m_used_customer, reading only
        /// belmenia_id, regist_date and update_date. Pages 1 to 10 with limit 10000 allow up to
        /// 100,000 rows.
        /// </summary>
        public static List<UsedCustomerMasterEntity> FindUsedCustomerMaster()
        {
            bool success = false;
            string html = "";
            List<UsedCustomerMasterEntity> custList = new List<UsedCustomerMasterEntity>();
            for (int i = 1; i <= 10; i++)
            {
                // Same retry bookkeeping as FindCustomerMaster: j reaches 5 only when every
                // attempt for the page threw.
                int j = 0;
                for (; j < 5; j++)
                {
                    using (WebClient client = GetWebClient())
                    {
                        try
                        {
                            // limit:10000 is ten times the m_customer page size. The body is again
                            // a bare json= with no encrypted payload.
                            html = client.UploadString(Url + "table:m_used_customer"
                                + "/mode:find"
                                + "/limit:10000"
                                + "/page:" + i.ToString() + "/", "json=");

                            // Same unencrypted page-over check, made before decryption.
                            if (html == CommonDefine.AccessReturnCode_PageOver) break;

                            html = DecryptJsonString(html);
                            break;
                        }
                        catch (Exception ex)
                        {
                            html = ex.ToString();
                            continue;
                        }
                    }
                }

                if (j == 5)
                {
                    success = false;
                    break;
                }

                if (html != "")
                {
                    // The marker ends paging with success, including when page 1 is the first to
                    // return it.
                    if (html == CommonDefine.AccessReturnCode_PageOver) { success = true; break; }
                    var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var list = serializer.Deserialize<List<Dictionary<string, object>>>(html);

                    // As in FindCustomerMaster, any parsed page sets success, and it stays set
                    // unless a later page fails all its attempts.
                    success = true;

                    if (list.Count > 0)
                    {
                        foreach (var record in list)
                        {
                            // Only these three keys are read, and other columns in the reply are
                            // ignored. Each of the three must be present as a string or null, or
                            // the cast throws out of the method.
                            var belmenia_id = (string)record["belmenia_id"];
                            var regist_date = (string)record["regist_date"];
                            var update_date = (string)record["update_date"];

                            StringBuilder convertError = new StringBuilder();
                            UsedCustomerMasterEntity customer = new UsedCustomerMasterEntity();

                            if (!string.IsNullOrEmpty(belmenia_id))
                            {
                                customer.BelmeniaID = belmenia_id;
                            }
                            else
                            {
                                convertError.Append("belmenia_idが空です\r\n");
                            }
                            // No all-zero check here. An empty value leaves RegistDate at its
                            // default, and 0000-00-00 00:00:00 fails to parse, so the row is
                            // skipped.
                            if (!string.IsNullOrEmpty(regist_date))
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(regist_date, out value))
                                {
                                    customer.RegistDate = value;
                                }
                                else
                                {
                                    convertError.Append("regist_dateエラー[" + regist_date + "]\r\n");
                                }
                            }
                            if (!string.IsNullOrEmpty(update_date))
                            {
                                DateTime value = CommonDefine.NullDate;
                                if (DateTime.TryParse(update_date, out value))
                                {
                                    customer.UpdateDate = value;
                                }
                                else
                                {
                                    convertError.Append("update_dateエラー[" + update_date + "]\r\n");
                                }
                            }

                            // Rows with an empty id or an unparsable date are logged as データエラー and
                            // dropped.
                            if (!string.IsNullOrEmpty(convertError.ToString()))
                            {
                                convertError.Append("BelmeniaID[" + belmenia_id + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", convertError.ToString(), false);
                                continue;
                            }
                            custList.Add(customer);
                        }
                    }
                }
            }
            if (!success)
            {
                // Logs the last reply or exception text, as in FindCustomerMaster.
                Log.Output(Log.LogKindError, "全件取得失敗", html, false);
            }
            return custList;
        }
        /// <summary>
        /// Inserts one m_used_customer row using the same serialize, wrap, encrypt and retry flow
        /// as InsertCustomerMaster, and returns true only on a reply of exactly 0.
        /// </summary>
        public static bool InsertUsedCustomerMaster(UsedCustomerMasterEntity prmCustomer)
        {
            bool success = false;
            string html = "";
            string json = "";
            for (int i = 0; i < 5; i++)
            {
                // Typed to UsedCustomerMasterEntity, so the JSON carries that entity's
                // data-contract members.
                var ser1 = new DataContractJsonSerializer(typeof(UsedCustomerMasterEntity));

                using (var ms = new MemoryStream())
                {
                    ser1.WriteObject(ms, prmCustomer);
                    json = Encoding.UTF8.GetString(ms.ToArray());
                }

                json = ConvertDateFormat(json);
                json = "[{\"json\":" + json + "}]";
                using (WebClient client = GetWebClient())
                {
                    client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
                    try
                    {
                        html = client.UploadString(Url + "table:m_used_customer"
                            + "/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        html = ex.ToString();
                        continue;
                    }
                }
                // Exact match on 0, as in the other write calls; anything else, or a caught
                // exception, uses up an attempt.
                if (html == "0")
                {
                    success = true;
                    break;
                }
            }
            if (!success)
            {
                // Unlike InsertCustomerMaster, this failure log includes the JSON that was sent
                // along with the last reply.
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + html, false);
            }
            return success;
        }
    }
}
