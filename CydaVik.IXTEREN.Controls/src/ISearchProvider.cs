using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using System.Web;

namespace CydaVik.IXTEREN.Controls
{
    public interface ISearchProvider
    {
        /// <summary>
        /// Returns one page of results for the query. resultsPageIndex is zero-based, and the
        /// markers replace hit tags only when highlight is true.
        /// </summary>
        SearchResults ExecuteQuery(string queryText, int resultsPerPage, int resultsPageIndex, bool highlight, string highlightBefore, string highlightAfter, string scope);
    }
}
