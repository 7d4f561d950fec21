<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.ProductVersionHistoryPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">ERPConnect Services version history</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">ERPConnect Services version history</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <asp:Label ID="ErrorLabel" runat="server" CssClass="ms-error" Visible="false" />
  <asp:Label ID="MessageLabel" runat="server" Visible="false" />
  <SharePoint:SPGridView ID="ProductVersionHistoryGrid" runat="server">
    <Columns>
      <asp:BoundField HeaderText="Version" DataField="Version" />
      <asp:BoundField HeaderText="Release date" DataField="ReleaseDate" DataFormatString="{0:yyyy-MM-dd}" />
      <asp:BoundField HeaderText="Component" DataField="SubcomponentName" />
      <asp:BoundField HeaderText="Description" DataField="Description" />
    </Columns>
  </SharePoint:SPGridView>
</asp:Content>
