<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.ERPConnectServicesPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">ERPConnect Services</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">ERPConnect Services</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <SharePoint:AdminControlPanel ID="ControlPanel" runat="server">
    <h3>Service applications</h3>
    <ul>
      <li><a href="javascript:SP.UI.ModalDialog.showModalDialog({ url: 'CreateServiceApplication.aspx' })">New ERPConnect Service Application</a></li>
      <li><a href="ManageObjects.aspx">Manage ERPConnect Services objects</a></li>
      <li><a href="ServerList.aspx">Servers in the farm</a></li>
    </ul>
    <h3>Licenses</h3>
    <ul><li><a href="ManageLicenses.aspx">Manage licenses</a></li></ul>
    <h3>Web services</h3>
    <ul><li><a href="ManageWebServices.aspx">Manage web services</a></li></ul>
    <h3>About</h3>
    <ul><li><a href="ProductVersionHistory.aspx">Version history</a></li></ul>
  </SharePoint:AdminControlPanel>
</asp:Content>
