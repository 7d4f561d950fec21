<%@ Page Language="C#" Inherits="ERPConnectServices.NintexWorkflowActions.Common.Dialogs.ReadTableDialog, ERPConnectServices.NintexWorkflowActions" %>
<%@ Register TagPrefix="nw" Namespace="Nintex.Workflow.ServerControls" Assembly="Nintex.Workflow" %>
<!DOCTYPE html>
<html>
<head><title>Read SAP table</title><link rel="stylesheet" href="ECSNintexDialogs.css" /></head>
<body>
  <form runat="server">
    <h2>Read SAP table</h2>
    <p><label>Service application</label> <asp:DropDownList ID="AppNameList" runat="server" /></p>
    <p><label>Table</label> <nw:SingleLineInput ID="TableNameProperty" runat="server" data-setting="TableName" />
      <button type="button" onclick="ecs.search('table', 'TableName')">Search...</button>
      <asp:Button ID="LoadFieldsButton" runat="server" Text="Load fields" OnClick="LoadParameters" OnClientClick="ecs.wait()" />
      <span id="Wait" style="display:none">Loading...</span></p>
    <p class="ecs-message"><asp:PlaceHolder ID="ErrorPlaceholder" runat="server" /></p>
    <p><label>Fields</label></p><div id="Fields"></div>
    <p><label>WHERE clause</label><br /><textarea data-setting="WhereClause" rows="3" cols="70"></textarea></p>
    <p><label>Maximum rows</label> <input type="text" data-setting="MaxRows" size="6" />
      <label><input type="checkbox" data-setting="CustomFunction" data-yes="X" data-no="" /> Read with Z_XTRACT_IS_TABLE</label></p>
    <p><label>Result into variable</label> <input type="text" data-setting="ResultOutput" /></p>
    <asp:HiddenField ID="Settings" runat="server" />
    <h3>Action settings</h3>
    <pre id="SettingsView"></pre>
  </form>
  <script src="ECSNintexDialogs.js"></script>
  <script>var loadedSignature = null; <%= Signature %></script>
  <script>ecs.load(); ecs.readTable(loadedSignature);</script>
</body>
</html>
