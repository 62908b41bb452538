using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Microsoft.SharePoint;

namespace CydaVik.IXTEREN.Tools.Utils
{
    /// <summary>
    /// Loads XSLT and XML files of a web and runs transforms.
    /// </summary>
    public class XmlUtil
    {
        /// <summary>
        /// Loads and compiles the XSLT file at the web's server-relative path.
        /// </summary>
        public static XslCompiledTransform GetXsltDocument(SPWeb web, string path)
        {
            XslCompiledTransform xslt = new XslCompiledTransform();
            using (XmlReader reader = XmlReader.Create(new StringReader(web.GetFileAsString(path))))
            {
                xslt.Load(reader);
            }
            return xslt;
        }

        public static StringBuilder TransformXslt(XslCompiledTransform xslt, string xml, XsltArgumentList args)
        {
            StringBuilder result = new StringBuilder();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            using (StringWriter writer = new StringWriter(result))
            {
                xslt.Transform(reader, args, writer);
            }
            return result;
        }

        /// <summary>
        /// Loads the XML file at the web's server-relative path, or returns null when it is missing.
        /// </summary>
        public static XmlDocument GetXmlConfigDocument(SPWeb web, string path)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(web.GetFileAsString(path));
            }
            catch (IOException)
            {
                return null;
            }
            return document;
        }
    }
}
