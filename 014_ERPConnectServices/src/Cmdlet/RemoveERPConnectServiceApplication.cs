using ERPConnectServices;
using Microsoft.SharePoint.PowerShell;
using System.Management.Automation;

namespace ERPConnectServices.Cmdlet
{
    /// <summary>
    /// The Remove-ERPConnectServiceApplication cmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "ERPConnectServiceApplication", SupportsShouldProcess = true)]
    internal sealed class RemoveERPConnectServiceApplication : SPRemoveCmdletBase<ERPConnectServiceApplication>
    {
        #region Parameters

        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true)]
        public ERPConnectServiceApplicationPipeBind Identity { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Normalizes any parameters that may contain variable values, file paths or other relative file system references to fully 
        /// qualified paths.
        /// </summary>
        protected override void InternalValidate()
        {
            // Identity is mandatory, so it is normally set; the null check only guards the case
            // where the base class already supplied a data object.
            if (Identity != null)
            {
                DataObject = Identity.Read();
            }

            // When the identity resolves to nothing, the record is skipped rather than failing, so
            // a pipeline of several identities keeps going.
            if (DataObject == null)
            {
                SkipProcessCurrentRecord();
            }
        }

        /// <summary>
        /// Deletes the current data object.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.SharePointDiagnostics", "SP2013:FlagObsoleteCode", Justification = "This API is provided only for managed code interoperability with clients that may already be calling obsolete APIs.  As a best practice, these clients should be updated to call the non-obsolete version.")]
        protected override void DeleteDataObject()
        {
            // Honors -WhatIf and -Confirm; nothing is touched unless the user agrees.
            if (ShouldProcess(DataObject.Name))
            {
                // Unprovision runs before Delete so the service's provisioned resources are torn
                // down while the object still exists in the configuration store.
                DataObject.Unprovision();
                DataObject.Delete();
            }
        }
        #endregion
    }
}
