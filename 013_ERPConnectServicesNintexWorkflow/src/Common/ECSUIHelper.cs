/*
 * Fills a dropdown with the names of the locally registered ERPConnect service application proxies
 * and always ends the list with the default entry.
 */
using System.Web.UI.WebControls;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices.NintexWorkflowActions.Common
{
    class ECSUIHelper
    {
        /// <summary>
        /// Gets a list of ERPConnect service applications and populates the dropdown
        /// </summary>
        public static void PopulateListWithServiceApplications(DropDownList AppNameList)
        {
            AppNameList.Items.Clear();
            ERPConnectServiceProxy erpConnectServiceProxy = ERPConnectServiceProxy.Local;
            
            // With no local proxy, a placeholder replaces the names, and either way the default
            // entry follows. For example, proxies A and B give A, B, (Default).
            if (erpConnectServiceProxy == null)
                AppNameList.Items.Add("No ECS Applications found");
            else
                foreach (SPServiceApplicationProxy serviceApplicationProxy in erpConnectServiceProxy.ApplicationProxies)
                    AppNameList.Items.Add(serviceApplicationProxy.Name);

            // Add the default service application.
            AppNameList.Items.Add(ERPConnectClientHelper.DefaultServiceApplicationDisplayName);
        }
    }
}
