<%@ Page Language="C#" Inherits="ERPConnectServices.NintexWorkflowActions.Common.Dialogs.CallBAPI.TableDetails, ERPConnectServices.NintexWorkflowActions" %>
<!DOCTYPE html>
<html>
<head><title>Table rows</title><link rel="stylesheet" href="ECSNintexDialogs.css" /></head>
<body>
  <h3 id="Title"></h3>
  <div id="Fields"></div>
  <p><button type="button" id="AddRow">Add row</button></p>
  <p><button type="button" id="Ok">OK</button> <button type="button" onclick="window.close()">Cancel</button></p>
  <script src="ECSNintexDialogs.js"></script>
  <script>ecs.details("table");</script>
</body>
</html>
