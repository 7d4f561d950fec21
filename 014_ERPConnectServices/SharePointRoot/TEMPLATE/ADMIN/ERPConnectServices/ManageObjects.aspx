<%@ Page Language="C#" MasterPageFile="~/_admin/admin.master" Inherits="ERPConnectServices.AdminUI.ManageObjectsPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">ERPConnect Services objects</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">ERPConnect Services objects</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <asp:Label ID="ErrorLabel" runat="server" CssClass="ms-error" Visible="false" />
  <SharePoint:SPGridView ID="ObjectsGrid" runat="server">
    <Columns>
      <asp:BoundField HeaderText="Name" DataField="Name" HtmlEncode="false" />
      <asp:BoundField HeaderText="Type" DataField="TypeName" />
      <asp:BoundField HeaderText="Single sign-on" DataField="SSO" />
      <asp:BoundField HeaderText="Action" DataField="Action" HtmlEncode="false" />
    </Columns>
  </SharePoint:SPGridView>
  <p><asp:Button ID="CreateServiceButton" runat="server" Text="Create ERPConnect Service" OnClick="OnCreateServiceButtonClick" /></p>
</asp:Content>
