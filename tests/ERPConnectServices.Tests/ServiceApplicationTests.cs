/*
 * Exercises the service application object directly on the FarmFixture farm, without the web pages
 * or a WCF host: settings storage, the SAP connections built from them, Secure Store sign-on, the
 * connection cache, ERPConnect table and function calls, the ticket issuer and the feature
 * receiver. Each test changes settings through UpdateSettingInternal and then asks
 * GetSAPConnection for a new connection, so the connection string and sign-on reflect the settings
 * at that moment. Secure Store target applications get new GUID-based IDs, which keeps entries
 * from different tests apart in the shared in-memory store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.Office.SecureStoreService.Server;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// What the service application does behind the licence check, on the SAP stand-in.
    /// </summary>
    public class ServiceApplicationTests : FarmFixture
    {
        [Fact]
        public void SettingsKeepThePasswordObfuscatedAndSignOnReachesSap()
        {
            // The raw Settings entry holds the password in a stored form that differs from what
            // was entered; GetSettingInternal with true turns it back.
            Assert.NotEqual("Welcome1", Application.Settings["Password"]);
            ERPConnectServiceApplication stored = ServiceHelper.GetServiceApplication(ApplicationName);
            Assert.Equal("Welcome1", stored.GetSettingInternal(ERPConnectServiceSettings.Password.Key, true));
            Assert.Equal(Application.Uri, Proxy.ServiceEndpointUri);
            Assert.Equal(Proxy.Id, ServiceHelper.GetDefaultServiceApplicationProxy().Id);
            // A key that is not a known setting throws, whereas a known but cleared setting reads
            // as null.
            Assert.Throws<ERPConnectServiceException>(() => Application.GetSettingInternal("Nope"));

            // Check opens a connection with the current settings, and each connection is closed
            // before the settings change.
            SAPConnection connection = GetSAPConnection();
            Assert.True(connection.Check());
            connection.Close();

            // Load balancing needs message server, system ID and group together; the connection
            // string then starts with MSHOST and R3NAME instead of a host.
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key, "M");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key, "localhost");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPSID.Key, "ECS");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPGroup.Key, "PUBLIC");
            connection = GetSAPConnection();
            Assert.StartsWith("MSHOST=\"localhost\" R3NAME=\"ECS\"", connection.ConnectionString);
            Assert.True(connection.Check());
            connection.Close();

            // A wrong password makes Check throw rather than return false.
            Application.UpdateSettingInternal(ERPConnectServiceSettings.Password.Key, "wrong", true);
            var refusal = Assert.Throws<ERPConnectServiceException>(() => GetSAPConnection().Check());
            Assert.StartsWith("Couldn't open connection to SAP server", refusal.Message);

            // Ticket sign-on fails here because the message header and the ticket server yield no
            // ticket.
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "Ticket");
            refusal = Assert.Throws<ERPConnectServiceException>(() => GetSAPConnection().Check());
            Assert.Equal("SSO ticket couldn't be retrieved from message header or ticket server", refusal.Message);
        }

        [Fact]
        public void SecureStoreSignOnUsesTheCredentialsAUserStored()
        {
            // A new ID for each run keeps this target application apart from the others in the
            // shared store.
            string applicationId = "SAP-" + Guid.NewGuid().ToString("N");
            // Two individual target applications: the first has user name and password fields, the
            // second only a user name.
            MemorySecureStore.Current.CreateApplication(new TargetApplication { ApplicationId = applicationId, Name = applicationId, Type = TargetApplicationType.Individual },
                new List<TargetApplicationField> { new TargetApplicationField { CredentialType = SecureStoreCredentialType.UserName }, new TargetApplicationField { CredentialType = SecureStoreCredentialType.Password } });
            MemorySecureStore.Current.CreateApplication(new TargetApplication { ApplicationId = applicationId + "-user-only", Type = TargetApplicationType.Individual },
                new List<TargetApplicationField> { new TargetApplicationField { CredentialType = SecureStoreCredentialType.UserName } });
            // Only target applications with both fields can be chosen, so the user-only one is
            // left out.
            Assert.Contains(applicationId, SecureStore.GetAllAppropriableApplications());
            Assert.DoesNotContain(applicationId + "-user-only", SecureStore.GetAllAppropriableApplications());

            // The SAP user in the connection string comes from these stored credentials once
            // sign-on is set to SecureStore.
            SecureStore.SetCredentials(applicationId, "CONTOSO\\alice", "ECSUSER", "Welcome1");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "SecureStore");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SecureStoreApplicationID.Key, applicationId);
            SAPConnection connection = GetSAPConnection();
            Assert.Contains("USER=\"ECSUSER\"", connection.ConnectionString);
            Assert.True(connection.Check());
            connection.Close();

            // A target application without a password field makes GetSAPConnection itself throw,
            // before any Check.
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SecureStoreApplicationID.Key, applicationId + "-user-only");
            var refusal = Assert.Throws<InvalidOperationException>(() => GetSAPConnection());
            Assert.Equal("Secure store application for ERPConnectService is not available or not valid", refusal.Message);
        }

        [Fact]
        public void ScopesTableQueriesAndFunctionsRunOnTheApplicationsConnection()
        {
            // Check opens the connection, so the cache, the table read and the function calls
            // below all use a live connection.
            SAPConnection connection = GetSAPConnection();
            connection.Check();
            // Add returns a scope whose ID looks up the very same connection object.
            ERPConnectionScope scope = SAPConnectionCache.Add(connection);
            Assert.Same(connection, SAPConnectionCache.Get(scope.ID));

            var readTable = new ERPConnect.Utils.ReadTable(connection) { TableName = "SCARR", WhereClause = "CURRCODE = 'EUR'" };
            readTable.Run();
            // Two EUR carriers come back; sorting the view by name in descending order puts
            // Lufthansa first, and CreateNewTableFromView copies the rows in that order before the
            // conversion.
            readTable.Result.DefaultView.Sort = "CARRNAME DESC";
            ERPDataTable table = readTable.Result.DefaultView.CreateNewTableFromView().ToERPDataTable();
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Lufthansa", table.Rows[0]["CARRNAME"]);

            // ToERPFunction carries the parameter metadata over, so RETURN keeps its structure
            // type.
            ERPFunction function = connection.CreateFunction("BAPI_AIRLINE_GETLIST").ToERPFunction();
            Assert.Equal(ERPType.STRUCTURE, function.Imports["RETURN"].Type);
            // The value is set on the ERPFunction; Prepare gives it to a new RFC function, Execute
            // runs it and Process writes the results back, in that order, which yields the USD
            // airlines AA and UA.
            function.Exports["CURRENCY"].ParamValue = "USD";
            ERPConnect.RFCFunction rfc = connection.CreateFunction(function.Name);
            rfc.Prepare(function);
            rfc.Execute();
            rfc.Process(function);
            Assert.Equal(new[] { "AA", "UA" }, function.Tables["AIRLINE_LIST"].Rows.Select(row => (string)row["CARRID"]).ToArray());

            // A hashtable with one pair becomes a table with one row.
            Hashtable values = new Hashtable { { "A", 1 } };
            Assert.Equal(1, values.CreateTableFromHashtable("H").Rows.Count);

            // Removing the scope drops it from the cache, and the connection no longer answers a
            // ping.
            SAPConnectionCache.Remove(scope);
            Assert.Null(SAPConnectionCache.Get(scope.ID));
            Assert.False(connection.Ping());
        }

        [Fact]
        public void TicketIssuerGivesTheLogonTicketOfItsCookie()
        {
            // Port comes from the fixture; the listener answers as the ticket server at this URL.
            string url = "http://127.0.0.1:" + Port + "/sap/ticket/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                // Serves two requests in order: the first response sets the MYSAPSSO2 cookie, the
                // second sets no cookie.
                Task served = Task.Run(() =>
                {
                    foreach (string cookie in new[] { "MYSAPSSO2=AjQxMDMBABhFAEMAUwBV%3d!x; path=/", null })
                    {
                        HttpListenerContext context = listener.GetContext();
                        if (cookie != null)
                            context.Response.AppendHeader("Set-Cookie", cookie);
                        context.Response.Close();
                    }
                });
                // IssueTicket returns only the cookie value, cut before the path attribute and
                // with its percent escapes kept as sent.
                Assert.Equal("AjQxMDMBABhFAEMAUwBV%3d!x", TicketIssuerHelper.IssueTicket(url));
                // The second response carries no cookie, so the call throws ArgumentException.
                Assert.Throws<ArgumentException>(() => TicketIssuerHelper.IssueTicket(url));
                // Wait surfaces any failure of the serving task, and finally closes the listener
                // even when an assertion fails.
                served.Wait();
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void FeatureInstalledSetsTheQuotasOfBothWebServiceFiles()
        {
            // The receiver is called with null properties and works without them.
            new Features.Feature.FeatureEventReceiver().FeatureInstalled(null);
            // The quotas are entries in the content service's WCF settings, keyed by the
            // lower-case file name.
            var settings = SPWebService.ContentService.WcfServiceSettings;
            Assert.True(settings.ContainsKey("erpconnectservice.svc"));
            Assert.True(settings.ContainsKey("erpconnectservicerest.svc"));
        }
    }
}
