// The example host: it builds the stand-in site's content and sets up each request as SharePoint
// would. It does the host's part only; the stand-in itself is in stubs/.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using CydaVik.IXTEREN.Controls;
using CydaVik.IXTEREN.UserControlZone;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.WebControls;

public static class ExampleSite
{
    /// <summary>
    /// Built by the first request and shared by all later ones. Everything Build adds lives only in
    /// memory for the life of the application domain.
    /// </summary>
    static SPSite site;

    /// <summary>
    /// Signs in the site user named by "login" in the query, form or cookies (anonymous
    /// otherwise), and sets the SharePoint context: the web and item of the page, and the form
    /// mode, which is Edit for ?ControlMode=Edit.
    /// </summary>
    public static void SetUpRequest(HttpContext context)
    {
        HttpRequest request = context.Request;
        // Concurrent first requests wait here for a single Build instead of each making a site.
        // Later requests find site already set and skip Build.
        lock (typeof(ExampleSite))
        {
            // Only the scheme, host and port of the request url become the site url, so every path
            // of the application shares this one site.
            if (site == null) site = Build(request.Url.GetLeftPart(UriPartial.Authority), request.PhysicalApplicationPath);
        }

        // HttpRequest's indexer looks in the query string, then the form, cookies and server
        // variables. So ?login= wins over a cookie of the same name.
        string login = request["login"];
        bool signedIn = false;
        try
        {
            // A login counts only if the root web's site users know it. An SPException from that
            // lookup is taken as an unknown login and leaves signedIn false.
            signedIn = !string.IsNullOrEmpty(login) && site.RootWeb.SiteUsers[login] != null;
        }
        catch (SPException) { }
        // An anonymous request still gets a principal, with an empty name and no roles, rather
        // than none.
        context.User = new GenericPrincipal(new GenericIdentity(signedIn ? login : ""), new string[0]);

        SPWeb web = site.OpenWeb(request.Path, false);
        SPListItem item = null;
        try
        {
            // A path with no list item makes GetListItem throw FileNotFoundException. The context
            // then carries a null item.
            item = web.GetListItem(request.Path);
        }
        catch (FileNotFoundException) { }
        // The match is exact and case-sensitive: ControlMode=edit, or any other value, gives
        // Display.
        SPControlMode mode = request.QueryString["ControlMode"] == "Edit" ? SPControlMode.Edit : SPControlMode.Display;
        SPContext.SetContext(context, new SPContext(web, item, mode));
    }

    /// <summary>
    /// Fills a new site with the users, groups, lists, webs and variation labels the example uses.
    /// The number given with each web is its locale ID: 1033 for English (United States), 1031 for
    /// German.
    /// </summary>
    static SPSite Build(string url, string folder)
    {
        SPSite site = new SPSite(url, folder, 1033);
        SPWeb root = site.RootWeb;

        // Four site users. The first two join Editors and the second also joins Authors, while the
        // other two stay in no group.
        SPUser alice = root.EnsureUser("alice"), bob = root.EnsureUser("bob");
        root.EnsureUser("dora");
        root.EnsureUser("carl");
        SPGroup editors = root.Groups.Add("Editors"), authors = root.Groups.Add("Authors");
        editors.Users.Add(alice);
        editors.Users.Add(bob);
        authors.Users.Add(bob);
        // A fifth user, made from a role-style login, is also put in Editors.
        editors.Users.Add(root.EnsureUser("alsaliaroles:editors"));

        SPList pages = AddPageList(root, "Pages");
        SPListItem home = pages.AddItem("default.aspx", "Home");
        home["A"] = "filled";
        home["Parts"] = "a;b;c";
        home["Description"] = "The home page of the site";
        home["Body"] = "<p>Logo: <IMG style=\"width: 40px\" alt=Logo src=\"/Images/logo.png\" border=0> <img style=\"\" alt=\"Blue logo\" src=\"/Images/logo.png\" border=\"0\"></p>";
        home["Image"] = "/Images/logo.png;#Logo;#?ImageUrl=%2fImages%2flogo.png;#/de/default.aspx";
        home["Zones"] = "Left#;/controls/UserControls/Teaser.ascx##;Right#;/controls/UserControls/Missing.ascx##;";
        ImageField image = (ImageField)pages.Fields.GetFieldByInternalName("Image");
        // The @ placeholders are left in the template for ImageField to fill.
        image.Template = "<a href=\"@LINKURL\"><img src=\"@SRC\" alt=\"@ALT\" @LONGDESC /></a>";
        image.LongDescReader = "/longdesc.aspx";
        image.Update();

        // Guid.Empty makes the list collection assign a new random ID, so this ID differs on every
        // build.
        SPList images = root.Lists.Add("Images", Guid.Empty);
        images.Fields.Add("LongDesc", "Note");
        images.AddItem("Images/logo.png", "Logo")["LongDesc"] = "A blue circle with the company name.";
        images.AddItem("Images/photo.png", "Photo");

        SPList texts = root.Lists.Add("Texts", Guid.Empty);
        texts.Fields.Add("Key", "Text");
        texts.Fields.Add("Text_DE", "Text");
        texts.Fields.Add("Text_EN", "Text");
        AddText(texts, "Hello", "Hallo", "Hello");
        AddText(texts, "Bye", "Tschuess", "Goodbye");

        // A fixed ID, the same on every build, unlike the lists added with Guid.Empty.
        SPList news = root.Lists.Add("News", new Guid("f396e8db-492e-424a-915f-91b5e2f7c6f0"));
        news.AddItem(null, "Search goes live");
        news.AddItem(null, "New variation labels");

        // This web and list match the WebSiteUrl and ListTitle that AddPageList gives every Zones
        // field.
        SPList controls = site.AddWeb("/controls", "Controls", 1033).Lists.Add("UserControls", Guid.Empty);
        controls.AddItem("UserControls/Teaser.ascx", "Teaser");
        controls.AddItem("UserControls/Contact.ascx", "Contact");
        controls.AddItem("UserControls/Missing.ascx", "Missing");

        // Two variation webs, /de with locale 1031 and /en with 1033, each getting its own Pages
        // list below.
        SPWeb de = site.AddWeb("/de", "Deutsch", 1031), en = site.AddWeb("/en", "English", 1033);
        SPList dePages = AddPageList(de, "Pages");
        SPListItem deHome = dePages.AddItem("default.aspx", "Startseite");
        deHome["A"] = "gefuellt";
        deHome["Description"] = "Die Startseite der site";
        deHome["Image"] = "/Images/photo.png;#Foto;#;#";
        // A page that exists only under /de, so it has no counterpart under /en.
        dePages.AddItem("nur.aspx", "Nur deutsch")["Description"] = "Nur auf der deutschen site";
        AddPageList(de, "SitePages").AddItem("info.aspx", "Info");
        SPListItem enHome = AddPageList(en, "Pages").AddItem("default.aspx", "Home (English)");
        enHome["Description"] = "The English site [target:_blank][img:/Images/en.png]";
        // Variations.Current is static, so these labels are added only once because Build runs
        // only once. de is the source label.
        Variations.Current.UserAccessibleLabels.Add(new VariationLabel { Title = "de", DisplayName = "Deutsch", IsSource = true, TopWebUrl = de.Url });
        Variations.Current.UserAccessibleLabels.Add(new VariationLabel { Title = "en", DisplayName = "English", TopWebUrl = en.Url });
        return site;
    }

