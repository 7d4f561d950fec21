/*
 * Code-behind for a dialog that fills AppNameList with service applications on every load,
 * postbacks included, unlike the CallBAPI and ReadTable dialogs, which fill it only on first load.
 */
using System;
using Nintex.Workflow.ServerControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Nintex.Workflow.ApplicationPages;

namespace ERPConnectServices.NintexWorkflowActions.Common.Dialogs
{
   public class ExecuteXQLDialog : NintexLayoutsBase
   {
      protected DropDownList AppNameList;

      protected void Page_Load(object sender, EventArgs e)
      {
         //--- Populate the dropdown list with the ERPConnect service applications
         ECSUIHelper.PopulateListWithServiceApplications(AppNameList);
      }
   }
}
