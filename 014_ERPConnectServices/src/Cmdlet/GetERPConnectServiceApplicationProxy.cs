namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.Get, "ERPConnectServiceApplicationProxy")]
    internal sealed class GetERPConnectServiceApplicationProxy : SPGetCmdletBase<ERPConnectServiceApplicationProxy>
    {
        // Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplicationProxy objects.

        /// <summary>
        /// Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplicationProxy objects.
        /// </summary>
        /// <value>The identity.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = true, Position = 0)]
        public ERPConnectServiceApplicationProxyPipeBind Identity { get; set; }

        /// <summary>
        /// When overridden in a derived class performs pre-process validation.
        /// </summary>
        protected override void InternalValidate()
        {
            if (this.Identity != null)
            {
                this.DataObject = this.Identity.Read();
                if (this.DataObject == null)
                {
                    // An identity that cannot be resolved yields no output for that record.
                    this.SkipProcessCurrentRecord();
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class gets the data objects from the object cache.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ERPConnectServiceApplicationProxy> RetrieveDataObjects()
        {
            IList<ERPConnectServiceApplicationProxy> proxies = new List<ERPConnectServiceApplicationProxy>();
            // The resolved identity wins. Without one, all proxies of the local service proxy are
            // listed.
            if (this.DataObject != null)
            {
                proxies.Add(this.DataObject);
            }
            else
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                // Listing proxies needs the local service proxy, not the service, and throws when
                // it is absent.
                ERPConnectServiceProxy aServiceProxy = ERPConnectServiceProxy.Local;
                if (aServiceProxy == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoServiceProxyObjectAvailable);
                }
                // Each entry is cast to ERPConnectServiceApplicationProxy, so a proxy of another
                // type in this collection would throw InvalidCastException.
                foreach (ERPConnectServiceApplicationProxy aProxy in aServiceProxy.ApplicationProxies)
                {
                    proxies.Add(aProxy);
                }
            }
            return proxies;
        }
    }
}
