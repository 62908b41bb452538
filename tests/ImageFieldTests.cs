/*
 * Tests the image field through the example site. It covers the field's settings page, edit and
 * display modes, and the rewriting of img tags in rich HTML. It also checks the text form of
 * ImageValue directly. Saving is done by posting back a page that was fetched first. The values
 * that are saved are then checked in the page that comes back and in search results. The edit test
 * puts the logo value back at the end, because the display test expects it.
 */
using CydaVik.IXTEREN.Controls;
using Xunit;

namespace CydaVik.IXTEREN.Tests
{
    public class ImageFieldTests
    {
        /// <summary>
        /// Opens the settings of the field Image in the SitePages list of the /de web.
        /// </summary>
        const string SettingsPage = "/_layouts/FldEdit.aspx?Web=/de&List=SitePages&Field=Image";

        [Fact]
        public void SettingsAreKeptThroughImageFieldUpdate()
        {
            string page = Site.Get(SettingsPage);
            Assert.Contains("name=\"ctl02$LongDescReader\"", page);

            // After the page come name endings and the values to post for them, in pairs. The last
            // pair presses OK.
            page = Site.PostBack(SettingsPage, page, "$Template", "<b>@ALT</b>", "$LongDescReader", "/de/reader.aspx", "OK", "OK");
            Assert.Contains("Saved.", page);

            page = Site.Get(SettingsPage);
            // The stored template comes back HTML-encoded inside the textarea, which shows that
            // the settings survived a fresh request.
            Assert.Contains("&lt;b&gt;@ALT&lt;/b&gt;</textarea>", page);
            Assert.Contains("value=\"/de/reader.aspx\"", page);
        }

        [Fact]
        public void EditModeShowsTheStoredValueAndSavesAnImageValue()
        {
            string page = Site.Get("/?ControlMode=Edit");
            // The edit controls are filled from the item's stored image value on first load.
            Assert.Contains("value=\"/Images/logo.png\" name=\"ctl00$PlaceHolderMain$ImageField$ctl00$ctl00$UrlSelector\"", page);
            Assert.Contains("value=\"Logo\" name=\"ctl00$PlaceHolderMain$ImageField$ctl00$ctl00$AltText\"", page);
            Assert.Contains("_Picture\"><a href=\"/de/default.aspx\"><img src=\"/Images/logo.png\"", page);
            Assert.Contains("set the Template property!", Site.Get("/de/default.aspx?ControlMode=Edit"));

            // The photo's item has no LongDesc, so the long description part stays empty.
            page = Site.PostBack("/?ControlMode=Edit", page, "$UrlSelector", "/Images/photo.png", "$AltText", "Sunset & sea", "$LinkUrlSelector", "/en/default.aspx", "$SaveButton", "Save");
            // The empty long description leaves two spaces before "/>". The alt text is
            // HTML-encoded in the output.
            Assert.Equal("<a href=\"/en/default.aspx\"><img src=\"/Images/photo.png\" alt=\"Sunset &amp; sea\"  /></a>", Site.Div(page, "image"));
            // The stored text holds image url, alt text, long description query and link url,
            // separated by ";#". The alt text is kept encoded.
            Assert.Contains("/Images/photo.png;#Sunset &amp; sea;#;#/en/default.aspx", Site.Search("filled"));

            page = Site.Get("/?ControlMode=Edit");
            page = Site.PostBack("/?ControlMode=Edit", page, "$UrlSelector", "/Images/logo.png", "$AltText", "Logo", "$LinkUrlSelector", "/de/default.aspx", "$SaveButton", "Save");
            // The logo's item has a long description, so its value gets a query with the
            // url-encoded image path.
            Assert.Contains("/Images/logo.png;#Logo;#?ImageUrl=%2fImages%2flogo.png;#/de/default.aspx", Site.Search("filled"));
        }

        [Fact]
        public void DisplayModeFillsTheTemplate()
        {
            // The stored long description query is appended to /longdesc.aspx to make the longdesc
            // attribute.
            Assert.Equal("<a href=\"/de/default.aspx\"><img src=\"/Images/logo.png\" alt=\"Logo\" longdesc=\"/longdesc.aspx?ImageUrl=%2fImages%2flogo.png\" /></a>",
                Site.Div(Site.Get("/"), "image"));
            // An empty image field shows no picture.
            Assert.Contains("<div id=\"image\"></div>", Site.Get("/en/default.aspx"));
        }

        [Fact]
        public void RichHtmlRewritesImageTagsOnlyWithXhtmlCompliance()
        {
            string page = Site.Get("/");
            // With XHTML compliance, img tags are lowercased, their attribute values quoted and
            // the tags self-closed. The same markup in body-plain keeps its original form.
            Assert.Equal("<p>Logo: <img style=\"width: 40px\" src=\"/Images/logo.png\" alt=\"Logo\" border=\"0\" /> <img style=\"\" src=\"/Images/logo.png\" alt=\"Blue logo\" border=\"0\" /></p>", Site.Div(page, "body"));
            Assert.Equal("<p>Logo: <IMG style=\"width: 40px\" alt=Logo src=\"/Images/logo.png\" border=0> <img style=\"\" alt=\"Blue logo\" src=\"/Images/logo.png\" border=\"0\"></p>", Site.Div(page, "body-plain"));
        }

        [Fact]
        public void ImageValueTextRoundTrips()
        {
            ImageValue value = new ImageValue(new ImageValue { ImageUrl = "/i.png", AltText = "Alt", LinkUrl = "/l" }.ToString());
            // A value that never had a long description round-trips it as an empty string.
            Assert.Equal(new[] { "/i.png", "Alt", "", "/l" }, new[] { value.ImageUrl, value.AltText, value.LongDescQS, value.LinkUrl });
            // A text with only two ";#" parts is not taken apart, so ImageUrl stays null.
            Assert.Null(new ImageValue("/i.png;#Alt").ImageUrl);
        }
    }
}
