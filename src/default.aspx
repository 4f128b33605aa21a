<%@ Page Language="C#" Codebehind="default.aspx.cs" Inherits="SQLInjection._default" AutoEventWireup="false" %>
<html>
<body>
	<asp:DataGrid id="dgProdukty" runat="server" />
	<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx?kategorie=2">Kategoria 2</asp:HyperLink>
	<asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="default.aspx?kategorie=1%20OR%201=1">Wstrzyknięcie SQL</asp:HyperLink>
</body>
</html>
