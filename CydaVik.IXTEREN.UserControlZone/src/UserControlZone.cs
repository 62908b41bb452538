/*
 * Keeps the mapping from zone ids to .ascx URLs for the current list item and gives zone controls
 * the list of controls they can choose from. In edit mode the mapping lives in ViewState under
 * "UserControls", so it survives postbacks; the form reads and writes it through Value. In other
 * modes OnInit takes it from the item's field value. SetControl and RemoveControl change it only
 * in edit mode. AvailableUserControls opens the configured web once and reads the library's items;
 * OnUnload disposes that web. The control writes no markup of its own.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Collections.Generic;

namespace CydaVik.IXTEREN.UserControlZone
{
    public class UserControlZone : BaseFieldControl
    {
        private IDictionary<string, string> userControls;

        private SPListItemCollection availableUserControls;

        private SPWeb availableUserControlsWeb;

        private IDictionary<string, string> UserControls
        {
            get
            {
                // In edit mode the dictionary comes from ViewState and is created empty on first
                // use. In other modes it is the dictionary set in OnInit.
                IDictionary<string, string> uc = null;
                if (ControlMode == SPControlMode.Edit)
                {
                    if (ViewState["UserControls"] == null)
                    {
                        ViewState["UserControls"] = new Dictionary<string, string>();
                    }
                    uc = ViewState["UserControls"] as IDictionary<string, string>;
                }
                else
                {
                    uc = userControls;
                }
                return uc;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Outside edit mode, a stored value supplies the parsed mapping.
            if (ControlMode != SPControlMode.Edit && ListItemFieldValue != null)
            {
                // The field value is object of the controller field class.
                userControls = ((UserControlZoneValue)ListItemFieldValue).Controls;
                return;
            }

            if (ControlMode != SPControlMode.Edit)
            {
                // Outside edit mode with no stored value, an empty mapping is used so that lookups
                // still work.
                userControls = new Dictionary<string, string>();
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            // The web is disposed only if AvailableUserControls actually opened it.
            if (availableUserControlsWeb != null) availableUserControlsWeb.Dispose();
            base.OnUnload(e);
        }

        public override object Value
        {
            get
            {
                UserControlZoneValue val = new UserControlZoneValue();
                // When ViewState has no mapping, Controls is null and the value's text is empty.
                val.Controls = (IDictionary<string, string>)ViewState["UserControls"];
                return val;
            }
            set
            {
                // The assigned object must be a UserControlZoneValue, or the cast throws.
                ViewState["UserControls"] = ((UserControlZoneValue)value).Controls;
            }
        }

        public string GetControl(string controlId)
        {
            // An id with no entry gives an empty string, which zone controls treat as "nothing
            // selected".
            if (UserControls.Keys.Contains(controlId))
            {
                return UserControls[controlId];
            }
            return string.Empty;
        }

        public void SetControl(string controlId, string ascxUrl)
        {
            if (ControlMode == SPControlMode.Edit)
            {
                // Removing first lets Add replace an existing entry without a duplicate-key error.
                UserControls.Remove(controlId);
                UserControls.Add(controlId, ascxUrl);
            }
        }

        public void RemoveControl(string controlId)
        {
            if (ControlMode == SPControlMode.Edit)
            {
                UserControls.Remove(controlId);
            }
        }

        public SPListItemCollection AvailableUserControls
        {
            get
            {
                if (availableUserControls == null)
                {
                    String baseUrl = SPContext.Current.Web.Site.ServerRelativeUrl;
                    // Turning "/" into "" keeps the joined path from starting with "//". Under
                    // "/sites/a", a WebSiteUrl of "/controls" opens "/sites/a/controls".
                    if (baseUrl == "/")
                    {
                        baseUrl = string.Empty;
                    }

                    try
                    {
                        // WebSiteUrl is relative to the site collection, e.g. "" + "/controls" for
                        // the root.
                        // The web stays open while the items are read and is disposed in OnUnload.
                        availableUserControlsWeb = SPContext.Current.Site.OpenWeb(baseUrl + WebSiteUrl);
                        // The list title is read from the field on each first load. An unknown
                        // title throws ArgumentException, which is caught below.
                        SPList lib = availableUserControlsWeb.Lists[this.Field.GetCustomProperty("ListTitle") + ""];
                        availableUserControls = lib.Items;
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        // Both failure types are rethrown as SPException with the same message,
                        // and the original is kept as the inner exception.
                        throw new SPException("The properties of the Field 'IXTEREN UserControl Zone' must contain valid values", ex);
                    }
                    catch (System.ArgumentException ex)
                    {
                        throw new SPException("The properties of the Field 'IXTEREN UserControl Zone' must contain valid values", ex);
                    }
                }
                return availableUserControls;
            }
        }

        public string WebSiteUrl
        {
            get
            {
                return this.Field.GetCustomProperty("WebSiteUrl") + "";
            }
        }
        
        protected override void RenderFieldForDisplay(HtmlTextWriter output)
        {
            // Default Render Method not Implemented.
        }

        /// <summary>
        /// Nothing is written; zone controls use this control only for its data.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            // Do nothing
        }
    }
}
