/*
 * Holds a Trimming for its child controls and scopes their IDs as a naming container; the empty
 * tag overrides make it render its children without any wrapping element.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace CydaVik.IXTEREN.Controls
{
    public class TrimmingContrainer : WebControl, INamingContainer
    {
        private Trimming trimming;

        public TrimmingContrainer(Trimming trimming)
        {
            this.trimming = trimming;
        }

        public Trimming Trimming
        {
            get { return this.trimming; }
        }

        public override void RenderBeginTag(HtmlTextWriter writer) { }

        public override void RenderEndTag(HtmlTextWriter writer) { }
    }
}
