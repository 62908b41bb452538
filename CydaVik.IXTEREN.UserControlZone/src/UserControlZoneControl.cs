/*
 * Marks one zone on a page, identified by its ID, and shows the .ascx control chosen for that
 * zone. It finds the page's UserControlZone at a fixed place in the control tree and uses it to
 * read and change the mapping. In edit form mode, CreateChildControls adds an auto-posting
 * drop-down. OnLoad fills the drop-down with the library's items plus a "clear" entry, and a
 * change stores or removes the zone's URL. In OnPreRender, in every mode, the selected control is
 * loaded and added as a child, so in edit mode it appears after the drop-down.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint;
using System.Web.UI.WebControls.WebParts;

namespace CydaVik.IXTEREN.UserControlZone
{
    public class UserControlZoneControl : WebControl
    {
        private string zoneControl;

        private UserControlZone ascxUrlContainer;

        private string selectedAscxUrl;

        protected DropDownList UserControlSelection;

        public string ZoneControl
        {
            get
            {
                return zoneControl;
            }
            set
            {
                zoneControl = value;
            }
        }

        public UserControlZone AscxUrlContainer
        {
            get
            {
                if (ascxUrlContainer == null)
                {
                    // The container has to be the second child of the second child of the page's
                    // first control; any other control type there makes the cast throw.
                    ascxUrlContainer = (UserControlZone)Page.Controls[0].Controls[1].Controls[1];
                }
                return ascxUrlContainer;
            }
        }

        private string SelectedAscxUrl
        {
            get
            {
                // The URL is looked up once per request; the change handler overwrites it so that
                // OnPreRender loads the new choice.
                if (selectedAscxUrl == null)
                {
                    selectedAscxUrl = AscxUrlContainer.GetControl(this.ID);
                }
                return selectedAscxUrl;
            }
        }

        private void UserControls_SelectedIndexChanged(Object sender,
            EventArgs e)
        {
            // The "clear" entry has an empty value, so choosing it removes this zone's entry.
            if (UserControlSelection.SelectedValue == string.Empty)
            {
                AscxUrlContainer.RemoveControl(this.ID);
            }
            else
            {
                AscxUrlContainer.SetControl(this.ID, UserControlSelection.SelectedValue);
            }
            UserControlSelection.Items.FindByValue(UserControlSelection.SelectedValue).Selected = true;
            selectedAscxUrl = UserControlSelection.SelectedValue;
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            // The drop-down exists only in edit mode, and OnLoad uses it only in that mode too.
            if (SPContext.Current.FormContext.FormMode == SPControlMode.Edit)
            {
                UserControlSelection = new DropDownList();
                UserControlSelection.SelectedIndexChanged += new EventHandler(UserControls_SelectedIndexChanged);
                // AutoPostBack sends the change back to the server right away, so the selection is
                // stored without a separate save click.
                UserControlSelection.AutoPostBack = true;
                Controls.Add(UserControlSelection);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (SPContext.Current.FormContext.FormMode == SPControlMode.Edit)
            {
                EnsureChildControls();
                // The items are rebuilt on every load, postbacks included, from the current
                // library contents.
                UserControlSelection.Items.Clear();
                ListItem listItem;
                bool isSelected = false;
                foreach (SPListItem item in AscxUrlContainer.AvailableUserControls)
                {
                    string webSiteUrl = AscxUrlContainer.WebSiteUrl;
                    if (!webSiteUrl.EndsWith("/"))
                    {
                        webSiteUrl = webSiteUrl + "/";
                    }
                    // The value is the web path plus the file's web-relative URL. For example,
                    // "/controls" and "Lib/a.ascx" give "/controls/Lib/a.ascx", which is relative
                    // to the site collection and is what the mapping stores.
                    string selectedItem = webSiteUrl + item.File.Url;
                    listItem = new ListItem(item["Title"] + string.Empty, selectedItem);
					listItem.Selected = false;
                    // isSelected lets only the first item with the stored URL be marked as
                    // selected.
                    if (!isSelected && SelectedAscxUrl == selectedItem)
                    {
                        listItem.Selected = true;
                        isSelected = true;
                    }
                    
                    UserControlSelection.Items.Add(listItem);
                }
                listItem = new ListItem("clear", string.Empty);
                // "clear" is selected when no item matched the stored URL.
                listItem.Selected = !isSelected;
                UserControlSelection.Items.Add(listItem);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // This local copy takes the site collection path only for loading; the stored mapping
            // keeps the relative form.
            string selectedAscxUrl = SelectedAscxUrl;
            if (!string.IsNullOrEmpty(selectedAscxUrl))
            {
                String baseUrl = SPContext.Current.Web.Site.ServerRelativeUrl;
                if (baseUrl == "/")
                {
                    baseUrl = string.Empty;
                }

                // For example, "/sites/a" + "/controls/Lib/a.ascx" gives
                // "/sites/a/controls/Lib/a.ascx".
                selectedAscxUrl = baseUrl + selectedAscxUrl;
                LoadAndAdd(selectedAscxUrl);
            }
        }

        private void LoadAndAdd(string ucUrl)
        {
            if (!string.IsNullOrEmpty(ucUrl))
            {
                try
                {
                    // If the file is missing or fails to load, the zone stays empty. Only
                    // FileNotFoundException and HttpException are caught; other exceptions still
                    // propagate.
                    Control uc = Page.LoadControl(ucUrl);
                    this.Controls.Add(uc);
                }
                catch (System.IO.FileNotFoundException)
                {
                    // Do nothing -> ignore error
                }
                catch (System.Web.HttpException)
                {
                    // Do nothing -> ignore error
                }
            }
        }
       
        protected override void Render(HtmlTextWriter output)
        {
            base.Render(output);
        }
    }
}
