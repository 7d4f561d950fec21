namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.Get, "ERPConnectService")]
    internal sealed class GetERPConnectService : SPGetCmdletBase<ERPConnectService>
    {
        // Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectService objects.

        /// <summary>
        /// Gets or sets the Identity parameter for the SPGetCmdlet. If set restrict the result set to only matching ERPConnectService objects.
        /// </summary>
        /// <value>The identity.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = true, Position = 0)]
        public ERPConnectServicePipeBind Identity { get; set; }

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
                    // An identity that resolves to nothing skips this record instead of failing,
                    // so the cmdlet simply writes nothing for it.
                    this.SkipProcessCurrentRecord();
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class gets the data objects from the object cache.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ERPConnectService> RetrieveDataObjects()
        {
            List<ERPConnectService> objects = new List<ERPConnectService>();
            // When an identity was resolved, only that object is returned. Otherwise every
            // ERPConnectService in the farm is listed.
            if (this.DataObject != null)
            {
                objects.Add(DataObject);
            }
            else
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                // OfType filters out other service types. With no match the list is empty, and no
                // error is raised.
                foreach (var aService in SPFarm.Local.Services.OfType<ERPConnectService>())
                {
                    objects.Add(aService);
                }
            }
            return objects;
        }
    }
}
