using System;
using System.Linq;
using System.Web.UI;
using WebServiceDesigner;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using Microsoft.SharePoint;
using Microsoft.SharePoint.ApplicationPages;
using Microsoft.SharePoint.Administration;
using System.Web.UI.WebControls;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// SharePoint dialog for web service options admin UI.
    /// </summary>
    public class EditWebServiceOptionsDialogPage : GlobalAdminPageBase
    {
        #region Protected control fields

        protected ValidationSummary ValidationSummary;

        /// <summary>
        /// Input for SAP application proxy name
        /// </summary>
        protected global::Microsoft.SharePoint.WebControls.InputFormTextBox ApplicationProxyTextBox;
    
        /// <summary>
        /// Custom validator with some additional control over per-control error messages
        /// </summary>
        protected global::System.Web.UI.WebControls.CustomValidator ApplicationProxyTextBoxCustomValidator;
        
        #endregion

        #region Protected properties

        /// <summary>
        /// Gets the page dialog master.
        /// </summary>
        /// <value>The page dialog master.</value>
        protected global::Microsoft.SharePoint.WebControls.DialogMaster DialogMaster
        {
            // This cast assumes the page runs under the dialog master page. Under any other master
            // it throws.
            get { return (global::Microsoft.SharePoint.WebControls.DialogMaster)this.Page.Master; }
        }

        /// <summary>
        /// Service name (taken from query string)
        /// </summary>
        protected string ServiceName
        {
            get
            {
                // A missing parameter gives an empty string, never null, so callers only need the
                // whitespace check.
                if (Request.QueryString.Count > 0 && (Request.QueryString["serviceName"] != null))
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

        /// <summary>
        /// OnInit. Adds events handlers.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The OK button belongs to the master page, not to this page's markup. Its handler is
            // attached in OnInit so it is in place before the postback raises the Click event.
            this.DialogMaster.OkButton.Click += new EventHandler(this.OnOkButtonClick);
        }

        /// <summary>
        /// OnLoad.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.Page.IsPostBack)
            {
                // This check runs only on the first request. OnOkButtonClick repeats it for
                // postbacks.
                if (this.ServiceName.IsNullOrWhiteSpace())
                {
                    throw new InvalidOperationException("Service name parameter is not defined.");
                }
                
                //
                // Retrieve options from SharePoint farm
                //
                WebServiceOption webServiceOption = WebServiceOptionProvider.GetOptionsFromSharePointFarm().FirstOrDefault(o => o.ServiceName == this.ServiceName);
                // A farm-wide entry takes precedence. The package manifest value is used only when
                // the farm holds no entry for this service.
                if (webServiceOption != null)
                {
                    this.ApplicationProxyTextBox.Text = webServiceOption.ApplicationProxy;
                }
                else
                {
                    //
                    // Fallback - retrieve options from XML manifest
                    //
                    PackageData packageData = SharePointHelper.GetPackages().FirstOrDefault(ws => ws.Name == this.ServiceName);
                    if (packageData != null)
                    {
                        this.ApplicationProxyTextBox.Text = packageData.ServiceApplication;
                    }
                    
                }

                // The caption is set only on the first request.
                this.DialogMaster.OkButton.Text = "Update";
            }
        }

        /// <summary>
        /// Handles the application proxy validate.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.ServerValidateEventArgs"/> instance containing the event data.</param>
        protected void OnApplicationProxyValidate(object source, ServerValidateEventArgs e)
        {
            var applicationProxyCustomValidator = (CustomValidator)source;
            // Input is valid. We can attempt to check the application proxy
            // This operation may take some time
            if ((e != null) && (e.IsValid))
            {
                // This runs only if the earlier validators passed. Empty or whitespace input skips
                // the proxy check and stays valid, so an empty proxy can be saved.
                try
                {
                    if (!ApplicationProxyTextBox.Text.IsNullOrWhiteSpace())
                    {
                        string testResult = string.Empty;
                        // On success the text box is overwritten with the returned value.
                        // OnOkButtonClick saves that value, not the text as typed.
                        if (SharePointHelper.IsApplicationProxyValid(this.ApplicationProxyTextBox.Text ?? string.Empty, out testResult))
                        {
                            // Successful check - we replace the input value
                            // with the value from the result.
                            this.ApplicationProxyTextBox.Text = testResult;
                        }
                        else
                        {
                            // Unsuccessful test - do not allow update.
                            e.IsValid = false;
                        }
                    }
                }
                catch
                {
                    // This replaces the validator's message only on an exception. A plain failed
                    // check keeps the message set in markup.
                    this.ApplicationProxyTextBoxCustomValidator.ErrorMessage = "Application Proxy validation could not be executed (see logs for more details)";
                    e.IsValid = false;
                }
            }
        }

        /// <summary>
        /// Called when [ok button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void OnOkButtonClick(object sender, EventArgs e)
        {
            // By this point the server validation, including the proxy check that may rewrite the
            // text box, has already run.
            if (this.Page.IsValid)
            {
                // This repeats the OnLoad check, which is skipped on postbacks.
                if (this.ServiceName.IsNullOrWhiteSpace())
                {
                    throw new InvalidOperationException("Service name parameter is not defined.");
                }

                // 
                // Edit values
                //
                WebServiceOptionList webServiceOptionList = WebServiceOptionProvider.GetOptionsFromSharePointFarm();
                // The whole farm list is read, changed and written back. Entries for other
                // services are kept, and an existing entry for this service is replaced rather
                // than duplicated.
                webServiceOptionList.AddOrReplace(new WebServiceOption(this.ServiceName, this.ApplicationProxyTextBox.Text));

                //
                // Save to property bag
                //
                WebServiceOptionProvider.SetOptionsInSharePointFarm(webServiceOptionList);

                this.SendResponseForPopUI();
            }
        }

        /// <summary>
        /// Sends OK response close modal dialog.
        /// </summary>
        protected void SendResponseForPopUI()
        {
            // commitPopup closes the modal dialog and reports success to the opener.
            this.Context.Response.Write("<script type='text/javascript'>window.frameElement.commitPopup();</script>");
            this.Context.Response.Flush();
            // Ending the response stops the page from rendering, so the client receives only the
            // script above.
            this.Context.Response.End();
        }
    }
}
