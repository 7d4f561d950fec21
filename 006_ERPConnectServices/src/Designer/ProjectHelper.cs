using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.IO;
using VSLangProj;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Provide methods for querying visual studio project and solution informations.
    /// </summary>
    internal static class ProjectHelper
    {
        #region Member Fields
        /// <summary>
        /// These project type GUIDs are matched exactly as strings, so their casing must match what
        /// the project system returns.
        /// </summary>
        private const string SharePointProjectType = "{BB1F664B-9266-4fd6-B973-E1E44974B511}";
        private const string SharePointProjectType2 = "{C1CDDADD-2546-481F-9697-4EA41081F2FC}";
        private const string SilverlightProjectType = "{A1591282-1198-4647-A2B1-27E5FF5F6F3B}";

        /// <summary>
        /// This is the EnvDTE kind for physical files. Folders and other kinds fall through to the
        /// recursive branches below.
        /// </summary>
        private const string ProjectItemKindPhysicalFile = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";
        #endregion

        #region ProjectItem Methods
        /// <summary>
        /// Gets the name of the default namespace of an projectitem (folder, physical file, ...).
        /// </summary>
        /// <param name="projectItem">The ProjectItem.</param>
        /// <returns>The name of the default namespace.</returns>
        public static string GetDefaultNamespace(ProjectItem projectItem)
        {
            return GetDefaultNamespace(projectItem.ContainingProject);
        }

        /// <summary>
        /// Gets the name of the default namespace of a specific project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>The name of the default namespace.</returns>
        public static string GetDefaultNamespace(Project project)
        {
            // The project properties are scanned linearly because the collection is read by name.
            // A missing property yields an empty string, never null.
            foreach (Property prj in project.Properties)
            {
                if (prj.Name == "DefaultNamespace")
                {
                    return (prj.Value ?? string.Empty).ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the default namespace of a specific project hierarchy.
        /// </summary>
        /// <param name="hierarchy">The project hierarchy.</param>
        /// <returns>The name of the default namespace.</returns>
        public static string GetDefaultNamespace(IVsHierarchy hierarchy)
        {
            // GetProject returns null when the hierarchy's root has no automation object, and the
            // loop then throws.
            Project project = ProjectHelper.GetProject(hierarchy);
            foreach (Property prj in project.Properties)
            {
                if (prj.Name == "DefaultNamespace")
                {
                    return (prj.Value ?? string.Empty).ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Determines if a project is a SharePoint project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>True if the project is a SharePoint project.</returns>
        public static bool IsSharePointProject(Project project)
        {
            IEnumerable<string> guids = GetProjectTypeGUIDs(project);
            return guids.Contains(SharePointProjectType) || guids.Contains(SharePointProjectType2);
        }

        /// <summary>
        /// Determines if a project hierarchy is a SharePoint project.
        /// </summary>
        /// <param name="hierarchy">The project hierarchy.</param>
        /// <returns>True if the project hierarchy is a SharePoint project.</returns>
        public static bool IsSharePointProject(IVsHierarchy hierarchy)
        {
            IEnumerable<string> guids = GetProjectTypeGUIDs(hierarchy);
            return guids.Contains(SharePointProjectType) || guids.Contains(SharePointProjectType2);
        }

        /// <summary>
        /// Determines if a project item belongs to a project that is a Silverlight project.
        /// </summary>
        /// <param name="projectItem">the project item.</param>
        /// <returns>True if the project is aproject item belongs to a Silverlight project.</returns>
        public static bool IsSilverlightProject(ProjectItem projectItem)
        {
            return GetProjectTypeGUIDs(projectItem.ContainingProject).Contains(SilverlightProjectType);
        }

        /// <summary>
        /// Determines if a project hierarchy is a Silverlight project.
        /// </summary>
        /// <param name="hierarchy">The project hierarchy.</param>
        /// <returns>True if the project hierarchy is a Silverlight project.</returns>
        public static bool IsSilverlightProject(IVsHierarchy hierarchy)
        {
            return GetProjectTypeGUIDs(hierarchy).Contains(SilverlightProjectType);
        }

        /// <summary>
        /// Gets the project type guids of a specific project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>The project type guids.</returns>
        public static IEnumerable<string> GetProjectTypeGUIDs(Project project)
        {
            IVsSolution solution = ProjectHelper.QueryService<IVsSolution>(project.DTE);
            IVsHierarchy hierarchy;
            // The hierarchy is resolved through the solution by unique name, because DTE projects
            // do not expose the aggregate type GUIDs directly.
            int hr = solution.GetProjectOfUniqueName(project.UniqueName, out hierarchy);

            if (hr != 0)
                Marshal.ThrowExceptionForHR(hr);

            // The direct cast throws InvalidCastException for hierarchies that are not
            // aggregatable projects.
            IVsAggregatableProject aggregatable = (IVsAggregatableProject)hierarchy;
            string projectTypeGuids;
            hr = aggregatable.GetAggregateProjectTypeGuids(out projectTypeGuids);
            if (hr != 0)
                Marshal.ThrowExceptionForHR(hr);

            // The GUID list is semicolon-separated. For example "{A};{B}" yields two entries, and
            // Contains then compares them case-sensitively.
            return projectTypeGuids.Split(';');
        }

        /// <summary>
        /// Gets the project type guids of a specific project hierarchy.
        /// </summary>
        /// <param name="hierarchy">The project hierarchy.</param>
        /// <returns>The project type guids.</returns>
        public static IEnumerable<string> GetProjectTypeGUIDs(IVsHierarchy hierarchy)
        {
            IVsAggregatableProject aggregatable = (IVsAggregatableProject)hierarchy;
            string projectTypeGuids;
            int hr = aggregatable.GetAggregateProjectTypeGuids(out projectTypeGuids);
            if (hr != 0)
                Marshal.ThrowExceptionForHR(hr);

            return projectTypeGuids.Split(';');
        }

        /// <summary>
        /// Gets the project associated with a specific project hierarchy.
        /// </summary>
        /// <param name="hierarchy">The project hierarchy.</param>
        /// <returns>The project.</returns>
        public static Project GetProject(IVsHierarchy hierarchy)
        {
            object project;
            // The HRESULT is ignored. On failure the out value is null or not a Project, and the
            // method returns null.
            hierarchy.GetProperty(
                    (System.UInt32)VSConstants.VSITEMID.Root,
                    (int)__VSHPROPID.VSHPROPID_ExtObject,
                    out project);

            return project as Project;
        }

        /// <summary>
        /// Gets the hierarchy that is associated with the project of the specific project item.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        /// <returns>The hierarchy.</returns>
        public static IVsHierarchy GetHierarchy(ProjectItem projectItem)
        {
            return GetHierarchy(projectItem.ContainingProject);
        }

        /// <summary>
        /// Gets the hierarchy that is associated with the specific project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>The hierarchy.</returns>
        public static IVsHierarchy GetHierarchy(Project project)
        {
            IVsSolution solution = ProjectHelper.QueryService<IVsSolution>(project.DTE);
            IVsHierarchy hierarchy;
            int hr = solution.GetProjectOfUniqueName(project.UniqueName, out hierarchy);
            if (hr != 0)
                Marshal.ThrowExceptionForHR(hr);

            return hierarchy;
        }

        /// <summary>
        /// Gets the service for a given type.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <param name="dte">The DTE instance.</param>
        /// <returns>The service.</returns>
        public static TService QueryService<TService>(_DTE dte)
        {
            System.Guid guidService = typeof(TService).GUID;
            System.Guid riid = typeof(TService).GUID;

            IntPtr pObject;
            Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider =
                dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

            // A failing HRESULT returns default(TService), so callers receive null rather than an
            // exception.
            int hr = serviceProvider.QueryService(ref guidService, ref riid, out pObject);
            if (hr != VSConstants.S_OK)
                return default(TService);

            object retObject = null;
            if (pObject != IntPtr.Zero)
            {
                // The raw pointer carries one reference from QueryService. The RCW takes its own,
                // so releasing once keeps the count balanced.
                retObject = Marshal.GetObjectForIUnknown(pObject);
                // IServiceProvider.QueryService calls IUnknown.AddRef,
                // but GetObjectForIUnknown already increments the ref count.
                Marshal.Release(pObject);
            }

            return (TService)retObject;
        }

        /// <summary>
        /// Determines the current project type.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        /// <returns>The calculated project type.</returns>
        public static ProjectType GetProjectType(ProjectItem projectItem)
        {
            // SharePoint is checked before Silverlight, so a project with both type GUIDs is
            // treated as SharePoint.
            if (ProjectHelper.IsSharePointProject(projectItem.ContainingProject))
                return ProjectType.SharePoint;

            else if (ProjectHelper.IsSilverlightProject(projectItem))
                return ProjectType.Silverlight;

            else
                return ProjectType.Client;
        }
        #endregion

        #region Solution Methods
        /// <summary>
        /// Gets the project that belongs to a specific path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        /// The project.
        /// </returns>
        public static Project GetContainingProject(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;

            DTE dte = (DTE)Package.GetGlobalService(typeof(SDTE));
            if (dte == null) return null;
            Solution soluton = dte.Solution;

            // Only top-level solution projects are enumerated. The first file whose full path
            // matches, ignoring case, decides the result.
            foreach (Project prj in soluton.Projects)
            {
                Project result = GetContainingProject(path, prj.ProjectItems);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Gets the containing project of a specific project item that also belongs to the specific path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="projectItems">The project items.</param>
        /// <returns>The project.</returns>
        public static Project GetContainingProject(string path, ProjectItems projectItems)
        {
            foreach (ProjectItem pi in projectItems)
            {
                if (pi.Kind == ProjectItemKindPhysicalFile)
                {
                    if (pi.FileCount > 0)
                    {
                        // Both sides are normalised with GetFullPath, so relative and absolute
                        // spellings of one file compare equal. pi[0] is the item's first file.
                        if (Path.GetFullPath(path).Trim().Equals(Path.GetFullPath(pi[0]).Trim(), StringComparison.OrdinalIgnoreCase)) return pi.ContainingProject;
                    }
                }
                else if (pi.ProjectItems != null && pi.ProjectItems.Count > 0)
                {
                    Project result = GetContainingProject(path, pi.ProjectItems);
                    if (result != null) return result;
                }
            }
            return null;
        }
        #endregion

        #region Miscellaneous Methods
        /// <summary>
        /// Updates the project reference informations of the project that contains a project item.
        /// Adds ERPConnect Services references to the association project depending of the project type.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        public static void UpdateProjectReferences(ProjectItem projectItem)
        {
            // The client library is passed as the enum name, and no target platform is given, so
            // only the base references are added for Client projects.
            UpdateProjectReferences(projectItem, (ProjectHelper.GetProjectType(projectItem)).ToString(), null);
        }

        /// <summary>
        /// Updates the project reference informations of the project that contains a project item.
        /// Adds ERPConnect Services references to the association project depending of the project type.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        /// <param name="clientLibrary">The string repesentation of the <see cref="ProjectType"/> enumeration.</param>
        public static void UpdateProjectReferences(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            Dictionary<string, string> assemblies;
            // This holds the last reference attempted, so the warning in the catch can name it. It
            // stays "n/a" if the failure happens before any add.
            string assemblyName = "n/a";
            string installDir = GetInstallDir(projectItem);
            string installDirECSCore = GetInstallDirOfECSCore(projectItem);

            // A missing installation only warns. Processing continues and falls back to plain
            // assembly names for the global cache.
            if (string.IsNullOrEmpty(installDir) && string.IsNullOrEmpty(installDirECSCore))
            {
                ErrorHandler.WriteWarning(projectItem, "Cannot find the installation directory for product 'ERPConnect Services' or 'ERPConnect Services Core'.");
            }

            try
            {
                // An empty client library returns inside the try, after the install-directory
                // warning may already have been written.
                if (string.IsNullOrEmpty(clientLibrary)) return;

                // Build assemblies dictionary with calculated assembly names (full qualified or unqualified names)
                // The dictionary key is the non qualified assembly name and the dictionary value is the qualified assembly name.
                if (string.IsNullOrEmpty(installDir))
                {
                    // This map has no Silverlight entry. A Silverlight project without installDir
                    // throws KeyNotFoundException, which the catch below reports as a warning.
                    assemblies = new Dictionary<string, string>
                    {
                        { "ERPConnectServices.ClientCore", "ERPConnectServices.ClientCore" },
                        { "ERPConnectServices.Server.Common", "ERPConnectServices.Server.Common" },
                        { "ERPConnectServices.Client", "ERPConnectServices.Client" },
                    };
                }
                else
                {
                    assemblies = new Dictionary<string, string>
                    {
                        { "ERPConnectServices.ClientCore", System.IO.Path.Combine(installDirECSCore, @"Clients\NET45\ERPConnectServices.ClientCore.dll") },
                        { "ERPConnectServices.Server.Common", System.IO.Path.Combine(installDir, "ERPConnectServices.Server.Common.dll") },
                        { "ERPConnectServices.Client", System.IO.Path.Combine(installDir, "ERPConnectServices.Client.dll") },
                        { "ERPConnectServices.Client.Silverlight", System.IO.Path.Combine(installDir, "ERPConnectServices.Client.Silverlight.dll") },
                    };
                }
                // A null value means a framework assembly, which is added by its simple name.
                Dictionary<string, string> projectReferences = new Dictionary<string, string>();
                Dictionary<string, string> removeReferences = new Dictionary<string, string>();

                // Determine required project references
                if (clientLibrary == ProjectType.SharePoint.ToString())
                {
                    projectReferences.Add("ERPConnectServices.Server.Common", assemblies["ERPConnectServices.Server.Common"]);
                    projectReferences.Add("System.Core", null);
                    projectReferences.Add("System.Runtime.Serialization", null);
                    projectReferences.Add("WindowsBase", null);
                }
                else if (clientLibrary == ProjectType.Silverlight.ToString())
                {
                    projectReferences.Add("ERPConnectServices.Client.Silverlight", assemblies["ERPConnectServices.Client.Silverlight"]);
                    projectReferences.Add("System.ServiceModel", null);
                }
                else
                {
                    if (!string.IsNullOrEmpty(targetPlatform))
                    {
                        if (targetPlatform == "ERPConnect Services SharePoint")
                        {
                            projectReferences.Add("ERPConnectServices.Client", assemblies["ERPConnectServices.Client"]);
                            projectReferences.Add("ERPConnectServices.Server.Common", assemblies["ERPConnectServices.Server.Common"]);

                            // These entries pair each mutually exclusive library with the other.
                            // If either is already referenced, the other one is not added.
                            removeReferences.Add("ERPConnectServices.Client", "ERPConnectServices.Server.Common");
                            removeReferences.Add("ERPConnectServices.Server.Common", "ERPConnectServices.Client");
                        }
                        else if (targetPlatform == "ERPConnect Services Core")
                            projectReferences.Add("ERPConnectServices.ClientCore", assemblies["ERPConnectServices.ClientCore"]);
                    }

                    projectReferences.Add("System.Runtime.Serialization", null);
                    projectReferences.Add("WindowsBase", null);
                }

                // Project and VS-project of the project item
                Project project = projectItem.ContainingProject;
                VSProject vsProject = (VSProject)project.Object;

                // First remove already registered project references
                foreach (VSLangProj.Reference item in vsProject.References)
                {
                    if (projectReferences.ContainsKey(item.Name))
                    {
                        projectReferences.Remove(item.Name);

                        if (removeReferences.ContainsKey(item.Name))
                        {
                            string removeRef = removeReferences[item.Name];
                            if (projectReferences.ContainsKey(removeRef)) projectReferences.Remove(removeRef);
                        }
                    }
                }

                // When neither partner exists yet and both are queued, the value side is removed.
                // Since both entries are present, both get removed and neither is added.
                foreach (KeyValuePair<string, string> removeReference in removeReferences)
                {
                    if (projectReferences.ContainsKey(removeReference.Key) && projectReferences.ContainsKey(removeReference.Value))
                        projectReferences.Remove(removeReference.Value);
                }

                // Add the remaining project references
                foreach (KeyValuePair<string, string> assembly in projectReferences)
                {
                    bool addReference = false;
                    string refName = assembly.Value == null ? assembly.Key : assembly.Value;

                    // Every branch sets addReference, so the cache and file checks do not change
                    // the outcome; each queued reference is always attempted.
                    if (refName.StartsWith("ERPConnectServices.") && GACHelper.ExistsAssembly(refName))
                    {
                        addReference = true;
                    }
                    else if (refName.Contains("\\ERPConnectServices.") && System.IO.File.Exists(refName))
                    {
                        addReference = true;
                    }
                    else
                    {
                        addReference = true;
                    }
                    if (addReference)
                    {
                        assemblyName = refName;
                        try
                        {
                            vsProject.References.Add(refName);
                        }
                        catch (System.Runtime.InteropServices.COMException cex)
                        {
                            // This HRESULT is treated as "reference already exists" and is
                            // ignored. Any other COM error aborts the remaining adds.
                            if (cex.ErrorCode != -2147166395) throw cex;
                            // Reference is already existing in project.
                        }
                    }
                }
            }
            catch
            {
                int lastWin32Error = 0;
                string lastWin32ErrorText = string.Empty;

                try
                {
                    // The last Win32 error may be unrelated to the failure, because it reflects
                    // whatever native call last set it.
                    lastWin32Error = Marshal.GetLastWin32Error();
                    lastWin32ErrorText = new System.ComponentModel.Win32Exception(lastWin32Error).Message;
                }
                catch { }

                if (lastWin32Error == 0)
                    ErrorHandler.WriteWarning(projectItem, string.Format("Cannot add reference '{0}' for the client library '{1}' to the current project (InstallDir = {2}).", assemblyName, clientLibrary, installDir ?? string.Empty));
                else
                    ErrorHandler.WriteWarning(projectItem, string.Format("Cannot add reference '{0}' for the client library '{1}' to the current project (InstallDir = {2}). Win32 error code: {3} ('{4}').", assemblyName, clientLibrary, installDir ?? string.Empty, lastWin32Error, lastWin32ErrorText));
            }
        }

        /// <summary>
        /// Remove unnecessary project references of the project that contains a project item.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        public static void RemoveUnnecessaryProjectReferences(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            try
            {
                // Only Client projects are pruned. SharePoint and Silverlight references are never
                // removed here.
                if (clientLibrary == ProjectType.Client.ToString())
                {
                    Project project = projectItem.ContainingProject;
                    VSProject vsProject = (VSProject)project.Object;

                    // A copy of the reference collection is enumerated, so removing an item does
                    // not disturb the loop, and a removed item's Name is not read again.
                    foreach (VSLangProj.Reference item in vsProject.References.Cast<VSLangProj.Reference>().ToList())
                    {
                        if (item.Name == "ERPConnectServices.Client" && targetPlatform != "ERPConnect Services SharePoint")
                            item.Remove();
                        else if (item.Name == "ERPConnectServices.ClientCore" && targetPlatform != "ERPConnect Services Core")
                            item.Remove();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Gets the target platform of the first ecs model that is located in the specified project
        /// </summary>
        /// <param name="project">The project.</param>
        public static string GetTargetPlatform(Project project)
        {
            return GetTargetPlatform(null, project.ProjectItems);
        }

        /// <summary>
        /// Gets the target platform of the first ecs model that is located in the specified project
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        /// <param name="projectItems">The project item list.</param>
        public static string GetTargetPlatform(ProjectItem projectItem, ProjectItems projectItems)
        {
            foreach (ProjectItem pi in projectItems)
            {
                // The given item is skipped, so a model can be compared against its sibling models
                // and not against itself.
                if (pi != projectItem)
                {
                    if (pi.Kind == ProjectItemKindPhysicalFile)
                    {
                        if (pi.Name.EndsWith(".ecs"))
                        {
                            // A model item with no backing file aborts the whole search with an
                            // exception, rather than being skipped.
                            if (pi.FileCount < 1) throw new InvalidOperationException(string.Format("Document is not available for project item '{0}'. Please try again to save or may restart Visual Studio.", pi.Name ?? string.Empty));

                            // A fresh Store is created for each model file, so loading does not
                            // touch the designer's open store. The transaction is disposed without
                            // commit.
                            Microsoft.VisualStudio.Modeling.Store store = new Microsoft.VisualStudio.Modeling.Store();
                            using (Microsoft.VisualStudio.Modeling.Transaction t = store.TransactionManager.BeginTransaction("ValidateTargetPlatform"))
                            {
                                store.LoadDomainModels(
                                    typeof(Microsoft.VisualStudio.Modeling.Diagrams.CoreDesignSurfaceDomainModel),
                                    typeof(ERPConnectServices.Designer.ECSDomainModel));

                                ERPConnectServices.Designer.ECSModel modelExample = ERPConnectServices.Designer.ECSSerializationHelper.Instance.LoadModel(store, pi[0], null, null, null);

                                // A model with an empty platform does not stop the search, and
                                // later models may still supply one. The result is null when none
                                // do.
                                if (!string.IsNullOrEmpty(modelExample.TargetPlatform)) return modelExample.TargetPlatform;
                            }
                        }
                    }
                    else if (pi.ProjectItems != null && pi.ProjectItems.Count > 0)
                    {
                        string result = GetTargetPlatform(projectItem, pi.ProjectItems);
                        if (result != null) return result;
                    }
                }
            }

            return null;
        }

        public static bool ValidateTargetPlatform(ProjectItem projectItem, ProjectItems projectItems, string targetPlatform)
        {
            foreach (ProjectItem pi in projectItems)
            {
                if (pi != projectItem)
                {
                    if (pi.Kind == ProjectItemKindPhysicalFile)
                    {
                        if (pi.Name.EndsWith(".ecs"))
                        {
                            if (pi.FileCount < 1) throw new InvalidOperationException(string.Format("Document is not available for project item '{0}'. Please try again to save or may restart Visual Studio.", pi.Name ?? string.Empty));

                            Microsoft.VisualStudio.Modeling.Store store = new Microsoft.VisualStudio.Modeling.Store();
                            using (Microsoft.VisualStudio.Modeling.Transaction t = store.TransactionManager.BeginTransaction("ValidateTargetPlatform"))
                            {
                                store.LoadDomainModels(
                                    typeof(Microsoft.VisualStudio.Modeling.Diagrams.CoreDesignSurfaceDomainModel),
                                    typeof(ERPConnectServices.Designer.ECSDomainModel));

                                ERPConnectServices.Designer.ECSModel modelExample = ERPConnectServices.Designer.ECSSerializationHelper.Instance.LoadModel(store, pi[0], null, null, null);

                                // A null or empty platform in a model compares unequal to a
                                // non-empty target, so the check fails.
                                if (modelExample.TargetPlatform != targetPlatform) return false;
                            }
                        }
                    }
                    else if (pi.ProjectItems != null && pi.ProjectItems.Count > 0)
                    {
                        if (!ValidateTargetPlatform(projectItem, pi.ProjectItems, targetPlatform)) return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determines the target platform from project references.
        /// </summary>
        /// <param name="hierarchy">The project hierarchy.</param>
        /// <param name="defaultTargetPlatform">The default target platform.</param>
        public static string DetermineTargetPlatformFromProjectReferences(IVsHierarchy hierarchy, string defaultTargetPlatform)
        {
            try
            {
                Project project = ProjectHelper.GetProject(hierarchy);
                VSProject vsProject = (VSProject)project.Object;

                // Project references take precedence over the global cache. Client is tested
                // before ClientCore in both steps.
                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    if (reference.Name == "ERPConnectServices.Client") return "ERPConnect Services SharePoint";
                    if (reference.Name == "ERPConnectServices.ClientCore") return "ERPConnect Services Core";
                }

                if (GACHelper.ExistsAssembly("ERPConnectServices.Client")) return "ERPConnect Services SharePoint";
                if (GACHelper.ExistsAssembly("ERPConnectServices.ClientCore")) return "ERPConnect Services Core";
            }
            catch { }

            return defaultTargetPlatform;
        }

        /// <summary>
        /// Determines the project client library reference.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        public static string DetermineProjectClientLibraryReference(ProjectItem projectItem)
        {
            try
            {
                Project project = projectItem.ContainingProject;
                VSProject vsProject = (VSProject)project.Object;

                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    // This returns the first matching reference in collection order, not by any
                    // priority among the four libraries.
                    switch (reference.Name)
                    {
                        case "ERPConnectServices.Client":
                        case "ERPConnectServices.ClientCore":
                        case "ERPConnectServices.Client.Silverlight":
                        case "ERPConnectServices.Server.Common":
                            return reference.Name;
                    }
                }
            }
            catch { }

            return string.Empty;
        }

        public static bool IsProjectReferenceValidOrNotDefined(ProjectItem projectItem, string clientLibrary, string targetPlatform)
        {
            try
            {
                string clientLibraryDefined = DetermineProjectClientLibraryReference(projectItem);

                // Having no library referenced counts as valid, as does any failure, since the
                // catch returns true.
                if (!string.IsNullOrWhiteSpace(clientLibraryDefined))
                {
                    if (targetPlatform == "ERPConnect Services SharePoint")
                    {
                        if (clientLibrary == ProjectType.Client.ToString())
                        {
                            if (clientLibraryDefined != "ERPConnectServices.Client" && clientLibraryDefined != "ERPConnectServices.Server.Common")
                                return false;
                        }
                        else if (clientLibrary == ProjectType.SharePoint.ToString())
                        {
                            if (clientLibraryDefined != "ERPConnectServices.Server.Common")
                                return false;
                        }
                        else if (clientLibrary == ProjectType.Silverlight.ToString())
                        {
                            if (clientLibraryDefined != "ERPConnectServices.Client.Silverlight")
                                return false;
                        }
                    }
                    else if (targetPlatform == "ERPConnect Services Core")
                    {
                    }
                }
            }
            catch { }

            return true;
        }
        #endregion

        #region Private Methods
        private static string GetInstallDir(ProjectItem projectItem)
        {
            return GetInstallDirByInstallation(projectItem, "ERPConnect Services");
        }

        private static string GetInstallDirOfECSCore(ProjectItem projectItem)
        {
            return GetInstallDirByInstallation(projectItem, "ERPConnect Services Core");
        }

        private static string GetInstallDirByInstallation(ProjectItem projectItem, string keyName)
        {
            string assemblyPath = string.Empty;
            string subkey = @"SOFTWARE\" + keyName;

            try
            {
                // The 64-bit registry view is tried first, then the 32-bit view. A value is used
                // only when its directory exists.
                var view64 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);

                using (var key = view64.OpenSubKey(subkey, false))
                {
                    if (key != null)
                    {
                        assemblyPath = key.GetValue("InstallDir") as string;
                        if (!string.IsNullOrEmpty(assemblyPath) && System.IO.Directory.Exists(assemblyPath))
                            return AddSlash(assemblyPath);
                    }
                }
            }
            catch { }

            try
            {
                var view32 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                Microsoft.Win32.RegistryKey key = view32.OpenSubKey(subkey, false);

                try
                {
                    if (key != null)
                    {
                        assemblyPath = key.GetValue("InstallDir") as string;
                        if (!string.IsNullOrEmpty(assemblyPath) && System.IO.Directory.Exists(assemblyPath))
                            return AddSlash(assemblyPath);
                    }
                }
                finally
                {
                    if (key != null) key.Dispose();
                }
            }
            catch { }

            // Removing " (x86)" maps a 32-bit process's Program Files folder to the native one.
            // For example, "C:\Program Files (x86)" becomes "C:\Program Files".
            assemblyPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Replace(" (x86)", string.Empty), keyName);
            if (System.IO.Directory.Exists(assemblyPath)) assemblyPath = AddSlash(assemblyPath);
            else assemblyPath = string.Empty;

            return assemblyPath;
        }

        private static string AddSlash(string path)
        {
            // Whitespace or null paths come back unchanged, without a slash appended.
            if (string.IsNullOrWhiteSpace(path)) return path;

            return path.EndsWith("\\") ? path : path + "\\";
        }
        #endregion
    }
}
