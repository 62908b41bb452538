<%@ Control Language="C#" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<%@ Register TagPrefix="PublishingWebControls" Namespace="Microsoft.SharePoint.Publishing.WebControls" Assembly="Microsoft.SharePoint.Publishing" %>
<SharePoint:RenderingTemplate ID="ImageControlTemplate" runat="server">
    <Template>
        <div class="ixteren-image">
            <asp:Label ID="Picture" runat="server" />
            <p>Image URL: <PublishingWebControls:AssetUrlSelector ID="UrlSelector" runat="server" /></p>
            <p>Alternative text: <asp:TextBox ID="AltText" runat="server" /></p>
            <p>Link URL: <PublishingWebControls:AssetUrlSelector ID="LinkUrlSelector" runat="server" /></p>
        </div>
    </Template>
</SharePoint:RenderingTemplate>
