<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.ManageWebServicesPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">ERPConnect Services web services</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">ERPConnect Services web services</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <SharePoint:ScriptLink ID="ScriptLink1" runat="server" Name="sp.js" />
  <asp:Label ID="ErrorLabel" runat="server" CssClass="ms-error" Visible="false" />
  <asp:Label ID="MessageLabel" runat="server" Visible="false" />
  <asp:UpdatePanel ID="WebServicesGridUpdatePanel" runat="server">
    <ContentTemplate>
      <SharePoint:SPGridView ID="WebServicesGrid" runat="server" EmptyDataText="No web services deployed.">
        <Columns>
          <asp:BoundField HeaderText="Name" DataField="Name" />
          <asp:BoundField HeaderText="Title" DataField="Title" />
          <asp:BoundField HeaderText="Version" DataField="Version" />
          <asp:BoundField HeaderText="Type" DataField="WebServiceType" />
          <asp:BoundField HeaderText="Service application" DataField="ServiceApplication" />
          <asp:HyperLinkField Text="Test connection" DataNavigateUrlFields="Name" DataNavigateUrlFormatString="?action=testconnection&serviceName={0}" />
          <asp:HyperLinkField Text="Options" DataNavigateUrlFields="Name"
            DataNavigateUrlFormatString="javascript:SP.UI.ModalDialog.showModalDialog({{ url: 'EditWebServiceOptionsDialog.aspx?serviceName={0}', dialogReturnValueCallback: function (result) {{ if (result == SP.UI.DialogResult.OK) location.href = location.pathname; }} }})" />
        </Columns>
      </SharePoint:SPGridView>
      <p><asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="OnRefreshButtonClick" /></p>
    </ContentTemplate>
  </asp:UpdatePanel>
</asp:Content>
