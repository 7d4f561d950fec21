/*
 * Stops an ERPConnect service instance, mirroring the start cmdlet. A local farm must exist before
 * any record is processed. Each record is resolved, and a disabled instance only produces a
 * warning. Otherwise the instance is unprovisioned directly on a single-server farm, or through a
 * one-time timer job on any other farm. The instance is then written to the pipeline.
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
    /// The Stop-ERPConnectServiceInstance cmdlet.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.SharePointDiagnostics", "SP2013:FlagObsoleteCode", Justification = "This API is provided only for managed code interoperability with clients that may already be calling obsolete APIs.  As a best practice, these clients should be updated to call the non-obsolete version.")]
    [Cmdlet(VerbsLifecycle.Stop, "ERPConnectServiceInstance")]
    internal sealed class StopERPConnectServiceInstance : SPCmdlet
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
            ERPConnectServiceInstance objectToStop = Identity.Read();
            // WriteError does not stop execution, so the record ends here.
            if (objectToStop == null)
            {
                WriteError(new InvalidOperationException(ServerMessages.NoServiceInstanceObjectAvailable), ErrorCategory.ObjectNotFound, this);
                return;
            }

            if (ShouldProcess(objectToStop.Name))
            {
                // Disabled counts as already stopped: the cmdlet warns and returns without writing
                // the object.
                if (objectToStop.Status == SPObjectStatus.Disabled)
                {
                    WriteWarning(string.Format(ServerMessages.ERPConnectServiceInstanceAlreadyStopped, objectToStop.Name));
                    return;
                }

                // On farms with more than one server, the stop is scheduled as a timer job instead
                // of running here. The false argument asks the job to unprovision rather than
                // provision.
                if (SPServer.LocalServerRole != SPServerRole.SingleServer)
                {
                    SPServiceInstanceJobDefinition serviceInstanceJobDefinition = new SPServiceInstanceJobDefinition(objectToStop, false);
                    // A one-time schedule set to the current time makes the job due at once;
                    // Update saves it so the timer service can run it.
                    serviceInstanceJobDefinition.Schedule = new SPOneTimeSchedule(DateTime.Now);
                    serviceInstanceJobDefinition.Update();
                }
                else
                {
                    objectToStop.Unprovision();
                }

                // On the timer-job path, the object is written before the job has run, so its
                // status may still show the instance as running.
                WriteObject(objectToStop);
            }
        }
        #endregion
    }
}
