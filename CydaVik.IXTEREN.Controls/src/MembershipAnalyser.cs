/*
 * Decides whether the current user matches a visibility expression built from group names.
 * Unauthenticated users match only the literal "anonym" (in any case), and authenticated users
 * never match it. Otherwise '+' separates alternatives, '*' joins names that must all hold, and a
 * leading '!' negates a name. Each name is checked against the user's SharePoint groups, then,
 * under one specific membership provider, against root-web groups that contain one of the user's
 * roles.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CydaVik.IXTEREN.Controls
{
    public class MembershipAnalyser : IExpressionAnalyser
    {
        public bool AnalyseExpression(string expression, HttpRequest request, HttpContext context)
        {
            if (!context.User.Identity.IsAuthenticated)
            {
                if (expression.ToLower() == "anonym")
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (expression.ToLower() == "anonym")
                {
                    return false;
                }
            }


            bool ret = false;
            // The user is read before elevating, so the groups checked belong to the requesting
            // user and not to the elevated account.
            SPUser user = SPContext.Current.Web.CurrentUser;
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                // The site and web are opened inside the delegate so that they carry the elevated
                // rights, which lets them read groups the user could not see.
                using (SPSite site = new SPSite(SPControl.GetContextSite(context).Url))
                {
                    using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ServerRelativeUrl))
                    {
                        if (user != null)
                        {
                            //splitting for "OR"
                            string[] orLogic = expression.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                            // Any alternative that holds makes the result true; for example
                            // "A*!B+C" holds for a member of A who is not in B, or for any member
                            // of C.
                            bool orResult = false;
                            foreach (var groupConditions in orLogic)
                            {

                                // Empty pieces are dropped, so "A**B" equals "A*B"; a rule with no
                                // names leaves orResult false.
                                string[] searchArguments = groupConditions.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);

                                // Starts true so that each name can only narrow the alternative; a
                                // single name that fails makes the whole alternative false.
                                bool andResult = true;
                                foreach (var item in searchArguments)
                                {
                                    string searchFor = item;
                                    bool negate = false;
                                    bool inGroup = true;

                                    if (item.StartsWith("!"))
                                    {
                                        searchFor = item.Substring(1);
                                        negate = true;
                                    }

                                    //Eintrag in den AD.Groups ists der User?
                                    try
                                    {
                                        // The indexer throws when the user has no group of that
                                        // name, so reaching the next line means the name is held
                                        // and inGroup stays true.
                                        SPGroup group = user.Groups[searchFor];
                                    }
                                    catch
                                    {
                                        //in keinem AD Eintrag, evtl Mitglied in einer Gruppe aus dem ldap?

                                        //wenn noch ein anderer Provider geplant ist, muss das eins zu eins repliziert 
                                        //werden, leider hat SPGroup die AD group nicht als Role besitz
                                        bool found = false;
                                        // Under any other provider this check is skipped, found
                                        // stays false and the name counts as not held.
                                        if (Membership.Provider.ToString() == "Selnonia.MembershipExtensions.ALSALIAMembershipProvider")
                                        {
                                            string[] roles = Roles.GetRolesForUser();

                                            try
                                            {
                                                // A root-web group that does not exist throws, and
                                                // the outer catch leaves found false.
                                                SPGroup group = site.RootWeb.Groups[searchFor];
                                                foreach (var role in roles)
                                                {
                                                    try
                                                    {
                                                        // The login is built as provider name, colon and
                                                        // role in lower case, so provider "Roles" with role
                                                        // "Editors" looks up "roles:editors"; the first hit
                                                        // ends the scan.
                                                        SPUser rootUser = group.Users[(Roles.Provider.Name + ":" + role).ToLower()];
                                                        found = true;
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        inGroup = found;
                                    }
                                    if (negate)
                                    {
                                        // Negation comes after both lookups, so "!A" holds only
                                        // when neither lookup finds A.
                                        inGroup = !inGroup;
                                    }
                                    andResult = andResult && inGroup;
                                }
                                orResult = orResult || andResult;
                            }
                            // When there is no current user this is never reached and the method
                            // returns false.
                            ret = orResult;
                        }
                    }
                    if (site.RootWeb != null)
                    {
                        site.RootWeb.Dispose();
                    }
                }
            });

            return ret;
        }
    }
}
