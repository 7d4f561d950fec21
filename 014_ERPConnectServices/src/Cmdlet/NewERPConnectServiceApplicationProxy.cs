namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.New, "ERPConnectServiceApplicationProxy", SupportsShouldProcess = true)]
    internal sealed class NewERPConnectServiceApplicationProxy : SPNewCmdletBase<ERPConnectServiceApplicationProxy>
    {
        // Gets or sets the Identity parameter for the SPNewCmdlet. If set set the result set to only matching ERPConnectServiceApplication objects.

        /// <summary>
        /// Gets or sets the Identity parameter for the SPNewCmdlet. If set set the result set to only matching ERPConnectServiceApplication objects.
        /// </summary>
        /// <value>The application.</value>
        [Parameter(Mandatory = true, ValueFromPipeline = true, Position = 0)]
        public ERPConnectServiceApplicationPipeBind Identity { get; set; }

        // Gets or sets the Name parameter for the SPNewCmdlet. If set set the result set to only matching AdminModel objects.
        /// <summary>
        /// Gets or sets the Name parameter for the SPNewCmdlet. If set set the result set to only matching AdminModel objects.
        /// </summary>
        /// <value>The name.</value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Default parameter for the SPNewCmdlet. If set, set the result set to only matching AdminModel objects.
        /// </summary>
        /// <value>The default.</value>
        [Parameter]
        public SwitchParameter Default { get; set; }

        /// <summary>
        /// When overridden in a derived class creates a new data object.
        /// </summary>
        /// <returns>The service application proxy object</returns>
        protected override ERPConnectServiceApplicationProxy CreateDataObject()
        {
            // With -WhatIf nothing is created, and the DataObject returned is the one already
            // held.
            if (this.ShouldProcess("NEW"))
            {
                ERPConnectServiceApplication aApp = null;
                if (this.Identity != null)
                {
                    aApp = this.Identity.Read();
                }
                if (aApp == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
                }
                if(SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }

                ERPConnectService aService = ERPConnectService.Local;
                if (aService == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
                }
                // The cast throws InvalidCastException if CreateProxy returns another proxy type.
                // A null result is reported as a missing default proxy.
                ERPConnectServiceApplicationProxy aAppProxy = (ERPConnectServiceApplicationProxy)aService.CreateProxy(this.Name, true, aApp, null);
                if (aAppProxy == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoDefaultApplicationProxyObjectAvailable);
                }
                // keep the instance
                this.DataObject = aAppProxy;
                // persist
                aAppProxy.Update(true);

                try
                {
                    aAppProxy.Provision();
                    // The proxy becomes the default only when -Default is given and is true. A
                    // failure while setting the default also removes the proxy.
                    if (Default.IsPresent)
                    {
                        if (Default.ToBool())
                        {
                            ServiceHelper.SetDefaultServiceApplicationProxy(aAppProxy);
                        }
                    }
                }
                catch
                {
                    try
                    {
                        aAppProxy.Unprovision();
                        aAppProxy.Delete();
                    }
                    catch { /* CLEANUP: swallow */ }

                    throw;
                }
            }
            return this.DataObject;
        }
    }
}
