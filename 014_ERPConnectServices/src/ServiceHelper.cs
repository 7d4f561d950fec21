/*
 * Installs, looks up and removes the ERPConnect service and its farm objects in a SharePoint farm:
 * the service, one service instance per server, the service proxy, the service applications and
 * their proxies. Lookups start from the local service or proxy object and return null instead of
 * throwing when any link in that chain is missing. CreateERPConnectService persists and provisions
 * the service, then calls CreateERPConnectServiceInstance for each server and finally ensures the
 * farm-level proxy. A failure in the service or proxy steps rolls back what was created and
 * rethrows. RemoveERPConnectService tears the objects down: application proxies and proxies first,
 * then instances, applications and the service itself, each unprovisioned if online before it is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    /// <summary>
    /// ERPConnect Services Helper
    /// </summary>
    internal static class ServiceHelper
    {
        /// <summary>
        /// Gets the ERPConnect Service Application instance by name.
        /// </summary>
        /// <param name="applicationName">Name of the service application.</param>
        /// <returns>Instance of the service application.</returns>
        public static ERPConnectServiceApplication GetServiceApplication(string applicationName)
        {
            // Null or empty names return null without touching the farm.
            if (!string.IsNullOrEmpty(applicationName))
            {
                // Local is null when the service is not installed in the farm, which also yields
                // null.
                var service = ERPConnectService.Local;
                if (service != null)
                {
                    // Lookup is by name within the local service's Applications collection.
                    return service.Applications.GetValue<ERPConnectServiceApplication>(applicationName);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the ERPConnect Service Application Proxy for an application.
        /// </summary>
        /// <param name="applicationName">Name of the service application.</param>
        /// <returns>Instance of the Service Application Proxy.</returns>
        public static ERPConnectServiceApplicationProxy GetServiceApplicationProxy(string applicationName)
        {
            // The proxy is found only through its application, so an unknown or empty name returns
            // null before the proxy collection is searched.
            var serviceApplication = GetServiceApplication(applicationName);
            if(serviceApplication != null)
            {
                var serviceProxy = ERPConnectServiceProxy.Local;
                if(serviceProxy != null)
                {
                    //NOTE: GetValue on ApplicationProxies uses the name of the proxy (not the target application)
                    foreach (ERPConnectServiceApplicationProxy proxy in serviceProxy.ApplicationProxies)
                    {
                        // Names are compared with exact, case-sensitive string equality, and the
                        // first matching proxy wins.
                        if(proxy.Name == serviceApplication.Name)
                        {
                            return proxy;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the default ERPConnect Service Application Proxy from the first SPServiceApplicationProxyGroup where the proxy was assigned as default.
        /// </summary>
        /// <returns></returns>
        public static ERPConnectServiceApplicationProxy GetDefaultServiceApplicationProxy()
        {
            // Default is the farm's default proxy group; if it is missing the method returns null.
            var defaultGroup = SPServiceApplicationProxyGroup.Default;
            if (defaultGroup != null)
            {
                // Only proxies of the ERPConnect type count; if the group holds several, the first
                // in enumeration order is returned, and null when there is none.
                return defaultGroup.DefaultProxies.OfType<ERPConnectServiceApplicationProxy>().FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Sets the default ERPConnect Service Application Proxy within the default proxy group and removes all others from the group.
        /// </summary>
        /// <param name="serviceApplicationProxy">The service application proxy.</param>
        public static void SetDefaultServiceApplicationProxy(ERPConnectServiceApplicationProxy serviceApplicationProxy)
        {
            // A null argument does nothing and leaves the group's current defaults as they are.
            if (serviceApplicationProxy != null)
            {
                var defaultGroup = SPServiceApplicationProxyGroup.Default;
                if (defaultGroup != null)
                {
                    // Every ERPConnect proxy is removed first, so after the Add the given proxy is
                    // the only one of its type in the group, even if it was already there; proxies
                    // of other services are untouched. The loop runs over a fixed list while
                    // Remove changes the group.
                    foreach (var proxy in defaultGroup.DefaultProxies.OfType<ERPConnectServiceApplicationProxy>().ToList()) //ToList is needed due to some type of lazy evaluation...
                    {
                        defaultGroup.Remove(proxy.Id);
                    }

                    defaultGroup.Add(serviceApplicationProxy);

                    // Persists the removals and the addition to the group in one step.
                    defaultGroup.Update(true);
                }
            }
        }

        /// <summary>
        /// Creates the ERPConnect Service.
        /// </summary>
        public static ERPConnectService CreateERPConnectService()
        {
            // Convenience overload that always writes ULS traces.
            return CreateERPConnectService(true);
        }

        /// <summary>
        /// Creates the ERPConnect Service.
        /// </summary>
        /// <param name="log">if set to <c>true</c> log messages will be written to the ULS log.</param>
        public static ERPConnectService CreateERPConnectService(bool log)
        {
            // Without a local farm nothing can be created, so the method logs (when asked) and
            // throws instead of returning null.
            var spFarm = SPFarm.Local;
            if (spFarm == null)
            {
                if (log)
                {
                    LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, ServerMessages.NoFarmObjectAvailable);
                }
                throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
            }

            var service = ERPConnectService.Local;
            ERPConnectServiceProxy serviceProxy = null;

            // An existing service is returned as is: no instances, proxy or provisioning are
            // checked or created for it.
            if (service == null)
            {
                if (log)
                {
                    LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service will be created.");
                }

                service = new ERPConnectService(spFarm);

                //clean-up previously deleted ERPConnect service
                try
                {
                    // Unprovision and Delete run on a throwaway object, and any exception from
                    // either is ignored, so this step goes ahead whether or not an earlier service
                    // exists; a new object is built below for the actual install.
                    service.Unprovision();
                }
                catch { }
                try
                {
                    service.Delete();
                }
                catch { }
                
                service = new ERPConnectService(spFarm);
                try
                {
                    if (log)
                    {
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service will be updated.");
                    }
                    // Update persists the new service before provisioning, and Provision is called
                    // only when its status is not already Online.
                    service.Update();
                    if (log)
                    {
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service updated.");
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service will be provisioned (current status: '{0}').", service.Status.ToString());
                    }
                    if (service.Status != SPObjectStatus.Online) { service.Provision(); if(log) { LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service provisioned (current status: '{0}').", service.Status.ToString()); } }

                    //create instances on all servers, only the first one is provisioned
                     bool provision = true;
                     // Servers with role Invalid are skipped. The flag is cleared after the first
                     // valid server whatever the outcome, so only that server's instance is
                     // provisioned. For example, with servers A (Invalid), B and C, B's instance
                     // is created and provisioned while C's is only created. Errors on a single
                     // server are swallowed and do not start the rollback.
                     foreach (SPServer server in spFarm.Servers)
                     {
                         if (server.Role != SPServerRole.Invalid)
                         {
                             try
                             {
                                 CreateERPConnectServiceInstance(service, server, provision, log);
                             }
                             catch { }
                             provision = false;
                         }
                     }

                    // An existing proxy with the default name is reused; otherwise one is created
                    // and persisted. Either way it is provisioned if it is not Online.
                    serviceProxy = spFarm.ServiceProxies.GetValue<ERPConnectServiceProxy>(ERPConnectServiceProxy.DefaultName);
                    if (serviceProxy == null)
                    {
                        serviceProxy = new ERPConnectServiceProxy(spFarm);
                        serviceProxy.Update();
                    }
                    if (serviceProxy.Status != SPObjectStatus.Online) { serviceProxy.Provision(); }
                }
                catch(Exception ex)
                {
                    if (log)
                    {
                        // The rollback runs only for failures in the service or proxy steps, and
                        // it logs the full exception including the stack trace.
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service failed to create, rollback started. [ERROR: {0}]", ex.ToString());
                    }
                    try
                    {
                        //NOTE: cleanup only if previous steps FAILED and we created a new service instance
                        if (serviceProxy != null)
                        {
                            // serviceProxy is still null if the failure came before the proxy
                            // lookup, in which case no proxy is touched.
                            if (serviceProxy.Status == SPObjectStatus.Online) { serviceProxy.Unprovision(); }
                            serviceProxy.Delete();
                        }
                        // Instances are looked up by their default name on each valid server, so
                        // those created in the loop above are removed again, whether provisioned
                        // or not.
                        foreach (SPServer server in spFarm.Servers)
                        {
                            if (server.Role != SPServerRole.Invalid)
                            {
                                var serviceInstance = server.ServiceInstances.GetValue<ERPConnectServiceInstance>(ERPConnectServiceInstance.DefaultName);
                                if (serviceInstance != null)
                                {
                                    if (serviceInstance.Status == SPObjectStatus.Online) { serviceInstance.Unprovision(); }
                                    serviceInstance.Delete();
                                }
                            }
                        }
                        // The service is unprovisioned if online and deleted last, after the
                        // objects that depend on it.
                        if (service != null)
                        {
                            if (service.Status == SPObjectStatus.Online) { service.Unprovision(); }
                            service.Delete();
                        }
                    }
                    catch (Exception rollbackException)
                    {
                        if (log)
                        {
                            // Errors during rollback are only logged, so the caller sees only the
                            // original exception and the farm may be left partly rolled back.
                            LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, "ERPConnect Service could not be rolled back completely. [ERROR: {0}]", rollbackException.ToString());
                        }
                    }

                    //rethrow original exception
                    throw;
                }
            }

            // Reached both after a successful install and when the service already existed.
            if (log)
            {
                LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service created.");
            }

            return service;
        }

        /// <summary>
        /// Creates the ERPConnect Service Instance within a specified server.
        /// </summary>
        /// <param name="service">The ERPConnect Service.</param>
        /// <param name="server">The server.</param>
        /// <param name="provision">if set to <c>true</c> new instance will be provisioned.</param>
        public static ERPConnectServiceInstance CreateERPConnectServiceInstance(ERPConnectService service, SPServer server, bool provision)
        {
            // Convenience overload that always writes ULS traces.
            return CreateERPConnectServiceInstance(service, server, provision, true);
        }

        /// <summary>
        /// Creates the ERPConnect Service Instance within a specified server.
        /// </summary>
        /// <param name="service">The ERPConnect Service.</param>
        /// <param name="server">The server.</param>
        /// <param name="provision">if set to <c>true</c> new instance will be provisioned.</param>
        /// <param name="log">if set to <c>true</c> log messages will be written to the ULS log.</param>
        public static ERPConnectServiceInstance CreateERPConnectServiceInstance(ERPConnectService service, SPServer server, bool provision, bool log)
        {
            // Both null checks throw InvalidOperationException before anything is logged or
            // created.
            if (service == null)
            {
                throw new InvalidOperationException("ERPConnect Service not available.");
            }
            else if (server == null)
            {
                throw new InvalidOperationException("SharePoint server instance not available.");
            }

            // The display name is used only in log messages; an empty one falls back to the
            // server's Id.
            var serverDisplayName = string.IsNullOrEmpty(server.DisplayName) ? server.Id.ToString() : server.DisplayName;
            ERPConnectServiceInstance serviceInstance = null;

            if (log)
            {
                LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service instance on server '{0}' will be created.", serverDisplayName);
            }

            try
            {
                // An instance with the default name already on the server is reused, so repeated
                // calls add no duplicates; only a missing instance is constructed and persisted.
                serviceInstance = server.ServiceInstances.GetValue<ERPConnectServiceInstance>(ERPConnectServiceInstance.DefaultName);
                if (serviceInstance == null)
                {
                    if (log)
                    {
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service instance on server '{0}' will be initialized and updated.", serverDisplayName);
                    }

                    serviceInstance = new ERPConnectServiceInstance(server, service);
                    serviceInstance.Update();

                    if (log)
                    {
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service instance on server '{0}' initialized and updated.", serverDisplayName);
                    }
                }

                if (log)
                {
                    LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service instance on server '{0}' will be provisioned (current status '{1}').", serverDisplayName, serviceInstance.Status.ToString());
                }
                // Provisioning needs both the flag and a status other than Online. With provision
                // false the instance stays as created, and for an instance already Online nothing
                // happens here.
                if (serviceInstance.Status != SPObjectStatus.Online && provision)
                {
                    serviceInstance.Provision();

                    if (log)
                    {
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service instance on server '{0}' provisioned (current status '{1}').", serverDisplayName, serviceInstance.Status.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                if (log)
                {
                    // This path logs only ex.Message, without the stack trace.
                    LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, "ERPConnect Service instance on server '{0}' failed to create, rollback started. [ERROR: {1}]", serverDisplayName, ex.Message);
                }
                try
                {
                    // Any instance held at this point, found or newly created, is unprovisioned if
                    // online and then deleted; rollback errors are only logged, and the original
                    // exception is rethrown.
                    if (serviceInstance != null)
                    {
                        if (serviceInstance.Status == SPObjectStatus.Online) { serviceInstance.Unprovision(); }
                        serviceInstance.Delete();
                    }
                    if (log)
                    {
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, "ERPConnect Service instance on server '{0}' rolled back.", serverDisplayName);
                    }
                }
                catch (Exception rollbackException)
                {
                    if (log)
                    {
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, "ERPConnect Service instance on server '{0}' could not be rolled back completely. [ERROR: {1}]", serverDisplayName, rollbackException.Message);
                    }
                }

                //rethrow original exception
                throw;
            }

            if (log)
            {
                LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Medium, "ERPConnect Service instance on server '{0}' created.", serverDisplayName);
            }

            // The returned instance may be one that existed before the call.
            return serviceInstance;
        }

        /// <summary>
        /// Removes the ERPConnect Service.
        /// </summary>
        public static void RemoveERPConnectService()
        {
            // Unlike the create path, removal throws when either the farm or the service is
            // missing.
            if (SPFarm.Local == null)
            {
                throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
            }

            var service = ERPConnectService.Local;
            if (service == null)
            {
                throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
            }

            //ERPConnect Service Proxies and Applications
            foreach (var serviceProxy in SPFarm.Local.ServiceProxies)
            {
                // For each ERPConnect proxy in the farm, its ERPConnect application proxies are
                // removed before the proxy itself; objects of other types in each collection are
                // skipped.
                if (serviceProxy is ERPConnectServiceProxy)
                {
                    //proxy application(s)
                    foreach (var applicationProxy in serviceProxy.ApplicationProxies)
                    {
                        if (applicationProxy is ERPConnectServiceApplicationProxy)
                        {
                            if (applicationProxy.Status == SPObjectStatus.Online) { applicationProxy.Unprovision(); }
                            applicationProxy.Delete();
                        }
                    }

                    //main service
                    if (serviceProxy.Status == SPObjectStatus.Online) { serviceProxy.Unprovision(); }
                    serviceProxy.Delete();
                }
            }

            //Service instances (servers)
            foreach (var instance in service.Instances)
            {
                // Only ERPConnect instances registered with this service are removed, on every
                // server that has one.
                if (instance is ERPConnectServiceInstance)
                {
                    if (instance.Status == SPObjectStatus.Online) { instance.Unprovision(); }
                    instance.Delete();
                }
            }


            //Service applications
            foreach (var application in service.Applications)
            {
                // Applications are removed after the proxies and instances; the service itself
                // goes last.
                if (application is ERPConnectServiceApplication)
                {
                    if (application.Status == SPObjectStatus.Online) { application.Unprovision(); }
                    application.Delete();
                }
            }

            //Main service
            if (service.Status == SPObjectStatus.Online) { service.Unprovision(); }
            // Each object here follows the same pattern: Unprovision only when Online, then
            // Delete, so objects that were never provisioned are still deleted.
            service.Delete();
        }
    }
}
