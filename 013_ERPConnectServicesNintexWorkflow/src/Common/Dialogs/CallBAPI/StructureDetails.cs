/*
 * Code-behind for a structure details layouts page; it declares two user controls for the markup,
 * and its load handler does nothing.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint.WebControls;

namespace ERPConnectServices.NintexWorkflowActions.Common.Dialogs.CallBAPI
{
   public class StructureDetails : LayoutsPageBase
   {
      protected UserControl refCloneInputSmall;
      protected UserControl DialogBody;

      protected void Page_Load(object sender, EventArgs e)
      {
      }
   }
}
