/*
 * Reads, writes and deletes rows of the m_group, m_theme and t_shop_theme tables by posting form
 * data to the class's Url with a table:NAME/mode:ACTION/ path. Except for the paged theme read,
 * each method builds a small JSON array, encrypts it with EncryptJsonString and posts it as the
 * form field json. Each request gets up to five attempts, each with its own client from
 * GetWebClient. Read methods decrypt the reply, parse it into dictionaries and turn each record
 * into an entity, logging and dropping records that fail their checks. Write and delete methods
 * count only a raw reply of exactly "0" as success. Failures after the last attempt go to
 * Log.Output rather than to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
#region PhpAccess
namespace ValriTia
{
    /// <summary>
    /// CP管理画面へのphpアクセスクラス
    /// </summary>
    public static partial class PhpAccess
    {
        #region m_group
        /// <summary>
        /// m_group全件取得
        /// </summary>
        /// <param name="prmBelmeniaId"></param>
        /// <returns>グループ一覧</returns>
        public static List<GroupMasterEntity> SelectGroupMaster(string prmBelmeniaId)
        {
            // success turns true only once a reply has been parsed. result and json are declared
            // outside the loop so the failure log after it can show the last request and the last
            // reply or exception text.
            bool success = false;
            string result = "";
            string json = "";

            // Returned on every path. It is empty when every attempt fails, when the reply array
            // has no records, and when every record is skipped, so only the 取得失敗 log tells failure
            // apart from an empty result.
            List<GroupMasterEntity> list = new List<GroupMasterEntity>();

            //Json生成
            for (int i = 0; i < 5; i++)
            {

                // Rebuilt on each attempt from the same input, so every attempt sends the same
                // text. The id is inserted verbatim: for prmBelmeniaId "abc" the payload is
                // [{"json":{"belmenia_id":"abc"}}] before encryption.
                json = "[{\"json\":{\"belmenia_id\":\"" + prmBelmeniaId + "\"}}]";



                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    // Declares the body as a form post, matching the json=<payload> field written
                    // on the next call.
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The request body is the single field json whose value is the encrypted
                        // payload, and the reply is decrypted before use. If the upload or the
                        // decryption throws, the catch records the exception text and moves on to
                        // the next attempt.
                        result = web.UploadString(Url + "table:m_group/mode:select/", "json=" + EncryptJsonString(json));
                        result = DecryptJsonString(result);
                    }
                    catch (Exception e)
                    {
                        // The exception text replaces the reply so that, if this was the fifth
                        // attempt, the failure log after the loop shows this error instead of an
                        // earlier value.
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result != "")
                {
                    // An empty decrypted reply skips this block and spends another attempt; any
                    // other text is parsed as a JSON array of objects. Parsing, the key lookups
                    // and the string casts sit outside the try, so malformed JSON, a missing key
                    // or a field sent as a JSON number raises out of the method instead of being
                    // retried.
                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    List<Dictionary<string, object>> json_deserialized = serializer.Deserialize<List<Dictionary<string, object>>>(result);

                    // An empty array falls through to success with an empty list.
                    if (json_deserialized.Count > 0)
                    {
                        foreach (Dictionary<string, object> data in json_deserialized)
                        {
                            // Each field must arrive as a JSON string or null. A null passes the
                            // cast and is then caught by the IsNullOrEmpty checks below.
                            string belmeniaId = (string)data["belmenia_id"];
                            string groupId = (string)data["group_id"];
                            string groupName = (string)data["group_name"];
                            string registDate = (string)data["regist_date"];
                            string updateDate = (string)data["update_date"];

                            //エラーチェック用
                            StringBuilder errorMessage = new StringBuilder();

                            // A new entity for each record. A field whose check fails is not set,
                            // and a record with any failed check is discarded below.
                            GroupMasterEntity ent = new GroupMasterEntity();

                            //nullチェック
                            if (!string.IsNullOrEmpty(belmeniaId))
                            {
                                // Required field: an empty or null belmenia_id is not stored and
                                // adds an error line, which later discards the record. group_id
                                // below follows the same rule.
                                ent.BelmeniaID = belmeniaId;
                            }
                            else
                            {
                                errorMessage.Append("belmenia_idが空です" + "\r\n");
                            }
                            if (!string.IsNullOrEmpty(groupId))
                            {
                                ent.GroupID = groupId;
                            }
                            else
                            {
                                errorMessage.Append("group_idが空です" + "\r\n");
                            }
                            // group_name is optional and copied as received, so the returned
                            // entity may hold null or an empty string here.
                            ent.GroupName = groupName;
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                // TryParse assigns its out argument whether or not it succeeds, so
                                // this NullDate start value is always overwritten and only a
                                // successful parse reaches the entity. Parsing follows the current
                                // culture. An empty regist_date is accepted and leaves RegistDate
                                // as the entity was constructed.
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out wkDate))
                                {
                                    ent.RegistDate = wkDate;
                                }
                                else
                                {
                                    // Non-empty text that does not parse as a date rejects the
                                    // whole record, not just this field.
                                    errorMessage.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                                }
                            }
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                // Same rule as regist_date: empty is accepted and leaves
                                // UpdateDate as constructed, while unparseable text rejects the
                                // record.
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out wkDate))
                                {
                                    ent.UpdateDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                                }
                            }

                            // Any collected message means the record is dropped and logged. The
                            // skip note names the requested BelmeniaID, not the id inside the
                            // record.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("BelmeniaID[" + prmBelmeniaId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                // continue moves to the next record, not the next attempt. A bad
                                // record neither triggers a retry nor marks the call as failed.
                                continue;
                            }

                            //一覧に追加
                            list.Add(ent);

                        }
                    }
                    // Reached after any non-empty reply that parsed, even when every record was
                    // skipped, so success reflects the exchange and not the data.
                    success = true;

                    // Leaves the retry loop; the remaining attempts are not used.
                    break;
                }
            }

            // True here only when all five attempts threw or returned an empty decrypted reply.
            // json is the last request and result the last exception text or the empty reply.
            if (success == false)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }

            return list;
        }

        /// <summary>
        /// m_group削除
        /// </summary>
        /// <param name="prmGroup">グループ情報</param>
        /// <returns>成否(Trueが成功)</returns>
        public static bool DeleteGroupMaster(GroupMasterEntity prmGroup)
        {
            // Returns true only for a raw reply of exactly "0". Any other reply, including an
            // error text or "0" with surrounding whitespace, uses up an attempt.
            bool success = false;
            string result = "";
            string json = "";

            // Up to five attempts. A reply other than "0" is retried just like a thrown exception,
            // so a delete the endpoint answers negatively is sent five times.
            for (int i = 0; i < 5; i++)
            {
                //Json生成
                json = "[{\"json\":{\"belmenia_id\":\"" + prmGroup.BelmeniaID + "\",\"group_id\":\"" + prmGroup.GroupID + "\"}}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The reply is compared as raw text and is not passed through
                        // DecryptJsonString, unlike the replies of the select methods.
                        result = web.UploadString(Url + "table:m_group/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception e)
                    {
                        // Kept for the failure log if this turns out to be the last attempt.
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result == "0")
                {
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                // Logged under 削除失敗 with the last request and reply; the caller also receives
                // false.
                Log.Output(Log.LogKindError, "削除失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }

            return success;
        }
        #endregion

        #region テーマ
        #region m_theme
        /// <summary>
        /// m_theme全件取得
        /// </summary>
        /// <returns>テーマ情報一覧</returns>
        public static List<ThemeMasterEntity> FindThemeMaster()
        {
            // success becomes true as soon as any page is deserialized. A page that fails all five
            // attempts sets it back to false and ends paging.
            bool success = false;
            // Holds the last raw reply, decrypted reply or exception text. It is the only thing
            // logged on failure, since this read sends no payload.
            string result = "";

            // Collects rows from every page read. It is returned even after a failure, still
            // holding the pages read before it.
            List<ThemeMasterEntity> list = new List<ThemeMasterEntity>();

            // Pages 1 to 10 with limit:5000, so at most 50,000 records are read. If pages 1 to 3
            // return 5000, 5000 and 2000 rows and page 4 answers with AccessReturnCode_PageOver,
            // the list ends with 12,000 rows before any skips. If page 10 is reached without that
            // code, the loop simply stops.
            for (int page = 1; page <= 10; page++)
            {
                // i is declared outside the retry loop so its value afterwards shows whether every
                // attempt threw. A break leaves it below 5, while five continues leave it at 5.
                int i = 0;
                for (; i < 5; i++)
                {
                    //URLにデータ送信
                    using (var web = GetWebClient())
                    {

                        // No Content-Type header is set and the body is the bare field json= with
                        // no payload; the page number and limit travel in the URL path instead.
                        try
                        {
                            result = web.UploadString(
                                Url + "table:m_theme/mode:find/" + "limit:5000/page:" + page.ToString() + "/",
                                            "json=");
                            // The page-over code is compared before decryption, so it arrives as
                            // plain text. Breaking here keeps it in result for the check further
                            // down.
                            if (result == CommonDefine.AccessReturnCode_PageOver)
                            {
                                break;
                            }
                            // A successful decrypt also ends the retries. Here only an exception
                            // from UploadString or DecryptJsonString triggers another attempt,
                            // unlike the select methods, which also retry an empty reply.
                            result = DecryptJsonString(result);

                            break;
                        }
                        catch (Exception e)
                        {
                            // Kept so that the 全件取得失敗 log shows the last error.
                            result = e.ToString();
                            continue;
                        }
                    }
                }

                // All five attempts failed: the exception text is logged below and the rows read
                // so far are returned.
                if (i == 5)
                {
                    success = false;
                    break;
                }

                //json解析
                if (result != "")
                {
                    // Paging stops with success here, since a page past the last one is the normal
                    // end. An empty decrypted reply skips this whole block and moves to the next
                    // page without changing success.
                    if (result == CommonDefine.AccessReturnCode_PageOver)
                    {
                        success = true;
                        break;
                    }

                    // Parse errors, missing keys and non-string values raise out of the method
                    // here, since this sits outside the retry try.
                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    List<Dictionary<string, object>> json_deserialized = serializer.Deserialize<List<Dictionary<string, object>>>(result);

                    // Set before the records are checked, so a page whose records are all skipped
                    // still counts as read.
                    success = true;

                    if (json_deserialized.Count > 0)
                    {
                        foreach (Dictionary<string, object> data in json_deserialized)
                        {
                            // theme_id arrives as text and must parse as a long. pref_id,
                            // theme_name, theme_url and check_error are copied without any checks.
                            string themeId = (string)data["theme_id"];
                            string prefId = (string)data["pref_id"];
                            string themeName = (string)data["theme_name"];
                            string themeUrl = (string)data["theme_url"];
                            string checkError = (string)data["check_error"];
                            string registDate = (string)data["regist_date"];
                            string updateDate = (string)data["update_date"];

                            //エラーチェック用
                            StringBuilder errorMessage = new StringBuilder();

                            ThemeMasterEntity ent = new ThemeMasterEntity();

                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                // For theme_id "00123" the stored ThemeID is 123. "12a" or a value
                                // beyond the range of long fails TryParse and rejects the record.
                                long lngVal = 0;
                                if (long.TryParse(themeId, out lngVal))
                                {
                                    ent.ThemeID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + themeId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + "\r\n");
                            }
                            // Optional text fields; null or empty values are kept as received.
                            ent.PrefID = prefId;

                            ent.ThemeName = themeName;
                            ent.ThemeUrl = themeUrl;
                            ent.CheckError = checkError;
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                // Dates follow the same rule as elsewhere in this file: empty is
                                // accepted, unparseable text rejects the record.
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out wkDate))
                                {
                                    ent.RegistDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                                }
                            }
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out wkDate))
                                {
                                    ent.UpdateDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                                }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                // The skip note uses the raw theme_id text, so an unparseable id
                                // appears in the log exactly as received.
                                errorMessage.Append("ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                // Skips only this record; the rest of this page and the following
                                // pages are still read.
                                continue;
                            }

                            //一覧に追加
                            list.Add(ent);

                        }
                    }

                }
            }

            // Ends false when one page's five attempts all threw, even if earlier pages were read,
            // or when no page ever returned a non-empty reply. The log then holds only result.
            if (success == false)
            {
                Log.Output(Log.LogKindError, "全件取得失敗", result, false);
            }

            // After a failure this may still hold rows from earlier pages, so a non-empty list
            // alone does not mean the whole table was read.
            return list;
        }

        /// <summary>
        /// m_theme取得
        /// </summary>
        /// <param name="prmThemeId">テーマID</param>
        /// <returns>テーマ情報(一件)</returns>
        public static ThemeMasterEntity SelectThemeMaster(long prmThemeId)
        {



            bool success = false;
            string result = "";
            string json = "";

            // Returned unchanged when no attempt succeeds or no record passes the checks. Callers
            // receive this newly constructed object in both cases.
            ThemeMasterEntity ent = new ThemeMasterEntity();

            for (int i = 0; i < 5; i++)
            {


                //Json生成
                json = "[{\"json\":{\"theme_id\":\"" + prmThemeId.ToString() + "\"}}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // theme_id is sent as the decimal text of prmThemeId, quoted as a JSON
                        // string. For 42 the payload before encryption is
                        // [{"json":{"theme_id":"42"}}].
                        result = web.UploadString(Url + "table:m_theme/mode:select/", "json=" + EncryptJsonString(json));
                        result = DecryptJsonString(result);
                    }
                    catch (Exception e)
                    {
                        // Kept for the failure log; the next attempt starts with a new client.
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result != "")
                {
                    // An empty decrypted reply uses up an attempt. A reply that parses ends the
                    // retries even if it holds no usable record.
                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    List<Dictionary<string, object>> json_deserialized = serializer.Deserialize<List<Dictionary<string, object>>>(result);

                    if (json_deserialized.Count > 0)
                    {
                        // Records are tried in order. The first one that passes every check is
                        // taken and the rest are ignored, while failing ones are logged and
                        // skipped.
                        foreach (Dictionary<string, object> data in json_deserialized)
                        {
                            string themeId = (string)data["theme_id"];
                                string prefId = (string)data["pref_id"];
                                string themeName = (string)data["theme_name"];
                                string themeUrl = (string)data["theme_url"];
                            string checkError = (string)data["check_error"];
                            string registDate = (string)data["regist_date"];
                                string updateDate = (string)data["update_date"];

                            //エラーチェック用
                            StringBuilder errorMessage = new StringBuilder();

                            // Built in a separate variable so a record that fails a check never
                            // replaces ent.
                            ThemeMasterEntity wkEnt = new ThemeMasterEntity();

                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                long lngVal = 0;
                                if (long.TryParse(themeId, out lngVal))
                                {
                                    wkEnt.ThemeID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + themeId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + "\r\n");
                            }
                            wkEnt.PrefID = prefId;

                            wkEnt.ThemeName = themeName;
                            wkEnt.ThemeUrl = themeUrl;
                            wkEnt.CheckError = checkError;
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out wkDate))
                                {
                                    wkEnt.RegistDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                                }
                            }
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out wkDate))
                                {
                                    wkEnt.UpdateDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                                }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                continue;
                            }

                            // Adopts the first valid record. break leaves only the foreach; the
                            // lines after it still mark success and end the retries.
                            ent = wkEnt;
                            break;
                        }
                    }


                    // Set even when the array was empty or every record was skipped. No 取得失敗 log
                    // is written in those cases, and the newly constructed entity is returned.
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }

            return ent;
        }

        /// <summary>
        /// m_theme更新
        /// </summary>
        /// <param name="prmTheme">テーマ情報</param>
        public static void UpdateThemeMaster(ThemeMasterEntity prmTheme)
        {

            // Returns nothing, so a failed update shows only in the 更新失敗 log.
            bool success = false;
            string result = "";
            string json = "";

            for (int i = 0; i < 5; i++)
            {

                // The entity is serialized again on each attempt. Nothing in the loop changes
                // prmTheme, so every attempt sends the same body.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ThemeMasterEntity));
                // メモリストリームへJSONのシリアライズ変換
                using (MemoryStream stream = new MemoryStream())
                {
                    // DataContractJsonSerializer writes UTF-8 into the stream, so decoding the
                    // bytes as UTF-8 gives the JSON text of prmTheme.
                    serializer.WriteObject(stream, prmTheme);
                    json = Encoding.UTF8.GetString(stream.ToArray());
                }
                // The text passes through ConvertDateFormat before it is wrapped, so the request
                // carries that method's output rather than the serializer's own text.
                json = ConvertDateFormat(json);

                // Wraps the single object as [{"json":{...}}]. Unlike the shop theme update, the
                // request has no separate key object, only the serialized entity.
                json = "[{\"json\":" + json + "}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The encrypted payload goes to mode:update. The raw reply is compared
                        // below, and "0" is the only success value.
                        result = web.UploadString(Url + "table:m_theme/mode:update/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result == "0")
                {
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                Log.Output(Log.LogKindError, "更新失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }
        }

        /// <summary>
        /// m_theme挿入
        /// </summary>
        /// <param name="prmTheme">テーマ情報</param>
        public static void InsertThemeMaster(ThemeMasterEntity prmTheme)
        {

            // Same serialization and wrapping as UpdateThemeMaster; only the mode:insert path and
            // the 挿入失敗 log label differ.
            bool success = false;
            string result = "";
            string json = "";

            for (int i = 0; i < 5; i++)
            {

                // Serialization is repeated for each attempt, so a retried insert sends identical
                // text every time.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ThemeMasterEntity));
                // メモリストリームへJSONのシリアライズ変換
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, prmTheme);
                    json = Encoding.UTF8.GetString(stream.ToArray());
                }
                json = ConvertDateFormat(json);

                json = "[{\"json\":" + json + "}]";


                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The body is encrypted and the reply is compared raw, without decryption.
                        result = web.UploadString(Url + "table:m_theme/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result == "0")
                {
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                // The log carries the last request, so the whole serialized entity appears in it
                // on failure.
                Log.Output(Log.LogKindError, "挿入失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }
        }

        /// <summary>
        /// m_theme削除
        /// </summary>
        /// <param name="prmThemeId">削除するテーマID</param>
        public static void DeleteThemeMaster(long prmThemeId)
        {
            // Returns nothing. Unlike DeleteGroupMaster and DeleteShopTheme, the caller cannot
            // learn whether the delete succeeded.
            bool success = false;
            string result = "";
            string json = "";

            for (int i = 0; i < 5; i++)
            {
                //Json生成
                json = "[{\"json\":{\"theme_id\":\"" + prmThemeId + "\"}}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // prmThemeId is quoted as a string in the payload, so 7 becomes
                        // "theme_id":"7". A raw reply of "0" is the only success.
                        result = web.UploadString(Url + "table:m_theme/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result == "0")
                {
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }
        }
        #endregion

        #region shop_theme
        /// <summary>
        /// t_shop_theme取得
        /// </summary>
        /// <param name="prmShopId">店舗ID</param>
        /// <returns>ショップテーマ情報</returns>
        public static List<ShopThemeEntity> SelectShopTheme(long prmShopId)
        {
            // Reads every t_shop_theme row for one shop. The two-argument overload and
            // SelectShopThemeByThemeId send the same table:t_shop_theme/mode:select/ request and
            // differ only in which ids go into the json object.
            bool success = false;
            string result = "";
            string json = "";

            // Empty both when the shop has no valid rows and when every attempt fails; only the
            // failure case is logged.
            List<ShopThemeEntity> list = new List<ShopThemeEntity>();

            for (int i = 0; i < 5; i++)
            {


                //Json生成
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\"}}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Encrypted request and decrypted reply. A thrown exception or an empty
                        // decrypted reply spends one of the five attempts.
                        result = web.UploadString(Url + "table:t_shop_theme/mode:select/", "json=" + EncryptJsonString(json));
                        result = DecryptJsonString(result);
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result != "")
                {
                    // Parsing and the field lookups are outside the try, so a missing key or a
                    // non-string value throws to the caller instead of being retried.
                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    List<Dictionary<string, object>> json_deserialized = serializer.Deserialize<List<Dictionary<string, object>>>(result);

                    if (json_deserialized.Count > 0)
                    {
                        foreach (Dictionary<string, object> data in json_deserialized)
                        {
                            // Both shop_id and theme_id are required and must parse as long.
                            // timerank_timer_exists is copied as text without checks.
                            string shopId = (string)data["shop_id"];
                            string themeId = (string)data["theme_id"];
                            string timeRankTimerExists = (string)data["timerank_timer_exists"];
                            string registDate = (string)data["regist_date"];
                            string updateDate = (string)data["update_date"];

                            //エラーチェック用
                            StringBuilder errorMessage = new StringBuilder();

                            ShopThemeEntity ent = new ShopThemeEntity();

                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(shopId))
                            {
                                long lngVal = 0;
                                // For shop_id "15" ShopID becomes 15. "15.0" fails long.TryParse
                                // and rejects the record.
                                if(long.TryParse(shopId, out lngVal))
                                {
                                    ent.ShopID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + "\r\n");
                            }
                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                long lngVal = 0;
                                if (long.TryParse(themeId, out lngVal))
                                {
                                    ent.ThemeID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + themeId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + "\r\n");
                            }
                            // Stored as the raw string; no conversion to a flag happens here.
                            ent.TimeRankTimerExists = timeRankTimerExists;
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out wkDate))
                                {
                                    ent.RegistDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                                }
                            }
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out wkDate))
                                {
                                    ent.UpdateDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                                }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                // The skip note names both raw ids, so the rejected row can be
                                // identified even when one of them failed to parse.
                                errorMessage.Append("ShopID[" + shopId + "]ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                // Only this record is dropped; the remaining records are still
                                // checked and added.
                                continue;
                            }

                            //一覧に追加
                            list.Add(ent);

                        }
                    }
                    // Reached whenever a reply parsed, so a reply whose records were all skipped
                    // returns an empty list without the 取得失敗 log.
                    success = true;

                    break;
                }
            }

            if (success == false)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }

            return list;
        }

        /// <summary>
        /// t_shop_theme(ThemeID指定)取得
        /// </summary>
        /// <param name="prmThemeId">テーマID</param>
        /// <returns>ショップテーマ情報</returns>
        public static List<ShopThemeEntity> SelectShopThemeByThemeId(long prmThemeId)
        {
            // Mirrors SelectShopTheme but filters on theme_id alone, so the list can hold rows for
            // many shops.
            bool success = false;
            string result = "";
            string json = "";

            List<ShopThemeEntity> list = new List<ShopThemeEntity>();

            for (int i = 0; i < 5; i++)
            {


                //Json生成
                json = "[{\"json\":{\"theme_id\":\"" + prmThemeId.ToString() + "\"}}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // For prmThemeId 3 the payload before encryption is
                        // [{"json":{"theme_id":"3"}}].
                        result = web.UploadString(Url + "table:t_shop_theme/mode:select/", "json=" + EncryptJsonString(json));
                        result = DecryptJsonString(result);
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result != "")
                {
                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    // An empty array yields an empty list and still counts as success.
                    List<Dictionary<string, object>> json_deserialized = serializer.Deserialize<List<Dictionary<string, object>>>(result);

                    if (json_deserialized.Count > 0)
                    {
                        foreach (Dictionary<string, object> data in json_deserialized)
                        {
                            // Each row is validated as in SelectShopTheme, including the shop_id
                            // check, even though the request fixes only theme_id.
                            string shopId = (string)data["shop_id"];
                            string themeId = (string)data["theme_id"];
                            string timeRankTimerExists = (string)data["timerank_timer_exists"];
                            string registDate = (string)data["regist_date"];
                            string updateDate = (string)data["update_date"];

                            //エラーチェック用
                            StringBuilder errorMessage = new StringBuilder();

                            ShopThemeEntity ent = new ShopThemeEntity();

                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(shopId))
                            {
                                long lngVal = 0;
                                if (long.TryParse(shopId, out lngVal))
                                {
                                    ent.ShopID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + "\r\n");
                            }
                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                long lngVal = 0;
                                if (long.TryParse(themeId, out lngVal))
                                {
                                    ent.ThemeID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + themeId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + "\r\n");
                            }
                            ent.TimeRankTimerExists = timeRankTimerExists;
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out wkDate))
                                {
                                    ent.RegistDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                                }
                            }
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out wkDate))
                                {
                                    ent.UpdateDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                                }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + shopId + "]ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                continue;
                            }

                            //一覧に追加
                            list.Add(ent);

                        }
                    }
                    success = true;

                    break;
                }
            }

            if (success == false)
            {
                // The failure log shows the last payload, so the requested theme id can be read
                // from it.
                Log.Output(Log.LogKindError, "取得失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }

            return list;
        }

        /// <summary>
        /// t_shop_theme取得
        /// </summary>
        /// <param name="prmShopId">店舗ID</param>
        /// <param name="prmThemeId">テーマID</param>
        /// <returns>ショップテーマ情報</returns>
        public static List<ShopThemeEntity> SelectShopTheme(long prmShopId,long prmThemeId)
        {
            // Sends both ids in one json object. The result is still a list, and every valid row
            // in the reply is added without checking that it matches the requested pair.
            bool success = false;
            string result = "";
            string json = "";

            List<ShopThemeEntity> list = new List<ShopThemeEntity>();

        for (int i = 0; i < 5; i++)
            {
                //Json生成
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"theme_id\":\"" + prmThemeId.ToString() + "\"}}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // For shop 15 and theme 3 the payload is
                        // [{"json":{"shop_id":"15","theme_id":"3"}}] before encryption.
                        result = web.UploadString(Url + "table:t_shop_theme/mode:select/", "json=" + EncryptJsonString(json));
                        result = DecryptJsonString(result);
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result != "")
                {
                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    // JavaScriptSerializer produces one dictionary for each object in the reply
                    // array.
                    List<Dictionary<string, object>> json_deserialized = serializer.Deserialize<List<Dictionary<string, object>>>(result);

                    if (json_deserialized.Count > 0)
                    {
                        foreach (Dictionary<string, object> data in json_deserialized)
                        {
                            string shopId = (string)data["shop_id"];
                            string themeId = (string)data["theme_id"];
                            string timeRankTimerExists = (string)data["timerank_timer_exists"];
                            string registDate = (string)data["regist_date"];
                            string updateDate = (string)data["update_date"];

                            //エラーチェック用
                            StringBuilder errorMessage = new StringBuilder();

                            ShopThemeEntity ent = new ShopThemeEntity();

                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(shopId))
                            {
                                long lngVal = 0;
                                if (long.TryParse(shopId, out lngVal))
                                {
                                    ent.ShopID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + shopId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です" + "\r\n");
                            }
                            //数値文字列をlongに変換する
                            if (!string.IsNullOrEmpty(themeId))
                            {
                                long lngVal = 0;
                                if (long.TryParse(themeId, out lngVal))
                                {
                                    ent.ThemeID = lngVal;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + themeId + "]" + "\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です" + "\r\n");
                            }
                            ent.TimeRankTimerExists = timeRankTimerExists;
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(registDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(registDate, out wkDate))
                                {
                                    ent.RegistDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + registDate + "]" + "\r\n");
                                }
                            }
                            //日時文字列をDateTimeに変換する
                            if (!string.IsNullOrEmpty(updateDate))
                            {
                                DateTime wkDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(updateDate, out wkDate))
                                {
                                    ent.UpdateDate = wkDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + updateDate + "]" + "\r\n");
                                }
                            }

                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append("ShopID[" + shopId + "]ThemeID[" + themeId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                                continue;
                            }

                            //一覧に追加
                            list.Add(ent);

                        }
                    }
                    // Success only means a reply parsed; it says nothing about whether the pair
                    // exists.
                    success = true;

                    break;
                }
            }

            if (success == false)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }

            // An empty list covers no matching rows, all rows skipped and a failed request alike;
            // only the last of these is logged.
            return list;
        }

        /// <summary>
        /// t_shop_theme更新
        /// </summary>
        /// <param name="prmShopTheme">更新するショップテーマ情報</param>
        public static void UpdateShopTheme(ShopThemeEntity prmShopTheme)
        {

            // Returns nothing, so a failure shows only in the 更新失敗 log.
            bool success = false;
            string result = "";
            string json = "";

            for (int i = 0; i < 5; i++)
            {

                // The entity is serialized once for each attempt, always to the same text.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ShopThemeEntity));
                // メモリストリームへJSONのシリアライズ変換
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, prmShopTheme);
                    json = Encoding.UTF8.GetString(stream.ToArray());
                }
                // ConvertDateFormat's output becomes the json part of the request.
                json = ConvertDateFormat(json);

                // Unlike the theme update, the payload carries a separate key object built from
                // the entity's own ShopID and ThemeID. For ShopID 15 and ThemeID 3 it reads
                // [{"key":{"shop_id":"15","theme_id":"3"},"json":{...}}].
                json = "[{\"key\":{\"shop_id\":\"" + prmShopTheme.ShopID.ToString() + "\",\"theme_id\":\"" + prmShopTheme.ThemeID.ToString() + "\"},\"json\":" + json + "}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The reply is compared raw, and only "0" counts as success.
                        result = web.UploadString(Url + "table:t_shop_theme/mode:update/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result == "0")
                {
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                Log.Output(Log.LogKindError, "更新失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }
        }
        /// <summary>
        /// t_shop_theme挿入
        /// </summary>
        /// <param name="prmShopTheme">挿入するショップテーマ情報</param>
        public static void InsertShopTheme(ShopThemeEntity prmShopTheme)
        {

            // Same payload shape as UpdateShopTheme, key object included, but sent to mode:insert.
            // On failure it logs under the same 更新失敗 label as the update.
            bool success = false;
            string result = "";
            string json = "";

            for (int i = 0; i < 5; i++)
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ShopThemeEntity));
                // メモリストリームへJSONのシリアライズ変換
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, prmShopTheme);

                    json = Encoding.UTF8.GetString(stream.ToArray());
                }
                json = ConvertDateFormat(json);

                // For ShopID 15 and ThemeID 3 the key part reads {"shop_id":"15","theme_id":"3"},
                // built from the same entity that is serialized into json.
                json = "[{\"key\":{\"shop_id\":\"" + prmShopTheme.ShopID.ToString() + "\",\"theme_id\":\"" + prmShopTheme.ThemeID.ToString() + "\"},\"json\":" + json + "}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // The encrypted payload goes to table:t_shop_theme/mode:insert/, and the
                        // reply is compared raw.
                        result = web.UploadString(Url + "table:t_shop_theme/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result == "0")
                {
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                // The logged json includes both the key object and the serialized entity.
                Log.Output(Log.LogKindError, "更新失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }
        }

        /// <summary>
        /// t_shop_theme削除
        /// </summary>
        /// <param name="prmShopId">削除する店舗ID</param>
        /// <param name="prmThemeId">削除するテーマID</param>
        /// <returns>成否(Trueが成功)</returns>
        public static bool DeleteShopTheme(long prmShopId, long prmThemeId)
        {
            // Returns true only after a raw reply of exactly "0". It returns false after five
            // exceptions or non-"0" replies, with the last one logged.
            bool success = false;
            string result = "";
            string json = "";

            for (int i = 0; i < 5; i++)
            {
                //Json生成
                json = "[{\"json\":{\"shop_id\":\"" + prmShopId.ToString() + "\",\"theme_id\":\"" + prmThemeId.ToString() + "\"}}]";

                //URLにデータ送信
                using (var web = GetWebClient())
                {
                    web.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    try
                    {
                        // Both ids go into the payload; for 15 and 3 it is
                        // [{"json":{"shop_id":"15","theme_id":"3"}}]. There is no key object,
                        // unlike the shop theme update and insert.
                        result = web.UploadString(Url + "table:t_shop_theme/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception e)
                    {
                        result = e.ToString();
                        continue;
                    }
                }

                //json解析
                if (result == "0")
                {
                    success = true;
                    break;
                }
            }

            if (success == false)
            {
                // The caller also receives false, so the log is not the only sign of failure here.
                Log.Output(Log.LogKindError, "削除失敗", "json:" + "\r\n" + json + "\r\n" + "Response:" + "\r\n" + result, false);
            }

            return success;
        }
        #endregion
        #endregion
    }
}
#endregion
