/*
 * Exercises PhpAccess against a local backend API. It covers round trips of page-view, time-rank
 * and special-feature rows, paged whole-table reads, bad rows dropped and logged, and zero dates
 * read as CommonDefine.NullDate. It also covers how a read ends when a page keeps failing. The
 * tests share Log.LogQueue and the backend tables, so they run in one non-parallel collection,
 * create rows under fresh random shop IDs and delete them in finally blocks. One test points
 * ApiUrlRoot at its own server through reflection and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    /// <summary>
    /// The tests below check Log.LogQueue, which PVGetter's log writer drains, so they run alone.
    /// </summary>
    [CollectionDefinition("Backend API", DisableParallelization = true)]
    public class BackendApiCollection
    {
    }

    /// <summary>
    /// PhpAccess against the backend stand-in on 127.0.0.1:18080 (ApiUrlRoot in App.config),
    /// which stubs/start.sh starts with stubs/Backend/seed.json.
    /// </summary>
    [Collection("Backend API")]
    public class PhpAccessTests
    {
        /// <summary>
        /// A shop ID that neither the seed nor another test uses.
        /// </summary>
        internal static long NewShopId()
        {
            // Seeding from a new Guid gives each call its own sequence, and Next(100000000) puts
            // the ID between 900000000 and 999999999.
            return 900000000L + new Random(Guid.NewGuid().GetHashCode()).Next(100000000);
        }

        private static PageViewEntity PageView(long prmShopId, string prmPvTime, int prmCount)
        {
            DateTime today = DateTime.Today;
            return new PageViewEntity { ShopID = prmShopId, PvTime = prmPvTime, PvTimeCount = prmCount, RegistDate = today, UpdateDate = today };
        }

        [Fact]
        public void PageViews_AreWrittenReadBackUpdatedAndDeleted()
        {
            long shopId = NewShopId();
            PhpAccess.InsertPageView(PageView(shopId, "00:00", 5));
            PhpAccess.InsertPageView(PageView(shopId, "01:00", 7));

            List<PageViewEntity> read = PhpAccess.SelectPageView(shopId);
            // The "time=count" strings are sorted, so the check does not depend on the order the
            // API returns rows in.
            Assert.Equal(new[] { "00:00=5", "01:00=7" }, read.Select(p => p.PvTime + "=" + p.PvTimeCount).OrderBy(s => s));
            // FindPageView reads the whole table, so it is only required to contain this shop's
            // row among the others.
            Assert.Contains(PhpAccess.FindPageView(), p => p.ShopID == shopId && p.PvTime == "01:00");

            // Only the 00:00 count may change; the 01:00 row staying at 7 shows the update left
            // the shop's other hours alone.
            PhpAccess.UpdatePageView(PageView(shopId, "00:00", 12));
            read = PhpAccess.SelectPageView(shopId);
            Assert.Equal(new[] { "00:00=12", "01:00=7" }, read.Select(p => p.PvTime + "=" + p.PvTimeCount).OrderBy(s => s));

            // One call removes every row of the shop and reports success as true.
            Assert.True(PhpAccess.DeletePageView(shopId));
            Assert.Empty(PhpAccess.SelectPageView(shopId));
        }

        [Fact]
        public void BadRow_IsLeftOutAndLogged()
        {
            long shopId = NewShopId();
            PhpAccess.InsertPageView(PageView(shopId, "03:00", 4));
            // pv_time is required: a row without it is bad
            PhpAccess.InsertPageView(PageView(shopId, "", 9));
            try
            {
                // The queue is cleared right before the read, so the assertion sees only what
                // SelectPageView logged.
                Log.LogQueue.Clear();
                List<PageViewEntity> read = PhpAccess.SelectPageView(shopId);
                LogData[] logged = Log.LogQueue.ToArray().Cast<LogData>().ToArray();

                Assert.Equal("03:00", read.Single().PvTime);
                // The entry must carry the data-error title, and its detail must hold both the
                // empty-time message and the shop ID written as ShopID[id].
                Assert.Contains(logged, l => l.Title == "データエラー" && l.Detail.Contains("timeが空です") && l.Detail.Contains("ShopID[" + shopId + "]"));
            }
            finally
            {
                PhpAccess.DeletePageView(shopId);
            }
        }

        /// <summary>
        /// Sends the rows to the stand-in in one request of the API's own form (PhpAccess sends
        /// one row a call, which is slow for a thousand rows).
        /// </summary>
        private static void PostRows(string prmTable, string prmMode, IEnumerable<Dictionary<string, string>> prmRows)
        {
            // Each row is wrapped as an object with one json property, then the whole array is
            // encrypted with CryptString and URL-encoded into a single json= form field.
            string json = JsonConvert.SerializeObject(prmRows.Select(r => new { json = r }));
            using (WebClient client = new WebClient())
            {
                string reply = client.UploadString(ConfigurationManager.AppSettings["ApiUrlRoot"] + "blapi/table:" + prmTable + "/mode:" + prmMode + "/",
                    "json=" + HttpUtility.UrlEncode(CryptString.EncryptString(json)));
                Assert.Equal("0", reply);
            }
        }

        [Fact]
        public void FindCustomerMaster_ReadsEveryPageUntilThePageOverReply()
        {
            // FindCustomerMaster reads 1000 rows a page: 1001 more rows make a second page
            string prefix = "BIDPAGE" + NewShopId() + "-";
            // These 1001 rows plus the seeded ones spill past one 1000-row page. The shared random
            // prefix picks them back out of the result.
            List<string> ids = Enumerable.Range(0, 1001).Select(i => prefix + i).ToList();
            // Every property of CustomerMasterEntity needs a DataMember attribute, because its
            // Name is read with no null check.
            List<string> columns = typeof(CustomerMasterEntity).GetProperties()
                .Select(p => ((DataMemberAttribute)Attribute.GetCustomAttribute(p, typeof(DataMemberAttribute))).Name).ToList();
            // Every column is sent empty except the ID and a password, so the rows differ only by
            // ID.
            PostRows("m_customer", "insert", ids.Select(id => columns.ToDictionary(c => c, c => c == "belmenia_id" ? id : c == "belmenia_password" ? "pw" : "")));
            try
            {
                Log.LogQueue.Clear();
                List<CustomerMasterEntity> found = PhpAccess.FindCustomerMaster();

                // Comparing the whole ordered list checks that no row was lost or repeated at the
                // page break and that rows come back in insertion order.
                Assert.Equal(ids, found.Where(c => c.BelmeniaID.StartsWith(prefix)).Select(c => c.BelmeniaID));
                Assert.Contains(found, c => c.BelmeniaID == "BID0001");
                // the plain "1011" was never taken for an encrypted page
                Assert.DoesNotContain(Log.LogQueue.ToArray().Cast<LogData>(), l => l.Function == "FindCustomerMaster" || l.Function == "DecryptString");
            }
            finally
            {
                // The delete request carries only the ID column of each row.
                PostRows("m_customer", "delete", ids.Select(id => new Dictionary<string, string> { { "belmenia_id", id } }));
            }
        }

        [Fact]
        public void ZeroDate_BecomesNullDate()
        {
            // seed: BID0001 has order_date 2024-03-15 and the other dates "0000-00-00 00:00:00"
            CustomerMasterEntity customer = PhpAccess.SelectCustomerMaster("BID0001");
            // A real date is read as itself, while the zero-date text becomes
            // CommonDefine.NullDate; shop 1001 checks the same rule for the shop master.
            Assert.Equal(new DateTime(2024, 3, 15), customer.OrderDate);
            Assert.Equal(CommonDefine.NullDate, customer.KakuninDate);
            Assert.Equal(CommonDefine.NullDate, customer.DeleteDate);
            Assert.Equal(CommonDefine.NullDate, PhpAccess.SelectShopMaster(1001L).DelScheduleDate);
        }

        [Fact]
        public void PageThatFailsEveryTry_EndsTheReadWithTheRowsSoFarAndIsLogged()
        {
            // a server that answers page 1 with one row and every other request with HTTP 500
            string row = "[{\"shop_id\":\"42\",\"content_id\":\"C1\",\"update_count\":\"3\",\"pv_time\":\"05:00\",\"pv_time_count\":\"3\",\"regist_date\":\"\",\"update_date\":\"\"}]";
            // Page 1 gets the encrypted one-row array with status 200. Every other request, any
            // retry included, gets an empty body with status 500.
            HttpListener listener = ScrapingTests.Serve(context =>
            {
                byte[] body = Encoding.UTF8.GetBytes(context.Request.RawUrl.Contains("/page:1/") ? CryptString.EncryptString(row) : "");
                context.Response.StatusCode = body.Length > 0 ? 200 : 500;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }, out string url);
            // ApiUrlRoot points at that server for this test: Mono builds AppSettings anew on each
            // read from the configuration it keeps
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
            KeyValueConfigurationElement apiRoot = config.AppSettings.Settings["ApiUrlRoot"];
            // The old value is kept so the finally block can restore it for the other tests.
            string root = apiRoot.Value;
            try
            {
                apiRoot.Value = url;
                Log.LogQueue.Clear();

                // Both readers stop at the failing page 2 and return the page-1 row instead of
                // throwing.
                Assert.Equal(42L, PhpAccess.FindUpdateCount().Single().ShopID);
                Assert.Equal("05:00", PhpAccess.FindPageView().Single().PvTime);
                // There is exactly one failure entry per read, so retries of page 2 add no entries
                // of their own under that title.
                Assert.Equal(2, Log.LogQueue.ToArray().Cast<LogData>().Count(l => l.Title == "全件取得失敗"));
            }
            finally
            {
                apiRoot.Value = root;
                // Stopping the listener makes its pending GetContext throw, which ends Serve's
                // accept loop.
                listener.Stop();
            }
        }

        [Fact]
        public void SelectTimeRankStateByThemeId_ReturnsTheRowOfEveryShop()
        {
            // A random theme ID keeps rows that share a theme, from the seed or from other tests,
            // out of the result.
            long themeId = NewShopId();
            long[] shopIds = { NewShopId(), NewShopId() };
            foreach (long shopId in shopIds)
            {
                PhpAccess.InsertTimeRankState(new TimeRankStateEntity { ShopID = shopId, ContentID = "C1", ThemeID = themeId, RegistDate = DateTime.Today, UpdateDate = DateTime.Today });
            }
            try
            {
                Assert.Equal(shopIds.OrderBy(i => i), PhpAccess.SelectTimeRankStateByThemeId(themeId).Select(s => s.ShopID).OrderBy(i => i));
            }
            finally
            {
                Array.ForEach(shopIds, i => PhpAccess.DeleteTimeRankState(i));
            }
        }

        [Fact]
        public void NullCatchCopy_IsReadAsEmpty()
        {
            long shopId = NewShopId();
            // CatchCopy is never set, so the stored row has none, and each of the four readers
            // below must hand it back as an empty string.
            PhpAccess.InsertTokusyu(new TokusyuEntity { ShopID = shopId, SubContentID = "S1", TemplateID = 1, RegistDate = DateTime.Today, UpdateDate = DateTime.Today });
            try
            {
                Assert.Equal("", PhpAccess.FindTokusyu().Single(t => t.ShopID == shopId).CatchCopy);
                Assert.Equal("", PhpAccess.SelectTokusyu(shopId).Single().CatchCopy);
                Assert.Equal("", PhpAccess.SelectTokusyu(shopId, "S1", 1).CatchCopy);
                Assert.Equal("", PhpAccess.SelectMultiTokusyu(new List<TemplateRequestData> { new TemplateRequestData(shopId, "S1", 1) }).Single().CatchCopy);
            }
            finally
            {
                PhpAccess.DeleteTokusyu(shopId);
            }
        }
    }
}
