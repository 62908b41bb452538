// Stand-in for SharePoint's users, groups, context and security (see SPSite.cs). Not SharePoint.
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.SharePoint.WebControls;

namespace Microsoft.SharePoint
{
    public class SPUser
    {
        readonly SPWeb rootWeb;
        internal SPUser(SPWeb rootWeb, string loginName) { this.rootWeb = rootWeb; LoginName = loginName; }

        public string LoginName { get; }

        /// <summary>The site groups that hold this user.</summary>
        public SPGroupCollection Groups
        {
            get
            {
                SPGroupCollection groups = new SPGroupCollection();
                foreach (SPGroup group in rootWeb.Groups.All)
                {
                    if (group.Users.Find(LoginName) != null) groups.All.Add(group);
                }
                return groups;
            }
        }
    }

    public class SPUserCollection
    {
        readonly List<SPUser> users = new List<SPUser>();

        /// <summary>Throws when the login isn't there.</summary>
        public SPUser this[string loginName] => Find(loginName) ?? throw new SPException("User cannot be found.", null);

        internal SPUser Find(string loginName) { return users.Find(u => u.LoginName.Equals(loginName, StringComparison.OrdinalIgnoreCase)); }

        public void Add(SPUser user) { users.Add(user); }
    }

    public class SPGroup
    {
        internal SPGroup(string name) { Name = name; Users = new SPUserCollection(); }
        public string Name { get; }
        public SPUserCollection Users { get; }
    }

    public class SPGroupCollection
    {
        internal readonly List<SPGroup> All = new List<SPGroup>();

        /// <summary>Throws when the name isn't there.</summary>
        public SPGroup this[string name] => All.Find(g => g.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? throw new SPException("Group cannot be found.", null);

        public SPGroup Add(string name)
        {
            SPGroup group = new SPGroup(name);
            All.Add(group);
            return group;
        }
    }

    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();

        /// <summary>
        /// This stub runs the code with the caller's own rights, unlike SharePoint, which runs it
        /// under the application pool's account.
        /// </summary>
        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode) { secureCode(); }
    }

    public class SPException : Exception
    {
        public SPException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class SPFormContext
    {
        public SPControlMode FormMode { get; set; }
    }

    /// <summary>The request's site, web, page item and form mode, which the host sets up.</summary>
    public class SPContext
    {
        public SPContext(SPWeb web, SPListItem listItem, SPControlMode formMode)
        {
            Web = web;
            ListItem = listItem;
            FormContext = new SPFormContext { FormMode = formMode };
        }

        public static SPContext Current => GetContext(HttpContext.Current);

        public static SPContext GetContext(HttpContext context) { return context?.Items[typeof(SPContext)] as SPContext; }

        public static void SetContext(HttpContext context, SPContext value) { context.Items[typeof(SPContext)] = value; }

        public SPSite Site => Web.Site;
        public SPWeb Web { get; }
        public SPListItem ListItem { get; }
        public SPFormContext FormContext { get; }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static class SPHttpUtility
    {
        public static string HtmlEncode(string s) { return HttpUtility.HtmlEncode(s); }
    }

    public static class SPEncode
    {
        public static string HtmlDecode(string s) { return HttpUtility.HtmlDecode(s); }
    }
}
