namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.Get, "ERPConnectServiceApplication")]
    internal sealed class GetERPConnectServiceApplication : SPGetCmdletBase<ERPConnectServiceApplication>
    {
        // Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplication objects.

        /// <summary>
        /// Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectServiceApplication objects.
        /// </summary>
        /// <value>The identity.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = true, Position = 0)]
        public ERPConnectServiceApplicationPipeBind Identity { get; set; }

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
        protected override IEnumerable<ERPConnectServiceApplication> RetrieveDataObjects()
        {
            List<ERPConnectServiceApplication> applications = new List<ERPConnectServiceApplication>();
            // The resolved identity wins. Without one, all applications of the local service are
            // listed.
            if (this.DataObject != null)
            {
                applications.Add(this.DataObject);
            }
            else
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                // Listing needs the local service, so a farm without it throws instead of
                // returning an empty list.
                ERPConnectService aService = ERPConnectService.Local;
                if (aService == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
                }
                // Each entry is cast to ERPConnectServiceApplication, so an application of another
                // type in this collection would throw InvalidCastException.
                foreach (ERPConnectServiceApplication aApplication in aService.Applications)
                {
                    applications.Add(aApplication);
                }
            }
            return applications;
        }
    }
}
