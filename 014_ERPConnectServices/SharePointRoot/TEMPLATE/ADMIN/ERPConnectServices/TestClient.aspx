<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.TestClientPage, ERPConnectServices" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">ERPConnect Services test client</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">ERPConnect Services test client</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <asp:Label ID="ErrorLabel" runat="server" CssClass="ms-error" />
  <asp:Label ID="OutputLabel" runat="server" />
</asp:Content>
