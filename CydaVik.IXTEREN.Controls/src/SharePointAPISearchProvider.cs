/*
 * Runs a SharePoint full-text SQL query for one page of results and turns each row into a
 * ResultItem inside a SearchResults object. The query text is shortened and stripped of
 * apostrophes. An asterisk selects a CONTAINS template with stemming off; otherwise a FREETEXT
 * template with stemming on is used. The scope and text are then formatted into that template. Hit
 * tags in the summaries can be swapped for markers the caller supplies.
 */
using System;
using System.Resources;
using System.IO;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.Office.Server.Search.Query;
using System.Web.UI.WebControls.WebParts;

namespace CydaVik.IXTEREN.Controls
{
    public class SharePointAPISearchProvider : ISearchProvider
    {
        #region ISearchProvider Members
        /// <summary>
        /// Queries longer than this many characters are cut down to it; because the field is
        /// protected, a subclass can change the limit.
        /// </summary>
        protected int _maxQueryLength = 50;

        public SearchResults ExecuteQuery(string queryText, int resultsPerPage, int resultsPageIndex, bool highlight, string highlightBefore, string highlightAfter, string scope)
        {

            SearchResults results = new SearchResults();
            try
            {
                // For example, a 60-character query keeps only its first 50 characters; a null
                // queryText throws here and ends in the catch below.
                if (queryText.Length > _maxQueryLength)
                {
                    queryText = queryText.Substring(0, _maxQueryLength);
                }
                // The site is opened from the current context's URL and disposed at the end of the
                // using block, after all rows have been read.
                using (SPSite site = new SPSite(SPContext.Current.Site.Url))
                {
                    var fullTextQuery = new FullTextSqlQuery(site);
                    fullTextQuery.ResultTypes = ResultType.RelevantResults;
                    fullTextQuery.Culture = System.Globalization.CultureInfo.CurrentCulture;
                    fullTextQuery.SiteContext = new Uri(SPContext.Current.Site.Url);
                    fullTextQuery.HighlightedSentenceCount = 3;
                    fullTextQuery.TrimDuplicates = true;
                    string queryTemplate = "";

                    // Apostrophes are removed so the text cannot close the single-quoted literal
                    // it is formatted into.
                    queryText = queryText.Replace("'", "");

                    // Any asterisk selects this branch; for example shar* becomes CONTAINS
                    // ('"shar*"'), a quoted prefix term.
                    if (queryText.Contains("*"))
                    {
                        //Wildcard - match any keyword and switch stemming off.
                        fullTextQuery.KeywordInclusion = KeywordInclusion.AnyKeyword;
                        fullTextQuery.EnableStemming = false;
                        queryTemplate = "SELECT Path, Rank, Title, HitHighlightedSummary FROM SCOPE() WHERE \"scope\"='{0}' AND CONTAINS ('\"{1}\"') ORDER By Rank DESC";
                    }
                    else
                    {
                        if (queryText.Contains("'"))
                        {
                            //Extra quotes, remove
                            queryText = queryText.Replace("'", "");
                            //Wrap query in quotes as we should have an exact match.
                            if (queryText.Length > 0)
                            {
                                queryText = "\"" + queryText + "\"";
                            }
                        }
                        // Text containing double quotes, such as a typed phrase, requires every
                        // keyword to match; otherwise any single keyword is enough.
                        if (queryText.Contains("\""))
                        {
                            //Match exactly as we have quotes
                            fullTextQuery.KeywordInclusion = KeywordInclusion.AllKeywords;
                        }
                        else
                        {
                            //Use ANY keyword for improved search results
                            fullTextQuery.KeywordInclusion = KeywordInclusion.AnyKeyword;
                        }
                        fullTextQuery.EnableStemming = true;
                        queryTemplate = "SELECT Path, Rank, Title, HitHighlightedSummary FROM SCOPE() WHERE \"scope\"='{0}' AND FREETEXT(DefaultProperties, '{1}') ORDER By Rank DESC";
                    }



                    // An empty query runs nothing, so WebResults stays empty and TotalResults
                    // keeps whatever value SearchResults gave it.
                    if (queryText != string.Empty)
                    {
                        // A null scope becomes empty, and apostrophes are dropped for the same
                        // reason as in the query text.
                        string safeScope = (scope ?? string.Empty).Replace("'", string.Empty);
                        fullTextQuery.QueryText = string.Format(queryTemplate, safeScope, queryText);
                        // StartRow is zero-based; page index 2 at 10 results per page starts at
                        // row 20 and reads at most 10 rows.
                        fullTextQuery.StartRow = resultsPageIndex * resultsPerPage;
                        fullTextQuery.RowLimit = resultsPerPage;
                        ResultTableCollection resultsTableCollection = fullTextQuery.Execute();
                        ResultTable searchResultTable = resultsTableCollection[ResultType.RelevantResults];
                        while (searchResultTable.Read())
                        {
                            string path = "";
                            string title = "";
                            string description = "";

                            // Missing columns become empty strings, so ResultItem never receives
                            // null from here.
                            if (searchResultTable["Path"] != null) { path = searchResultTable["Path"].ToString(); }
                            if (searchResultTable["Title"] != null) { title = searchResultTable["Title"].ToString(); }
                            if (searchResultTable["HitHighlightedSummary"] != null) { description = searchResultTable["HitHighlightedSummary"].ToString(); }

                            if (highlight)
                            {
                                // Summaries mark hits with numbered tags such as <c0>; with
                                // markers <b> and </b>, <c0>term</c0> becomes <b>term</b>.
                                description = System.Text.RegularExpressions.Regex.Replace(description, "<c\\d+>", highlightBefore);
                                description = System.Text.RegularExpressions.Regex.Replace(description, "</c\\d+>", highlightAfter);
                            }

                            results.WebResults.Add(new ResultItem(path, title, description));
                        }
                        // TotalRows counts every match, not only the rows read for this page, so
                        // callers can work out how many pages there are.
                        results.TotalResults = searchResultTable.TotalRows;
                    }
                }

            }
            catch (Exception)
            {
                // Any exception sets the total to zero; rows already added before the exception
                // stay in WebResults.
                results.TotalResults = 0;
            }
            return results;
        }

        #endregion
    }
}
