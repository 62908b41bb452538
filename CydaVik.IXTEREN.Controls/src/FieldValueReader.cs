/*
 * Exposes one delimited part of a field on the current list item as ValuePart, and writes that
 * part to the page only when Debug is set. Delimiter, PartIndex and FieldName must be set before
 * ValuePart is first read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Xml.Xsl;
using System.Diagnostics;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using System.Security.Principal;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace CydaVik.IXTEREN.Controls
{
    public class FieldValueReader : WebControl
    {
        private string delimiter;
        public string Delimiter
        {
            set { delimiter = value; }
        }

        private int partIndex;
        public int PartIndex
        {
            set { partIndex = value; }
        }

        private string fieldName;
        public string FieldName
        {
            set { fieldName = value; }
        }

        private bool debug;
        public bool Debug
        {
            set { debug = value; }
        }

        private string valuePart;
        public string ValuePart
        {
            get
            {
                try
                {
                    // A found part is cached. An empty result is looked up again on the next read.
                    if (string.IsNullOrEmpty(valuePart))
                    {
                        string rawValue = SPContext.Current.ListItem[fieldName] as string;
                        if (rawValue != null)
                        {
                            // Empty parts are dropped before indexing, so "a;;b" with delimiter
                            // ";" and index 1 yields "b".
                            string[] parts = rawValue.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
                            valuePart = parts[partIndex];
                        }
                    }
                }
                catch { }

                return valuePart;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (debug)
            {
                writer.Write(ValuePart);
            }
        }
    }
}
