namespace ERPConnectServices.Cmdlet
{
    using System;
    using System.Management.Automation;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    [Cmdlet(VerbsCommon.New, "ERPConnectServiceApplication", SupportsShouldProcess = true)]
    internal sealed class NewERPConnectServiceApplication : SPNewCmdletBase<ERPConnectServiceApplication>, IDynamicParameters
    {
        private ERPConnectServiceApplicationApplicationServerDynamicParameters ApplicationServerParameters { get; set; }
        private ERPConnectServiceApplicationMessageServerDynamicParameters MessageServerParameters { get; set; }

        // Gets or sets the ApplicationPool parameter for the SPNewCmdlet. If set set the result set to only matching SPIisWebServiceApplicationPool objects.
        /// <summary>
        /// Gets or sets the ApplicationPool parameter for the SPNewCmdlet. If set set the result set to only matching SPIisWebServiceApplicationPool objects.
        /// </summary>
        /// <value>The application pool.</value>
        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public SPIisWebServiceApplicationPoolPipeBind ApplicationPool { get; set; }

        // Gets or sets the Name parameter for the SPNewCmdlet. If set set the result set to only matching AdminModel objects.
        /// <summary>
        /// Gets or sets the Name parameter for the SPNewCmdlet. If set set the result set to only matching AdminModel objects.
        /// </summary>
        /// <value>The name.</value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Client parameter for the SPNewCmdlet. If set set the result set to only matching AdminModel objects.
        /// </summary>
        /// <value>The client.</value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Client { get; set; }

        /// <summary>
        /// Gets or sets the Language parameter for the SPNewCmdlet. If set set the result set to only matching AdminModel objects.
        /// </summary>
        /// <value>The language.</value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionType parameter for the SPNewCmdlet. If set set the result set to only matching AdminModel objects.
        /// </summary>
        /// <value>The ConnectionType.</value>
        [Parameter(Mandatory = true)]
        [Alias("CT", "Type")]
        [ValidateSet("A", "M")]
        public string ConnectionType { get; set; }

        /// <summary>
        /// Once called, it acquires the specified parameter set and returns it to Windows
        /// PowerShell so that the cmdlet can be updated with the user-supplied parameter
        /// values. This method is called after InternalValidate().
        /// </summary>
        /// <returns>
        /// An object that has properties and fields decorated with
        /// parameter-specifying attributes similar to a cmdlet class.
        /// </returns>
        public object GetDynamicParameters()
        {
            object aDynamicParameters = null;
            // PowerShell calls this while binding. The returned object's properties become extra
            // cmdlet parameters, and the instance is kept so CreateDataObject can read the bound
            // values.
            if (!string.IsNullOrEmpty(this.ConnectionType))
            {
                // Only "A" or "M" (any case) adds parameters. Any other value, or none, adds
                // nothing.
                if (string.Equals(this.ConnectionType, "A", StringComparison.OrdinalIgnoreCase))
                {
                    aDynamicParameters = this.ApplicationServerParameters = new ERPConnectServiceApplicationApplicationServerDynamicParameters();
                }
                else if (string.Equals(this.ConnectionType, "M", StringComparison.OrdinalIgnoreCase))
                {
                    aDynamicParameters = this.MessageServerParameters = new ERPConnectServiceApplicationMessageServerDynamicParameters();
                }
            }
            return aDynamicParameters;
        }

        /// <summary>
        /// When overridden in a derived class creates a new data object.
        /// </summary>
        /// <returns>The service application object</returns>
        protected override ERPConnectServiceApplication CreateDataObject()
        {
            // With -WhatIf nothing is created, and the DataObject returned is the one already
            // held.
            if (this.ShouldProcess(this.Name ?? "NEW"))
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                ERPConnectService aService = ERPConnectService.Local;
                if (aService == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
                }

                SPIisWebServiceApplicationPool anAppPool = null;
                // ApplicationPool is mandatory and not null. An identity that resolves to no pool
                // is rejected here before anything is created.
                if (this.ApplicationPool != null)
                {
                    anAppPool = this.ApplicationPool.Read();
                    if (anAppPool == null)
                    {
                        throw new ArgumentException("ApplicationPool");
                    }
                }
                ERPConnectServiceApplication aServiceApp = ERPConnectServiceApplication.Create(
                    this.Name,
                    aService,
                    anAppPool);

                if (aServiceApp == null)
                {
                    throw new InvalidOperationException("Unable to create ERPConnectServiceApplication.");
                }

                // keep the instance
                this.DataObject = aServiceApp;

                // Settings are written only after the application exists; UpdateSetting persists
                // each one as it is written.
                if (this.Client != null)
                {
                    this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPClient.Key, this.Client);
                }
                if (this.Language != null)
                {
                    this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPLanguage.Key, this.Language);
                }
                if (this.ConnectionType != null)
                {
                    // The type is stored upper-case, so "a" and "A" give the same stored value.
                    this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPConnectionType.Key, this.ConnectionType.ToUpper());
                }

                // At most one of the two sets is non-null, because GetDynamicParameters creates
                // only one of them for the given ConnectionType.
                if (this.ApplicationServerParameters != null)
                {
                    if(this.ApplicationServerParameters.Host != null)
                    {
                        this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPHost.Key, this.ApplicationServerParameters.Host);
                    }
                    if(this.ApplicationServerParameters.SystemNumber != null)
                    {
                        this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPSystemNumber.Key, this.ApplicationServerParameters.SystemNumber);
                    }
                }
                else if(this.MessageServerParameters != null)
                {
                    if (this.MessageServerParameters.MessageServer != null)
                    {
                        this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPMessageServer.Key, this.MessageServerParameters.MessageServer);
                    }
                    if (this.MessageServerParameters.Group != null)
                    {
                        this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPGroup.Key, this.MessageServerParameters.Group);
                    }
                    if (this.MessageServerParameters.SID != null)
                    {
                        this.DataObject.UpdateSetting(ERPConnectServiceSettings.SAPSID.Key, this.MessageServerParameters.SID);
                    }
                }

                // Update persists the object and its settings before provisioning. If provisioning
                // fails, the catch below removes the object again.
                aServiceApp.Update();

                // If provisioning fails, the half-created application is unprovisioned and
                // deleted. Errors during this cleanup are dropped, so the original exception is
                // the one rethrown.
                try
                {
                    aServiceApp.Provision();
                }
                catch
                {
                    try
                    {
                        aServiceApp.Unprovision();
                        aServiceApp.Delete();
                    }
                    catch { /* CLEANUP: swallow */ }

                    throw;
                }
            }
            return this.DataObject;
        }
    }
}
