// Farm host example: the part of SharePoint and IIS that serves ERPConnect Services, and no more.
// It loads the farm (the file ECS_FARM_FILE names), provisions what the farm lacks of the
// ERPConnect service, one service application with its pool, its proxy and a default proxy through
// the project's own ServiceHelper and ERPConnectServiceApplication.Create, then opens, on 127.0.0.1
// and the port ECS_PORT names, each application's endpoint and the two _vti_bin endpoints, as IIS
// does from their .svc files, and stays up until stopped (Ctrl+C). As IIS, it opens the endpoint of
// each application that another process adds to the farm later and closes that of one deleted. A
// new application signs on to SAP with the settings below, which name a user of the SAP stand-in's
// data file; ECS_SAP_* variables replace them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace ERPConnectServices.FarmHost
{
    internal static class Program
    {
        private const string Address = "127.0.0.1";

        /// <summary>
        /// The open _vti_bin hosts, held until the process ends.
        /// </summary>
        private static readonly List<ServiceHostBase> Hosts = new List<ServiceHostBase>();

        /// <summary>
        /// The open application endpoints, by application id.
        /// </summary>
        private static readonly Dictionary<Guid, ServiceHostBase> ApplicationHosts = new Dictionary<Guid, ServiceHostBase>();

        private static int Main()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(SPFarm.FarmFileVariable)))
            {
                Console.Error.WriteLine("Set " + SPFarm.FarmFileVariable + " to the farm file.");
                return 2;
            }
            int port = int.Parse(Setting("ECS_PORT", "32843"));
            SPServer server = SPServer.Local;
            server.Address = Address;
            server.Update();
            SPIisWebServiceSettings webServiceSettings = SPIisWebServiceSettings.Default;
            webServiceSettings.HttpPort = port;
            webServiceSettings.Update();

            ERPConnectService service = ServiceHelper.CreateERPConnectService();
            string name = Setting("ECS_APPLICATION", "ERPConnect Services");
            ERPConnectServiceApplication application = ServiceHelper.GetServiceApplication(name);
            if (application == null)
            {
                SPFarm farm = SPFarm.Local;
                string poolName = name + " Application Pool";
                var applicationPool = (SPIisWebServiceApplicationPool)farm.GetObject(poolName, farm.Id, typeof(SPIisWebServiceApplicationPool));
                if (applicationPool == null)
                {
                    applicationPool = new SPIisWebServiceApplicationPool(poolName, farm);
                    applicationPool.Update();
                }
                application = ERPConnectServiceApplication.Create(name, service, applicationPool);
                application.UpdateSettingInternal(ERPConnectServiceSettings.SAPClient.Key, Setting("ECS_SAP_CLIENT", "800"));
                application.UpdateSettingInternal(ERPConnectServiceSettings.SAPLanguage.Key, Setting("ECS_SAP_LANGUAGE", "E"));
                application.UpdateSettingInternal(ERPConnectServiceSettings.SAPConnectionType.Key, "A");
                application.UpdateSettingInternal(ERPConnectServiceSettings.SAPHost.Key, Setting("ECS_SAP_HOST", "localhost"));
                application.UpdateSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key, Setting("ECS_SAP_SYSNR", "00"));
                application.UpdateSettingInternal(ERPConnectServiceSettings.SSOType.Key, "UsernamePwd");
                application.UpdateSettingInternal(ERPConnectServiceSettings.Username.Key, Setting("ECS_SAP_USER", "ECSUSER"));
                application.UpdateSettingInternal(ERPConnectServiceSettings.Password.Key, Setting("ECS_SAP_PASSWORD", "Welcome1"), true);
                application.UpdateSettingInternal(ERPConnectServiceSettings.PasswordRepeated.Key, Setting("ECS_SAP_PASSWORD", "Welcome1"), true);
                application.Update(true);
                application.Provision();
            }

            var proxy = (ERPConnectServiceApplicationProxy)service.CreateProxy(name, true, application, null);
            proxy.ServiceEndpointUri = application.Uri;
            proxy.Update(true);
            proxy.Provision();
            if (ServiceHelper.GetDefaultServiceApplicationProxy() == null)
                ServiceHelper.SetDefaultServiceApplicationProxy(proxy);

            OpenApplicationEndpoints();
            string vtiBin = "http://" + Address + ":" + port + "/_vti_bin/";
            Hosts.Add(Open(@"ISAPI\ERPConnectService.svc", new Uri(vtiBin + "ERPConnectService.svc")));
            Hosts.Add(Open(@"ISAPI\ERPConnectServiceRest.svc", new Uri(vtiBin + "ERPConnectServiceRest.svc")));

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            Console.WriteLine("Farm host is up; Ctrl+C stops it.");
            while (!stop.WaitOne(1000))
                OpenApplicationEndpoints();
            return 0;
        }

        /// <summary>
        /// Opens the endpoint of each service application that has none yet and closes the
        /// endpoint of each one that left the farm (which other processes change).
        /// </summary>
        private static void OpenApplicationEndpoints()
        {
            ERPConnectService service = ERPConnectService.Local;
            var applications = service == null ? new Dictionary<Guid, SPServiceApplication>() : service.Applications.ToDictionary(a => a.Id);
            foreach (Guid id in ApplicationHosts.Keys.Where(id => !applications.ContainsKey(id)).ToList())
            {
                Console.WriteLine(ApplicationHosts[id].BaseAddresses[0] + " closed");
                ApplicationHosts[id].Close();
                ApplicationHosts.Remove(id);
            }
            foreach (SPServiceApplication application in applications.Values.Where(a => !ApplicationHosts.ContainsKey(a.Id)))
                ApplicationHosts.Add(application.Id, Open(@"WebServices\ERPConnectServices\ERPConnectService.svc", application.Uri));
        }

        private static string Setting(string variable, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(variable) ?? defaultValue;
        }

        /// <summary>
        /// Opens the service of a .svc file at an address, through the factory the file names.
        /// </summary>
        private static ServiceHostBase Open(string svcFile, Uri address)
        {
            string directive = File.ReadAllText(SPUtility.GetCurrentGenericSetupPath(svcFile));
            string service = Regex.Match(directive, "Service=\"([^\"]+)\"").Groups[1].Value;
            Type factoryType = Type.GetType(Regex.Match(directive, "Factory=\"([^\"]+)\"").Groups[1].Value, true);
            var factory = (ServiceHostFactoryBase)Activator.CreateInstance(factoryType, true);
            ServiceHostBase host = factory.CreateServiceHost(service, new[] { address });
            host.Open();
            Console.WriteLine(address + " (" + service.Split(',')[0] + ")");
            return host;
        }
    }
}
