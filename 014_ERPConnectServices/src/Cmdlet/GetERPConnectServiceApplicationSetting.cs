namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.Get, "ERPConnectServiceApplicationSetting")]
    internal sealed class GetERPConnectServiceApplicationSetting : SPGetCmdletBase<string>
    {
        // Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplication objects.

        /// <summary>
        /// Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplication objects.
        /// </summary>
        /// <value>The identity.</value>
        [Parameter(Mandatory = true, ValueFromPipeline = true, Position = 0)]
        public ERPConnectServiceApplicationPipeBind Identity { get; set; }

        /// <summary>
        /// Gets or sets the Key parameter for the SPGetCmdlet.
        /// </summary>
        /// <value>The key.</value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Key { get; set; }

        /// <summary>
        /// When overridden in a derived class gets the data objects from the object cache.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<string> RetrieveDataObjects()
        {
            ERPConnectServiceApplication aApp = null;
            if (this.Identity != null)
            {
                aApp = this.Identity.Read();
            }
            // An application that cannot be resolved throws instead of returning nothing.
            if (aApp == null)
            {
                throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
            }
            // return value
            List<string> values = new List<string>();
            // Exactly one value is returned, namely whatever GetSetting gives for this key.
            values.Add(aApp.GetSetting(this.Key));
            return values;
        }
    }
}
