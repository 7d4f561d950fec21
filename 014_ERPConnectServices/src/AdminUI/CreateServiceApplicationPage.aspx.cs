/*
 * Runs a dialog page that creates a new service application or edits an existing one, chosen by
 * whether ServiceApplicationID is empty. On the first GET, OnLoad fills the Secure Store list and,
 * when editing, loads the stored settings into the form. On postback, the custom validators check
 * only the fields that the selected connection and sign-on options need. OnApplicationPoolValidate
 * also gets or creates the application pool and keeps it in _applicationPool, which
 * OnOkButtonClick needs before it will do anything. OnOkButtonClick then either creates and
 * provisions the application and its proxy, rolling both back on failure, or rewrites the settings
 * of the existing one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

namespace ERPConnectServices.AdminUI
{
    public class CreateServiceApplicationPage : AdminUIPageBase
    {
        /// <summary>
        /// Set only by OnApplicationPoolValidate, and only when the postback came from the OK
        /// button. OnOkButtonClick does nothing while it is null, so validation must run before the
        /// click handler. The page object is rebuilt for every request, so the value never carries
        /// over from an earlier postback.
        /// </summary>
        private SPIisWebServiceApplicationPool _applicationPool;

        protected EncodedLiteral DialogTitle;
        protected EncodedLiteral DialogDescription;
        protected ValidationSummary ValidationSummary;
        protected InputFormTextBox ServiceApplicationNameTextBox;
        protected InputFormRequiredFieldValidator ServiceApplicationNameValidator;
        protected InputFormTextBox ClientTextBox;
        protected InputFormRequiredFieldValidator ClientValidator;
        protected InputFormTextBox LanguageTextBox;
        protected InputFormRequiredFieldValidator LanguageValidator;
        protected InputFormRadioButton UseApplicationServerRadioButton;
        protected InputFormTextBox HostTextBox;
        protected CustomValidator HostValidator;
        protected InputFormTextBox SystemNumberTextBox;
        protected CustomValidator SystemNumberValidator;
        protected InputFormRadioButton UseLoadBalacingRadioButton;
        protected InputFormTextBox MessageServerTextBox;
        protected CustomValidator MessageServerValidator;
        protected InputFormTextBox GroupTextBox;
        protected CustomValidator GroupValidator;
        protected InputFormTextBox SIDTextBox;
        protected CustomValidator SIDValidator;
        protected InputFormRadioButton SSOSecureStoreTypeRadioButton;
        protected Label SecureStoreMessageLabel;
        protected DropDownList SecureStoreApplicationsDropDownList;
        protected CustomValidator SecureStoreApplicationsDropDownListValidator;
        protected InputFormRadioButton SSOTicketUrlTypeRadioButton;
        protected InputFormTextBox SSOTicketUrlTextBox;
        protected CustomValidator SSOTicketUrlValidator;
        protected InputFormRadioButton SSOTicketTypeRadioButton;
        protected InputFormRadioButton SSOSNCTypeRadioButton;
        protected InputFormTextBox SNCPartnerNameTextBox;
        protected CustomValidator SNCPartnerNameValidator;
        protected InputFormRadioButton SSOUsernamePasswordTypeRadioButton;
        protected InputFormTextBox UsernameTextBox;
        protected CustomValidator UsernameValidator;
        protected InputFormTextBox PasswordTextBox;
        protected CustomValidator PasswordValidator;
        protected InputFormTextBox PasswordRepeatedTextBox;
        protected CustomValidator PasswordRepeatedValidator;
        protected UserControl ApplicationPoolSection;
        protected CustomValidator ApplicationPoolValidator;
        protected CheckBox DefaultServiceApplicationCheckBox;

        /// <summary>
        /// Casts the page's master to DialogMaster, so the page only works under that master; any
        /// other master throws InvalidCastException wherever the OK button is reached.
        /// </summary>
        protected DialogMaster DialogMaster { get { return (DialogMaster)this.Page.Master; } }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The handler is attached on every request, including postbacks, so ASP.NET can route
            // the OK button's click event to OnOkButtonClick.
            DialogMaster.OkButton.Click += new EventHandler(OnOkButtonClick);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs only on the first GET, so the list binding and the stored values are not
            // reapplied over what the user typed on later postbacks.
            if (!this.Page.IsPostBack)
            {
                try
                {
                    // A null or empty result is turned into an exception, so it falls into the
                    // same fallback as a failed lookup.
                    List<string> applications = SecureStore.GetAllAppropriableApplications();

                    if (applications == null || applications.Count == 0)
                        throw new InvalidOperationException("Applications not available.");

                    // Sorts the names in place so the drop-down shows them alphabetically, for
                    // example "b", "a", "c" becomes "a", "b", "c".
                    applications.Sort();

                    SecureStoreMessageLabel.Visible = false;

                    SecureStoreApplicationsDropDownList.Visible = true;
                    SecureStoreApplicationsDropDownList.DataSource = applications;
                    SecureStoreApplicationsDropDownList.DataBind();
                }
                catch (Exception)
                {
                    // Any failure, including an empty application list, logs the message and
                    // switches the form to the username and password option, so the sign-on
                    // section always has a usable choice selected.
                    LoggingService.WriteTrace(TraceSeverity.Unexpected, ServerMessages.CreateServiceApplication_SecureStoreErrorFormat);

                    SSOUsernamePasswordTypeRadioButton.Checked = true;

                    SecureStoreApplicationsDropDownList.Visible = false;

                    SecureStoreMessageLabel.Visible = true;
                    SecureStoreMessageLabel.CssClass = "ms-error";
                    SecureStoreMessageLabel.Text = ServerMessages.CreateServiceApplication_SecureStoreErrorFormat;
                }

                // A non-empty ID means an existing application is being edited. This runs after
                // the drop-down is bound, because PopulateSettings may select one of its items.
                if (ServiceApplicationID != Guid.Empty)
                {
                    ERPConnectServiceApplication serviceApplication = GetServiceApplication();

                    // The read-permission check must pass before any stored setting, including the
                    // password, is written into the form.
                    if (!AdminUIHelper.HasUserReadPermissionForCurrentPage(serviceApplication))
                        SPUtility.HandleAccessDenied(new UnauthorizedAccessException(ServerMessages.CreateServiceApplication_UnauthorizedAccessException));

                    // Called only first time, during GET request.
                    PopulateSettings(serviceApplication);
                }
                else
                {
                    // Only a new application gets the creation text on the OK button; in edit mode
                    // the button keeps the text set elsewhere.
                    DialogMaster.OkButton.Text = ServerMessages.CreateServiceApplication_OkButtonText;
                }
            }
        }

        /// <summary>
        /// Shared server handler for the host, system number, message server, group and SID
        /// validators. It uses the validator's ID to decide whether its field is required under the
        /// selected connection type. A field that is blank or whitespace only fails only when that
        /// type needs it. For example, with load balancing selected, an empty host passes, but an
        /// empty SID fails.
        /// </summary>
        protected void OnConnectionDataValidate(object source, ServerValidateEventArgs e)
        {
            CustomValidator validator = (CustomValidator)source;

            // Runs only while the argument is still valid, so a field already failed is left as it
            // is.
            if (e != null && e.IsValid)
            {
                if (UseApplicationServerRadioButton.Checked)
                {
                    string validatorId = validator.ID;

                    // These ID strings must match the validator IDs declared in the page markup;
                    // renaming a validator there without updating this check silently removes the
                    // requirement.
                    if ((validatorId == "HostValidator" || validatorId == "SystemNumberValidator") &&
                            (string.IsNullOrEmpty(e.Value) || e.Value.Trim().Length == 0))
                    {
                        e.IsValid = false;
                        return;
                    }
                }
                else if (UseLoadBalacingRadioButton.Checked)
                {
                    string validatorID = validator.ID;

                    if ((validatorID == "MessageServerValidator" || 
                            validatorID == "GroupValidator" || 
                                validatorID == "SIDValidator") && (string.IsNullOrEmpty(e.Value) || e.Value.Trim().Length == 0))
                    {
                        e.IsValid = false;
                        return;
                    }
                }
                else
                {
                    // With neither connection radio button checked, every validator using this
                    // handler fails, so the page cannot be submitted without a connection type.
                    e.IsValid = false;
                }
            }
        }

        /// <summary>
        /// Shared server handler for all sign-on field validators. The checked sign-on radio button
        /// decides which validator IDs require a non-blank value. The ticket option needs no extra
        /// field, so every validator passes under it. If no sign-on option is checked at all, every
        /// validator fails.
        /// </summary>
        protected void OnSingleSignOnValidate(object source, ServerValidateEventArgs e)
        {
            CustomValidator validator = (CustomValidator)source;

            if (e != null && e.IsValid)
            {
                if (SSOSecureStoreTypeRadioButton.Checked)
                {
                    string validatorID = validator.ID;

                    // With Secure Store selected, the drop-down's selected value must be present;
                    // when the list was hidden because loading failed, this validator fails.
                    if (validatorID == "SecureStoreApplicationsDropDownListValidator" &&
                        (string.IsNullOrEmpty(e.Value) || e.Value.Trim().Length == 0))
                    {
                        e.IsValid = false;
                        return;
                    }
                }
                else if (SSOTicketUrlTypeRadioButton.Checked)
                {
                    string validatorID = validator.ID;

                    if (validatorID == "SSOTicketUrlValidator" && (string.IsNullOrEmpty(e.Value) || e.Value.Trim().Length == 0))
                    {
                        e.IsValid = false;
                        return;
                    }
                }
                else if (SSOTicketTypeRadioButton.Checked) 
                {
                    // NOP.
                }
                else if (SSOSNCTypeRadioButton.Checked)
                {
                    string validatorID = validator.ID;

                    if (validatorID == "SNCPartnerNameValidator" && (string.IsNullOrEmpty(e.Value) || e.Value.Trim().Length == 0))
                    {
                        e.IsValid = false;
                        return;
                    }
                }
                else if (SSOUsernamePasswordTypeRadioButton.Checked)
                {
                    string validatorId = validator.ID;

                    if ((validatorId == "UsernameValidator" || validatorId == "PasswordValidator") &&
                        (string.IsNullOrEmpty(e.Value) || e.Value.Trim().Length == 0))
                    {
                        e.IsValid = false;
                        return;
                    }

                    // The repeated password is compared untrimmed with the password box text. For
                    // example, "abc " against "abc" fails even though both are non-blank.
                    if (validatorId == "PasswordRepeatedValidator" && (string.IsNullOrEmpty(e.Value) || 
                        e.Value.Trim().Length == 0 || e.Value != PasswordTextBox.Text))
                    {
                        e.IsValid = false;
                        return;
                    }
                }
                else
                {
                    // Reached only when none of the five sign-on radio buttons is checked.
                    e.IsValid = false;
                }
            }
        }

        /// <summary>
        /// Validates the application pool section and, as a side effect, obtains the pool that
        /// OnOkButtonClick uses. The pool is fetched or created only when the OK button raised the
        /// postback, so other postbacks never create a pool.
        /// </summary>
        protected void OnApplicationPoolValidate(object source, ServerValidateEventArgs e)
        {
            if (e != null && e.IsValid)
            {
                string okButtonUniqueID = DialogMaster.OkButton.UniqueID;
                // __EVENTTARGET is the form field that ASP.NET postback script fills with the
                // UniqueID of the control raising the event.
                string eventTarget = Request.Params["__EVENTTARGET"];
                if (!string.IsNullOrEmpty(eventTarget) && eventTarget == okButtonUniqueID)
                {
                    try
                    {
                        var applicationPoolSection = ApplicationPoolSection as IisWebServiceApplicationPoolSection;
                        // If the section control is not an IisWebServiceApplicationPoolSection,
                        // the pool stays null; validation still passes, but the OK handler then
                        // does nothing.
                        _applicationPool = applicationPoolSection == null ? null : applicationPoolSection.GetOrCreateApplicationPool();
                    }
                    catch (Exception exception)
                    {
                        // A duplicate-object error is reported as a name already in use; any other
                        // failure gets the generic message. Either way the validator fails and the
                        // page is not processed.
                        if (exception is SPDuplicateObjectException)
                        {
                            ApplicationPoolValidator.ErrorMessage = ServerMessages.CreateServiceApplication_ApplicationPoolNameInUse;
                        }
                        else
                        {
                            ApplicationPoolValidator.ErrorMessage = ServerMessages.CreateServiceApplication_ApplicationPoolUnknownError;
                        }
                        e.IsValid = false;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when every validator passed and a pool was obtained. An empty
        /// ServiceApplicationID leads to the create path, and any other ID leads to the update path
        /// for the existing application.
        /// </summary>
        protected void OnOkButtonClick(object sender, EventArgs e)
        {
            if (Page.IsValid && _applicationPool != null)
            {
                // New service application.
                if (ServiceApplicationID == Guid.Empty)
                {
                    ERPConnectServiceApplication serviceApplication = null;
                    ERPConnectServiceApplicationProxy serviceApplicationProxy = null;

                    // The long-operation wrapper shows a progress page while the application and
                    // proxy are created.
                    using (SPLongOperation longOperation = new SPLongOperation(this.Page))
                    {
                        longOperation.Begin();
                        try
                        {
                            // The trimmed name is used both for the application and, further down,
                            // for its proxy.
                            string name = ServiceApplicationNameTextBox.Text.Trim();

                            serviceApplication = ERPConnectServiceApplication.Create(name, ERPConnectService.Local, _applicationPool);

                            if (serviceApplication == null)
                                throw new InvalidOperationException("Unable to create ERPConnectServiceApplication.");

                            serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPClient.Key, ClientTextBox.Text);

                            serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key, LanguageTextBox.Text);

                            // The connection type is stored as "A" when the application server
                            // option is checked and as "M" otherwise. PopulateSettings reads "A"
                            // back to restore the radio button.
                            serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key,
                                                                        UseApplicationServerRadioButton.Checked ? "A" : "M");

                            // Only the fields of the chosen connection type are stored; the others
                            // are not written for a new application.
                            if (UseApplicationServerRadioButton.Checked)
                            {
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPHost.Key, HostTextBox.Text);
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key, SystemNumberTextBox.Text);
                            }
                            else
                            {
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key, MessageServerTextBox.Text);
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPGroup.Key, GroupTextBox.Text);
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPSID.Key, SIDTextBox.Text);
                            }

                            // Falls through to Secure Store when none of the other four options is
                            // checked. The type strings here must match the case labels in
                            // PopulateSettings, or an edit would fall into its default branch.
                            if (SSOTicketUrlTypeRadioButton.Checked)
                            {
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "TicketUrl");
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOTicketURL.Key, SSOTicketUrlTextBox.Text);
                            }
                            else if (SSOTicketTypeRadioButton.Checked)
                            {
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "Ticket");
                            }
                            else if (SSOSNCTypeRadioButton.Checked)
                            {
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "SNC");
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SNCPartnerName.Key, SNCPartnerNameTextBox.Text);
                            }
                            else if (SSOUsernamePasswordTypeRadioButton.Checked)
                            {
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "UsernamePwd");
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.Username.Key, UsernameTextBox.Text);
                                // The extra true argument is passed only for the two password
                                // settings, and PopulateSettings reads them back with the same
                                // flag.
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.Password.Key, PasswordTextBox.Text, true);
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.PasswordRepeated.Key, PasswordRepeatedTextBox.Text, true);
                            }
                            else
                            {
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "SecureStore");
                                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SecureStoreApplicationID.Key, SecureStoreApplicationsDropDownList.SelectedValue);
                            }

                            // The application is saved and provisioned before the proxy is
                            // created, because the proxy is built against this application object.
                            serviceApplication.Update(true);
                            serviceApplication.Provision();

                            serviceApplicationProxy = (ERPConnectServiceApplicationProxy)ERPConnectService.Local.CreateProxy(name, true, serviceApplication, null);

                            if (serviceApplicationProxy == null)
                                throw new InvalidOperationException("Failed to cretae proxy ERPConnectServiceApplicationProxy.");

                            serviceApplicationProxy.Update(true);
                            serviceApplicationProxy.Provision();

                            // The proxy is marked as the default only when the box is checked,
                            // then saved again so the change is stored.
                            if (DefaultServiceApplicationCheckBox.Checked)
                            {
                                ServiceHelper.SetDefaultServiceApplicationProxy(serviceApplicationProxy);
                            }

                            serviceApplicationProxy.Update(true);

                            // Closes the dialog by calling commitPopup in the parent page once
                            // everything has succeeded.
                            longOperation.EndScript("window.frameElement.commitPopup();");
                        }
                        catch (ThreadAbortException)
                        {
                            // NOP.
                        }
                        catch (Exception ex)
                        {
                            // Rolls back in reverse order of creation, proxy first and then the
                            // application. Each step runs only for an object that was actually
                            // created, so a failure in Create leaves nothing to remove.
                            if (serviceApplicationProxy != null)
                            {
                                serviceApplicationProxy.Unprovision();
                                serviceApplicationProxy.Delete();
                            }

                            if (serviceApplication != null)
                            {
                                serviceApplication.Unprovision();
                                serviceApplication.Delete();
                            }

                            LoggingService.WriteTrace(TraceSeverity.Unexpected, ex.Message);
                            // The error page shows the exception message and stack trace through
                            // the format string.
                            SPUtility.TransferToErrorPage(string.Format(ServerMessages.CreateServiceApplication_ErrorMessageFormat, ex.Message, ex.StackTrace));
                        }
                    }
                }
                // Update.
                else
                {
                    // The update path saves the form values on the existing application and then
                    // ends the response with the popup-closing script.
                    try
                    {
                        ERPConnectServiceApplication serviceApplication = GetServiceApplication();
                        UpdateSettings(serviceApplication);

                        // UpdateSettings only changes the settings in memory; this call stores
                        // them.
                        serviceApplication.Update(true);

                        SendResponseForPopUI();
                    }
                    catch (ThreadAbortException)
                    {
                        // NOP.
                    }
                    catch (Exception ex)
                    {
                        LoggingService.WriteTrace(TraceSeverity.Unexpected, ex.Message);
                        SPUtility.TransferToErrorPage(string.Format(ServerMessages.CreateServiceApplication_ErrorMessageFormat, ex.Message, ex.StackTrace));
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the application by ServiceApplicationID. On any failure it logs and calls
        /// RedirectToErrorPage, and returns null if execution comes back from that call. Callers
        /// pass the result on without checking it: PopulateSettings throws on null itself, and the
        /// update path hands it to UpdateSettings, which does the same.
        /// </summary>
        protected ERPConnectServiceApplication GetServiceApplication()
        {
            try
            {
                return AdminUIHelper.GetServiceApplication(ServiceApplicationID);
            }
            catch (Exception)
            {
                LoggingService.WriteTrace(TraceSeverity.Unexpected, ServerMessages.CreateServiceApplication_ServiceApplicationCreationFailed);
                RedirectToErrorPage(ServerMessages.CreateServiceApplication_ServiceApplicationCreationFailed);
            }

            return null;
        }

        /// <summary>
        /// Copies the stored settings into the form controls for editing. Any exception, including
        /// a null application, is logged and sent to the error page.
        /// </summary>
        protected void PopulateSettings(ERPConnectServiceApplication serviceApplication)
        {
            try
            {
                if (serviceApplication == null)
                    throw new ArgumentNullException("serviceApplication");

                ServiceApplicationNameTextBox.Text = serviceApplication.Name;
                // The name cannot be changed when editing; only the settings below are updated
                // later.
                ServiceApplicationNameTextBox.Enabled = false;

                ClientTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPClient.Key);
                LanguageTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key);

                // Any stored value other than "A", including a missing one, selects load balancing
                // through the line that follows.
                UseApplicationServerRadioButton.Checked = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key) == "A";

                // The fields of both connection types are filled whichever one is selected, so
                // switching the radio button shows any values stored earlier.
                HostTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPHost.Key);
                SystemNumberTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key);

                UseLoadBalacingRadioButton.Checked = !UseApplicationServerRadioButton.Checked;

                MessageServerTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key);
                GroupTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPGroup.Key);
                SIDTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SAPSID.Key);

                string ssoType = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SSOType.Key);
                // Exactly one sign-on radio button is checked in every branch, so the validators
                // and the save logic always find a selected option.
                switch (ssoType)
                {
                    case "SecureStore":
                        {
                            SSOSecureStoreTypeRadioButton.Checked = true;
                            SSOTicketUrlTypeRadioButton.Checked = false;
                            SSOTicketTypeRadioButton.Checked = false;
                            SSOSNCTypeRadioButton.Checked = false;
                            SSOUsernamePasswordTypeRadioButton.Checked = false;

                            // The stored ID must be one of the names bound to the drop-down in
                            // OnLoad. Otherwise setting SelectedValue throws, and the page goes to
                            // the error page.
                            SecureStoreApplicationsDropDownList.SelectedValue = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SecureStoreApplicationID.Key);

                            break;
                        }
                    case "TicketUrl":
                        {
                            SSOSecureStoreTypeRadioButton.Checked = false;
                            SSOTicketUrlTypeRadioButton.Checked = true;
                            SSOTicketTypeRadioButton.Checked = false;
                            SSOSNCTypeRadioButton.Checked = false;
                            SSOUsernamePasswordTypeRadioButton.Checked = false;

                            SSOTicketUrlTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SSOTicketURL.Key);

                            break;
                        }
                    case "Ticket":
                        {
                            SSOSecureStoreTypeRadioButton.Checked = false;
                            SSOTicketUrlTypeRadioButton.Checked = false;
                            SSOTicketTypeRadioButton.Checked = true;
                            SSOSNCTypeRadioButton.Checked = false;
                            SSOUsernamePasswordTypeRadioButton.Checked = false;

                            break;
                        }
                    case "SNC":
                        {
                            SSOSecureStoreTypeRadioButton.Checked = false;
                            SSOTicketUrlTypeRadioButton.Checked = false;
                            SSOTicketTypeRadioButton.Checked = false;
                            SSOSNCTypeRadioButton.Checked = true;
                            SSOUsernamePasswordTypeRadioButton.Checked = false;

                            SNCPartnerNameTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.SNCPartnerName.Key);

                            break;
                        }
                    case "UsernamePwd":
                        {
                            SSOSecureStoreTypeRadioButton.Checked = false;
                            SSOTicketUrlTypeRadioButton.Checked = false;
                            SSOTicketTypeRadioButton.Checked = false;
                            SSOSNCTypeRadioButton.Checked = false;
                            SSOUsernamePasswordTypeRadioButton.Checked = true;

                            UsernameTextBox.Text = serviceApplication.GetSettingInternal(ERPConnectServiceSettings.Username.Key);
                            // The passwords are written as the rendered value attribute rather
                            // than as Text, so the stored values are emitted into the page's input
                            // elements.
                            PasswordTextBox.Attributes.Add("value", serviceApplication.GetSettingInternal(ERPConnectServiceSettings.Password.Key, true));
                            PasswordRepeatedTextBox.Attributes.Add("value", serviceApplication.GetSettingInternal(ERPConnectServiceSettings.PasswordRepeated.Key, true));

                            break;
                        }
                    // An unknown or missing sign-on type falls back to username and password, with
                    // empty fields, so the user has to enter them again.
                    default:
                        {
                            SSOSecureStoreTypeRadioButton.Checked = false;
                            SSOTicketUrlTypeRadioButton.Checked = false;
                            SSOTicketTypeRadioButton.Checked = false;
                            SSOSNCTypeRadioButton.Checked = false;
                            SSOUsernamePasswordTypeRadioButton.Checked = true;

                            UsernameTextBox.Text = string.Empty;
                            PasswordTextBox.Text = string.Empty;
                            PasswordRepeatedTextBox.Text = string.Empty;

                            break;
                        }
                }

                (ApplicationPoolSection as IisWebServiceApplicationPoolSection).SetSelectedApplicationPool(serviceApplication.ApplicationPool);
            }
            catch (Exception)
            {
                LoggingService.WriteTrace(TraceSeverity.Unexpected, ServerMessages.CreateServiceApplication_UnableToPopulateSettings);
                RedirectToErrorPage(ServerMessages.CreateServiceApplication_UnableToPopulateSettings);
            }
        }

        /// <summary>
        /// Writes the form values onto an existing application without saving it; the caller stores
        /// them with Update. Settings of the connection type not chosen are deleted, and the
        /// sign-on settings are cleared before the chosen ones are written, so values from a
        /// previous type do not stay behind.
        /// </summary>
        protected void UpdateSettings(ERPConnectServiceApplication serviceApplication)
        {
            try
            {
                if (serviceApplication == null)
                    throw new ArgumentNullException("serviceApplication");

                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPClient.Key, ClientTextBox.Text);
                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key, LanguageTextBox.Text);

                // Uses the same "A"/"M" encoding as the create path and PopulateSettings.
                serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key, UseApplicationServerRadioButton.Checked ? "A" : "M");

                if (UseApplicationServerRadioButton.Checked)
                {
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPHost.Key, HostTextBox.Text);
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key, SystemNumberTextBox.Text);
                    serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key);
                    serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.SAPGroup.Key);
                    serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.SAPSID.Key);
                }
                else
                {
                    serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.SAPHost.Key);
                    serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key);
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key, MessageServerTextBox.Text);
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPGroup.Key, GroupTextBox.Text);
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SAPSID.Key, SIDTextBox.Text);
                }

                // Clears the Secure Store, SNC, username and both password settings before one
                // option's values are written below.
                serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.SecureStoreApplicationID.Key);
                serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.SNCPartnerName.Key);
                serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.Username.Key);
                serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.Password.Key);
                serviceApplication.DeleteSettingInternal(ERPConnectServiceSettings.PasswordRepeated.Key);

                if (SSOTicketUrlTypeRadioButton.Checked)
                {
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "TicketUrl");
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOTicketURL.Key, SSOTicketUrlTextBox.Text);
                }
                else if (SSOTicketTypeRadioButton.Checked)
                {
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "Ticket");
                }
                else if (SSOSNCTypeRadioButton.Checked)
                {
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "SNC");
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SNCPartnerName.Key, SNCPartnerNameTextBox.Text);
                }
                else if (SSOUsernamePasswordTypeRadioButton.Checked)
                {
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "UsernamePwd");
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.Username.Key, UsernameTextBox.Text);
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.Password.Key, PasswordTextBox.Text, true);
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.PasswordRepeated.Key, PasswordRepeatedTextBox.Text, true);
                }
                else
                {
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "SecureStore");
                    serviceApplication.UpdateSettingInternal(ERPConnectServiceSettings.SecureStoreApplicationID.Key, SecureStoreApplicationsDropDownList.SelectedValue);
                }

                // Changes the default only when the box is checked. An unchecked box leaves the
                // current default as it is, and so does a box checked when no default proxy exists
                // yet.
                if (DefaultServiceApplicationCheckBox.Checked)
                {
                    ERPConnectServiceApplicationProxy defaultServiceApplicationProxy = ServiceHelper.GetDefaultServiceApplicationProxy();

                    // Proxies are matched by name, and this relies on the proxy sharing the
                    // application's name, as the create path sets it up.
                    if (defaultServiceApplicationProxy != null &&
                        defaultServiceApplicationProxy.Name != serviceApplication.Name)
                    {
                        ERPConnectServiceApplicationProxy serviceApplicationProxy = ServiceHelper.GetServiceApplicationProxy(serviceApplication.Name);
                        if (serviceApplicationProxy != null)
                        {
                            ServiceHelper.SetDefaultServiceApplicationProxy(serviceApplicationProxy);
                        }
                    }
                }
            }
            catch (Exception)
            {
                LoggingService.WriteTrace(TraceSeverity.Unexpected, ServerMessages.CreateServiceApplication_UnableToUpdateSettings);
                RedirectToErrorPage(ServerMessages.CreateServiceApplication_UnableToUpdateSettings);
            }
        }

        /// <summary>
        /// Writes the popup-closing script and ends the response. Response.End raises
        /// ThreadAbortException, which the caller in OnOkButtonClick catches.
        /// </summary>
        protected void SendResponseForPopUI()
        {
            //This method is used for sending properly formatted script response to the client. 
            //Scenario: User click OK button to close propUI, so we need to commit propUI. 
            Context.Response.Write("<script type='text/javascript'>window.frameElement.commitPopup();</script>");
            // Flushing sends the script to the client before the response is ended.
            Context.Response.Flush();
            Context.Response.End();
        }
    }
}
