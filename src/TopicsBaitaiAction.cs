/*
 * Drives a shop's management web pages through a cookie-keeping web client held in Cwc. It signs
 * in, reads the remaining daily update count, reads hourly page views, posts the topics text
 * through an edit page and then a confirmation page, and copies access and call CSV reports to an
 * SFTP directory. Each public operation starts with LoginCheck, which calls Login to create Cwc
 * when needed and post the credentials; it then reads pages and ends with Logout. Their finally
 * blocks dispose Cwc and set it to null, so each operation, and each retry inside Post and GetCsv,
 * signs in again with a new client. Post and GetCsv return "0" on success and otherwise a code
 * string built from the login result, or from the message and code lists set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace ValriTia
{
    public class TopicsBaitaiAction : IBaitai
    {
        /// <summary>
        /// Host whose login form receives the credentials. Later pages are read from Url, and the
        /// cookie from this host's top page is registered for Url's host in Login.
        /// </summary>
        private string proUrl;
        protected string adminUrl;

        /// <summary>
        /// Session cookie that Login builds from the first Set-Cookie header of the proUrl top
        /// page. Each new Login replaces it.
        /// </summary>
        Cookie gnaviCookie = null;
        protected string ProxyIpForGurunavi = "203.0.113.10";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="prmId">ログインID</param>
        /// <param name="prmPassword">ログインパスワード</param>
        /// <param name="prmName">営業先名</param>
        public TopicsBaitaiAction(string prmId, string prmPassword, string prmName)
        {
            // 共通定義
            this.Enc = "utf-8";
            this.Seq = "Gn01";
            // The setting MediaSiteUrlRoot points all three at one other site (e.g. a test server).
            string urlRoot = System.Configuration.ConfigurationManager.AppSettings["MediaSiteUrlRoot"];
            // AppSettings gives null for a missing key, and only then do the three defaults below
            // apply. A setting that is present, even an empty one, replaces all three.
            this.Url = urlRoot ?? "https://manage.gnavi.co.jp/";
            this.proUrl = urlRoot ?? "https://pro.gnavi.co.jp/";
            this.adminUrl = urlRoot ?? "https://admin.gnavi.co.jp/";

            // パブリック変数格納
            this.LoginId = prmId;
            this.LoginPassword = prmPassword;
            this.Name = prmName;

            // POST処理固有定義
            this.UserAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64; Trident/7.0; rv:11.0) like Gecko";

            //ログインチェック確認文字列リスト
            this.LoginErrorCheckWordList = new List<string>() {
				 "ログインできませんでした"
				,"id=\"err-text\""
            };

            //POST結果確認文字列リスト
            this.PostSuccessWordList = new List<string>() {
                 "上記の内容で登録します"
                ,"topics_edit.php?countup=1"
            };

            //POSTエラー確認文字列リスト
            this.PostErrorCheckWordList = new List<string>{
                 "キャッチコピーが入力されていません" //エラー4000
                ,"掲載内容が入力されていません" //エラー4000
                ,"掲載内容は全角30文字以内で入力してください" //エラー4100
                ,"現在の登録内容と比べて、変更された箇所がありません" //エラー4600
                ,"この機能をご利用になるには、別途お申し込みが必要です" //エラー2000
                ,"このコンテンツをご利用いただくには、別途ご契約が必要です(トピックス)" //エラー2000
                ,"このコンテンツをご利用いただくには、別途ご契約が必要です(特集)" //エラー2000
                ,"お店の最新情報は全角120文字以内におさめてください" //エラー4100
                ,"お店の最新情報は改行できません"
                ,"本日の更新回数が24回に達したため" //5000
                ,"【特別枠】画像(左)：画像キャプションが入力されていません"
				,"【特別枠】画像(中央)：画像キャプションが入力されていません"
				,"【特別枠】画像(右)：画像キャプションが入力されていません"
				,"キャッチコピーは全角25文字以内で入力してください。"
				,"メイン画像：画像が選択されていません"
				,">このサービスは、本部の設定によりご利用いただく事ができません"
				,"トピックス内容が無いため、更新できません"
				,"残回数取得失敗"
				,"【特別枠】画像(左)：画像が選択されていません"
				,"【特別枠】画像(中央)：画像が選択されていません"
				,"【特別枠】画像(右)：画像が選択されていません"
				,"只今アクセスが集中しているため、"
				,"必須画像を設定して下さい"
				,"50文字以内の文字列を入力してください"
				,"規定の形式で入力してください"
                ,"画像おきばから重複画像の削除失敗"
            };
            //メッセージ一括リスト
            this.PostErrorCheckMessageList = new List<string>() {
                 "キャッチコピーが入力されていません"
                ,"掲載内容が入力されていません"
                ,"掲載内容は全角30文字以内で入力してください"
                ,"現在の登録内容と比べて、変更された箇所がありません"
                ,"この機能をご利用になるには、別途お申し込みが必要です"
                ,"このコンテンツをご利用いただくには、別途ご契約が必要です(トピックス)"
                ,"このコンテンツをご利用いただくには、別途ご契約が必要です(特集)"
                ,"お店の最新情報は全角120文字以内におさめてください"
                ,"お店の最新情報は改行できません"
                ,"本日の更新回数が24回に達したため"
                ,"【特別枠】画像(左)：画像キャプションが入力されていません"
                ,"【特別枠】画像(中央)：画像キャプションが入力されていません"
                ,"【特別枠】画像(右)：画像キャプションが入力されていません"
                ,"キャッチコピーは全角25文字以内で入力してください。"
                ,"メイン画像：画像が選択されていません"
                ,"本部の設定により、ご利用いただけません"
                ,"トピックス内容が無いため、更新できません"
                ,"残回数取得失敗"
                ,"【特別枠】画像(左)：画像が選択されていません"
                ,"【特別枠】画像(中央)：画像が選択されていません"
                ,"【特別枠】画像(右)：画像が選択されていません"
                ,"このコンテンツをご利用いただくには、別途ご契約が必要です(特集)"
                ,"必須画像を設定して下さい"
                ,"50文字以内の文字列を入力してください"
				,"規定の形式で入力してください"
                ,"画像おきばから重複画像の削除失敗"
            };

            //エラーコードリスト
            this.PostErrorCodeList = new List<string>() {
                 "4000"
                ,"4000"
                ,"4100"
                ,"4600"
                ,"2000"
                ,"2000"
                ,"2000"
                ,"4100"
                ,""
                ,"5000"
                ,"4400"
                ,"4400"
                ,"4400"
                ,"4100"
                ,"4400"
                ,"2100"
                ,"4000"
                ,"5100"
                ,"4400"
                ,"4400"
                ,"4400"
                ,"2000"
                ,"4400"
                ,"4100"
                ,"4300"
                ,"7100"
            };
        }

        /// <summary>
        /// ログイン処理
        /// </summary>
        /// <param name="prmIsProxy">プロキシ使用フラグ</param>
        /// <returns></returns>
        public override string Login(bool prmIsProxy = false)
        {
            // This holds the answer to the login post of the last attempt, or stays empty when
            // every attempt failed. Callers treat an empty string as a communication failure.
            string sourceCode = "";
            // Full text of a timeout in the current attempt. It is cleared at the start of each
            // attempt, so only a timeout in the last attempt is logged.
            string timeoutException = "";
            // Text of the latest non-timeout failure. It is not cleared between attempts, so it is
            // still logged when a later attempt succeeds.
            string exceptionMessage = "";

            int maxCount = 5; //最大5回リトライする
            // i outlives the loop for the log lines. It is the 0-based index of the attempt that
            // succeeded, or 5 when all five failed; after two failures and a success the log reads
            // "[2/5回リトライ]".
            int i = 0;
            for (i = 0; i < maxCount; i++)
            {
                timeoutException = "";

                try
                {
                    // An existing client is reused. The public operations null Cwc in their
                    // finally blocks, so they normally reach this point with no client and build a
                    // new one.
                    if (this.Cwc == null)
                    {
                        this.Cwc = new CustomWebClient();
                    }
                    // Enc is "utf-8" from the constructor. The same encoding is used by
                    // GetUrlEncodedString below and by the confirm post in Post.
                    this.Cwc.Encoding = Encoding.GetEncoding(this.Enc);

                    // プロキシ使用の場合
                    if (prmIsProxy == true)
                    {
                        // When GetRandomProxyGurunavi gives null, no proxy is set by this method
                        // and the request goes out as the client is already set up.
                        ProxyMasterEntity proxyEntity = this.GetRandomProxyGurunavi();
                        if (proxyEntity != null)
                        {
                            this.Cwc.Proxy = new WebProxy(proxyEntity.IPAddress, proxyEntity.PortNo);

                            // Proxy credentials are attached only when both the login ID and the
                            // password of the proxy entry are non-empty.
                            if (string.IsNullOrEmpty(proxyEntity.LoginID) == false
                                && string.IsNullOrEmpty(proxyEntity.LoginPassword) == false)
                            {
                                this.Cwc.Proxy.Credentials = new NetworkCredential(proxyEntity.LoginID, proxyEntity.LoginPassword);
                            }

                            Log.Output(Log.LogKindInfo, "[" + this.Name + "]ぐるなびプロキシ設定：" + proxyEntity.IPAddress, "", false);
                        }
                    }

                    this.RandomSleep(30);

                    // The top page is read only for its Set-Cookie header. Its text is replaced by
                    // the login answer below.
                    sourceCode = this.Cwc.DownloadStringEasy(this.proUrl);

                    // クッキー取得
                    string[] cookies = this.Cwc.ResponseHeaders.GetValues("Set-Cookie");
                    // Only the first Set-Cookie header is read, split on ";" into name=value,
                    // expires and path, in that fixed order. For example, "S=abc; expires=x;
                    // path=/" gives Cookie("S", "abc", "/"). A header with fewer than three parts
                    // throws IndexOutOfRangeException, which the catch counts as a failed attempt.
                    if (cookies != null)
                    {
                        string[] cookieArr = cookies[0].Split(';');
                        // Splitting on "=" keeps only the text between the first and the second
                        // "=" as the value.
                        string[] header = cookieArr[0].Split('=');
                        string headerKey = header[0];
                        string headerValue = header[1];

                        string[] expires = cookieArr[1].Split('=');
                        string expiresValue = expires[1];

                        string[] path = cookieArr[2].Split('=');
                        string pathValue = path[1];

                        gnaviCookie = new Cookie(headerKey, headerValue, pathValue);
                        // The cookie is stored under Url's host, so later requests to the
                        // management pages send it.
                        this.Cwc.CookieContainer.Add(new Uri(this.Url), gnaviCookie);
                    }

                    System.Threading.Thread.Sleep(1000);

                    // The fields id, pass and logintype=1 are URL-encoded with Cwc.Encoding into
                    // one "&"-joined body.
                    CustomNameValueCollection postData = new CustomNameValueCollection();
                    postData.Add("id", this.LoginId);
                    postData.Add("pass", this.LoginPassword);
                    postData.Add("logintype", "1");

                    // The referer is the proUrl top page. This answer is the text LoginCheck
                    // searches for the login error words.
                    sourceCode = this.Cwc.UploadStringEasy(this.proUrl + "bp/auth/login.php"
                                                            , postData.GetUrlEncodedString(this.Cwc.Encoding)
                                                            , this.UserAgent
                                                            , this.proUrl);
                }
                catch (Exception ex)
                {
                    // A timeout is told apart only by this Japanese text in the exception message.
                    // Every other exception counts as an unexpected error.
                    if (ex.Message.IndexOf("操作はタイムアウトになりました") >= 0)
                    {
                        timeoutException = ex.ToString();
                    }
                    else
                    {
                        exceptionMessage = ex.ToString();
                    }
                    // A top page read before the failure is no answer to the login.
                    sourceCode = "";
                    System.Threading.Thread.Sleep(1000);
                    // Up to five attempts, one second apart. A successful attempt leaves the loop
                    // through the break below.
                    continue;
                }

                break;
            }

            // Both logs can appear for one call, since the two kinds of failure are kept in
            // separate variables.
            if (timeoutException != "")
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]ログイン時タイムアウトエラー発生(ぐるなび)"
                                            + "[" + i.ToString() + "/" + maxCount.ToString() + "回リトライ]",
                                            timeoutException, false);
            }

            if (exceptionMessage != "")
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]ログイン時予期せぬエラー発生(ぐるなび)"
                                            + "[" + i.ToString() + "/" + maxCount.ToString() + "回リトライ]",
                                            exceptionMessage, false);
            }

            return sourceCode;
        }


        /// <summary>
        /// ログアウト
        /// </summary>
        public override void Logout()
        {
            // Needs the Cwc from Login. It reads the logout page on Url and ignores the answer.
            this.Cwc.DownloadStringEasy(this.Url + "ShopAdmin/misc/logout.php"
                                        , this.UserAgent
                                        , this.Url);
        }

        /// <summary>
        /// ログインチェック
        /// </summary>
        /// <returns></returns>
        public override string LoginCheck(bool prmIsProxy = false)
        {
            // "0" means either logged in or no credentials given. With an empty ID or password no
            // request is made, and "0" is returned.
            string result = "0";

            //記事POSTの場合、IDがなければスルー
            if (string.IsNullOrEmpty(this.LoginId) == false
                && string.IsNullOrEmpty(this.LoginPassword) == false)
            {
                // Login runs on every check, so each check posts the credentials again.
                string resultSource = this.Login(prmIsProxy);

                if (string.IsNullOrEmpty(resultSource) == false) { 
                    // Each listed word found after the first character of the answer sets "1000"
                    // and logs the page. Several matching words log several times, but the result
                    // stays "1000".
                    foreach (string loginErrorWork in this.LoginErrorCheckWordList)
                    {
                        if (resultSource.IndexOf(loginErrorWork) > 0)
                        {
                            result = "1000";
                            Log.Output(Log.LogKindError, "[" + this.Name + "]ログインエラー(ぐるなび)"
                                        , "ID:" + this.LoginId
                                            + "\r\n\r\n" + resultSource, false);
                        }
                    }
                }
                else
                {
                    // An empty answer means every Login attempt failed. resultSource is empty
                    // here, so the log holds only its title.
                    result = "1000";
                    Log.Output(Log.LogKindError, "[" + this.Name + "]ログイン時通信エラー(ぐるなび)"
                                    , resultSource ,false);
                }

            }

            return result;

        }


        /// <summary>
        /// 残回数取得
        /// </summary>
        /// <returns></returns>
        public override int GetLeftCount()
        {
            //ソース格納場所
            string sourceCode = "";

            //戻り値
            int result = -1;

            // The result stays -1 on a failed login, on an account blocked by its head office, on
            // a count that cannot be read, or on any exception.
            try
            {

                // ログインチェック
                if (this.LoginCheck(true) == "0")
                {

                    System.Threading.Thread.Sleep(1000);

                    //ページダウンロード
                    sourceCode = this.DownloadStringEasyWrap(this.Url + "SP/ShopAdmin/top/index.php"
                                                            , this.UserAgent
                                                            , this.Url);


                    // For a blocked account the count is not parsed; it is logged and -1 is
                    // returned.
                    if (sourceCode.Contains("このサービスは、本部の設定によりご利用いただく事ができません。<"))
                    {
                        Log.Output(Log.LogKindError, "[" + this.Name + "]本部の設定により、ご利用いただけません(ぐるなび特集)", sourceCode, false);
                    }
                    else
                    {

                        //ソースからの残回数取得
                        result = this.GetLeftCountFromGurunavi(sourceCode);

                        if (result == -1)
                        {
                            // The contract message only chooses which log text is written; the
                            // result is -1 either way.
                            if (sourceCode.Contains(">このコンテンツをご利用いただくには、別途ご契約が必要です。<"))
                            {
                                Log.Output(Log.LogKindError, "[" + this.Name + "]このコンテンツをご利用いただくには、別途ご契約が必要です(ぐるなび特集)", sourceCode, false);
                            }
                            else
                            {
                                Log.Output(Log.LogKindError, "[" + this.Name + "]残回数取得失敗(ぐるなび特集)", sourceCode, false);
                            }
                        }
                    }

                    System.Threading.Thread.Sleep(1000);
                    // Logout is reached only when no exception was thrown. The finally block
                    // disposes the client in both cases.
                    this.Logout();
                }
            }
            catch (Exception ex)
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]残回数取得処理エラー(ぐるなび特集)", ex.ToString(), false);
            }
            finally
            {
                // Disposing and nulling Cwc makes the next operation build a new client and sign
                // in again.
                if (this.Cwc != null)
                {
                    this.Cwc.Dispose();
                    this.Cwc = null;
                }
            }

            return result;

        }

        /// <summary>
        /// 時間帯PV取得
        /// </summary>
        /// <returns></returns>
        public override Dictionary<DateTime, int> GetTimePV()
        {

            //ダウンロードソース格納場所
            string sourceCode = "";

            //戻り値
            Dictionary<DateTime, int> result = new Dictionary<DateTime, int>();

            // An empty dictionary is returned on a failed login, on a table that does not match,
            // or on an exception.
            try
            {

                // ログインチェック
                if (this.LoginCheck(true) == "0")
                {

                    //システムの最終日付ページを取得

                    sourceCode = this.DownloadStringEasyWrap(this.Url + "shopreport/access/wh/?device=all"
                                                                , this.UserAgent
                                                                , this.Url + "shopreport/index.php");

                    //最終更新年月値を取得する
                    string ym = CustomRegex.GetSelectedValue(sourceCode, "ym");

                    //最終更新年月のページを取得
                    sourceCode = this.DownloadStringEasyWrap(this.Url + "shopreport/access/table/?tabletype=weekly&device=all&ym=" + ym
                                                                , this.UserAgent
                                                                , this.Url + "shopreport/access/wh/?device=all");


                    //最終更新年月の表を解析し、時間内PVを格納する
                    Regex pvRegex = new Regex("00～[0-9]+?:[0-9]+?</th>.*?<td class=\"txtRight\">(?<1>[0-9]+?)</td>", RegexOptions.Singleline);
                    // The month comes from the ym option selected on the first page. In that
                    // month's weekly table, each match takes the first txtRight cell after a
                    // heading ending in "00～H:MM</th>". For example, "0:00～1:00</th><td
                    // class="txtRight">12</td>" yields 12.
                    MatchCollection mc = pvRegex.Matches(sourceCode);
                    if (mc.Count > 0)
                    {

                        // A time-only string parses to today's date at 00:00, so the keys are
                        // today's hours in match order: 00:00, then 01:00, and so on. A 25th match
                        // would land on tomorrow at 00:00.
                        DateTime timeWork = DateTime.Parse("00:00:00");
                        foreach (Match m in mc)
                        {
                            int pvCount = 0;
                            // The group holds only digits, so TryParse fails only on overflow, and
                            // 0 is stored then.
                            int.TryParse(m.Groups[1].Value, out pvCount);

                            result.Add(timeWork, pvCount);

                            timeWork = timeWork.AddHours(1);
                        }


                    }
                    else
                    {
                        Log.Output(Log.LogKindError, "[" + this.Name + "]PVデータ取得失敗(ぐるなび)", sourceCode, false);
                    }


                    System.Threading.Thread.Sleep(1000);
                    this.Logout();

                }
            }
            catch (Exception ex)
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]PVデータ取得エラー(ぐるなび)", ex.ToString(), false);
            }
            finally
            {
                if (this.Cwc != null)
                {
                    this.Cwc.Dispose();
                    this.Cwc = null;
                }
            }

            return result;

        }

        /// <summary>
        /// コンテンツ内容の記事ポスト
        /// </summary>
        /// <param name="prmObject">object型のエンティティ</param>
        /// <returns></returns>
        public override string Post(object prmObject)
        {

            //戻り値
            string result = "";

            /*
            com_error：コミュニケーションエラー
            post_error：POST時エラー
            */
            //以下変数は途中でのエラーでログアウトしないための応急処置
            string communicationError = "";
            // Holds CheckResult's message for the latest attempt. After the loop it is what
            // GetErrorCode receives.
            string postError = "";
            // Ends up holding the edit page, whose post_token is sent again in the confirm post.
            string sourceCode = "";
            string confirmResult = "";

            //外部から受け取ったエンティティ
            TopicsEntity entity = (TopicsEntity)prmObject;

            //タイムアウト例外判定
            bool isTimeout = false;

            //予期せぬ例外判定
            bool isUnexpectedError = false;
            // Full text of the last exception. It is logged once after the loop, next to the
            // per-attempt logs.
            string lastException = "";

            //  ポストリトライ系は最大5回リトライする。
            for (int i = 0; i < 5; i++)
            {

                // Each attempt starts with an empty result and postError. An attempt that ends
                // without an exception leaves the loop at the break, so only exceptions cause
                // another attempt.
                result = "";
                postError = "";

                try
                {

                    // ログインチェック
                    string loginCheckResult = this.LoginCheck(true);
                    // Any other value, "1000" from LoginCheck, becomes the result unchanged.
                    if (loginCheckResult == "0")
                    {

                        System.Threading.Thread.Sleep(1000);


                        //POST画面のソースを取得
                        sourceCode = this.DownloadStringEasyWrap(this.Url + "SP/ShopAdmin/top/index.php"
                                                                , this.UserAgent
                                                                , this.Url);


                        //特集内容の契約がされていない場合
                        if (sourceCode.Contains(">このコンテンツをご利用いただくには、別途ご契約が必要です。<"))
                        {
                            // communicationError carries either a fixed message like this one or
                            // an answer page into CheckResult below. Each fixed text set in this
                            // method is also in PostErrorCheckWordList.
                            communicationError = "このコンテンツをご利用いただくには、別途ご契約が必要です(トピックス)";
                        }

                        //サイトが混み合ってるエラー
                        else if (sourceCode.Contains("只今アクセスが集中しているため、"))
                        {
                            communicationError = sourceCode + "只今アクセスが集中しているため、";
                        }
                        else
                        {

                            System.Threading.Thread.Sleep(1000);

                            //POST画面のソースを取得
                            sourceCode = this.DownloadStringEasyWrap(this.Url + "SP/ShopAdmin/topics/topics_edit.php"
                                                                    , this.UserAgent
                                                                    , this.Url + "SP/ShopAdmin/top/index.php");

                            //ページからhidden項目とpost_token項目を抜き出す
                            CustomNameValueCollection postNullData = new CustomNameValueCollection();
                            // The hidden fields ENC_CHK, mode and post_token are copied from the
                            // edit form just served, so the post carries that form's values.
                            postNullData.Set("ENC_CHK", CustomRegex.GetText(sourceCode, "ENC_CHK"));
                            postNullData.Set("mode", CustomRegex.GetText(sourceCode, "mode"));
                            postNullData.Set("post_token", CustomRegex.GetText(sourceCode, "post_token"));


                            //ページから格納箇所を取得する
                            bool isUpdate = true;
                            // The current text is HTML-decoded, so an entity such as &amp; is
                            // posted as the plain character.
                            string beforeText = HttpUtility.HtmlDecode(CustomRegex.GetText(sourceCode, "topics_phrase"));


                            if (!string.IsNullOrEmpty(beforeText))
                            {
                                // The wave dash U+301C becomes the full-width tilde U+FF5E in both
                                // texts, so the same text typed either way compares equal.
                                beforeText = beforeText.Replace("〜", "～");
                            }

                            string newText = entity.TopicsContent;
                            if (!string.IsNullOrEmpty(newText))
                            {
                                newText = newText.Replace("〜", "～");


                                //初期値と比較し、異なる場合はそのまま・一緒の場合は末尾の一文字を削除する。
                                if (string.IsNullOrEmpty(beforeText) == false)
                                {
                                    // When the new text equals the current text, or the current
                                    // text minus its last character, the text given by
                                    // ChangeSubStrEnd(beforeText) is posted instead. For example,
                                    // current "ABCx" and new "ABC" match the second case. Any
                                    // other new text replaces the current text.
                                    if (beforeText == newText || beforeText.Substring(0, beforeText.Length - 1) == newText)
                                    {
                                        beforeText = this.ChangeSubStrEnd(beforeText);

                                    }
                                    else
                                    {
                                        beforeText = newText;
                                    }
                                }
                                else
                                {
                                    beforeText = newText;
                                }
                            }
                            //Excel値がnullの場合、異常系、正常系で処理が別れる
                            else
                            {

                                //通常、正常系
                                if (string.IsNullOrEmpty(beforeText) == false)
                                {
                                    // With no new text, a page that already has text posts
                                    // ChangeSubStrEnd's form of that text.
                                    beforeText = this.ChangeSubStrEnd(beforeText);
                                }

                                //異常系
                                else
                                {
                                    // With neither a new text nor a current text there is nothing
                                    // to post, and no request is made below.
                                    isUpdate = false;
                                }
                            }

                            postNullData.Set("topics_phrase", beforeText);


                            // The period type selected on the page is kept unless entity.TermID is
                            // non-empty, in which case TermID replaces it. "y3" is used when
                            // neither gives a value.
                            string revertSelectTermIDText = CustomRegex.GetSelectedValue(sourceCode, "type");
                            string selectTermIDText = revertSelectTermIDText;
                            if (string.IsNullOrEmpty(entity.TermID) == false)
                            {
                                if (revertSelectTermIDText != entity.TermID)
                                {
                                    selectTermIDText = entity.TermID;
                                }
                            }

                            //所定のトピックス期間タイプ値が無い場合は、デフォルトで表示(何かしらが絶対選ばれていないといけない)
                            if (selectTermIDText == "")
                            {
                                selectTermIDText = "y3";
                            }
                            postNullData.Set("type", selectTermIDText);


                            //内容がない場合は回数カウントせず終了
                            if (isUpdate == false)
                            {
                                // This text goes to CheckResult as the failure for this run.
                                communicationError = "トピックス内容が無いため、更新できません";
                            }
                            else
                            {
                                // After the wait, the edit form is sent with all five fields
                                // through UploadFileAndData. Its answer page, the confirm screen
                                // when it succeeds, is kept in communicationError.
                                System.Threading.Thread.Sleep(1000);

                                //内容
                                communicationError = this.Cwc.UploadFileAndData(this.Url + "SP/ShopAdmin/topics/topics_edit.php"
                                                                                , postNullData
                                                                                , Encoding.GetEncoding(this.Enc)
                                                                                , this.UserAgent
                                                                                , this.Url + "SP/ShopAdmin/topics/topics_edit.php");

                            }
                        }

                        //エラーメッセージ格納
                        postError = this.CheckResult(communicationError
                                                    , this.PostSuccessWordList
                                                    , this.PostErrorCheckWordList
                                                    , this.PostErrorCheckMessageList);
                        // A non-empty postError skips the confirm step. It is logged unless
                        // communicationError is exactly the daily-limit text.
                        if (string.IsNullOrEmpty(postError) == false)
                        {
                            //「本日の更新回数が24回に達したため」は強制的に記事POST失敗を出す
                            if (communicationError != "本日の更新回数が24回に達したため")
                            {

                                Log.Output(Log.LogKindError, "[" + this.Name
                                            + "]POSTエラー(ぐるなびTOPICS)[" + postError + "]"
                                            , communicationError, false);

                            }
                        }
                        else
                        {

                            System.Threading.Thread.Sleep(1000);


                            //コンファームの値取得
                            CustomNameValueCollection postConformData = new CustomNameValueCollection();
                            // The confirm post takes ENC_CHK, mode, topics_phrase and type from
                            // the confirm page, but post_token from the edit page held in
                            // sourceCode.
                            postConformData.Set("ENC_CHK", CustomRegex.GetText(communicationError, "ENC_CHK"));
                            postConformData.Set("mode", CustomRegex.GetText(communicationError, "mode"));
                            postConformData.Set("topics_phrase", HttpUtility.HtmlDecode(CustomRegex.GetText(communicationError, "topics_phrase")));
                            postConformData.Set("type", CustomRegex.GetText(communicationError, "type"));
                            postConformData.Set("post_token", CustomRegex.GetText(sourceCode, "post_token"));

                            //ポスト処理
                            confirmResult = this.Cwc.UploadStringEasy(this.Url + "SP/ShopAdmin/topics/topics_edit.php"
                                                                     , postConformData.GetUrlEncodedString(this.Cwc.Encoding)
                                                                     , this.UserAgent
                                                                     , this.Url + "SP/ShopAdmin/topics/topics_edit.php");



                            //エラーを見つけた場合はエラーメッセージをログに格納する
                            //エラー問題なければ終了
                            postError = this.CheckResult(confirmResult
                                                        , this.PostSuccessWordList
                                                        , this.PostErrorCheckWordList
                                                        , this.PostErrorCheckMessageList);
                            // Only a confirm answer that passes CheckResult sets "0".
                            if (string.IsNullOrEmpty(postError) == false)
                            {

                                Log.Output(Log.LogKindError, "[" + this.Name
                                            + "]CONFエラー(ぐるなびTOPICS)[" + postError + "]"
                                            , confirmResult, false);

                            }
                            else
                            {
                                result = "0";
                            }
                        }

                        // Logout and a one-second wait follow both outcomes of the confirm step,
                        // but not an exception.
                        this.Logout();
                        System.Threading.Thread.Sleep(1000);

                    }
                    else
                    {
                        result = loginCheckResult;
                    }

                    // The flags are cleared only here, when an attempt ends without an exception.
                    // Across failing attempts they only collect, so two timeouts followed by an
                    // unexpected error leave both set.
                    isTimeout = false;
                    isUnexpectedError = false;

                    break;

                }
                catch (Exception ex)
                {

                    // Same test as in Login: only this Japanese message text marks a timeout.
                    if (ex.Message.IndexOf("操作はタイムアウトになりました") >= 0)
                    {
                        isTimeout = true;
                    }
                    else
                    {
                        isUnexpectedError = true;
                    }

                    lastException = ex.ToString();

                    // Each failed attempt is logged here with its own exception. The summary logs
                    // after the loop use only lastException.
                    Log.Output(Log.LogKindError, "[" + this.Name + "]POSTリトライ発生(ぐるなびTOPICS)", ex.ToString(), false);
                    System.Threading.Thread.Sleep(1000);

                }
                finally
                {
                    // Runs after every attempt, so a retry signs in again with a new client.
                    if (this.Cwc != null)
                    {
                        this.Cwc.Dispose();
                        this.Cwc = null;
                    }
                }

            }

            if (isTimeout)
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]タイムアウト発生(ぐるなびTOPICS)", lastException, false);
            }

            if (isUnexpectedError)
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]POST予期せぬエラー(ぐるなびTOPICS)", lastException, false);
            }


            //エラーの場合はエラーコードを考える
            if (result != "0")
            {

                //tinyintで頭が1の場合CSVから消すため特別なコードを割り振る。
                if (result.StartsWith("1") == false)
                {

                    // Here result is still "", since LoginCheck gives only "0" or "1000" and
                    // "1000" takes the else branch. The code is GetErrorCode's value for
                    // postError; a timeout appends "8000_", and "9999_" is used when nothing was
                    // produced. For example, five timeouts give GetErrorCode("") followed by
                    // "8000_".
                    result += this.GetErrorCode(postError, this.PostErrorCheckMessageList, this.PostErrorCodeList);

                    //タイムアウト
                    if (isTimeout == true)
                    {
                        result += "8000_";
                    }

                    if (result == "")
                    {
                        result = "9999_";
                    }

                }
                else
                {
                    // A login failure "1000" becomes "1000_".
                    result += "_";
                }
            }

            //返却
            return result;

        }

        /// <summary>
        /// 残回数取得(共通関数)
        /// </summary>
        /// <param name="prmText">ダウンロードしたソース</param>
        /// <returns></returns>
        protected virtual int GetLeftCountFromGurunavi(string prmText)
        {
            //戻り値格納
            int result = -1;

            //ソースから残回数取得
            Regex regex = new Regex("本日は、あと<.*?>(?<1>[0-9]+?)</.*?>回", RegexOptions.Singleline);
            // The number sits inside one tag between "本日は、あと" and "回". For example,
            // "本日は、あと<b>3</b>回" gives 3.
            Match m = regex.Match(prmText);
            if (m.Success)
            {
                int workNum = 0;
                // The group holds only digits, so parsing fails only on overflow, and -1 is kept
                // then.
                if (int.TryParse(m.Groups[1].Value, out workNum))
                {
                    result = workNum;
                }
                else
                {
                    Log.Output(Log.LogKindError, "[" + this.Name + "]残回数取得処理エラー(ぐるなび)パースエラー"
                                    , m.Groups[1].Value + "<br /><br />" + prmText
                                    , false);
                }
            }
            else
            {
                // On no match the group value is empty, so the log text starts with the separator
                // and the page.
                Log.Output(Log.LogKindError, "[" + this.Name + "]残回数取得処理エラー(ぐるなび)正規表現不一致エラー"
                                                , m.Groups[1].Value + "<br /><br />" + prmText
                                                , false);
            }

            return result;

        }

        /// <summary>
        /// 残回数取得(コンテンツ画面)
        /// </summary>
        /// <param name="prmText"></param>
        /// <returns></returns>
        protected virtual int GetLeftCountFromGurunaviConf(string prmText)
        {
            // Being virtual, this can be overridden apart from GetLeftCountFromGurunavi. Here it
            // gives the same result.
            return this.GetLeftCountFromGurunavi(prmText);
        }

        /// <summary>
        /// 指定した URI が表す文字列を開きます。
        /// エラー時にログイン画面のソースの場合、エラーにする
        /// </summary>
        /// <param name="prmUrl"></param>
        /// <param name="prmUserAgent"></param>
        /// <param name="prmReferer"></param>
        /// <returns></returns>
        protected string DownloadStringEasyWrap(string prmUrl, string prmUserAgent, string prmReferer)
        {
            string result = this.Cwc.DownloadStringEasy(prmUrl, prmUserAgent, prmReferer);

            // A page with both a password input and the manageImage id is taken as the login
            // screen. Throwing sends the caller to its catch block: Post then tries again with a
            // new login, while GetLeftCount and GetTimePV log the error and return their failure
            // values.
            if (result.Contains("type=\"password\"") && result.Contains("id=\"manageImage\""))
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]ログイン画面に戻された(ぐるなび)"
                                            , "[" + prmUrl + "]\r\n" + result, false);
                System.Threading.Thread.Sleep(1000);
                throw new Exception("ログイン画面に戻された(ぐるなび)[" + prmUrl + "]\r\n" + result);
            }
            else
            {
                return result;
            }

        }

        #region　他システムからの呼び出しメソッド

        /// <summary>
        /// csvを保存
        /// </summary>
        /// <param name="prmCompanyKind">CSV格納先会社種類</param>
        /// <returns></returns>
        public string GetCsv(CommonDefine.CsvCompanyKind prmCompanyKind)
        {

            //戻り値（"0"正常）
            string result = "";

            /*
            com_error：コミュニケーションエラー
            */
            //以下変数は途中でのエラーでログアウトしないための応急処置
            string sourceCode = "";
            string communicationError = "";
            // Cleared first, so after the call it holds either "" or the shop ID found in the last
            // attempt that reached the report page.
            this.SiteShopId = "";

            //タイムアウト例外判定
            bool isTimeout = false;

            //予期せぬ例外判定
            bool isUnexpectedError = false;
            string lastException = "";

            //  ポストリトライ系は最大5回リトライする。
            for (int i = 0; i < 5; i++)
            {

                result = "";
                // Cleared on each attempt, so after the loop it reflects only the last attempt.
                communicationError = "";

                try
                {

                    // ログインチェック
                    string loginCheckResult = this.LoginCheck(true);
                    if (loginCheckResult == "0")
                    {
                        //店舗IDを管理者画面から取得
                        sourceCode = this.Cwc.DownloadStringEasy(this.Url + "shopreport/"
                                                                        , this.UserAgent
                                                                        , this.Url);
                        string shopId = "";
                        // The shop ID is the value of the first hd-shop_id field on the report
                        // page. When it is absent, the ID is "" and the uploaded file names begin
                        // with "_access_".
                        Match shopIdMatch = new Regex("hd-shop_id\" value=\"(?<1>.+?)\"").Match(sourceCode);
                        if (shopIdMatch.Success)
                        {
                            shopId = shopIdMatch.Groups[1].Value;
                        }
                        this.SiteShopId = shopId;

                        //CSV保存先の会社種類で処理を変える
                        switch (prmCompanyKind)
                        {
                            //アイディアレコード
                            case CommonDefine.CsvCompanyKind.IdeaRecord:
                                communicationError = this.CsvUploadIdeaRecord(shopId);
                                break;
                        }

                        // Any kind other than IdeaRecord leaves communicationError empty, so the
                        // result becomes "0" without any upload.
                        if (string.IsNullOrEmpty(communicationError) == false)
                        {
                            Log.Output(Log.LogKindError, "[" + this.Name
                                            + "]CSV保存エラー(ぐるなびGetCSV)"
                                            , communicationError, true);
                            // The full text was logged just above. Only this fixed label goes on
                            // to GetErrorCode.
                            communicationError = "CSV保存エラー";
                        }

                        if (string.IsNullOrEmpty(communicationError))
                        {
                            result = "0";
                        }

                        this.Logout();
                    }
                    else
                    {
                        result = loginCheckResult;
                    }

                    // As in Post, the flags are cleared only when an attempt ends without an
                    // exception.
                    isTimeout = false;
                    isUnexpectedError = false;

                    break;

                }
                catch (Exception ex)
                {

                    if (ex.Message.IndexOf("操作はタイムアウトになりました") >= 0)
                    {
                        isTimeout = true;
                    }
                    else
                    {
                        isUnexpectedError = true;
                    }

                    lastException = ex.ToString();

                    System.Threading.Thread.Sleep(1000);

                }
                finally
                {
                    if (this.Cwc != null)
                    {
                        this.Cwc.Dispose();
                        this.Cwc = null;
                    }
                }

            }

            if (isTimeout)
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]タイムアウト発生(ぐるなびGetCSV)", lastException, false);
            }

            if (isUnexpectedError)
            {
                Log.Output(Log.LogKindError, "[" + this.Name + "]予期せぬエラー(ぐるなびGetCSV)", lastException, false);
            }


            //エラーの場合はエラーコードを考える
            if (result != "0")
            {

                //tinyintで頭が1の場合CSVから消すため特別なコードを割り振る。
                if (result.StartsWith("1") == false)
                {

                    // Here result is "", since the "1000" login failure takes the else branch. The
                    // code comes from GetErrorCode for the last attempt's communicationError, then
                    // "8000_" on a timeout, then "9999_" when nothing was produced.
                    result += this.GetErrorCode(communicationError, this.PostErrorCheckMessageList, this.PostErrorCodeList);

                    //タイムアウト
                    if (isTimeout == true)
                    {
                        result += "8000_";
                    }

                    if (result == "")
                    {
                        result = "9999_";
                    }
                    

                }
                else
                {
                    result += "_";
                }

                // Makes every failure code end with "_", including a GetErrorCode value without
                // one.
                if (result.EndsWith("_") == false)
                {
                    result += "_";
                }
            }

            //返却
            return result;

        }

        /// <summary>
        /// CSVアップロード。アイディアレコード用
        /// </summary>
        /// <param name="prmStoreId">対象店舗ID</param>
        /// <returns></returns>
        private string CsvUploadIdeaRecord(string prmStoreId)
        {
            //戻り値
            string result = "";

            //戻り値
            string postResult = "";

            // Remote directory used both for the IsNeedUpload checks and for every upload.
            string sosUpRootDir = "/home/upload_user/gurunavi";

            // Any exception stops the remaining months and files and returns the exception text.
            // "" means every file that IsNeedUpload asked for was sent, and an empty month list
            // also gives "".
            try
            {

                //CSVアップロードのクラスを生成。
                SftpAccess sftp = new SftpAccess(CommonDefine.CsvCompanyKind.IdeaRecord);

                //DL先の年月値
                postResult = this.Cwc.DownloadStringEasy(this.Url + "shopreport/access/daily/"
                                                                    , this.UserAgent
                                                                    , this.Url);

                //選択肢の年月をリスト化する
                List<string> valueList = new List<string>();
                // The options of the ym select on the daily access page give the months offered,
                // in page order. The statement after the loop keeps only the first 13.
                string selectBlock = CustomRegex.GetSelectBlock(postResult, "ym");
                MatchCollection mc = new Regex("<option value=\"(?<1>.+?)\"(?<2>.+?)/option>", RegexOptions.Singleline).Matches(selectBlock);
                foreach (Match m in mc)
                {
                    valueList.Add(m.Groups[1].Value);
                }

                //リストの数が13以上の場合は先頭13件にする
                valueList = valueList.Take(13).ToList();

                // i is the position in valueList. The first month's file names use today's date as
                // yyyyMMdd while its downloads still use the option value; later months use the
                // option value in both.
                int i = 0;
                foreach (string str in valueList)
                {
                    string sosYm = "";
                    if (i == 0)
                    {
                        sosYm = DateTime.Now.ToString("yyyyMMdd");
                    }
                    else
                    {
                        sosYm = str;
                    }

                    //ftp保存先
                    string ftpPath = prmStoreId + "_access_" + sosYm + "_{0}.csv";
                    // ftpPath keeps "{0}" for the device label. For example, shop "S" and option
                    // "v1" give "S_access_v1_PC.csv", downloaded with ym=v1&device=pc.
                    string fileName = "";
                    string deviceType = "";
                    string saveData = "";

                    //文字コード
                    this.Cwc.Encoding = Encoding.GetEncoding("shift_jis");

                    //pc
                    fileName = string.Format(ftpPath, "PC");
                    // Shift_JIS, set just above, decodes each download and encodes each upload.
                    // Each device file is fetched only when IsNeedUpload asks for it. The labels
                    // map PC to pc, MOB to mb, SP to sp and SPA to app.
                    if (this.IsNeedUpload(fileName, sosUpRootDir, sftp))
                    {
                        deviceType = "pc";
                        saveData = this.Cwc.DownloadStringEasy(this.Url + "shopreport/access/csv/?csvtype=daily&ym=" + str + "&device=" + deviceType
                                                                        , this.UserAgent);
                        sftp.UploadTextToFile(saveData, sosUpRootDir, fileName, this.Cwc.Encoding);
                    }

                    //mb
                    fileName = string.Format(ftpPath, "MOB");
                    if (this.IsNeedUpload(fileName, sosUpRootDir, sftp))
                    {
                        deviceType = "mb";
                        saveData = this.Cwc.DownloadStringEasy(this.Url + "shopreport/access/csv/?csvtype=daily&ym=" + str + "&device=" + deviceType
                                                                        , this.UserAgent);
                        sftp.UploadTextToFile(saveData, sosUpRootDir, fileName, this.Cwc.Encoding);
                    }

                    //sp
                    fileName = string.Format(ftpPath, "SP");
                    if (this.IsNeedUpload(fileName, sosUpRootDir, sftp))
                    {
                        deviceType = "sp";
                        saveData = this.Cwc.DownloadStringEasy(this.Url + "shopreport/access/csv/?csvtype=daily&ym=" + str + "&device=" + deviceType
                                                                        , this.UserAgent);
                        sftp.UploadTextToFile(saveData, sosUpRootDir, fileName, this.Cwc.Encoding);
                    }

                    //app
                    fileName = string.Format(ftpPath, "SPA");
                    if (this.IsNeedUpload(fileName, sosUpRootDir, sftp))
                    {
                        deviceType = "app";
                        saveData = this.Cwc.DownloadStringEasy(this.Url + "shopreport/access/csv/?csvtype=daily&ym=" + str + "&device=" + deviceType
                                                                        , this.UserAgent);
                        sftp.UploadTextToFile(saveData, sosUpRootDir, fileName, this.Cwc.Encoding);
                    }

                    //call
                    fileName = prmStoreId + "_call_" + sosYm + ".csv";
                    // Call reports have one file per month and no device label, e.g.
                    // "S_call_v1.csv".
                    if (this.IsNeedUpload(fileName, sosUpRootDir, sftp))
                    {
                        saveData = this.Cwc.DownloadStringEasy(this.Url + "shopreport/pcall/csv/?ym=" + str + "&csvtype=daily"
                                                                , this.UserAgent);
                        sftp.UploadTextToFile(saveData, sosUpRootDir, fileName, this.Cwc.Encoding);
                    }
                    // i is counted after all five files of a month, so only the first month takes
                    // today's date.
                    i++;
                }

            }
            catch (Exception ex)
            {
                result = ex.ToString();
            }

            return result;
        }

        #endregion

    }
}
