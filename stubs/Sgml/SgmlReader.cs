// Stand-in for Sgml.SgmlReader, which no NuGet package serves: only the members that
// ValriTia.IBaitai uses. The HTML is parsed by HtmlAgilityPack, written out as well-formed
// XML, and read back through an ordinary XmlReader that this class hands every call on to.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using HtmlAgilityPack;

namespace Sgml
{
    /// <summary>
    /// Case folding of element and attribute names.
    /// </summary>
    public enum CaseFolding
    {
        None,
        ToUpper,
        ToLower
    }

    /// <summary>
    /// XmlReader over an HTML document.
    /// </summary>
    public class SgmlReader : XmlReader
    {
        private XmlReader inner;

        /// <summary>
        /// DocType is stored but never read in this stub, so no DTD is ever loaded. The real
        /// SgmlReader uses DocType to choose its DTD, for example its built-in HTML one.
        /// </summary>
        public string DocType { get; set; }

        public CaseFolding CaseFolding { get; set; }

        public TextReader InputStream { get; set; }

        /// <summary>
        /// The reader over the parsed document, made on first use.
        /// </summary>
        private XmlReader Inner
        {
            get
            {
                if (inner == null)
                {
                    HtmlDocument html = new HtmlDocument();
                    html.OptionOutputAsXml = true;
                    html.OptionFixNestedTags = true;
                    html.OptionAutoCloseOnEnd = true;
                    // The whole input is read, parsed and turned into XML text the first time any
                    // reader member is used. The real SgmlReader instead parses the input as it is
                    // read.
                    html.LoadHtml(CloseOptions((InputStream ?? new StringReader("")).ReadToEnd()));
                    HtmlNode root = html.DocumentNode.SelectSingleNode("//html");

                    StringBuilder xml = new StringBuilder();
                    using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Document, CheckCharacters = false }))
                    {
                        if (root != null)
                        {
                            WriteNode(writer, root);
                        }
                        else
                        {
                            writer.WriteStartElement(FoldCase("html"));
                            foreach (HtmlNode child in html.DocumentNode.ChildNodes)
                            {
                                WriteNode(writer, child);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    inner = XmlReader.Create(new StringReader(xml.ToString()), new XmlReaderSettings { CheckCharacters = false });
                }
                return inner;
            }
        }

        /// <summary>
        /// Ends an option left open before the next option, optgroup or the select's end tag, as
        /// the HTML DTD allows. HtmlAgilityPack would otherwise nest the rest of the page in it.
        /// </summary>
        private static string CloseOptions(string prmHtml)
        {
            return Regex.Replace(prmHtml,
                @"(<option\b[^>]*>)((?:(?!</?option\b|</?select\b|</?optgroup\b).)*)(?=<option\b|</select\b|</?optgroup\b)",
                "$1$2</option>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private string FoldCase(string prmName)
        {
            switch (CaseFolding)
            {
                case CaseFolding.ToLower: return prmName.ToLowerInvariant();
                case CaseFolding.ToUpper: return prmName.ToUpperInvariant();
                default: return prmName;
            }
        }

        /// <summary>
        /// Writes one HTML node, its attributes and children as XML.
        /// </summary>
        private void WriteNode(XmlWriter prmWriter, HtmlNode prmNode)
        {
            // Only element and text nodes are written in this stub, so HTML comments never reach
            // the reader. The real SgmlReader returns them as Comment nodes.
            switch (prmNode.NodeType)
            {
                case HtmlNodeType.Element:
                    string name = FoldCase(XmlConvert.EncodeLocalName(prmNode.OriginalName));
                    prmWriter.WriteStartElement(name);
                    foreach (HtmlAttribute attribute in prmNode.Attributes)
                    {
                        string attributeName = FoldCase(XmlConvert.EncodeLocalName(attribute.OriginalName));
                        if (attributeName.Length == 0 || attributeName.StartsWith("xmlns") || prmWriter.WriteState != WriteState.Element)
                        {
                            continue;
                        }
                        try
                        {
                            // a minimized attribute such as <input checked> has its name as value
                            string attributeValue = attribute.QuoteType == AttributeValueQuote.WithoutValue ? attribute.OriginalName : HtmlEntity.DeEntitize(attribute.Value ?? "");
                            prmWriter.WriteAttributeString(attributeName, attributeValue);
                        }
                        catch (XmlException)
                        {
                            // a repeated attribute keeps its first value
                        }
                    }
                    foreach (HtmlNode child in prmNode.ChildNodes)
                    {
                        WriteNode(prmWriter, child);
                    }
                    prmWriter.WriteEndElement();
                    break;
                case HtmlNodeType.Text:
                    string text = ((HtmlTextNode)prmNode).Text;
                    if (prmNode.ParentNode != null && (prmNode.ParentNode.Name == "script" || prmNode.ParentNode.Name == "style"))
                    {
                        prmWriter.WriteString(text);
                    }
                    else
                    {
                        prmWriter.WriteString(HtmlEntity.DeEntitize(text));
                    }
                    break;
            }
        }

        public override int AttributeCount { get { return Inner.AttributeCount; } }
        public override string BaseURI { get { return Inner.BaseURI; } }
        public override int Depth { get { return Inner.Depth; } }
        public override bool EOF { get { return Inner.EOF; } }
        public override bool IsEmptyElement { get { return Inner.IsEmptyElement; } }
        public override string LocalName { get { return Inner.LocalName; } }
        public override string NamespaceURI { get { return Inner.NamespaceURI; } }
        public override XmlNameTable NameTable { get { return Inner.NameTable; } }
        public override XmlNodeType NodeType { get { return Inner.NodeType; } }
        public override string Prefix { get { return Inner.Prefix; } }
        public override ReadState ReadState { get { return inner == null ? ReadState.Initial : inner.ReadState; } }
        public override string Value { get { return Inner.Value; } }
        public override string GetAttribute(int i) { return Inner.GetAttribute(i); }
        public override string GetAttribute(string name) { return Inner.GetAttribute(name); }
        public override string GetAttribute(string name, string namespaceURI) { return Inner.GetAttribute(name, namespaceURI); }
        public override string LookupNamespace(string prefix) { return Inner.LookupNamespace(prefix); }
        public override bool MoveToAttribute(string name) { return Inner.MoveToAttribute(name); }
        public override bool MoveToAttribute(string name, string ns) { return Inner.MoveToAttribute(name, ns); }
        public override bool MoveToElement() { return Inner.MoveToElement(); }
        public override bool MoveToFirstAttribute() { return Inner.MoveToFirstAttribute(); }
        public override bool MoveToNextAttribute() { return Inner.MoveToNextAttribute(); }
        public override bool Read() { return Inner.Read(); }
        public override bool ReadAttributeValue() { return Inner.ReadAttributeValue(); }
        public override void ResolveEntity() { Inner.ResolveEntity(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && inner != null)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
