<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.ManageLicensesPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">ERPConnect Services licenses</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">ERPConnect Services licenses</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <p>Farm ID: <asp:Label ID="FarmIDLabel" runat="server" /></p>
  <asp:UpdatePanel ID="LicensesGridUpdatePanel" runat="server">
    <ContentTemplate>
      <SharePoint:SPGridView ID="LicensesGrid" runat="server" EmptyDataText="No licenses installed.">
        <Columns>
          <asp:BoundField HeaderText="Product" DataField="ProductName" />
          <asp:BoundField HeaderText="Serial number" DataField="SerialNumber" />
          <asp:BoundField HeaderText="Expires" DataField="ExpirationDateAsString" />
          <asp:BoundField HeaderText="Licensed to" DataField="LicensedTo" />
          <asp:BoundField HeaderText="Licensed servers" DataField="LicensedServersAsString" />
        </Columns>
      </SharePoint:SPGridView>
      <p>
        <a href="javascript:SP.UI.ModalDialog.showModalDialog({ url: 'AddLicenseDialog.aspx', dialogReturnValueCallback: function (result) { if (result == SP.UI.DialogResult.OK) document.getElementById('<%= RefreshButton.ClientID %>').click(); } })">Add license</a>
        <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="OnRefreshButtonClick" />
        <asp:Button ID="DeleteButton" runat="server" Text="Delete all licenses" OnClick="OnDeleteButtonClick" OnClientClick="return confirm('Delete all licenses?');" />
      </p>
    </ContentTemplate>
  </asp:UpdatePanel>
</asp:Content>
