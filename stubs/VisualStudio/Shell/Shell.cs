// Stand-in for the managed Visual Studio shell layer (Microsoft.VisualStudio.Shell 15.0 / Framework): the
// served packages need WPF and a running shell under Mono. Only the members the designer calls are here;
// COM services are reached through the served OLE interop interfaces.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Microsoft.VisualStudio
{
    public static class VSConstants
    {
        public const int S_OK = 0;
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_INVALIDARG = unchecked((int)0x80070057);
        public const int E_NOTIMPL = unchecked((int)0x80004001);
        public static readonly Guid LOGVIEWID_Code = new Guid("7651a701-06e5-11d1-8ebd-00a0c90f26ea");
        public static readonly Guid LOGVIEWID_Primary = Guid.Empty;
        public static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        public static class LOGVIEWID
        {
            public const string Designer_string = "7651a702-06e5-11d1-8ebd-00a0c90f26ea";
        }

        public enum VSITEMID : uint { Nil = 0xFFFFFFFF, Root = 0xFFFFFFFE, Selection = 0xFFFFFFFD }
    }

    public static class ErrorHandler
    {
        public static int ThrowOnFailure(int hr)
        {
            if (hr < 0) Marshal.ThrowExceptionForHR(hr);
            return hr;
        }
    }
}

namespace Microsoft.VisualStudio.Shell
{
    /// <summary>Answers services through the site's OLE IServiceProvider (QueryService by the type's GUID).</summary>
    public class ServiceProvider : IServiceProvider, IDisposable
    {
        private IOleServiceProvider site;

        public ServiceProvider(IOleServiceProvider serviceProvider) { site = serviceProvider; }

        /// <summary>The shell's own service provider; the host sets it.</summary>
        public static ServiceProvider GlobalProvider { get; set; }

        public object GetService(Type serviceType) { return serviceType == null ? null : GetService(serviceType.GUID); }

        public object GetService(Guid guid)
        {
            if (site == null) return null;
            Guid iid = VSConstants.IID_IUnknown;
            IntPtr pointer;
            if (site.QueryService(ref guid, ref iid, out pointer) != VSConstants.S_OK || pointer == IntPtr.Zero) return null;
            try
            {
                return Marshal.GetObjectForIUnknown(pointer);
            }
            finally
            {
                Marshal.Release(pointer);
            }
        }

        public void Dispose() { site = null; }
    }

    public abstract class Package : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        protected Package() { services[typeof(Package)] = this; }

        protected virtual void Initialize() { }

        public static object GetGlobalService(Type serviceType) { return ServiceProvider.GlobalProvider == null ? null : ServiceProvider.GlobalProvider.GetService(serviceType); }

