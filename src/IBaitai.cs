/*
 * Defines an abstract base class for per-site clients that log in, read counts and hourly page
 * views, and post data, with shared helpers that subclasses call between requests.
 * LoginCheckDisposable wraps the subclass's LoginCheck and always releases the cookie-holding Cwc
 * afterwards. CheckResult scans a response for the configured success and error words and returns
 * newline-terminated messages; GetErrorCode then maps those messages to underscore-joined codes
 * using the parallel message and code lists. GetShopId picks the site's shop ID by match tier and
 * key length. toXml parses HTML through SgmlReader into an XDocument that both form scrapers query
 * to build name/value data for the next POST. The proxy and sleep helpers pick random entries from
 * CommonDefine lists or pause for random intervals.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace ValriTia
{
    /// <summary>
    /// PV取得対象サイトの基底クラス
    /// </summary>
    public abstract class IBaitai
    {
        /// <summary>
        /// プロキシくん接続先ポート番号
        /// </summary>
        public const int ProxyPortNo = 20000;
        /// <summary>
        /// ログイン処理
        /// </summary>
        /// <returns>ログイン送信後のページのソース(通信失敗時は空文字列)</returns>
        public abstract string Login(bool prmIsProxy = false);
        /// <summary>
        /// ログアウト処理
        /// </summary>
        public abstract void Logout();
        /// <summary>
        /// ログインチェック処理
        /// </summary>
        /// <returns>"0" : 成功 / "1000" : ログイン失敗</returns>
        public abstract string LoginCheck(bool prmIsProxy = false);
        /// <summary>
        /// 剰余回数取得処理
        /// </summary>
        public abstract int GetLeftCount();
        /// <summary>
        /// 時間別PV取得処理
        /// </summary>
        public abstract Dictionary<DateTime, int> GetTimePV();
        /// <summary>
        /// POST処理
        /// </summary>
        /// <param name="prmObject">送信するデータ</param>
        /// <returns>空文字 : 成功 / それ以外 : 失敗</returns>
        public abstract string Post(object prmObject);
        /// <summary>
        /// WebClient
        /// </summary>
        /// <remarks>
        /// クッキーを持つ
        /// </remarks>
        public CustomWebClient Cwc { get; set; }
        /// <summary>
        /// エンコード
        /// </summary>
        public string Enc { get; set; }

        public string Seq { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// ログインID
        /// </summary>
        public string LoginId { get; set; }
        /// <summary>
        /// ログインパスワード
        /// </summary>
        public string LoginPassword { get; set; }
        /// <summary>
        /// 表記名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 表記名2
        /// </summary>
        public string Name2 { get; set; }
        /// <summary>
        /// ログインエラーチェック文字列リスト
        /// </summary>
        public List<string> LoginErrorCheckWordList { get; set; }
        /// <summary>
        /// POST成功文字列リスト
        /// </summary>
        public List<string> PostSuccessWordList { get; set; }
        /// <summary>
        /// POSTエラーチェック文字列リスト
        /// </summary>
        public List<string> PostErrorCheckWordList { get; set; }
        /// <summary>
        /// POSTエラーチェックメッセージリスト
        /// </summary>
        public List<string> PostErrorCheckMessageList { get; set; }
        /// <summary>
        /// POSTエラーコードリスト
        /// </summary>
        public List<string> PostErrorCodeList { get; set; }
        /// <summary>
        /// 剰余回数
        /// </summary>
        public int LeftCount { get; set; }
        /// <summary>
        /// ログイン前剰余回数
        /// </summary>
        public int BeforeLeftCount { get; set; }
        /// <summary>
        /// サイト側で使用している店舗ID
        /// </summary>
        public string SiteShopId { get; set; }
        /// <summary>
        /// ユーザーエージェント
        /// </summary>
        public string UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; GTB6.3; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0)";
        /// <summary>
        /// プロキシIPリスト
        /// </summary>
        protected List<string> ProxyIpList = new List<string>()
        {
            "203.0.113.1", "203.0.113.2", "203.0.113.3", "203.0.113.4", "203.0.113.5", "203.0.113.6", "203.0.113.7", "203.0.113.8",
            "203.0.113.9", "203.0.113.10", "203.0.113.11", "203.0.113.12", "203.0.113.13", "203.0.113.14", "203.0.113.15", "203.0.113.16",
            "203.0.113.17", "203.0.113.18", "203.0.113.19", "203.0.113.20", "203.0.113.21", "203.0.113.22", "203.0.113.23", "203.0.113.24",
            "203.0.113.25", "203.0.113.26", "203.0.113.27", "203.0.113.28", "203.0.113.29", "203.0.113.30", "203.0.113.31", "203.0.113.32",
            "203.0.113.33", "203.0.113.34", "203.0.113.35", "203.0.113.36", "203.0.113.37", "203.0.113.38", "203.0.113.39", "203.0.113.40",
            "203.0.113.41", "203.0.113.42", "203.0.113.43", "203.0.113.44", "203.0.113.45", "203.0.113.46", "203.0.113.47"
        };
        /// <summary>
        /// ログインチェック処理（処理後にIBaitaiをDisposeする）
        /// </summary>
        /// <param name="prmIsProxy"></param>
        /// <returns>LoginCheckの結果("0":成功)、例外時は"1000"</returns>
        public string LoginCheckDisposable(bool prmIsProxy = false)
        {
            // When LoginCheck throws, the exception is logged and "1000" is returned, as for a
            // failed login.
            string result = "";
            // The finally block runs whether LoginCheck returns or throws. It disposes Cwc and
            // sets it to null, so any later request made through this instance needs a new Cwc
            // assigned first.
            try
            {
                result = LoginCheck(prmIsProxy);
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "ログインチェック処理失敗", e.ToString(), false);
                result = "1000";
            }
            finally
            {
                // The null check lets this run safely when LoginCheck failed before any client was
                // created, or when the client was already released.
                if (this.Cwc != null)
                {
                    this.Cwc.Dispose();
                    this.Cwc = null;
                }
            }
            return result;
        }
        /// <summary>
        /// 結果判定処理
        /// </summary>
        /// <param name="prmText">判定元テキスト</param>
        /// <param name="prmSuccessWordList">成功判定文字列リスト</param>
        /// <param name="prmErrorWordList">失敗判定文字列リスト</param>
        /// <param name="prmErrorMessageList">失敗時メッセージリスト</param>
        /// <returns>エラーメッセージ</returns>
        /// <remarks>エラーメッセージがない場合かつ成功判定文字列リストがある場合{不明なエラー}を返す</remarks>
        protected string CheckResult(string prmText, List<string> prmSuccessWordList, List<string> prmErrorWordList, List<string> prmErrorMessageList)
        {
            // Each matched error word adds its message followed by "\r\n". RemoveIgnoreText relies
            // on that exact terminator to drop ignored messages. prmText and all three lists must
            // be non-null.
            StringBuilder sbError = new StringBuilder();

            //-- 成功判定文字列を設定している場合
            bool isSuccess = false;
            // A single success word found anywhere in prmText marks success. The loop does not
            // break, but further matches leave the flag unchanged. With an empty success list the
            // flag stays false, so the error scan below always runs.
            foreach (string successWord in prmSuccessWordList)
            {
                if (prmText.IndexOf(successWord) >= 0)
                {
                    isSuccess = true;
                }
            }

            //-- 成功判定文字列が見つからなかった場合
            if (isSuccess == false)
            {
                //-- 失敗判定
                for (int indexNo = 0; indexNo < prmErrorWordList.Count(); indexNo++)
                {
                    // prmErrorWordList and prmErrorMessageList are parallel, and a word's message
                    // sits at the same index. A message list shorter than the word list throws
                    // ArgumentOutOfRangeException when a word past its end matches.
                    string errorWord = prmErrorWordList[indexNo];
                    // Several error words can match, giving several message lines. Two words that
                    // share the same message produce that line twice.
                    if (prmText.Contains(errorWord))
                    {
                        sbError.Append(prmErrorMessageList[indexNo] + "\r\n");
                    }
                }
                //--  メッセージがない場合かつ成功判定文字列が設定している場合
                if (string.IsNullOrEmpty(sbError.ToString()) && prmSuccessWordList.Count() != 0)
                {
                    // Example: success list {"完了"} and text without "完了" or any error word gives
                    // "不明なエラー\r\n". With an empty success list and no error word found, the result
                    // stays "", which Post's contract reads as success. So an empty success list
                    // means that only the absence of error words counts.
                    sbError.Append("不明なエラー\r\n");
                }
            }
            // After ignored messages are removed the result can be "", even though error words
            // matched. Callers then treat the response as a success.
            string strError = sbError.ToString();

            //--　無視するエラー
            strError = RemoveIgnoreText(strError);

            return strError;
        }
        /// <summary>
        /// エラーコード取得処理
        /// </summary>
        /// <param name="prmErrorText">判定元テキスト</param>
        /// <param name="prmErrorMessageList">失敗時メッセージリスト</param>
        /// <param name="prmErrorCodeList">失敗時エラーコードリスト</param>
        /// <returns>エラーコード</returns>
        public string GetErrorCode(string prmErrorText, List<string> prmErrorMessageList, List<string> prmErrorCodeList)
        {
            // Reads the text produced by CheckResult, not the raw response. The loop bound is
            // prmErrorCodeList.Count, so prmErrorMessageList must be at least that long. Example:
            // messages {"A","B","C"}, codes {"10","","10"}, text "A\r\nC\r\n". "A" appends "10_";
            // "C" maps to "10" again and is skipped; the result is "10_".
            StringBuilder sbErrorCode = new StringBuilder();

            //--メッセージからエラーコード判定
            List<string> errorCodeList = new List<string>();
            for (int indexNo = 0; indexNo < prmErrorCodeList.Count(); indexNo++)
            {
                // This is a substring test. A message contained in another matched message also
                // matches, and an empty message matches any text.
                if (prmErrorText.Contains(prmErrorMessageList[indexNo]))
                {
                    // An empty code means the message is known but has no code, so it contributes
                    // nothing.
                    if (prmErrorCodeList[indexNo] != "")
                    {
                        if (!errorCodeList.Contains(prmErrorCodeList[indexNo]))
                        {
                            sbErrorCode.Append(prmErrorCodeList[indexNo] + "_");
                            errorCodeList.Add(prmErrorCodeList[indexNo]);
                        }
                    }
                }
            }

            //--不明なエラーが含まれている場合
            if (prmErrorText.Contains("不明なエラー"))
            {
                // The unknown-error marker from CheckResult maps to 9999. It is appended after the
                // other codes and not checked against errorCodeList. Every code ends with "_", and
                // the result is "" when nothing matched.
                sbErrorCode.Append("9999_");
            }

            return sbErrorCode.ToString();
        }
        /// <summary>
        /// 末尾記号変化処理
        /// </summary>
        /// <param name="prmInput">入力文字列</param>
        /// <returns>変換出力列</returns>
        protected string ChangeSubStrEnd(string prmInput)
        {
            // Cycles the trailing sign through ♪ → ☆ → ！ → ♪. Traces: "abc♪" gives "abc☆", "abc☆"
            // gives "abc！", and "abc！" gives (2+1)%3=0, i.e. "abc♪". A string with none of these
            // signs keeps addIndex 0 and also gets "abc☆". An empty string throws
            // ArgumentOutOfRangeException at the Substring call, and null throws
            // NullReferenceException.
            List<string> signList = new List<string>() { "♪", "☆", "！" };
            string result = prmInput;
            int addIndex = 0;
            foreach (string sign in signList)
            {
                //-- 末尾が記号
                if (result.Substring(result.Length - 1, 1) == sign)
                {
                    result = result.Substring(0, result.Length - 1);
                    addIndex = signList.IndexOf(sign);
                    break;
                }
            }
            // The modulo wraps the last sign back to the first. The break above ensures only one
            // trailing sign is stripped, so "abc♪♪" becomes "abc♪☆".
            int signIndex = (addIndex + 1) % signList.Count();
            result += signList[signIndex];
            return result;
        }
        /// <summary>
        /// 無視するエラーテキストを削除
        /// </summary>
        /// <param name="prmErrorText">エラーテキスト</param>
        /// <returns>削除後のエラーテキスト</returns>
        protected string RemoveIgnoreText(string prmErrorText)
        {
            // These entries are compared against the messages produced by CheckResult, not against
            // the error words. Each entry is removed only together with its "\r\n", so it must
            // equal a whole message line.
            List<string> ignoreTextList
                = new List<string>() {
                "画像ファイルの容量が10MBを超えている為",
                "画像おきばの空き容量がないためアップロードできません"};
            string strError = prmErrorText;

            foreach (string ignoreText in ignoreTextList)
            {
                // Replace removes every occurrence, so a message added twice by CheckResult is
                // removed twice. Other lines keep their order.
                strError = strError.Replace(ignoreText + "\r\n", "");
            }
            return strError;
        }
        /// <summary>
        /// SiteShopIdを検索
        /// </summary>
        /// <param name="prmShopName">対象店舗名</param>
        /// <param name="prmShopName2">対象店舗名2</param>
        /// <param name="prmShopIdNameDic">店舗ID/店舗名ディクショナリ</param>
        /// <returns>店舗ID(見つからない場合は空文字列)</returns>
        protected string GetShopId(string prmShopName, string prmShopName2, Dictionary<string, string> prmShopIdNameDic)
        {
            // "" doubles as the not-found value. A shop whose ID is itself "" is therefore
            // indistinguishable from no match.
            string result = "";


            //-- 検索対象
            List<string> searchShopNameList = new List<string>() { prmShopName, prmShopName2 };

            //-- 一致する店舗ディクショナリ
            Dictionary<string, string> perfectMatchDic = new Dictionary<string, string>();
            // Each tier maps the string returned by Check.MatchString to a shop ID. Keys are what
            // the tiers are ranked by later, so their length matters.
            Dictionary<string, string> backwardMatchDic = new Dictionary<string, string>();
            Dictionary<string, string> partialMatchDic = new Dictionary<string, string>();

            //-- 一致する店舗を格納する
            foreach (KeyValuePair<string, string> kvp in prmShopIdNameDic)
            {
                // Both search names are matched against every candidate shop. One shop can
                // therefore land in several tiers, or twice in one tier under different keys.
                string ConvertShopName = "";
                CommonDefine.MatchKind matchKind = CommonDefine.MatchKind.NoMatch;
                string ConvertTargetShopId = "";
                string ConvertTargetShopName = "";

                ConvertTargetShopId = kvp.Key;
                ConvertTargetShopName = kvp.Value;
                foreach (string searchShopName in searchShopNameList)
                {
                    //-- からはスルー
                    if (string.IsNullOrEmpty(searchShopName)) continue;
                    //-- 一致文字列抽出
                    ConvertShopName = Check.MatchString(ConvertTargetShopName, searchShopName, out matchKind);
                    //-- 完全一致
                    if (matchKind == CommonDefine.MatchKind.PerfectMatch)
                    {
                        //-- 検索キーなければ追加
                        if (!perfectMatchDic.ContainsKey(ConvertShopName)
                            )
                        {
                            // The first shop to produce a given key keeps it, and later shops with
                            // the same key are ignored. The enumeration order of prmShopIdNameDic
                            // decides such ties, in all three tiers alike.
                            perfectMatchDic.Add(ConvertShopName, ConvertTargetShopId);
                        }
                    }
                    //-- 後方一致
                    else if (matchKind == CommonDefine.MatchKind.BackwardMatch)
                    {
                        //-- 検索キーなければ追加
                        if (!backwardMatchDic.ContainsKey(ConvertShopName)
                            )
                        {
                            backwardMatchDic.Add(ConvertShopName, ConvertTargetShopId);
                        }
                    }
                    //-- 部分一致
                    else if (matchKind == CommonDefine.MatchKind.PartialMatch)
                    {
                        //-- 検索キーなければ追加
                        if (!partialMatchDic.ContainsKey(ConvertShopName)
                            )
                        {
                            partialMatchDic.Add(ConvertShopName, ConvertTargetShopId);
                        }
                    }
                }
            }

            //-- 完全一致で対象なければ後方一致
            //-- 後方一致で対象なければ部分一致
            //-- どれにも対象なければ抜ける
            List<Dictionary<string, string>> checkDicList
                = new List<Dictionary<string, string>>()
                {
                    perfectMatchDic,backwardMatchDic,partialMatchDic
                };

            // Tiers are tried in the order perfect, backward, partial, and the first tier that
            // yields a non-empty ID wins. Example: the perfect tier is empty and the backward tier
            // holds {"ABC店":"12","C店":"34"}. The longest key "ABC店" wins, so the result is "12"
            // and the partial tier is never examined.
            foreach (Dictionary<string, string> checkDic in checkDicList)
            {
                //-- 処理済みの中で一番文字列長いのを対象とする
                int maxLen = int.MinValue;
                foreach (KeyValuePair<string, string> kvp in checkDic)
                {
                    var key = kvp.Key;
                    var value = kvp.Value;

                    // The strict ">" keeps the earliest entry among keys of equal length. Starting
                    // maxLen at int.MinValue lets even an empty key be chosen.
                    if (key.Length > maxLen)
                    {
                        maxLen = key.Length;
                        result = value;
                    }
                }

                //-- 見つかった場合は抜ける
                if (result != "")
                {
                    // If a tier's longest entry maps to an empty ID, result stays "" and the next
                    // tier is tried, overwriting result with its own longest entry.
                    break;
                }
            }

            return result;
        }
        #region スリープ処理
        /// <summary>
        /// ランダム秒スリープ
        /// </summary>
        /// <param name="prmRangeSec">スリープ秒</param>
        protected void RandomSleep(int prmRangeSec)
        {
            // Random.Next(n) returns 0..n-1, and the +1 shifts that range to 1..n whole seconds.
            // Example: prmRangeSec 5 sleeps 1000, 2000, …, 5000 ms. prmRangeSec 0 gives Next(0)=0
            // and a 1-second sleep. A negative value throws ArgumentOutOfRangeException.
            System.Random random = new System.Random();
            int randomMilliSec = (random.Next(prmRangeSec) + 1) * 1000;
            System.Threading.Thread.Sleep(randomMilliSec);
        }

        /// <summary>
        /// ランダム秒スリープ
        /// </summary>
        /// <param name="prmMinMilliSec">最小スリープミリ秒</param>
        /// <param name="prmMaxMilliSec">最大スリープミリ秒</param>
        /// <param name="prmSpan">スリープ刻み幅</param>
        protected void RandomSleep(int prmMinMilliSec, int prmMaxMilliSec, int prmSpan)
        {
            System.Random random = new System.Random();

            // Both bounds are divided by the span with integer truncation, and Next's upper bound
            // is exclusive. Example: min 1000, max 3000, span 500 gives Next(2,6), one of 2..5,
            // which is 1000, 1500, 2000 or 2500 ms; 3000 is never reached. A span of 0 throws
            // DivideByZeroException, and min/span above max/span throws
            // ArgumentOutOfRangeException.
            int randomMilliSec = random.Next(prmMinMilliSec / prmSpan, prmMaxMilliSec / prmSpan) * prmSpan;
            System.Threading.Thread.Sleep(randomMilliSec);
        }
        #endregion
        #region プロキシIP
        /// <summary>
        /// ランダムプロキシIP取得
        /// </summary>
        /// <returns>プロキシ</returns>
        protected ProxyMasterEntity GetRandomProxy(int prmExecOrder)
        {
            // Returns null when no proxy has the requested ExecOrder or when anything throws. The
            // exception case is logged, and callers must handle null before using the result.
            ProxyMasterEntity randomProxy = null;
            try
            {
                // The shared CommonDefine.ProxyList is filtered into a new list. A null ProxyList
                // throws ArgumentNullException inside Where, which the catch turns into null.
                List<ProxyMasterEntity> proxyList
                    = CommonDefine.ProxyList.Where(e => e.ExecOrder == prmExecOrder).ToList();
                if (proxyList.Count > 0)
                {
                    Random random = new Random();
                    // The upper bound is exclusive, so randomNo is always a valid index from 0 to
                    // Count-1.
                    int randomNo = random.Next(0, proxyList.Count);
                    randomProxy = proxyList[randomNo];
                }
            }
            catch (Exception e)
            {
                randomProxy = null;
                Log.Output(Log.LogKindError, "プロキシIP取得失敗", e.ToString(), false);
            }
            return randomProxy;
        }
        /// <summary>
        /// ランダムプロキシIP取得
        /// </summary>
        /// <returns>プロキシ</returns>
        protected ProxyMasterEntity GetRandomProxyGurunavi()
        {
            ProxyMasterEntity randomProxy = null;
            try
            {
                // Unlike GetRandomProxy, this uses the whole shared list without filtering by
                // ExecOrder. A null list throws at Count, and the catch turns that into a logged
                // null result.
                List<ProxyMasterEntity> proxyList = CommonDefine.ProxyGurunaviList;

                if (proxyList.Count > 0)
                {
                    // Guidを利用して乱数のシード値を作る
                    int seed = Convert.ToInt32(Guid.NewGuid().ToString("N").Substring(0, 8), 16);

                    // 乱数のシード値を使ってランダムな値を取得する
                    Random rnd = new Random(seed);
                    // The seed is the first 8 hex digits of a new GUID, parsed base 16. Values
                    // above 7fffffff come out negative: "ffffffff" gives -1. Random(int) uses the
                    // absolute value of a negative seed. A fresh seed per call avoids the
                    // clock-based seeding of new Random(), which can repeat for instances created
                    // in quick succession.
                    int randomNo = rnd.Next(0, proxyList.Count);

                    randomProxy = proxyList[randomNo];
                }
            }
            catch (Exception e)
            {
                randomProxy = null;
                Log.Output(Log.LogKindError, "プロキシIP取得失敗", e.ToString(), false);
            }
            return randomProxy;
        }
        /// <summary>
        /// ランダムプロキシIP取得
        /// </summary>
        /// <returns>プロキシ</returns>
        protected ProxyMasterEntity GetRandomProxyHitosara()
        {
            ProxyMasterEntity randomProxy = null;
            try
            {
                // Same selection as GetRandomProxyGurunavi over CommonDefine.ProxyHitosaraList. It
                // has the same GUID-derived seed, the same null-on-exception result and the same
                // logging.
                List<ProxyMasterEntity> proxyList = CommonDefine.ProxyHitosaraList;

                if (proxyList.Count > 0)
                {
                    // Guidを利用して乱数のシード値を作る
                    int seed = Convert.ToInt32(Guid.NewGuid().ToString("N").Substring(0, 8), 16);

                    // 乱数のシード値を使ってランダムな値を取得する
                    Random rnd = new Random(seed);
                    int randomNo = rnd.Next(0, proxyList.Count);

                    randomProxy = proxyList[randomNo];
                }
            }
            catch (Exception e)
            {
                randomProxy = null;
                Log.Output(Log.LogKindError, "プロキシIP取得失敗", e.ToString(), false);
            }
            return randomProxy;
        }
        #endregion
        #region 店舗画像
        /// <summary>
        /// アップロード必要チェック処理
        /// </summary>
        /// <param name="prmFileName">ファイル名</param>
        /// <param name="prmDstDirPath">送信先ディレクトリ</param>
        /// <param name="prmAccess">アクセスオブジェクト</param>
        /// <returns>true : アップロード必要 / false : 不要</returns>
        protected bool IsNeedUpload(string prmFileName, string prmDstDirPath, SftpAccess prmAccess)
        {
            // Only existence by name is checked, not size or content, so a changed file under an
            // existing name is reported as not needing upload. The path is joined with "/", so a
            // directory path ending in "/" yields "//". Exceptions from Exists are not caught
            // here.
            bool result = true;

            //----------
            // アップロード先にファイル有無判定
            //----------
            string dstFilePath = prmDstDirPath + "/" + prmFileName;

            //--アップロード先にファイルが存在する場合
            if (prmAccess.Exists(dstFilePath))
            {
                result = false;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Parse the Html documents
        /// </summary>
        private static XDocument ParseHtml(TextReader reader)
        {
            // Parsing with the HTML DTD and lower-case folding makes the lower-case element and
            // attribute names used in the scrapers' queries match regardless of the source's
            // casing. Attribute values are not folded, which is why type, checked and selected are
            // compared case-insensitively. XDocument.Load reads the whole input before the reader
            // is disposed.
            using (var sgmlReader = new Sgml.SgmlReader
            {
                DocType = "HTML",
                CaseFolding = Sgml.CaseFolding.ToLower,
                InputStream = reader
            })
            {
                return XDocument.Load(sgmlReader);
            }
        }

        /// <summary>
        /// Convert the string data into XDocument in required format.
        /// </summary>
        public static XDocument toXml(string str)
        {
            // When the text holds "<html" … "</html", everything outside that span is discarded,
            // such as a preamble, doctype or trailing script output. Without a match the whole
            // string is parsed as is.
            if (System.Text.RegularExpressions.Regex.Match(
                str, @"<html(.*?)</html", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline).Success)
            {
                // This rewrites a self-closed "<html …/>" into an opening tag, so the root does
                // not end immediately and leave the body outside it. Without Singleline, the match
                // cannot cross a line break.
                str = System.Text.RegularExpressions.Regex.Replace(str, @"<html(.*?)/>", "<html$1>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                var reg = new System.Text.RegularExpressions.Regex(@"<html(.*?)</html", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                var mat = reg.Match(str);
                // The kept span stops before the closing ">" of "</html". Example: "xx<HTML
                // lang=ja><body>a</body></HTML>yy" becomes "<HTML lang=ja><body>a</body></".
                str = mat.Value;
            }

            // The text is encoded and decoded with the same UTF-16 encoding, so it reaches the
            // parser unchanged through the TextReader that ParseHtml requires.
            using (Stream stream = new MemoryStream(Encoding.Unicode.GetBytes(str)))
            using (var reader = new StreamReader(stream, Encoding.Unicode))
            {
                var doc = ParseHtml(reader);
                return doc;
            }
        }

        /// <summary>
        /// Scrapes the HTML form and input elements values.
        /// </summary>
        public CustomNameValueCollection ScrapingInputSubmitValues(string str, NameValueCollectionMethod methodtype = NameValueCollectionMethod.Set, string selectDefaultValue = null, string checkDefaultValue = null)
        {
            // Collects controls from the whole document, not from one form. Categories are
            // processed in this order: text/password/hidden/submit inputs, file inputs, checked
            // radios and checkboxes, checked checkboxes without a value, selects, textareas, then
            // submit buttons. That order decides which value is stored last for a repeated name. A
            // methodtype other than Set or Add stores nothing.
            CustomNameValueCollection formData = new CustomNameValueCollection(StringComparer.InvariantCulture);

            var doc = toXml(str);
            // The namespace is taken from the root so the Descendants queries match whatever
            // namespace the parser assigned. A document with no root throws NullReferenceException
            // here.
            var ns = doc.Root.Name.Namespace;

            #region input

            #region text, password, hidden, submit, value

            // Inputs without a type attribute are not collected. Every named submit input is
            // collected alongside the text fields, not only one of them.
            var inputText = doc.Descendants(ns + "input").Where((e) =>
            e.Attribute("type") != null &&
            e.Attribute("name") != null &&
            (string.Compare(e.Attribute("type").Value, "text", true) == 0
            || string.Compare(e.Attribute("type").Value, "password", true) == 0
            || string.Compare(e.Attribute("type").Value, "hidden", true) == 0
            || string.Compare(e.Attribute("type").Value, "submit", true) == 0)
            );

            foreach (XElement element in inputText)
            {
                // Decoding twice also unescapes entities that were escaped twice, e.g. "&amp;amp;"
                // → "&".
                string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                string value = "";
                // A missing value attribute sends an empty string under the field's name rather
                // than omitting the field.
                if (element.Attribute("value") != null)
                {
                    value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));
                }
                if (methodtype == NameValueCollectionMethod.Set)
                {
                    formData.Set(name, value);
                }
                else if (methodtype == NameValueCollectionMethod.Add)
                {
                    formData.Add(name, value);
                }
            }

            #endregion

            #region file

            // File inputs are included only when they carry a value attribute. Their value text is
            // stored like any other field.
            var inputFile = doc.Descendants(ns + "input").Where((e) =>
                e.Attribute("type") != null &&
                e.Attribute("name") != null &&
                e.Attribute("value") != null &&
                string.Compare(e.Attribute("type").Value, "file", true) == 0
            );

            foreach (XElement element in inputFile)
            {
                string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));

                if (methodtype == NameValueCollectionMethod.Set)
                {
                    formData.Set(name, value);
                }
                else if (methodtype == NameValueCollectionMethod.Add)
                {
                    formData.Add(name, value);
                }
            }

            #endregion

            #region radio, checkbox

            // Only radios and checkboxes with checked="checked" (any case) are kept, so unchecked
            // ones are omitted from the data.
            var inputRadioCheck = doc.Descendants(ns + "input").Where((e) =>
                e.Attribute("type") != null &&
                e.Attribute("name") != null &&
                e.Attribute("value") != null &&
                e.Attribute("checked") != null &&
                (
                    string.Compare(e.Attribute("type").Value, "radio", true) == 0
                    || string.Compare(e.Attribute("type").Value, "checkbox", true) == 0
                )
            ).Where((e) => string.Compare(e.Attribute("checked").Value, "checked", true) == 0
            );

            foreach (XElement element in inputRadioCheck)
            {
                string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));

                if (methodtype == NameValueCollectionMethod.Set)
                {
                    formData.Set(name, value);
                }
                else if (methodtype == NameValueCollectionMethod.Add)
                {
                    formData.Add(name, value);
                }
            }

            #endregion

            #region checkbox default

            // A checked checkbox with no value attribute gets checkDefaultValue. When the caller
            // passes null, such boxes are skipped entirely.
            var inputCheckDefault = doc.Descendants(ns + "input").Where((e) =>
                e.Attribute("type") != null &&
                e.Attribute("name") != null &&
                e.Attribute("value") == null &&
                e.Attribute("checked") != null &&
                string.Compare(e.Attribute("type").Value, "checkbox", true) == 0
            ).Where((e) => string.Compare(e.Attribute("checked").Value, "checked", true) == 0
            );

            foreach (XElement element in inputCheckDefault)
            {
                if (checkDefaultValue != null)
                {
                    string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                    // checkDefaultValue is HTML-decoded twice like scraped text, whereas
                    // selectDefaultValue below is stored exactly as passed.
                    string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(checkDefaultValue));

                    if (methodtype == NameValueCollectionMethod.Set)
                    {
                        formData.Set(name, value);
                    }
                    else if (methodtype == NameValueCollectionMethod.Add)
                    {
                        formData.Add(name, value);
                    }
                }
            }

            #endregion

            #endregion

            #region select

            var inputSelect = doc.Descendants(ns + "select").Where((e) =>
                e.Attribute("name") != null
            );

            foreach (XElement element in inputSelect)
            {
                // This query is lazy. It runs once for the foreach and again for Count() in the
                // default check below.
                var inputSelectOptionSelected = element.Descendants(ns + "option").Where((e) =>
                e.Attribute("selected") != null && string.Compare(e.Attribute("selected").Value, "selected", true) == 0);

                //-- selectedのものを探す
                foreach (XElement selectOption in inputSelectOptionSelected)
                {
                    // A multi-select with several selected options yields one entry per option
                    // under the same name.
                    string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                    string value = "";
                    if (selectOption.Attribute("value") != null)
                    {
                        value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(selectOption.Attribute("value").Value));
                    }
                    else
                    {
                        // An option without a value attribute falls back to its text content,
                        // including the text of any nested elements.
                        value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(selectOption.Value));
                    }

                    if (methodtype == NameValueCollectionMethod.Set)
                    {
                        formData.Set(name, value);
                    }
                    else if (methodtype == NameValueCollectionMethod.Add)
                    {
                        formData.Add(name, value);
                    }
                }

                //-- selectedのものがなかった場合はデフォルトを設定する
                if (selectDefaultValue != null)
                {
                    // The default applies only when no option is marked selected. With a null
                    // default, such a select contributes nothing.
                    if (inputSelectOptionSelected.Count() == 0)
                    {
                        string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                        string value = selectDefaultValue;

                        if (methodtype == NameValueCollectionMethod.Set)
                        {
                            formData.Set(name, value);
                        }
                        else if (methodtype == NameValueCollectionMethod.Add)
                        {
                            formData.Add(name, value);
                        }
                    }
                }
            }

            #endregion

            #region textarea

            var inputTextarea = doc.Descendants(ns + "textarea").Where((e) => e.Attribute("name") != null);

            foreach (XElement element in inputTextarea)
            {
                string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                // Value joins all descendant text of the textarea, so its whole content is stored
                // as a single value.
                string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Value));

                if (methodtype == NameValueCollectionMethod.Set)
                {
                    formData.Set(name, value);
                }
                else if (methodtype == NameValueCollectionMethod.Add)
                {
                    formData.Add(name, value);
                }
            }

            #endregion

            #region button

            // Only <button> elements with an explicit type="submit", a name and a value are
            // collected. Buttons lacking a type attribute are skipped.
            var inputButton = doc.Descendants(ns + "button").Where((e) =>
                e.Attribute("type") != null &&
                e.Attribute("name") != null &&
                e.Attribute("value") != null &&
                string.Compare(e.Attribute("type").Value, "submit", true) == 0);

            foreach (XElement element in inputButton)
            {
                string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));

                if (methodtype == NameValueCollectionMethod.Set)
                {
                    formData.Set(name, value);
                }
                else if (methodtype == NameValueCollectionMethod.Add)
                {
                    formData.Add(name, value);
                }
            }

            #endregion

            // The collection can be empty when the page has no matching controls. Callers add or
            // overwrite fields on it before posting.
            return formData;
        }

        /// <summary>
        /// Scraping HTML form by the action specified,
        /// form and input elements values.
        /// </summary>
        public static CustomNameValueCollection ScrapingFormInputSubmitValues(string str, string action, NameValueCollectionMethod methodtype = NameValueCollectionMethod.Set, string selectDefaultValue = null, string checkDefaultValue = null)
        {
            // Static counterpart of ScrapingInputSubmitValues, limited to one form. With no form
            // whose action matches, the returned collection is empty.
            CustomNameValueCollection formData = new CustomNameValueCollection(StringComparer.InvariantCulture);

            var doc = toXml(str);
            var ns = doc.Root.Name.Namespace;

            //
            // action属性が一致する最初のformのみを対象とする
            //
            var forms = doc.Descendants(ns + "form").Where((e) => e.Attribute("action") != null && e.Attribute("action").Value == action).Take(1);

            // The action comparison is exact and case-sensitive, and Take(1) keeps only the first
            // matching form. This loop therefore runs once or not at all.
            foreach (XElement form in forms)
            {
                #region input

                #region text, password, hidden, submit, value

                // The blocks below repeat ScrapingInputSubmitValues rule for rule, scoped to the
                // form's descendants. A rule changed in one method is not picked up by the other,
                // and controls outside the form element are not collected.
                var inputText = form.Descendants(ns + "input").Where((e) =>
                e.Attribute("type") != null &&
                e.Attribute("name") != null &&
                (string.Compare(e.Attribute("type").Value, "text", true) == 0
                || string.Compare(e.Attribute("type").Value, "password", true) == 0
                || string.Compare(e.Attribute("type").Value, "hidden", true) == 0
                || string.Compare(e.Attribute("type").Value, "submit", true) == 0)
                );

                foreach (XElement element in inputText)
                {
                    string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                    string value = "";
                    if (element.Attribute("value") != null)
                    {
                        value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));
                    }
                    if (methodtype == NameValueCollectionMethod.Set)
                    {
                        formData.Set(name, value);
                    }
                    else if (methodtype == NameValueCollectionMethod.Add)
                    {
                        formData.Add(name, value);
                    }
                }

                #endregion

                #region file

                var inputFile = form.Descendants(ns + "input").Where((e) =>
                    e.Attribute("type") != null &&
                    e.Attribute("name") != null &&
                    e.Attribute("value") != null &&
                    string.Compare(e.Attribute("type").Value, "file", true) == 0
                );

                foreach (XElement element in inputFile)
                {
                    string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                    string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));

                    if (methodtype == NameValueCollectionMethod.Set)
                    {
                        formData.Set(name, value);
                    }
                    else if (methodtype == NameValueCollectionMethod.Add)
                    {
                        formData.Add(name, value);
                    }
                }

                #endregion

                #region radio, checkbox

                var inputRadioCheck = form.Descendants(ns + "input").Where((e) =>
                    e.Attribute("type") != null &&
                    e.Attribute("name") != null &&
                    e.Attribute("value") != null &&
                    e.Attribute("checked") != null &&
                    (
                        string.Compare(e.Attribute("type").Value, "radio", true) == 0
                        || string.Compare(e.Attribute("type").Value, "checkbox", true) == 0
                    )
                ).Where((e) => string.Compare(e.Attribute("checked").Value, "checked", true) == 0
                );

                foreach (XElement element in inputRadioCheck)
                {
                    string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                    string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));

                    if (methodtype == NameValueCollectionMethod.Set)
                    {
                        formData.Set(name, value);
                    }
                    else if (methodtype == NameValueCollectionMethod.Add)
                    {
                        formData.Add(name, value);
                    }
                }

                #endregion

                #region checkbox default

                // As in the whole-page version, a checked checkbox without a value is stored only
                // when checkDefaultValue is non-null.
                var inputCheckDefault = form.Descendants(ns + "input").Where((e) =>
                    e.Attribute("type") != null &&
                    e.Attribute("name") != null &&
                    e.Attribute("value") == null &&
                    e.Attribute("checked") != null &&
                    string.Compare(e.Attribute("type").Value, "checkbox", true) == 0
                ).Where((e) => string.Compare(e.Attribute("checked").Value, "checked", true) == 0
                );

                foreach (XElement element in inputCheckDefault)
                {
                    if (checkDefaultValue != null)
                    {
                        string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                        string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(checkDefaultValue));

                        if (methodtype == NameValueCollectionMethod.Set)
                        {
                            formData.Set(name, value);
                        }
                        else if (methodtype == NameValueCollectionMethod.Add)
                        {
                            formData.Add(name, value);
                        }
                    }
                }

                #endregion

                #endregion

                #region select

                // Only selects nested inside the matched form are considered. A select elsewhere
                // on the page with the same name is ignored.
                var inputSelect = form.Descendants(ns + "select").Where((e) =>
                    e.Attribute("name") != null
                );

                foreach (XElement element in inputSelect)
                {
                    var inputSelectOptionSelected = element.Descendants(ns + "option").Where((e) =>
                    e.Attribute("selected") != null && string.Compare(e.Attribute("selected").Value, "selected", true) == 0);

                    //-- selectedのものを探す
                    foreach (XElement selectOption in inputSelectOptionSelected)
                    {
                        string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                        string value = "";
                        if (selectOption.Attribute("value") != null)
                        {
                            value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(selectOption.Attribute("value").Value));
                        }
                        else
                        {
                            value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(selectOption.Value));
                        }

                        if (methodtype == NameValueCollectionMethod.Set)
                        {
                            formData.Set(name, value);
                        }
                        else if (methodtype == NameValueCollectionMethod.Add)
                        {
                            formData.Add(name, value);
                        }
                    }

                    //-- selectedのものがなかった場合はデフォルトを設定する
                    if (selectDefaultValue != null)
                    {
                        // Count() re-runs the lazy option query for this select. The default is
                        // stored only when no option matched.
                        if (inputSelectOptionSelected.Count() == 0)
                        {
                            string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                            string value = selectDefaultValue;

                            if (methodtype == NameValueCollectionMethod.Set)
                            {
                                formData.Set(name, value);
                            }
                            else if (methodtype == NameValueCollectionMethod.Add)
                            {
                                formData.Add(name, value);
                            }
                        }
                    }
                }

                #endregion

                #region textarea

                // Textareas are taken from the matched form only, and their full descendant text
                // becomes the value.
                var inputTextarea = form.Descendants(ns + "textarea").Where((e) => e.Attribute("name") != null);

                foreach (XElement element in inputTextarea)
                {
                    string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                    string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Value));

                    if (methodtype == NameValueCollectionMethod.Set)
                    {
                        formData.Set(name, value);
                    }
                    else if (methodtype == NameValueCollectionMethod.Add)
                    {
                        formData.Add(name, value);
                    }
                }

                #endregion

                #region button

                // Submit buttons need an explicit type, name and value, exactly as in the
                // whole-page scraper.
                var inputButton = form.Descendants(ns + "button").Where((e) =>
                e.Attribute("type") != null &&
                e.Attribute("name") != null &&
                e.Attribute("value") != null &&
                string.Compare(e.Attribute("type").Value, "submit", true) == 0);

                foreach (XElement element in inputButton)
                {
                    string name = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("name").Value));
                    string value = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(element.Attribute("value").Value));

                    if (methodtype == NameValueCollectionMethod.Set)
                    {
                        formData.Set(name, value);
                    }
                    else if (methodtype == NameValueCollectionMethod.Add)
                    {
                        formData.Add(name, value);
                    }
                }

                #endregion
            }

            // The result holds fields from at most one form, in the same category order as the
            // whole-page scraper.
            return formData;
        }

        /// <summary>
        /// NameValueCollectionへの格納方法
        /// </summary>
        public enum NameValueCollectionMethod : int
        {
            /// <summary>
            /// Makes both scrapers call formData.Set for each field.
            /// </summary>
            Set = 0,
            /// <summary>
            /// Makes both scrapers call formData.Add. A numeric value other than these two leaves
            /// every branch unmatched, so nothing is stored.
            /// </summary>
            Add = 1,
        }
    }
}
