/*
 * Starts an ERPConnect service instance. A local farm must exist before any record is processed.
 * Each record is then resolved, and if it is already online, the cmdlet warns and returns.
 * Otherwise the instance is provisioned directly on a single-server farm, or through a one-time
 * timer job on any other farm. The instance is then written to the pipeline.
 */
using ERPConnectServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.PowerShell;
using System;
using System.Management.Automation;

namespace ERPConnectServices.Cmdlet
{
    /// <summary>
    /// The Start-ERPConnectServiceInstance cmdlet.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.SharePointDiagnostics", "SP2013:FlagObsoleteCode", Justification = "This API is provided only for managed code interoperability with clients that may already be calling obsolete APIs.  As a best practice, these clients should be updated to call the non-obsolete version.")]
    [Cmdlet(VerbsLifecycle.Start, "ERPConnectServiceInstance")]
    internal sealed class StartERPConnectServiceInstance : SPCmdlet
    {
        #region Parameters

        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true)]
        public ERPConnectServiceInstancePipeBind Identity { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Verifies that the farm exists
        /// </summary>
        protected sealed override void InternalBeginProcessing()
        {
            if (SPFarm.Local == null)
            {
                // ThrowTerminatingError stops the whole pipeline, not just one record, because no
                // instance can be handled without a farm.
                ThrowTerminatingError(new InvalidOperationException(ServerMessages.NoFarmObjectAvailable), ErrorCategory.ResourceUnavailable, this);
            }

            base.InternalBeginProcessing();
        }

        /// <summary>
        /// Performs the execution of this command against the database.
        /// </summary>
        protected sealed override void InternalProcessRecord()
        {
            ERPConnectServiceInstance objectToStart = Identity.Read();
            // WriteError does not stop execution, so the record ends here.
            if (objectToStart == null)
            {
                WriteError(new InvalidOperationException(ServerMessages.NoServiceInstanceObjectAvailable), ErrorCategory.ObjectNotFound, this);
                return;
            }

            if (ShouldProcess(objectToStart.Name))
            {
                // An instance that is already online produces only a warning; nothing is written
                // to the pipeline for it.
                if (objectToStart.Status == SPObjectStatus.Online)
                {
                    WriteWarning(string.Format(ServerMessages.ERPConnectServiceInstanceAlreadyStarted, objectToStart.Name));
                    return;
                }

                // On farms with more than one server, the start is scheduled as a timer job
                // instead of provisioning in this process. The true argument asks the job to
                // provision the instance.
                if (SPServer.LocalServerRole != SPServerRole.SingleServer)
                {
                    SPServiceInstanceJobDefinition serviceInstanceJobDefinition = new SPServiceInstanceJobDefinition(objectToStart, true);
                    // A one-time schedule set to the current time makes the job due at once;
                    // Update saves the job so the timer service can pick it up.
                    serviceInstanceJobDefinition.Schedule = new SPOneTimeSchedule(DateTime.Now);
                    serviceInstanceJobDefinition.Update();
                }
                else
                {
                    objectToStart.Provision();
                }
                
                // On the timer-job path, the object is written before the job has run, so its
                // status may not yet read Online.
                WriteObject(objectToStart);
            }
        }
        #endregion
    }
}
