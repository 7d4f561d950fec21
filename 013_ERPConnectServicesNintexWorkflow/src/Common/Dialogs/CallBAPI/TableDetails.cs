/*
 * Code-behind for a table details layouts page whose load handler does nothing.
 */
using System;
using Microsoft.SharePoint.WebControls;

namespace ERPConnectServices.NintexWorkflowActions.Common.Dialogs.CallBAPI
{
   public class TableDetails : LayoutsPageBase
   {
      protected void Page_Load(object sender, EventArgs e)
      {
      }
   }
}
