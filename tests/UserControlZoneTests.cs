/*
 * Drives the user control zone field against the running site: its settings page, choosing,
 * clearing and saving controls in edit mode, display mode rendering and the message for bad
 * settings, plus direct checks on CQWPZoneControl and UserControlZoneValue. The tests share the
 * site's stored state and run one at a time, so tests that change it put back what the others
 * expect: Teaser on the left, the missing control on the right, and /controls with UserControls as
 * settings.
 */
using System.Text.RegularExpressions;
using CydaVik.IXTEREN.UserControlZone;
using Xunit;

namespace CydaVik.IXTEREN.Tests
{
    public class UserControlZoneTests
    {
        const string SettingsPage = "/_layouts/FldEdit.aspx?Web=/de&List=SitePages&Field=Zones";
        const string Teaser = "/controls/UserControls/Teaser.ascx", Contact = "/controls/UserControls/Contact.ascx", Missing = "/controls/UserControls/Missing.ascx";

        static string SetSettings(string webSiteUrl, string listTitle)
        {
            // Fields are named by their name's end, so $WebSiteUrl and $ListTitle reach the
            // settings inputs and OK also posts the OK button, which makes the postback save.
            return Site.PostBack(SettingsPage, Site.Get(SettingsPage), "$WebSiteUrl", webSiteUrl, "$ListTitle", listTitle, "OK", "OK");
        }

        static string Select(string page, string zone)
        {
            // Gives the full posted name of the zone's select, later used both as a form field and
            // as the event target.
            return Regex.Match(Site.Div(page, zone), "<select name=\"([^\"]+)\"").Groups[1].Value;
        }

        [Fact]
        public void SettingsAreKeptThroughUserControlZoneFieldUpdate()
        {
            Assert.Contains("Saved.", SetSettings("/controls/", "UserControls"));
            string page = Site.Get(SettingsPage);
            Assert.Contains("value=\"/controls/\" name=\"ctl02$WebSiteUrl\"", page);
            Assert.Contains("value=\"UserControls\" name=\"ctl02$ListTitle\"", page);
        }

        [Fact]
        public void EditModeChoosesClearsAndSavesZoneControls()
        {
            string page = Site.Get("/?ControlMode=Edit");
            Assert.Contains("<option selected=\"selected\" value=\"" + Teaser + "\">Teaser</option>", Site.Div(page, "zone-left"));
            Assert.Contains("<option value=\"\">clear</option>", Site.Div(page, "zone-left"));

            string left = Select(page, "zone-left"), right = Select(page, "zone-right");
            // Setting __EVENTTARGET to the left select's name acts as its change postback, so the
            // page loads Contact without saving.
            page = Site.PostBack("/?ControlMode=Edit", page, "__EVENTTARGET", left, left, Contact);
            Assert.Contains("<option selected=\"selected\" value=\"" + Contact + "\">Contact</option>", Site.Div(page, "zone-left"));
            Assert.Contains("<p class=\"contact\">", Site.Div(page, "zone-left"));

            // Another postback keeps the choice from view state.
            page = Site.PostBack("/?ControlMode=Edit", page, left, Contact, right, Missing);
            Assert.Contains("<option selected=\"selected\" value=\"" + Contact + "\">Contact</option>", Site.Div(page, "zone-left"));

            // An empty value clears the right zone, so the search result shows only the Left pair
            // in stored form, zone#;path##;.
            page = Site.PostBack("/?ControlMode=Edit", page, left, Contact, right, "", "$SaveButton", "Save");
            Assert.Contains("<p class=\"contact\">", Site.Div(page, "zone-left"));
            Assert.Contains("Left#;" + Contact + "##;</span>", Site.Search("filled"));

            page = Site.Get("/?ControlMode=Edit");
            Assert.Contains("<option selected=\"selected\" value=\"\">clear</option>", Site.Div(page, "zone-right"));
            // Puts back Teaser on the left and the missing control on the right for the display
            // mode test.
            Site.PostBack("/?ControlMode=Edit", page, left, Teaser, right, Missing, "$SaveButton", "Save");
        }

        [Fact]
        public void DisplayModeLoadsTheStoredControlsAndSkipsMissingOnes()
        {
            string page = Site.Get("/");
            Assert.Equal("<span id=\"ctl00_PlaceHolderMain_Left\"><p class=\"teaser\">Teaser: read our news.</p>\n</span>", Site.Div(page, "zone-left"));
            Assert.Equal("<span id=\"ctl00_PlaceHolderMain_Right\"></span>", Site.Div(page, "zone-right"));
        }

        [Fact]
        public void WrongSettingsGiveTheFieldsMessage()
        {
            const string message = "The properties of the Field &#39;IXTEREN UserControl Zone&#39; must contain valid values";
            try
            {
                SetSettings("/nowhere", "UserControls");
                // A wrong site URL or a wrong list title both make the zone's edit page show the
                // HTML-encoded message.
                Assert.Contains(message, Site.Get("/de/info.aspx?ControlMode=Edit"));
                SetSettings("/controls", "NoSuchLibrary");
                Assert.Contains(message, Site.Get("/de/info.aspx?ControlMode=Edit"));
            }
            finally
            {
                // Runs even when an assertion fails, since the other tests need working settings.
                SetSettings("/controls", "UserControls");
            }
            Assert.DoesNotContain(message, Site.Get("/de/info.aspx?ControlMode=Edit"));
        }

        [Fact]
        public void ContentQueryZoneShowsItsListingInDisplayModeOnlyAndStoresNothing()
        {
            Assert.Equal("<ul class=\"cqwp\"><li>Search goes live</li><li>New variation labels</li></ul>", Site.Div(Site.Get("/"), "query"));
            Assert.Equal("", Site.Div(Site.Get("/?ControlMode=Edit"), "query"));
            CQWPZoneControl control = new CQWPZoneControl();
            control.Value = "anything";
            // Whatever is assigned, Value reads back empty.
            Assert.Equal("", control.Value);
        }

        [Fact]
        public void UserControlZoneValueTextRoundTripsAndDropsMalformedEntries()
        {
            const string text = "left#;/a.ascx##;right#;/b.ascx##;";
            Assert.Equal(text, new UserControlZoneValue(text).ToString());
            // Only well formed pairs survive: broken has no #;, the /c.ascx entry has no zone name
            // and x#;y#;z has two separators, so just the left pair remains.
            Assert.Equal("left#;/a.ascx##;", new UserControlZoneValue("left#;/a.ascx##;broken##;#;/c.ascx##;x#;y#;z##;").ToString());
        }
    }
}
