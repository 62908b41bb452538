using System;
using System.Xml;
using System.Xml.Xsl;
using System.Text;
using System.Web.UI; 
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using CydaVik.IXTEREN.Tools.Utils;
using Microsoft.SharePoint.Publishing;

namespace CydaVik.IXTEREN.Controls
{
    /// <summary>
    /// Builds a Variations XML of the labels the user can access and renders it through an XSLT.
    /// </summary>
    public class LanguageControl : WebControl
    {
        private string xsltPath;
        public string XsltPath
        {
            set { xsltPath = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlNode xmlVariations = xmldoc.CreateElement("Variations");

            xmldoc.AppendChild(xmlVariations);

            SPContext context = SPContext.Current;
            PublishingWeb publishWeb = null;
            PublishingWeb sourcePublishWeb = null;

            try
            {
                PublishingPage publishPage = null;
                // A publishing page is linked to its variation page; otherwise a publishing web is
                // linked to its variation web.
                if (PublishingPage.IsPublishingPage(context.ListItem))
                {
                    publishPage = PublishingPage.GetPublishingPage(context.ListItem);
                }
                else if (PublishingWeb.IsPublishingWeb(context.Web))
                {
                    publishWeb = PublishingWeb.GetPublishingWeb(context.Web);
                }

                foreach(VariationLabel label in Variations.Current.UserAccessibleLabels)
                {
                    XmlNode xmlVariation = xmldoc.CreateElement("Variation");

                    XmlAttribute xmlAttribute1 = xmldoc.CreateAttribute("Title");
                    xmlAttribute1.Value = label.Title;
                    xmlVariation.Attributes.Append(xmlAttribute1);

                    XmlAttribute xmlAttribute2 = xmldoc.CreateAttribute("DisplayName");
                    xmlAttribute2.Value = label.DisplayName;
                    xmlVariation.Attributes.Append(xmlAttribute2);

                    XmlAttribute xmlAttribute3 = xmldoc.CreateAttribute("IsSource");
                    xmlAttribute3.Value = label.IsSource.ToString();
                    xmlVariation.Attributes.Append(xmlAttribute3);

                    // The label containing the current web is marked current and keeps the
                    // requested path and query.
                    if (context.Web.Url.StartsWith(label.TopWebUrl))
                    {
                        XmlAttribute xmlAttribute4 = xmldoc.CreateAttribute("Url");
                        xmlAttribute4.Value = this.Page.Request.Url.PathAndQuery;
                        xmlVariation.Attributes.Append(xmlAttribute4);

                        XmlAttribute xmlAttribute5 = xmldoc.CreateAttribute("IsCurrent");
                        xmlAttribute5.Value = "True";
                        xmlVariation.Attributes.Append(xmlAttribute5);
                    }
                    else if (publishPage != null)
                    {
                        PublishingPage variationPage = publishPage.GetVariation(label);
                        if (variationPage != null)
                        {
                            XmlAttribute xmlAttribute6 = xmldoc.CreateAttribute("Url");
                            // Each label's variation web is closed once its entry is added.
                            sourcePublishWeb = variationPage.PublishingWeb;
                            xmlAttribute6.Value = sourcePublishWeb.Uri.AbsolutePath + "/" + variationPage.Url;
                            xmlVariation.Attributes.Append(xmlAttribute6);

                            XmlAttribute xmlAttribute7 = xmldoc.CreateAttribute("IsCurrent");
                            xmlAttribute7.Value = "False";
                            xmlVariation.Attributes.Append(xmlAttribute7);
                        }
                        else
                        {
                            // With no matching variation page, the link falls back to the
                            // variation web of the page's web.
                            publishWeb = publishPage.PublishingWeb;
                            sourcePublishWeb = publishWeb.GetVariation(label);
                            if (sourcePublishWeb != null)
                            {
                                XmlAttribute xmlAttribute8 = xmldoc.CreateAttribute("Url");
                                xmlAttribute8.Value = sourcePublishWeb.Uri.AbsolutePath;
                                xmlVariation.Attributes.Append(xmlAttribute8);

                                XmlAttribute xmlAttribute9 = xmldoc.CreateAttribute("IsCurrent");
                                xmlAttribute9.Value = "False";
                                xmlVariation.Attributes.Append(xmlAttribute9);
                            }
                        }
                    }
                    else if (publishWeb != null)
                    {
                        // This link uses the full web url, where the page branches use only the
                        // absolute path.
                        sourcePublishWeb = publishWeb.GetVariation(label);
                        if (sourcePublishWeb != null)
                        {
                            XmlAttribute xmlAttribute10 = xmldoc.CreateAttribute("Url");
                            xmlAttribute10.Value = sourcePublishWeb.Url;
                            xmlVariation.Attributes.Append(xmlAttribute10);

                            XmlAttribute xmlAttribute11 = xmldoc.CreateAttribute("IsCurrent");
                            xmlAttribute11.Value = "False";
                            xmlVariation.Attributes.Append(xmlAttribute11);
                        }
                    }
                    
                    // Labels without a resolvable target are still listed, just without Url and
                    // IsCurrent.
                    xmlVariations.AppendChild(xmlVariation);
                    if (sourcePublishWeb != null) sourcePublishWeb.Close();
                    sourcePublishWeb = null;
                }


                XslCompiledTransform xslt = XmlUtil.GetXsltDocument(context.Web, xsltPath);
                XsltArgumentList args = new XsltArgumentList();
                // A new date and guid are passed each request, so the output differs on every
                // render.
                args.AddParam("datetime", "", DateTime.Now.ToLongDateString());
                args.AddParam("guid", "", Guid.NewGuid().ToString());

                StringBuilder sb = XmlUtil.TransformXslt(xslt, xmlVariations.OuterXml, args);
                writer.Write(sb.ToString());
            }
            finally
            {
                if (sourcePublishWeb != null) sourcePublishWeb.Close();
            }
        }
    }
}
