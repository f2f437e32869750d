// Stands in for mum (the MuM product's helpers): the long text of a work item, kept as XML, shown as HTML.
using System.Net;
using System.Xml;

namespace mum
{
    public static class mumUtils
    {
        // The text of the XML (or the plain text itself) as an HTML page headed by the item's position
        public static string Convert_TextLongXML2HTML(string xml, string pos)
        {
            string text = xml ?? "";
            if (text.TrimStart().StartsWith("<"))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(text);
                text = doc.DocumentElement.InnerText;
            }
            string body = WebUtility.HtmlEncode(text).Replace("\n", "<br/>");
            return string.Format("<html><body><h4>{0}</h4><p>{1}</p></body></html>", WebUtility.HtmlEncode(pos), body);
        }
    }
}

namespace mum.Actions.PrintMsrmnts { }
namespace mum.Properties { }
namespace MuM.RichTextEditor.Editor { }
