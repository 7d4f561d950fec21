/*
 * Static helpers that let the ECS designer inspect and adjust the Visual Studio project that holds
 * a model file. The project kind comes from the aggregate project type GUIDs. These are read
 * through IVsSolution and IVsAggregatableProject, which are obtained by calling QueryService on
 * the DTE's OLE service provider. Reference management builds a set of assemblies for a client
 * library and target platform. It drops those already referenced, along with their incompatible
 * partners, and adds the rest, using file paths under install directories found in the registry or
 * in Program Files. The target platform is read from other .ecs files in the project, each loaded
 * into a fresh modeling Store, or it is inferred from existing references and the GAC. Most
 * reference methods catch exceptions and return defaults or write warnings through ErrorHandler
 * instead of throwing.
 */
namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using EnvDTE;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Validation;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.Win32;
    using VSLangProj;
    using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

    /// <summary>
    /// Holds no state of its own; the four string constants below are its only fields.
    /// </summary>
    internal static class ProjectHelper
    {
        /// <summary>
        /// Project type GUIDs are compared as exact strings against the entries returned by
        /// GetProjectTypeGUIDs; IsSharePointProject accepts either of the two SharePoint constants.
        /// </summary>
        private const string SharePointProjectType = "{BB1F664B-9266-4fd6-B973-E1E44974B511}";
        private const string SharePointProjectType2 = "{C1CDDADD-2546-481F-9697-4EA41081F2FC}";
        private const string SilverlightProjectType = "{A1591282-1198-4647-A2B1-27E5FF5F6F3B}";
        /// <summary>
        /// Kind value that marks a project item as a physical file; the tree walks below treat
        /// items of any other kind as containers and search their children recursively.
        /// </summary>
        private const string ProjectItemKindPhysicalFile = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";

        public static string GetDefaultNamespace(ProjectItem projectItem)
        {
            // The namespace is a project-level setting, so an item simply defers to its containing
            // project.
            return ProjectHelper.GetDefaultNamespace(projectItem.ContainingProject);
        }

        // determine the default namespace of the specified project
        //
        public static string GetDefaultNamespace(Project project)
        {
            // The Properties collection is scanned in order and the first property named
            // DefaultNamespace wins; a null value becomes an empty string, and a project without
            // the property also yields an empty string.
            foreach (Property property in project.Properties)
            {
                if (property.Name == "DefaultNamespace")
                {
                    return (property.Value ?? string.Empty).ToString();
                }
            }

            return string.Empty;
        }

        // determine the default namespace of the specified project by hierachy
        //
        public static string GetDefaultNamespace(IVsHierarchy hierarchy)
        {
            // The automation Project comes from GetProject; if the hierarchy root exposes no
            // EnvDTE Project, GetProject returns null and reading Properties here throws
            // NullReferenceException.
            foreach (Property property in ProjectHelper.GetProject(hierarchy).Properties)
            {
                if (property.Name == "DefaultNamespace")
                {
                    return (property.Value ?? string.Empty).ToString();
                }
            }

            return string.Empty;
        }

        // determine if the project is a SharePoint project
        //
        public static bool IsSharePointProject(Project project)
        {
            // A project counts as SharePoint when either SharePoint GUID appears among its
            // aggregate project types.
            var types = ProjectHelper.GetProjectTypeGUIDs(project);
            return (types.Contains(ProjectHelper.SharePointProjectType) || types.Contains(ProjectHelper.SharePointProjectType2));
        }

        // determine if the project is a SharePoint project
        //
        public static bool IsSharePointProject(IVsHierarchy hierarchy)
        {
            // Same test as the Project overload, but it starts from the hierarchy and so skips the
            // IVsSolution lookup.
            var types = ProjectHelper.GetProjectTypeGUIDs(hierarchy);
            return (types.Contains(ProjectHelper.SharePointProjectType) || types.Contains(ProjectHelper.SharePointProjectType2));
        }

        // determine if the project is a Silverlight project
        //
        public static bool IsSilverlightProject(ProjectItem projectItem)
        {
            // Only the Silverlight GUID is checked here; GetProjectType applies the rule that
            // SharePoint takes precedence.
            return ProjectHelper.GetProjectTypeGUIDs(projectItem.ContainingProject).Contains(ProjectHelper.SilverlightProjectType);
        }

        // determine if the project is a Silverlight project
        //
        public static bool IsSilverlightProject(IVsHierarchy hierarchy)
        {
            return ProjectHelper.GetProjectTypeGUIDs(hierarchy).Contains(ProjectHelper.SilverlightProjectType);
        }

        // get the project type GUIDs of the specified project
        //
        public static IEnumerable<string> GetProjectTypeGUIDs(Project project)
        {
#pragma warning disable SA1305 // Field names must not use Hungarian notation
            IVsHierarchy hierarchy;
            // Maps the automation Project to its IVsHierarchy through the solution service, keyed
            // by the project's unique name; any HRESULT other than S_OK is turned into an
            // exception.
            var hr = ProjectHelper.QueryService<IVsSolution>(project.DTE).GetProjectOfUniqueName(project.UniqueName, out hierarchy);
#pragma warning restore SA1305 // Field names must not use Hungarian notation
            if (hr != NativeMethods.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

#pragma warning disable SA1305 // Field names must not use Hungarian notation
            string projectTypeGUIDs;
            // The hierarchy must also implement IVsAggregatableProject, otherwise the cast throws
            // InvalidCastException; the result is one string of GUIDs joined by semicolons.
            hr = ((IVsAggregatableProject)hierarchy).GetAggregateProjectTypeGuids(out projectTypeGUIDs);
#pragma warning restore SA1305 // Field names must not use Hungarian notation
            if (hr != NativeMethods.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            // Example: "{A};{B}" splits into "{A}" and "{B}"; callers then match with Contains,
            // which is exact and case-sensitive, so braces and letter case must agree with the
            // constants.
            return projectTypeGUIDs.Split(';');
        }

        // get the project type GUIDs of the specified project
        //
        public static IEnumerable<string> GetProjectTypeGUIDs(IVsHierarchy hierarchy)
        {
#pragma warning disable SA1305 // Field names must not use Hungarian notation
            string projectTypeGUIDs;
            // Same read as the Project overload, starting from a hierarchy the caller already
            // holds.
            var hr = ((IVsAggregatableProject)hierarchy).GetAggregateProjectTypeGuids(out projectTypeGUIDs);
#pragma warning restore SA1305 // Field names must not use Hungarian notation
            if (hr != NativeMethods.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            return projectTypeGUIDs.Split(';');
        }

        // get the project of the specified hierarchy
        //
        public static Project GetProject(IVsHierarchy hierarchy)
        {
            object project;
            // VSITEMID_ROOT combined with VSHPROPID_ExtObject asks the hierarchy root for its
            // automation object; the as-cast yields null when that object is not an EnvDTE
            // Project.
            hierarchy.GetProperty(NativeMethods.VSITEMID_ROOT, (int)Microsoft.VisualStudio.Shell.Interop.__VSHPROPID.VSHPROPID_ExtObject, out project);
            return project as Project;
        }

        // get the hierarchy of the Project
        //
        public static IVsHierarchy GetHierarchy(ProjectItem projectItem)
        {
            // Hierarchies are looked up per project, so an item defers to its containing project.
            return ProjectHelper.GetHierarchy(projectItem.ContainingProject);
        }

        // get the hierarchy of the Project
        //
        public static IVsHierarchy GetHierarchy(Project project)
        {
#pragma warning disable SA1305 // Field names must not use Hungarian notation
            IVsHierarchy hierarchy;
            // Same solution lookup as in GetProjectTypeGUIDs; throws on any HRESULT other than
            // S_OK.
            var hr = ProjectHelper.QueryService<IVsSolution>(project.DTE).GetProjectOfUniqueName(project.UniqueName, out hierarchy);
#pragma warning restore SA1305 // Field names must not use Hungarian notation
            if (hr != NativeMethods.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            return hierarchy;
        }

        // Query for a specified service (does not work with Package.GetService)
        //
        public static TService QueryService<TService>(_DTE dte)
        {
#pragma warning disable SA1305 // Field names must not use Hungarian notation
            // The interface GUID of TService is used both as the service id and as the requested
            // interface, so the service must be registered under the GUID of the interface it
            // hands back.
            var iidOfService = typeof(TService).GUID;
#pragma warning restore SA1305 // Field names must not use Hungarian notation

#pragma warning disable SA1305 // Field names must not use Hungarian notation
            var iidOfObjectWithInterface = typeof(TService).GUID;
#pragma warning restore SA1305 // Field names must not use Hungarian notation

#pragma warning disable SA1305 // Field names must not use Hungarian notation
            IntPtr pointerToService;
            // The DTE object is cast to the OLE IServiceProvider; if the DTE does not implement
            // it, serviceProvider is null and the call below throws NullReferenceException.
            var serviceProvider = dte as IOleServiceProvider;
            var hr = serviceProvider.QueryService(ref iidOfService, ref iidOfObjectWithInterface, out pointerToService);
#pragma warning restore SA1305 // Field names must not use Hungarian notation
            // Any failing HRESULT yields default(TService), which is null for interface types,
            // instead of an exception.
            if (hr != NativeMethods.S_OK)
            {
                return default(TService);
            }

            object service = null;
            // The runtime wrapper returned by GetObjectForIUnknown holds its own COM reference, so
            // the raw pointer from QueryService is released right away to keep the count balanced;
            // a zero pointer returned together with S_OK yields null.
            if (pointerToService != IntPtr.Zero)
            {
                service = Marshal.GetObjectForIUnknown(pointerToService);
                Marshal.Release(pointerToService);
            }

            // The double cast through object lets the generic conversion compile for any TService;
            // a wrapper that does not implement TService throws InvalidCastException here.
            return (TService)(object)service;
        }

        // get the product project type of the specified project
        //
        public static ProjectType GetProjectType(ProjectItem projectItem)
        {
            // SharePoint is tested first, so a project that carries both SharePoint and
            // Silverlight GUIDs is reported as SharePoint; anything else falls back to Client.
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
        /// Finds the project in the open solution whose items include the file at path; returns
        /// null for a blank path, when no DTE is available, or when nothing matches.
        /// </summary>
        public static Project GetContainingProject(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            // The DTE comes from the global package service provider; a null result is handled
            // just below.
            var dte = (DTE)Package.GetGlobalService(typeof(SDTE));
            if (dte == null)
            {
                return null;
            }

            // Projects are searched in solution order and the first match wins, so a file that
            // appears in two projects resolves to the earlier one.
            foreach (Project project in dte.Solution.Projects)
            {
                var projectItem = ProjectHelper.GetContainingProject(path, project.ProjectItems);
                if (projectItem != null)
                {
                    return projectItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first walk over one item collection; returns the containing project of the first
        /// matching file, or null.
        /// </summary>
        public static Project GetContainingProject(string path, ProjectItems projectItems)
        {
            foreach (ProjectItem projectItem in projectItems)
            {
                if (projectItem.Kind == ProjectItemKindPhysicalFile)
                {
                    // Both sides go through Path.GetFullPath and are compared ignoring case, so
                    // C:\Proj\Model.ecs and c:\proj\model.ecs match; only the first file name of
                    // each item is compared.
                    if (projectItem.FileCount > 0 && Path.GetFullPath(path).Trim().Equals(Path.GetFullPath(projectItem.FileNames[0]).Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        return projectItem.ContainingProject;
                    }
                }
                else
                {
                    // Anything that is not a physical file, such as a folder, matters only for its
                    // children; null or empty child collections are skipped.
                    if (projectItem.ProjectItems != null && projectItem.ProjectItems.Count > 0)
                    {
                        var containingProject = ProjectHelper.GetContainingProject(path, projectItem.ProjectItems);
                        if (containingProject != null)
                        {
                            return containingProject;
                        }
                    }
                }
            }

            return null;
        }

        // update the references in the project of the specified model type
        //
        public static void UpdateProjectReferences(ProjectItem projectItem)
        {
            // The name of the detected project type becomes the client library, and the target
            // platform is null; for a Client project this means only System.Runtime.Serialization
            // and WindowsBase are added.
            ProjectHelper.UpdateProjectReferences(projectItem, ProjectHelper.GetProjectType(projectItem).ToString(), null);
        }

        // update the references in the project of the specified model type
        //
        public static void UpdateProjectReferences(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            // Holds the reference currently being added so that the warning in the catch block can
            // name it; it stays "n/a" when the failure happens before any Add call.
            var reference = "n/a";

            // initialize
            //
            var installDir = ProjectHelper.GetInstallDir(projectItem);
            // Each install directory is empty when it is not found; if both are missing, only a
            // warning is written and processing continues.
            var installDirEcsCore = ProjectHelper.GetInstallDirOfECSCore(projectItem);
            if (string.IsNullOrEmpty(installDir) && string.IsNullOrEmpty(installDirEcsCore))
            {
                ErrorHandler.WriteWarning(projectItem, "Cannot find the installation directory for product 'ERPConnect Services' or 'ERPConnect Services Core'.");
            }

            try
            {
                // An empty client library adds nothing; because this return is inside the try
                // block, no warning is written for it.
                if (string.IsNullOrEmpty(clientLibrary))
                {
                    return;
                }

#pragma warning disable SA1008 // Opening parenthesis must be spaced correctly
                // Without an ERPConnect Services install directory, the map holds bare assembly
                // names. With one, it holds full file paths: the ClientCore path is built from the
                // Core install directory and the other three from the ERPConnect Services
                // directory.
                var paths = string.IsNullOrEmpty(installDir) ?
                    new Dictionary<string, string>()
                    {
                        { "ERPConnectServices.ClientCore", "ERPConnectServices.ClientCore" },
                        { "ERPConnectServices.Server.Common", "ERPConnectServices.Server.Common" },
                        { "ERPConnectServices.Client", "ERPConnectServices.Client" }
                    } :
                    new Dictionary<string, string>()
                    {
                        { "ERPConnectServices.ClientCore", Path.Combine(installDirEcsCore, @"Clients\NET45\ERPConnectServices.ClientCore.dll") },
                        { "ERPConnectServices.Server.Common", Path.Combine(installDir, "ERPConnectServices.Server.Common.dll") },
                        { "ERPConnectServices.Client", Path.Combine(installDir, "ERPConnectServices.Client.dll") },
                        { "ERPConnectServices.Client.Silverlight", Path.Combine(installDir, "ERPConnectServices.Client.Silverlight.dll") }
                    };
#pragma warning restore SA1008 // Opening parenthesis must be spaced correctly

                // assemblies maps a reference name to a file path, or to null when the name itself
                // is passed to References.Add; incompatibleAssemblies maps a name to the one
                // assembly it must not be added together with.
                var assemblies = new Dictionary<string, string>();
                var incompatibleAssemblies = new Dictionary<string, string>();
                // clientLibrary is compared with ProjectType member names such as "SharePoint";
                // any value other than "SharePoint" or "Silverlight", including "Client", takes
                // the last branch.
                if (clientLibrary == ProjectType.SharePoint.ToString())
                {
#pragma warning disable SA1008 // Opening parenthesis must be spaced correctly
                    assemblies.Add("ERPConnectServices.Server.Common", paths["ERPConnectServices.Server.Common"]);
                    assemblies.Add("System.Core", null);
                    assemblies.Add("System.Runtime.Serialization", null);
                    assemblies.Add("WindowsBase", null);
#pragma warning restore SA1008 // Opening parenthesis must be spaced correctly
                }
                else if (clientLibrary == ProjectType.Silverlight.ToString())
                {
#pragma warning disable SA1008 // Opening parenthesis must be spaced correctly
                    assemblies.Add("ERPConnectServices.Client.Silverlight", paths["ERPConnectServices.Client.Silverlight"]);
                    assemblies.Add("System.ServiceModel", null);
#pragma warning restore SA1008 // Opening parenthesis must be spaced correctly
                }
                else
                {
                    // For the remaining libraries, the target platform picks the ERPConnect
                    // assemblies. The SharePoint platform adds Client and Server.Common as a
                    // mutually exclusive pair, the Core platform adds ClientCore, and a null or
                    // other value adds none.
                    if (!string.IsNullOrEmpty(targetPlatform))
                    {
                        if (targetPlatform == "ERPConnect Services SharePoint")
                        {
                            assemblies.Add("ERPConnectServices.Client", paths["ERPConnectServices.Client"]);
                            assemblies.Add("ERPConnectServices.Server.Common", paths["ERPConnectServices.Server.Common"]);
                            incompatibleAssemblies.Add("ERPConnectServices.Client", "ERPConnectServices.Server.Common");
                            incompatibleAssemblies.Add("ERPConnectServices.Server.Common", "ERPConnectServices.Client");
                        }
                        else if (targetPlatform == "ERPConnect Services Core")
                        {
                            assemblies.Add("ERPConnectServices.ClientCore", paths["ERPConnectServices.ClientCore"]);
                        }
                    }

#pragma warning disable SA1008 // Opening parenthesis must be spaced correctly
                    assemblies.Add("System.Runtime.Serialization", null);
                    assemblies.Add("WindowsBase", null);
#pragma warning restore SA1008 // Opening parenthesis must be spaced correctly
                }

                // References the project already has are dropped from the pending set, and if one
                // has an incompatible partner, that partner is dropped too. Example: for the
                // ERPConnect Services SharePoint target, an existing
                // ERPConnectServices.Server.Common reference removes both it and
                // ERPConnectServices.Client, so neither is added.
                var vsProject = (VSProject)projectItem.ContainingProject.Object;
                foreach (Reference projectReference in vsProject.References)
                {
                    if (assemblies.ContainsKey(projectReference.Name))
                    {
                        assemblies.Remove(projectReference.Name);
                        if (incompatibleAssemblies.ContainsKey(projectReference.Name))
                        {
                            var incompatibleRerence = incompatibleAssemblies[projectReference.Name];
                            if (assemblies.ContainsKey(incompatibleRerence))
                            {
                                assemblies.Remove(incompatibleRerence);
                            }
                        }
                    }
                }

                // If both members of an incompatible pair are still pending, the partner is
                // removed. For the SharePoint pair, the first entry visited keeps its key and the
                // second then finds its key gone, so exactly one of the two is added.
                foreach (var assemblyItem in incompatibleAssemblies)
                {
                    if (assemblies.ContainsKey(assemblyItem.Key) && assemblies.ContainsKey(assemblyItem.Value))
                    {
                        assemblies.Remove(assemblyItem.Value);
                    }
                }

                foreach (var assemblyItem in assemblies)
                {
                    var exists = false;

                    // A null value means the key itself, an assembly name, is the reference
                    // string.
                    var asmReference = assemblyItem.Value ?? assemblyItem.Key;
                    // Every branch below sets exists to true, so each pending entry reaches
                    // References.Add; the GAC and file checks only decide which branch is taken.
                    if (asmReference.StartsWith("ERPConnectServices.") && GACHelper.ExistsAssembly(asmReference))
                    {
                        exists = true;
                    }
                    else if (asmReference.Contains(@"\ERPConnectServices.") && File.Exists(asmReference))
                    {
                        exists = true;
                    }
                    else
                    {
                        // File.Exists not possible to get the file without restart the Visual Studio
                        //
                        exists = true;
                    }

                    if (exists)
                    {
                        reference = asmReference;
                        try
                        {
                            // Adding can raise a COMException. Only the single error code tested
                            // below is ignored, and the loop moves on to the next assembly. Any
                            // other failure leaves the try block, skips the remaining adds and
                            // ends in a warning.
                            vsProject.References.Add(asmReference);
                        }
                        catch (COMException ex)
                        {
                            if (ex.ErrorCode != -2147166395)
                            {
                                throw ex;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Exceptions from the block above never reach the caller; they are reported as a
                // warning on the project item instead.
                var lasterrCode = 0;
                var lasterrMsg = string.Empty;
                try
                {
                    // GetLastWin32Error returns the code saved by the last P/Invoke call made with
                    // SetLastError; the empty catch keeps zero and an empty message if reading it
                    // or building its text fails.
                    lasterrCode = Marshal.GetLastWin32Error();
                    lasterrMsg = new Win32Exception(lasterrCode).Message;
                }
                catch
                {
                }

                // A zero code produces the shorter message; otherwise the Win32 code and its text
                // are appended.
                if (lasterrCode == 0)
                {
#pragma warning disable SA1008 // Opening parenthesis must be spaced correctly
                    ErrorHandler.WriteWarning(projectItem, string.Format(CultureInfo.CurrentCulture, "Cannot add reference '{0}' for the client library '{1}' to the current project (InstallDir = {2}).",
                        reference, clientLibrary, installDir ?? string.Empty));
#pragma warning restore SA1008 // Opening parenthesis must be spaced correctly
                }
                else
                {
#pragma warning disable SA1008 // Opening parenthesis must be spaced correctly
                    ErrorHandler.WriteWarning(projectItem, string.Format(CultureInfo.CurrentCulture, "Cannot add reference '{0}' for the client library '{1}' to the current project (InstallDir = {2}). Win32 error code: {3} ('{4}').",
                        reference, clientLibrary, installDir ?? string.Empty, lasterrCode, lasterrMsg));
#pragma warning restore SA1008 // Opening parenthesis must be spaced correctly
                }
            }
        }

        // Removes unnecessary project references from the specified client library type
        //
        public static void RemoveUnnecessaryProjectReferences(
            ProjectItem projectItem,
            string clientLibrary,
            string targetPlatform)
        {
            // Any failure while removing references is swallowed, which can leave some references
            // removed and others still in place.
            try
            {
                // Only the Client library is cleaned up; other libraries leave the references
                // untouched.
                if (clientLibrary == ProjectType.Client.ToString())
                {
                    var vsProject = (VSProject)projectItem.ContainingProject.Object;
                    // References are copied to a list first because Remove changes the collection
                    // being enumerated.
                    foreach (Reference projectReference in vsProject.References.Cast<Reference>().ToList())
                    {
                        // Client is kept only for the SharePoint target and ClientCore only for
                        // the Core target; a null or other target removes both.
                        if (projectReference.Name == "ERPConnectServices.Client" && targetPlatform != "ERPConnect Services SharePoint")
                        {
                            projectReference.Remove();
                        }
                        else if (projectReference.Name == "ERPConnectServices.ClientCore" && targetPlatform != "ERPConnect Services Core")
                        {
                            projectReference.Remove();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        // get the target platform
        //
        public static string GetTargetPlatform(Project project)
        {
            // Passing null as the item to skip means every item in the project is examined.
            return ProjectHelper.GetTargetPlatform(null, project.ProjectItems);
        }

        // get the target platform
        //
        public static string GetTargetPlatform(ProjectItem projectItem, ProjectItems projectItems)
        {
            // Depth-first search that returns the first non-empty TargetPlatform found in an .ecs
            // file other than projectItem, or null when none has one.
            foreach (ProjectItem subitem in projectItems)
            {
                // The caller's own item is skipped, so the platform comes only from the other
                // models in the project.
                if (subitem == projectItem)
                {
                    continue;
                }

                if (subitem.Kind == ProjectItemKindPhysicalFile)
                {
                    // EndsWith here is case-sensitive, so a file named Model.ECS is not examined.
                    if (subitem.Name.EndsWith(".ecs"))
                    {
                        // A file item without a file name cannot be loaded; this throws instead of
                        // skipping, and nothing in this method catches it.
                        if (subitem.FileCount < 1)
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Document is not available for project item '{0}'. Please try again to save or may restart Visual Studio.", subitem.Name ?? string.Empty));
                        }

                        // Each file gets a new Store with the design-surface and ECS domain models
                        // loaded, so reading it touches no model already held by another Store.
                        var store = new Store(new Type[] { });
                        using (var tx = store.TransactionManager.BeginTransaction("ValidateTargetPlatform"))
                        {
                            var domainModels = new Type[] { typeof(global::Microsoft.VisualStudio.Modeling.Diagrams.CoreDesignSurfaceDomainModel), typeof(ECSDomainModel) };
                            store.LoadDomainModels(domainModels);

                            var ecsModel = ECSSerializationHelper.Instance.LoadModel(store, subitem.FileNames[0], null, null, null);
                            // An empty platform in one file does not stop the search; later files
                            // may still supply one.
                            if (!string.IsNullOrEmpty(ecsModel.TargetPlatform))
                            {
                                return ecsModel.TargetPlatform;
                            }
                        }
                    }
                }
                else
                {
                    if (subitem.ProjectItems != null && subitem.ProjectItems.Count > 0)
                    {
                        // A non-null result from a nested collection ends the search at once.
                        var targetPlatform = ProjectHelper.GetTargetPlatform(projectItem, subitem.ProjectItems);
                        if (targetPlatform != null)
                        {
                            return targetPlatform;
                        }
                    }
                }
            }

            return null;
        }

        // validate target platform
        //
        public static bool ValidateTargetPlatform(ProjectItem projectItem, ProjectItems projectItems, string targetPlatform)
        {
            // Returns false at the first other .ecs file whose platform differs, and true when all
            // match or there are none. The string comparison is exact, so null and an empty string
            // count as different; for example, checking "ERPConnect Services Core" against a model
            // saved with an empty platform returns false.
            foreach (ProjectItem subitem in projectItems)
            {
                if (subitem == projectItem)
                {
                    continue;
                }

                if (subitem.Kind == ProjectItemKindPhysicalFile)
                {
                    if (subitem.Name.EndsWith(".ecs"))
                    {
                        // Same missing-file rule as GetTargetPlatform: the exception propagates to
                        // the caller.
                        if (subitem.FileCount < 1)
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Document is not available for project item '{0}'. Please try again to save or may restart Visual Studio.", subitem.Name ?? string.Empty));
                        }

                        // Uses a new Store for each file, as GetTargetPlatform does.
                        var store = new Store(new Type[] { });
                        using (var tx = store.TransactionManager.BeginTransaction("ValidateTargetPlatform"))
                        {
                            var domainModels = new Type[] { typeof(global::Microsoft.VisualStudio.Modeling.Diagrams.CoreDesignSurfaceDomainModel), typeof(ECSDomainModel) };
                            store.LoadDomainModels(domainModels);

                            var ecsModel = ECSSerializationHelper.Instance.LoadModel(store, subitem.FileNames[0], null, null, null);
                            if (ecsModel.TargetPlatform != targetPlatform)
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    if (subitem.ProjectItems != null && subitem.ProjectItems.Count > 0)
                    {
                        // A mismatch in any nested collection fails the whole check.
                        if (!ProjectHelper.ValidateTargetPlatform(projectItem, subitem.ProjectItems, targetPlatform))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        // determine the target platform from the project references
        //
        public static string DetermineTargetPlatformFromProjectReferences(
            IVsHierarchy hierarchy,
            string defaultTargetPlatform)
        {
            try
            {
                // Existing references decide first, in the order the project lists them:
                // ERPConnectServices.Client maps to the SharePoint platform and
                // ERPConnectServices.ClientCore to the Core platform. A null project from
                // GetProject throws here, and the catch below leads to the default.
                var vsProject = (VSProject)ProjectHelper.GetProject(hierarchy).Object;
                foreach (Reference projectReference in vsProject.References)
                {
                    if (projectReference.Name == "ERPConnectServices.Client")
                    {
                        return "ERPConnect Services SharePoint";
                    }

                    if (projectReference.Name == "ERPConnectServices.ClientCore")
                    {
                        return "ERPConnect Services Core";
                    }
                }

                // With no matching reference, the GAC is checked, Client before ClientCore, so a
                // machine with both in the GAC gets the SharePoint platform.
                if (GACHelper.ExistsAssembly("ERPConnectServices.Client"))
                {
                    return "ERPConnect Services SharePoint";
                }

                if (GACHelper.ExistsAssembly("ERPConnectServices.ClientCore"))
                {
                    return "ERPConnect Services Core";
                }
            }
            catch
            {
            }

            // Reached when nothing matches or when any exception was caught.
            return defaultTargetPlatform;
        }

        // determine the client library of the specified project as string
        //
        public static string DetermineProjectClientLibraryReference(ProjectItem projectItem)
        {
            try
            {
                // Returns the first of the four ERPConnect assembly names found, in reference
                // order; a project holding several yields only the earliest, and no match or an
                // exception yields an empty string.
                var vsProject = (VSProject)projectItem.ContainingProject.Object;
                foreach (Reference projectReference in vsProject.References)
                {
                    var name = projectReference.Name;
                    if (name == "ERPConnectServices.Client" || name == "ERPConnectServices.ClientCore" || name == "ERPConnectServices.Client.Silverlight" || name == "ERPConnectServices.Server.Common")
                    {
                        name = projectReference.Name;
                        return name;
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        // determine if the current project has the valid client library reference or no reference defined
        //
        public static bool IsProjectReferenceValidOrNotDefined(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            try
            {
                // An empty result means no client library reference is defined, which counts as
                // valid.
                var reference = ProjectHelper.DetermineProjectClientLibraryReference(projectItem);
                if (!string.IsNullOrWhiteSpace(reference))
                {
                    // Only the SharePoint target platform is checked; any other platform, or a
                    // client library not listed below, returns true. Example: SharePoint target,
                    // Client library and an existing ERPConnectServices.ClientCore reference
                    // returns false.
                    if (targetPlatform == "ERPConnect Services SharePoint")
                    {
                        if (clientLibrary == ProjectType.Client.ToString())
                        {
                            if (reference != "ERPConnectServices.Client" && reference != "ERPConnectServices.Server.Common")
                            {
                                return false;
                            }
                        }
                        else if (clientLibrary == ProjectType.SharePoint.ToString())
                        {
                            // The SharePoint library accepts only Server.Common, while the Client
                            // library above accepts either Client or Server.Common.
                            if (reference != "ERPConnectServices.Server.Common")
                            {
                                return false;
                            }
                        }
                        else if (clientLibrary == ProjectType.Silverlight.ToString())
                        {
                            if (reference != "ERPConnectServices.Client.Silverlight")
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return true;
        }

        // get the installation directory of the product
        //
        private static string GetInstallDir(ProjectItem projectItem)
        {
            return ProjectHelper.GetInstallDirByInstallation(projectItem, "ERPConnect Services");
        }

        private static string GetInstallDirOfECSCore(ProjectItem projectItem)
        {
            return ProjectHelper.GetInstallDirByInstallation(projectItem, "ERPConnect Services Core");
        }

        /// <summary>
        /// Looks for an InstallDir value under HKLM\SOFTWARE\ followed by keyName, first in the
        /// 64-bit registry view and then in the 32-bit view, and finally tries a folder named
        /// keyName under Program Files. A candidate counts only if the directory exists; the result
        /// ends with a backslash, or is empty when nothing is found.
        /// </summary>
        private static string GetInstallDirByInstallation(ProjectItem projectItem, string keyName)
        {
            var installDir = string.Empty;
            var key = "SOFTWARE\\" + keyName;
            // Registry errors in either view are swallowed, so the next location is still tried.
            try
            {
#pragma warning disable CA1416 // Validate platform compatibility
#pragma warning disable CA1416 // Validate platform compatibility
                using (var localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
#pragma warning restore CA1416 // Validate platform compatibility
#pragma warning restore CA1416 // Validate platform compatibility
                {
#pragma warning disable CA1416 // Validate platform compatibility
                    using (var subKey = localMachineRegistry.OpenSubKey(key, false))
#pragma warning restore CA1416 // Validate platform compatibility
                    {
                        if (subKey != null)
                        {
#pragma warning disable CA1416 // Validate platform compatibility
                            // A value that is not a string becomes null through the as-cast and is
                            // treated as missing.
                            installDir = subKey.GetValue("InstallDir") as string;
#pragma warning restore CA1416 // Validate platform compatibility
                            if (!string.IsNullOrEmpty(installDir) && Directory.Exists(installDir))
                            {
                                return ProjectHelper.AddSlash(installDir);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
#pragma warning disable CA1416 // Validate platform compatibility
#pragma warning disable CA1416 // Validate platform compatibility
                using (var localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
#pragma warning restore CA1416 // Validate platform compatibility
#pragma warning restore CA1416 // Validate platform compatibility
                {
#pragma warning disable CA1416 // Validate platform compatibility
                    using (var subKey = localMachineRegistry.OpenSubKey(key, false))
#pragma warning restore CA1416 // Validate platform compatibility
                    {
                        if (subKey != null)
                        {
#pragma warning disable CA1416 // Validate platform compatibility
                            installDir = subKey.GetValue("InstallDir") as string;
#pragma warning restore CA1416 // Validate platform compatibility
                            if (!string.IsNullOrEmpty(installDir) && Directory.Exists(installDir))
                            {
                                return ProjectHelper.AddSlash(installDir);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Removing " (x86)" turns a 32-bit Program Files path such as C:\Program Files (x86)
            // into C:\Program Files, so the fallback looks in the 64-bit folder.
            installDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Replace(" (x86)", string.Empty), keyName);
            if (Directory.Exists(installDir))
            {
                installDir = ProjectHelper.AddSlash(installDir);
            }
            else
            {
                // Not found is signalled by an empty string rather than null;
                // UpdateProjectReferences tests for both with IsNullOrEmpty.
                installDir = string.Empty;
            }

            return installDir;
        }

        private static string AddSlash(string path)
        {
            // Null or whitespace comes back unchanged; C:\Product becomes C:\Product\ and a path
            // already ending in a backslash is returned as is.
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }

            if (!path.EndsWith(@"\"))
            {
                return path + @"\";
            }

            return path;
        }
    }
}
