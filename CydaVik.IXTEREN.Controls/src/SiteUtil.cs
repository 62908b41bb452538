/*
 * Reads a string field of the list item at itemUrl in the current site collection. Any exception,
 * including a non-string value, gives false and an empty value. A null field value gives true and
 * null.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace CydaVik.IXTEREN.Controls
{
    public class SiteUtil
    {
        public static bool TryGetValue(
            string itemUrl,
            string fieldName,
            out string value)
        {
            try
            {
                using (SPWeb web = SPContext.Current.Site.OpenWeb(itemUrl, false))
                {
                    SPListItem item = web.GetListItem(itemUrl);

                    value = (string)item[fieldName];
                    return true;
                }
            }
            catch
            {
                value = string.Empty;
                return false;
            }
        }
    }
}
