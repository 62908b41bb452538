<%@ Page Language="C#" %>
<%@ Import Namespace="CydaVik.IXTEREN.Controls" %>
<%-- The search page: ?q=<query text>&page=<zero-based page>, two results a page. --%>
<script runat="server">
    SearchResults results;

    void Page_Load(object sender, EventArgs e)
    {
        int page;
        int.TryParse(Request.QueryString["page"], out page);
        results = new SharePointAPISearchProvider().ExecuteQuery(Request.QueryString["q"], 2, page, true, "<b class=\"hit\">", "</b>", "All Sites");
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Search</title></head>
<body>
<form method="get" action="search.aspx"><input name="q" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["q"]) %>" /> <button>Search</button></form>
<p>Results: <span id="total"><%= results.TotalResults %></span></p>
<ul id="results">
<% foreach (ResultItem item in results.WebResults) { %>
<li><a href="<%= HttpUtility.HtmlAttributeEncode(item.Path) %>"><%= HttpUtility.HtmlEncode(item.Title) %></a> <span><%= item.Description %></span></li>
<% } %>
</ul>
</body>
</html>
