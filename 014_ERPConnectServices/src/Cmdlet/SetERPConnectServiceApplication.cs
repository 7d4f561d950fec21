/*
 * Updates an existing ERPConnect service application from PowerShell, changing only the values the
 * caller supplies. The ConnectionType value decides which server-specific parameter set
 * GetDynamicParameters adds while PowerShell binds the command, and the object it creates is kept
 * in a private property for UpdateDataObject to read later. InternalValidate resolves the target
 * application, or skips the record when none is found. UpdateDataObject then applies the pool, the
 * name and the SAP settings. For the chosen connection kind, it removes the settings that belong
 * to the other kind, so the stored configuration describes only one connection type.
 */
using ERPConnect;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.PowerShell;
using System;
using System.Management.Automation;

namespace ERPConnectServices.Cmdlet
{
    /// <summary>
    /// The Set-ERPConnectServiceApplication cmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "ERPConnectServiceApplication", SupportsShouldProcess = true)]
    internal sealed class SetERPConnectServiceApplication : SPSetCmdletBase<ERPConnectServiceApplication>, IDynamicParameters
    {
        #region Private members

        /// <summary>
        /// Filled only by GetDynamicParameters when ConnectionType is A; stays null otherwise, and
        /// UpdateDataObject uses that null to skip the application-server branch.
        /// </summary>
        private ERPConnectServiceApplicationApplicationServerDynamicParameters ApplicationServerParameters { get; set; }
        /// <summary>
        /// Filled only by GetDynamicParameters when ConnectionType is M; UpdateDataObject uses it
        /// only when no application-server parameters exist.
        /// </summary>
        private ERPConnectServiceApplicationMessageServerDynamicParameters MessageServerParameters { get; set; }

        #endregion

        #region Parameters

        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        [Parameter(Position = 0, Mandatory = false, ValueFromPipeline = true)]
        public ERPConnectServiceApplicationPipeBind Identity { get; set; }

