<%@ Page Language="C#" Inherits="ERPConnectServices.NintexWorkflowActions.Common.Dialogs.CallBAPI.StructureDetails, ERPConnectServices.NintexWorkflowActions" %>
<%@ Register TagPrefix="ecs" TagName="RefInput" Src="RefInput.ascx" %>
<%@ Register TagPrefix="ecs" TagName="DialogBody" Src="DialogBody.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Structure fields</title><link rel="stylesheet" href="ECSNintexDialogs.css" /></head>
<body>
  <ecs:RefInput ID="refCloneInputSmall" runat="server" />
  <ecs:DialogBody ID="DialogBody" runat="server" />
  <script src="ECSNintexDialogs.js"></script>
  <script>ecs.details("structure");</script>
</body>
</html>
