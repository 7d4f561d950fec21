<%@ Page Language="C#" MasterPageFile="~/_layouts/dialog.master" Inherits="ERPConnectServices.AdminUI.AddLicenseDialogPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Add license</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Add license</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <asp:ValidationSummary ID="ValidationSummary" runat="server" CssClass="ms-error" />
  <p>Paste the license key:</p>
  <SharePoint:InputFormTextBox ID="LicenseTextBox" runat="server" TextMode="MultiLine" Rows="8" Columns="70" />
  <SharePoint:InputFormRequiredFieldValidator ID="LicenseTextBoxRequiredValidator" runat="server" ControlToValidate="LicenseTextBox" ErrorMessage="Paste the license key." Text="*" />
  <asp:CustomValidator ID="LicenseTextBoxCustomValidator" runat="server" ControlToValidate="LicenseTextBox" OnServerValidate="OnLicenseValidate" Text="*" />
</asp:Content>
