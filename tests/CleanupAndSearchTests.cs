/*
 * Tests MOSSCleanupFilter and the search page. It checks the filter both through the example site
 * and by writing to it directly. Pages that anonymous visitors get are cleaned and given their
 * locale. Other kinds of response come through byte for byte. Direct writes check that the
 * configured replacements run in order and that the @LOCALE and @LCID placeholders are filled. The
 * search tests check the total, paging and highlighting, and how each kind of query is matched.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using CydaVik.IXTEREN.Tools;
using Xunit;

namespace CydaVik.IXTEREN.Tests
{
    public class CleanupAndSearchTests
    {
        [Fact]
        public void AnonymousPagesAreCleanedWithTheirLocale()
        {
            string page = Site.Get("/de/default.aspx");
            Assert.StartsWith("<!DOCTYPE html>\n<html lang=\"de-DE\" data-lcid=\"1031\">", page);
            Assert.DoesNotContain("GENERATOR", page);
            Assert.DoesNotContain("<!-- IXTEREN example master page -->", page);
        }

        [Fact]
        public void OtherResponsesPassUnchanged()
        {
            // Neither of these requests is cleaned, so both keep the bare <html> tag and the
            // master page's marker comment.
            foreach (string page in new[] { Site.Get("/?login=alice"), Site.Get("/", "MS Search 5.0 Robot") })
            {
                Assert.StartsWith("<!DOCTYPE html>\n<html>\n", page);
                Assert.Contains("<!-- IXTEREN example master page -->", page);
            }
            Assert.Contains("<!DOCTYPE html>\n<html>\n<head>", Site.Get("/_layouts/FldEdit.aspx?List=Pages&Field=Image"));
            // A response that is not an HTML page is left exactly as written, including the
            // trailing newline.
            Assert.Equal("<html><!-- a page that is not HTML -->\n", Site.Get("/plain.aspx"));
        }

        static string Filter(XmlDocument config, string html)
        {
            MemoryStream sink = new MemoryStream();
            MOSSCleanupFilter filter = new MOSSCleanupFilter(sink, "de-DE", 1031, config);
            byte[] bytes = Encoding.UTF8.GetBytes(html);
            // Splitting the input at byte 3 cuts "<html>" after "<ht". The expected results hold
            // only if the filter joins separate writes before matching. Close lets it write what
            // it holds.
            filter.Write(bytes, 0, 3);
            filter.Write(bytes, 3, bytes.Length - 3);
            filter.Close();
            return Encoding.UTF8.GetString(sink.ToArray());
        }

        [Fact]
        public void FilterAppliesTheReplacementsInOrderOrPassesWithoutConfiguration()
        {
            XmlDocument config = new XmlDocument();
            // First <html> becomes <html lang="@LOCALE" id="@LCID">, with the placeholders filled
            // from the constructor's "de-DE" and 1031. Then "lang" becomes "xml:lang", which shows
            // that the second rule runs on the first rule's output.
            config.LoadXml("<Cleanup><Replace Pattern=\"&lt;html&gt;\" Replacement=\"&lt;html lang=&quot;@LOCALE&quot; id=&quot;@LCID&quot;&gt;\" /><Replace Pattern=\"lang\" Replacement=\"xml:lang\" /></Cleanup>");
            Assert.Equal("<html xml:lang=\"de-DE\" id=\"1031\">ä", Filter(config, "<html>ä"));
            // With no configuration the text passes unchanged, and the two-byte "ä" survives the
            // split writes intact.
            Assert.Equal("<html>ä", Filter(null, "<html>ä"));
        }

        static string[] Paths(string page)
        {
            // Each result is taken to be a list item that opens with a link, and its href is the
            // result's path.
            MatchCollection links = Regex.Matches(page, "<li><a href=\"([^\"]*)\"");
            string[] paths = new string[links.Count];
            for (int i = 0; i < paths.Length; i++) paths[i] = links[i].Groups[1].Value;
            return paths;
        }

        static string Total(string page)
        {
            // If no total span is found, the group is empty and this gives "".
            return Regex.Match(page, "<span id=\"total\">(\\d+)</span>").Groups[1].Value;
        }

        [Fact]
        public void SearchReturnsOnePageOfHighlightedResultsAndTheTotal()
        {
            // page=1 gives the second page, because its two results differ from the first page's
            // two. So pages count from zero.
            string first = Site.Search("site"), second = Site.Get("/search.aspx?q=site&page=1");
            Assert.Equal("4", Total(first));
            Assert.Equal(2, Paths(first).Length);
            Assert.Equal(2, Paths(second).Length);
            Assert.Empty(System.Linq.Enumerable.Intersect(Paths(first), Paths(second)));
            Assert.Contains("Die Startseite der <b class=\"hit\">site</b>", first + second);
        }

        [Fact]
        public void SearchTakesItsOwnBranchForWildcardsQuotesAndSingleQuotes()
        {
            // "sit" matches only whole words, so it finds nothing, while "sit*" finds the same 4
            // pages as "site".
            Assert.Equal("0", Total(Site.Search("sit")));
            Assert.Equal("4", Total(Site.Search("sit*")));
            Assert.Equal("4", Total(Site.Search("English site")));
            // Quotes turn the two words into a phrase, which narrows the 4 unquoted matches to 1.
            Assert.Equal("1", Total(Site.Search("\"English site\"")));
            // A query of bare single quotes gives a zero total and no result links.
            Assert.Equal("0", Total(Site.Search("'''")));
            Assert.Empty(Paths(Site.Search("'''")));
        }
    }
}
