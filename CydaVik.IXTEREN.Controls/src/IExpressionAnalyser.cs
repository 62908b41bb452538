/*
 * Declares one check that evaluates an expression string against the current HTTP request and
 * context, returning a bool.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using System.Web;

namespace CydaVik.IXTEREN.Controls
{
    interface IExpressionAnalyser
    {
         bool AnalyseExpression(string expression, HttpRequest request, HttpContext context);
    }
}
