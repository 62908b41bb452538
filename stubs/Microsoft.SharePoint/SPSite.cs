// Stand-in for SharePoint's Microsoft.SharePoint assembly: a plain in-memory site with only the
// members that the project and the example host call. It is not SharePoint.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;
using System.Xml;

[assembly: InternalsVisibleTo("Microsoft.SharePoint.Publishing")]
[assembly: InternalsVisibleTo("Microsoft.Office.Server.Search")]

namespace Microsoft.SharePoint
{
    /// <summary>
    /// Disposing does nothing in this stub, unlike SharePoint, where Dispose frees the site's
    /// resources.
    /// </summary>
    public class SPSite : IDisposable
    {
        static readonly List<SPSite> sites = new List<SPSite>();
        internal List<SPWeb> AllWebs;

        /// <summary>Registers a new site whose files lie under folder (for the host).</summary>
        public SPSite(string url, string folder, int lcid)
        {
            Url = url.TrimEnd('/');
            Folder = folder;
            AllWebs = new List<SPWeb>();
            RootWeb = AddWeb("/", "Home", lcid);
            lock (sites) sites.Add(this);
        }

        /// <summary>Opens the registered site that holds the url.</summary>
        public SPSite(string url)
        {
            SPSite site;
            lock (sites) site = sites.FindLast(s => url.StartsWith(s.Url, StringComparison.OrdinalIgnoreCase)) ?? throw new FileNotFoundException("There is no site at " + url);
            Url = site.Url; Folder = site.Folder; AllWebs = site.AllWebs; RootWeb = site.RootWeb;
        }

        public string Url { get; }
        public string Folder { get; }

        List<XmlNode> fieldTypes;

        /// <summary>The FieldType nodes of the fldtypes*.xml files in the folder's _xml folder.</summary>
        internal List<XmlNode> FieldTypes
        {
            get
            {
                if (fieldTypes != null) return fieldTypes;
                List<XmlNode> types = new List<XmlNode>();
                string folder = Path.Combine(Folder, "_xml");
                foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "fldtypes*.xml") : new string[0])
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    foreach (XmlNode type in doc.SelectNodes("/FieldTypes/FieldType")) types.Add(type);
                }
                return fieldTypes = types;
            }
        }
        /// <summary>
        /// This is always "/" in this stub, unlike SharePoint, which gives the site collection's
        /// own server-relative path, which is not the root for a collection under a managed path.
        /// </summary>
        public string ServerRelativeUrl => "/";
        public SPWeb RootWeb { get; }

        public SPWeb AddWeb(string serverRelativeUrl, string title, int lcid)
        {
            SPWeb web = new SPWeb(this, serverRelativeUrl, title, new CultureInfo(lcid));
            AllWebs.Add(web);
            return web;
        }

        public SPWeb OpenWeb(string serverRelativeUrl)
        {
            return OpenWeb(serverRelativeUrl, true);
        }

        /// <summary>Exact web, or with requireExactUrl false the deepest web that holds the url.</summary>
        public SPWeb OpenWeb(string serverRelativeUrl, bool requireExactUrl)
        {
            string url = ("/" + serverRelativeUrl.Trim('/')).TrimEnd('/') + "/";
            SPWeb found = null;
            foreach (SPWeb web in AllWebs)
            {
                string webUrl = web.ServerRelativeUrl.TrimEnd('/') + "/";
                if (requireExactUrl ? url.Equals(webUrl, StringComparison.OrdinalIgnoreCase) : url.StartsWith(webUrl, StringComparison.OrdinalIgnoreCase)
                    && (found == null || webUrl.Length > found.ServerRelativeUrl.Length))
                {
                    found = web;
                }
            }
            if (found == null) throw new FileNotFoundException("There is no web at " + serverRelativeUrl);
            return found;
        }

        public void Dispose() { }
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(SPSite site, string serverRelativeUrl, string title, CultureInfo locale)
        {
            Site = site;
            ServerRelativeUrl = serverRelativeUrl;
            Title = title;
            Locale = locale;
            Lists = new SPListCollection(this);
            Groups = new SPGroupCollection();
            SiteUsers = new SPUserCollection();
        }

        public SPSite Site { get; }
        public string ServerRelativeUrl { get; }
        public string Url => Site.Url + ServerRelativeUrl.TrimEnd('/');
        public string Title { get; }
        public CultureInfo Locale { get; }
        public SPListCollection Lists { get; }
        public SPGroupCollection Groups { get; }
        public SPUserCollection SiteUsers { get; }

        internal SPWeb ParentWeb => this == Site.RootWeb ? null : Site.OpenWeb(ServerRelativeUrl.Substring(0, ServerRelativeUrl.TrimEnd('/').LastIndexOf('/') + 1), false);

        /// <summary>The signed-in visitor among the site's users, or null for an anonymous one.</summary>
        public SPUser CurrentUser
        {
            get
            {
                var user = HttpContext.Current?.User;
                if (user == null || !user.Identity.IsAuthenticated) return null;
                return Site.RootWeb.SiteUsers.Find(user.Identity.Name);
            }
        }

        /// <summary>The site user with this login, added when it isn't there yet.</summary>
        public SPUser EnsureUser(string logonName)
        {
            SPUser user = Site.RootWeb.SiteUsers.Find(logonName);
            // This stub adds any login without checking it, unlike SharePoint, which resolves the
            // login through the authentication provider and throws when it can't.
            if (user == null) Site.RootWeb.SiteUsers.Add(user = new SPUser(Site.RootWeb, logonName));
            return user;
        }

        public SPListItem GetListItem(string strUrl)
        {
            foreach (SPList list in Lists)
                foreach (SPListItem item in list.Items)
                    if (item.File != null && item.File.ServerRelativeUrl.Equals(strUrl, StringComparison.OrdinalIgnoreCase)) return item;
            throw new FileNotFoundException("There is no item at " + strUrl);
        }

        /// <summary>Reads a file of the site; the site's files lie under the site folder.</summary>
        public string GetFileAsString(string strUrl)
        {
            // This stub reads the file from a local folder, unlike SharePoint, which reads it from
            // the web's stored content.
            return File.ReadAllText(Path.Combine(Site.Folder, strUrl.TrimStart('/')));
        }

        public void Dispose() { }
    }
}
