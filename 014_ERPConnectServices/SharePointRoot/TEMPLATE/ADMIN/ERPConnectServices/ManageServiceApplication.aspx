<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.ManageServiceApplicationPage, ERPConnectServices" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Manage ERPConnect Service Application</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Manage ERPConnect Service Application</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <p><asp:HyperLink ID="TestApplicationProxyLink" runat="server" Text="Test the application proxies" /></p>
</asp:Content>
