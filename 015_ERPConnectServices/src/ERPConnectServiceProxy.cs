/*
 * Serves as the farm-level SharePoint service proxy. SharePoint asks it for the proxy types it
 * supports and has it create application proxies. It supports only
 * ERPConnectServiceApplicationProxy: GetProxyTypes lists that one type, and CreateProxy refuses
 * any other. The static Local property finds the registered instance by DefaultName, so the name
 * given at construction must match DefaultName for that lookup to succeed.
 */
namespace ERPConnectServices
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.SharePoint.Administration;

    [Guid("63CCB0D6-A345-47b3-8256-54D471511678")]
    [SupportedServiceApplication("5C56D76D-06B3-4542-822F-3BFE9969E432", "1.0.0.0", typeof(ERPConnectServiceApplicationProxy))]
    public sealed class ERPConnectServiceProxy : SPIisWebServiceProxy, IServiceProxyAdministration
    {
        public static ERPConnectServiceProxy Local => SPFarm.Local.ServiceProxies.GetValue<ERPConnectServiceProxy>(DefaultName);

        public static string DefaultName => Messages.ERPConnectServiceProxy_DefaultName;

        public override string TypeName => DefaultName;

        /// <summary>
        /// SharePoint persisted objects need a parameterless constructor so they can be rebuilt
        /// from the configuration database.
        /// </summary>
        public ERPConnectServiceProxy()
        {
        }

        public ERPConnectServiceProxy(SPFarm farm)
            : this(DefaultName, farm)
        {
        }

        /// <summary>
        /// Name is the key that Local uses to find this object among the farm's service proxies.
        /// </summary>
        public ERPConnectServiceProxy(string name, SPFarm farm)
            : base(farm)
        {
            this.Name = name;
        }

        public SPServiceApplicationProxy CreateProxy(Type serviceApplicationProxyType, string name, Uri serviceApplicationUri, SPServiceProvisioningContext provisioningContext)
        {
            if (serviceApplicationProxyType != typeof(ERPConnectServiceApplicationProxy))
            {
                throw new NotSupportedException();
            }
            return new ERPConnectServiceApplicationProxy(name, this, serviceApplicationUri);
        }

        /// <summary>
        /// Returns the same description whatever type is asked for, since only one proxy type
        /// exists.
        /// </summary>
        public SPPersistedTypeDescription GetProxyTypeDescription(Type serviceApplicationProxyType)
        {
            return new SPPersistedTypeDescription(DefaultName, Messages.ERPConnectServiceProxy_TypeDescription);
        }

        public Type[] GetProxyTypes()
        {
            return new Type[] { typeof(ERPConnectServiceApplicationProxy) };
        }
    }
}
