/*
 * Code-behind for a row details layouts page; it declares two user controls for the markup, and
 * its load handler does nothing.
 */
using System;
using Microsoft.SharePoint.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ERPConnectServices.NintexWorkflowActions.Common.Dialogs.CallBAPI
{
    public class RowDetails : LayoutsPageBase
    {
        protected UserControl refCloneInputSmall;
        protected UserControl DialogBody;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
