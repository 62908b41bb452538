/*
 * HTTP module that wraps the response output in a MOSSCleanupFilter for anonymous users requesting
 * HTML .aspx pages. The filter receives the web's locale name, its LCID and a cleanup
 * configuration document. That document is loaded through the CleanupConfig app setting and kept
 * in the ASP.NET cache for CleanupCacheDays days.
 */
using System;
using System.Web;
using System.Xml;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Navigation;

using System.Configuration;

using CydaVik.IXTEREN.Tools;
using CydaVik.IXTEREN.Tools.Utils;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Utilities;

namespace CydaVik.IXTEREN.Controls
{
    // HttpModule
    public class MOSSCleanupModule : IHttpModule
    {
        public void Init(HttpApplication app)
        {
            // ReleaseRequestState comes after the page handler has run, so the response content
            // type is already known when the filter is chosen.
            app.ReleaseRequestState += new EventHandler(InstallResponseFilter);
        }

        void InstallResponseFilter(object sender, EventArgs e)
        {
            HttpResponse response = HttpContext.Current.Response;
            HttpRequest request = HttpContext.Current.Request;

            // Requests are left unfiltered when they have no user agent, come from the "MS Search
            // 5.0 Robot" agent, are under _layouts/, or contain _form in the path.
            if (request.ServerVariables["HTTP_USER_AGENT"] != null &&
                 !request.ServerVariables["HTTP_USER_AGENT"].Contains("MS Search 5.0 Robot") &&
                 response.ContentType == "text/html" 
                  && request.Url.AbsolutePath.EndsWith(".aspx")
                  && (!request.Url.AbsolutePath.Contains("_layouts/"))
                  && (!request.Url.AbsolutePath.Contains("_form")))
            {
                SPUser currentUser = SPContext.Current.Web.CurrentUser;

                // Signed-in users receive the page unchanged.
                if (currentUser == null)//anonymous user!
                {
                    response.Filter = new MOSSCleanupFilter(
                       response.Filter, SPContext.Current.Web.Locale.Name,
                                        SPContext.Current.Web.Locale.LCID,
                                        CleanupConfig);
                }

            }
        }

        private XmlDocument CleanupConfig
        {
            get
            {
                if (HttpContext.Current.Cache["CleanupConfig"] == null)
                {
                    XmlDocument cleanupConfig = XmlUtil.GetXmlConfigDocument(SPContext.Current.Web,
                                        ConfigurationManager.AppSettings["CleanupConfig"]);
                    string strCleanupCacheDays = ConfigurationManager.AppSettings["CleanupCacheDays"];
                    double cleanupCacheDays=1; // default
                    // A missing or unparsable setting resets the value to one day. A setting of
                    // "7" keeps the document for seven days from insertion, with no sliding
                    // expiry.
                    if (!double.TryParse(strCleanupCacheDays, out cleanupCacheDays))
                    {
                        cleanupCacheDays = 1;
                    }
                    // A null document is not cached, so the next request tries to load it again,
                    // and null is passed to the filter.
                    if (cleanupConfig != null)
                    {
                        HttpContext.Current.Cache.Insert("CleanupConfig", cleanupConfig, null,
                       DateTime.Now.AddDays(cleanupCacheDays), TimeSpan.Zero); 
                    }
                }
                return (XmlDocument)HttpContext.Current.Cache["CleanupConfig"];
            }
        }

        public void Dispose() { }
    }
}
