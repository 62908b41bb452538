// Stand-in for SharePoint's Microsoft.SharePoint.Publishing assembly: variations, publishing pages
// and webs over the in-memory site of the Microsoft.SharePoint stand-in. Not SharePoint.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SharePoint;

namespace Microsoft.SharePoint.Publishing
{
    public class VariationLabel
    {
        public string Title { get; set; }
        public string DisplayName { get; set; }
        public bool IsSource { get; set; }
        /// <summary>The full url of the label's top web.</summary>
        public string TopWebUrl { get; set; }
    }

    public class Variations
    {
        public static Variations Current { get; } = new Variations();

        public List<VariationLabel> UserAccessibleLabels { get; } = new List<VariationLabel>();
    }

    /// <summary>A web that holds a Pages library.</summary>
    public class PublishingWeb
    {
        PublishingWeb(SPWeb web) { Web = web; }

        public SPWeb Web { get; }
        public Uri Uri => new Uri(Web.Url);
        public string Url => Web.Url;

        public static bool IsPublishingWeb(SPWeb web)
        {
            foreach (SPList list in web.Lists) if (list.Title == "Pages") return true;
            return false;
        }

        public static PublishingWeb GetPublishingWeb(SPWeb web) { return new PublishingWeb(web); }

        /// <summary>The web at the same place under the label's top web, or null.</summary>
        public PublishingWeb GetVariation(VariationLabel label)
        {
            VariationLabel own = Variations.Current.UserAccessibleLabels.Find(l => Web.Url.StartsWith(l.TopWebUrl));
            if (own == null) return null;
            try
            {
                return new PublishingWeb(Web.Site.OpenWeb(new Uri(label.TopWebUrl + Web.Url.Substring(own.TopWebUrl.Length)).AbsolutePath));
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        public void Close() { }
    }

    /// <summary>An item of a Pages library; its variation has the same url in the variation web.</summary>
    public class PublishingPage
    {
        readonly SPListItem item;
        PublishingPage(SPListItem item) { this.item = item; }

        public static bool IsPublishingPage(SPListItem item) { return item != null && item.ParentList.Title == "Pages"; }

        public static PublishingPage GetPublishingPage(SPListItem item) { return new PublishingPage(item); }

        public PublishingWeb PublishingWeb => PublishingWeb.GetPublishingWeb(item.ParentList.ParentWeb);

        public string Url => item.File.Url;

        public PublishingPage GetVariation(VariationLabel label)
        {
            PublishingWeb web = PublishingWeb.GetVariation(label);
            if (web == null) return null;
            try
            {
                return new PublishingPage(web.Web.GetListItem(web.Web.ServerRelativeUrl.TrimEnd('/') + "/" + Url));
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }
    }
}
