/*
 * Renders a publishing rich HTML field for display. When EnableXHTMLCompliance is set, img tags
 * are rewritten into a fixed attribute order closed with "/>". The base output is captured into a
 * string first, so the replacement runs over the whole HTML before it reaches the real writer.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.Publishing;

namespace CydaVik.IXTEREN.Controls
{
    public class IXTERENRichHtmlFieldControl : RichHtmlField
    {
        [System.ComponentModel.Browsable(true)]
        private bool enableXHTMLCompliance;
        public bool EnableXHTMLCompliance
        {
            get { return enableXHTMLCompliance; }
            set { enableXHTMLCompliance = value; }
        }

        protected override void RenderFieldForDisplay(HtmlTextWriter output)
        {
            StringWriter sw = new StringWriter();
            base.RenderFieldForDisplay(new HtmlTextWriter(sw));
            string value = sw.ToString();
            if (EnableXHTMLCompliance)
            {
                value = _regexIMG.Replace(value, _regexReplaceIMG);
            }
            output.Write(value);
        }
        
        /// <summary>
        /// Matches an img tag whose style, alt, src and border attributes appear in that order:
        /// group 1 is style, 2 is alt, 3 is src and 4 is border. Tags that lack any of these, or
        /// order them differently, are left unchanged.
        /// </summary>
        Regex _regexIMG = new Regex("<img[^>]*style=\\\"?([^\\\"]*)\\\"?[^>]*alt=\\\"?((?<=\\\")[^\\\"]*|[^\\\"\\x20>]*)\\\"?[^>]*src=\\\"?([^\\\"]*)\\\"?[^>]*border=\\\"?([^\\\"\\x20>]*)\\\"?[^>]*>"
       , RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace);
        /// <summary>
        /// Rebuilds the tag with src before alt and a self-closing end. Any other attributes inside
        /// the matched tag are dropped.
        /// </summary>
        string _regexReplaceIMG = "<img style=\"$1\" src=\"$3\" alt=\"$2\" border=\"$4\" />";
    }
}
