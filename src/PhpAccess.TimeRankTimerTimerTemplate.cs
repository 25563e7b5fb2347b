/*
 * Reads and writes rows of two server-side tables, t_timerank_timer and t_timer_template, by
 * POSTing to a PHP endpoint under Url whose path names the table and the mode (select, insert,
 * update or delete). Every method builds a JSON array payload, encrypts it with EncryptJsonString
 * and sends it as the single form field json from a new WebClient per attempt, with at most five
 * attempts. The select methods decrypt the reply, deserialize it into a list of dictionaries,
 * validate each field into an entity and return the first row that passes, or a default entity.
 * Insert, update and delete count only the exact reply "0" as success. When no attempt succeeds,
 * the last payload and reply are logged through Log.Output; only the shop-level delete also
 * returns the outcome to its caller.
 */
namespace ValriTia
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Web.Script.Serialization;

    /// <summary>
    /// PHP呼び出しクラス
    /// </summary>
    public static partial class PhpAccess
    {
        /// <summary>
        /// タイムランクタイマー選択
        /// </summary>
        /// <returns>タイムランクタイマークラス[TimeRankTimerEntity]</returns>
        /// <param name="prmShopId">ショップID</param>
        /// <param name="prmThemeId">テーマID</param>
        /// <param name="prmThemeType">テーマタイプ</param>
        /// <param name="prmTimerId">タイマーID</param>
        public static TimeRankTimerEntity SelectTimeRankTimer(long prmShopId, long prmThemeId, string prmThemeType, int prmTimerId)
        {
            // 1回で取得できたか
            bool isOk = false;

            // 呼び出しレスポンス
            string resp = "";

            // JSON文字列
            string json = "";

            // 戻り値初期化
            TimeRankTimerEntity result = new TimeRankTimerEntity();

            // エラー時５回リトライ
            for (int retry = 0; retry < 5; retry++)
            {
                // JSON文字列作成
                json = "[{\"json\":{" +
                    "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
                    ",\"theme_id\":\"" + prmThemeId.ToString() + "\"" +
                    ",\"theme_type\":\"" + prmThemeType + "\"" +
                    ",\"timer_id\":\"" + prmTimerId.ToString() + "\"" +
                "}}]";

                // WEBクライアント作成
                using (WebClient webClient = GetWebClient())
                {
                    // Content-Typeヘッダを適切に設定
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    // POST送信する文字列を作る
                    try
                    {
                        // The PHP side picks table and operation from the path segments
                        // "table:t_timerank_timer/mode:select/", and the body is one form field,
                        // json=, holding the encrypted payload. Every identifier is sent as a
                        // quoted JSON string, so shop 12, theme 3, type "A" and timer 7 produce
                        // [{"json":{"shop_id":"12","theme_id":"3","theme_type":"A","timer_id":"7"}}]
                        // before encryption.
                        resp = webClient.UploadString(Url + "table:t_timerank_timer/mode:select/", "json=" + EncryptJsonString(json));
                        // Select replies come back encrypted and must be decrypted before parsing.
                        // Both this call and UploadString sit inside the try, so an exception from
                        // either is handled by the same retry path below.
                        resp = DecryptJsonString(resp);
                    }
                    catch (Exception ex)
                    {
                        // The exception text is kept in resp so the failure log after the loop can
                        // show what went wrong on the last attempt. continue then skips the
                        // parsing step and starts the next attempt.
                        resp = ex.ToString();
                        // An exception on the fifth attempt ends the loop with isOk still false,
                        // which triggers the failure log below.
                        continue;
                    }
                }

                // データ取得出来たか
                if (resp != "")
                {
                    // JSON文字列を変換
                    JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                    // The reply is expected to be a JSON array of objects, one object per row, and
                    // JavaScriptSerializer turns each object into a string-keyed dictionary. An
                    // empty array yields Count 0 and leaves result as the default entity
                    // constructed before the loop.
                    var jsonArray = jsonSerializer.Deserialize<List<Dictionary<string, object>>>(resp);

                    // データ存在するか
                    if (jsonArray.Count > 0)
                    {
                        // 取得したデータ分ループ
                        foreach (Dictionary<string, object> jsonData in jsonArray)
                        {
                            // 各データ取得変換
                            string tempShopId = (string)jsonData["shop_id"]; // ショップID string
                            // Each value is read by key and cast to string, so the server has to
                            // send these fields as JSON strings, just as the request sends them. A
                            // JSON null becomes a null string, and the IsNullOrEmpty checks below
                            // treat it the same way as an empty one.
                            string tempThemeId = (string)jsonData["theme_id"]; // テーマID string
                            string tempThemeType = (string)jsonData["theme_type"]; // テーマタイプ string
                            string tempThemeTimerId = (string)jsonData["timer_id"]; // タイマーID string
                            string tempThemeTimer = (string)jsonData["time"]; // テーマタイマー string
                            string tempThemeRegistDate = (string)jsonData["regist_date"]; // 作成日時 string
                            string tempThemeUpdateDate = (string)jsonData["update_date"]; // 更新日時 string

                            // エラーメッセージ作成用
                            StringBuilder errorMessage = new StringBuilder();

                            // 各データチェック
                            TimeRankTimerEntity timeRankTimer = new TimeRankTimerEntity();
                            // shop_id is required. An empty or missing value is logged as empty,
                            // and a value that is not a valid Int64 is logged together with its
                            // text. Either case makes the whole row rejected.
                            if (!String.IsNullOrEmpty(tempShopId))
                            {
                                // The starting value does not matter, because TryParse always
                                // assigns its out parameter, setting it to 0 when parsing fails.
                                // The entity property is set only on success.
                                long resultLong = 0;
                                if (Int64.TryParse(tempShopId, out resultLong))
                                {
                                    timeRankTimer.ShopID = resultLong;
                                }
                                else
                                {
                                    // Messages build up in errorMessage, one per line ending in
                                    // CRLF. All checks run even after a failure, so a single log
                                    // entry lists every problem in the row, for example a bad
                                    // shop_id and a missing theme_type together.
                                    errorMessage.Append("shop_idエラー[" + tempShopId + "]\r\n");
                                }
                            }
                            else
                            {
                                // An empty shop_id counts as an error like an unparsable one, so a
                                // row without a shop can never become the result.
                                errorMessage.Append("shop_idが空です\r\n");
                            }
                            if (!String.IsNullOrEmpty(tempThemeId))
                            {
                                long resultLong = 0;
                                if (Int64.TryParse(tempThemeId, out resultLong))
                                {
                                    timeRankTimer.ThemeID = resultLong;
                                }
                                else
                                {
                                    errorMessage.Append("theme_idエラー[" + tempThemeId + "]\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("theme_idが空です\r\n");
                            }
                            // theme_type is required but kept as text with no format check, so any
                            // non-empty string is accepted.
                            if (!String.IsNullOrEmpty(tempThemeType))
                            {
                                timeRankTimer.ThemeType = tempThemeType;
                            }
                            else
                            {
                                errorMessage.Append("theme_typeが空です\r\n");
                            }
                            // timer_id has to fit in Int32, unlike the Int64 shop and theme IDs. A
                            // value such as "3000000000" fails TryParse, is logged with its text
                            // and rejects the row.
                            if (!String.IsNullOrEmpty(tempThemeTimerId))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempThemeTimerId, out resultInt))
                                {
                                    timeRankTimer.TimerID = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("timer_idエラー[" + tempThemeTimerId + "]\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("timer_idが空です\r\n");
                            }
                            // time is copied as it arrives, with no check, so null or empty is
                            // accepted and cannot reject the row.
                            timeRankTimer.Time = tempThemeTimer;
                            // regist_date is optional. When it is empty the entity keeps whatever
                            // default RegistDate has, and only a non-empty value that
                            // DateTime.TryParse cannot read with the current culture is an error.
                            if (!String.IsNullOrEmpty(tempThemeRegistDate))
                            {
                                // The NullDate initial value is overwritten by TryParse in every
                                // case, so it never reaches the entity. RegistDate is assigned
                                // only when parsing succeeds.
                                DateTime resultDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(tempThemeRegistDate, out resultDate))
                                {
                                    timeRankTimer.RegistDate = resultDate;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + tempThemeRegistDate + "]\r\n");
                                }
                            }
                            // update_date follows the same rule as regist_date: it may be absent,
                            // but if present it has to parse.
                            if (!String.IsNullOrEmpty(tempThemeUpdateDate))
                            {
                                DateTime resultDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(tempThemeUpdateDate, out resultDate))
                                {
                                    timeRankTimer.UpdateDate = resultDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + tempThemeUpdateDate + "]\r\n");
                                }
                            }
                            // エラーメッセージに文字列があったらログを出してスキップ
                            if (!String.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                // The final line names the row's shop and timer IDs as raw text,
                                // so a row can be identified in the log even when those IDs
                                // themselves failed to parse.
                                errorMessage.Append("ShopID[" + tempShopId + "]TimerID[" + tempThemeTimerId + "]データをスキップします");
                                // A rejected row is logged and then skipped. The foreach moves on
                                // to the next row, so a later valid row can still become the
                                // result.
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                            }
                            else
                            {
                                // The first row that passes every check replaces the default
                                // result. The break stops the scan, so any later rows are ignored.
                                result = timeRankTimer;
                                break; // jsonの処理としては１件しか来ない
                            }
                        }
                    }
                    // Any non-empty reply ends the retry loop as a success, even when the array
                    // was empty or every row was rejected. In those cases the caller gets the
                    // default entity with no failure log, only the per-row data-error entries.
                    isOk = true;
                    break;
                }
            }

            // isOk stays false only when all five attempts either threw or returned an empty
            // string. The log then holds the payload and the last reply, which may be exception
            // text or empty.
            if (!isOk)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + resp, false);
            }

            // Callers always receive an entity, never null. A default-constructed one stands for
            // no data, failed rows and transport failure alike.
            return result;
        }

        /// <summary>
        /// タイムランクタイマー更新
        /// </summary>
        /// <param name="prmTimeRankTimer">タイムランクタイマークラス[TimeRankTimerEntity]</param>
        public static void UpdateTimeRankTimer(TimeRankTimerEntity prmTimeRankTimer)
        {
            // 1回で取得できたか
            bool isOk = false;

            // 呼び出しレスポンス
            string resp = "";

            // JSON文字列
            string json = "";

            // エラー時５回リトライ
            for (int retry = 0; retry < 5; retry++)
            {
                // JSONフォーマットに変換
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(TimeRankTimerEntity));
                // The whole entity is serialized with DataContractJsonSerializer, so which
                // properties are sent and under which JSON names is decided by the data contract
                // on TimeRankTimerEntity. The stream is disposed at the end of each attempt.
                using (System.IO.MemoryStream output = new System.IO.MemoryStream())
                {
                    dataContractJsonSerializer.WriteObject(output, prmTimeRankTimer);
                    // The bytes are decoded as UTF-8, matching the serializer's output encoding.
                    // The next step passes the text to ConvertDateFormat before wrapping, so the
                    // date rewrite sees only the entity JSON and not the key object added
                    // afterwards.
                    json = Encoding.UTF8.GetString(output.ToArray());
                }

                // 日時のフォーマットを修正
                json = ConvertDateFormat(json);

                // さらに1重くくる
                json = "[{\"key\":{" +
                    "\"shop_id\":\"" + prmTimeRankTimer.ShopID.ToString() + "\"" +
                    ",\"theme_id\":\"" + prmTimeRankTimer.ThemeID.ToString() + "\"" +
                    ",\"theme_type\":\"" + prmTimeRankTimer.ThemeType + "\"" +
                    ",\"timer_id\":\"" + prmTimeRankTimer.TimerID.ToString() + "\"" +
                "},\"json\":" + json + "}]";

                // WEBクライアント作成
                using (WebClient webClient = GetWebClient())
                {
                    // Content-Typeヘッダを適切に設定
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    // POST送信する文字列を作る
                    try
                    {
                        // The update payload carries two parts: "key", holding the shop, theme,
                        // theme type and timer values taken from the entity itself, and "json",
                        // holding the serialized entity. Unlike a select, the reply is used
                        // without decryption.
                        resp = webClient.UploadString(Url + "table:t_timerank_timer/mode:update/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        // As in the select methods, the exception text is kept for the final log,
                        // and continue skips the "0" check for this attempt.
                        resp = ex.ToString();
                        continue;
                    }
                }
                // Only the literal reply "0" is success. Any other text, including an empty reply
                // or an error message from the PHP side, leads to another attempt until five have
                // been made.
                if (resp == "0")
                {
                    isOk = true;
                    break;
                }
            }

            // The log shows the full wrapped JSON as it was before encryption, not the encrypted
            // form that was actually posted.
            if (!isOk)
            {
                Log.Output(Log.LogKindError, "更新失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + resp, false);
            }
        }

        /// <summary>
        /// タイムランクタイマー挿入
        /// </summary>
        /// <param name="prmTimeRankTimer">タイムランクタイマークラス[TimeRankTimerEntity]</param>
        public static void InsertTimeRankTimer(TimeRankTimerEntity prmTimeRankTimer)
        {
            // 1回で取得できたか
            bool isOk = false;

            // 呼び出しレスポンス
            string resp = "";

            // JSON文字列
            string json = "";

            // エラー時５回リトライ
            for (int retry = 0; retry < 5; retry++)
            {
                // JSONフォーマットに変換
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(TimeRankTimerEntity));
                // Serialization is repeated on every attempt even though the entity does not
                // change, so each attempt sends the same payload and the logged json matches what
                // was last sent.
                using (System.IO.MemoryStream output = new System.IO.MemoryStream())
                {
                    dataContractJsonSerializer.WriteObject(output, prmTimeRankTimer);
                    // UTF-8 decoding of the serializer output comes before the date-format
                    // conversion, which works on text.
                    json = Encoding.UTF8.GetString(output.ToArray());
                }

                // 日時のフォーマットを修正
                json = ConvertDateFormat(json);

                // さらに1重くくる
                json = "[{\"json\":" + json + "}]";

                // WEBクライアント作成
                using (WebClient webClient = GetWebClient())
                {
                    // Content-Typeヘッダを適切に設定
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    // POST送信する文字列を作る
                    try
                    {
                        // The insert payload wraps only the serialized entity as "json", with no
                        // separate "key" object. The table and operation again come from the URL
                        // path.
                        resp = webClient.UploadString(Url + "table:t_timerank_timer/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        resp = ex.ToString();
                        continue;
                    }
                }
                // As with update, success is only the exact reply "0". The method returns nothing,
                // so callers cannot tell whether the insert happened except through the error log.
                if (resp == "0")
                {
                    isOk = true;
                    break;
                }
            }

            if (!isOk)
            {
                // Logged once, after the fifth failed attempt, with the last payload and reply.
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + resp, false);
            }
        }

        /// <summary>
        /// タイムランクタイマー削除（ショップ単位）
        /// </summary>
        /// <param name="prmShopId">ショップID</param>
        /// <returns>成功か</returns>
        public static bool DeleteTimeRankTimer(long prmShopId)
        {
            // 1回で取得できたか
            bool isOk = false;

            // 呼び出しレスポンス
            string resp = "";

            // JSON文字列
            string json = "";

            // エラー時５回リトライ
            for (int retry = 0; retry < 5; retry++)
            {
                // JSON文字列作成
                json = "[{\"json\":{" +
                    "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
                "}}]";

                // WEBクライアント作成
                using (WebClient webClient = GetWebClient())
                {
                    // Content-Typeヘッダを適切に設定
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    // POST送信する文字列を作る
                    try
                    {
                        // Sends only shop_id, so the request covers every row of that shop. The
                        // theme overload below posts to the same delete path with a theme_id added
                        // to narrow it.
                        resp = webClient.UploadString(Url + "table:t_timerank_timer/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        resp = ex.ToString();
                        continue;
                    }
                }
                // Success requires the exact reply "0". Any other reply or an exception leads to
                // another attempt, for at most five in total.
                if (resp == "0")
                {
                    isOk = true;
                    break;
                }
            }

            if (!isOk)
            {
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + resp, false);
            }

            // This is the only write method here that returns its outcome: true after a "0" reply,
            // false after five failed attempts, which have also been logged.
            return isOk;
        }

        /// <summary>
        /// タイムランクタイマー削除（テーマ単位）
        /// </summary>
        /// <param name="prmShopId">ショップID</param>
        /// <param name="prmThemeId">テーマID</param>
        public static void DeleteTimeRankTimer(long prmShopId, long prmThemeId)
        {
            // 1回で取得できたか
            bool isOk = false;

            // 呼び出しレスポンス
            string resp = "";

            // JSON文字列
            string json = "";

            // エラー時５回リトライ
            for (int retry = 0; retry < 5; retry++)
            {
                // JSON文字列作成
                json = "[{\"json\":{" +
                    "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
                    ",\"theme_id\":\"" + prmThemeId.ToString() + "\"" +
                "}}]";

                // WEBクライアント作成
                using (WebClient webClient = GetWebClient())
                {
                    // Content-Typeヘッダを適切に設定
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    // POST送信する文字列を作る
                    try
                    {
                        // Same endpoint as the shop-level delete, and the payload differs only by
                        // the added theme_id. The outcome is logged on failure but not returned.
                        resp = webClient.UploadString(Url + "table:t_timerank_timer/mode:delete/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        resp = ex.ToString();
                        continue;
                    }
                }
                // Stops retrying on the first "0" reply, so at most one delete request is ever
                // answered with success.
                if (resp == "0")
                {
                    isOk = true;
                    break;
                }
            }

            if (!isOk)
            {
                // Unlike the shop-level overload, this failure is visible only in the log.
                Log.Output(Log.LogKindError, "削除失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + resp, false);
            }
        }

        /// <summary>
        /// タイマーテンプレート選択
        /// </summary>
        /// <returns>タイマーテンプレートクラス[TimerTemplateEntity]</returns>
        /// <param name="prmShopId">ショップID</param>
        /// <param name="prmContentId">コンテンツID</param>
        /// <param name="prmYoubiId">曜日ID</param>
        public static TimerTemplateEntity SelectTimerTemplate(long prmShopId, string prmContentId, string prmYoubiId)
        {
            // 1回で取得できたか
            bool isOk = false;

            // 呼び出しレスポンス
            string resp = "";

            // JSON文字列
            string json = "";

            // 戻り値初期化
            TimerTemplateEntity result = new TimerTemplateEntity();

            // DBには０埋めしていないので初期化時に入れておく
            result.KuusekiId1 = "0";
            // These "0" values remain only when the default result is returned, meaning an empty
            // array, all rows rejected or transport failure. A row that passes validation replaces
            // result with a new entity whose KuusekiId fields come straight from the reply.
            result.KuusekiId2 = "0";
            result.KuusekiId3 = "0";
            result.KuusekiId4 = "0";
            result.KuusekiId5 = "0";
            result.KuusekiId6 = "0";
            result.KuusekiId7 = "0";
            result.KuusekiId8 = "0";
            result.KuusekiId9 = "0";
            result.KuusekiId10 = "0";
            result.KuusekiId11 = "0";
            result.KuusekiId12 = "0";
            result.KuusekiId13 = "0";
            result.KuusekiId14 = "0";
            result.KuusekiId15 = "0";
            result.KuusekiId16 = "0";
            result.KuusekiId17 = "0";
            result.KuusekiId18 = "0";
            result.KuusekiId19 = "0";
            result.KuusekiId20 = "0";
            result.KuusekiId21 = "0";
            result.KuusekiId22 = "0";
            result.KuusekiId23 = "0";
            result.KuusekiId24 = "0";

            // エラー時５回リトライ
            for (int retry = 0; retry < 5; retry++)
            {
                // JSON文字列作成
                json = "[{\"json\":{" +
                    "\"shop_id\":\"" + prmShopId.ToString() + "\"" +
                    ",\"content_id\":\"" + prmContentId + "\"" +
                    ",\"youbi_id\":\"" + prmYoubiId + "\"" +
                "}}]";

                // WEBクライアント作成
                using (WebClient webClient = GetWebClient())
                {
                    // Content-Typeヘッダを適切に設定
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    // POST送信する文字列を作る
                    try
                    {
                        // The selection key is shop, content and day, all sent as quoted strings.
                        // content_id and youbi_id are placed into the JSON text as given, without
                        // conversion.
                        resp = webClient.UploadString(Url + "table:t_timer_template/mode:select/", "json=" + EncryptJsonString(json));
                        // The reply is decrypted as in SelectTimeRankTimer, inside the same try,
                        // so a failure here also counts as a failed attempt.
                        resp = DecryptJsonString(resp);
                    }
                    catch (Exception ex)
                    {
                        resp = ex.ToString();
                        continue;
                    }
                }

                // データ取得出来たか
                if (resp != "")
                {
                    // JSON文字列を変換
                    JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                    // Each row is expected as an object with string values for all of the fields
                    // read below.
                    var jsonArray = jsonSerializer.Deserialize<List<Dictionary<string, object>>>(resp);

                    // データ存在するか
                    if (jsonArray.Count > 0)
                    {
                        // 取得したデータ分ループ
                        foreach (Dictionary<string, object> jsonData in jsonArray)
                        {
                            // 各データ取得変換
                            string tempShopId = (string)jsonData["shop_id"]; // 店舗ID string
                            // content_id and youbi_id are read as text and stay strings in the
                            // entity, unlike shop_id, which is parsed to Int64.
                            string tempContentId = (string)jsonData["content_id"]; // コンテンツID string
                            string tempYoubiId = (string)jsonData["youbi_id"]; // 曜日ID string
                            string tempValid = (string)jsonData["valid"]; // 有効の有無 string
                            string tempTime1 = (string)jsonData["time1"]; // 時間1 string
                            string tempTime2 = (string)jsonData["time2"]; // 時間2 string
                            string tempTime3 = (string)jsonData["time3"]; // 時間3 string
                            string tempTime4 = (string)jsonData["time4"]; // 時間4 string
                            string tempTime5 = (string)jsonData["time5"]; // 時間5 string
                            string tempTime6 = (string)jsonData["time6"]; // 時間6 string
                            string tempTime7 = (string)jsonData["time7"]; // 時間7 string
                            string tempTime8 = (string)jsonData["time8"]; // 時間8 string
                            string tempTime9 = (string)jsonData["time9"]; // 時間9 string
                            string tempTime10 = (string)jsonData["time10"]; // 時間10 string
                            string tempTime11 = (string)jsonData["time11"]; // 時間11 string
                            string tempTime12 = (string)jsonData["time12"]; // 時間12 string
                            string tempTime13 = (string)jsonData["time13"]; // 時間13 string
                            string tempTime14 = (string)jsonData["time14"]; // 時間14 string
                            string tempTime15 = (string)jsonData["time15"]; // 時間15 string
                            string tempTime16 = (string)jsonData["time16"]; // 時間16 string
                            string tempTime17 = (string)jsonData["time17"]; // 時間17 string
                            string tempTime18 = (string)jsonData["time18"]; // 時間18 string
                            string tempTime19 = (string)jsonData["time19"]; // 時間19 string
                            string tempTime20 = (string)jsonData["time20"]; // 時間20 string
                            string tempTime21 = (string)jsonData["time21"]; // 時間21 string
                            string tempTime22 = (string)jsonData["time22"]; // 時間22 string
                            string tempTime23 = (string)jsonData["time23"]; // 時間23 string
                            string tempTime24 = (string)jsonData["time24"]; // 時間24 string
                            // The 24 sub-content IDs are read as plain strings and copied later
                            // without any check.
                            string tempSubContentId1 = (string)jsonData["sub_content_id1"]; // サブコンテンツID1 string
                            string tempSubContentId2 = (string)jsonData["sub_content_id2"]; // サブコンテンツID2 string
                            string tempSubContentId3 = (string)jsonData["sub_content_id3"]; // サブコンテンツID3 string
                            string tempSubContentId4 = (string)jsonData["sub_content_id4"]; // サブコンテンツID4 string
                            string tempSubContentId5 = (string)jsonData["sub_content_id5"]; // サブコンテンツID5 string
                            string tempSubContentId6 = (string)jsonData["sub_content_id6"]; // サブコンテンツID6 string
                            string tempSubContentId7 = (string)jsonData["sub_content_id7"]; // サブコンテンツID7 string
                            string tempSubContentId8 = (string)jsonData["sub_content_id8"]; // サブコンテンツID8 string
                            string tempSubContentId9 = (string)jsonData["sub_content_id9"]; // サブコンテンツID9 string
                            string tempSubContentId10 = (string)jsonData["sub_content_id10"]; // サブコンテンツID10 string
                            string tempSubContentId11 = (string)jsonData["sub_content_id11"]; // サブコンテンツID11 string
                            string tempSubContentId12 = (string)jsonData["sub_content_id12"]; // サブコンテンツID12 string
                            string tempSubContentId13 = (string)jsonData["sub_content_id13"]; // サブコンテンツID13 string
                            string tempSubContentId14 = (string)jsonData["sub_content_id14"]; // サブコンテンツID14 string
                            string tempSubContentId15 = (string)jsonData["sub_content_id15"]; // サブコンテンツID15 string
                            string tempSubContentId16 = (string)jsonData["sub_content_id16"]; // サブコンテンツID16 string
                            string tempSubContentId17 = (string)jsonData["sub_content_id17"]; // サブコンテンツID17 string
                            string tempSubContentId18 = (string)jsonData["sub_content_id18"]; // サブコンテンツID18 string
                            string tempSubContentId19 = (string)jsonData["sub_content_id19"]; // サブコンテンツID19 string
                            string tempSubContentId20 = (string)jsonData["sub_content_id20"]; // サブコンテンツID20 string
                            string tempSubContentId21 = (string)jsonData["sub_content_id21"]; // サブコンテンツID21 string
                            string tempSubContentId22 = (string)jsonData["sub_content_id22"]; // サブコンテンツID22 string
                            string tempSubContentId23 = (string)jsonData["sub_content_id23"]; // サブコンテンツID23 string
                            string tempSubContentId24 = (string)jsonData["sub_content_id24"]; // サブコンテンツID24 string
                            // The 24 template IDs are read as strings here and parsed to Int32
                            // further down.
                            string tempTemplateId1 = (string)jsonData["template_id1"]; // テンプレートID1 string
                            string tempTemplateId2 = (string)jsonData["template_id2"]; // テンプレートID2 string
                            string tempTemplateId3 = (string)jsonData["template_id3"]; // テンプレートID3 string
                            string tempTemplateId4 = (string)jsonData["template_id4"]; // テンプレートID4 string
                            string tempTemplateId5 = (string)jsonData["template_id5"]; // テンプレートID5 string
                            string tempTemplateId6 = (string)jsonData["template_id6"]; // テンプレートID6 string
                            string tempTemplateId7 = (string)jsonData["template_id7"]; // テンプレートID7 string
                            string tempTemplateId8 = (string)jsonData["template_id8"]; // テンプレートID8 string
                            string tempTemplateId9 = (string)jsonData["template_id9"]; // テンプレートID9 string
                            string tempTemplateId10 = (string)jsonData["template_id10"]; // テンプレートID10 string
                            string tempTemplateId11 = (string)jsonData["template_id11"]; // テンプレートID11 string
                            string tempTemplateId12 = (string)jsonData["template_id12"]; // テンプレートID12 string
                            string tempTemplateId13 = (string)jsonData["template_id13"]; // テンプレートID13 string
                            string tempTemplateId14 = (string)jsonData["template_id14"]; // テンプレートID14 string
                            string tempTemplateId15 = (string)jsonData["template_id15"]; // テンプレートID15 string
                            string tempTemplateId16 = (string)jsonData["template_id16"]; // テンプレートID16 string
                            string tempTemplateId17 = (string)jsonData["template_id17"]; // テンプレートID17 string
                            string tempTemplateId18 = (string)jsonData["template_id18"]; // テンプレートID18 string
                            string tempTemplateId19 = (string)jsonData["template_id19"]; // テンプレートID19 string
                            string tempTemplateId20 = (string)jsonData["template_id20"]; // テンプレートID20 string
                            string tempTemplateId21 = (string)jsonData["template_id21"]; // テンプレートID21 string
                            string tempTemplateId22 = (string)jsonData["template_id22"]; // テンプレートID22 string
                            string tempTemplateId23 = (string)jsonData["template_id23"]; // テンプレートID23 string
                            string tempTemplateId24 = (string)jsonData["template_id24"]; // テンプレートID24 string
                            // The 24 kuuseki IDs stay as strings and are copied unchanged, so a
                            // null here becomes null in the entity instead of the "0" given to the
                            // default result.
                            string tempKuusekiId1 = (string)jsonData["kuuseki_id1"]; // 空席確認ID1 string
                            string tempKuusekiId2 = (string)jsonData["kuuseki_id2"]; // 空席確認ID2 string
                            string tempKuusekiId3 = (string)jsonData["kuuseki_id3"]; // 空席確認ID3 string
                            string tempKuusekiId4 = (string)jsonData["kuuseki_id4"]; // 空席確認ID4 string
                            string tempKuusekiId5 = (string)jsonData["kuuseki_id5"]; // 空席確認ID5 string
                            string tempKuusekiId6 = (string)jsonData["kuuseki_id6"]; // 空席確認ID6 string
                            string tempKuusekiId7 = (string)jsonData["kuuseki_id7"]; // 空席確認ID7 string
                            string tempKuusekiId8 = (string)jsonData["kuuseki_id8"]; // 空席確認ID8 string
                            string tempKuusekiId9 = (string)jsonData["kuuseki_id9"]; // 空席確認ID9 string
                            string tempKuusekiId10 = (string)jsonData["kuuseki_id10"]; // 空席確認ID10 string
                            string tempKuusekiId11 = (string)jsonData["kuuseki_id11"]; // 空席確認ID11 string
                            string tempKuusekiId12 = (string)jsonData["kuuseki_id12"]; // 空席確認ID12 string
                            string tempKuusekiId13 = (string)jsonData["kuuseki_id13"]; // 空席確認ID13 string
                            string tempKuusekiId14 = (string)jsonData["kuuseki_id14"]; // 空席確認ID14 string
                            string tempKuusekiId15 = (string)jsonData["kuuseki_id15"]; // 空席確認ID15 string
                            string tempKuusekiId16 = (string)jsonData["kuuseki_id16"]; // 空席確認ID16 string
                            string tempKuusekiId17 = (string)jsonData["kuuseki_id17"]; // 空席確認ID17 string
                            string tempKuusekiId18 = (string)jsonData["kuuseki_id18"]; // 空席確認ID18 string
                            string tempKuusekiId19 = (string)jsonData["kuuseki_id19"]; // 空席確認ID19 string
                            string tempKuusekiId20 = (string)jsonData["kuuseki_id20"]; // 空席確認ID20 string
                            string tempKuusekiId21 = (string)jsonData["kuuseki_id21"]; // 空席確認ID21 string
                            string tempKuusekiId22 = (string)jsonData["kuuseki_id22"]; // 空席確認ID22 string
                            string tempKuusekiId23 = (string)jsonData["kuuseki_id23"]; // 空席確認ID23 string
                            string tempKuusekiId24 = (string)jsonData["kuuseki_id24"]; // 空席確認ID24 string
                            // Both dates are optional text, parsed later only when non-empty.
                            string tempRegistDate = (string)jsonData["regist_date"]; // 登録日 string
                            string tempUpdateDate = (string)jsonData["update_date"]; // 更新日 string

                            // エラーメッセージ作成用
                            StringBuilder errorMessage = new StringBuilder();

                            // 各データチェック
                            TimerTemplateEntity timerTemplate = new TimerTemplateEntity();
                            // shop_id is the only numeric required key in a template row. An empty
                            // or non-Int64 value rejects the row, with the same message format as
                            // in SelectTimeRankTimer.
                            if (!String.IsNullOrEmpty(tempShopId))
                            {
                                long resultLong = 0;
                                if (Int64.TryParse(tempShopId, out resultLong))
                                {
                                    timerTemplate.ShopID = resultLong;
                                }
                                else
                                {
                                    errorMessage.Append("shop_idエラー[" + tempShopId + "]\r\n");
                                }
                            }
                            else
                            {
                                errorMessage.Append("shop_idが空です\r\n");
                            }
                            // content_id is required, but any non-empty text is accepted.
                            if (!String.IsNullOrEmpty(tempContentId))
                            {
                                timerTemplate.ContentID = tempContentId;
                            }
                            else
                            {
                                errorMessage.Append("content_idが空です\r\n");
                            }
                            // youbi_id is required, but any non-empty text is accepted. Together
                            // with shop_id and content_id it is what the log line names when a row
                            // is skipped.
                            if (!String.IsNullOrEmpty(tempYoubiId))
                            {
                                timerTemplate.YoubiID = tempYoubiId;
                            }
                            else
                            {
                                errorMessage.Append("youbi_idが空です\r\n");
                            }
                            // Only the exact string "1" enables the template. "0", null, "true" or
                            // " 1" all give false, and this field never rejects a row.
                            timerTemplate.Valid = (tempValid == "1");
                            // The 24 time slots are copied without validation, so null or badly
                            // formatted values pass through unchanged.
                            timerTemplate.Time1 = tempTime1;
                            timerTemplate.Time2 = tempTime2;
                            timerTemplate.Time3 = tempTime3;
                            timerTemplate.Time4 = tempTime4;
                            timerTemplate.Time5 = tempTime5;
                            timerTemplate.Time6 = tempTime6;
                            timerTemplate.Time7 = tempTime7;
                            timerTemplate.Time8 = tempTime8;
                            timerTemplate.Time9 = tempTime9;
                            timerTemplate.Time10 = tempTime10;
                            timerTemplate.Time11 = tempTime11;
                            timerTemplate.Time12 = tempTime12;
                            timerTemplate.Time13 = tempTime13;
                            timerTemplate.Time14 = tempTime14;
                            timerTemplate.Time15 = tempTime15;
                            timerTemplate.Time16 = tempTime16;
                            timerTemplate.Time17 = tempTime17;
                            timerTemplate.Time18 = tempTime18;
                            timerTemplate.Time19 = tempTime19;
                            timerTemplate.Time20 = tempTime20;
                            timerTemplate.Time21 = tempTime21;
                            timerTemplate.Time22 = tempTime22;
                            timerTemplate.Time23 = tempTime23;
                            timerTemplate.Time24 = tempTime24;
                            // The sub-content IDs likewise pass through with no checks and cannot
                            // reject the row.
                            timerTemplate.SubContentID1 = tempSubContentId1;
                            timerTemplate.SubContentID2 = tempSubContentId2;
                            timerTemplate.SubContentID3 = tempSubContentId3;
                            timerTemplate.SubContentID4 = tempSubContentId4;
                            timerTemplate.SubContentID5 = tempSubContentId5;
                            timerTemplate.SubContentID6 = tempSubContentId6;
                            timerTemplate.SubContentID7 = tempSubContentId7;
                            timerTemplate.SubContentID8 = tempSubContentId8;
                            timerTemplate.SubContentID9 = tempSubContentId9;
                            timerTemplate.SubContentID10 = tempSubContentId10;
                            timerTemplate.SubContentID11 = tempSubContentId11;
                            timerTemplate.SubContentID12 = tempSubContentId12;
                            timerTemplate.SubContentID13 = tempSubContentId13;
                            timerTemplate.SubContentID14 = tempSubContentId14;
                            timerTemplate.SubContentID15 = tempSubContentId15;
                            timerTemplate.SubContentID16 = tempSubContentId16;
                            timerTemplate.SubContentID17 = tempSubContentId17;
                            timerTemplate.SubContentID18 = tempSubContentId18;
                            timerTemplate.SubContentID19 = tempSubContentId19;
                            timerTemplate.SubContentID20 = tempSubContentId20;
                            timerTemplate.SubContentID21 = tempSubContentId21;
                            timerTemplate.SubContentID22 = tempSubContentId22;
                            timerTemplate.SubContentID23 = tempSubContentId23;
                            timerTemplate.SubContentID24 = tempSubContentId24;
                            // Each template ID is optional: an empty value leaves the entity
                            // property at its default and is not an error. A non-empty value has
                            // to parse as Int32, or the row is rejected.
                            if (!String.IsNullOrEmpty(tempTemplateId1))
                            {
                                int resultInt = 0;
                                // For example "15" sets TemplateID1 to 15, while "1.5", "abc" or
                                // "2147483648" each add a template_id1 error line and make the row
                                // skipped.
                                if (Int32.TryParse(tempTemplateId1, out resultInt))
                                {
                                    timerTemplate.TemplateID1 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id1エラー[" + tempTemplateId1 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId2))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId2, out resultInt))
                                {
                                    timerTemplate.TemplateID2 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id2エラー[" + tempTemplateId2 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId3))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId3, out resultInt))
                                {
                                    timerTemplate.TemplateID3 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id3エラー[" + tempTemplateId3 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId4))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId4, out resultInt))
                                {
                                    timerTemplate.TemplateID4 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id4エラー[" + tempTemplateId4 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId5))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId5, out resultInt))
                                {
                                    timerTemplate.TemplateID5 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id5エラー[" + tempTemplateId5 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId6))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId6, out resultInt))
                                {
                                    timerTemplate.TemplateID6 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id6エラー[" + tempTemplateId6 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId7))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId7, out resultInt))
                                {
                                    timerTemplate.TemplateID7 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id7エラー[" + tempTemplateId7 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId8))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId8, out resultInt))
                                {
                                    timerTemplate.TemplateID8 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id8エラー[" + tempTemplateId8 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId9))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId9, out resultInt))
                                {
                                    timerTemplate.TemplateID9 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id9エラー[" + tempTemplateId9 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId10))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId10, out resultInt))
                                {
                                    timerTemplate.TemplateID10 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id10エラー[" + tempTemplateId10 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId11))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId11, out resultInt))
                                {
                                    timerTemplate.TemplateID11 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id11エラー[" + tempTemplateId11 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId12))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId12, out resultInt))
                                {
                                    timerTemplate.TemplateID12 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id12エラー[" + tempTemplateId12 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId13))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId13, out resultInt))
                                {
                                    timerTemplate.TemplateID13 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id13エラー[" + tempTemplateId13 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId14))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId14, out resultInt))
                                {
                                    timerTemplate.TemplateID14 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id14エラー[" + tempTemplateId14 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId15))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId15, out resultInt))
                                {
                                    timerTemplate.TemplateID15 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id15エラー[" + tempTemplateId15 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId16))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId16, out resultInt))
                                {
                                    timerTemplate.TemplateID16 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id16エラー[" + tempTemplateId16 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId17))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId17, out resultInt))
                                {
                                    timerTemplate.TemplateID17 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id17エラー[" + tempTemplateId17 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId18))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId18, out resultInt))
                                {
                                    timerTemplate.TemplateID18 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id18エラー[" + tempTemplateId18 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId19))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId19, out resultInt))
                                {
                                    timerTemplate.TemplateID19 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id19エラー[" + tempTemplateId19 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId20))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId20, out resultInt))
                                {
                                    timerTemplate.TemplateID20 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id20エラー[" + tempTemplateId20 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId21))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId21, out resultInt))
                                {
                                    timerTemplate.TemplateID21 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id21エラー[" + tempTemplateId21 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId22))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId22, out resultInt))
                                {
                                    timerTemplate.TemplateID22 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id22エラー[" + tempTemplateId22 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId23))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId23, out resultInt))
                                {
                                    timerTemplate.TemplateID23 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id23エラー[" + tempTemplateId23 + "]\r\n");
                                }
                            }
                            if (!String.IsNullOrEmpty(tempTemplateId24))
                            {
                                int resultInt = 0;
                                if (Int32.TryParse(tempTemplateId24, out resultInt))
                                {
                                    timerTemplate.TemplateID24 = resultInt;
                                }
                                else
                                {
                                    errorMessage.Append("template_id24エラー[" + tempTemplateId24 + "]\r\n");
                                }
                            }
                            // The kuuseki IDs are assigned even if null, so a row that passes
                            // validation does not inherit the "0" defaults set on the initial
                            // result.
                            timerTemplate.KuusekiId1 = tempKuusekiId1;
                            timerTemplate.KuusekiId2 = tempKuusekiId2;
                            timerTemplate.KuusekiId3 = tempKuusekiId3;
                            timerTemplate.KuusekiId4 = tempKuusekiId4;
                            timerTemplate.KuusekiId5 = tempKuusekiId5;
                            timerTemplate.KuusekiId6 = tempKuusekiId6;
                            timerTemplate.KuusekiId7 = tempKuusekiId7;
                            timerTemplate.KuusekiId8 = tempKuusekiId8;
                            timerTemplate.KuusekiId9 = tempKuusekiId9;
                            timerTemplate.KuusekiId10 = tempKuusekiId10;
                            timerTemplate.KuusekiId11 = tempKuusekiId11;
                            timerTemplate.KuusekiId12 = tempKuusekiId12;
                            timerTemplate.KuusekiId13 = tempKuusekiId13;
                            timerTemplate.KuusekiId14 = tempKuusekiId14;
                            timerTemplate.KuusekiId15 = tempKuusekiId15;
                            timerTemplate.KuusekiId16 = tempKuusekiId16;
                            timerTemplate.KuusekiId17 = tempKuusekiId17;
                            timerTemplate.KuusekiId18 = tempKuusekiId18;
                            timerTemplate.KuusekiId19 = tempKuusekiId19;
                            timerTemplate.KuusekiId20 = tempKuusekiId20;
                            timerTemplate.KuusekiId21 = tempKuusekiId21;
                            timerTemplate.KuusekiId22 = tempKuusekiId22;
                            timerTemplate.KuusekiId23 = tempKuusekiId23;
                            timerTemplate.KuusekiId24 = tempKuusekiId24;
                            // regist_date is optional. A non-empty value that DateTime.TryParse
                            // cannot read adds an error and rejects the row, while an empty one
                            // leaves RegistDate at its default.
                            if (!String.IsNullOrEmpty(tempRegistDate))
                            {
                                DateTime resultDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(tempRegistDate, out resultDate))
                                {
                                    timerTemplate.RegistDate = resultDate;
                                }
                                else
                                {
                                    errorMessage.Append("regist_dateエラー[" + tempRegistDate + "]\r\n");
                                }
                            }
                            // update_date follows the same optional-but-parsable rule as
                            // regist_date.
                            if (!String.IsNullOrEmpty(tempUpdateDate))
                            {
                                DateTime resultDate = CommonDefine.NullDate;
                                if (DateTime.TryParse(tempUpdateDate, out resultDate))
                                {
                                    timerTemplate.UpdateDate = resultDate;
                                }
                                else
                                {
                                    errorMessage.Append("update_dateエラー[" + tempUpdateDate + "]\r\n");
                                }
                            }
                            // エラーメッセージに文字列があったらログを出してスキップ
                            if (!String.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                // The final log line identifies the row by its shop, content and
                                // day values as raw text, whether or not they parsed.
                                errorMessage.Append("ShopID[" + tempShopId + "]ContentID[" + tempContentId + "]YoubiID[" + tempYoubiId + "]データをスキップします");
                                Log.Output(Log.LogKindError, "データエラー", errorMessage.ToString(), false);
                            }
                            else
                            {
                                // The first valid row wins and the scan ends here. If no row is
                                // valid, result keeps the default entity with its "0" kuuseki IDs.
                                result = timerTemplate;
                                break; // jsonの処理としては１件しか来ない
                            }
                        }
                    }
                    // As in SelectTimeRankTimer, any non-empty reply counts as success and stops
                    // the retries, whatever the rows contained.
                    isOk = true;
                    break;
                }
            }

            // Only reached after five attempts that threw or returned an empty string.
            if (!isOk)
            {
                Log.Output(Log.LogKindError, "取得失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + resp, false);
            }

            // Never null: callers get either the first valid row or the default entity with its
            // kuuseki IDs set to "0".
            return result;
        }

        /// <summary>
        /// タイマーテンプレート挿入
        /// </summary>
        /// <param name="prmTimerTemplate">タイマーテンプレートクラス[TimerTemplateEntity]</param>
        public static void InsertTimerTemplate(TimerTemplateEntity prmTimerTemplate)
        {
            // 1回で取得できたか
            bool isOk = false;

            // 呼び出しレスポンス
            string resp = "";

            // JSON文字列
            string json = "";

            // エラー時５回リトライ
            for (int retry = 0; retry < 5; retry++)
            {
                // JSONフォーマットに変換
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(TimerTemplateEntity));
                // The entity is serialized through its data contract. Only the entity JSON, not
                // the key object added afterwards, goes through ConvertDateFormat.
                using (System.IO.MemoryStream output = new System.IO.MemoryStream())
                {
                    dataContractJsonSerializer.WriteObject(output, prmTimerTemplate);
                    // The UTF-8 text is passed on to the date conversion and then wrapped.
                    json = Encoding.UTF8.GetString(output.ToArray());
                }

                // 日時のフォーマットを修正
                json = ConvertDateFormat(json);

                // さらに1重くくる
                json = "[{\"key\":{" +
                    "\"shop_id\":\"" + prmTimerTemplate.ShopID.ToString() + "\"" +
                    ",\"content_id\":\"" + prmTimerTemplate.ContentID + "\"" +
                    ",\"youbi_id\":\"" + prmTimerTemplate.YoubiID + "\"" +
                "},\"json\":" + json + "}]";

                // WEBクライアント作成
                using (WebClient webClient = GetWebClient())
                {
                    // Content-Typeヘッダを適切に設定
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    // POST送信する文字列を作る
                    try
                    {
                        // Unlike InsertTimeRankTimer, this insert payload has the same two-part
                        // form as UpdateTimeRankTimer: a "key" object with shop, content and day
                        // taken from the entity, followed by the serialized entity under "json".
                        resp = webClient.UploadString(Url + "table:t_timer_template/mode:insert/", "json=" + EncryptJsonString(json));
                    }
                    catch (Exception ex)
                    {
                        resp = ex.ToString();
                        continue;
                    }
                }
                // Success is only the exact reply "0". Anything else, or an exception, leads to
                // another attempt, for at most five in total.
                if (resp == "0")
                {
                    isOk = true;
                    break;
                }
            }

            if (!isOk)
            {
                // After five failures the wrapped, unencrypted payload and the last reply are
                // logged. Nothing is returned to the caller.
                Log.Output(Log.LogKindError, "挿入失敗", "json:\r\n" + json + "\r\nResponse:\r\n" + resp, false);
            }
        }
    }
}
