/*
 * Evaluates a boolean expression over the current list item's fields, where a field name is true
 * when the field has a non-empty value. '+' separates OR terms, '*' separates AND factors inside a
 * term, and '!' negates one factor. So "A*B+!C" is true when A and B are both filled or when C is
 * empty.
 */
using System;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace CydaVik.IXTEREN.Controls
{
    public class FieldContentAnalyser : IExpressionAnalyser
    {
        #region IExpressionAnalyser Members

        public bool AnalyseExpression(string expression, HttpRequest request, HttpContext context)
        {
            SPListItem item = SPContext.Current.ListItem;

            string[] terms = expression.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
            bool result = false;

            foreach (string term in terms)
            {

                string[] andTerms = term.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                bool andResult = true;

                foreach (string andTerm in andTerms)
                {
                    string fieldName = andTerm;
                    bool negation = false;
                    if (andTerm.StartsWith("!"))
                    {
                        fieldName = andTerm.Substring(1);
                        negation = true;
                    }

                    // A field the item lacks counts as empty, so "!Missing" is true. A null value
                    // becomes "" through the concatenation.
                    bool termResult = false;
                    if (item.Fields.ContainsField(fieldName))
                    {
                        termResult = !String.IsNullOrEmpty(item[fieldName] + "");
                    }

                    // Negation inverts only this term: "A*!B" gives A and not B.
                    if (negation)
                    {
                        termResult = !termResult;
                    }
                    andResult &= termResult;
                }
                result |= andResult;

            }

            // An expression with no terms after splitting, such as "" or "+", returns false.
            return result;
        }

        #endregion
    }
}
