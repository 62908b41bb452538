<%@ Application Language="C#" %>
<script runat="server">
    // SharePoint's part for each request: the visitor, the SharePoint context and the form mode.
    void Application_AuthenticateRequest(object sender, EventArgs e)
    {
        ExampleSite.SetUpRequest(Context);
    }
</script>