        /// <summary>
        /// Gets or sets the applicationpool.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = true)]
        public SPIisWebServiceApplicationPoolPipeBind ApplicationPool { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [Parameter]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Client.
        /// </summary>
        [Parameter]
        public string Client { get; set; }

        /// <summary>
        /// Gets or sets the Language.
        /// </summary>
        [Parameter]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the Connection Type (Application Server or Message Server)
        /// </summary>        
        /// <value>
        /// The type of the connection.
        /// </value>
        [Parameter]
        [Alias("CT", "Type")]
        [ValidateSet("A", "M")]
        public string ConnectionType { get; set; }

        /// <summary>
        /// Host and system number, or message server, group and SID, become usable only when
        /// ConnectionType is given in the same command; without it, null is returned and no extra
        /// parameters exist.
        /// </summary>
        public object GetDynamicParameters()
        {
            object objectToReturn = null;

            if (!String.IsNullOrEmpty(ConnectionType))
            {
                // PowerShell's ValidateSet ignores case by default, so a lower-case a or m can
                // reach here, and the case-insensitive comparison still matches it.
                if (string.Equals(ConnectionType, "A", StringComparison.OrdinalIgnoreCase))
                {
                    // The chained assignment returns the same instance that is kept in the
                    // property, so values PowerShell binds into the returned object are the ones
                    // UpdateDataObject later reads.
                    objectToReturn = ApplicationServerParameters = new ERPConnectServiceApplicationApplicationServerDynamicParameters();
                }
                else if (string.Equals(ConnectionType, "M", StringComparison.OrdinalIgnoreCase))
                {
                    objectToReturn = MessageServerParameters = new ERPConnectServiceApplicationMessageServerDynamicParameters();
                }
            }

            return objectToReturn;
        }

        /// <summary>
        /// Normalizes any parameters that may contain variable values, file paths or other relative file system references to fully 
        /// qualified paths.
        /// </summary>
        protected override void InternalValidate()
        {
            // Identity is optional here; when it is absent, DataObject keeps whatever it already
            // holds, and a null result skips the record instead of failing it.
            if (Identity != null)
            {
                DataObject = Identity.Read();
            }

            if (DataObject == null)
            {
                SkipProcessCurrentRecord();
            }
        }

        /// <summary>
        /// Updates the existing data object.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.SharePointDiagnostics", "SP2013:FlagObsoleteCode", Justification = "This API is provided only for managed code interoperability with clients that may already be calling obsolete APIs.  As a best practice, these clients should be updated to call the non-obsolete version.")]
        protected override void UpdateDataObject()
        {
            // When ShouldProcess returns false, as under -WhatIf, no setting, name or pool is
            // changed.
            if (ShouldProcess(base.DataObject.Name))
            {
                if (ApplicationPool != null)
                {
                    SPIisWebServiceApplicationPool applicationPool = ApplicationPool.Read();
                    // A pool that cannot be resolved throws before any other change is made, since
                    // the pool is handled first.
                    if (applicationPool == null)
                    {
                        throw new ArgumentException("ApplicationPool");
                    }

                    base.DataObject.ApplicationPool = applicationPool;
                }

                // An empty Name is ignored, whereas Client and Language below are skipped only
                // when null, so an empty string is stored for them.
                if (!string.IsNullOrEmpty(Name))
                {
                    DataObject.Name = Name;
                }

                if (Client != null)
                {
                    DataObject.UpdateSetting(ERPConnectServiceSettings.SAPClient.Key, Client);
                }

                if (Language != null)
                {
                    DataObject.UpdateSetting(ERPConnectServiceSettings.SAPLanguage.Key, Language);
                }

                if (ConnectionType != null)
                {
                    // Stored in upper case, so an input of m is saved as M.
                    DataObject.UpdateSetting(ERPConnectServiceSettings.SAPConnectionType.Key, ConnectionType.ToUpper());
                }

                // Application-server mode writes only the host and system number that were
                // supplied, keeping earlier values for any left out. It always removes the three
                // message-server settings.
                if (this.ApplicationServerParameters != null)
                {
                    if (this.ApplicationServerParameters.Host != null)
                    {
                        DataObject.UpdateSetting(ERPConnectServiceSettings.SAPHost.Key, this.ApplicationServerParameters.Host);
                    }

                    if (this.ApplicationServerParameters.SystemNumber != null)
                    {
                        DataObject.UpdateSetting(ERPConnectServiceSettings.SAPSystemNumber.Key, this.ApplicationServerParameters.SystemNumber);
                    }

                    DataObject.DeleteSettingInternal(ERPConnectServiceSettings.SAPMessageServer.Key);
                    DataObject.DeleteSettingInternal(ERPConnectServiceSettings.SAPGroup.Key);
                    DataObject.DeleteSettingInternal(ERPConnectServiceSettings.SAPSID.Key);
                }
                else if (this.MessageServerParameters != null)
                {
                    // This mirrors the branch above: supplied message-server values are written,
                    // and the host and system number settings are removed.
                    if (this.MessageServerParameters.MessageServer != null)
                    {
                        DataObject.UpdateSetting(ERPConnectServiceSettings.SAPMessageServer.Key, this.MessageServerParameters.MessageServer);
                    }

                    if (this.MessageServerParameters.Group != null)
                    {
                        DataObject.UpdateSetting(ERPConnectServiceSettings.SAPGroup.Key, this.MessageServerParameters.Group);
                    }

                    if (this.MessageServerParameters.SID != null)
                    {
                        DataObject.UpdateSetting(ERPConnectServiceSettings.SAPSID.Key, this.MessageServerParameters.SID);
                    }

                    DataObject.DeleteSettingInternal(ERPConnectServiceSettings.SAPHost.Key);
                    DataObject.DeleteSettingInternal(ERPConnectServiceSettings.SAPSystemNumber.Key);
                }

                // UpdateSetting has persisted each setting it wrote; this Update persists the name,
                // the pool and the removed settings.
                DataObject.Update(true);
            }
        }
        #endregion
    }
}
