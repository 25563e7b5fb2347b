// Stand-in for the backend API that ValriTia.PhpAccess talks to, used by tests and runs.
// It keeps each table's rows in memory (JSON objects whose values are strings or null, as the
// API sends them), loaded from an optional seed file, and answers the calls that PhpAccess makes:
//   POST /blapi/table:<table>/mode:<mode>/[limit:<n>/page:<p>/]   body json=<encrypted JSON>
// The JSON goes both ways encrypted with ValriTia.CryptString (find posts a bare "json=").
// Replies: reads give an encrypted JSON array of rows; a page past the end (limit/page given)
// gives the plain "1011"; insert, update and delete give "0".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using ValriTia;

namespace BackendStub
{
    /// <summary>
    /// Usage: BackendStub.exe &lt;port&gt; [seed.json]. The seed file is a JSON object
    /// {"table name": [row, ...], ...}.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The plain reply for a page past the end of the rows.
        /// </summary>
        private const string PageOver = "1011";

        /// <summary>
        /// The plain reply for a write that took.
        /// </summary>
        private const string WriteOk = "0";

        /// <summary>
        /// Columns that identify a row of the tables whose update posts no "key" (the row is found
        /// by these columns of the posted "json").
        /// </summary>
        private static readonly Dictionary<string, string[]> PrimaryKeys = new Dictionary<string, string[]>
        {
            { "m_customer", new[] { "belmenia_id" } },
            { "m_shop", new[] { "shop_id" } },
            { "m_theme", new[] { "theme_id" } },
            { "m_server", new[] { "server_id" } },
            { "m_syoukai", new[] { "syoukai_code" } },
            { "t_timerank_schedule", new[] { "theme_id" } },
        };

        /// <summary>
        /// Rows of every table, by table name. Guarded by lock (Tables).
        /// </summary>
        private static readonly Dictionary<string, List<Dictionary<string, string>>> Tables =
            new Dictionary<string, List<Dictionary<string, string>>>();

