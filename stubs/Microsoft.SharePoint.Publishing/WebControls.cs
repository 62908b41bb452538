// Stand-in for SharePoint's publishing controls (see Publishing.cs). Not SharePoint.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;

namespace Microsoft.SharePoint.Publishing.WebControls
{
    /// <summary>A text input whose text is the asset url.</summary>
    public class AssetUrlSelector : TextBox
    {
        public string AssetUrl
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    /// <summary>Displays the field's HTML.</summary>
    public class RichHtmlField : BaseFieldControl
    {
        protected override void RenderFieldForDisplay(HtmlTextWriter output) { output.Write(ListItemFieldValue); }
    }

    /// <summary>Lists the titles of the items of the list ListGuid in the web WebUrl.</summary>
    public class ContentByQueryWebPart : Control
    {
        public enum FilterChainingOperator { And, Or }

        public string ListGuid { get; set; }
        public string WebUrl { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ZoneID { get; set; }
        public bool AllowMinimize { get; set; }
        public bool AllowHide { get; set; }
        public bool AllowConnect { get; set; }
        public string DataSourceID { get; set; }
        public FilterChainingOperator Filter1ChainingOperator { get; set; }
        public FilterChainingOperator Filter2ChainingOperator { get; set; }
        public string SortBy { get; set; }
        public string SortByFieldType { get; set; }
        public bool UseCopyUtil { get; set; }
        public bool ShowUntargetedItems { get; set; }
        public string ViewContentTypeId { get; set; }
        public string GroupStyle { get; set; }
        public string ItemStyle { get; set; }
        public int PageSize { get; set; }
        public Guid ConnectionID { get; set; }
        public string ServerTemplate { get; set; }
        public bool UseSQLDataSourcePaging { get; set; }

        /// <summary>
        /// The query settings above, such as SortBy, PageSize and ItemStyle, are ignored. This stub
        /// lists every item's title, whereas the real web part filters, sorts, pages and styles its
        /// results.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            SPList list = SPContext.Current.Site.OpenWeb(WebUrl).Lists[new Guid(ListGuid)];
            writer.Write("<ul class=\"cqwp\">");
            foreach (SPListItem item in list.Items)
            {
                writer.Write("<li>" + HttpUtility.HtmlEncode(item["Title"]) + "</li>");
            }
            writer.Write("</ul>");
        }
    }
}
