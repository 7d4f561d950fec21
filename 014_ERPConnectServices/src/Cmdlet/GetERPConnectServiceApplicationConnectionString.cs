namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.Get, "ERPConnectServiceApplicationConnectionString")]
    internal sealed class GetERPConnectServiceApplicationConnectionString : SPGetCmdletBase<string>
    {
        // Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplication objects.

        /// <summary>
        /// Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplication objects.
        /// </summary>
        /// <value>The identity.</value>
        [Parameter(Mandatory = true, ValueFromPipeline = true, Position = 0)]
        public ERPConnectServiceApplicationPipeBind Identity { get; set; }

        /// <summary>
        /// Gets or sets the UserName parameter for the SPGetCmdlet.
        /// </summary>
        /// <value>The user name.</value>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the Password parameter for the SPGetCmdlet.
        /// </summary>
        /// <value>The password.</value>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Password { get; set; }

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
            // Identity is mandatory, but Read can still return null. That case throws, using the
            // same message as a missing service.
            if (aApp == null)
            {
                throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
            }
            // return value
            List<string> values = new List<string>();
            // A missing user name or password is replaced by the literal "...", so the connection
            // string is still built without real credentials.
            values.Add(aApp.CreateConnectionString(new Credential(this.UserName ?? "...", this.Password ?? "...")));
            return values;
        }
    }
}
