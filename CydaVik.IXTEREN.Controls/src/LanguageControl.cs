/*
 * Renders a language switcher. It builds a Variations XML document with one Variation element per
 * variation label the user can reach, transforms it with the XSLT at XsltPath, and writes the
 * result. Each element carries the label's Title, DisplayName and IsSource. Url and IsCurrent are
 * added only when the current page or web has a counterpart under that label, so a label without
 * one still appears, bare. The stylesheet receives two parameters, datetime and guid.
 */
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
                // A publishing page takes precedence. The web is used only when the current item
                // is not a publishing page.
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

                    XmlAttribute titleAttribute = xmldoc.CreateAttribute("Title");
                    titleAttribute.Value = label.Title;
                    xmlVariation.Attributes.Append(titleAttribute);

                    XmlAttribute displayNameAttribute = xmldoc.CreateAttribute("DisplayName");
                    displayNameAttribute.Value = label.DisplayName;
                    xmlVariation.Attributes.Append(displayNameAttribute);

                    XmlAttribute isSourceAttribute = xmldoc.CreateAttribute("IsSource");
                    isSourceAttribute.Value = label.IsSource.ToString();
                    xmlVariation.Attributes.Append(isSourceAttribute);

                    // The label whose top web URL is a prefix of the current web URL is the
                    // current language, and it gets this request's own path and query.
                    if (context.Web.Url.StartsWith(label.TopWebUrl))
                    {
                        XmlAttribute urlAttribute = xmldoc.CreateAttribute("Url");
                        urlAttribute.Value = this.Page.Request.Url.PathAndQuery;
                        xmlVariation.Attributes.Append(urlAttribute);

                        XmlAttribute isCurrentAttribute = xmldoc.CreateAttribute("IsCurrent");
                        isCurrentAttribute.Value = "True";
                        xmlVariation.Attributes.Append(isCurrentAttribute);
                    }
                    else if (publishPage != null)
                    {
                        PublishingPage variationPage = publishPage.GetVariation(label);
                        if (variationPage != null)
                        {
                            XmlAttribute urlAttribute = xmldoc.CreateAttribute("Url");
                            // Each label's variation web is closed once its entry is added.
                            sourcePublishWeb = variationPage.PublishingWeb;
                            urlAttribute.Value = sourcePublishWeb.Uri.AbsolutePath + "/" + variationPage.Url;
                            xmlVariation.Attributes.Append(urlAttribute);

                            XmlAttribute isCurrentAttribute = xmldoc.CreateAttribute("IsCurrent");
                            isCurrentAttribute.Value = "False";
                            xmlVariation.Attributes.Append(isCurrentAttribute);
                        }
                        else
                        {
                            // Without a page counterpart, the link falls back to the path of the
                            // label's variation web. publishWeb is assigned here, but because
                            // publishPage stays set, later labels still take this branch.
                            publishWeb = publishPage.PublishingWeb;
                            sourcePublishWeb = publishWeb.GetVariation(label);
                            if (sourcePublishWeb != null)
                            {
                                XmlAttribute urlAttribute = xmldoc.CreateAttribute("Url");
                                urlAttribute.Value = sourcePublishWeb.Uri.AbsolutePath;
                                xmlVariation.Attributes.Append(urlAttribute);

                                XmlAttribute isCurrentAttribute = xmldoc.CreateAttribute("IsCurrent");
                                isCurrentAttribute.Value = "False";
                                xmlVariation.Attributes.Append(isCurrentAttribute);
                            }
                        }
                    }
                    else if (publishWeb != null)
                    {
                        sourcePublishWeb = publishWeb.GetVariation(label);
                        if (sourcePublishWeb != null)
                        {
                            XmlAttribute urlAttribute = xmldoc.CreateAttribute("Url");
                            // This branch writes the web's Url property, whereas the page branches
                            // write Uri.AbsolutePath.
                            urlAttribute.Value = sourcePublishWeb.Url;
                            xmlVariation.Attributes.Append(urlAttribute);

                            XmlAttribute isCurrentAttribute = xmldoc.CreateAttribute("IsCurrent");
                            isCurrentAttribute.Value = "False";
                            xmlVariation.Attributes.Append(isCurrentAttribute);
                        }
                    }
                    
                    xmlVariations.AppendChild(xmlVariation);
                    if (sourcePublishWeb != null) sourcePublishWeb.Close();
                    // Clearing the variable after closing stops the finally block from closing the
                    // same web a second time.
                    sourcePublishWeb = null;
                }


                // The stylesheet sees a tree such as <Variations><Variation Title="en"
                // DisplayName="English" IsSource="True" Url="/en/Pages/a.aspx"
                // IsCurrent="True"/></Variations>, and the guid parameter changes on every render.
                XslCompiledTransform xslt = XmlUtil.GetXsltDocument(context.Web, xsltPath);
                XsltArgumentList args = new XsltArgumentList();
                args.AddParam("datetime", "", DateTime.Now.ToLongDateString());
                args.AddParam("guid", "", Guid.NewGuid().ToString());

                StringBuilder sb = XmlUtil.TransformXslt(xslt, xmlVariations.OuterXml, args);
                writer.Write(sb.ToString());
            }
            finally
            {
                // Closes a variation web that is still open if an exception left the loop partway
                // through.
                if (sourcePublishWeb != null) sourcePublishWeb.Close();
            }
        }
    }
}