        public object GetService(Type serviceType)
        {
            object service;
            return services.TryGetValue(serviceType, out service) ? service : GetGlobalService(serviceType);
        }
    }

    public class ToolWindowPane : IServiceProvider
    {
        private readonly IServiceProvider provider;
        protected ToolWindowPane(IServiceProvider provider) { this.provider = provider; }
        public virtual object GetService(Type serviceType) { return provider == null ? null : provider.GetService(serviceType); }
        public void Show() { }
    }

    /// <summary>Base of the attributes that write a package's registry keys (regpkg/pkgdef calls Register).</summary>
    public abstract class RegistrationAttribute : Attribute
    {
        public abstract void Register(RegistrationContext context);
        public abstract void Unregister(RegistrationContext context);

        public abstract class RegistrationContext
        {
            public abstract Key CreateKey(string name);
            public abstract void RemoveKey(string name);
            public abstract TextWriter Log { get; }
        }

        public abstract class Key : IDisposable
        {
            public abstract Key CreateSubkey(string name);
            public abstract void SetValue(string valueName, object value);
            public abstract void Close();
            public void Dispose() { Close(); }
        }
    }

    public enum RegistrationMethod { Default, CodeBase, Assembly }
    public enum VsDockStyle { none, MDI, Float, Linked, Tabbed, AlwaysFloat }
    public enum ToolWindowOrientation { none, Top, Left, Right, Bottom }
    public enum TaskPriority { High, Normal, Low }
    public enum TaskErrorCategory { Error, Warning, Message }

    public class Task
    {
        public string Text { get; set; }
        public string Document { get; set; }
        public int Line { get; set; }
        public int Column { get; set; }
        public TaskPriority Priority { get; set; } = TaskPriority.Normal;
    }

    public class ErrorTask : Task
    {
        public TaskErrorCategory ErrorCategory { get; set; }
        public Microsoft.VisualStudio.Shell.Interop.IVsHierarchy HierarchyItem { get; set; }
        public override string ToString() { return ErrorCategory + ": " + Text + (string.IsNullOrEmpty(Document) ? "" : " (" + Document + ")"); }
    }

    /// <summary>Adds tasks to the shell's Error List; the stand-in's Error List is <see cref="ErrorList"/>.</summary>
    public class ErrorListProvider : IDisposable
    {
        /// <summary>What the Error List window shows: the tasks of every provider.</summary>
        public static readonly ObservableCollection<ErrorTask> ErrorList = new ObservableCollection<ErrorTask>();

        /// <summary>
        /// The provider argument is ignored; tasks go to the static ErrorList below instead of the
        /// shell's Error List window.
        /// </summary>
        public ErrorListProvider(IServiceProvider provider) { Tasks = new TaskCollection(); }

        public TaskCollection Tasks { get; }

        public void Dispose() { foreach (ErrorTask task in Tasks) ErrorList.Remove(task); }

        public class TaskCollection : Collection<Task>
        {
            protected override void InsertItem(int index, Task item) { base.InsertItem(index, item); if (item is ErrorTask) ErrorList.Add((ErrorTask)item); }
            protected override void RemoveItem(int index) { ErrorList.Remove(this[index] as ErrorTask); base.RemoveItem(index); }
        }
    }

    public static class VsShellUtilities
    {
        /// <summary>Opens a file in its editor; no editor runs here.</summary>
        public static void OpenDocument(IServiceProvider provider, string fullPath) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultRegistryRootAttribute : Attribute
    {
        public DefaultRegistryRootAttribute(string root) { Root = root; }
        public string Root { get; }
    }

    /// <summary>
    /// In the shell library this attribute and the Provide attributes below derive from
    /// RegistrationAttribute and write registry keys; here they are plain attributes that register
    /// nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PackageRegistrationAttribute : Attribute
    {
        public RegistrationMethod RegisterUsing { get; set; }
        public bool UseManagedResourcesOnly { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideToolWindowAttribute : Attribute
    {
        public ProvideToolWindowAttribute(Type toolType) { ToolType = toolType; }
        public Type ToolType { get; }
        public VsDockStyle Style { get; set; }
        public ToolWindowOrientation Orientation { get; set; }
        public string Window { get; set; }
        public bool MultiInstances { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideToolWindowVisibilityAttribute : Attribute
    {
        public ProvideToolWindowVisibilityAttribute(Type toolWindow, string commandUIGuid) { ToolWindow = toolWindow; CommandUIGuid = commandUIGuid; }
        public Type ToolWindow { get; }
        public string CommandUIGuid { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideEditorFactoryAttribute : Attribute
    {
        public ProvideEditorFactoryAttribute(Type factoryType, short nameResourceID) { FactoryType = factoryType; NameResourceID = nameResourceID; }
        public Type FactoryType { get; }
        public short NameResourceID { get; }
        public Microsoft.VisualStudio.Shell.Interop.__VSEDITORTRUSTLEVEL TrustLevel { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideEditorExtensionAttribute : Attribute
    {
        public ProvideEditorExtensionAttribute(Type factoryType, string extension, int priority) { FactoryType = factoryType; Extension = extension; Priority = priority; }
        public Type FactoryType { get; }
        public string Extension { get; }
        public int Priority { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideEditorLogicalViewAttribute : Attribute
    {
        public ProvideEditorLogicalViewAttribute(Type factoryType, string logicalViewGuid) { FactoryType = factoryType; LogicalView = logicalViewGuid; }
        public Type FactoryType { get; }
        public string LogicalView { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideMenuResourceAttribute : Attribute
    {
        public ProvideMenuResourceAttribute(string resourceID, int version) { ResourceID = resourceID; Version = version; }
        public string ResourceID { get; }
        public int Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ProvideToolboxItemsAttribute : Attribute
    {
        public ProvideToolboxItemsAttribute(int version) { Version = version; }
        public int Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ProvideBindingPathAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideXmlEditorChooserBlockSxSWithXmlEditorAttribute : Attribute
    {
        public ProvideXmlEditorChooserBlockSxSWithXmlEditorAttribute(string name, Type editorFactory) { Name = name; EditorFactory = editorFactory; }
        public string Name { get; }
        public Type EditorFactory { get; }
    }
}

namespace Microsoft.VisualStudio.TextTemplating.VSHost
{
    /// <summary>Registers a T4 directive processor (the served VSHost package's attribute derives from the served shell's base).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideDirectiveProcessorAttribute : Attribute
    {
        public ProvideDirectiveProcessorAttribute(Type type, string processorName, string description) { Type = type; ProcessorName = processorName; Description = description; }
        public Type Type { get; }
        public string ProcessorName { get; }
        public string Description { get; }
    }
}

namespace Microsoft.VisualStudio.TemplateWizard
{
    public enum WizardRunKind { AsNewItem, AsNewProject, AsMultiProject }

    /// <summary>The item template wizard's callbacks, called by Visual Studio's Add New Item.</summary>
    public interface IWizard
    {
        void BeforeOpeningFile(EnvDTE.ProjectItem projectItem);
        void ProjectFinishedGenerating(EnvDTE.Project project);
        void ProjectItemFinishedGenerating(EnvDTE.ProjectItem projectItem);
        void RunFinished();
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
        bool ShouldAddProjectItem(string filePath);
    }
}
