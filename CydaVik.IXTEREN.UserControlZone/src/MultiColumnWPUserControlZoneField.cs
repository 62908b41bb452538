/*
 * Defines a multi-line text field that names a web and a document library of .ascx controls,
 * together with a value type that maps zone ids to control URLs. The two settings live in the
 * field's custom properties: Init loads them when the field is constructed, and Update writes them
 * back before saving. GetFieldValue turns the stored text into a UserControlZoneValue. The text
 * format is "id#;url##;" repeated for each pair; the constructor parses it and ToString writes the
 * same format back.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;


namespace CydaVik.IXTEREN.UserControlZone
{
    public class UserControlZoneField : SPFieldMultiLineText
    {
        private string webSiteUrl;
        
        private string listTitle;

        public UserControlZoneField(SPFieldCollection fields, string fieldName)
            : base(fields, fieldName)
        {
            Init();
        }

        public UserControlZoneField(SPFieldCollection fields, string typeName, string displayName)
            : base(fields, typeName, displayName)
        {
            Init();
        }

        public override BaseFieldControl FieldRenderingControl
        {
            get
            {
                BaseFieldControl control = new UserControlZone();
                control.FieldName = this.InternalName;
                return control;
            }
        }

        public override object GetFieldValue(string value)
        {
            return new UserControlZoneValue(value);
        }
        
        private void Init()
        {
            // Appending an empty string turns a missing (null) property into "".
            WebSiteUrl = this.GetCustomProperty("WebSiteUrl") + "";
            ListTitle = this.GetCustomProperty("ListTitle") + "";
        }

        public string WebSiteUrl
        {
            get
            {
                return webSiteUrl;
            }
            set
            {
                webSiteUrl = value;
            }
        }

        public string ListTitle
        {
            get
            {
                return listTitle;
            }
            set
            {
                listTitle = value;
            }
        }

        public override void Update()
        {
            // The properties have to be set before base.Update, or the save would not include
            // them.
            this.SetCustomProperty("WebSiteUrl", WebSiteUrl); 
            this.SetCustomProperty("ListTitle", ListTitle); 
            base.Update();
        }
    }

    public class UserControlZoneValue
    {
        private IDictionary<string, string> controls;

        /// <summary>
        /// Controls stays null here, and ToString then returns an empty string.
        /// </summary>
        public UserControlZoneValue()
        {
        }

        //
        // Constructs object from value of user controls control.
        //
        public UserControlZoneValue(string value)
        {
            controls = new Dictionary<string, string>();
            if (!String.IsNullOrEmpty(value))
            {
                // The text is split on "##;" first, then each part on "#;". For example,
                // "left#;/c/a.ascx##;right#;/c/b.ascx##;" gives left → /c/a.ascx and right →
                // /c/b.ascx.
                string[] controlElements = value.Split(new string[] { "##;" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string controlElement in controlElements)
                {                   
                    string[] controlData = controlElement.Split(new string[] { "#;" }, StringSplitOptions.RemoveEmptyEntries);
                    // Parts without exactly one id and one URL are skipped; an id that repeats
                    // makes Add throw.
                    if (controlData.Length == 2)
                    {
                        string controlId = controlData[0];
                        string ascxUrl = controlData[1];
                        controls.Add(controlId, ascxUrl);
                    }
                }
            }

        }       

        //
        // Returns the value of the users control control. 
        //
        public override string ToString()
        {
            if (controls == null)
            {
                return string.Empty;
            }

            string val = string.Empty;
            foreach (string controlId in controls.Keys)
            {
                // Every pair ends with "##;", so the result parses back into the same pairs
                // through the string constructor.
                val = val + controlId + "#;" + controls[controlId] + "##;";
            }
            return val;
        }

        /// <summary>
        /// The getter and setter share the dictionary itself, so changes made through it change
        /// this value.
        /// </summary>
        public IDictionary<string, string> Controls
        {
            get
            {
                return this.controls;
            }
            set
            {
                this.controls = value;
            }
        }
    }
}
