/*
 * Edits and displays an image field whose value is an ImageValue. In edit modes,
 * CreateChildControls finds two asset URL pickers, an alt-text box and a preview label in
 * ImageControlTemplate. The Value getter builds an ImageValue from those controls, and the setter
 * copies one into them. RenderPicture turns the stored value into HTML by filling the field's
 * Template property, and it serves both the edit preview and, through Render, display mode.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;

namespace CydaVik.IXTEREN.Controls
{
    public class ImageControl: BaseFieldControl
    {
        protected AssetUrlSelector UrlSelector;
        protected AssetUrlSelector LinkUrlSelector;
        protected TextBox AltText;
        protected Label Picture;

        protected override string DefaultTemplateName
        {
            get { return "ImageControlTemplate"; }
        }

        public override object Value
        {
            get 
            { 
                // The pickers are assigned in CreateChildControls, so the child controls must
                // exist before they are read.
                this.EnsureChildControls();

                ImageValue imageValue = new ImageValue();
                if (!string.IsNullOrEmpty(UrlSelector.AssetUrl))
                {
                    // Values are trimmed. Empty inputs leave the matching property null.
                    imageValue.ImageUrl = UrlSelector.AssetUrl.Trim();
                }

                if (!string.IsNullOrEmpty(AltText.Text))
                {
                    imageValue.AltText = AltText.Text.Trim();
                }

                if (!string.IsNullOrEmpty(LinkUrlSelector.AssetUrl))
                {
                    imageValue.LinkUrl = LinkUrlSelector.AssetUrl.Trim();
                }

                // Description =longdesc
                string longDesc;
                // The image item's LongDesc field is only checked for content. What gets stored is
                // a query string carrying the encoded image URL, which RenderPicture appends to
                // the LongDescReader path.
                if (SiteUtil.TryGetValue(imageValue.ImageUrl, "LongDesc", out longDesc) &&
                        !string.IsNullOrEmpty(longDesc))
                {
                    imageValue.LongDescQS = "?ImageUrl=" + System.Web.HttpUtility.UrlEncode(imageValue.ImageUrl);
                }

                return imageValue; 
            }
            set
            {
                this.EnsureChildControls();

                ImageValue imageValue = (ImageValue)value;

                UrlSelector.AssetUrl = imageValue.ImageUrl;
                AltText.Text = imageValue.AltText;
                LinkUrlSelector.AssetUrl = imageValue.LinkUrl;
            }
        }

        protected override void CreateChildControls()
        {
            // Without a bound field there is nothing to build, so no child controls are created.
            if (Field == null)
            {
                return;
            }

            base.CreateChildControls();

            // Display mode needs none of the edit controls, because Render writes the picture
            // directly.
            if (ControlMode == SPControlMode.Display)
            {
               return;
            }

            UrlSelector = (AssetUrlSelector)TemplateContainer.FindControl("UrlSelector");
            if (UrlSelector == null)
            {
                // Each missing template control throws with the control's name, so a broken
                // template fails here rather than later in Value.
                throw new ArgumentException("Corrupted ImageControlTemplate template - missing " +
                                            "UrlSelector.");
            }

            LinkUrlSelector = (AssetUrlSelector)TemplateContainer.FindControl("LinkUrlSelector");
            if (LinkUrlSelector == null)
            {
                throw new ArgumentException("Corrupted ImageControlTemplate template - missing " +
                                            "LinkUrlSelector.");
            }

            AltText = (TextBox)TemplateContainer.FindControl("AltText");
            if (AltText == null)
            {
                throw new ArgumentException("Corrupted ImageControlTemplate template - missing " +
                                            "AltText.");
            }

            Picture = (Label)TemplateContainer.FindControl("Picture");
            if (Picture == null)
            {
                throw new ArgumentException("Corrupted ImageControlTemplate template - missing " +
                                            "Picture.");
            }

            // The preview shows the value stored on the list item, not edits made in the current
            // request.
            Picture.Text = RenderPicture();
        }

        private string RenderPicture()
        {
            ImageValue imageValue = (ImageValue)ListItemFieldValue;
            // Returns null when there is no image URL, or when there is no Template outside edit
            // mode.
            if (imageValue != null && !string.IsNullOrEmpty(imageValue.ImageUrl))
            {
                // Appending "" turns a missing property into an empty string. Every value inserted
                // below is HTML-encoded.
                string template = Field.GetCustomProperty("Template") + "";
                if (template != string.Empty)
                {
                    string result = template.Replace("@SRC", SPHttpUtility.HtmlEncode(imageValue.ImageUrl));

                    result = result.Replace("@ALT", SPHttpUtility.HtmlEncode(imageValue.AltText));

                    if (!string.IsNullOrEmpty(imageValue.LongDescQS))
                    {
                        string webserverRelative = SPContext.Current.Web.Site.ServerRelativeUrl;
                        // A root site collection has the path "/", which is dropped so the result
                        // does not start with "//".
                        if (webserverRelative == "/")
                        {
                            webserverRelative = string.Empty;
                        }
                        // E.g. site "/sites/a", reader "/pages/ld.aspx" and image "/img/x.png"
                        // give longdesc="/sites/a/pages/ld.aspx?ImageUrl=%2fimg%2fx.png".
                        result = result.Replace("@LONGDESC", "longdesc=\"" + SPHttpUtility.HtmlEncode(webserverRelative +
                                                        Field.GetCustomProperty("LongDescReader") +
                                                        imageValue.LongDescQS) + "\"");
                    }
                    else
                    {
                        // Without a long description the placeholder is removed, so no longdesc
                        // attribute is written.
                        result = result.Replace("@LONGDESC", string.Empty);
                    }

                    result = result.Replace("@LINKURL", SPHttpUtility.HtmlEncode(imageValue.LinkUrl));

                    return result;
                }
                else if (ControlMode == SPControlMode.Edit)
                {
                    // In edit mode with no Template, a hint showing a sample template is displayed
                    // instead.
                    return "set the Template property! (&lt;a href=\"@LINKURL\"&gt;&lt;img src=\"@SRC\" alt=\"@ALT\" @LONGDESC&gt;&lt;a&gt;)";
                }
            }
            return null;
        }

        /// <summary>
        /// Writes nothing, so display output comes from Render's call to RenderPicture.
        /// </summary>
        protected override void RenderFieldForDisplay(HtmlTextWriter output)
        {
        }

        protected override void Render(HtmlTextWriter output)
        {
            if (ControlMode == SPControlMode.Display)
            {
                output.Write(RenderPicture());
            }

            base.Render(output);
        }

        protected override void RenderChildren(HtmlTextWriter writer)
        {
            base.RenderChildren(writer);
        }
    }
}
