using Microsoft.SharePoint.PowerShell;
using System.Management.Automation;

namespace ERPConnectServices.Cmdlet
{
    /// <summary>
    /// The Set-ERPConnectServiceApplicationProxy cmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "ERPConnectServiceApplicationProxy", SupportsShouldProcess = true)]
    internal sealed class SetERPConnectServiceApplicationProxy : SPSetCmdletBase<ERPConnectServiceApplicationProxy>
    {
        #region Parameters

        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true)]
        public ERPConnectServiceApplicationProxyPipeBind Identity { get; set; }

        /// <summary>
        /// Gets or sets the Default
        /// </summary>
        [Parameter]
        public SwitchParameter Default { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Normalizes any parameters that may contain variable values, file paths or other relative file system references to fully 
        /// qualified paths.
        /// </summary>
        protected override void InternalValidate()
        {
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
        protected override void UpdateDataObject()
        {
            if (ShouldProcess(base.DataObject.Name))
            {
                // Only an explicit -Default or -Default:$true acts; -Default:$false does nothing
                // and never clears the default proxy.
                if (Default.IsPresent)
                {
                    if (Default.ToBool())
                    {
                        ServiceHelper.SetDefaultServiceApplicationProxy(base.DataObject);
                    }
                }
            }
        }
        #endregion
    }
}
