/*
 * Dialog page that takes an encoded license text, checks it and saves it into the farm's license
 * list, then closes the popup. The work happens in the custom validator. OnLicenseValidate parses
 * the text, merges it with LicenseList.AddOrReplace and stores the list. By the time
 * OnOkButtonClick runs, the license is already saved, so the click only closes the dialog, and
 * only when every validator on the page passed.
 */
#region Imports
using Microsoft.SharePoint;
using Microsoft.SharePoint.ApplicationPages;
using Microsoft.SharePoint.WebControls;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
#endregion Imports

namespace ERPConnectServices.AdminUI
{
    public class AddLicenseDialogPage : GlobalAdminPageBase
    {
        #region Controls
        protected ValidationSummary ValidationSummary;
        protected InputFormTextBox LicenseTextBox;
        protected InputFormRequiredFieldValidator LicenseTextBoxRequiredValidator;
        protected CustomValidator LicenseTextBoxCustomValidator;
        #endregion Controls

        #region Public Properties
        protected DialogMaster DialogMaster
        {
            get { return (DialogMaster)this.Page.Master; }
        }
        #endregion Public Properties

        #region Overrides
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Wired in OnInit so the handler is attached before postback events are raised for the
            // OK button of the dialog master page.
            DialogMaster.OkButton.Click += new EventHandler(this.OnOkButtonClick);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!this.Page.IsPostBack)
            {
                // Set only on the first request; view state keeps the button text on later
                // postbacks.
                DialogMaster.OkButton.Text = "Add License";
            }
        }
        #endregion Overrides

        #region Events
        protected void OnLicenseValidate(object source, ServerValidateEventArgs e)
        {
            CustomValidator validator = (CustomValidator)source;
            // Does nothing when the arguments are missing or an earlier check already marked the
            // value invalid.
            if (e != null && e.IsValid)
            {
                try
                {
                    // This constructor throws on text that is not valid base64 or does not hold
                    // exactly five fields, and that failure ends up in the catch below.
                    ERPConnectServices.Licensing.License license = new Licensing.License(this.LicenseTextBox.Text);

                    if (!license.IsValid)
                    {
                        LicenseTextBoxCustomValidator.ErrorMessage = "License is not valid";
                        e.IsValid = false;
                    }
                    else
                    {
                        ERPConnectServices.Licensing.LicenseList licenses = Licensing.LicenseProvider.GetLicensesFromSharePointFarm();
                        // AddOrReplace returns false only when a trial license would overwrite an
                        // unexpired non-trial license of the same product, so that case gets its
                        // own message.
                        if (!licenses.AddOrReplace(license))
                        {
                            LicenseTextBoxCustomValidator.ErrorMessage = "License cannot be replaced by trial license";
                            e.IsValid = false;
                        }
                        else
                        {
                            e.IsValid = true;
                            // Saving happens here, during validation, so a license that passes is
                            // already stored even before the OK click handler runs.
                            Licensing.LicenseProvider.SetLicensesFromSharePointFarm(licenses);
                        }
                    }
                }
                catch
                {
                    LicenseTextBoxCustomValidator.ErrorMessage = "License can not be processed and is not valid";
                    e.IsValid = false;
                }
            }
        }
        #endregion

        #region OnClick Events
        protected void OnOkButtonClick(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
                this.SendResponseForPopUI();
            }
        }

        protected void SendResponseForPopUI()
        {
            // Tells the hosting dialog frame to close with a commit result. The response is then
            // ended so nothing else of the page is rendered after the script.
            this.Context.Response.Write("<script type='text/javascript'>window.frameElement.commitPopup();</script>");
            this.Context.Response.Flush();
            this.Context.Response.End();
        }
        #endregion
    }
}
