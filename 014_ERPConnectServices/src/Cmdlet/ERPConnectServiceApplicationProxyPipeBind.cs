/*
 * Resolves a service application proxy argument given as an object, a GUID or a name into an
 * ERPConnectServiceApplicationProxy. Construction records an id or a name, and Read does the
 * lookup: ids through the local farm, names through the application proxies of the local
 * ERPConnect service proxy. When neither is set, Read returns null without touching the farm.
 */
namespace ERPConnectServices.Cmdlet
{
    using System;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    internal sealed class ERPConnectServiceApplicationProxyPipeBind : SPCmdletPipeBind<ERPConnectServiceApplicationProxy>
    {
        private Guid _id;
        private string _name;

        public ERPConnectServiceApplicationProxyPipeBind(ERPConnectServiceApplicationProxy instance) : base(instance)
        {
            this._id = Guid.Empty;
        }

        public ERPConnectServiceApplicationProxyPipeBind(Guid id)
        {
            this._id = id;
        }

        /// <summary>
        /// For example, "Sales Proxy" fails to parse, so _id stays Guid.Empty and the text becomes
        /// the name.
        /// </summary>
        public ERPConnectServiceApplicationProxyPipeBind(string value)
        {
            this._id = Guid.Empty;
            try
            {
                this._id = new Guid(value);
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            if (this._id == Guid.Empty)
            {
                this._name = value;
            }
        }

        protected override void Discover(ERPConnectServiceApplicationProxy instance)
        {
            this._id = instance.Id;
        }

        public override ERPConnectServiceApplicationProxy Read()
        {
            ERPConnectServiceApplicationProxy aAppProxy = null;

            if (this._id != Guid.Empty)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                // The as cast yields null when the id belongs to a farm object of another type, so
                // callers see a miss rather than an exception.
                aAppProxy = SPFarm.Local.GetObject(this._id) as ERPConnectServiceApplicationProxy;
            }
            else if (this._name != null)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                // Name lookups need the service proxy to exist; a missing one throws instead of
                // returning null.
                ERPConnectServiceProxy aServiceProxy = ERPConnectServiceProxy.Local;
                if (aServiceProxy == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoServiceProxyObjectAvailable);
                }
                aAppProxy = aServiceProxy.ApplicationProxies.GetValue<ERPConnectServiceApplicationProxy>(this._name);
            }
            return aAppProxy;
        }
    }
}
