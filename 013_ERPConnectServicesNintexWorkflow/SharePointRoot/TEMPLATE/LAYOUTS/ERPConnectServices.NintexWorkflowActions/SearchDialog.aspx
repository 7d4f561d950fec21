<%@ Page Language="C#" Inherits="ERPConnectServices.NintexWorkflowActions.Common.Dialogs.SearchDialog, ERPConnectServices.NintexWorkflowActions" %>
<!DOCTYPE html>
<html>
<head><title>Search SAP</title><link rel="stylesheet" href="ECSNintexDialogs.css" /></head>
<body>
  <form runat="server">
    <asp:Panel ID="p" runat="server" DefaultButton="submitButton">
      <asp:Label ID="NameLabel" runat="server" AssociatedControlID="NameInput" Text="Name (* for any text)" />
      <asp:TextBox ID="NameInput" runat="server" />
      <asp:Label ID="DescriptionLabel" runat="server" AssociatedControlID="DescriptionInput" Text="Description" />
      <asp:TextBox ID="DescriptionInput" runat="server" />
      <asp:Button ID="submitButton" runat="server" Text="Search" OnClick="DoSearch" />
    </asp:Panel>
    <p class="ecs-message"><asp:PlaceHolder ID="ErrorPlaceholder" runat="server" /></p>
    <asp:GridView ID="ResultGrid" runat="server" AutoGenerateColumns="true" OnRowDataBound="ResultGrid_RowDataBound" />
  </form>
  <script src="ECSNintexDialogs.js"></script>
</body>
</html>