    /// <summary>A list of pages with the fields that the page layout shows.</summary>
    static SPList AddPageList(SPWeb web, string title)
    {
        // Every page list gets the same fields. A, B, Parts, Description and Body are plain Text.
        SPList list = web.Lists.Add(title, Guid.Empty);
        foreach (string name in new[] { "A", "B", "Parts", "Description", "Body" })
        {
            list.Fields.Add(name, "Text");
        }
        list.Fields.Add("Image", "ImageField");
        list.Fields.Add("Zones", "UserControlZoneField");
        list.Fields.Add("Query", "CQWPZoneField");
        // Zones fields look for user controls in the UserControls list of the /controls web.
        // Update stores these settings with the field.
        UserControlZoneField zones = (UserControlZoneField)list.Fields.GetFieldByInternalName("Zones");
        zones.WebSiteUrl = "/controls";
        zones.ListTitle = "UserControls";
        zones.Update();
        return list;
    }

    /// <summary>
    /// Text items have no file. Title and Key both hold the key, for example Hello with Hallo and
    /// Hello as its two texts.
    /// </summary>
    static void AddText(SPList texts, string key, string german, string english)
    {
        SPListItem item = texts.AddItem(null, key);
        item["Key"] = key;
        item["Text_DE"] = german;
        item["Text_EN"] = english;
    }
}

/// <summary>Gives each login the roles that its attribute in web.config lists.</summary>
public class ExampleRoleProvider : RoleProvider
{
    /// <summary>
    /// Maps each login to its comma-separated roles, read from the provider's attributes in
    /// web.config.
    /// </summary>
    NameValueCollection roles;

    public override void Initialize(string name, NameValueCollection config)
    {
        // The copy is taken before base.Initialize, so every attribute stays readable whatever the
        // base class does with config.
        roles = new NameValueCollection(config);
        base.Initialize(name, config);
    }

    public override string[] GetRolesForUser(string username)
    {
        // A login with no attribute gives an empty array. For example, "Editors,,Authors" gives
        // Editors and Authors, because empty entries are dropped.
        return (roles[username] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public override bool IsUserInRole(string username, string roleName)
    {
        // The role name must match an entry exactly, with case.
        return Array.IndexOf(GetRolesForUser(username), roleName) >= 0;
    }

    public override string ApplicationName { get; set; }
    /// <summary>
    /// Only role lookups are served. Every member that would change or list roles throws
    /// NotSupportedException.
    /// </summary>
    public override void CreateRole(string roleName) { throw new NotSupportedException(); }
    public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
    public override bool RoleExists(string roleName) { throw new NotSupportedException(); }
    public override void AddUsersToRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
    public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
    public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
    public override string[] GetAllRoles() { throw new NotSupportedException(); }
    public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
}
