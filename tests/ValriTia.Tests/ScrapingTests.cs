using System.Linq;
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

            CustomNameValueCollection form = IBaitai.ScrapingFormInputSubmitValues(page, "topics_edit.php", IBaitai.NameValueCollectionMethod.Set, "y1", "on");

            Assert.Equal("mode=conf&notice=on&type=y1&topics_phrase=本文", Pairs(form));
            Assert.Empty(IBaitai.ScrapingFormInputSubmitValues(page, "missing.php"));
        }

        [Fact]
        public void ToXml_TrimsToTheHtmlBlockAndOpensASelfClosedHtmlTag()
        {
            string page = "<input type=\"hidden\" name=\"before\" value=\"1\">\r\n"
                + "<html lang=\"ja\" /><body><input type=\"hidden\" name=\"inside\" value=\"2\"></body></html>\r\n"
                + "<input type=\"hidden\" name=\"after\" value=\"3\">";

            XDocument doc = IBaitai.toXml(page);

            Assert.Equal("html", doc.Root.Name.LocalName);
            Assert.Equal(new[] { "inside" }, doc.Descendants("input").Select(e => e.Attribute("name").Value));

            // without an html block the whole text is read
            XDocument fragment = IBaitai.toXml("<input type=\"hidden\" name=\"a\" value=\"1\"><input type=\"hidden\" name=\"b\" value=\"2\">");
            Assert.Equal(new[] { "a", "b" }, fragment.Descendants("input").Select(e => e.Attribute("name").Value));
        }
    }
}
