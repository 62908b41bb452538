/*
 * Carries a search outcome: the hits shown on one page, each a read-only path, title and
 * description, and the hit count over all pages.
 */
using System.Collections.Generic;

namespace CydaVik.IXTEREN.Controls
{
    /// <summary>
    /// One page of search results and the number of results across all pages.
    /// </summary>
    public class SearchResults
    {
        /// <summary>
        /// Created with the object and never replaced. Callers add hits through the getter, so a
        /// page without hits has an empty list, not null.
        /// </summary>
        private List<ResultItem> webResults = new List<ResultItem>();
        public List<ResultItem> WebResults
        {
            get { return webResults; }
        }

        /// <summary>
        /// Set separately from WebResults. For example, a 45-hit search showing 10 hits has
        /// WebResults.Count 10 and TotalResults 45.
        /// </summary>
        private int totalResults;
        public int TotalResults
        {
            get { return totalResults; }
            set { totalResults = value; }
        }
    }

    public class ResultItem
    {
        private string path;
        private string title;
        private string description;

        public ResultItem(string path, string title, string description)
        {
            this.path = path;
            this.title = title;
            this.description = description;
        }

        public string Path
        {
            get { return path; }
        }

        public string Title
        {
            get { return title; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
