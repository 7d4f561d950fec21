<%@ Page Language="C#" Inherits="ERPConnectServices.NintexWorkflowActions.Common.Dialogs.ExecuteXQLDialog, ERPConnectServices.NintexWorkflowActions" %>
<!DOCTYPE html>
<html>
<head><title>Execute XtractQL</title><link rel="stylesheet" href="ECSNintexDialogs.css" /></head>
<body>
  <form runat="server">
    <h2>Execute XtractQL</h2>
    <p><label>Service application</label> <asp:DropDownList ID="AppNameList" runat="server" /></p>
    <p><label>XtractQL query</label><br /><textarea data-setting="XQLQuery" rows="8" cols="70"></textarea></p>
    <p><label>Result (RETVAL) into variable</label> <input type="text" data-setting="Output" /></p>
    <asp:HiddenField ID="Settings" runat="server" />
    <h3>Action settings</h3>
    <pre id="SettingsView"></pre>
  </form>
  <script src="ECSNintexDialogs.js"></script>
  <script>ecs.load();</script>
</body>
</html>
