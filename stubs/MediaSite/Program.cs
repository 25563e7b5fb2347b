// Stand-in for the media site that ValriTia.TopicsBaitaiAction logs into, used by tests and runs.
// Usage: MediaSiteStub.exe <port> [seed.json]. It listens on http://127.0.0.1:<port>/ and holds
// the accounts of the seed file in memory: login, hourly page views, the topics text with its
// period type, the remaining daily update count, and the daily access and call CSV rows per
// month and device. Every page is built from that data; posted topics change it until the
// process ends. It answers only the pages TopicsBaitaiAction asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace MediaSiteStub
{
    /// <summary>
    /// One month of report data: the daily CSV rows per device (pc, mb, sp, app) and of calls.
    /// </summary>
    public class Month
    {
        public string Ym { get; set; }
        public Dictionary<string, List<string>> Access { get; set; }
        public List<string> Call { get; set; }
    }

    /// <summary>
    /// One shop's account on the site.
    /// </summary>
    public class Account
    {
        public string Id { get; set; }
        public string Password { get; set; }
        /// <summary>The site's own shop id, shown on the report page.</summary>
        public string ShopId { get; set; }
        public string Topics { get; set; }
        public string TermType { get; set; }
        /// <summary>Updates still allowed today.</summary>
        public int LeftCount { get; set; }
        /// <summary>Page views per hour (0 to 23) of the latest month, Months[0].</summary>
        public List<int> HourlyPv { get; set; }
        /// <summary>Newest month first.</summary>
        public List<Month> Months { get; set; }
    }

    public class Seed
    {
        public List<Account> Accounts { get; set; }
    }

    /// <summary>
    /// A browser session: the account logged in (null before login) and the token of its edit form.
    /// </summary>
    public class Session
    {
        public Account Account;
        public string PostToken;
    }

    public static class Program
    {
        const string SessionCookie = "SID";
        const string EncCheck = "文字";
        const string LoginError = "ログインできませんでした。IDとパスワードをご確認ください。";
        const string UnchangedError = "現在の登録内容と比べて、変更された箇所がありません。";
        const string ExhaustedError = "本日の更新回数が24回に達したため、本日はこれ以上更新できません。";

        /// <summary>Period types offered on the topics form (value, label).</summary>
        static readonly string[,] TermTypes = {
            { "y3", "指定なし" }, { "h6", "6時間後まで" }, { "h12", "12時間後まで" }, { "d1", "1日後まで" },
            { "d3", "3日後まで" }, { "d5", "5日後まで" }, { "d7", "7日後まで" }, { "d10", "10日後まで" },
            { "d30", "30日後まで" }, { "m0", "月末まで" } };

        /// <summary>Device names of the CSV query and their labels in the CSV header.</summary>
        static readonly Dictionary<string, string> Devices = new Dictionary<string, string> {
            { "pc", "PC" }, { "mb", "携帯" }, { "sp", "スマートフォン" }, { "app", "アプリ" } };

        static readonly Encoding Utf8 = new UTF8Encoding(false);
        static readonly Encoding ShiftJis = Encoding.GetEncoding("shift_jis");
        static readonly object Gate = new object();
        static List<Account> accounts;
        static readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: MediaSiteStub.exe <port> [seed.json]");
                return 2;
            }
            string seedPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            accounts = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath, Encoding.UTF8)).Accounts;

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("media site stand-in on port " + args[0] + ", " + accounts.Count + " accounts");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        static void Serve(HttpListenerContext ctx)
        {
            try
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.RemoteEndPoint.Port + " " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
                lock (Gate)
                {
                    Handle(ctx);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                try { ctx.Response.StatusCode = 500; } catch { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch { }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            var query = HttpUtility.ParseQueryString(req.Url.Query, Utf8);

            // The first page opens a session and shows the login form.
            if (path == "/")
            {
                string sid = Guid.NewGuid().ToString("N");
                sessions[sid] = new Session();
                // The expiry is written without a weekday so the value holds no comma: Mono's
                // WebHeaderCollection.GetValues splits Set-Cookie at commas.
                ctx.Response.Headers.Add("Set-Cookie", SessionCookie + "=" + sid + "; expires="
                    + DateTime.UtcNow.AddDays(1).ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)
                    + " GMT; path=/");
                Html(ctx, LoginForm(false));
                return;
            }

            Session session = null;
            Cookie cookie = req.Cookies[SessionCookie];
            if (cookie != null)
            {
                sessions.TryGetValue(cookie.Value, out session);
            }

            if (path == "/bp/auth/login.php" && req.HttpMethod == "POST")
            {
                var form = ReadForm(req);
                Account account = accounts.FirstOrDefault(a => a.Id == form["id"] && a.Password == form["pass"]);
                Console.WriteLine("  login " + form["id"] + (session == null ? " without a session" : account == null ? " refused" : " ok"));
                if (session == null || account == null)
                {
                    Html(ctx, LoginForm(true));
                    return;
                }
                session.Account = account;
                Html(ctx, Page("メニュー", "<p>店舗ID " + account.ShopId + " でログインしています。</p>\n"
                    + "<ul><li><a href=\"/SP/ShopAdmin/top/index.php\">トップ</a></li>"
                    + "<li><a href=\"/shopreport/\">レポート</a></li></ul>"));
                return;
            }

            if (path == "/ShopAdmin/misc/logout.php")
            {
                if (cookie != null)
                {
                    sessions.Remove(cookie.Value);
                }
                Html(ctx, LoginForm(false));
                return;
            }

            string[] pages = {
                "/SP/ShopAdmin/top/index.php", "/SP/ShopAdmin/topics/topics_edit.php", "/shopreport/",
                "/shopreport/access/wh/", "/shopreport/access/table/", "/shopreport/access/daily/",
                "/shopreport/access/csv/", "/shopreport/pcall/csv/" };
            if (pages.Contains(path) == false)
            {
                ctx.Response.StatusCode = 404;
                return;
            }

            // Any page asked for without a login answers the login form.
            if (session == null || session.Account == null)
            {
                Html(ctx, LoginForm(false));
                return;
            }
            Account acc = session.Account;

            switch (path)
            {
                case "/SP/ShopAdmin/top/index.php":
                    Html(ctx, Page("トップ", "<p>本日は、あと<strong>" + acc.LeftCount + "</strong>回更新できます。</p>\n"
                        + "<p><a href=\"/SP/ShopAdmin/topics/topics_edit.php\">トピックスを編集する</a></p>"));
                    break;

                case "/SP/ShopAdmin/topics/topics_edit.php":
                    if (req.HttpMethod == "POST")
                    {
                        PostTopics(ctx, session, ReadForm(req));
                    }
                    else
                    {
                        session.PostToken = Guid.NewGuid().ToString("N");
                        Html(ctx, EditForm(session, acc.Topics, acc.TermType, null));
                    }
                    break;

                case "/shopreport/":
                    Html(ctx, Page("レポート", "<input type=\"hidden\" id=\"hd-shop_id\" value=\"" + acc.ShopId + "\">\n"
                        + "<ul><li><a href=\"/shopreport/access/wh/?device=all\">時間帯別アクセス</a></li>"
                        + "<li><a href=\"/shopreport/access/daily/\">日別アクセス</a></li></ul>"));
                    break;

                case "/shopreport/access/wh/":
                    Html(ctx, Page("時間帯別アクセス", "<form action=\"/shopreport/access/table/\" method=\"get\">\n"
                        + "<input type=\"hidden\" name=\"tabletype\" value=\"weekly\">\n"
                        + MonthSelect(acc, acc.Months[0].Ym) + "\n</form>"));
                    break;

                case "/shopreport/access/table/":
                    Html(ctx, Page("時間帯別アクセス", HourTable(acc, query["ym"])));
                    break;

                case "/shopreport/access/daily/":
                    Html(ctx, Page("日別アクセス", "<form action=\"/shopreport/access/csv/\" method=\"get\">\n"
                        + "<input type=\"hidden\" name=\"csvtype\" value=\"daily\">\n"
                        + MonthSelect(acc, null) + "\n</form>"));
                    break;

                default:
                    // CSV downloads: access per device, or calls.
                    Month month = acc.Months.FirstOrDefault(m => m.Ym == query["ym"]);
                    bool isCall = path == "/shopreport/pcall/csv/";
                    string device = query["device"] ?? "";
                    if (query["csvtype"] != "daily" || month == null || (isCall == false && Devices.ContainsKey(device) == false))
                    {
                        ctx.Response.StatusCode = 404;
                        return;
                    }
                    string csv = isCall
                        ? Csv("日付,電話件数", month.Call)
                        : Csv("日付," + Devices[device] + "アクセス数", month.Access[device]);
                    byte[] bytes = ShiftJis.GetBytes(csv);
                    ctx.Response.ContentType = "text/csv; charset=Shift_JIS";
                    ctx.Response.AddHeader("Content-Disposition", "attachment; filename="
                        + (isCall ? "call_" : "access_" + device + "_") + month.Ym + ".csv");
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    break;
            }
        }

        /// <summary>
        /// The topics form posts twice: mode=confirm answers the confirmation page, and
        /// mode=complete stores the text and uses one of today's updates. Both check the form's
        /// token and character check, the remaining count and that the text was changed.
        /// </summary>
        static void PostTopics(HttpListenerContext ctx, Session session, System.Collections.Specialized.NameValueCollection form)
        {
            Account acc = session.Account;
            string text = form["topics_phrase"] ?? "";
            string type = form["type"] ?? "";
            string mode = form["mode"];

            if (session.PostToken == null || form["post_token"] != session.PostToken || form["ENC_CHK"] != EncCheck
                || (mode != "confirm" && mode != "complete"))
            {
                Html(ctx, Page("エラー", "<p class=\"error\">不正な操作です。はじめからやり直してください。</p>"));
                return;
            }

            string error = null;
            if (acc.LeftCount <= 0)
            {
                error = ExhaustedError;
            }
            else if (text == acc.Topics)
            {
                error = UnchangedError;
            }
            if (error != null)
            {
                Html(ctx, EditForm(session, text, type, error));
                return;
            }

            if (mode == "confirm")
            {
                Html(ctx, Page("トピックス確認", "<p>上記の内容で登録します。よろしければ「登録する」を押してください。</p>\n"
                    + "<p class=\"phrase\">" + HttpUtility.HtmlEncode(text) + "</p>\n"
                    + "<form action=\"topics_edit.php\" method=\"post\">\n"
                    + "<input type=\"hidden\" name=\"ENC_CHK\" value=\"" + EncCheck + "\">\n"
                    + "<input type=\"hidden\" name=\"mode\" value=\"complete\">\n"
                    + "<input type=\"hidden\" name=\"topics_phrase\" value=\"" + HttpUtility.HtmlEncode(text) + "\">\n"
                    + "<input type=\"hidden\" name=\"type\" value=\"" + HttpUtility.HtmlEncode(type) + "\">\n"
                    + "<input type=\"submit\" value=\"登録する\">\n</form>"));
                return;
            }

            acc.Topics = text;
            acc.TermType = type;
            acc.LeftCount--;
            session.PostToken = null;
            Html(ctx, Page("トピックス登録完了", "<p>トピックスを登録しました。</p>\n"
                + "<p><a href=\"topics_edit.php?countup=1\">トピックス編集へ戻る</a></p>"));
        }

        static string EditForm(Session session, string text, string type, string error)
        {
            StringBuilder sb = new StringBuilder();
            if (error != null)
            {
                sb.Append("<p class=\"error\">" + error + "</p>\n");
            }
            sb.Append("<form action=\"topics_edit.php\" method=\"post\" enctype=\"multipart/form-data\">\n");
            sb.Append("<input type=\"hidden\" name=\"ENC_CHK\" value=\"" + EncCheck + "\">\n");
            sb.Append("<input type=\"hidden\" name=\"mode\" value=\"confirm\">\n");
            sb.Append("<input type=\"hidden\" name=\"post_token\" value=\"" + session.PostToken + "\">\n");
            sb.Append("<input type=\"text\" name=\"topics_phrase\" value=\"" + HttpUtility.HtmlEncode(text) + "\">\n");
            sb.Append("<select name=\"type\">\n");
            for (int i = 0; i < TermTypes.GetLength(0); i++)
            {
                sb.Append("<option value=\"" + TermTypes[i, 0] + "\"" + (TermTypes[i, 0] == type ? " selected=\"selected\"" : "")
                    + ">" + TermTypes[i, 1] + "</option>\n");
            }
            sb.Append("</select>\n<input type=\"submit\" value=\"確認する\">\n</form>");
            return Page("トピックス編集", sb.ToString());
        }

        /// <summary>
        /// The month drop-down of the report pages, newest month first.
        /// </summary>
        static string MonthSelect(Account acc, string selectedYm)
        {
            StringBuilder sb = new StringBuilder("<select name=\"ym\">\n");
            foreach (Month m in acc.Months)
            {
                sb.Append("<option value=\"" + m.Ym + "\"" + (m.Ym == selectedYm ? " selected=\"selected\"" : "") + ">"
                    + m.Ym.Substring(0, 4) + "年" + m.Ym.Substring(4, 2) + "月</option>\n");
            }
            return sb.Append("</select>").ToString();
        }

        /// <summary>
        /// Page views per hour of the month asked for; only the latest month holds hourly data.
        /// </summary>
        static string HourTable(Account acc, string ym)
        {
            if (ym != acc.Months[0].Ym)
            {
                return "<p>この月のデータはありません。</p>";
            }
            StringBuilder sb = new StringBuilder("<table class=\"report\">\n<tr><th>時間帯</th><th>アクセス数</th></tr>\n");
            for (int h = 0; h < acc.HourlyPv.Count; h++)
            {
                sb.Append("<tr><th>" + h + ":00～" + h + ":59</th><td class=\"txtRight\">" + acc.HourlyPv[h] + "</td></tr>\n");
            }
            return sb.Append("</table>").ToString();
        }

        static string Csv(string header, List<string> rows)
        {
            return header + "\r\n" + string.Concat(rows.Select(r => r + "\r\n"));
        }

        static string LoginForm(bool failed)
        {
            return Page("ログイン", "<img id=\"manageImage\" src=\"/img/manage.png\" alt=\"店舗管理\">\n"
                + (failed ? "<p id=\"err-text\">" + LoginError + "</p>\n" : "")
                + "<form action=\"/bp/auth/login.php\" method=\"post\">\n"
                + "<input type=\"text\" name=\"id\" value=\"\">\n"
                + "<input type=\"password\" name=\"pass\" value=\"\">\n"
                + "<input type=\"hidden\" name=\"logintype\" value=\"1\">\n"
                + "<input type=\"submit\" value=\"ログイン\">\n</form>");
        }

        static string Page(string title, string body)
        {
            return "<!DOCTYPE html>\n<html lang=\"ja\">\n<head><meta charset=\"utf-8\"><title>" + title + "</title></head>\n<body>\n"
                + body + "\n</body>\n</html>\n";
        }

        static void Html(HttpListenerContext ctx, string html)
        {
            byte[] bytes = Utf8.GetBytes(html);
            ctx.Response.ContentType = "text/html; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads a url-encoded or multipart/form-data body (UTF-8).
        /// </summary>
        static System.Collections.Specialized.NameValueCollection ReadForm(HttpListenerRequest req)
        {
            string body;
            using (StreamReader sr = new StreamReader(req.InputStream, Utf8))
            {
                body = sr.ReadToEnd();
            }
            string contentType = req.ContentType ?? "";
            if (contentType.StartsWith("multipart/form-data") == false)
            {
                return HttpUtility.ParseQueryString(body, Utf8);
            }

            var form = new System.Collections.Specialized.NameValueCollection();
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + "boundary=".Length).Trim('"');
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                int nameStart = part.IndexOf("name=\"");
                if (headerEnd < 0 || nameStart < 0 || nameStart > headerEnd)
                {
                    continue;
                }
                nameStart += "name=\"".Length;
                string name = part.Substring(nameStart, part.IndexOf('"', nameStart) - nameStart);
                string value = part.Substring(headerEnd + 4);
                if (value.EndsWith("\r\n"))
                {
                    value = value.Substring(0, value.Length - 2);
                }
                form.Add(name, value);
            }
            return form;
        }
    }
}
