/*
 * Builds the Secure Store web part and its editor part outside a page and drives them by hand:
 * Render forces the child controls to be built and joins their literal text, and Click fills the
 * three text boxes and raises the update button's postback. A fake HttpContext with a signed-in
 * user is set before the parts are built, and Dispose clears it after each test so no context
 * leaks into other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ERPConnectServices.WebParts;
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.Office.SecureStoreService.Server;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The Secure Store web part, driven by direct calls: Mono has no web part manager.
    /// </summary>
    public class WebPartTests : IDisposable
    {
        /// <summary>
        /// The text the control shows (its child controls are built on the first look-up).
        /// </summary>
        private static string Render(Control control)
        {
            // The lookup only triggers building the children; its result is ignored, and the
            // literals are joined in control order.
            control.FindControl("none");
            return string.Concat(control.Controls.OfType<LiteralControl>().Select(literal => literal.Text));
        }

        private static void Click(SecureStoreWebPart part, string username, string password, string repeat)
        {
            ((TextBox)part.FindControl("ss_UsernameTextBox")).Text = username;
            ((TextBox)part.FindControl("ss_PasswordTextBox")).Text = password;
            ((TextBox)part.FindControl("ss_PWRepeatTextBox")).Text = repeat;
            // Validation is switched off because no page runs the validators, so only the part's
            // own checks judge the input.
            var button = (Button)part.FindControl("ss_UpdateButton");
            button.CausesValidation = false;
            ((IPostBackEventHandler)button).RaisePostBackEvent(null);
        }

        [Fact]
        public void UserStoresSapCredentialsAndTheEditorListsTargetApplications()
        {
            string applicationId = "SAP-" + Guid.NewGuid().ToString("N");
            // A group target application with user name and password fields, given a new ID for
            // each run.
            MemorySecureStore.Current.CreateApplication(new TargetApplication { ApplicationId = applicationId, Type = TargetApplicationType.Group },
                new List<TargetApplicationField> { new TargetApplicationField { CredentialType = SecureStoreCredentialType.UserName }, new TargetApplicationField { CredentialType = SecureStoreCredentialType.Password } });
            // The user is a Windows login in claims-encoded form, which the part uses as the
            // current user.
            HttpContext.Current = new HttpContext(new HttpRequest(string.Empty, "http://portal/default.aspx", string.Empty), new HttpResponse(new StringWriter()))
            {
                User = new GenericPrincipal(new GenericIdentity("i:0#.w|contoso\\alice"), new string[0])
            };

            var part = new SecureStoreWebPart { ID = "ss" };
            // Without TargetApplicationName the part only reports that it is not configured.
            Assert.Contains("The web part is not configured", Render(part));

            part = new SecureStoreWebPart { ID = "ss", TargetApplicationName = applicationId };
            Assert.Contains("No SAP credentials are stored.", Render(part));
            // A mismatched repeat stores nothing and shows an error; the matching click then
            // stores the credentials, which the part reports both as the result of the action and
            // as the current state.
            Click(part, "ECSUSER", "Welcome1", "Welcome2");
            Assert.Contains("The passwords do not match.", Render(part));
            Click(part, "ECSUSER", "Welcome1", "Welcome1");
            string page = Render(part);
            Assert.Contains("The SAP credentials were stored.", page);
            Assert.Contains("SAP credentials are stored for the user 'ECSUSER'.", page);
            // Read back from the store to confirm the save.
            Assert.Equal("ECSUSER", SecureStore.GetCredentials(applicationId).UserName);

            // Building the editor's children fills its single drop-down with the store's target
            // applications.
            var editor = new TargetApplicationEditorPart();
            Render(editor);
            var list = editor.Controls.OfType<DropDownList>().Single();
            Assert.Contains(applicationId, list.Items.Cast<ListItem>().Select(item => item.Text));
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }
    }
}
