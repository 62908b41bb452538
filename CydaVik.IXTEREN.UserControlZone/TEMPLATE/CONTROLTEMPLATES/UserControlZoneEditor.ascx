<%@ Control Language="C#" Inherits="CydaVik.IXTEREN.UserControlZone.UserControlZoneEditor, CydaVik.IXTEREN.UserControlZone" %>
<p>Web site URL: <asp:TextBox ID="WebSiteUrl" runat="server" /></p>
<p>User control library: <asp:TextBox ID="ListTitle" runat="server" /></p>
