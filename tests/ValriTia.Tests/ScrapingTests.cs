/*
 * Tests the scraping and upload helpers: reading a page's form fields into a
 * CustomNameValueCollection, URL-encoding forms, turning HTML into XML, and the bodies
 * CustomWebClient posts. Serve runs a throwaway HTTP server on a free loopback port and answers
 * each request on its own task. PostedBody builds on Serve to capture the first POST body as
 * Latin-1, so sent bytes can be compared as text. Boundary then reads the multipart boundary from
 * that body, so expected bodies can be built around it.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    public class ScrapingTests
    {
        /// <summary>
        /// Lists the collection as "name=value&amp;..." in its order, to compare in one line.
        /// </summary>
        private static string Pairs(CustomNameValueCollection prmForm)
        {
            return string.Join("&", prmForm.AllKeys.Select(key => key + "=" + prmForm[key]));
        }

        /// <summary>
        /// Starts a server on a free port of 127.0.0.1, whose address prmUrl gives, that hands each
        /// request to prmAnswer on its own (an upload can read images while its post is open) and
        /// then closes the response. Stopping the listener ends it.
        /// </summary>
        internal static HttpListener Serve(Action<HttpListenerContext> prmAnswer, out string prmUrl)
        {
            // Binding to port 0 lets the system pick a free port, and the listener is stopped
            // again so HttpListener can take that same port.
            TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            prmUrl = "http://127.0.0.1:" + ((IPEndPoint)freePort.LocalEndpoint).Port + "/";
            freePort.Stop();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prmUrl);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is stopped or disposed, and returning
                    // here ends the loop.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    Task.Run(() =>
                    {
                        prmAnswer(context);
                        // Closing the response sends whatever status and body the handler wrote; a
                        // handler that writes nothing gives an empty 200.
                        context.Response.Close();
                    });
                }
            });
            return listener;
        }

        /// <summary>
        /// Runs prmSend with the address of a server (Serve) and gives back the body of the first
        /// POST it gets, read as Latin-1. GET /image.png answers prmImage, any other GET 404.
        /// </summary>
        private static string PostedBody(Action<string> prmSend, byte[] prmImage = null)
        {
            // The handler runs on another task, so the body comes back through a
            // TaskCompletionSource, and TrySetResult keeps only the first POST.
            TaskCompletionSource<string> body = new TaskCompletionSource<string>();
            using (HttpListener listener = Serve(context =>
            {
                if (context.Request.HttpMethod == "POST")
                {
                    // Latin-1 maps each byte to one char, so binary parts such as PNG bytes
                    // survive as text for comparison.
                    body.TrySetResult(new StreamReader(context.Request.InputStream, Encoding.GetEncoding("iso-8859-1")).ReadToEnd());
                }
                else if (context.Request.Url.AbsolutePath == "/image.png")
                {
                    context.Response.OutputStream.Write(prmImage, 0, prmImage.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
            }, out string url))
            {
                prmSend(url);
                // Result blocks until a POST arrives, so the listener is disposed only after the
                // body is captured; if prmSend never posts, this waits forever.
                return body.Task.Result;
            }
        }

        /// <summary>
        /// The multipart boundary, read from the first line of the body.
        /// </summary>
        private static string Boundary(string prmBody)
        {
            // A multipart body begins with "--", the boundary and CRLF, so the boundary is the
            // first line minus its first two characters.
            return prmBody.Substring(2, prmBody.IndexOf("\r\n") - 2);
        }

        [Fact]
        public void ScrapingInputSubmitValues_ReadsTheFieldsOfAPage()
        {
            string page = "<!DOCTYPE html>\r\n"
                + "<HTML lang=\"ja\">\r\n<head><title>トピックス編集</title></head>\r\n<body>\r\n"
                + "<form action=\"topics_edit.php\" method=\"post\">\r\n"
                + "  <input type=\"hidden\" name=\"mode\" value=\"conf\">\r\n"
                + "  <INPUT TYPE=\"TEXT\" NAME=\"catch\" VALUE=\"春&amp;amp;夏\">\r\n"
                + "  <input name=\"notype\" value=\"x\">\r\n"
                + "  <input type=\"radio\" name=\"term\" value=\"y1\">\r\n"
                + "  <input type=\"radio\" name=\"term\" value=\"y3\" checked>\r\n"
                + "  <input type=\"checkbox\" name=\"notice\" value=\"1\" checked>\r\n"
                + "  <input type=\"checkbox\" name=\"mail\" value=\"1\">\r\n"
                + "  <select name=\"type\"><option value=\"y1\">1年<option value=\"y3\" selected>3年</select>\r\n"
                + "  <textarea name=\"topics_phrase\">新メニュー&lt;春&gt;</textarea>\r\n"
                + "  <input type=\"submit\" name=\"go\" value=\"確認\">\r\n"
                + "</form>\r\n</body>\r\n</HTML>\r\n";

            CustomNameValueCollection form = new TopicsBaitaiAction("id", "pass", "店舗").ScrapingInputSubmitValues(page);

            // Keys are grouped by kind. Hidden, text and submit inputs come first in page order,
            // then radio, checkbox, select and textarea. The untyped input and the unchecked box
            // are left out, and the catch value &amp;amp; ends as a plain &, so it is decoded
            // twice.
            Assert.Equal("mode=conf&catch=春&夏&go=確認&term=y3&notice=1&type=y3&topics_phrase=新メニュー<春>", Pairs(form));
        }

        [Fact]
        public void ScrapingInputSubmitValues_ChoosesSelectedAndCheckedValuesOrTheDefaults()
        {
            string page = "<html><body><form>"
                + "<select name=\"s1\"><option value=\"a\">A</option><option value=\"b\" selected=\"selected\">B</option></select>"
                + "<select name=\"s2\"><option>一</option><option selected>二</option></select>"
                + "<select name=\"s3\"><option value=\"x\">X</option></select>"
                + "<input type=\"checkbox\" name=\"c1\" checked>"
                + "<input type=\"checkbox\" name=\"day\" value=\"mon\" checked>"
                + "<input type=\"checkbox\" name=\"day\" value=\"tue\" checked>"
                + "</form></body></html>";
            TopicsBaitaiAction baitai = new TopicsBaitaiAction("id", "pass", "店舗");

            // no defaults: a select without a selected option and a checked box without value are left out
            Assert.Equal("day=tue&s1=b&s2=二", Pairs(baitai.ScrapingInputSubmitValues(page)));

            // with defaults, and Add keeping both checked values of one name
            CustomNameValueCollection form = baitai.ScrapingInputSubmitValues(page, IBaitai.NameValueCollectionMethod.Add, "0", "on");
            // The third argument fills a select with nothing selected (s3 gets "0") and the fourth
            // fills a checked box without a value (c1 gets "on").
            Assert.Equal(new[] { "day", "c1", "s1", "s2", "s3" }, form.AllKeys);
            Assert.Equal("on", form["c1"]);
            Assert.Equal(new[] { "mon", "tue" }, form.GetValues("day"));
            Assert.Equal("0", form["s3"]);
        }

        [Fact]
        public void ScrapingFormInputSubmitValues_ReadsOnlyTheFirstFormWithTheAction()
        {
            string page = "<html><body>"
                + "<form action=\"search.php\"><input type=\"hidden\" name=\"q\" value=\"search\"></form>"
                + "<form action=\"topics_edit.php\"><input type=\"hidden\" name=\"mode\" value=\"conf\">"
                + "<select name=\"type\"><option value=\"y1\">1年<option value=\"y3\">3年</select>"
                + "<input type=\"checkbox\" name=\"notice\" checked>"
                + "<textarea name=\"topics_phrase\">本文</textarea></form>"
                + "<form action=\"topics_edit.php\"><input type=\"hidden\" name=\"mode\" value=\"second\"></form>"
                + "<input type=\"hidden\" name=\"outside\" value=\"1\">"
                + "</body></html>";

            // Only the first form with action topics_edit.php is read, so search.php's field, the
            // second form's mode and the input outside every form are absent. Here the checkbox
            // comes before the select.
            CustomNameValueCollection form = IBaitai.ScrapingFormInputSubmitValues(page, "topics_edit.php", IBaitai.NameValueCollectionMethod.Set, "y1", "on");

            Assert.Equal("mode=conf&notice=on&type=y1&topics_phrase=本文", Pairs(form));
            // A page with no form of that action gives an empty collection, not null.
            Assert.Empty(IBaitai.ScrapingFormInputSubmitValues(page, "missing.php"));
        }

        [Fact]
        public void GetText_And_GetUrlEncodedString_ReadAndWritePlainFields()
        {
            // GetText finds the value of the input named a even when value comes before name and
            // the quotes are single.
            Assert.Equal("x", CustomRegex.GetText("<input value='x' name='a'>", "a"));

            CustomNameValueCollection form = new CustomNameValueCollection();
            form.Add("a", "1");
            form.Add("a", "2");
            form.Add("empty", null);
            // Each value of a repeated name becomes its own pair, and a null value is written as
            // "empty=" with nothing after the sign.
            Assert.Equal("a=1&a=2&empty=", form.GetUrlEncodedString(Encoding.UTF8, true));
        }

        [Fact]
        public void UploadData_JoinsSeparatedValuesWithTheirSeparatorAndEveryPairWithAnAmpersand()
        {
            PostBaitaiData<PostBaitaiData<PostBaitaiDataItem>> data = new PostBaitaiData<PostBaitaiData<PostBaitaiDataItem>>("root");
            PostBaitaiData<PostBaitaiDataItem> day = new PostBaitaiData<PostBaitaiDataItem>("day", new PostBaitaiDataItem("mon"), PostBaitaiData<PostBaitaiDataItem>.SeparateType.Comma);
            day.Add(new PostBaitaiDataItem("tue"));
            PostBaitaiData<PostBaitaiDataItem> kind = new PostBaitaiData<PostBaitaiDataItem>("kind", new PostBaitaiDataItem("a"));
            kind.Add(new PostBaitaiDataItem("b"));
            data.Add(day);
            data.Add(kind);

            string body = PostedBody(url => new CustomWebClient().UploadData(url, data, Encoding.UTF8, "test", "application/x-www-form-urlencoded", false));

            // The comma-separated day gets a comma after every value, the last one too, encoded as
            // lower-case %2c. Kind, with no separator, repeats its name for each value. The root's
            // own name does not appear.
            Assert.Equal("day=mon%2ctue%2c&kind=a&kind=b", body);
        }

        [Fact]
        public void UploadFiles_PutEachFilesBytesRightAfterItsOwnPartHeader()
        {
            string dir = Path.Combine(Path.GetTempPath(), "valritia-upload-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "a.txt"), "AAA");
                File.WriteAllText(Path.Combine(dir, "c.txt"), "CCC");
                // This is the header of one file part, with {b}, {n}, {f} and {t} filled in for
                // each case.
                string part = "--{b}\r\nContent-Disposition: form-data; name=\"{n}\"; filename=\"{f}\"\r\nContent-Type: {t}\r\n\r\n";

                // file 1 missing, files 2 and 3 there; a field added with a null value
                string body = PostedBody(url => new CustomWebClient().UploadthreeFileAndData(Path.Combine(dir, "none.txt"), "", Path.Combine(dir, "a.txt"), "", Path.Combine(dir, "c.txt"), "",
                    url, new NameValueCollection { { "note", null } }, Encoding.UTF8, "f1", "f2", "f3", "test", "text/plain", url, true));
                // The note field comes first with an empty value, then one part per file in
                // argument order. The missing none.txt still gets its header but no bytes, and
                // each part ends with CRLF before the closing boundary.
                Assert.Equal(("--{b}\r\nContent-Disposition: form-data; name=\"note\"\r\n\r\n\r\n" + part.Replace("{n}", "f1").Replace("{f}", "none.txt") + "\r\n" + part.Replace("{n}", "f2").Replace("{f}", "a.txt") + "AAA\r\n"
                    + part.Replace("{n}", "f3").Replace("{f}", "c.txt") + "CCC\r\n--{b}--\r\n").Replace("{t}", "text/plain").Replace("{b}", Boundary(body)), body);

                // a file without a content type
                ImageData<ImageDataItem> files = new ImageData<ImageDataItem>();
                files.Add(new ImageDataItem(Path.Combine(dir, "a.txt"), "img", "", ""));
                body = PostedBody(url => new CustomWebClient().UploadFileAndData(files, url, new NameValueCollection(), Encoding.UTF8, "test", url, false));
                // With the content type left empty, the part header falls back to
                // application/octet-stream.
                Assert.Equal((part + "AAA\r\n--{b}--\r\n").Replace("{n}", "img").Replace("{f}", "a.txt").Replace("{t}", "application/octet-stream").Replace("{b}", Boundary(body)), body);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UploadImageUrls_SendsAnImageThatCannotBeReadAsAnEmptyPart()
        {
            MemoryStream png = new MemoryStream();
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(2, 2))
            {
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }

            string body = PostedBody(url => new CustomWebClient().UploadFileAndData(new List<ImageUrlDataItem>
                {
                    new ImageUrlDataItem(url + "image.png", "img1", "", "image/png"),
                    new ImageUrlDataItem(url + "missing.png", "img2", "", "image/png")
                }, url, new NameValueCollection(), Encoding.UTF8, "test", url, false), png.ToArray());

            Assert.StartsWith("--{b}\r\nContent-Disposition: form-data; name=\"img1\"; filename=\"image.png\"\r\nContent-Type: image/png\r\n\r\n\u0089PNG".Replace("{b}", Boundary(body)), body);
            // missing.png gets a 404, so img2 is still sent, with an empty filename, octet-stream
            // type and no bytes, and the upload goes on.
            Assert.EndsWith("\r\n--{b}\r\nContent-Disposition: form-data; name=\"img2\"; filename=\"\"\r\nContent-Type: application/octet-stream\r\n\r\n\r\n--{b}--\r\n".Replace("{b}", Boundary(body)), body);
        }

        [Fact]
        public void ToXml_TrimsToTheHtmlBlockAndOpensASelfClosedHtmlTag()
        {
            string page = "<input type=\"hidden\" name=\"before\" value=\"1\">\r\n"
                + "<html lang=\"ja\" /><body><input type=\"hidden\" name=\"inside\" value=\"2\"></body></html>\r\n"
                + "<input type=\"hidden\" name=\"after\" value=\"3\">";

            // Only the html block is kept: inputs before and after it are dropped, and the
            // self-closed html tag is opened so body becomes its child.
            XDocument doc = IBaitai.toXml(page);

            Assert.Equal("html", doc.Root.Name.LocalName);
            Assert.Equal(new[] { "inside" }, doc.Descendants("input").Select(e => e.Attribute("name").Value));

            // without an html block the whole text is read
            XDocument fragment = IBaitai.toXml("<input type=\"hidden\" name=\"a\" value=\"1\"><input type=\"hidden\" name=\"b\" value=\"2\">");
            // Text with no html element still parses, and both inputs are found even though the
            // fragment has no single root.
            Assert.Equal(new[] { "a", "b" }, fragment.Descendants("input").Select(e => e.Attribute("name").Value));
        }
    }
}
