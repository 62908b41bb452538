// Stand-in for SharePoint's site map provider (see SPSite.cs): the pages of the site's webs,
// keyed by url as SharePoint's provider keys them. Not SharePoint.
using System.Web;

namespace Microsoft.SharePoint.Navigation
{
    public class SPNavigationProvider : StaticSiteMapProvider
    {
        SiteMapNode root;

        public override SiteMapNode BuildSiteMap()
        {
            lock (this)
            {
                if (root == null) root = AddWeb(SPContext.Current.Site.RootWeb, null);
                return root;
            }
        }

        /// <summary>The web's first page stands for the web; its other pages and subwebs go under it.</summary>
        SiteMapNode AddWeb(SPWeb web, SiteMapNode parent)
        {
            SiteMapNode webNode = null;
            foreach (SPList list in web.Lists)
                foreach (SPListItem item in list.Items)
                {
                    if (item.File == null || !item.File.Url.EndsWith(".aspx")) continue;
                    string url = item.File.ServerRelativeUrl;
                    string description = item.Fields.ContainsField("Description") ? item["Description"] + "" : "";
                    SiteMapNode node = new SiteMapNode(this, url, url, item["Title"] + "", description);
                    AddNode(node, webNode ?? parent);
                    webNode = webNode ?? node;
                }
            foreach (SPWeb subWeb in web.Site.AllWebs)
                if (subWeb.ParentWeb == web) AddWeb(subWeb, webNode);
            return webNode;
        }

        protected override SiteMapNode GetRootNodeCore() { return BuildSiteMap(); }
    }
}
