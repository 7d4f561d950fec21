namespace ERPConnectServices.Features.Feature
{
    using System;
    using System.Runtime.InteropServices;
    using ERPConnectServices;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.Win32;

    /// <summary>
    /// Feature receiver event that will be trigered to perform some actions when the feature is activated, deactivated or installed
    /// </summary>
    [Guid("eaa89519-2079-4c77-90d7-777790712def")]
    public class FeatureEventReceiver : SPFeatureReceiver
    {
        #region Private Constants
        /// <summary>
        /// Registry key path to the event log application key.
        /// </summary>
        private const string EventLogApplicationRegistryKeyPath = @"SYSTEM\CurrentControlSet\services\eventlog\Application";
        #endregion

        /// <summary>
        /// Occurs when a farm feature is activated. 
        /// This occurs when the feature is activated in a farm, or after the feature is added to the farm, and automatic activation is enabled.
        /// </summary>
        /// <param name="properties">An SPFeatureReceiverProperties object that represents the properties of the event.</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // Failures are traced and rethrown so that activation fails instead of leaving a
            // half-installed farm. The cast assumes the feature's parent is a web and throws if it
            // is not.
            try
            {
                // Create resources (Web Config updates and HTTP Handler registration)
                ResourceInstaller.InstallFromConfigAdminResources((properties.Feature.Parent as SPWeb).Site.WebApplication);

                // The service is created before logging is registered, so a failure in service
                // creation leaves the registry untouched.
                ServiceHelper.CreateERPConnectService();
                FeatureEventReceiver.RegisterLoggingService(properties);
            }
            catch (Exception ex)
            {
                // The trace keeps only the message, and the bare throw preserves the original
                // stack for SharePoint.
                LoggingService.WriteTrace(TraceSeverity.Unexpected, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Occurs after a Feature is installed.
        /// </summary>
        /// <param name="properties">An SPFeatureReceiverProperties object that represents the properties of the event.</param>
        public override void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
            // Both service files need the same quotas. If the first call fails, the second is
            // never configured.
            try
            {
                // Configure the web service quotas for the main and the REST service files
                ECSUtility.ConfigureWebServiceQuotas("erpconnectservice.svc");
                ECSUtility.ConfigureWebServiceQuotas("erpconnectservicerest.svc");
            }
            catch (Exception ex)
            {
                LoggingService.WriteTrace(TraceSeverity.Unexpected, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Occurs when a farm feature is deactivating. 
        /// This occurs when the feature is deactivated in a farm, or before the feature and is saved for recycling, or after the solution is retracted from the farm.
        /// </summary>
        /// <param name="properties">An SPFeatureReceiverProperties object that represents the properties of the event.</param>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            try
            {
                // Remove resources (Web config changes and HTTP Handler registration)
                ResourceInstaller.Uninstall((properties.Feature.Parent as SPWeb).Site.WebApplication);

                // Only the logging registration is undone here, and no service removal happens in
                // this method.
                FeatureEventReceiver.UnRegisterLoggingService(properties);
            }
            catch (Exception ex)
            {
                LoggingService.WriteTrace(TraceSeverity.Unexpected, ex.Message);
                throw;
            }
        }

        #region Private Methods
        /// <summary>
        /// Register logging service on farm for ERPConnect Services trace.
        /// </summary>
        /// <param name="properties">SPFeatureReceiverProperties that holds the cntextual information.</param>
        private static void RegisterLoggingService(SPFeatureReceiverProperties properties)
        {
            // Without a farm there is nothing to register, so the method returns silently.
            SPFarm farm = properties.Definition.Farm;
            if (farm != null)
            {
                // Create the logging service on farm level.
                LoggingService loggingService = LoggingService.Local;
                if (loggingService == null)
                {
                    LoggingService.WriteTrace(TraceSeverity.Medium, "Logging service will be installed.");
                    // A new logging service is persisted with Update before Provision, because
                    // provisioning acts on the stored object.
                    loggingService = new LoggingService();
                    loggingService.Update();
                    if (loggingService.Status != SPObjectStatus.Online)
                    {
                        loggingService.Provision();
                    }

                    LoggingService.WriteTrace(TraceSeverity.Medium, "Logging service installed.");
                }
                else
                {
                    LoggingService.WriteTrace(TraceSeverity.Medium, "Logging service is already available.");
                }

                // Get all the servers in the farm
                foreach (SPServer server in farm.Servers)
                {
                    // Servers with an Invalid role are skipped so that no remote registry is
                    // opened on them.
                    if (server.Role != SPServerRole.Invalid)
                    {
                        LoggingService.WriteTrace(
                            TraceSeverity.Medium,
                            "Updating logging registry keys on server with address '{0}' ({1}).",
                            server.Address,
                            server.Role.ToString());

                        // Create the event log message file entry on the server.
                        RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, server.Address);
                        // Opening the remote registry needs admin rights and a reachable remote
                        // registry service on each server. An unreachable server throws, which
                        // aborts the whole activation.
                        if (baseKey != null)
                        {
                            RegistryKey eventLogApplicationKey = baseKey.OpenSubKey(EventLogApplicationRegistryKeyPath, true);
                            // The area key is created only when it is absent, so reactivation
                            // never overwrites an existing event source.
                            if (eventLogApplicationKey != null && eventLogApplicationKey.OpenSubKey(LoggingService.AreaName) == null)
                            {
                                RegistryKey areakey = eventLogApplicationKey.CreateSubKey(LoggingService.AreaName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                // This path is fixed to the v2.0 Framework folder and to drive C:,
                                // whatever the server's actual install.
                                areakey.SetValue("EventMessageFile", @"C:\Windows\Microsoft.NET\Framework\v2.0.50727\EventLogMessages.dll", RegistryValueKind.String);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Un resgisters the logging service on farm for ERPConnect Services trace.
        /// </summary>
        /// <param name="properties">SPFeatureReceiverProperties that holds the cntextual information.</param>
        private static void UnRegisterLoggingService(SPFeatureReceiverProperties properties)
        {
            SPFarm farm = properties.Definition.Farm;
            if (farm != null)
            {
                LoggingService loggingService = LoggingService.Local;
                if (loggingService != null)
                {
                    // The local logging service is deleted before the registry keys are cleaned,
                    // and a null service is simply left alone.
                    loggingService.Delete();
                }

                // Get all the servers in the farm
                foreach (SPServer server in farm.Servers)
                {
                    // As in registration, servers with an Invalid role are skipped so that no
                    // remote registry is opened on them.
                    if (server.Role == SPServerRole.Invalid)
                    {
                        continue;
                    }

                    RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, server.Address);
                    if (baseKey != null)
                    {
                        RegistryKey eventLogApplicationKey = baseKey.OpenSubKey(EventLogApplicationRegistryKeyPath, true);
                        if (eventLogApplicationKey != null && eventLogApplicationKey.OpenSubKey(LoggingService.AreaName) != null)
                        {
                            // DeleteSubKey removes only a key without subkeys, and it throws if
                            // the area key has any.
                            eventLogApplicationKey.DeleteSubKey(LoggingService.AreaName);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
