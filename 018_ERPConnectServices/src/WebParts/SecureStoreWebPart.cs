/*
 * Web part that lets the current user view and set the user name and password stored for one
 * configured Secure Store target application. The application is chosen through
 * TargetApplicationEditorPart and kept in the shared TargetApplicationName property.
 * CreateChildControls reads the stored pair, shows the user name and builds a form.
 * OnUpdateButtonClick validates the form and writes the pair for each of the user's claims through
 * SecureStore. It then resets ChildControlsCreated so the controls are rebuilt, and status
 * messages reach that rebuild through the _okMessage and _errorMessage fields.
 */
using ERPConnectServices.WebParts;
using Microsoft.Office.SecureStoreService.Server;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration.Claims;
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ERPConnectServices.WebParts
{
    [ToolboxItemAttribute(false)]
    public class SecureStoreWebPart : WebPart
    {
        private string _targetApplicationName;
        private TextBox _usernameTextBox;
        private TextBox _passwordTextBox;
        private TextBox _pwRepeatTextBox;
        private string _okMessage;
        private string _errorMessage;
        /// <summary>
        /// Caches the pair read while building controls; the click handler nulls it after a write
        /// so the rebuild reads the new value.
        /// </summary>
        private Credential _credential;

        /// <summary>
        /// Hidden from the standard property pane and shared across users; it is set through the
        /// editor part returned by CreateEditorParts.
        /// </summary>
        [WebBrowsable(false)]
        [Personalizable(PersonalizationScope.Shared)]
        [LocalizedWebDisplayName("SecureStoreWebPartTargetApplicationNameDisplayName")]
        [LocalizedWebDescription("SecureStoreWebPartTargetApplicationNameDescription")]
        public string TargetApplicationName
        {
            get
            {
                return _targetApplicationName;
            }

            set
            {
                _targetApplicationName = value;
            }
        }

        /// <summary>
        /// Exposes the web part itself as the object whose browsable properties editors work with.
        /// </summary>
        public override object WebBrowsableObject
        {
            get
            {
                return this;
            }
        }

        public override EditorPartCollection CreateEditorParts()
        {
            // The ID suffix keeps the editor part's ID distinct for each web part instance.
            return new EditorPartCollection(new[] { new TargetApplicationEditorPart() { ID = ID + "_TargetApplicationEditorPart" } });
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            try
            {
                // Until an application is selected, only a not-configured message is shown and no
                // form or button is built.
                if (string.IsNullOrEmpty(TargetApplicationName))
                {
                    Controls.Add(new LiteralControl(ResourceHelper.GetLocalizedString("SecureStoreWebPartNotConfigured")));
                }
                else
                {
                    bool credentialsMissing = false;
                    try
                    {
                        // The store is read only when nothing is cached; after a successful update
                        // _credential is null again, forcing a fresh read.
                        if (_credential == null)
                        {
                            _credential = SecureStore.GetCredentials(
                                TargetApplicationName, 
                                new SecureStoreProvider()
                                {
                                    Context = SPServiceContext.Current
                                });
                        }

                        // The user name is HTML-encoded before it goes into the localized format
                        // string.
                        Controls.Add(new LiteralControl(string.Format("<p>{0}</p>", string.Format(ResourceHelper.GetLocalizedString("SecureStoreWebPartCredentialAvailableFormat"), HttpUtility.HtmlEncode(_credential.UserName)))));
                    }
                    catch (Exception exception)
                    {
                        // Two cases count as missing credentials: the store reports none, or
                        // GetCredentials rejected an empty user name or password, recognized by
                        // its message text. Anything else, including a failed application check,
                        // is rethrown to the outer catch.
                        if (exception is SecureStoreServiceCredentialsNotFoundException || (exception is InvalidOperationException && exception.Message.Contains("SAP credentials are not valid")))
                        {
                            // No credentials were found, so the button below shows the add text.
                            credentialsMissing = true;
                            Controls.Add(new LiteralControl(string.Format("<p>{0}</p>", ResourceHelper.GetLocalizedString("SecureStoreWebPartCredentialNotAvailable"))));
                        }
                        else
                        {
                            throw;
                        }
                    }

                    // Messages set by the click handler appear once above the form and are cleared
                    // at the end of this block.
                    if (_okMessage != null)
                    {
                        this.Controls.Add(new LiteralControl(string.Format("<p style=\"color:green;\">{0}</p>", _okMessage)));
                    }

                    if (_errorMessage != null)
                    {
                        this.Controls.Add(new LiteralControl(string.Format("<p style=\"color:red;\">{0}</p>", _errorMessage)));
                    }                    

                    // Username
                    Controls.Add(new LiteralControl(string.Format("{0}<br>", ResourceHelper.GetLocalizedString("SecureStoreWebPartUsername"))));
                    _usernameTextBox = new TextBox();
                    _usernameTextBox.ID = ID + "_UsernameTextBox";
                    _usernameTextBox.Width = 140;
                    // The user name box is prefilled with the stored value, while both password
                    // boxes start empty.
                    _usernameTextBox.Text = _credential != null ? _credential.UserName : string.Empty;
                    Controls.Add(_usernameTextBox);

                    // Password
                    Controls.Add(new LiteralControl(string.Format("<br>{0}<br>", ResourceHelper.GetLocalizedString("SecureStoreWebPartPassword"))));
                    _passwordTextBox = new TextBox();
                    _passwordTextBox.ID = ID + "_PasswordTextBox";
                    _passwordTextBox.Width = 140;
                    _passwordTextBox.TextMode = TextBoxMode.Password;
                    Controls.Add(_passwordTextBox);

                    // Repeat password
                    Controls.Add(new LiteralControl(string.Format("<br>{0}<br>", ResourceHelper.GetLocalizedString("SecureStoreWebPartPasswordRepeat"))));
                    _pwRepeatTextBox = new TextBox();
                    _pwRepeatTextBox.ID = ID + "_PWRepeatTextBox";
                    _pwRepeatTextBox.Width = 140;
                    _pwRepeatTextBox.TextMode = TextBoxMode.Password;
                    Controls.Add(_pwRepeatTextBox);

                    Controls.Add(new LiteralControl("<br>"));
                    Button updateButton = new Button();
                    updateButton.ID = ID + "_UpdateButton";
                    // The button reads Add when no credentials were found and Update otherwise.
                    updateButton.Text = credentialsMissing ? ResourceHelper.GetLocalizedString("SecureStoreWebPartButtonAddText") : ResourceHelper.GetLocalizedString("SecureStoreWebPartButtonUpdateText");
                    updateButton.Click += OnUpdateButtonClick;
                    Controls.Add(updateButton);
                    // Clearing here means each message shows for one build only; the click handler
                    // sets a new one and forces a rebuild.
                    _okMessage = _errorMessage = null;
                }
            }
            catch (Exception ex)
            {
                // Any other failure replaces the rest of the form with the HTML-encoded exception
                // message.
                Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(ex.Message)));
            }
        }

        private void OnUpdateButtonClick(object sender, EventArgs e)
        {
            // Checks in order that the user name is present, the password is present, and the
            // repeat is present and equal to the password; only the first failure is reported.
            if (string.IsNullOrEmpty(_usernameTextBox.Text))
            {
                _errorMessage = ResourceHelper.GetLocalizedString("SecureStoreWebPartErrorUsernameRequired");
            }
            else if (string.IsNullOrEmpty(_passwordTextBox.Text))
            {
                _errorMessage = ResourceHelper.GetLocalizedString("SecureStoreWebPartErrorPasswordRequired");
            }
            else if (string.IsNullOrEmpty(_pwRepeatTextBox.Text) || _passwordTextBox.Text != _pwRepeatTextBox.Text)
            {
                _errorMessage = ResourceHelper.GetLocalizedString("SecureStoreWebPartErrorPasswordDoesNotMatch");
            }
            else
            {
                try
                {
                    // Update the current user's claims with the entered credentials
                    var currentUser = SPContext.Current.Web.CurrentUser;
                    // Storing the pair once per claim means a system account login that maps to
                    // several Windows accounts gets it under each of them; an empty claim list
                    // becomes an error.
                    var userClaims = SecureStore.GetUserClaims(currentUser);
                    if (userClaims == null || userClaims.Count == 0)
                    {
                        throw new SPException("Cannot create claims for current user.");
                    }

                    foreach (var claim in userClaims)
                    {
                        SecureStore.SetCredentials(TargetApplicationName, claim, _usernameTextBox.Text, _passwordTextBox.Text);
                    }

                    // Dropping the cached pair and clearing the boxes makes the rebuild show the
                    // newly stored user name, read back from the store.
                    _credential = null;
                    _okMessage = ResourceHelper.GetLocalizedString("SecureStoreWebPartOK");
                    _usernameTextBox.Text = _passwordTextBox.Text = _pwRepeatTextBox.Text = string.Empty;
                }
                catch (System.Exception ex)
                {
                    // Store errors become the red message, HTML-encoded.
                    _errorMessage = HttpUtility.HtmlEncode(ex.Message);
                }
            }

            // Marks the child controls as stale so they are built again before rendering, showing
            // the new message and state.
            ChildControlsCreated = false;
        }
    }
}
