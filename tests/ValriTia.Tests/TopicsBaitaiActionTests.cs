using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Renci.SshNet;
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    /// <summary>
    /// TopicsBaitaiAction against the media site stand-in (stubs/MediaSite, seed.json) and the SFTP
    /// server that stubs/start.sh starts. Every call logs in after a random wait of up to 30
    /// seconds, so each test makes few calls.
    /// </summary>
    public class TopicsBaitaiActionTests
    {
        /// <summary>
        /// Reaches the protected rules that Post rests on, as the site classes do.
        /// </summary>
        private class Probe : TopicsBaitaiAction
        {
            public Probe() : base("", "", "probe") { }

            public string Check(string prmText)
            {
                return this.CheckResult(prmText, this.PostSuccessWordList, this.PostErrorCheckWordList, this.PostErrorCheckMessageList);
            }

            public string Code(string prmErrorText)
            {
                return this.GetErrorCode(prmErrorText, this.PostErrorCheckMessageList, this.PostErrorCodeList);
            }

            public string Change(string prmText)
            {
                return this.ChangeSubStrEnd(prmText);
            }
        }

        /// <summary>
        /// A login check that fails as a network error does.
        /// </summary>
        private class Unreachable : TopicsBaitaiAction
        {
            public Unreachable() : base("id", "pass", "unreachable") { }

            public override string LoginCheck(bool prmIsProxy = false)
            {
                throw new WebException("unreachable");
            }
        }

        [Fact]
        public void LoginCheckDisposable_WhenTheCheckThrowsGives1000()
        {
            Assert.Equal("1000", new Unreachable().LoginCheckDisposable());
        }

        [Fact]
        public void LoginCheck_WhenEveryLoginPostFailsGives1000()
        {
            // The top page opens; the login post fails with a server error, on all five attempts.
            using (HttpListener listener = ScrapingTests.Serve(context =>
            {
                if (context.Request.HttpMethod == "POST")
                {
                    context.Response.StatusCode = 500;
                }
                else
                {
                    byte[] page = Encoding.UTF8.GetBytes("<html><body>top</body></html>");
                    context.Response.OutputStream.Write(page, 0, page.Length);
                }
            }, out string url))
            {
                TopicsBaitaiAction action = new TopicsBaitaiAction("shop001", "pass001", "test");
                typeof(TopicsBaitaiAction).GetField("proUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(action, url);
                Assert.Equal("1000", action.LoginCheckDisposable());
            }
        }

        [Fact]
        public void LoginCheck_GoodAccountGives0_WrongPasswordGives1000_LogoutEndsTheSession()
        {
            TopicsBaitaiAction action = new TopicsBaitaiAction("shop001", "pass001", "test");
            try
            {
                Assert.Equal("0", action.LoginCheck());
                Assert.Contains("本日は、あと", action.Cwc.DownloadStringEasy(action.Url + "SP/ShopAdmin/top/index.php"));
                action.Logout();
                Assert.Contains("type=\"password\"", action.Cwc.DownloadStringEasy(action.Url + "SP/ShopAdmin/top/index.php"));
            }
            finally
            {
                action.Cwc?.Dispose();
            }

            Assert.Equal("1000", new TopicsBaitaiAction("shop001", "wrong", "test").LoginCheckDisposable());

            // Without an ID nothing is logged in and the check passes.
            TopicsBaitaiAction noId = new TopicsBaitaiAction("", "", "test");
            Assert.Equal("0", noId.LoginCheck());
            Assert.Null(noId.Cwc);
        }

        [Fact]
        public void Post_StoresTheText_AndResendsUnchangedTextWithAChangedEnding_EachUsingOneUpdate()
        {
            TopicsEntity entity = new TopicsEntity { TopicsContent = "春の宴会コースのご予約を受付中です", TermID = "d7" };
            TopicsBaitaiAction action = new TopicsBaitaiAction("shop003", "pass003", "test");

            int before = action.GetLeftCount();
            Assert.True(before >= 2, "shop003 has " + before + " updates left; restart the stand-in");
            Assert.Equal("0", action.Post(entity));
            // The site refuses unchanged text; Post changes its ending, so this one goes through too.
            Assert.Equal("0", action.Post(entity));
            Assert.Equal(before - 2, action.GetLeftCount());
        }

        [Fact]
        public void Post_WhenTodaysUpdatesAreUsedUp_Gives5000()
        {
            TopicsBaitaiAction action = new TopicsBaitaiAction("shop005", "pass005", "test");
            Assert.Equal("5000_", action.Post(new TopicsEntity { TopicsContent = "本日のおすすめは焼き魚定食です" }));
        }

        [Fact]
        public void CheckResult_And_GetErrorCode_TurnThePagesIntoCodes()
        {
            Probe probe = new Probe();

            // A success word skips the error check.
            Assert.Equal("", probe.Check("<p>上記の内容で登録します。</p><p>現在の登録内容と比べて、変更された箇所がありません</p>"));
            Assert.Equal("", probe.Check("<a href=\"topics_edit.php?countup=1\">戻る</a>"));

            string unchanged = probe.Check("<p class=\"error\">現在の登録内容と比べて、変更された箇所がありません。</p>");
            Assert.Equal("現在の登録内容と比べて、変更された箇所がありません\r\n", unchanged);
            Assert.Equal("4600_", probe.Code(unchanged));

            // The word and the message differ here; the code follows the message.
            Assert.Equal("2100_", probe.Code(probe.Check("<p>このサービスは、本部の設定によりご利用いただく事ができません。</p>")));

            // A page with no known word is an unknown error.
            string unknown = probe.Check("<p>不正な操作です。</p>");
            Assert.Equal("不明なエラー\r\n", unknown);
            Assert.Equal("9999_", probe.Code(unknown));

            // A code shared by two messages is written once; a message without a code adds none.
            Assert.Equal("4000_5000_", probe.Code(probe.Check(
                "キャッチコピーが入力されていません 掲載内容が入力されていません お店の最新情報は改行できません 本日の更新回数が24回に達したため")));
        }

        [Fact]
        public void ChangeSubStrEnd_RotatesTheEndingSign()
        {
            Probe probe = new Probe();
            Assert.Equal("本日営業☆", probe.Change("本日営業"));
            Assert.Equal("本日営業！", probe.Change("本日営業☆"));
            Assert.Equal("本日営業♪", probe.Change("本日営業！"));
            Assert.Equal("本日営業☆", probe.Change("本日営業♪"));
        }

        [Fact]
        public void GetTimePV_ReadsTheHourlyTableOfTheLatestMonth()
        {
            int[] seedPv = { 2, 1, 3, 5, 0, 0, 4, 0, 2, 4, 3, 58, 32, 13, 2, 5, 27, 26, 4, 15, 5, 35, 27, 3 };

            Dictionary<DateTime, int> pv = new TopicsBaitaiAction("shop001", "pass001", "test").GetTimePV();

            Assert.Equal(Enumerable.Range(0, 24).Select(h => DateTime.Today.AddHours(h)), pv.Keys);
            Assert.Equal(seedPv, pv.Values);
        }

        [Fact]
        public void GetCsv_UploadsEveryMonthsAccessAndCallCsv_AndLaterOnlyWhatIsMissing()
        {
            const string dir = "/home/upload_user/gurunavi";
            Encoding shiftJis = Encoding.GetEncoding("shift_jis");
            // The newest month is named by today's date, the others by their month.
            Func<string, List<string>> expectedFor = today => new[] { today, "202412", "202411" }.SelectMany(m => new[] { "PC", "MOB", "SP", "SPA" }
                .Select(d => "7000002_access_" + m + "_" + d + ".csv")
                .Concat(new[] { "7000002_call_" + m + ".csv" })).OrderBy(n => n).ToList();
            string before = DateTime.Now.ToString("yyyyMMdd");

            using (SftpClient sftp = new SftpClient("127.0.0.1", 2222, "upload_user", "upload_pass"))
            {
                sftp.Connect();
                foreach (var file in sftp.ListDirectory(dir).Where(f => f.Name.StartsWith("7000002_")))
                {
                    sftp.DeleteFile(file.FullName);
                }

                TopicsBaitaiAction action = new TopicsBaitaiAction("shop002", "pass002", "test");
                Assert.Equal("0", action.GetCsv(CommonDefine.CsvCompanyKind.IdeaRecord));
                Assert.Equal("7000002", action.SiteShopId);
                List<string> names = sftp.ListDirectory(dir).Select(f => f.Name).Where(n => n.StartsWith("7000002_")).OrderBy(n => n).ToList();
                // A run over midnight names the newest month by the day on which the upload began or ended.
                string after = DateTime.Now.ToString("yyyyMMdd");
                Assert.Equal(expectedFor(names.Contains("7000002_call_" + after + ".csv") ? after : before), names);
                Assert.Equal("日付,PCアクセス数\r\n2024/12/01,152\r\n2024/12/02,316\r\n",
                    shiftJis.GetString(sftp.ReadAllBytes(dir + "/7000002_access_202412_PC.csv")));
                Assert.Equal("日付,電話件数\r\n2024/11/01,6\r\n2024/11/02,6\r\n",
                    shiftJis.GetString(sftp.ReadAllBytes(dir + "/7000002_call_202411.csv")));

                sftp.DeleteFile(dir + "/7000002_call_202412.csv");
                DateTime kept = sftp.GetLastWriteTimeUtc(dir + "/7000002_access_202412_PC.csv");

                Assert.Equal("0", action.GetCsv(CommonDefine.CsvCompanyKind.IdeaRecord));
                Assert.Equal("日付,電話件数\r\n2024/12/01,2\r\n2024/12/02,1\r\n",
                    shiftJis.GetString(sftp.ReadAllBytes(dir + "/7000002_call_202412.csv")));
                Assert.Equal(kept, sftp.GetLastWriteTimeUtc(dir + "/7000002_access_202412_PC.csv"));
            }
        }
    }
}
