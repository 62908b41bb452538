// Stand-in for SharePoint's field controls and the host's part of them (see SPSite.cs). Not SharePoint.
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    public enum SPControlMode { Invalid, Display, Edit, New }

    public class SPControl : Control
    {
        public static SPSite GetContextSite(HttpContext context) { return SPContext.GetContext(context).Site; }
        public static SPWeb GetContextWeb(HttpContext context) { return SPContext.GetContext(context).Web; }
    }

    public interface IFieldEditor
    {
        bool DisplayAsNewSection { get; }
        void InitializeWithField(SPField field);
        void OnSaveChange(SPField field, bool isNewField);
    }

    /// <summary>A named template in an .ascx file of ~/_controltemplates.</summary>
    [ParseChildren(true)]
    public class RenderingTemplate : Control
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TemplateContainer))]
        public ITemplate Template { get; set; }

        internal static RenderingTemplate Find(Page page, string name)
        {
            foreach (string file in Directory.GetFiles(HostingEnvironment.MapPath("~/_controltemplates"), "*.ascx"))
            {
                Control controls = page.LoadControl("~/_controltemplates/" + Path.GetFileName(file));
                if (controls.FindControl(name) is RenderingTemplate template) return template;
            }
            throw new ArgumentException("There is no rendering template " + name);
        }
    }

    public class TemplateContainer : Control, INamingContainer { }

    /// <summary>
    /// Binds to the field named FieldName of the page's item. Outside Display mode it shows the
    /// rendering template named DefaultTemplateName, and on the first load in Edit mode it gets
    /// the item's value.
    /// </summary>
    public class BaseFieldControl : Control, INamingContainer
    {
        SPField field;

        public string FieldName { get; set; }

        public SPField Field
        {
            get
            {
                SPListItem item = SPContext.Current.ListItem;
                if (field == null && item != null && item.Fields.ContainsField(FieldName)) field = item.Fields.GetFieldByInternalName(FieldName);
                return field;
            }
        }

        public object ListItemFieldValue => Field == null ? null : SPContext.Current.ListItem[FieldName];

        public SPControlMode ControlMode => SPContext.Current.FormContext.FormMode;

        /// <summary>The item's value, kept as it is unless a field control edits it.</summary>
        public virtual object Value
        {
            get { return ListItemFieldValue; }
            set { }
        }

        protected virtual string DefaultTemplateName => null;

        protected TemplateContainer TemplateContainer { get; private set; }

        protected override void CreateChildControls()
        {
            if (ControlMode == SPControlMode.Display || DefaultTemplateName == null) return;
            TemplateContainer = new TemplateContainer();
            RenderingTemplate.Find(Page, DefaultTemplateName).Template.InstantiateIn(TemplateContainer);
            Controls.Add(TemplateContainer);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack && ControlMode == SPControlMode.Edit && ListItemFieldValue != null) Value = ListItemFieldValue;
        }

        protected virtual void RenderFieldForDisplay(HtmlTextWriter output) { }

        protected override void Render(HtmlTextWriter output)
        {
            if (ControlMode == SPControlMode.Display) RenderFieldForDisplay(output);
            else TemplateContainer?.RenderControl(output);
        }
    }

    /// <summary>Puts the field's own FieldRenderingControl on the page.</summary>
    public class FormField : BaseFieldControl
    {
        protected override void CreateChildControls()
        {
            if (Field != null) Controls.Add(Field.FieldRenderingControl);
        }

        protected override void Render(HtmlTextWriter output) { RenderChildren(output); }
    }

    /// <summary>Writes each field control's Value into the page's item, then shows the page.</summary>
    public class SaveButton : Button
    {
        public SaveButton() { Text = "Save"; }

        protected override void OnClick(EventArgs e)
        {
            SPListItem item = SPContext.Current.ListItem;
            Save(Page, item);
            item.Update();
            Page.Response.Redirect(Page.Request.Path);
        }

        static void Save(Control parent, SPListItem item)
        {
            foreach (Control control in parent.Controls)
            {
                BaseFieldControl field = control as BaseFieldControl;
                if (field != null && !(field is FormField) && field.Field != null) item[field.FieldName] = field.Value;
                Save(control, item);
            }
        }
    }
}