        public static int Main(string[] prmArgs)
        {
            if (prmArgs.Length < 1 || !int.TryParse(prmArgs[0], out int port))
            {
                Console.Error.WriteLine("usage: BackendStub.exe <port> [seed.json]");
                return 2;
            }
            if (prmArgs.Length > 1)
            {
                LoadSeed(prmArgs[1]);
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("backend stand-in listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        /// <summary>
        /// Reads the seed file into the tables.
        /// </summary>
        private static void LoadSeed(string prmPath)
        {
            var seed = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(File.ReadAllText(prmPath, Encoding.UTF8));
            foreach (var table in seed)
            {
                List<Dictionary<string, string>> rows = GetTable(table.Key);
                foreach (object row in (object[])table.Value)
                {
                    rows.Add(ToRow((Dictionary<string, object>)row));
                }
            }
        }

        /// <summary>
        /// Answers one request; an unreadable request gets 400 with the reason.
        /// </summary>
        private static void Handle(HttpListenerContext prmContext)
        {
            int status = 200;
            string reply;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(prmContext.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                reply = Answer(prmContext.Request.Url.AbsolutePath, body);
            }
            catch (Exception ex)
            {
                status = 400;
                reply = ex.Message;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            prmContext.Response.StatusCode = status;
            prmContext.Response.ContentType = "text/plain; charset=utf-8";
            prmContext.Response.ContentLength64 = bytes.Length;
            prmContext.Response.OutputStream.Write(bytes, 0, bytes.Length);
            prmContext.Response.Close();
        }

        /// <summary>
        /// Works out the reply to a path such as /blapi/table:t_pageview/mode:find/limit:10/page:2/
        /// and the form body json=...
        /// </summary>
        private static string Answer(string prmPath, string prmBody)
        {
            string[] parts = prmPath.Trim('/').Split('/');
            if (parts.Length < 3 || parts[0] != "blapi")
            {
                throw new ArgumentException("not an API path: " + prmPath);
            }
            var args = new Dictionary<string, string>();
            foreach (string part in parts.Skip(1))
            {
                int colon = part.IndexOf(':');
                if (colon > 0)
                {
                    args[part.Substring(0, colon)] = part.Substring(colon + 1);
                }
            }
            if (!args.TryGetValue("table", out string table) || !args.TryGetValue("mode", out string mode))
            {
                throw new ArgumentException("table or mode missing: " + prmPath);
            }

            // The request items: [{"json": {...}, "key": {...}, "whitelist": [...]}, ...].
            object[] items = new object[0];
            string posted = HttpUtility.ParseQueryString(prmBody)["json"];
            if (!string.IsNullOrEmpty(posted))
            {
                string plain = CryptString.DecryptString(posted);
                items = new JavaScriptSerializer().DeserializeObject(plain) as object[];
                if (items == null)
                {
                    throw new ArgumentException("json is not an array: " + plain);
                }
            }

            lock (Tables)
            {
                List<Dictionary<string, string>> rows = GetTable(table);
                switch (mode)
                {
                    case "find":
                        return ReadReply(rows, args);
                    case "select":
                        return ReadReply(rows.Where(r => items.Any(i => Matches(r, Part(i, "json")))).ToList(), args);
                    case "select_multi":
                        return ReadReply(rows.Where(r => items.Any(i => ((object[])((Dictionary<string, object>)i)["json"])
                            .Any(f => Matches(r, (Dictionary<string, object>)f)))).ToList(), args);
                    case "insert":
                        foreach (object item in items)
                        {
                            Insert(rows, item);
                        }
                        return WriteOk;
                    case "update":
                        foreach (object item in items)
                        {
                            Update(table, rows, item);
                        }
                        return WriteOk;
                    case "delete":
                        foreach (object item in items)
                        {
                            rows.RemoveAll(r => Matches(r, Part(item, "json")));
                        }
                        return WriteOk;
                    default:
                        throw new ArgumentException("unknown mode: " + mode);
                }
            }
        }

        /// <summary>
        /// The encrypted rows, or with limit/page only that page of them, "1011" when it is empty.
        /// </summary>
        private static string ReadReply(List<Dictionary<string, string>> prmRows, Dictionary<string, string> prmArgs)
        {
            List<Dictionary<string, string>> rows = prmRows;
            if (prmArgs.TryGetValue("limit", out string limitText))
            {
                int limit = int.Parse(limitText);
                int page = prmArgs.TryGetValue("page", out string pageText) ? int.Parse(pageText) : 1;
                rows = prmRows.Skip((page - 1) * limit).Take(limit).ToList();
                if (rows.Count == 0)
                {
                    return PageOver;
                }
            }
            return CryptString.EncryptString(new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(rows));
        }

        /// <summary>
        /// Adds the posted row; columns of "key" that the row lacks are added, and regist_date and
        /// update_date are set to now where absent.
        /// </summary>
        private static void Insert(List<Dictionary<string, string>> prmRows, object prmItem)
        {
            Dictionary<string, string> row = ToRow(Part(prmItem, "json"));
            foreach (var key in ToRow(Part(prmItem, "key")))
            {
                if (!row.ContainsKey(key.Key))
                {
                    row[key.Key] = key.Value;
                }
            }
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            foreach (string column in new[] { "regist_date", "update_date" })
            {
                if (!row.TryGetValue(column, out string value) || value == null)
                {
                    row[column] = now;
                }
            }
            prmRows.Add(row);
        }

        /// <summary>
        /// Sets the posted columns (only those in "whitelist" when one is posted) on the rows that
        /// "key" picks, or, without "key", on the rows whose primary key equals the posted one.
        /// </summary>
        private static void Update(string prmTable, List<Dictionary<string, string>> prmRows, object prmItem)
        {
            Dictionary<string, object> values = Part(prmItem, "json");
            Dictionary<string, object> filter = Part(prmItem, "key");
            if (filter.Count == 0)
            {
                if (!PrimaryKeys.TryGetValue(prmTable, out string[] keys))
                {
                    throw new ArgumentException("update of " + prmTable + " needs a key");
                }
                filter = keys.ToDictionary(k => k, k => values.ContainsKey(k) ? values[k] : null);
            }
            Dictionary<string, string> newValues = ToRow(values);
            var item = (Dictionary<string, object>)prmItem;
            if (item.ContainsKey("whitelist"))
            {
                var whiteList = ((object[])item["whitelist"]).Select(c => ((string)c).ToLowerInvariant()).ToList();
                newValues = newValues.Where(v => whiteList.Contains(v.Key.ToLowerInvariant())).ToDictionary(v => v.Key, v => v.Value);
            }
            foreach (Dictionary<string, string> row in prmRows.Where(r => Matches(r, filter)))
            {
                foreach (var value in newValues)
                {
                    row[value.Key] = value.Value;
                }
            }
        }

        /// <summary>
        /// True when every column of the filter holds the same text in the row.
        /// </summary>
        private static bool Matches(Dictionary<string, string> prmRow, Dictionary<string, object> prmFilter)
        {
            foreach (var field in prmFilter)
            {
                if (!prmRow.TryGetValue(field.Key, out string value) || value != ToText(field.Value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The object under prmName of a request item, or an empty one.
        /// </summary>
        private static Dictionary<string, object> Part(object prmItem, string prmName)
        {
            var item = prmItem as Dictionary<string, object>;
            if (item != null && item.TryGetValue(prmName, out object part) && part is Dictionary<string, object>)
            {
                return (Dictionary<string, object>)part;
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// A row as the API keeps it: every value as text, null as null.
        /// </summary>
        private static Dictionary<string, string> ToRow(Dictionary<string, object> prmObject)
        {
            return prmObject.ToDictionary(f => f.Key, f => ToText(f.Value));
        }

        /// <summary>
        /// A JSON value as text: numbers in invariant form, true/false as 1/0.
        /// </summary>
        private static string ToText(object prmValue)
        {
            if (prmValue == null)
            {
                return null;
            }
            if (prmValue is bool)
            {
                return (bool)prmValue ? "1" : "0";
            }
            if (prmValue is string)
            {
                return (string)prmValue;
            }
            if (prmValue is IDictionary || prmValue is object[])
            {
                return new JavaScriptSerializer().Serialize(prmValue);
            }
            return Convert.ToString(prmValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The rows of a table, made empty on first use.
        /// </summary>
        private static List<Dictionary<string, string>> GetTable(string prmName)
        {
            if (!Tables.TryGetValue(prmName, out List<Dictionary<string, string>> rows))
            {
                rows = new List<Dictionary<string, string>>();
                Tables[prmName] = rows;
            }
            return rows;
        }
    }
}
