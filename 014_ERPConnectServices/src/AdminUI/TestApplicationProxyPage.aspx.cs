/*
 * Lists the ERPConnect application proxies of the local service proxy and runs a connection test
 * on one of them when a test link is followed. On a non-postback load, HandleAction reads Action,
 * ProxyID and Name from the query string, finds the matching application proxy and calls
 * HandleActionTest or HandleActionTestWithSAPPing. GetApplicationProxies then rebuilds the grid of
 * test links. A test passes when its call returns without throwing, and the outcome goes to
 * MessageLabel or ErrorLabel, of which only one is shown.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// TestApplicationProxy Admin UI Page
    /// </summary>
    public class TestApplicationProxyPage : AdminUIPageBase
    {
        #region Controls

        /// <summary>
        /// Error label
        /// </summary>
        protected Label ErrorLabel;

        /// <summary>
        /// Message label
        /// </summary>
        protected Label MessageLabel;

        /// <summary>
        /// Grid of application proxies
        /// </summary>
        protected Microsoft.SharePoint.WebControls.SPGridView ApplicationProxiesGrid;

        #endregion

        #region Classes

        ///////////////////////////////////////////////////////////////////////
        // Class ApplicationProxyInfo
        //

        /// <summary>
        /// Object Info
        /// </summary>
        public class ApplicationProxyInfo
        {
            #region Public Properties

            /// <summary>
            /// Gets or sets the object name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the action link
            /// </summary>
            public string Action { get; set; }

            #endregion
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles the PageLoad event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Test links are GET requests, so actions run only on non-postback loads and before
            // the grid is bound.
            if (!this.IsPostBack)
            {
                this.HandleAction();

                this.ApplicationProxiesGrid.DataSource = this.GetApplicationProxies();
                this.ApplicationProxiesGrid.DataBind();
            }
        }

        /// <summary>
        /// Gets a list of ERPConnectSAPServerApplicationProxy objects
        /// </summary>
        protected List<ApplicationProxyInfo> GetApplicationProxies()
        {
            List<ApplicationProxyInfo> infos = new List<ApplicationProxyInfo>();

            // With no local ERPConnectServiceProxy the list is empty and the grid shows no rows.
            ERPConnectServiceProxy serviceProxy = ERPConnectServiceProxy.Local;
            if (serviceProxy != null)
            {
                foreach (SPServiceApplicationProxy applicationProxy in serviceProxy.ApplicationProxies)
                {
                    if (applicationProxy is ERPConnectServiceApplicationProxy)
                    {
                        ERPConnectServiceApplicationProxy erpApplicationProxy = applicationProxy as ERPConnectServiceApplicationProxy;
                        // Every link repeats the page's ServiceApplicationID as ID, plus Action,
                        // ProxyID and the proxy name used in the result messages; the two links
                        // are joined by ' | '.
                        infos.Add(new ApplicationProxyInfo
                        {
                            Name = erpApplicationProxy.Name,
                            // Test Actions
                            Action = CreateLink(ServerMessages.Test_TestActionText,
                                "ID=" + ServiceApplicationID.ToString() + "&Action=Test&ProxyID=" + erpApplicationProxy.Id.ToString() + "&Name=" + erpApplicationProxy.Name) +
                                 " | " +
                                 CreateLink(ServerMessages.Test_TestActionTextWithSAPPing,
                                 "ID=" + ServiceApplicationID.ToString() + "&Action=TestWithSAPPing&ProxyID=" + erpApplicationProxy.Id.ToString() + "&Name=" + erpApplicationProxy.Name)
                        });
                    }
                }
            }

            return infos;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Handles the Action QueryString
        /// </summary>
        protected void HandleAction()
        {
            if (Request["Action"] == null)
            {
                return;
            }

            // Action is matched case-insensitively. Only TEST and TESTWITHSAPPING are accepted,
            // and a request without Action is an ordinary view.
            string action = (Request["Action"] ?? string.Empty).ToUpper();
            if (action != "TEST" && action != "TESTWITHSAPPING")
            {
                this.WriteErrorMessage(ServerMessages.Test_ActionIsNotValid);
                return;
            }

            // ProxyID (SPPersistedObject GUID)
            Guid id;
            try
            {
                // A missing or malformed ProxyID throws in the constructor and is reported as an
                // invalid ID.
                id = new Guid(Request["ProxyID"]);
            }
            catch
            {
                this.WriteErrorMessage(ServerMessages.Test_IDIsNotValid);
                return;
            }

            // The name only labels the result messages. It comes from the query string and the
            // labels render markup, so it is HTML-encoded, and it defaults to '-'.
            string name = SPHttpUtility.HtmlEncode(Request["Name"] ?? "-");

            try
            {
                bool tested = false;
                ERPConnectServiceProxy serviceProxy = ERPConnectServiceProxy.Local;
                if (serviceProxy != null)
                {
                    // The first proxy whose Id matches is tested and the loop stops. The test
                    // methods throw on failure, which skips the success message below.
                    foreach (ERPConnectServiceApplicationProxy proxyApp in serviceProxy.ApplicationProxies)
                    {
                        if (proxyApp.Id == id)
                        {
                            tested = true;
                            if (action == "TEST")
                            {
                                HandleActionTest(proxyApp);
                            }
                            else if (action == "TESTWITHSAPPING")
                            {
                                HandleActionTestWithSAPPing(proxyApp);
                            }

                            break;
                        }
                    }
                }

                // A proxy ID that names no proxy has tested nothing.
                if (!tested)
                {
                    this.WriteErrorMessage(ServerMessages.Test_IDIsNotValid);
                    return;
                }

                if (action == "TEST")
                {
                    WriteMessage(string.Format(ServerMessages.Test_OKMessage, name));
                }
                else if (action == "TESTWITHSAPPING")
                {
                    WriteMessage(string.Format(ServerMessages.Test_OKMessageSAPPing, name));
                }
            }
            catch (Exception exc)
            {
                // Every exception from the lookup or the test, including the name mismatch thrown
                // by HandleActionTest, is shown with the proxy name and the exception message.
                WriteErrorMessage(string.Format(ServerMessages.Test_CouldNotExecuteApplicationProxy, name, exc.Message));
            }
        }

        #endregion

        #region Test

        ///////////////////////////////////////////////////////////////////////

        protected void HandleActionTest(ERPConnectServiceApplicationProxy proxy)
        {
            // The client is obtained and called inside a scope of the current service context,
            // which ends when the using block disposes it.
            using (SPServiceContextScope scope = new SPServiceContextScope(SPServiceContext.Current))
            {
                ERPConnectServiceClient client = proxy.GetClient();
                // The test passes only if the service reports the same application name as the
                // proxy's own; a mismatch throws so that HandleAction reports failure.
                if (proxy.Name != client.GetServiceApplicationName())
                {
                    throw new ERPConnectServiceException(ServerMessages.Test_TestActionTextErrorMessage);
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////

        protected void HandleActionTestWithSAPPing(ERPConnectServiceApplicationProxy proxy)
        {
            using (SPServiceContextScope scope = new SPServiceContextScope(SPServiceContext.Current))
            {
                ERPConnectServiceClient client = proxy.GetClient();
                // Returning without an exception counts as a successful ping; the call's outcome
                // is not otherwise inspected.
                client.ExecuteSAPPing();
            }
        }

        #endregion

        #region Display Methods

        /// <summary>
        /// Creates a URL with the specified parameters
        /// </summary>
        protected string CreateLink(string name, string parameters)
        {
            // The URL is HTML-encoded for the href attribute, so its '&' separators appear as
            // '&amp;' in the markup.
            string actionUrl = SPHttpUtility.HtmlEncode(string.Format("{0}?{1}", Request.Path, parameters ?? string.Empty));

            return string.Format("<a href=\"{0}\">{1}</a>",
                actionUrl,
                SPHttpUtility.HtmlEncode(name));
        }

        /// <summary>
        /// Writes a message
        /// </summary>
        protected void WriteMessage(string message)
        {
            // Showing a message hides and clears the error label, and WriteErrorMessage does the
            // reverse, so only the last outcome of a request is visible.
            this.MessageLabel.Text = string.Format("<br>{0}<br><br>", message);
            this.MessageLabel.Visible = true;

            this.ErrorLabel.Text = string.Empty;
            this.ErrorLabel.Visible = false;
        }

        /// <summary>
        /// Writes an error message
        /// </summary>
        protected void WriteErrorMessage(string message)
        {
            this.MessageLabel.Text = string.Empty;
            this.MessageLabel.Visible = false;

            this.ErrorLabel.Text = string.Format("<br>{0}<br><br>", message);
            this.ErrorLabel.Visible = true;
        }

        #endregion
    }
}
