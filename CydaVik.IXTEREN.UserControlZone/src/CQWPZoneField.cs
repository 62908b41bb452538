/*
 * Adds a multi-line text field type whose form control shows a Content Query Web Part built in
 * code instead of an edit box. CQWPZoneField hands each form a new CQWPZoneControl bound to the
 * field's internal name. The control creates the web part with fixed settings when its children
 * are built and writes it out only in display mode. Its Value always reads as an empty string and
 * ignores anything assigned to it, so the form never gets content from this control.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.WebControls;

namespace CydaVik.IXTEREN.UserControlZone
{
    public class CQWPZoneField : SPFieldMultiLineText
    {
        public CQWPZoneField(SPFieldCollection fields, string fieldName)
            : base(fields, fieldName)
        {
        }

        public CQWPZoneField(SPFieldCollection fields, string typeName, string displayName)
            : base(fields, typeName, displayName)
        {
        }

        public override BaseFieldControl FieldRenderingControl
        {
            get
            {
                // A new control is created on every access and tied to this field through its
                // internal name.
                BaseFieldControl control = new CQWPZoneControl();
                control.FieldName = this.InternalName;
                return control;
            }
        }     
    }

    public class CQWPZoneControl : BaseFieldControl
    {
        public override object Value
        {
            get
            {
                // Building the child controls first means the web part exists whenever the form
                // reads or writes the value.
                EnsureChildControls();
                return "";
            }
            set
            {
                EnsureChildControls();                
            }
        }
        
        protected override void CreateChildControls()
        {
            // All query settings are fixed here: source list, sort field, web URL, styles and
            // paging, and none come from the field or the list item.
            ContentByQueryWebPart cqwp = new ContentByQueryWebPart();
		    cqwp.ListGuid = "f396e8db-492e-424a-915f-91b5e2f7c6f0";
		    cqwp.DataSourceID = "";
		    cqwp.Filter2ChainingOperator = ContentByQueryWebPart.FilterChainingOperator.And;
            cqwp.AllowMinimize = true;
		    cqwp.ZoneID = "ImportedPartZone";
		    cqwp.SortBy = "{8c06beca-0777-48f7-91c7-6da68bc07b69}";
		    cqwp.WebUrl = "/";
		    cqwp.UseCopyUtil = true;
		    cqwp.Description = "Wird zum Anzeigen einer dynamischen Ansicht des Websiteinhalts auf einer Webseite verwendet";
		    cqwp.AllowHide = true;
		    cqwp.AllowConnect = true;
		    cqwp.Title = "Webpart fuer Inhaltsabfragen";
		    cqwp.ShowUntargetedItems = false;
		    cqwp.ViewContentTypeId = "";
		    cqwp.Filter1ChainingOperator = ContentByQueryWebPart.FilterChainingOperator.And;
		    cqwp.GroupStyle = "DefaultHeader";
		    cqwp.PageSize = -1;
		    cqwp.ConnectionID = System.Guid.Empty;
		    cqwp.SortByFieldType = "DateTime";
		    cqwp.ServerTemplate = "100";
		    cqwp.UseSQLDataSourcePaging = true;
		    cqwp.ItemStyle = "Default";
            // The web part is added as a child so that RenderChildren can write it out.
            this.Controls.Add(cqwp);
        }

        protected override void RenderFieldForDisplay(System.Web.UI.HtmlTextWriter output)
        {
            // Default Render Method not Implemented.
        }

        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            // The web part is written only in display mode; in every other mode only the base
            // control's output appears.
            if (this.ControlMode == SPControlMode.Display)
            {
                this.RenderChildren(output);
            }
            base.Render(output);
        }
    }
}
