/*
 * Builds an ERPConnectServiceClient, either for a named service application or, for the default,
 * from whichever SharePoint service context is available. It runs the Nintex extension license
 * check before handing the client out. The default display name is the same string the UI helper
 * appends to the dropdown, so picking that entry there is what gets matched here.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WorkflowActions;

namespace ERPConnectServices.NintexWorkflowActions.Common
{
    public class ERPConnectClientHelper
    {
        /// <summary>
        /// Specification for the default service application (display name).
        /// </summary>
        public static string DefaultServiceApplicationDisplayName = "(Default)";

        public static ERPConnectServiceClient GetERPConnectServiceClient(string applicationName)
        {
            // No workflow context is passed, so the default application can only be resolved when
            // SPServiceContext.Current is set; otherwise the overload below throws.
            return GetERPConnectServiceClient(applicationName, null);
        }

        public static ERPConnectServiceClient GetERPConnectServiceClient(string applicationName, WorkflowContext wfContext)
        {
            ERPConnectServiceClient erpclient;
            // A null, empty or "(Default)" name, in any letter case, selects the default
            // application; any other text is passed to the client as an application name.
            if (string.IsNullOrEmpty(applicationName) || string.Equals(applicationName, DefaultServiceApplicationDisplayName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (SPServiceContext.Current != null)
                {
                    // When called from CA, there is a valid HttpContext
                    erpclient = new ERPConnectServiceClient();
                }
                else
                {
                    //When called from Nintex Actions, there is no HttpContext & we need the service context
                    if (wfContext == null)
                        throw new ArgumentNullException("wfContext", "WorkflowContext is required when HttpContext is null.");
                    SPServiceContext servicecontext = SPServiceContext.GetContext(wfContext.Site);
                    if (servicecontext == null)
                        throw new ArgumentNullException("serviceContext", "The workflow context cannot be determined based on the Workflow Context. Please use a specific Service Application in this case.");
                    erpclient = new ERPConnectServiceClient(servicecontext);
                }
            }
            else
                erpclient = new ERPConnectServiceClient(applicationName);

            // The license check runs on both branches before the client is returned.
            erpclient.CheckExtensionLisence("Nintex");
            return erpclient;
        }
    }
}
