/*
 * Writes one localized text taken from a SharePoint list. It opens the web at WebSiteUrl in the
 * current site collection and queries list ListTitle for items whose ColumnName equals a value
 * chosen from the query string. From the first item returned, it writes the column that matches
 * the current web's locale. Any failure, such as no matching item, writes nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Xml.Xsl;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using System.Security.Principal;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace CydaVik.IXTEREN.Controls
{
    public class LanguageText : WebControl
    {
        private string webSiteUrl;
        public string WebSiteUrl
        {
            set { webSiteUrl = value; }
        }

        private string listTitle;
        public string ListTitle
        {
            set { listTitle = value; }
        }

        private string columnName;
        public string ColumnName
        {
            set { columnName = value; }
        }

        private string columnValueTrue;
        public string ColumnValueTrue
        {
            set { columnValueTrue = value; }
        }

        private string columnValueFalse;
        public string ColumnValueFalse
        {
            set { columnValueFalse = value; }
        }

        private string paramName;
        public string ParamName
        {
            set { paramName = value; }
        }

        private string paramValue;
        public string ParamValue
        {
            set { paramValue = value; }
        }

        private string[] langColumnNames;
        public string LangColumnNames
        {
            // LangColumnNames and LangNames are both comma-separated lists paired by position.
            // Empty entries are dropped before pairing.
            set { langColumnNames = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        private string[] langNames;
        public string LangNames
        {
            set { langNames = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
        }


        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                SPSite site = SPControl.GetContextSite(this.Context);
                using (SPWeb web = site.OpenWeb(webSiteUrl))
                {
                    SPList list = web.Lists[listTitle];
                    string fieldValue;
                    // With ParamName set, the true value is used only when that query-string
                    // parameter equals ParamValue exactly; otherwise the false value is used.
                    // Without ParamName, the true value is always used.
                    if (!string.IsNullOrEmpty(paramName))
                    {
                        if (!string.IsNullOrEmpty(Page.Request.QueryString[paramName]) &&
                              Page.Request.QueryString[paramName] == paramValue)
                        {
                            fieldValue = columnValueTrue;
                        }
                        else
                        {
                            fieldValue = columnValueFalse;
                        }
                    }
                    else
                    {
                        fieldValue = columnValueTrue;
                    }

                    SPQuery query = new SPQuery();
                    // For ColumnName "Key" and value "Footer", this gives <Where><Eq><FieldRef
                    // Name='Key'/><Value Type='Text'>Footer</Value></Eq></Where>.
                    query.Query = "<Where><Eq><FieldRef Name='" + columnName + "'/><Value Type='Text'>" + fieldValue + "</Value></Eq></Where>";
                    SPListItemCollection items = list.GetItems(query);

                    int langIndex = 0;
                    // When no name matches the locale, langIndex ends at langNames.Length, so an
                    // extra last entry in LangColumnNames acts as a default. For example, with
                    // LangNames "en-US,nl-NL" and LangColumnNames "TextEN,TextNL,TextDefault",
                    // locale "fr-FR" selects TextDefault and locale "nl-NL" selects TextNL.
                    for (; langIndex < langNames.Length; langIndex++)
                    {
                        if (langNames[langIndex] == SPControl.GetContextWeb(this.Context).Locale.Name)
                        {
                            break;
                        }
                    }
                    // Without such an extra column, an unmatched locale writes nothing.
                    if (langColumnNames.Length > langIndex)
                    {
                        writer.Write(items[0][langColumnNames[langIndex]].ToString());
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
