<%@ Control Language="C#" Inherits="CydaVik.IXTEREN.Controls.ImageFieldEditor, CydaVik.IXTEREN.Controls" %>
<p>Template (@SRC, @ALT, @LONGDESC, @LINKURL): <asp:TextBox ID="Template" runat="server" TextMode="MultiLine" Columns="60" /></p>
<p>Long description reader page: <asp:TextBox ID="LongDescReader" runat="server" /></p>
