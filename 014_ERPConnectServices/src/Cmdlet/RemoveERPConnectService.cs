namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    /// <summary>
    /// The Remove-ERPConnectService cmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "ERPConnectService", SupportsShouldProcess = true)]
    internal sealed class RemoveERPConnectService : SPRemoveCmdletBase<ERPConnectService>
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
            // Unlike the Get cmdlets, an unresolved identity is not skipped. DeleteDataObject then
            // falls back to the local service.
            if (this.Identity != null)
            {
                this.DataObject = this.Identity.Read();
            }
        }

        /// <summary>
        /// When overridden in a derived class deletes the data object.
        /// </summary>
        protected override void DeleteDataObject()
        {
            if(SPFarm.Local == null)
            {
                throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
            }
            // The resolved object is used only for the ShouldProcess name and the null check. The
            // removal itself does not depend on which service was resolved.
            var aService = (this.DataObject == null) ? ERPConnectService.Local : this.DataObject;
            if (aService == null)
            {
                throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
            }
            if (this.ShouldProcess(aService.Name))
            {
                ServiceHelper.RemoveERPConnectService();
            }
        }
    }
}
