/*
 * Tests the navigation menu, the language links and XmlUtil. The menu and language tests read
 * parts of pages from the example site. The menu shows each node's key, parent key and level. It
 * marks the current page and every ancestor as selected. It takes titles, targets and images from
 * page descriptions. The XmlUtil test sets up its own site in a new temporary folder and loads its
 * stylesheet from there.
 */
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using CydaVik.IXTEREN.Tools.Utils;
using Microsoft.SharePoint;
using Xunit;

namespace CydaVik.IXTEREN.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void NavigationMarksTheCurrentPageAndItsAncestorsAndReadsTooltipTags()
        {
            string menu = Site.Div(Site.Get("/de/nur.aspx"), "navigation");
            // nur.aspx sits under the /de/ web, which is under the root, so it is at level 2.
            Assert.Contains("data-current-key=\"/de/nur.aspx\" data-current-level=\"2\"", menu);
            // The root has an empty parent key and an empty title, and it is selected as an
            // ancestor of the current page.
            Assert.Contains("<li data-key=\"/\" data-parent-key=\"\" data-level=\"0\" class=\"selected\"><a href=\"/\" title=\"\">Home</a>", menu);
            Assert.Contains("<li data-key=\"/de/\" data-parent-key=\"/\" data-level=\"1\" class=\"selected\">", menu);
            Assert.Contains("<li data-key=\"/de/nur.aspx\" data-parent-key=\"/de/\" data-level=\"2\" class=\"selected current\"><a href=\"/de/nur.aspx\" title=\"Nur auf der deutschen site\">Nur deutsch</a>", menu);
            Assert.Contains("<li data-key=\"/en/\" data-parent-key=\"/\" data-level=\"1\"><a", menu);
            // The English home page's description gives a title that keeps its trailing space, a
            // _blank target and an image.
            Assert.Contains("<a href=\"/en/default.aspx\" title=\"The English site \" target=\"_blank\"><img src=\"/Images/en.png\" alt=\"\">Home (English)</a>", menu);
        }

        [Fact]
        public void LanguageControlLinksEveryOtherLabel()
        {
            // The current label keeps the request's query string. The other label links to its own
            // variation page without one.
            Assert.Equal("<ul class=\"languages\">\n  <li lang=\"de\" class=\"current\"><a href=\"/de/default.aspx?x=1\">Deutsch</a></li>\n  <li lang=\"en\"><a href=\"/en/default.aspx\">English</a></li>\n</ul>",
                Site.Div(Site.Get("/de/default.aspx?x=1"), "languages"));
            // No variation page: the variation web; not a publishing page: the variation web's url.
            Assert.Contains("<li lang=\"en\"><a href=\"/en\">English</a></li>", Site.Div(Site.Get("/de/nur.aspx"), "languages"));
            // SPWeb.Url joins the site's url with the web's path, so this link is absolute while
            // the one above is server-relative.
            Assert.Contains("<li lang=\"en\"><a href=\"http://127.0.0.1:", Site.Div(Site.Get("/de/info.aspx"), "languages"));
            Assert.Contains("<li lang=\"de\"><a href=\"/de/default.aspx\">Deutsch</a></li>", Site.Div(Site.Get("/en/default.aspx"), "languages"));
        }

        [Fact]
        public void XmlUtilLoadsFilesOfTheWebAndTransformsWithArguments()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(folder, "t.xslt"), "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:output method=\"html\" omit-xml-declaration=\"yes\" />"
                + "<xsl:param name=\"Lang\" /><xsl:template match=\"/a\"><p lang=\"{$Lang}\"><xsl:value-of select=\"@x\" /></p></xsl:template></xsl:stylesheet>");
            // The new site reads its files from the temporary folder, so "/t.xslt" resolves to the
            // file written above.
            SPWeb web = new SPSite("http://xmlutil.test", folder, 1033).RootWeb;

            XsltArgumentList args = new XsltArgumentList();
            args.AddParam("Lang", "", "de-DE");
            Assert.Equal("<p lang=\"de-DE\">1</p>", XmlUtil.TransformXslt(XmlUtil.GetXsltDocument(web, "/t.xslt"), "<a x=\"1\" />", args).ToString());
            // GetXmlConfigDocument loads any XML file. Here it loads the stylesheet itself.
            Assert.Equal("stylesheet", XmlUtil.GetXmlConfigDocument(web, "/t.xslt").DocumentElement.LocalName);
            // A file that doesn't exist gives null rather than an exception.
            Assert.Null(XmlUtil.GetXmlConfigDocument(web, "/missing.xml"));
        }
    }
}
