using Microsoft.SharePoint.PowerShell;
using System.Management.Automation;

namespace ERPConnectServices.Cmdlet
{
    /// <summary>
    /// The Remove-ERPConnectServiceApplicationProxy cmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "ERPConnectServiceApplicationProxy", SupportsShouldProcess = true)]
    internal sealed class RemoveERPConnectServiceApplicationProxy : SPRemoveCmdletBase<ERPConnectServiceApplicationProxy>
    {
        #region Parameters

        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true)]
        public ERPConnectServiceApplicationProxyPipeBind Identity { get; set; }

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

            // An identity that resolves to nothing skips this record instead of stopping the whole
            // pipeline.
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
            if (ShouldProcess(DataObject.Name))
            {
                // Unprovision comes first so the proxy's provisioned state is removed before its
                // configuration object is deleted.
                DataObject.Unprovision();
                DataObject.Delete();
            }
        }
        #endregion
    }
}
