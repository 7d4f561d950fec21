/*
 * Builds a farm for each test instance. The farm file variable points at a new temp file, and a
 * free loopback port is taken for the web service settings. The service, a pool, the ECS
 * application with its connection and sign-on settings, and a default proxy are then created and
 * saved in that order. The protected fields give derived tests the application, proxy and port.
 * Dispose clears the variable and deletes the file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// Gives each test a farm of its own (ECS_FARM_FILE points at a new file) with the ERPConnect
    /// service, one application that signs on to the SAP stand-in as ECSUSER, and its proxy, made as
    /// the farm host example makes them.
    /// </summary>
    public abstract class FarmFixture : IDisposable
    {
        protected const string ApplicationName = "ECS";

        /// <summary>
        /// GUID-named, so each fixture instance gets its own farm file.
        /// </summary>
        private readonly string _farmFile = Path.Combine(Path.GetTempPath(), "ecs-farm-" + Guid.NewGuid().ToString("N") + ".xml");

        protected readonly ERPConnectServiceApplication Application;

        protected readonly ERPConnectServiceApplicationProxy Proxy;

        protected readonly int Port;

        protected FarmFixture()
        {
            Environment.SetEnvironmentVariable(SPFarm.FarmFileVariable, _farmFile);
            // Port 0 asks the system for a free port; the listener is stopped at once so the
            // endpoint hosts can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            SPServer server = SPServer.Local;
            // The local server address and the HTTP port are saved before anything is created on
            // the farm.
            server.Address = "127.0.0.1";
            server.Update();
            SPIisWebServiceSettings settings = SPIisWebServiceSettings.Default;
            settings.HttpPort = Port;
            settings.Update();

            ERPConnectService service = ServiceHelper.CreateERPConnectService(false);
            var pool = new SPIisWebServiceApplicationPool("Pool", SPFarm.Local);
            pool.Update();
            Application = ERPConnectServiceApplication.Create(ApplicationName, service, pool);
            // Settings are written directly here, while the same changes through
            // Set-ERPConnectServiceApplication are refused in CmdletTests; only the password call
            // passes true as a third argument.
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPClient.Key, "800");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key, "E");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key, "A");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPHost.Key, "localhost");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key, "00");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "UsernamePwd");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.Username.Key, "ECSUSER");
            Application.UpdateSettingInternal(ERPConnectServiceSettings.Password.Key, "Welcome1", true);
            // Saved before Provision and before the proxy is created from it.
            Application.Update(true);
            Application.Provision();
            Proxy = (ERPConnectServiceApplicationProxy)service.CreateProxy(ApplicationName, true, Application, null);
            Proxy.Update(true);
            // Made the default, so lookups without a name find this proxy.
            ServiceHelper.SetDefaultServiceApplicationProxy(Proxy);
        }

        /// <summary>
        /// The application's SAP connection from its settings: the work behind the licence check.
        /// </summary>
        internal SAPConnection GetSAPConnection()
        {
            // Finds the non-public, parameterless instance overload by reflection.
            MethodInfo method = typeof(ERPConnectServiceApplication).GetMethod("GetSAPConnection", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                return (SAPConnection)method.Invoke(Application, null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the method's own exception so tests see it instead of the reflection
                // wrapper; its stack trace restarts here.
                throw e.InnerException;
            }
        }

        public virtual void Dispose()
        {
            // Cleared first, so nothing later in the process opens the deleted file.
            Environment.SetEnvironmentVariable(SPFarm.FarmFileVariable, null);
            File.Delete(_farmFile);
        }
    }
}
