<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.ServerListPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Servers in the farm</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Servers in the farm</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <asp:Label ID="ErrorLabel" runat="server" CssClass="ms-error" Visible="false" />
  <SharePoint:SPGridView ID="ServersGrid" runat="server">
    <Columns>
      <asp:BoundField HeaderText="ID" DataField="ID" />
      <asp:BoundField HeaderText="Name" DataField="Name" />
      <asp:BoundField HeaderText="Role" DataField="Role" />
    </Columns>
  </SharePoint:SPGridView>
</asp:Content>
