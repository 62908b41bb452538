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
                if (root == null)
                {
                    SPWeb web = SPContext.Current.Site.RootWeb;
                    root = new SiteMapNode(this, "/", "/", web.Title);
                    AddNode(root);
                    AddWeb(web, root);
                }
                return root;
            }
        }

        /// <summary>A web's node, keyed by the web's url and a slash, holds its pages and subwebs.</summary>
        void AddWeb(SPWeb web, SiteMapNode webNode)
        {
            foreach (SPList list in web.Lists)
                foreach (SPListItem item in list.Items)
                {
                    if (item.File == null || !item.File.Url.EndsWith(".aspx")) continue;
                    string url = item.File.ServerRelativeUrl;
                    string description = item.Fields.ContainsField("Description") ? item["Description"] + "" : "";
                    AddNode(new SiteMapNode(this, url, url, item["Title"] + "", description), webNode);
                }
            foreach (SPWeb subWeb in web.Site.AllWebs)
            {
                if (subWeb.ParentWeb != web) continue;
                string url = subWeb.ServerRelativeUrl + "/";
                SiteMapNode node = new SiteMapNode(this, url, url, subWeb.Title);
                AddNode(node, webNode);
                AddWeb(subWeb, node);
                if (!node.HasChildNodes) RemoveNode(node);
            }
        }

        protected override SiteMapNode GetRootNodeCore() { return BuildSiteMap(); }
    }
}
