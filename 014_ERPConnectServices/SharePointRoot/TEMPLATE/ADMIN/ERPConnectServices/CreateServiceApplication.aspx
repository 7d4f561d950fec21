<%@ Page Language="C#" MasterPageFile="~/_layouts/dialog.master" Inherits="ERPConnectServices.AdminUI.CreateServiceApplicationPage, ERPConnectServices" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">ERPConnect Service Application</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">
  <SharePoint:EncodedLiteral ID="DialogTitle" runat="server" Text="ERPConnect Service Application" />
</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
  <p><SharePoint:EncodedLiteral ID="DialogDescription" runat="server" Text="The name of the service application, the SAP system it connects to, how it signs on, and its application pool." /></p>
  <asp:ValidationSummary ID="ValidationSummary" runat="server" CssClass="ms-error" />
  <fieldset><legend>Name</legend>
    <SharePoint:InputFormTextBox ID="ServiceApplicationNameTextBox" runat="server" Columns="40" />
    <SharePoint:InputFormRequiredFieldValidator ID="ServiceApplicationNameValidator" runat="server" ControlToValidate="ServiceApplicationNameTextBox" ErrorMessage="Enter the name of the service application." Text="*" />
  </fieldset>
  <fieldset><legend>SAP connection</legend>
    Client <SharePoint:InputFormTextBox ID="ClientTextBox" runat="server" Columns="4" />
    <SharePoint:InputFormRequiredFieldValidator ID="ClientValidator" runat="server" ControlToValidate="ClientTextBox" ErrorMessage="Enter the SAP client." Text="*" />
    Language <SharePoint:InputFormTextBox ID="LanguageTextBox" runat="server" Columns="2" />
    <SharePoint:InputFormRequiredFieldValidator ID="LanguageValidator" runat="server" ControlToValidate="LanguageTextBox" ErrorMessage="Enter the SAP logon language." Text="*" /><br />
    <SharePoint:InputFormRadioButton ID="UseApplicationServerRadioButton" runat="server" GroupName="ConnectionType" Checked="true" Text="Application server" />
    Host <SharePoint:InputFormTextBox ID="HostTextBox" runat="server" />
    <asp:CustomValidator ID="HostValidator" runat="server" ControlToValidate="HostTextBox" ValidateEmptyText="true" OnServerValidate="OnConnectionDataValidate" ErrorMessage="Enter the application server." Text="*" />
    System number <SharePoint:InputFormTextBox ID="SystemNumberTextBox" runat="server" Columns="2" />
    <asp:CustomValidator ID="SystemNumberValidator" runat="server" ControlToValidate="SystemNumberTextBox" ValidateEmptyText="true" OnServerValidate="OnConnectionDataValidate" ErrorMessage="Enter the system number." Text="*" /><br />
    <SharePoint:InputFormRadioButton ID="UseLoadBalacingRadioButton" runat="server" GroupName="ConnectionType" Text="Load balancing" />
    Message server <SharePoint:InputFormTextBox ID="MessageServerTextBox" runat="server" />
    <asp:CustomValidator ID="MessageServerValidator" runat="server" ControlToValidate="MessageServerTextBox" ValidateEmptyText="true" OnServerValidate="OnConnectionDataValidate" ErrorMessage="Enter the message server." Text="*" />
    Group <SharePoint:InputFormTextBox ID="GroupTextBox" runat="server" Columns="10" />
    <asp:CustomValidator ID="GroupValidator" runat="server" ControlToValidate="GroupTextBox" ValidateEmptyText="true" OnServerValidate="OnConnectionDataValidate" ErrorMessage="Enter the logon group." Text="*" />
    SID <SharePoint:InputFormTextBox ID="SIDTextBox" runat="server" Columns="3" />
    <asp:CustomValidator ID="SIDValidator" runat="server" ControlToValidate="SIDTextBox" ValidateEmptyText="true" OnServerValidate="OnConnectionDataValidate" ErrorMessage="Enter the system ID." Text="*" />
  </fieldset>
  <fieldset><legend>Sign-on</legend>
    <SharePoint:InputFormRadioButton ID="SSOSecureStoreTypeRadioButton" runat="server" GroupName="SSOType" Checked="true" Text="Secure Store target application" />
    <asp:Label ID="SecureStoreMessageLabel" runat="server" />
    <asp:DropDownList ID="SecureStoreApplicationsDropDownList" runat="server" />
    <asp:CustomValidator ID="SecureStoreApplicationsDropDownListValidator" runat="server" EnableClientScript="false" ControlToValidate="SecureStoreApplicationsDropDownList" ValidateEmptyText="true" OnServerValidate="OnSingleSignOnValidate" ErrorMessage="Choose a Secure Store target application." Text="*" /><br />
    <SharePoint:InputFormRadioButton ID="SSOTicketUrlTypeRadioButton" runat="server" GroupName="SSOType" Text="SSO ticket from a ticket server" />
    URL <SharePoint:InputFormTextBox ID="SSOTicketUrlTextBox" runat="server" Columns="40" />
    <asp:CustomValidator ID="SSOTicketUrlValidator" runat="server" ControlToValidate="SSOTicketUrlTextBox" ValidateEmptyText="true" OnServerValidate="OnSingleSignOnValidate" ErrorMessage="Enter the URL of the ticket server." Text="*" /><br />
    <SharePoint:InputFormRadioButton ID="SSOTicketTypeRadioButton" runat="server" GroupName="SSOType" Text="SSO ticket (pass-through)" /><br />
    <SharePoint:InputFormRadioButton ID="SSOSNCTypeRadioButton" runat="server" GroupName="SSOType" Text="SNC" />
    Partner name <SharePoint:InputFormTextBox ID="SNCPartnerNameTextBox" runat="server" Columns="30" />
    <asp:CustomValidator ID="SNCPartnerNameValidator" runat="server" ControlToValidate="SNCPartnerNameTextBox" ValidateEmptyText="true" OnServerValidate="OnSingleSignOnValidate" ErrorMessage="Enter the SNC partner name." Text="*" /><br />
    <SharePoint:InputFormRadioButton ID="SSOUsernamePasswordTypeRadioButton" runat="server" GroupName="SSOType" Text="User name and password" />
    User <SharePoint:InputFormTextBox ID="UsernameTextBox" runat="server" />
    <asp:CustomValidator ID="UsernameValidator" runat="server" ControlToValidate="UsernameTextBox" ValidateEmptyText="true" OnServerValidate="OnSingleSignOnValidate" ErrorMessage="Enter the SAP user." Text="*" />
    Password <SharePoint:InputFormTextBox ID="PasswordTextBox" runat="server" TextMode="Password" />
    <asp:CustomValidator ID="PasswordValidator" runat="server" ControlToValidate="PasswordTextBox" ValidateEmptyText="true" OnServerValidate="OnSingleSignOnValidate" ErrorMessage="Enter the password." Text="*" />
    Repeat <SharePoint:InputFormTextBox ID="PasswordRepeatedTextBox" runat="server" TextMode="Password" />
    <asp:CustomValidator ID="PasswordRepeatedValidator" runat="server" ControlToValidate="PasswordRepeatedTextBox" ValidateEmptyText="true" OnServerValidate="OnSingleSignOnValidate" ErrorMessage="Repeat the same password." Text="*" />
  </fieldset>
  <fieldset><legend>Application pool</legend>
    <SharePoint:IisWebServiceApplicationPoolSection ID="ApplicationPoolSection" runat="server" />
    <asp:CustomValidator ID="ApplicationPoolValidator" runat="server" OnServerValidate="OnApplicationPoolValidate" Text="*" />
  </fieldset>
  <p><asp:CheckBox ID="DefaultServiceApplicationCheckBox" runat="server" Text="Add this service application's proxy to the farm's default proxy list." /></p>
</asp:Content>
