/*
 * Runs XQL queries through an ERPConnectServiceClient and turns their results into strings.
 * ExecuteQuery serves the run-now path with a single DataTable. ExecuteQueryAndReturnResultSet
 * serves the workflow path: it impersonates the workflow initiator for some SSO types and flattens
 * each named result into a NameValueCollection. Both rely on ConvertDataTableToString and dispose
 * the client when done.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WorkflowActions;
using Nintex.Workflow;

namespace ERPConnectServices.NintexWorkflowActions.Common
{
    class ExecuteXQLHelper
    {
        
        public static string ExecuteQuery(string applicationName, string xqlQuery, SPSite spSite)
        {
            // No workflow context is passed here, so the default application works only when
            // SPServiceContext.Current is set.
            using (ERPConnectServiceClient erpclient =
                ERPConnectClientHelper.GetERPConnectServiceClient(applicationName))
            {
                return ConvertDataTableToString(erpclient.ExecuteXQLAndReturnDataTable(xqlQuery));
            }
        }
        public static NameValueCollection ExecuteQueryAndReturnResultSet(string applicationName, string xqlQuery, WorkflowContext wfContext, NWWorkflowContext nwwfContext)
        {
            NameValueCollection resultset = new NameValueCollection();

            using (ERPConnectServiceClient erpclient = ERPConnectClientHelper.GetERPConnectServiceClient(applicationName, wfContext))
            {
                string ssoType = erpclient.GetSettingSSOType();
                LoggingService.WriteTrace(TraceSeverity.Verbose, "Nintex Worflow - ssoType: {0}", ssoType);
                ERPXtractQLResultCollection result;
                // For these three SSO types the query runs under the workflow initiator's Windows
                // identity. The identity and the impersonation context are both disposed, which
                // reverts the thread identity before the results are processed.
                if (ssoType == "TicketUrl" ||
                    ssoType == "SNC" ||
                    ssoType == "SecureStore")
                {
                    using (System.Security.Principal.WindowsIdentity wi = UserContextHelper.GetInitiatorWindowsIdentity(nwwfContext))
                    {
                        using (wi.Impersonate())
                        {
                            result = erpclient.ExecuteXQLAndReturnResultSet(xqlQuery);
                        }
                    }
                }
                else // other logon types can cause theactual windows user to enter
                    result = erpclient.ExecuteXQLAndReturnResultSet(xqlQuery);
                // Results with a null value are skipped; tables become XML text and other values
                // their ToString form. NameValueCollection.Add appends rather than replaces, so
                // two results with the same name end up comma-joined under one key.
                foreach (ERPXtractQLResult xqlresult in result.Where(r => r.Value != null))
                {
                    if (xqlresult.Value is DataTable)
                    {
                        resultset.Add(xqlresult.Name, ConvertDataTableToString(xqlresult.Value as DataTable));
                    }
                    else
                    {
                        resultset.Add(xqlresult.Name, xqlresult.Value.ToString());
                    }

                }
            }
            return resultset;
        }

        /// <summary>
        /// Converts a data table to a string value
        /// </summary>
        /// <param name="table">Data Table</param>
        /// <returns>Data Table to String value</returns>
        public static string ConvertDataTableToString(DataTable table)
        {
            // A null table yields the literal text OK instead of XML.
            if (table == null) return "OK";
            string output = string.Empty;
            using (StringWriter sw = new StringWriter())
            {
                table.WriteXml(sw);
                output = sw.ToString();
            }
            //Clean Output: Return first and last level tags
            return output.Replace("<DocumentElement>", "<TABLE>").Replace("</DocumentElement>", "</TABLE>");
        }
    }

}
