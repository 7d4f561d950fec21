namespace ERPConnectServices.Cmdlet
{
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.Administration.Claims;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.New, "ERPConnectService", SupportsShouldProcess = true)]
    internal sealed class NewERPConnectService : SPNewCmdletBase<ERPConnectService>
    {
        /// <summary>
        /// When overridden in a derived class creates a new data object.
        /// </summary>
        /// <returns>The service object</returns>
        protected override ERPConnectService CreateDataObject()
        {
            // With -WhatIf nothing is created, and the DataObject returned is the one already
            // held, which is normally null.
            if (this.ShouldProcess(ERPConnectService.DefaultName))
            {
                // create instance
                this.DataObject = ServiceHelper.CreateERPConnectService(false);
            }
            return this.DataObject;
        }
    }
}
