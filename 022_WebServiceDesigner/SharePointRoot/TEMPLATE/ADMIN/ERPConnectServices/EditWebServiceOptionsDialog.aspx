<%@ Page Language="C#" MasterPageFile="~/_layouts/dialog.master" Inherits="ERPConnectServices.AdminUI.EditWebServiceOptionsDialogPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Web service options</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Web service options</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <asp:ValidationSummary ID="ValidationSummary" runat="server" CssClass="ms-error" />
  <p>SAP application proxy (empty: the one the package names):</p>
  <SharePoint:InputFormTextBox ID="ApplicationProxyTextBox" runat="server" Columns="40" />
  <asp:CustomValidator ID="ApplicationProxyTextBoxCustomValidator" runat="server" ControlToValidate="ApplicationProxyTextBox" ValidateEmptyText="true" OnServerValidate="OnApplicationProxyValidate" ErrorMessage="No ERPConnect application proxy of this name is in the farm." Text="*" />
</asp:Content>
