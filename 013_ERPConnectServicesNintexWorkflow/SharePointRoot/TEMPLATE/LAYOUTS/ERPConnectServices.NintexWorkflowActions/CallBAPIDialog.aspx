<%@ Page Language="C#" EnableEventValidation="false" Inherits="ERPConnectServices.NintexWorkflowActions.Common.Dialogs.CallBAPI.CallBAPIDialog, ERPConnectServices.NintexWorkflowActions" %>
<%@ Register TagPrefix="nw" Namespace="Nintex.Workflow.ServerControls" Assembly="Nintex.Workflow" %>
<!DOCTYPE html>
<html>
<head><title>Call SAP function module</title><link rel="stylesheet" href="ECSNintexDialogs.css" /></head>
<body>
  <form runat="server">
    <h2>Call SAP function module</h2>
    <p><label>Service application</label> <asp:DropDownList ID="AppNameList" runat="server" /></p>
    <p><label>Function module</label> <nw:SingleLineInput ID="FunctionNameProperty" runat="server" data-setting="FunctionName" />
      <button type="button" onclick="ecs.search('function', 'FunctionName')">Search...</button>
      <asp:Button ID="LoadParametersButton" runat="server" Text="Load parameters" OnClick="LoadParameters" OnClientClick="ecs.wait()" />
      <span id="Wait" style="display:none">Loading...</span></p>
    <p class="ecs-message"><asp:PlaceHolder ID="ErrorPlaceholder" runat="server" /></p>
    <h3>Inputs</h3>
    <div id="Inputs"></div>
    <p><label>XML input (variable)</label> <input type="text" data-setting="XmlInput" /></p>
    <h3>Outputs</h3>
    <p><label>Output table</label> <asp:DropDownList ID="TableDropDown" runat="server"><asp:ListItem>All</asp:ListItem><asp:ListItem>None</asp:ListItem></asp:DropDownList>
      into variable <input type="text" data-setting="ResultOutput" /></p>
    <p><label>Single values for variables</label> <nw:ListSelector ID="OutputList" runat="server" /></p>
    <h3>Transaction</h3>
    <p><asp:CheckBox ID="CommitCheckbox" runat="server" Text="Commit (BAPI_TRANSACTION_COMMIT)" data-setting="Commit" />
      <asp:CheckBox ID="BeginScopeCheckbox" runat="server" Text="Begin connection scope" data-setting="BeginScope" />
      <asp:CheckBox ID="EndScopeCheckbox" runat="server" Text="End connection scope" data-setting="EndScope" /></p>
    <p><label>Connection scope (variable)</label> <input type="text" data-setting="ConnectionScope" /></p>
    <nw:SingleLineInput ID="RefCloneInput" runat="server" CssClass="ecs-input" style="display:none" />
    <nw:SingleLineInput ID="RefCloneInputSmall" runat="server" CssClass="ecs-input ecs-small" style="display:none" />
    <asp:HiddenField ID="Settings" runat="server" />
    <h3>Action settings</h3>
    <pre id="SettingsView"></pre>
  </form>
  <script src="ECSNintexDialogs.js"></script>
  <script>var loadedSignature = null, activityId = '<%= HttpUtility.JavaScriptStringEncode(ActivityId) %>', listId = '<%= HttpUtility.JavaScriptStringEncode(ListId) %>'; <%= Signature %></script>
  <script>ecs.load(); ecs.callBAPI(loadedSignature);</script>
</body>
</html>
