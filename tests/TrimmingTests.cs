/*
 * Checks what the running example site's home page writes into the div of each trimming, field
 * reader, client id and language text control. Each test reads one div by id and compares it
 * either with exact text or, through Shows, with the bracketed expressions the page prints for the
 * cases that hold.
 */
using Xunit;

namespace CydaVik.IXTEREN.Tests
{
    public class TrimmingTests
    {
        /// <summary>
        /// Wrapping each expression in brackets keeps a short expression from matching inside a
        /// longer one, so [A] is not found within [A*!B].
        /// </summary>
        static void Shows(string div, string[] shown, string[] hidden)
        {
            foreach (string expression in shown) Assert.Contains("[" + expression + "]", div);
            foreach (string expression in hidden) Assert.DoesNotContain("[" + expression + "]", div);
        }

        [Fact]
        public void FieldContentAnalyserDecidesByTheItemsFields()
        {
            // A is filled, B is empty and Missing is not a field of the item.
            Shows(Site.Div(Site.Get("/"), "trimming-fields"), new[] { "A", "A*!B", "B+A", "!Missing*A" }, new[] { "B", "!A", "A*B", "B*!A" });
        }

        [Fact]
        public void MembershipAnalyserDecidesByTheVisitorsGroups()
        {
            // Without a login query the visitor is anonymous, and only anonym shows, not even
            // !Editors. Each login then picks a visitor with other groups.
            Shows(Site.Div(Site.Get("/"), "trimming-members"), new[] { "anonym" }, new[] { "Editors", "!Editors", "Editors*Authors", "Editors+Authors" });
            Shows(Site.Div(Site.Get("/?login=carl"), "trimming-members"), new[] { "!Editors" }, new[] { "anonym", "Editors", "Editors*Authors", "Editors+Authors" });
            // These cases read * as and, + as or and ! as not: alice is in Editors only, so
            // Editors+Authors holds but Editors*Authors does not, while bob, in both groups, shows
            // both.
            Shows(Site.Div(Site.Get("/?login=alice"), "trimming-members"), new[] { "Editors", "Editors+Authors" }, new[] { "anonym", "!Editors", "Editors*Authors" });
            Shows(Site.Div(Site.Get("/?login=bob"), "trimming-members"), new[] { "Editors", "Editors*Authors", "Editors+Authors" }, new[] { "anonym", "!Editors" });
        }

        [Fact]
        public void MembershipAnalyserFallsBackToTheVisitorsRolesWithTheAlsaliaProvider()
        {
            // dora is in no group, but holds the role Editors, whose login alsaliaroles:editors is.
            Shows(Site.Div(Site.Get("/?login=dora"), "trimming-members"), new[] { "Editors", "Editors+Authors" }, new[] { "anonym", "!Editors", "Editors*Authors" });
        }

        [Fact]
        public void FieldValueReaderWritesItsPartOnlyInDebugAndServesValuePart()
        {
            string page = Site.Get("/");
            // The reader's div gets b while the silent reader's div stays empty, and the value
            // part serves c.
            Assert.Equal("b", Site.Div(page, "reader"));
            Assert.Equal("", Site.Div(page, "reader-silent"));
            Assert.Equal("c", Site.Div(page, "value-part"));
        }

        [Fact]
        public void ClientIdWritesTheClientIdOfTheNamedControl()
        {
            string page = Site.Get("/");
            // The named control resolves to the same client id the search box carries in the
            // markup, and a name with no control behind it leaves its div empty.
            Assert.Equal("ctl00_PlaceHolderMain_SearchBox", Site.Div(page, "client-id"));
            Assert.Contains("id=\"ctl00_PlaceHolderMain_SearchBox\"", page);
            Assert.Equal("", Site.Div(page, "client-id-missing"));
        }

        [Fact]
        public void LanguageTextChoosesTheRowByKeyAndParameterAndTheColumnByLocale()
        {
            string page = Site.Get("/");
            // With no greet parameter the default page picks the Goodbye row, greet=yes picks
            // Hello, and the /de path switches both to the German column.
            Assert.Equal("Hello", Site.Div(page, "text"));
            Assert.Equal("Goodbye", Site.Div(page, "text-param"));
            Assert.Equal("Hello", Site.Div(Site.Get("/?greet=yes"), "text-param"));
            page = Site.Get("/de/default.aspx?greet=no");
            Assert.Equal("Hallo", Site.Div(page, "text"));
            Assert.Equal("Tschuess", Site.Div(page, "text-param"));
        }
    }
}
