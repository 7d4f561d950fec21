/*
 * Drives the central administration pages of the service application through HTTP requests made by
 * the AdminPageFixture base, then checks the farm objects those requests changed. Get fetches a
 * page, and Post resubmits that page's form with the named button and alternating field name and
 * value pairs. The returned WebPage exposes Text, Html, Status and the posted Form values, with
 * Name mapping a short control name to its form field name. The tests create, reconfigure and
 * delete farm objects through the pages, so later assertions in a test read state written by
 * earlier requests.
 */
using System;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using ERPConnectServices.WebHost;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The service application dialog, the manage, test and objects pages, the
    /// server list, the version history and the test client, requested as a browser does.
    /// </summary>
    public class ServiceApplicationPageTests : AdminPageFixture
    {
        [Fact]
        public void DialogCreatesTheApplicationWithItsProxyAndEditSavesIt()
        {
            // Without an ID query parameter the dialog creates a new application, and its text
            // shows that no Secure Store target application can be offered at this point.
            WebPage dialog = Get(Pages + "CreateServiceApplication.aspx");
            Assert.Contains("No target application of the Secure Store service can be chosen", dialog.Text);
            // Fills every field the application server connection type needs, asks for a new pool
            // with the given name and ticks the default box; no ConnectionType is posted.
            WebPage done = Post(dialog, "OkButton", "ServiceApplicationNameTextBox", "Sales", "ClientTextBox", "800", "LanguageTextBox", "E",
                "HostTextBox", "localhost", "SystemNumberTextBox", "00", "UsernameTextBox", "ECSUSER", "PasswordTextBox", "Welcome1", "PasswordRepeatedTextBox", "Welcome1",
                "ApplicationPool", "CreateNewApplicationPool", "ApplicationPoolName", "Sales Pool", "DefaultServiceApplicationCheckBox", "on");
            // A successful save answers with a script that closes the popup, instead of showing
            // the form again with validator messages.
            Assert.Contains("window.frameElement.commitPopup();", done.Html);

            // Reads the application back from the farm, so each setting checked here was really
            // saved; the second argument true returns the password in the form it was entered.
            ERPConnectServiceApplication sales = ServiceHelper.GetServiceApplication("Sales");
            Assert.Equal(SPObjectStatus.Online, sales.Status);
            Assert.Equal("Sales Pool", sales.ApplicationPool.Name);
            Assert.Equal("localhost", sales.GetSettingInternal(ERPConnectServiceSettings.SAPHost.Key));
            Assert.Equal("Welcome1", sales.GetSettingInternal(ERPConnectServiceSettings.Password.Key, true));
            // The created proxy points at the application's own endpoint, and the ticked default
            // box made it the farm's default proxy.
            Assert.Equal(sales.Uri, ServiceHelper.GetServiceApplicationProxy("Sales").ServiceEndpointUri);
            Assert.Equal("Sales", ServiceHelper.GetDefaultServiceApplicationProxy().Name);

            // Passing the application's ID opens the same dialog in edit mode, which must load the
            // stored values back into the form, including the repeated password and the pool list.
            WebPage edit = Get(Pages + "CreateServiceApplication.aspx?ID=" + sales.Id);
            Assert.Equal("Sales", edit.Form[edit.Name("ServiceApplicationNameTextBox")]);
            // No ConnectionType was posted on create, yet the form selects the application server
            // option for the settings that were stored.
            Assert.Equal("UseApplicationServerRadioButton", edit.Form[edit.Name("ConnectionType")]);
            Assert.Equal("Welcome1", edit.Form[edit.Name("PasswordRepeatedTextBox")]);
            Assert.Equal("Sales Pool", edit.Form[edit.Name("ApplicationPools")]);
            // Switches to load balancing and ticket sign-on and posts only the message server
            // fields; host, system number and user are not sent again.
            Assert.Contains("commitPopup", Post(edit, "OkButton", "ConnectionType", "UseLoadBalacingRadioButton",
                "MessageServerTextBox", "localhost", "GroupTextBox", "PUBLIC", "SIDTextBox", "ECS", "SSOType", "SSOTicketTypeRadioButton").Html);
            // Fetched again, so the checks read the saved farm object and not the instance loaded
            // before the edit.
            sales = ServiceHelper.GetServiceApplication("Sales");
            // Load balancing is stored as M, and the ticket option as Ticket.
            Assert.Equal("M", sales.GetSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key));
            Assert.Equal("PUBLIC", sales.GetSettingInternal(ERPConnectServiceSettings.SAPGroup.Key));
            Assert.Equal("Ticket", sales.GetSettingInternal(ERPConnectServiceSettings.SSOType.Key));
            // Settings of the connection type and sign-on mode no longer in use are cleared to
            // null rather than kept.
            Assert.Null(sales.GetSettingInternal(ERPConnectServiceSettings.SAPHost.Key));
            Assert.Null(sales.GetSettingInternal(ERPConnectServiceSettings.Username.Key));
        }

        [Fact]
        public void ValidatorsRefuseMissingConnectionAndSignOnDataAndAPoolNameInUse()
        {
            WebPage dialog = Get(Pages + "CreateServiceApplication.aspx");
            // Leaves out host and system number and repeats a different password; with no
            // ConnectionType posted, the application server validators apply.
            WebPage refused = Post(dialog, "OkButton", "ServiceApplicationNameTextBox", "Sales", "ClientTextBox", "800", "LanguageTextBox", "E",
                "UsernameTextBox", "ECSUSER", "PasswordTextBox", "Welcome1", "PasswordRepeatedTextBox", "Welcome2");
            // Only validators for the chosen connection type and sign-on mode fire: the message
            // server check stays off, and the password check passes because a password was given
            // and only the repeat differs.
            Assert.Contains("Enter the application server.", refused.Text);
            Assert.Contains("Enter the system number.", refused.Text);
            Assert.Contains("Repeat the same password.", refused.Text);
            Assert.DoesNotContain("Enter the message server.", refused.Text);
            Assert.DoesNotContain("Enter the password.", refused.Text);

            // Switches to load balancing with SNC sign-on and asks for a new pool under a name
            // that already exists in the farm.
            refused = Post(dialog, "OkButton", "ServiceApplicationNameTextBox", "Sales", "ClientTextBox", "800", "LanguageTextBox", "E",
                "ConnectionType", "UseLoadBalacingRadioButton", "MessageServerTextBox", "localhost", "SSOType", "SSOSNCTypeRadioButton",
                "ApplicationPool", "CreateNewApplicationPool", "ApplicationPoolName", "Pool");
            // Group, system ID and SNC partner name are now required, while the application server
            // and SAP user fields are not checked.
            Assert.Contains("Enter the logon group.", refused.Text);
            Assert.Contains("Enter the system ID.", refused.Text);
            Assert.Contains("Enter the SNC partner name.", refused.Text);
            Assert.DoesNotContain("Enter the application server.", refused.Text);
            Assert.DoesNotContain("Enter the SAP user.", refused.Text);
            // The pool name clash is reported on the same page as the other refusals.
            Assert.Contains("Another ERPConnect Service Application Pool with this name already exists.", refused.Text);
            // Neither refused post may create the application.
            Assert.Null(ServiceHelper.GetServiceApplication("Sales"));
        }

        [Fact]
        public void ManageTestAndObjectsPagesTestProxiesAndChangeTheFarm()
        {
            // The manage and test pages call the application over WCF, so a host is opened at the
            // application's URI for the requests below and closed in finally, even when an
            // assertion fails.
            ServiceHostBase host = new ERPConnectServiceApplicationHostFactory().CreateServiceHost(typeof(ERPConnectServiceApplication).AssemblyQualifiedName, new[] { Application.Uri });
            host.Open();
            try
            {
                // The manage page links to the test page of this application.
                Assert.Contains("TestApplicationProxy.aspx?ID=" + Application.Id, Get(Pages + "ManageServiceApplication.aspx?ID=" + Application.Id).Html);
                // Test page URL up to the proxy ID; each request appends an ID and an action.
                string test = Pages + "TestApplicationProxy.aspx?ID=" + Application.Id + "&Name=ECS&ProxyID=";
                WebPage tested = Get(test + Proxy.Id + "&Action=Test");
                // The call reaches the service and returns its licence refusal, which the page
                // shows under the proxy name.
                Assert.Contains("Could not execute remote operation on application proxy ECS: No licenses available.", tested.Text);
                // The result page offers a second test that also pings SAP; the ampersand appears
                // encoded as &amp; in the HTML.
                Assert.Contains("Action=TestWithSAPPing&amp;ProxyID=" + Proxy.Id, tested.Html);
                Assert.Contains("Could not execute remote operation on application proxy ECS: No licenses available.", Get(test + Proxy.Id + "&Action=TestWithSAPPing").Text);
                // The application's ID is refused when passed where a proxy ID is expected.
                Assert.Contains("ID is not valid.", Get(test + Application.Id + "&Action=Test").Text);
            }
            finally
            {
                host.Close();
            }

            // A second, non-default proxy of the same application gives the objects page a proxy
            // to offer as a new default.
            var second = (ERPConnectServiceApplicationProxy)ERPConnectService.Local.CreateProxy("Second", true, Application, null);
            second.Update();
            string objects = Pages + "ManageObjects.aspx";
            WebPage list = Get(objects);
            // The default proxy is marked after its name, and a non-default proxy is offered a Set
            // as default action.
            Assert.Contains("ECS (Default)", list.Text);
            Assert.Contains("Unknown", list.Text);
            Assert.Contains("Set as default", list.Text);
            // Unknown actions and unknown type codes produce a message on the page instead of an
            // error page.
            Assert.Contains("Action is not valid or not available.", Get(objects + "?Action=Nope").Text);
            Assert.Contains("Type is not valid.", Get(objects + "?Action=Delete&Type=XX&ID=" + Application.Id).Text);
            // An action link acts only with the token that the page gave this browser in its cookie.
            Response listed = Send("GET", objects, new byte[0]);
            // The token is read from the action links in the raw body, and the response headers
            // must set the same value as a cookie.
            string token = Regex.Match(Encoding.UTF8.GetString(listed.Body), "Token=(\\w+)").Groups[1].Value;
            Assert.Contains("ERPConnectActionToken=" + token, string.Join(" ", listed.Headers));
            // act builds a WebPage from the raw body of Send with a fixed status of 200, and each
            // call sends the token both in the query and as the cookie.
            Func<string, WebPage> act = query => new WebPage(objects, 200, Encoding.UTF8.GetString(
                Send("GET", objects + "?" + query + "&Token=" + token, new byte[0], "Cookie", "ERPConnectActionToken=" + token).Body));
            // The token in the query alone, without the cookie, is refused, and the default proxy
            // stays ECS.
            Assert.Contains("Action is not valid or not available.", Get(objects + "?Action=Default&Type=AP&ID=" + second.Id + "&Token=" + token).Text);
            Assert.Equal("ECS", ServiceHelper.GetDefaultServiceApplicationProxy().Name);
            // With the cookie added, the same action makes Second the default.
            act("Action=Default&Type=AP&ID=" + second.Id);
            Assert.Equal("Second", ServiceHelper.GetDefaultServiceApplicationProxy().Name);

            // The instance is captured now because its service is deleted below.
            ERPConnectServiceInstance instance = ERPConnectService.Local.Instances.GetValue<ERPConnectServiceInstance>();
            // Deleting the service is refused while its application and instance remain; deleting
            // the application, then the instance, then the service succeeds and leaves no local
            // service.
            Assert.Contains("Service application cannot be deleted.", act("Action=Delete&Type=ES&ID=" + ERPConnectService.Local.Id).Text);
            act("Action=Delete&Type=SA&ID=" + Application.Id);
            act("Action=Delete&Type=SI&ID=" + instance.Id);
            act("Action=Delete&Type=ES&ID=" + ERPConnectService.Local.Id);
            Assert.Null(ERPConnectService.Local);
            list = Get(objects);
            // With no service left, the page shows its create button enabled.
            Assert.DoesNotContain("disabled", list.Html);
            // Posting that button creates the local service again.
            Post(list, "CreateServiceButton");
            Assert.NotNull(ERPConnectService.Local);

            WebPage servers = Get(Pages + "ServerList.aspx");
            // Each server line gives ID, name and role, and the fixture farm has only the local
            // server.
            Assert.Contains(SPServer.Local.Id + " " + SPServer.Local.Name + " SingleServer", servers.Text);
            Assert.Contains("1.12.5 [L] 2023-03-07 General New EULA", Get(Pages + "ProductVersionHistory.aspx").Text);
            // The test client page only has to load.
            Assert.Equal(200, Get(Pages + "TestClient.aspx").Status);
        }
    }
}
