<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.TestApplicationProxyPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Test ERPConnect Service Application Proxies</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Test ERPConnect Service Application Proxies</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <asp:Label ID="ErrorLabel" runat="server" CssClass="ms-error" Visible="false" />
  <asp:Label ID="MessageLabel" runat="server" Visible="false" />
  <SharePoint:SPGridView ID="ApplicationProxiesGrid" runat="server">
    <Columns>
      <asp:BoundField HeaderText="Application proxy" DataField="Name" />
      <asp:BoundField HeaderText="Test" DataField="Action" HtmlEncode="false" />
    </Columns>
  </SharePoint:SPGridView>
</asp:Content>
