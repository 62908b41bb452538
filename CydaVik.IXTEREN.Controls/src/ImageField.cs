/*
 * A SharePoint multi-line text field type that carries two extra settings, Template and
 * LongDescReader, as custom properties. Both constructors call Init to load them into fields, and
 * Update writes them back before the base update. Editing and display go through an ImageControl
 * bound to this field by its internal name, and stored strings are wrapped in ImageValue objects.
 */
using System.Resources;
using System.Linq.Expressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Web;

namespace CydaVik.IXTEREN.Controls
{
    public class ImageField : SPFieldMultiLineText
    {
        private string template;
        private string longDescReader;

        public ImageField(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { Init(); }

        public ImageField(SPFieldCollection fields, string typeName, string displayName) : base(fields, typeName, displayName) { Init(); }

        public override BaseFieldControl FieldRenderingControl
        {
            get
            {
                BaseFieldControl control = new ImageControl();
                control.FieldName = InternalName;
                return control;
            }
        }

        public override object GetFieldValue(string value)
        {
            return new ImageValue(value);
        }

        private void Init()
        {
            // Appending an empty string turns a missing (null) property into an empty string, so
            // the properties are never null after construction.
            this.Template = GetCustomProperty("Template") + "";
            this.LongDescReader = GetCustomProperty("LongDescReader") + "";
        }

        public string Template
        {
            get { return template; }
            set { template = value; }
        }

        public string LongDescReader
        {
            get { return longDescReader; }
            set { longDescReader = value; }
        }

        public override void Update()
        {
            // The properties are set before base.Update so they are stored along with the rest of
            // the field definition.
            SetCustomProperty("Template", Template);
            SetCustomProperty("LongDescReader", LongDescReader);

            base.Update();
        }
    }
}
