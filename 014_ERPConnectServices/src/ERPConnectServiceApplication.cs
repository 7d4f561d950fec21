/*
 * Exposes a SharePoint service application whose WCF operations run RFC function calls, XQL
 * scripts and table reads against an ERP backend through the ERPConnect library. Every public
 * operation goes through Execute, which checks the license, impersonates the caller when SNC is
 * selected, and turns any failure into a fault for the client. Each operation then gets a
 * connection from GetSAPConnection, which picks a build method by the persisted SSOType setting,
 * or reuses a cached connection when the client passes a connection scope. Settings live in a
 * persisted string dictionary, which only reaches the configuration store when Update is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Principal;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Administration.AccessControl;
using Microsoft.SharePoint.Utilities;
using Microsoft.IdentityModel.WindowsTokenService;
using ERPConnectServices.Licensing;
using ERPConnectServices.XtractQL;
using ERPConnectServices.Utilities;
using Microsoft.IdentityModel.Claims;
using System.Data;

namespace ERPConnectServices
{
    /// <summary>
    /// Persisted farm object, so its field values are saved by SharePoint when Update runs; the
    /// class attribute pins a fixed type identifier and the second attribute adds IIS web service
    /// backup handling.
    /// </summary>
    [Guid("08A4893C-429B-4912-A9A4-66CA3D0929B3")]
    [IisWebServiceApplicationBackupBehavior]
    public sealed class ERPConnectServiceApplication : SPIisWebServiceApplication, IERPConnectServiceApplication
    {
        #region Constructors
        /// <summary>
        /// Runs once per AppDomain, before any instance or static member is used, so the ERPConnect
        /// license is set before any connection is built.
        /// </summary>
        static ERPConnectServiceApplication()
        {
            ERPConnect.LIC.SetLic("YOUR-LICENSE-KEY");
        }

        /// <summary>
        /// Public parameterless constructor for SharePoint to use when it loads the stored object;
        /// the dictionary is created here so it is never null before stored values are filled in.
        /// </summary>
        public ERPConnectServiceApplication()
        {
            _settings = new Dictionary<string, string>();
        }

        /// <summary>
        /// Only reached through Create, which checks every argument for null before calling it.
        /// </summary>
        private ERPConnectServiceApplication(string name, ERPConnectService service, SPIisWebServiceApplicationPool applicationPool)
            : base(name, service, applicationPool)
        {
            _settings = new Dictionary<string, string>();
        }
        #endregion

        #region Persisted Fields
        /// <summary>
        /// Persisted key/value store behind every GetSettingInternal, UpdateSettingInternal and
        /// DeleteSettingInternal call. Changes made in memory are lost unless Update is called
        /// afterwards, which UpdateSetting does and the Internal methods do not.
        /// </summary>
        [Persisted]
        private Dictionary<string, string> _settings;
        #endregion

        #region Properties
        public override string DisplayName
        {
            get
            {
                // Embeds the instance Name in a resource format string, so two applications of
                // this type show different names.
                return string.Format(ServerMessages.ERPConnectServiceApplication_DisplayNameFormat, Name);
            }
        }

        public override string TypeName
        {
            get
            {
                return ServerMessages.ERPConnectServiceApplication_DefaultName;
            }
        }

        public override Guid ApplicationClassId
        {
            get
            {
                // A new Guid object is built on each call, but from the same literal, so the value
                // never changes.
                return new Guid("5C56D76D-06B3-4542-822F-3BFE9969E432");
            }
        }

        public Dictionary<string, string> Settings
        {
            // Returns the live dictionary, not a copy: writes through it skip the key/value
            // validation in UpdateSettingInternal and are stored only after a later Update.
            get { return _settings; }
        }

        public override SPAdministrationLink ManageLink
        {
            get
            {
                // Passes the instance Id in the query string so the management page can find this
                // application.
                return new SPAdministrationLink("/_admin/ERPConnectServices/ManageServiceApplication.aspx?ID=" + this.Id.ToString());
            }
        }

        public override SPAdministrationLink PropertiesLink
        {
            get
            {
                // Points to the same page that creates an application, with the Id added so it
                // opens this instance.
                return new SPAdministrationLink("/_admin/ERPConnectServices/CreateServiceApplication.aspx?ID=" + this.Id.ToString());
            }
        }

        protected override string DefaultEndpointName
        {
            // Must match the endpoint name "http" that Create adds, otherwise there is no default
            // endpoint.
            get { return "http"; }
        }

        protected override string InstallPath
        {
            // InstallPath and VirtualPath together place ERPConnectService.svc under the
            // WebServices\ERPConnectServices folder of the SharePoint setup path.
            get { return SPUtility.GetCurrentGenericSetupPath("WebServices\\ERPConnectServices"); }
        }

        protected override string VirtualPath
        {
            get { return "ERPConnectService.svc"; }
        }

        protected override SPNamedCentralAdministrationRights[] AdministrationAccessRights
        {
            get
            {
                // The Modify entry grants Custom1 and Custom2 together; Custom1 is what
                // GetSetting, GetServiceApplicationName and GetServiceApplicationInfo demand, and
                // Custom2 is what UpdateSetting demands.
                return new SPNamedCentralAdministrationRights[]
                {
                    SPNamedCentralAdministrationRights.FullControl,
                    new SPNamedCentralAdministrationRights(ServerMessages.AdministrationAccessRights_Modify, 
                        SPCentralAdministrationRights.Custom1 | 
                        SPCentralAdministrationRights.Custom2), 
                    SPNamedCentralAdministrationRights.Read
                };
            }
        }

        protected override SPNamedIisWebServiceApplicationRights[] AccessRights
        {
            get
            {
                // Maps the three custom rights to operation groups: Custom1 for CreateFunction and
                // ExecuteFunction, Custom2 for the XQL operations, Custom3 for the table queries.
                // BeginConnectionScope and EndConnectionScope pass all three flags at once.
                return new SPNamedIisWebServiceApplicationRights[]
                {
                    SPNamedIisWebServiceApplicationRights.FullControl,
                    new SPNamedIisWebServiceApplicationRights(ServerMessages.AccessRights_ExecuteObjectModel, SPIisWebServiceApplicationRights.Custom1),
                    new SPNamedIisWebServiceApplicationRights(ServerMessages.AccessRights_ExecuteXQL, SPIisWebServiceApplicationRights.Custom2),
                    new SPNamedIisWebServiceApplicationRights(ServerMessages.AccessRights_ExecuteTableQuery, SPIisWebServiceApplicationRights.Custom3),
                };
            }
        }
        #endregion

        #region Methods
        public override void Provision()
        {
            // The status is stored before the base call, so if base.Provision throws the object
            // stays marked Provisioning.
            Status = SPObjectStatus.Provisioning;
            Update();

            base.Provision();

            // Online is set and stored only after the base call returns.
            Status = SPObjectStatus.Online;
            Update();
        }

        public override void Unprovision(bool deleteData)
        {
            // Same pattern as Provision: if base.Unprovision throws, the stored status stays
            // Unprovisioning and never reaches Disabled.
            Status = SPObjectStatus.Unprovisioning;
            Update();

            base.Unprovision(deleteData);

            Status = SPObjectStatus.Disabled;
            Update();
        }

        public bool CheckCentralAdministrationRights(SPCentralAdministrationRights rights)
        {
            // Exposes the protected check as a public call that returns a bool, unlike
            // DemandAdministrationAccess, which the WCF operations use and which throws.
            return CheckAdministrationAccess(rights);
        }

        public static ERPConnectServiceApplication Create(string name, ERPConnectService service, SPIisWebServiceApplicationPool applicationPool)
        {
            // Only null is rejected; an empty name passes this check.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (null == service)
            {
                throw new ArgumentNullException("service");
            }
            if (null == applicationPool)
            {
                throw new ArgumentNullException("applicationPool");
            }

            ERPConnectServiceApplication serviceApplication = new ERPConnectServiceApplication(name, service, applicationPool);
            // The first Update stores the new object before the endpoints are added to it.
            serviceApplication.Update();
            // Adds two endpoints: "http", named by DefaultEndpointName, and "https", which uses
            // the relative address "secure".
            serviceApplication.AddServiceEndpoint("http", SPIisWebServiceBindingType.Http);
            serviceApplication.AddServiceEndpoint("https", SPIisWebServiceBindingType.Https, "secure");
            // The second Update stores the endpoints that were just added.
            serviceApplication.Update();

            return serviceApplication;
        }
        #endregion

        #region ERPConnectServiceApplication Internal
        internal string GetSettingInternal(string key)
        {
            // Plain read; the stored text is returned unchanged.
            return GetSettingInternal(key, false);
        }

        internal string GetSettingInternal(string key, Boolean deobfuscate)
        {
            if (!ERPConnectServiceSettings.ValidateKey(key))
            {
                throw new ERPConnectServiceException(ServerMessages.ERPConnectServiceApplication_GetSetting_KeyNotValid);
            }
            string value = _settings.ContainsKey(key) ? _settings[key] : null;
            if (deobfuscate)
            {
                value = ERPConnect.Obfuscation.DeobfuscateMore(value);
            }
            return value;
        }

        internal void UpdateSettingInternal(string key, string value)
        {
            UpdateSettingInternal(key, value, false);
        }

        internal void UpdateSettingInternal(string key, string value, Boolean obfuscate)
        {
            // Validates key and value together, so a value can be refused for a key even when the
            // key itself is valid.
            if (!ERPConnectServiceSettings.ValidateKeyValue(key, value))
            {
                throw new ERPConnectServiceException(ServerMessages.ERPConnectServiceApplication_UpdateSetting_KeyOrValueNotValid);
            }
            if (obfuscate)
            {
                value = ERPConnect.Obfuscation.ObfuscateMore(value);
            }
            // Adds a missing key and overwrites an existing one. Nothing is persisted here, so the
            // caller must call Update.
            if (_settings.ContainsKey(key))
            {
                _settings[key] = value;
                return;
            }
            _settings.Add(key, value);
        }

        /// <summary>
        /// Deleting a missing key is silently ignored; like the update path, this does not persist.
        /// </summary>
        internal void DeleteSettingInternal(string key)
        {
            if (!ERPConnectServiceSettings.ValidateKey(key))
            {
                throw new ERPConnectServiceException(ServerMessages.ERPConnectServiceApplication_DeleteSetting_KeyNotValid);
            }
            if (_settings.ContainsKey(key))
            {
                _settings.Remove(key);
            }
        }

        internal string CreateConnectionString(Credential credential)
        {
            // Logs the user name at verbose level; the password is not logged.
            LoggingService.WriteTrace(TraceSeverity.Verbose, "Executing CreateConnectionString with Username '{0}' in ERPConnectServiceApplication", credential.UserName);

            // Only the exact value "A" selects the application-server form; any other value, null
            // included, falls through to the message-server form. Example: SAPHost "erp01",
            // SAPSystemNumber "00", user "u", password "p", SAPLanguage "EN", SAPClient "100"
            // gives ASHOST="erp01" SYSNR="00" USER="u" PASSWD="p" LANG="EN" CLIENT="100". A
            // missing setting yields an empty quoted value.
            if (GetSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key) == "A")
            {
                 return string.Format("ASHOST=\"{0}\" SYSNR=\"{1}\" USER=\"{2}\" PASSWD=\"{3}\" LANG=\"{4}\" CLIENT=\"{5}\"",
                    GetSettingInternal(ERPConnectServiceSettings.SAPHost.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key) ?? string.Empty,
                    credential.UserName ?? string.Empty,
                    credential.Password ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPClient.Key) ?? string.Empty);
            }
            else // M=Messageserver
            {
                // User name and password have no null fallback here, but string.Format writes a
                // null argument as an empty string, so the result matches the other branch.
                return string.Format("MSHOST=\"{0}\" R3NAME=\"{1}\" GROUP=\"{2}\" USER=\"{3}\" PASSWD=\"{4}\" LANG=\"{5}\" CLIENT=\"{6}\"",
                    GetSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPSID.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPGroup.Key) ?? string.Empty,
                    credential.UserName,
                    credential.Password,
                    GetSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPClient.Key) ?? string.Empty);
            }
        }

        /// <summary>
        /// Same two layouts as CreateConnectionString but without USER and PASSWD; the ticket-based
        /// callers pass true as a second SAPConnection argument instead of putting credentials in
        /// the string.
        /// </summary>
        internal string CreateConnectionStringForTicketUsage()
        {
            LoggingService.WriteTrace(TraceSeverity.Verbose, "Executing CreateConnectionStringForTicketUsage in ERPConnectServiceApplication");

            if (GetSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key) == "A")
            {
                return string.Format("ASHOST=\"{0}\" SYSNR=\"{1}\" LANG=\"{2}\" CLIENT=\"{3}\"",
                    GetSettingInternal(ERPConnectServiceSettings.SAPHost.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPClient.Key) ?? string.Empty);
            }
            else // M=Messageserver
            {
                return string.Format("MSHOST=\"{0}\" R3NAME=\"{1}\" GROUP=\"{2}\" LANG=\"{3}\" CLIENT=\"{4}\"",
                    GetSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPSID.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPGroup.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key) ?? string.Empty,
                    GetSettingInternal(ERPConnectServiceSettings.SAPClient.Key) ?? string.Empty);
            }
        }

        private Credential GetCredentials()
        {
            string username = GetSettingInternal(ERPConnectServiceSettings.Username.Key);
            string password = GetSettingInternal(ERPConnectServiceSettings.Password.Key, true);
            return new Credential(username, password);
        }

        private Credential GetCredentialsFromSecureStore()
        {
            string applicationId = GetSettingInternal(ERPConnectServiceSettings.SecureStoreApplicationID.Key);
            // A null or empty SecureStoreApplicationID stops here, before the secure store is
            // asked for anything.
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ERPConnectServiceException("Secure store application for ERPConnectService is not available or not valid");
            }
            return SecureStore.GetCredentials(applicationId);
        }

        private bool UseSecureStoreAsSingleSignOn()
        {
            // Each SSO predicate reads SSOType again and compares it exactly and case-sensitively.
            // A value that matches none of the five strings makes GetSAPConnection throw, while
            // GetServiceApplicationInfo reports it as an error instead.
            return GetSettingInternal(ERPConnectServiceSettings.SSOType.Key) == "SecureStore";
        }

        private bool UseTicketIssuerUrlAsSingleSignOn()
        {
            return GetSettingInternal(ERPConnectServiceSettings.SSOType.Key) == "TicketUrl";
        }

        private bool UseTicketAsSingleSignOn()
        {
            return GetSettingInternal(ERPConnectServiceSettings.SSOType.Key) == "Ticket";
        }

        private bool UseSNCAsSingleSignOn()
        {
            return GetSettingInternal(ERPConnectServiceSettings.SSOType.Key) == "SNC";
        }

        private bool UseUsernamePasswordAsSingleSignOn()
        {
            return GetSettingInternal(ERPConnectServiceSettings.SSOType.Key) == "UsernamePwd";
        }

        private SAPConnection GetSAPConnectionForSecureStoreUsage()
        {
            // Credentials come from the secure store on every call, and the connection string is
            // then built the same way as for user name and password.
            return new SAPConnection(CreateConnectionString(GetCredentialsFromSecureStore()));
        }

        private SAPConnection GetSAPConnectionForTicketIssuerUrlUsage()
        {
            // The URL is read once, when the connection is built, and the delegate below captures
            // it; later setting changes do not reach a connection that already exists.
            var ticketIssuerUrl = GetSettingInternal(ERPConnectServiceSettings.SSOTicketURL.Key) ?? string.Empty;
                        // The delegate runs whenever SAPConnection invokes it, not here. Each run
                        // logs on as the current WCF caller through GetWindowsIdentity, so
                        // ServiceSecurityContext.Current must be available on that thread, and
                        // then issues a ticket while impersonating.
                        return new SAPConnection(CreateConnectionStringForTicketUsage(), true, new Func<string>(() =>
                        {
                            LoggingService.WriteTrace(TraceSeverity.Verbose, "Entering ticket issuing operation (URL: {0})", ticketIssuerUrl);
                            // The nested using blocks undo the impersonation and dispose the
                            // identity once the ticket is returned or the issue call throws.
                            using (var windowsIdentity = GetWindowsIdentity())
                            {
                                using (windowsIdentity.Impersonate())
                                {
                                    LoggingService.WriteTrace(TraceSeverity.Verbose, "Impersonated. Current Windows identity:");
                                    IdentityHelper.LogWindowsIdentity(WindowsIdentity.GetCurrent());
                                    var ticket = TicketIssuerHelper.IssueTicket(ticketIssuerUrl);
                                    LoggingService.WriteTrace(TraceSeverity.Verbose, "Completed ticket issuing operation");
                                    return ticket;
                                }
                            }
                        }));
        }

        private SAPConnection GetSAPConnectionForTicketUsage()
        {
            // Pass-through ticket mode: no credentials and no issuing delegate are given, unlike
            // the issuer-URL variant.
            return new SAPConnection(CreateConnectionStringForTicketUsage(), true);
        }

        private SAPConnection GetSAPConnectionForSNCUsage()
        {
            LoggingService.WriteTrace(TraceSeverity.Verbose, "Executing GetSAPConnectionForSNCUsage in ERPConnectServiceApplication");
            var sapConnectionType = GetSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key);

            // Unlike CreateConnectionString, only "A" and "M" are accepted here; null or any other
            // value reaches the throw at the end.
            if (sapConnectionType == "A")
            {
                var sncPartnerName = GetSettingInternal(ERPConnectServiceSettings.SNCPartnerName.Key) ?? string.Empty;
                var sapHost = GetSettingInternal(ERPConnectServiceSettings.SAPHost.Key) ?? String.Empty;
                // Convert.ToInt32 turns a missing setting (null) into 0 and "00" into 0, and
                // throws FormatException for text that is not a number.
                var sapSystemNumber = Convert.ToInt32(GetSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key));
                var sapClient = GetSettingInternal(ERPConnectServiceSettings.SAPClient.Key) ?? string.Empty;
                var sapLanguage = GetSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key) ?? string.Empty;

                // No user or password is passed. SNC uses the GSS_API mechanism with the highest
                // protection level, and the identity is the one Execute impersonates around the
                // whole operation.
                var sncSettings = new ERPConnect.SNCSettings()
                {
                    Enabled = true,
                    Mechanism = ERPConnect.SNCMechanism.GSS_API,
                    PartnerName = sncPartnerName,
                    QualityOfProtection = ERPConnect.SNCQualityOfProtection.Authentication_Confidentiality_Integrity_Max
                };

                return new SAPConnection(sapHost, sapSystemNumber, sncSettings, sapLanguage, sapClient);
            }
            else if (sapConnectionType == "M")
            {
                var sncPartnerName = GetSettingInternal(ERPConnectServiceSettings.SNCPartnerName.Key) ?? string.Empty;
                var sapMessageServer = GetSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key) ?? string.Empty;
                // Group and SID get no empty-string fallback, so they are passed as null when they
                // are not set.
                var sapGroup = GetSettingInternal(ERPConnectServiceSettings.SAPGroup.Key);
                var sapSID = GetSettingInternal(ERPConnectServiceSettings.SAPSID.Key);
                var sapClient = GetSettingInternal(ERPConnectServiceSettings.SAPClient.Key) ?? string.Empty;
                var sapLanguage = GetSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key) ?? string.Empty;

                var sncSettings = new ERPConnect.SNCSettings()
                {
                    Enabled = true,
                    Mechanism = ERPConnect.SNCMechanism.GSS_API,
                    PartnerName = sncPartnerName,
                    QualityOfProtection = ERPConnect.SNCQualityOfProtection.Authentication_Confidentiality_Integrity_Max
                };

                return new SAPConnection(sapMessageServer, sapGroup, sapSID, sncSettings, sapLanguage, sapClient);
            }

            throw new ERPConnectServiceException(ServerMessages.ERPConnectServiceApplication_ConnectionTypeNotSupported);
        }

        /// <summary>
        /// Same path as the secure store variant, but the credentials come from the persisted
        /// Username and Password settings.
        /// </summary>
        private SAPConnection GetSAPConnectionForUsernamePasswordUsage()
        {
            return new SAPConnection(CreateConnectionString(GetCredentials()));
        }

        private SAPConnection GetSAPConnection()
        {
            SAPConnection sapConnection = null;
            // The checks run in a fixed order, and each one reads SSOType again.
            // GetServiceApplicationInfo repeats this order with its own handling.
            if (UseSecureStoreAsSingleSignOn())
            {
                sapConnection = GetSAPConnectionForSecureStoreUsage();
            }
            else if (UseTicketIssuerUrlAsSingleSignOn())
            {
                sapConnection = GetSAPConnectionForTicketIssuerUrlUsage();
            }
            else if (UseTicketAsSingleSignOn())
            {
                sapConnection = GetSAPConnectionForTicketUsage();
            }
            else if (UseSNCAsSingleSignOn())
            {
                sapConnection = GetSAPConnectionForSNCUsage();
            }
            else if (UseUsernamePasswordAsSingleSignOn())
            {
                sapConnection = GetSAPConnectionForUsernamePasswordUsage();
            }
            else
            {
                throw new ERPConnectServiceException("The selected authentification method for ERPConnectService is not defined");
            }
            // Set on every new connection before it is returned, including the ones
            // BeginConnectionScope puts in the cache.
            sapConnection.MultithreadingEnvironment = true;
            return sapConnection;
        }

        private SAPConnection GetSAPConnection(ERPConnectionScope connectionScope)
        {
            // With no scope, each call builds a new connection, and the calling operation closes
            // it through CloseIfNoConnectionScopeIsDefined.
            if (connectionScope == null)
            {
                return GetSAPConnection();
            }
            // A scope with a null ID is looked up as the empty string. A missing cache entry, for
            // example after EndConnectionScope, throws instead of building a new connection.
            SAPConnection sapConnection = SAPConnectionCache.Get(connectionScope.ID ?? string.Empty);
            if (sapConnection == null)
            {
                throw new ERPConnectServiceException(ServerMessages.ConnectionScopeNotAvailable);
            }
            return sapConnection;
        }

        private void CheckSAPConnectionTestability()
        {
            // Only the pass-through ticket mode is refused; ExecuteSAPPing calls this before it
            // builds any connection.
            if (UseTicketAsSingleSignOn())
            {
                throw new ERPConnectServiceException("Service application with SAP connection of type 'SSO ticket (pass-through)' cannot be tested.");
            }
        }

        /// <summary>
        /// Wraps every WCF operation. The class constraint makes operations with no result return
        /// (object)null. Public operations that call other public operations, such as ExecuteXQL,
        /// run through this wrapper twice.
        /// </summary>
        private T Execute<T>(string operationName, Func<T> operation)
            where T : class
        {
            T value = null;
            try
            {
                LoggingService.WriteTrace(TraceSeverity.Verbose, "Entering operation '{0}' in ERPConnectServiceApplication.Execute", operationName);

                // The license is checked on every call, inside the try, so a license failure also
                // reaches the client as a fault.
                LicenseProvider.CheckLicense("ERPConnect Services");
                // With SNC, the whole operation, including building and using the connection, runs
                // as the caller's Windows identity obtained through C2WTS; the other modes run
                // under the service identity.
                if (UseSNCAsSingleSignOn())
                {
                    using (var windowsIdentity = GetWindowsIdentity())
                    {
                        using (windowsIdentity.Impersonate())
                        {
                            LoggingService.WriteTrace(TraceSeverity.Verbose, "Impersonated. Current Windows identity:");
                            IdentityHelper.LogWindowsIdentity(WindowsIdentity.GetCurrent());
                            value = operation();
                        }
                    }
                }
                else
                {
                    value = operation();
                }
               
                LoggingService.WriteTrace(TraceSeverity.Verbose, "Completed operation '{0}' in ERPConnectServiceApplication.Execute", operationName);
            }
            catch (Exception ex)
            {
                // Log exception...
                LoggingService.WriteTrace(TraceSeverity.Unexpected, "'{0}' ERPConnectServiceApplication logging server side {1} before marshalling and rethrowing on client side: {2}", Name, ex.GetType().Name, ex.ToString());
                // Marshall exception for client
                throw ex.CreateFaultException();
            }
            // Reached only on success; every failure leaves through the fault thrown in the catch
            // block.
            return value;
        }

        #endregion

        #region WCF-Services
        public string GetServiceApplicationName()
        {
            // Needs the Custom1 administration right, which only the full control and Modify
            // entries above grant explicitly.
            return Execute("GetServiceApplicationName", () =>
            {
                DemandAdministrationAccess(SPCentralAdministrationRights.Custom1);
                return Name;
            });
        }
      
        public ERPServiceApplicationInfo GetServiceApplicationInfo()
        {
            // A status call that reports problems in connectionError instead of throwing. Only the
            // check for the Custom1 administration right can still make it fail.
            return Execute("GetServiceApplicationInfo", () =>
            {
                DemandAdministrationAccess(SPCentralAdministrationRights.Custom1);
                var ssoType = GetSettingInternal(ERPConnectServiceSettings.SSOType.Key);
                string connectionError = null;
                // SAPConnection values are assigned to an ERPConnect.R3Connection variable, so
                // SAPConnection derives from that type.
                ERPConnect.R3Connection sapConnection = null;
                try
                {
                    if (UseSecureStoreAsSingleSignOn())
                    {
                        sapConnection = GetSAPConnectionForSecureStoreUsage();
                    }
                    else if (UseTicketIssuerUrlAsSingleSignOn())
                    {
                        // Issuer-URL mode is reported as an error and no connection is built for
                        // it, even though GetSAPConnection does support it.
                        connectionError = "The authentification method 'SSO Ticket' (with issuer URL) is currently not supported";
                    }
                    else if (UseTicketAsSingleSignOn())
                    {
                        sapConnection = GetSAPConnectionForTicketUsage();
                    }
                    else if (UseSNCAsSingleSignOn())
                    {
                        sapConnection = GetSAPConnectionForSNCUsage();
                    }
                    else if (UseUsernamePasswordAsSingleSignOn())
                    {
                        sapConnection = GetSAPConnectionForUsernamePasswordUsage();
                    }
                    else
                    {
                        connectionError = "The selected authentification method for ERPConnectService is not defined";
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while building the connection, for example a missing secure
                    // store application ID, is turned into a message here.
                    connectionError = string.Format("Could not retrieve connection data: {0}", ex.Message);
                }
                string connectionString = null;
                if (sapConnection != null)
                {
                    connectionString = ERPConnect.Obfuscation.ObfuscateMore(sapConnection.ConnectionString);
                }
                // ssoType is the raw setting and can be null when it has never been set.
                return new ERPServiceApplicationInfo(Name, connectionString, ssoType, connectionError);
            });
        }

        public string GetSettingSAPLanguage()
        {
            // Unlike GetSetting, this and GetSettingSSOType demand no administration right, so any
            // caller that passes Execute can read these two values.
            return Execute("GetSettingSAPLanguage", () =>
            {
                return GetSettingInternal("SAPLanguage");
            });
        }

        public string GetSettingSSOType()
        {
            return Execute("GetSettingSSOType", () =>
            {
                return GetSettingInternal("SSOType");
            });
        }

        public string CheckExtensionLisence(string extensionName)
        {
            // Returns "OK" only on success; a missing extension license throws, and the caller
            // gets it as a fault.
            return Execute("CheckExtensionLisence", () =>
            {
                LicenseProvider.CheckLicense("ERPConnect Services", extensionName);
                return "OK";
            });
        }

        public string GetSetting(string key)
        {
            return Execute("GetSetting", () =>
            {
                // A denied Custom1 demand is logged together with the current Windows identity and
                // then rethrown, so Execute still turns it into a fault.
                try
                {
                    DemandAdministrationAccess(SPCentralAdministrationRights.Custom1);
                }
                catch (System.Security.SecurityException)
                {
                    LoggingService.WriteTrace(TraceSeverity.Medium, "Current identity does not have read rights for the Central Administration to read required parameters of a service appliction. Use verbose logging for more information.");
                    IdentityHelper.LogWindowsIdentity(WindowsIdentity.GetCurrent());
                    throw;
                }
                return GetSettingInternal(key);
            });
        }

        public void UpdateSetting(string key, string value) 
        {
            Execute("UpdateSetting", () =>
            {
                try
                {
                    // Writing needs Custom2, which the Modify entry grants along with Custom1.
                    DemandAdministrationAccess(SPCentralAdministrationRights.Custom2);
                }
                catch (System.Security.SecurityException)
                {
                    LoggingService.WriteTrace(TraceSeverity.Medium, "Current identity does not have WRITE rights for the Central Administration to modify required parameters of a service appliction. Use verbose logging for more information.");
                    IdentityHelper.LogWindowsIdentity(WindowsIdentity.GetCurrent());
                    throw;
                }
                // Stores the value as it is sent, because the two-argument overload passes false,
                // and then Update persists the whole object.
                UpdateSettingInternal(key, value);
                Update();
                // Returns (object)null because Execute needs a reference-type result even for void
                // operations.
                return (object)null;
            });
        }

        public void ExecuteSAPPing()
        {
            Execute("ExecuteSAPPing", () =>
            {
                // Fails before any connection is built when the mode cannot be tested.
                CheckSAPConnectionTestability();
                // Always uses a new connection, ignores connection scopes, and closes it straight
                // after Check succeeds.
                SAPConnection sapConnection = GetSAPConnection();
                sapConnection.Check();
                sapConnection.Close();
                return (object)null;
            });
        }

        public ERPConnectionScope BeginConnectionScope()
        {
            return Execute("BeginConnectionScope", () =>
            {
                DemandAccess(SPIisWebServiceApplicationRights.Custom1 | SPIisWebServiceApplicationRights.Custom2 | SPIisWebServiceApplicationRights.Custom3);
                // Builds a connection with the current SSO mode and caches it. The scope returned
                // is what later calls pass to reuse it, and it stays cached until
                // EndConnectionScope removes it.
                return SAPConnectionCache.Add(GetSAPConnection());
            });
        }

        public void EndConnectionScope(ERPConnectionScope connectionScope)
        {
            Execute("EndConnectionScope", () =>
            {
                DemandAccess(SPIisWebServiceApplicationRights.Custom1 | SPIisWebServiceApplicationRights.Custom2 | SPIisWebServiceApplicationRights.Custom3);
                // Removes the cached connection for this scope; later calls with the same scope
                // then fail in GetSAPConnection.
                SAPConnectionCache.Remove(connectionScope);
                return (object)null;
            });
        }

        public ERPDataTable ExecuteXQL(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute("ExecuteXQL", () =>
            {
                // A script without a RETVAL table has no result table.
                DataTable dataTable = ExecuteXQLAndReturnDataTable(connectionScope, query, parameters);
                // A null inner result passes through as null instead of being converted.
                return dataTable == null ? null : dataTable.ToERPDataTable();
            });
        }

        public DataTable ExecuteXQLAndReturnDataTable(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute("ExecuteXQLAndReturnDataTable", () =>
            {
                // Needs Custom2; an empty or null script is refused before any connection is
                // requested.
                DemandAccess(SPIisWebServiceApplicationRights.Custom2);
                if (string.IsNullOrEmpty(query))
                {
                    throw new InvalidOperationException("Parameter query is not defined.");
                }
                SAPConnection sapConnection = GetSAPConnection(connectionScope);
                sapConnection.Check();
                // With parameters, names become dictionary keys, so two parameters with the same
                // Name make ToDictionary throw an ArgumentException.
                XQL xql = (parameters == null || parameters.Count == 0)
                    ? new XQL(sapConnection)
                    : new XQL(sapConnection, new XQLData(parameters.ToDictionary(parameter => parameter.Name, parameter => parameter.Value)));
                xql.Execute(query, false);
                
                DataTable dataTable = null;
                // Only a RETVAL entry that holds a DataTable is returned; other result entries are
                // ignored here, and ExecuteXQLAndReturnResultSet returns them all.
                if (xql.Data != null && xql.Data.ContainsKey("RETVAL") && xql.Data["RETVAL"] != null && xql.Data["RETVAL"] is DataTable)
                {
                    dataTable = xql.Data["RETVAL"] as DataTable;
                    // Renames the table that is still held in xql.Data, not a copy, to "RESULT".
                    dataTable.TableName = "RESULT";
                }
                // A scoped connection stays open for the client's next call, while a per-call
                // connection is closed here.
                sapConnection.CloseIfNoConnectionScopeIsDefined(connectionScope);
                return dataTable;
            });
        }

        public ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute("ExecuteXQLAndReturnResultSet", () =>
            {
                DemandAccess(SPIisWebServiceApplicationRights.Custom2);
                if (string.IsNullOrEmpty(query))
                {
                    throw new InvalidOperationException("Parameter query is not defined.");
                }
                SAPConnection sapConnection = GetSAPConnection(connectionScope);
                sapConnection.Check();
                XQL xql = (parameters == null || parameters.Count == 0)
                    ? new XQL(sapConnection)
                    : new XQL(sapConnection, new XQLData(parameters.ToDictionary(parameter => parameter.Name, parameter => parameter.Value)));
                xql.Execute(query, false);

                ERPXtractQLResultCollection results = new ERPXtractQLResultCollection();
                // Every entry of xql.Data goes into the result under its original key: DataTables
                // are renamed, Hashtables are turned into tables, and anything else, null
                // included, is added unchanged. The RETVAL entry keeps the key "RETVAL", but its
                // table is named "RESULT".
                foreach (var key in xql.Data.AllKeys)
                {
                    var data = xql.Data[key];
                    if (data != null && data is DataTable)
                    {
                        DataTable dataTable = data as DataTable;
                        dataTable.TableName = key == "RETVAL" ? "RESULT" : key;
                        results.Add(key, dataTable);
                    }
                    else if (data != null && data is System.Collections.Hashtable)
                    {
                        System.Collections.Hashtable hashtable = data as System.Collections.Hashtable;
                        results.Add(key, hashtable.CreateTableFromHashtable(key));
                    }
                    else
                    {
                        results.Add(key, data);
                    }
                }
                sapConnection.CloseIfNoConnectionScopeIsDefined(connectionScope);
                return results;
            });
        }

        public ERPFunction CreateFunction(ERPConnectionScope connectionScope, string name)
        {
            return Execute("CreateFunction", () =>
            {
                // Needs Custom1; only the function's metadata is fetched and converted, and
                // nothing runs on the backend.
                DemandAccess(SPIisWebServiceApplicationRights.Custom1);
                if (string.IsNullOrEmpty(name))
                {
                    throw new InvalidOperationException("Parameter name is not defined.");
                }
                SAPConnection sapConnection = GetSAPConnection(connectionScope);
                sapConnection.Check();
                ERPFunction function = sapConnection.CreateFunction(name).ToERPFunction();
                sapConnection.CloseIfNoConnectionScopeIsDefined(connectionScope);
                return function;
            });
        }

        public ERPFunction ExecuteFunction(ERPConnectionScope connectionScope, ERPFunction function)
        {
            return Execute("ExecuteFunction", () =>
            {
                // Needs Custom1; both the function and its Name must be present before a
                // connection is requested.
                DemandAccess(SPIisWebServiceApplicationRights.Custom1);
                if (function == null)
                {
                    throw new InvalidOperationException("Parameter function is not defined.");
                }
                if (string.IsNullOrEmpty(function.Name))
                {
                    throw new InvalidOperationException("Parameter function.Name is not defined.");
                }

                SAPConnection sapConnection = GetSAPConnection(connectionScope);
                sapConnection.Check();
                // A new RFC object is created by name. Prepare takes input from the client's
                // ERPFunction, Execute runs it, and Process runs against the same object
                // afterwards.
                ERPConnect.RFCFunction erpRFC = sapConnection.CreateFunction(function.Name);
                erpRFC.Prepare(function);
                erpRFC.Execute();
                erpRFC.Process(function);
                sapConnection.CloseIfNoConnectionScopeIsDefined(connectionScope);
                // Returns the argument instance, so results reach the client only through what
                // Process wrote into it.
                return function;
            });
        }

        public ERPDataTable ExecuteTableQuery(ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings)
        {
            return Execute("ExecuteTableQuery", () =>
            {
                // Converts the DataTable from the inner call, which also runs through Execute and
                // so checks Custom3 and the license again.
                return ExecuteTableQueryAndReturnDataTable(connectionScope, tableName, settings).ToERPDataTable();
            });
        }

        public DataTable ExecuteTableQueryAndReturnDataTable(ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings)
        {
            return Execute("ExecuteTableQueryAndReturnDataTable", () =>
            {
                // Needs Custom3; tableName must be non-empty.
                DemandAccess(SPIisWebServiceApplicationRights.Custom3);
                if (string.IsNullOrEmpty(tableName))
                {
                    throw new InvalidOperationException("Parameter tableName is not defined.");
                }

                SAPConnection sapConnection = GetSAPConnection(connectionScope);
                sapConnection.Check();
                var readTable = new ERPConnect.Utils.ReadTable(sapConnection);
                readTable.TableName = tableName;

                if (settings != null)
                {
                    // A value of -1 or less keeps the ReadTable default; 0 is passed on. Example:
                    // RowSkip -1 and RowCount 50 set only the row count.
                    if (settings.RowSkip > -1)
                    {
                        readTable.RowSkip = settings.RowSkip;
                    }
                    if (settings.RowCount > -1)
                    {
                        readTable.RowCount = settings.RowCount;
                    }
                    if (!string.IsNullOrEmpty(settings.WhereClause))
                    {
                        readTable.WhereClause = settings.WhereClause;
                    }
                    if (!string.IsNullOrEmpty(settings.CustomFunction))
                    {
                        readTable.SetCustomFunctionName(settings.CustomFunction);
                    }
                    if (settings.Fields != null && settings.Fields.Count > 0)
                    {
                        // Empty names and repeats are skipped, keeping the first order: fields
                        // ["A", "", "A", "B"] add A and then B.
                        var addedFields = new List<string>();
                        foreach (var field in settings.Fields)
                        {
                            if (!string.IsNullOrEmpty(field) && !addedFields.Contains(field))
                            {
                                readTable.AddField(field);
                                addedFields.Add(field);
                            }
                        }
                    }
                }

                //Ergebnisse ermitteln
                readTable.Run();

                // The rows are already in readTable.Result once Run returns, so closing a per-call
                // connection here comes before the result is used.
                sapConnection.CloseIfNoConnectionScopeIsDefined(connectionScope);

                // The returned table gets the requested table name, and with no OrderClause it is
                // returned directly.
                readTable.Result.TableName = tableName;
                if (settings != null && !string.IsNullOrEmpty(settings.OrderClause))
                {
                    // The clause is applied as a DataView sort expression, and the sorted view is
                    // copied into a new table, so the order holds after serialization.
                    readTable.Result.DefaultView.Sort = settings.OrderClause;
                    return readTable.Result.DefaultView.CreateNewTableFromView();
                }
                return readTable.Result;
            });
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Gets the caller's claims identity from a WCF primary identity, throwing when it is
        /// missing, not a ClaimsIdentity, or not authenticated. Its Name is what GetWindowsIdentity
        /// passes to C2WTSLogon.
        /// </summary>
        public static ClaimsIdentity GetClaimsIdentity(IIdentity primaryIdentity)
        {
            if (primaryIdentity == null)
            {
                throw new ERPConnectServiceException("No primary identity found");
            }
            LoggingService.WriteTrace(TraceSeverity.Verbose, "primaryIdentity.AuthenticationType {0}", primaryIdentity.AuthenticationType);
            LoggingService.WriteTrace(TraceSeverity.Verbose, "primaryIdentity.IsAuthenticated {0}", primaryIdentity.IsAuthenticated.ToString());
            LoggingService.WriteTrace(TraceSeverity.Verbose, "primaryIdentity.Name {0}", primaryIdentity.Name);
            var claimsIdentity = primaryIdentity as ClaimsIdentity;
            if (claimsIdentity == null)
            {
                throw new ERPConnectServiceException("Primary identity is not of type ClaimsIdentity");
            }
            LoggingService.WriteTrace(TraceSeverity.Verbose, "Claims identity '{0}' found", claimsIdentity.Name ?? "null");
            IdentityHelper.LogClaimsIdentity(claimsIdentity);
            if (!claimsIdentity.IsAuthenticated)
            {
                throw new ERPConnectServiceException("Claims identity is not authenticated");
            }
            return claimsIdentity;
        }

        /// <summary>
        /// Logs on through S4UClient.UpnLogon and accepts the result only if its user name matches
        /// the requested name exactly. If the names differ only in case, it logs on again with the
        /// returned name. Example: "User1" coming back as "user1" leads to a second logon as
        /// "user1". The caller owns the returned identity and must dispose it.
        /// </summary>
        private static WindowsIdentity C2WTSLogon(string user)
        {
            if (user.IsNullOrWhiteSpace())
            {
                throw new ArgumentException("No logon name supplied", "user");
            }
            LoggingService.WriteTrace(TraceSeverity.Verbose, "Logging on via C2WTS as '{0}'", user);
            var windowsIdentity = S4UClient.UpnLogon(user);
            string logonName;
            try
            {
                var name = (null != windowsIdentity) ? windowsIdentity.Name : null;
                if (null == name)
                {
                    throw new ERPConnectServiceException("C2WTS logon failed for '{0}'", user);
                }
                // The identity name is reduced by IdentityHelper.GetUserName before the
                // comparison, so the two forms must agree after that step.
                logonName = IdentityHelper.GetUserName(name);
                if (user.Equals(logonName, StringComparison.Ordinal))
                {
                    return windowsIdentity; // Logon as specified (key match)
                }
            }
            catch
            {
                windowsIdentity.Dispose();
                throw;
            }
            // The first identity is released before any second logon or mismatch error.
            windowsIdentity.Dispose();

            // Only a case difference earns a second attempt; any other difference goes straight to
            // the mismatch exception below.
            if (user.Equals(logonName, StringComparison.OrdinalIgnoreCase))
            {
                LoggingService.WriteTrace(TraceSeverity.Verbose, "Logon name case mismatch '{0}' / '{1}'", user, logonName);
                user = logonName;
                LoggingService.WriteTrace(TraceSeverity.Verbose, "Logging on via C2WTS as '{0}'", user);
                windowsIdentity = S4UClient.UpnLogon(user);
                try
                {
                    var name = (null != windowsIdentity) ? windowsIdentity.Name : null;
                    if (null == name)
                    {
                        throw new ERPConnectServiceException("C2WTS logon failed for '{0}'", user);
                    }
                    logonName = IdentityHelper.GetUserName(name);
                    if (user.Equals(logonName, StringComparison.Ordinal))
                    {
                        return windowsIdentity; // Logon as specified (key match)
                    }
                }
                catch
                {
                    windowsIdentity.Dispose();
                    throw;
                }
            }
            windowsIdentity.Dispose();
            throw new ERPConnectServiceException("Logon name mismatch: '" + user + "' / '" + logonName + "'");
        }

        private static WindowsIdentity GetWindowsIdentity()
        {
            // Needs a WCF security context on the current thread, so it works only inside an
            // operation call or inside the ticket delegate while it runs on one.
            LoggingService.WriteTrace(TraceSeverity.Verbose, "Impersonation required. Current Windows identity:");
            IdentityHelper.LogWindowsIdentity(WindowsIdentity.GetCurrent());
            var securityContext = ServiceSecurityContext.Current;
            if (securityContext == null)
            {
                throw new ERPConnectServiceException("No service security context found");
            }
            var claimsIdentity = GetClaimsIdentity(securityContext.PrimaryIdentity);
            // The claims identity name goes through GetLogonName first, and that result is the
            // logon name C2WTSLogon must match.
            WindowsIdentity windowsIdentity = C2WTSLogon(claimsIdentity.Name.GetLogonName());
            // The identity is disposed if logging throws, so nothing is leaked before the caller's
            // using block takes ownership.
            try
            {
                LoggingService.WriteTrace(TraceSeverity.Verbose, "Got Windows identity for impersonation:");
                IdentityHelper.LogWindowsIdentity(windowsIdentity);
            }
            catch
            {
                windowsIdentity.Dispose();
                throw;
            }
            return windowsIdentity;
        }
        #endregion
    }
}
