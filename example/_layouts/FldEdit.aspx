<%@ Page Language="C#" %>
<%@ Import Namespace="Microsoft.SharePoint" %>
<%@ Import Namespace="Microsoft.SharePoint.WebControls" %>
<%-- The field settings page: ?Web=<web url, default />&List=<list title>&Field=<field name>. --%>
<script runat="server">
    SPField field;
    IFieldEditor editor;

    void Page_Init(object sender, EventArgs e)
    {
        SPWeb web = SPContext.Current.Site.OpenWeb(Request.QueryString["Web"] ?? "/");
        field = web.Lists[Request.QueryString["List"]].Fields.GetFieldByInternalName(Request.QueryString["Field"]);
        editor = (IFieldEditor)LoadControl(field.FieldTypeDefinition.FieldEditorUserControl);
        EditorHolder.Controls.Add((Control)editor);
    }

    void Page_Load(object sender, EventArgs e)
    {
        editor.InitializeWithField(field);
    }

    void OK_Click(object sender, EventArgs e)
    {
        editor.OnSaveChange(field, false);
        field.Update();
        Saved.Visible = true;
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Field settings</title></head>
<body>
<form id="settings" runat="server">
<h1>Settings of <%= field.InternalName %></h1>
<asp:PlaceHolder ID="EditorHolder" runat="server" />
<asp:Button ID="OK" Text="OK" OnClick="OK_Click" runat="server" />
<asp:Label ID="Saved" Text="Saved." Visible="false" runat="server" />
</form>
</body>
</html>
