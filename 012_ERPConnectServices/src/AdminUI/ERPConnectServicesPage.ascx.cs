/*
 * Administration page whose markup hosts an admin control panel exposed as ControlPanel.
 */
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.ApplicationPages;

namespace ERPConnectServices.AdminUI
{
    public class ERPConnectServicesPage : GlobalAdminPageBase
    {
        protected AdminControlPanel ControlPanel;
    }
}
