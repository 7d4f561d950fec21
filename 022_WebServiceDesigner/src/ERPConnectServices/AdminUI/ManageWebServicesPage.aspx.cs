using System;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.ApplicationPages;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using SPBoundField = Microsoft.SharePoint.WebControls.BoundField;
using System.Web.UI.WebControls;
using System.Web.UI;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Core;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// SharePoint page for admin UI.
    /// </summary>
    public class ManageWebServicesPage : GlobalAdminPageBase
    {
        #region Control fields

        protected ScriptLink ScriptLink1;

        /// <summary>
        /// Text label for warning and error messages
        /// </summary>
        protected Label    ErrorLabel;

        /// <summary>
        /// Text label for informational messages
        /// </summary>
        protected Label    MessageLabel;
        
        /// <summary>
        /// Update panel for grid - we do not want to make entire page to do an AJAX postback
        /// </summary>
        protected UpdatePanel WebServicesGridUpdatePanel;

        /// <summary>
        /// Web services grid
        /// </summary>
        protected SPGridView WebServicesGrid;

        /// <summary>
        /// Refresh button. We want to call an ASYNC POSTBACK on this button
        /// </summary>
        protected Button   RefreshButton;

        #endregion

        #region Protected properties

        /// <summary>
        /// Action from query string
        /// </summary>
        protected string Action
        {
            get
            {
                if (Request.QueryString.Count > 0 && Request.QueryString["action"] != null)
                {
                    return Request.QueryString["action"];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Service name from query string
        /// </summary>
        protected string ServiceName
        {
            get
            {
                if (Request.QueryString.Count > 0 && Request.QueryString["serviceName"] != null)
                {
                    return Request.QueryString["serviceName"];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion

        #region Event handlers: page

        /// <summary>
        /// When page loads - we load web service grid and handle incoming action
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The action is handled before the grid is bound, and only on the first request.
            // Refresh postbacks never repeat the connection test.
            if (!IsPostBack)
            {
                this.HandleAction();
                this.UpdateWebServicesGrid();
            }
           
            // Mark button as async
            ScriptManager.GetCurrent(this).RegisterAsyncPostBackControl(this.RefreshButton);
        }

        #endregion

        #region Event handlers: controls

        /// <summary>
        /// When refresh web services grid is clicked
        /// </summary>
        protected void OnRefreshButtonClick(object sender, EventArgs e)
        {
            // This reloads the packages and the farm options, so changes saved in the edit dialog
            // appear without reloading the page.
            this.UpdateWebServicesGrid();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Updates the web services grid.
        /// </summary>
        protected void UpdateWebServicesGrid()
        {
            //
            // Load list of packages
            //
            var packages = SharePointHelper.GetPackages().OrderBy(p => p.Name);

            //
            // Load options
            //
            WebServiceOptionList webServiceOptionList = WebServiceOptionProvider.GetOptionsFromSharePointFarm();
            // Orphans are collected here and removed in a second loop, so the list is not changed
            // while the foreach enumerates it.
            WebServiceOptionList orphanWebServiceOptionList = new WebServiceOptionList();
            
            //
            // Merge options data
            //
            foreach (var option in webServiceOptionList)
            {
                var package = packages.FirstOrDefault(p => p.Name == option.ServiceName);
                if (package == null)
                {
                    // Orphan options - for which we do not have web service package.
                    orphanWebServiceOptionList.Add(option);
                }
                else
                {
                    // The farm-wide setting overrides the manifest's ServiceApplication value
                    // shown in the grid.
                    package.ServiceApplication = option.ApplicationProxy;
                }
            }

            //
            // Delete orphan options
            //
            foreach (var orphanOption in orphanWebServiceOptionList)
            {
                webServiceOptionList.Delete(orphanOption);
            }
            if (orphanWebServiceOptionList.Count > 0)
            {
                WebServiceOptionProvider.SetOptionsInSharePointFarm(webServiceOptionList);
            }

            //
            // Bind to Grid
            //
            this.WebServicesGrid.DataSource = packages;
            this.WebServicesGrid.DataBind();
        }

        /// <summary>
        /// Handles the action.
        /// </summary>
        protected void HandleAction()
        {
            // No action parameter means the page is only viewed.
            if (string.IsNullOrEmpty(this.Action))
            {
                return;
            }

            const string actionTestConnection = "testconnection";
            // The comparison is case-sensitive, so "TestConnection" is rejected as not valid.
            if (this.Action != actionTestConnection)
            {
                this.WriteErrorMessage("Action is not valid.");
                return;
            }

            if (string.IsNullOrEmpty(this.ServiceName))
            {
                this.WriteErrorMessage("Web service name is not valid.");
                return;
            }

            // 
            // Do action
            //
            if (this.Action == actionTestConnection)
            {
                this.HandleActionTestConnection();
            }
        }

        /// <summary>
        /// Handles action: test connection
        /// </summary>
        protected void HandleActionTestConnection()
        {
            //
            // Check package
            //
            PackageData packageData = SharePointHelper.GetPackages().FirstOrDefault(p => p.Name == ServiceName);
            if (packageData == null)
            {
                this.WriteErrorMessage("Web service with given name not found.");
                return;
            }

            // Only these two service types can be tested. Any other value stops the test before a
            // request is made.
            if ((packageData.WebServiceType != "Default") && (packageData.WebServiceType != "OData"))
            {
                this.WriteErrorMessage("Web service type is unknown and should be re-deployed.");
                return;
            }

            try
            {
                var uri = new Uri(SPAdministrationWebApplication.Local.Sites[0].Url);
                var infoReader = new ServiceInfoReader(
                    string.Format("{0}://{1}/_vti_bin/{2}.svc", uri.Scheme, uri.Host, packageData.Name), packageData.WebServiceType, string.Concat("I", packageData.Name));
                var info = infoReader.GetData();
                // Only the exact string "OK" counts as a passed test.
                if ((info != null) && (info.ConnectionTestResult == "OK"))
                {
                    this.WriteMessage(string.Format("SAP connection test for web service '{0}' successfully passed.", packageData.Name));
                }
                else
                {
                    this.WriteErrorMessage(string.Format("SAP connection test for web service '{0}' failed. [{1}]", packageData.Name, info == null ? null : info.ConnectionTestResult));
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is shown to the
                // administrator.
                this.WriteErrorMessage(string.Format("An error occurred while retrieving the web service info. [{0}]", ex.ToString()));
            }
        }

        /// <summary>
        /// Writes the message.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void WriteMessage(string message)
        {
            // The br tags space the message on the page. A Label writes its Text without encoding,
            // so this markup takes effect.
            this.MessageLabel.Text = string.Format("<br>{0}<br><br>", message);
            this.MessageLabel.Visible = true;

            this.ErrorLabel.Text = string.Empty;
            this.ErrorLabel.Visible = false;
        }

        /// <summary>
        /// Writes the error message.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void WriteErrorMessage(string message)
        {
            // The two labels are mutually exclusive, so only the most recent message is shown.
            this.MessageLabel.Text = string.Empty;
            this.MessageLabel.Visible = false;

            this.ErrorLabel.Text = string.Format("<br>{0}<br><br>", message);
            this.ErrorLabel.Visible = true;
        }

        #endregion
    }
}
