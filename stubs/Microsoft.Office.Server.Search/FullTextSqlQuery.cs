// Stand-in for SharePoint's search (Microsoft.Office.Server.Search): it searches the items of the
// in-memory site of the Microsoft.SharePoint stand-in. Not SharePoint's search.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.Search.Query
{
    public enum ResultType { RelevantResults }

    public enum KeywordInclusion { AllKeywords, AnyKeyword }

    public class FullTextSqlQuery
    {
        readonly SPSite site;
        public FullTextSqlQuery(SPSite site) { this.site = site; }

        public ResultType ResultTypes { get; set; }
        public CultureInfo Culture { get; set; }
        public Uri SiteContext { get; set; }
        public int HighlightedSentenceCount { get; set; }
        /// <summary>
        /// TrimDuplicates and EnableStemming are stored but never read in this stub. SharePoint's
        /// search uses them to drop duplicate results and to match word forms.
        /// </summary>
        public bool TrimDuplicates { get; set; }
        public KeywordInclusion KeywordInclusion { get; set; }
        public bool EnableStemming { get; set; }
        public string QueryText { get; set; }
        public int StartRow { get; set; }
        public int RowLimit { get; set; }

        /// <summary>
        /// Matches the terms of the CONTAINS or FREETEXT in QueryText against the text of every
        /// item of the site; a trailing * in a term matches a prefix. Hits are tagged c0.
        /// </summary>
        public ResultTableCollection Execute()
        {
            // Only the quoted terms of a CONTAINS or FREETEXT clause are read. The SELECT list,
            // other WHERE conditions and ORDER BY are ignored, unlike SharePoint, which runs the
            // whole query.
            string terms = Regex.Match(QueryText, @"(?:CONTAINS|FREETEXT)\s*\((?:DefaultProperties,\s*)?'(.*)'\)", RegexOptions.IgnoreCase).Groups[1].Value;
            List<string> patterns = terms.Replace("\"", "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => @"\b" + Regex.Escape(t.TrimEnd('*')) + (t.EndsWith("*") ? @"\w*" : @"\b")).ToList();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (SPWeb web in site.AllWebs)
                foreach (SPList list in web.Lists)
                    foreach (SPListItem item in list.Items)
                    {
                        string text = string.Join(" ", item.Values.Values);
                        int hits = patterns.Count(p => Regex.IsMatch(text, p, RegexOptions.IgnoreCase));
                        if (hits == 0 || (KeywordInclusion == KeywordInclusion.AllKeywords && hits < patterns.Count)) continue;
                        rows.Add(new Dictionary<string, object>
                        {
                            { "Path", site.Url + (item.File == null ? web.ServerRelativeUrl : item.File.ServerRelativeUrl) },
                            { "Title", item["Title"] },
                            { "HitHighlightedSummary", Regex.Replace(HttpUtility.HtmlEncode(text), string.Join("|", patterns), "<c0>$0</c0>", RegexOptions.IgnoreCase) },
                        });
                    }
            return new ResultTableCollection(new ResultTable(rows.Skip(StartRow).Take(RowLimit).ToList(), rows.Count));
        }
    }

    public class ResultTableCollection
    {
        readonly ResultTable table;
        internal ResultTableCollection(ResultTable table) { this.table = table; }
        public ResultTable this[ResultType requestedType] => table;
    }

    public class ResultTable
    {
        readonly List<Dictionary<string, object>> rows;
        int row = -1;

        internal ResultTable(List<Dictionary<string, object>> rows, int totalRows) { this.rows = rows; TotalRows = totalRows; }

        public int TotalRows { get; }
        public bool Read() { return ++row < rows.Count; }
        public object this[string name] => rows[row].TryGetValue(name, out object value) ? value : null;
    }
}
