/*
 * Writes the client-side ID of the control named by ControlId, found with FindControl from this
 * control. If it is not found or the lookup throws, nothing is written.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;

namespace CydaVik.IXTEREN.Controls
{
    public class ClientId : WebControl
    {
        private string controlId;
        public string ControlId
        {
            set { controlId = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                Control control = this.FindControl(controlId);
                if (control != null)
                {
                    writer.Write(control.ClientID);
                }
            }
            catch (Exception) { }
        }
    }
}
