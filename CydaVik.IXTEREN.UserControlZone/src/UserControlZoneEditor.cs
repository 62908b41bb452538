/*
 * Edits the field's WebSiteUrl and ListTitle settings through two text boxes on the field settings
 * page. InitializeWithField fills the boxes from the field, and OnSaveChange copies them back;
 * UserControlZoneField.Update then stores them as custom properties.
 */
using System.Web.UI.WebControls;
using System.Web.UI;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint;

namespace CydaVik.IXTEREN.UserControlZone
{
    public class UserControlZoneEditor : UserControl, IFieldEditor
    {
        protected System.Web.UI.WebControls.TextBox WebSiteUrl;
        protected System.Web.UI.WebControls.TextBox ListTitle;

        public void InitializeWithField(SPField field)
        {
            // The boxes are filled only on first load, so that typed values are not overwritten on
            // postback.
            if (!IsPostBack)
            {
                UserControlZoneField myField = field as UserControlZoneField;
                if (myField != null)
                {
                    WebSiteUrl.Text = myField.WebSiteUrl;
                    ListTitle.Text = myField.ListTitle;
                }
            }
        }
        
        public void OnSaveChange(SPField field, bool isNew)
        {
            // Fields of any other type are ignored.
            UserControlZoneField myField = field as UserControlZoneField;
            if (myField != null)
            {
                myField.ListTitle = ListTitle.Text;
                myField.WebSiteUrl = WebSiteUrl.Text;
            }
        }

        public bool DisplayAsNewSection
        {
            get { return true; }
        }
    }
}
