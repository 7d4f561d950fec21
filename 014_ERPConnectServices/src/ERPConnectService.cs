using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    /// <summary>
    /// The ERPConnect Service in the farm: the parent of the service applications and of the
    /// service instances on the servers.
    /// </summary>
    [Guid("9A1C3E52-6B7D-4F08-A2E4-5D3C1B8F7E60")]
    public sealed class ERPConnectService : SPIisWebService
    {
        /// <summary>
        /// SharePoint needs a parameterless constructor to rebuild persisted objects.
        /// </summary>
        public ERPConnectService()
        {
        }

        public ERPConnectService(SPFarm farm)
            : base(farm)
        {
            Name = DefaultName;
        }

        public static ERPConnectService Local
        {
            get { return SPFarm.Local.Services.GetValue<ERPConnectService>(DefaultName); }
        }

        public static string DefaultName
        {
            get { return ServerMessages.ERPConnectService_DefaultName; }
        }

        public override string TypeName
        {
            get { return ServerMessages.ERPConnectService_TypeName; }
        }

        /// <summary>
        /// Creates the farm's proxy of a service application under the farm's ERPConnect service
        /// proxy; with useExisting the proxy of that name already there is returned instead.
        /// </summary>
        public SPServiceApplicationProxy CreateProxy(string name, bool useExisting, SPServiceApplication serviceApplication, SPServiceProvisioningContext provisioningContext)
        {
            if (serviceApplication == null)
            {
                throw new ArgumentNullException("serviceApplication");
            }
            ERPConnectServiceProxy serviceProxy = ERPConnectServiceProxy.Local;
            if (serviceProxy == null)
            {
                throw new InvalidOperationException(ServerMessages.NoServiceProxyObjectAvailable);
            }
            SPServiceApplicationProxy proxy = useExisting ? serviceProxy.ApplicationProxies.GetValue<ERPConnectServiceApplicationProxy>(name) : null;
            return proxy ?? serviceProxy.CreateProxy(typeof(ERPConnectServiceApplicationProxy), name, serviceApplication.Uri, provisioningContext);
        }
    }
}
