<%@ Page Language="C#" MasterPageFile="~/_catalogs/masterpage/IXTEREN.master" %><%-- The page layout. The UserControlZone field control must stay at Page.Controls[0].Controls[1].Controls[1].
     Pages include it, so no text may stand between its Content blocks. --%><asp:Content ContentPlaceHolderID="PlaceHolderFieldControls" runat="server">
<IXTERENZone:UserControlZone ID="Zones" FieldName="Zones" runat="server" />
</asp:Content><asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
<div id="image"><SharePoint:FormField ID="ImageField" FieldName="Image" runat="server" /></div>
<div id="body"><IXTEREN:IXTERENRichHtmlFieldControl ID="Body" FieldName="Body" EnableXHTMLCompliance="true" runat="server" /></div>
<div id="body-plain"><IXTEREN:IXTERENRichHtmlFieldControl ID="BodyPlain" FieldName="Body" runat="server" /></div>
<div id="zone-left"><IXTERENZone:UserControlZoneControl ID="Left" runat="server" /></div>
<div id="zone-right"><IXTERENZone:UserControlZoneControl ID="Right" runat="server" /></div>
<div id="query"><SharePoint:FormField ID="QueryField" FieldName="Query" runat="server" /></div>
<div id="trimming-fields">
<IXTEREN:Trimming Analyser="FieldContent" Expression="A" runat="server"><Content>[A]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="FieldContent" Expression="A*!B" runat="server"><Content>[A*!B]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="FieldContent" Expression="B+A" runat="server"><Content>[B+A]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="FieldContent" Expression="B" runat="server"><Content>[B]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="FieldContent" Expression="!A" runat="server"><Content>[!A]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="FieldContent" Expression="A*B" runat="server"><Content>[A*B]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="FieldContent" Expression="B*!A" runat="server"><Content>[B*!A]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="FieldContent" Expression="!Missing*A" runat="server"><Content>[!Missing*A]</Content></IXTEREN:Trimming>
</div>
<div id="trimming-members">
<IXTEREN:Trimming Analyser="Membership" Expression="anonym" runat="server"><Content>[anonym]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="Membership" Expression="Editors" runat="server"><Content>[Editors]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="Membership" Expression="!Editors" runat="server"><Content>[!Editors]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="Membership" Expression="Editors*Authors" runat="server"><Content>[Editors*Authors]</Content></IXTEREN:Trimming>
<IXTEREN:Trimming Analyser="Membership" Expression="Editors+Authors" runat="server"><Content>[Editors+Authors]</Content></IXTEREN:Trimming>
</div>
<div id="reader"><IXTEREN:FieldValueReader ID="PartReader" FieldName="Parts" Delimiter=";" PartIndex="1" Debug="true" runat="server" /></div>
<div id="reader-silent"><IXTEREN:FieldValueReader ID="SilentReader" FieldName="Parts" Delimiter=";" PartIndex="2" runat="server" /></div>
<div id="value-part"><%= SilentReader.ValuePart %></div>
<asp:TextBox ID="SearchBox" runat="server" />
<div id="client-id"><IXTEREN:ClientId ControlId="SearchBox" runat="server" /></div>
<div id="client-id-missing"><IXTEREN:ClientId ControlId="NoSuchControl" runat="server" /></div>
<div id="text"><IXTEREN:LanguageText WebSiteUrl="/" ListTitle="Texts" ColumnName="Key" ColumnValueTrue="Hello" LangNames="de-DE,en-US" LangColumnNames="Text_DE,Text_EN" runat="server" /></div>
<div id="text-param"><IXTEREN:LanguageText WebSiteUrl="/" ListTitle="Texts" ColumnName="Key" ColumnValueTrue="Hello" ColumnValueFalse="Bye" ParamName="greet" ParamValue="yes" LangNames="de-DE,en-US" LangColumnNames="Text_DE,Text_EN" runat="server" /></div>
<SharePoint:SaveButton ID="SaveButton" runat="server" />
</asp:Content>