/*
 * Connects the Visual Studio automation model (EnvDTE) with the shell's IVsSolution and
 * IVsHierarchy interfaces. It classifies a project by its aggregate project type GUIDs, finds
 * which solution project owns a file, and adds or removes assembly references for a chosen client
 * library and target platform. Project-type checks feed GetProjectType, whose enum name is the
 * client library string that UpdateProjectReferences uses to pick a reference set. The directories
 * for those assemblies come from the registry, with a Program Files fallback. GetTargetPlatform
 * and ValidateTargetPlatform walk project items recursively, loading each model file into a fresh
 * Store to read or compare its TargetPlatform. The reference methods catch exceptions and fall
 * back to a default value or a warning.
 */
namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using EnvDTE;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Diagrams;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.Modeling.Validation;
    using Microsoft.Win32;

    /// <summary>
    /// Holds no state beyond constants; every member is static and takes the project, item or
    /// hierarchy it works on, so callers may use the members in any order.
    /// </summary>
    internal static class ProjectHelper
    {
        /// <summary>
        /// Compared as whole strings against the entries of a project's aggregate type list.
        /// Contains uses the default ordinal, case-sensitive string comparison, so a constant
        /// matches only if its letter case equals the reported GUID.
        /// </summary>
        private const string SharePointProjectType = "{BB1F664B-9266-4fd6-B973-E1E44974B511}";
        private const string SharePointProjectType2 = "{C1CDDADD-2546-481F-9697-4EA41081F2FC}";
        private const string SilverlightProjectType = "{A1591282-1198-4647-A2B1-27E5FF5F6F3B}";

        /// <summary>
        /// Kind value of a project item that is a physical file; the recursive searches below treat
        /// items of any other kind as containers and descend into their children.
        /// </summary>
        private const string ProjectItemKindPhysicalFile = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";

        /// <summary>
        /// Delegates to the Project overload through the item's containing project.
        /// </summary>
        public static string GetDefaultNamespace(ProjectItem projectItem)
        {
            return GetDefaultNamespace(projectItem.ContainingProject);
        }

        public static string GetDefaultNamespace(Project project)
        {
            // Scans the automation properties for DefaultNamespace. A null value, or a project
            // without that property, yields an empty string.
            foreach (Property prop in project.Properties)
            {
                if (prop.Name == "DefaultNamespace")
                {
                    return (prop.Value ?? string.Empty).ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as the Project overload, after mapping the hierarchy to its automation
        /// Project through GetProject.
        /// </summary>
        public static string GetDefaultNamespace(IVsHierarchy hierarchy)
        {
            Project project = GetProject(hierarchy);
            
            foreach (Property prop in project.Properties)
            {
                if (prop.Name == "DefaultNamespace")
                {
                    return (prop.Value ?? string.Empty).ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// True when either SharePoint type GUID appears in the list; GetProjectTypeGUIDs first
        /// resolves the project to its hierarchy by unique name.
        /// </summary>
        public static bool IsSharePointProject(EnvDTE.Project project)
        {
            IEnumerable<string> projectTypes = GetProjectTypeGUIDs(project);
            return projectTypes.Contains<string>(SharePointProjectType) || projectTypes.Contains<string>(SharePointProjectType2);
        }

        public static bool IsSharePointProject(IVsHierarchy hierarchy)
        {
            IEnumerable<string> projectTypes = GetProjectTypeGUIDs(hierarchy);
            return projectTypes.Contains<string>(SharePointProjectType) || projectTypes.Contains<string>(SharePointProjectType2);
        }

        /// <summary>
        /// Checks the containing project's type list for the Silverlight GUID.
        /// </summary>
        public static bool IsSilverlightProject(EnvDTE.ProjectItem projectItem)
        {
            IEnumerable<string> projectTypes = GetProjectTypeGUIDs(projectItem.ContainingProject);
            return projectTypes.Contains<string>(SilverlightProjectType);
        }

        public static bool IsSilverlightProject(IVsHierarchy hierarchy)
        {
            IEnumerable<string> projectTypes = GetProjectTypeGUIDs(hierarchy);
            return projectTypes.Contains<string>(SilverlightProjectType);
        }

        public static IEnumerable<string> GetProjectTypeGUIDs(EnvDTE.Project project)
        {
            // Gets the solution service from the DTE, maps the project's unique name to its
            // hierarchy, and then asks the hierarchy for its aggregate type GUIDs. Any failing
            // HRESULT is turned into an exception.
            var sol = QueryService<IVsSolution>(project.DTE);
            IVsHierarchy hierarchy;
            int hr = sol.GetProjectOfUniqueName(project.UniqueName, out hierarchy);

            if (hr != (int)VSConstants.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            string projectTypeGuids;
            hr = (hierarchy as IVsAggregatableProject).GetAggregateProjectTypeGuids(out projectTypeGuids);
            if (hr != (int)VSConstants.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            // The entries keep their braces, which is why the constants include them. Example:
            // "{A};{B}" yields "{A}" and "{B}", and an empty list yields one empty string.
            return projectTypeGuids.Split(';');
        }

        public static IEnumerable<string> GetProjectTypeGUIDs(IVsHierarchy hierarchy)
        {
            string projectTypeGuids;
            // Same query as the Project overload, without the unique-name lookup, since the
            // hierarchy is already known.
            int hr = (hierarchy as IVsAggregatableProject).GetAggregateProjectTypeGuids(out projectTypeGuids);
            if (hr != (int)VSConstants.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            return projectTypeGuids.Split(';');
        }

        public static Project GetProject(IVsHierarchy hierarchy)
        {
            object value;
            // Reads the root node's VSHPROPID_ExtObject property, which holds the automation
            // object; anything that is not an EnvDTE Project yields null.
            hierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ExtObject, out value);
            return value as Project;
        }

        public static IVsHierarchy GetHierarchy(ProjectItem projectItem)
        {
            return GetHierarchy(projectItem.ContainingProject);
        }

        /// <summary>
        /// Resolves the hierarchy through the solution by UniqueName and throws if the solution
        /// reports failure.
        /// </summary>
        public static IVsHierarchy GetHierarchy(EnvDTE.Project project)
        {
            var sol = QueryService<IVsSolution>(project.DTE);
            IVsHierarchy hierarchy;
            int hr = sol.GetProjectOfUniqueName(project.UniqueName, out hierarchy);

            if (hr != (int)VSConstants.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            return hierarchy;
        }

        /// <summary>
        /// Queries the DTE's OLE service provider, using the type's COM GUID as both the service id
        /// and the interface id. Returns default(TService) when QueryService fails. On success the
        /// raw pointer is wrapped in a managed object and the pointer's own reference is released,
        /// so only the wrapper holds the service.
        /// </summary>
        public static TService QueryService<TService>(DTE dte)
        {
            Guid serviceGuid = typeof(TService).GUID;
            Guid interfaceGuid = typeof(TService).GUID;
            IntPtr serviceIntPtr;

            Microsoft.VisualStudio.OLE.Interop.IServiceProvider oleServiceProvider = dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
            if (oleServiceProvider.QueryService(ref serviceGuid, ref interfaceGuid, out serviceIntPtr) != VSConstants.S_OK)
            {
                return default(TService);
            }

            object service = null;
            // A successful call that returns a zero pointer leaves service null, so the cast
            // yields null for reference types.
            if (serviceIntPtr != IntPtr.Zero)
            {
                service = Marshal.GetObjectForIUnknown(serviceIntPtr);

                Marshal.Release(serviceIntPtr);
            }

            return (TService)service;
        }

        /// <summary>
        /// Order matters: the SharePoint check runs first, so a project with both SharePoint and
        /// Silverlight GUIDs counts as SharePoint, and any other project counts as Client.
        /// </summary>
        public static ProjectType GetProjectType(ProjectItem projectItem)
        {
            if (ProjectHelper.IsSharePointProject(projectItem.ContainingProject))
            {
                return ProjectType.SharePoint;
            }

            if (ProjectHelper.IsSilverlightProject(projectItem))
            {
                return ProjectType.Silverlight;
            }

            return ProjectType.Client;
        }

        /// <summary>
        /// Finds the solution project owning a file by searching each top-level project in turn;
        /// the first match wins. Returns null for a blank path, when no DTE is available, or when
        /// nothing matches.
        /// </summary>
        public static Project GetContainingProject(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            // Takes DTE from the global service provider, so no project or item needs to be at
            // hand.
            DTE dte = (DTE)Package.GetGlobalService(typeof(SDTE));
            if (dte == null)
            {
                return null;
            }

            Solution solution = dte.Solution;
            foreach (Project project in solution.Projects)
            {
                Project containingProject = GetContainingProject(path, project.ProjectItems);
                if (containingProject != null)
                {
                    return containingProject;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search: file items compare only their first file name, and other kinds are
        /// descended into, while children of file items are not searched. Example:
        /// "C:\a\..\a\x.ecs" and "c:\A\x.ecs" both normalize through GetFullPath and compare equal
        /// ignoring case.
        /// </summary>
        public static Project GetContainingProject(string path, ProjectItems projectItems)
        {
            foreach (ProjectItem projectItem in projectItems)
            {
                if (projectItem.Kind == ProjectItemKindPhysicalFile)
                {
                    if (projectItem.FileCount > 0)
                    {
                        if (Path.GetFullPath(path).Trim().Equals(Path.GetFullPath(projectItem.FileNames[0]).Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            return projectItem.ContainingProject;
                        }
                    }
                }
                else
                {
                    if (projectItem.ProjectItems != null && projectItem.ProjectItems.Count > 0)
                    {
                        Project containingProject = GetContainingProject(path, projectItem.ProjectItems);
                        if (containingProject != null)
                        {
                            return containingProject;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the project's own type name ("SharePoint", "Silverlight" or "Client") as the client
        /// library and passes no target platform. For a Client project, only the two framework
        /// references are requested.
        /// </summary>
        public static void UpdateProjectReferences(ProjectItem projectItem)
        {
            UpdateProjectReferences(projectItem, ProjectHelper.GetProjectType(projectItem).ToString(), null);
        }
        /// <summary>
        /// Builds the set of references that the client library needs, drops those the project
        /// already has, and adds the rest through VSLangProj. Any exception ends the method with a
        /// warning on the item, and no exception leaves it.
        /// </summary>
        public static void UpdateProjectReferences(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            // Records the reference being added so the warning can name it; stays "n/a" if failure
            // comes before any add.
            string assemblyShortName = "n/a";
            string installDir = GetInstallDir(projectItem);
            string installDirOfCore = GetInstallDirOfECSCore(projectItem);

            // A missing install directory only warns; processing continues, with paths built from
            // whatever directories were found.
            if (string.IsNullOrEmpty(installDir) && string.IsNullOrEmpty(installDirOfCore))
            {
                ErrorHandler.WriteWarning(projectItem, "Cannot find the installation directory for product 'ERPConnect Services' or 'ERPConnect Services Core'.");
            }

            try
            {
                // An empty client library means there is nothing to add.
                if (string.IsNullOrEmpty(clientLibrary)) return;

                // this dictionary of required references below contains the fullpath or a short assembly name only. Assembly name must start with "ERPConnectServices."
                Dictionary<string, string> assemblies;
                // Without the main install directory, references use short assembly names so they
                // resolve from the GAC. This set has no Silverlight key, so the Silverlight
                // branch's lookup throws KeyNotFoundException, which the outer catch reports as a
                // warning.
                if (string.IsNullOrEmpty(installDir))
                {
                    // check for GAC handling...
                    assemblies = new Dictionary<string, string>()
                    {
                        { "ERPConnectServices.ClientCore", "ERPConnectServices.ClientCore" },
                        { "ERPConnectServices.Server.Common", "ERPConnectServices.Server.Common" },
                        { "ERPConnectServices.Client", "ERPConnectServices.Client" }
                        // Silverlight references can't be in the GAC ...
                    };
                }
                else
                {
                    // ClientCore comes from the core installation under Clients\NET45, the rest
                    // from the main directory. If installDirOfCore is empty, Path.Combine returns
                    // the relative part alone.
                    assemblies = new Dictionary<string, string>()
                    {
                        { "ERPConnectServices.ClientCore", Path.Combine(installDirOfCore, @"Clients\NET45\ERPConnectServices.ClientCore.dll") },
                        { "ERPConnectServices.Server.Common", Path.Combine(installDir, "ERPConnectServices.Server.Common.dll") },
                        { "ERPConnectServices.Client", Path.Combine(installDir, "ERPConnectServices.Client.dll") },
                        { "ERPConnectServices.Client.Silverlight", Path.Combine(installDir, "ERPConnectServices.Client.Silverlight.dll") }
                    };
                }

                // Maps each reference name to a full path or short assembly name, or to null for
                // framework assemblies that are added by name.
                Dictionary<string, string> references = new Dictionary<string, string>();

                // -- handling for dependent assemblies;
                //    Do not use key "System.Runtime.Serialization" because of existing deprecated reference to "System.Runtime.Serialization.dll"
                Dictionary<string, string> dependentAssemblies = new Dictionary<string, string>();

                // clientLibrary is compared with ProjectType enum names, so the caller must pass
                // exactly those strings.
                if (clientLibrary == ProjectType.SharePoint.ToString())
                {
                    references.Add("ERPConnectServices.Server.Common", assemblies["ERPConnectServices.Server.Common"]);
                    references.Add("System.Core", null);
                    references.Add("System.Runtime.Serialization", null);
                    references.Add("WindowsBase", null);
                }
                else if (clientLibrary == ProjectType.Silverlight.ToString())
                {
                    // -- use the signed one
                    references.Add("ERPConnectServices.Client.Silverlight", assemblies["ERPConnectServices.Client.Silverlight"]);
                    references.Add("System.ServiceModel", null);
                }
                else
                {
                    // For the Client library, the product assembly depends on targetPlatform:
                    // SharePoint needs Client plus Server.Common, and Core needs ClientCore. Any
                    // other or empty value adds only the framework references.
                    if (!string.IsNullOrEmpty(targetPlatform))
                    {
                        if (targetPlatform == TargetPlatforms.ERPConnectServicesSharePoint)
                        {
                            references.Add("ERPConnectServices.Client", assemblies["ERPConnectServices.Client"]);
                            references.Add("ERPConnectServices.Server.Common", assemblies["ERPConnectServices.Server.Common"]);
                            
                            // Pairs each of the two assemblies with the other, so a project
                            // holding either one is treated as already having both.
                            dependentAssemblies.Add("ERPConnectServices.Client", "ERPConnectServices.Server.Common");
                            dependentAssemblies.Add("ERPConnectServices.Server.Common", "ERPConnectServices.Client");
                        }
                        else if (targetPlatform == TargetPlatforms.ERPConnectServicesCore)
                        {
                            references.Add("ERPConnectServices.ClientCore", assemblies["ERPConnectServices.ClientCore"]);
                        }
                    }

                    references.Add("System.Runtime.Serialization", null);
                    references.Add("WindowsBase", null);
                }

                Project project = projectItem.ContainingProject;
                // Expects a VSLangProj project; the cast throws for other project kinds, and the
                // outer catch turns that into a warning.
                VSLangProj.VSProject vsProject = (VSLangProj.VSProject)project.Object;

                // Drops names that are already referenced. Example: the project references Client
                // but not Server.Common; Client is dropped and, through its pair, Server.Common
                // too, so neither is added.
                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    if (references.ContainsKey(reference.Name))
                    {
                        references.Remove(reference.Name);
                        if (dependentAssemblies.ContainsKey(reference.Name))
                        {
                            string dependentAssemblyKey = dependentAssemblies[reference.Name];
                            if (references.ContainsKey(dependentAssemblyKey))
                            {
                                references.Remove(dependentAssemblyKey);
                            }
                        }
                    }                    
                }

                // When neither assembly of a pair was referenced, both are still present. The
                // first pair visited keeps its key and drops its value; the reverse pair then
                // finds its key gone, so only one of the two is added.
                foreach (KeyValuePair<string, string> dependentAssembly in dependentAssemblies)
                {
                    if (references.ContainsKey(dependentAssembly.Key) && references.ContainsKey(dependentAssembly.Value))
                    {
                        references.Remove(dependentAssembly.Value);
                    }
                }

                foreach (KeyValuePair<string, string> reference in references)
                {
                    bool added = false;
                    // Framework entries have a null value, so their key is passed as the reference
                    // name.
                    string assemblyPath = reference.Value ?? reference.Key;
                    if (assemblyPath.StartsWith("ERPConnectServices.") && GACHelper.ExistsAssembly(assemblyPath))
                    {
                        added = true;
                    }
                    else if (assemblyPath.Contains(@"\ERPConnectServices.") && File.Exists(assemblyPath))
                    {
                        added = true;
                    }
                    else
                    {
                        added = true;
                    }

                    if (added)
                    {
                        assemblyShortName = assemblyPath;
                        try
                        {
                            vsProject.References.Add(assemblyPath); 
                        }
                        catch (COMException ex)
                        {
                            // Only this COM error code is tolerated. Any other COMException goes
                            // to the outer catch, which skips the remaining adds.
                            if (ex.ErrorCode == -2147166395)
                            {
                                // reference is still available
                                // --> should not be problematic
                            }
                            else
                            {
                                throw ex;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Defaults used when no Win32 error is recorded or the lookup fails; a zero code
                // selects the shorter message.
                int lastError = 0;
                string lastErrorMessage = string.Empty;
                try
                {
                    // Reads the last error recorded by a platform call, if any, and turns it into
                    // its system message text.
                    lastError = Marshal.GetLastWin32Error();
                    lastErrorMessage = new Win32Exception(lastError).Message;
                }
                catch { }

                if (lastError == 0)
                {
                    ErrorHandler.WriteWarning(projectItem, string.Format("Cannot add reference '{0}' for the client library '{1}' to the current project (InstallDir = {2}).", assemblyShortName, clientLibrary, installDir ?? string.Empty));
                }
                else
                {
                    ErrorHandler.WriteWarning(projectItem, string.Format("Cannot add reference '{0}' for the client library '{1}' to the current project (InstallDir = {2}). Win32 error code: {3} ('{4}').",
                        assemblyShortName, clientLibrary, installDir ?? string.Empty, lastError, lastErrorMessage));
                }
            }
        }

        /// <summary>
        /// Acts only for the Client library: it drops a Client reference unless the target platform
        /// is SharePoint, and a ClientCore reference unless it is Core. Example: targetPlatform
        /// Core removes Client and keeps ClientCore. Exceptions are ignored, so a partial removal
        /// can remain.
        /// </summary>
        public static void RemoveUnnecessaryProjectReferences(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            try
            {
                if (clientLibrary == ProjectType.Client.ToString())
                {
                    Project project = projectItem.ContainingProject;
                    VSLangProj.VSProject vsProject = (VSLangProj.VSProject)project.Object;

                    // A copy of the references is looped over, so removing one does not disturb
                    // the loop, and a removed reference's Name is not read again.
                    foreach (VSLangProj.Reference reference in vsProject.References.Cast<VSLangProj.Reference>().ToList())
                    {
                        if (reference.Name == "ERPConnectServices.Client" && targetPlatform != TargetPlatforms.ERPConnectServicesSharePoint)
                        {
                            reference.Remove();
                        }
                        else if (reference.Name == "ERPConnectServices.ClientCore" && targetPlatform != TargetPlatforms.ERPConnectServicesCore)
                        {
                            reference.Remove();
                        }
                    }
                }
            }
            catch
            {
                // do not care
            }
        }

        public static string GetTargetPlatform(Project project)
        {
            // Searches the whole project, with no item excluded.
            return GetTargetPlatform(null, project.ProjectItems);
        }
        /// <summary>
        /// Depth-first search for the first model file whose TargetPlatform is non-empty; returns
        /// null if there is none. The given projectItem is skipped so the file being edited does
        /// not answer for itself. A model file without a document throws InvalidOperationException
        /// instead of being skipped.
        /// </summary>
        public static string GetTargetPlatform(ProjectItem projectItem, ProjectItems projectItems)
        {
            foreach (ProjectItem item in projectItems)
            {
                if (item == projectItem) continue;

                if (item.Kind == ProjectItemKindPhysicalFile)
                {
                    if (item.Name.EndsWith(DesignHelper.ECSFileExtension))
                    {
                        if (item.FileCount < 1)
                        {
                            throw new InvalidOperationException(
                                string.Format("Document is not available for project item '{0}'. Please try again to save or may restart Visual Studio.",
                                    item.Name ?? string.Empty));
                        }

                        // Each model file is loaded into a separate new Store with both domain
                        // models registered.
                        Store storeEcs = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
                        // The transaction is disposed without Commit when the block ends,
                        // including on the early return.
                        using (Transaction t = storeEcs.TransactionManager.BeginTransaction("ValidateTargetPlatform"))
                        {
                            ECSModel model = ECSSerializationHelper.Instance.LoadModel(storeEcs, item.FileNames[0], null, null, null);
                            if (!string.IsNullOrEmpty(model.TargetPlatform))
                            {
                                return model.TargetPlatform;
                            }
                        }
                    }
                }
                else
                {
                    if (item.ProjectItems != null && item.ProjectItems.Count > 0)
                    {
                        string targetPlatform = ProjectHelper.GetTargetPlatform(projectItem, item.ProjectItems);
                        if (targetPlatform != null)
                        {
                            return targetPlatform;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false as soon as another model file in the tree has a different TargetPlatform,
        /// and true when all match or none exist. Null and empty count as different under !=.
        /// </summary>
        public static bool ValidateTargetPlatform(ProjectItem projectItem, ProjectItems projectItems, string targetPlatform)
        {
            foreach (ProjectItem item in projectItems)
            {
                if (item == projectItem) continue;

                if (item.Kind == ProjectItemKindPhysicalFile)
                {
                    if (item.Name.EndsWith(DesignHelper.ECSFileExtension))
                    {
                        if (item.FileCount < 1)
                        {
                            throw new InvalidOperationException(
                                string.Format("Document is not available for project item '{0}'. Please try again to save or may restart Visual Studio.",
                                    item.Name ?? string.Empty));
                        }

                        Store storeEcs = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
                        using (Transaction t = storeEcs.TransactionManager.BeginTransaction("ValidateTargetPlatform"))
                        {
                            ECSModel model = ECSSerializationHelper.Instance.LoadModel(storeEcs, item.FileNames[0], null, null, null);
                            if (model.TargetPlatform != targetPlatform) return false;
                        }
                    }
                }
                else
                {
                    if (item.ProjectItems != null && item.ProjectItems.Count > 0)
                    {
                        if (!ValidateTargetPlatform(projectItem, item.ProjectItems, targetPlatform))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Infers the platform in order: from the project's references, where the first Client or
        /// ClientCore reference found decides; then from the GAC, checking Client before
        /// ClientCore. Otherwise, or on any exception, returns defaultTargetPlatform.
        /// </summary>
        public static string DetermineTargetPlatformFromProjectReferences(IVsHierarchy hierarchy, string defaultTargetPlatform)
        {
            try
            {
                Project project = ProjectHelper.GetProject(hierarchy);
                VSLangProj.VSProject vsProject = (VSLangProj.VSProject)project.Object;

                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    if (reference.Name == "ERPConnectServices.Client")
                    {
                        return TargetPlatforms.ERPConnectServicesSharePoint;
                    }
                    else if (reference.Name == "ERPConnectServices.ClientCore")
                    {
                        return TargetPlatforms.ERPConnectServicesCore;
                    }
                }

                // check for gac only if no project reference was found
                if (GACHelper.ExistsAssembly("ERPConnectServices.Client"))
                {
                    return TargetPlatforms.ERPConnectServicesSharePoint;
                }
                else if (GACHelper.ExistsAssembly("ERPConnectServices.ClientCore"))
                {
                    return TargetPlatforms.ERPConnectServicesCore;
                }
            }
            catch
            {
                // do not care
            }

            return defaultTargetPlatform;
        }

        /// <summary>
        /// Returns the name of the first product assembly in reference order. Returns an empty
        /// string when there is none or the lookup fails.
        /// </summary>
        public static string DetermineProjectClientLibraryReference(ProjectItem projectItem)
        {
            try
            {
                Project project = projectItem.ContainingProject;
                VSLangProj.VSProject vsProject = (VSLangProj.VSProject)project.Object;

                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    switch (reference.Name)
                    {
                        case "ERPConnectServices.Client":
                        case "ERPConnectServices.ClientCore":
                        case "ERPConnectServices.Client.Silverlight":
                        case "ERPConnectServices.Server.Common":
                            {
                                return reference.Name;
                            }
                    }
                }
            }
            catch
            {
                // do not care
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns false only when the project already references a product assembly that does not
        /// fit the requested library under the SharePoint platform; only the first product
        /// reference is judged. Example: the Client library with a ClientCore reference gives
        /// false. No product reference, another platform, or an exception gives true.
        /// </summary>
        public static bool IsProjectReferenceValidOrNotDefined(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            try
            {
                string clientLibraryName = ProjectHelper.DetermineProjectClientLibraryReference(projectItem);
                if (!string.IsNullOrWhiteSpace(clientLibraryName))
                {
                    if (targetPlatform == TargetPlatforms.ERPConnectServicesSharePoint)
                    {
                        if (clientLibrary == ProjectType.Client.ToString())
                        {
                            if (clientLibraryName != "ERPConnectServices.Client" && clientLibraryName != "ERPConnectServices.Server.Common")
                            {
                                return false;
                            }
                        }
                        else if (clientLibrary == ProjectType.SharePoint.ToString())
                        {
                            if (clientLibraryName != "ERPConnectServices.Server.Common")
                            {
                                return false;
                            }
                        }
                        else if (clientLibrary == ProjectType.Silverlight.ToString())
                        {
                            if (clientLibraryName != "ERPConnectServices.Client.Silverlight")
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch
            {
                // do not care
            }

            return true;
        }

        private static string GetInstallDir(ProjectItem projectItem)
        {
            // Reads the main installation's registry key, named by this string.
            return GetInstallDirByInstallation(projectItem, "ERPConnect Services");
        }

        private static string GetInstallDirOfECSCore(ProjectItem projectItem)
        {
            // Uses the Core target-platform constant as the registry key name.
            return GetInstallDirByInstallation(projectItem, TargetPlatforms.ERPConnectServicesCore);
        }

        /// <summary>
        /// Reads HKLM\SOFTWARE\keyName\InstallDir from the 64-bit registry view, then from the
        /// 32-bit view. The first value naming an existing directory wins; failing both, Program
        /// Files\keyName is tried. Returns a path with a trailing backslash, or an empty string.
        /// </summary>
        private static string GetInstallDirByInstallation(ProjectItem projectItem, string keyName)
        {
            string installDir = string.Empty;

            // cannot use method Registry.GetValue(...) as it was big problems during migration process
            // to .NET 4.5.2 where target platform "Any CPU" must be used. GetValue seems to get the
            // value from a wrong registry path (seems to have 32 bit and 64 bit considerations where 
            // they get mixed up). Therefore explicit handling of both Registry.view was added.
            string registryPath = @"SOFTWARE\" + keyName;
            try
            {
                // Failures opening a view or key are swallowed so the next source is tried.
                var view64 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry64);
                using (var rk = view64.OpenSubKey(registryPath, false))
                {
                    if (rk != null)
                    {
                        installDir = rk.GetValue("InstallDir") as string;
                        if (!string.IsNullOrEmpty(installDir) && Directory.Exists(installDir))
                        {
                            return AddSlash(installDir);
                        }
                    }
                }
            }
            catch { }

            try
            {
                var view32 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry32);
                using (var rk = view32.OpenSubKey(registryPath, false))
                {
                    if (rk != null)
                    {
                        installDir = rk.GetValue("InstallDir") as string;
                        if (!string.IsNullOrEmpty(installDir) && Directory.Exists(installDir))
                        {
                            return AddSlash(installDir);
                        }
                    }
                }
            }
            catch { }

            // well ... use "old fallback approach" ...
            installDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Replace(" (x86)", string.Empty), keyName);
            // The candidate had " (x86)" stripped from the Program Files path. Example:
            // "C:\Program Files (x86)" becomes "C:\Program Files", so a 32-bit process still
            // checks the 64-bit folder.
            if (Directory.Exists(installDir))
            {
                installDir = AddSlash(installDir);
            }
            else
            {
                installDir = string.Empty;
            }

            return installDir;
        }

        /// <summary>
        /// Appends one backslash if missing; null or whitespace comes back unchanged. Example:
        /// "C:\Tools" becomes "C:\Tools\".
        /// </summary>
        private static string AddSlash(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return path;
            if (!path.EndsWith(@"\"))
            {
                return path + @"\";
            }

            return path;
        }
    }
}
