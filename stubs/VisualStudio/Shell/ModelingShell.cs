// Stand-in for the Visual Studio DSL modeling SDK's shell part (Microsoft.VisualStudio.Modeling.Shell):
// package, editor factory, document data and view, model explorer and command sets. Visual Studio runs
// these; the stand-in holds what the designer's package classes call, with plain behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualStudio.Modeling.Design;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Microsoft.VisualStudio.Modeling
{
    public interface IElementVisitor
    {
        void StartTraverse(ElementWalker walker);
        bool Visit(ElementWalker walker, ModelElement element);
        void EndTraverse(ElementWalker walker);
    }
}

namespace Microsoft.VisualStudio.Modeling.Shell
{
    public abstract class ModelingPackage : Package
    {
        private readonly Dictionary<Type, ToolWindowPane> toolWindows = new Dictionary<Type, ToolWindowPane>();
        private readonly List<Type> toolWindowTypes = new List<Type>();


        /// <summary>
        /// Nothing is registered in this stub, whereas the shell package registers the factory with
        /// Visual Studio's editor registry.
        /// </summary>
        protected void RegisterEditorFactory(IVsEditorFactory factory) { }
        protected void AddToolWindow(Type toolWindowType) { toolWindowTypes.Add(toolWindowType); }

        public ToolWindowPane GetToolWindow(Type toolWindowType, bool create)
        {
            ToolWindowPane pane;
            if (!toolWindows.TryGetValue(toolWindowType, out pane) && create && toolWindowTypes.Contains(toolWindowType))
                toolWindows[toolWindowType] = pane = (ToolWindowPane)Activator.CreateInstance(toolWindowType, (IServiceProvider)this);
            return pane;
        }

        /// <summary>
        /// The created items are discarded here, so no toolbox receives them, unlike the modeling
        /// SDK, which adds them to the Visual Studio toolbox.
        /// </summary>
        protected void SetupDynamicToolbox() { CreateToolboxItems(); }
        protected virtual IList<ModelingToolboxItem> CreateToolboxItems() { return new List<ModelingToolboxItem>(); }
    }

    public abstract class ModelingEditorFactory : IVsEditorFactory
    {
        protected ModelingEditorFactory(IServiceProvider serviceProvider) { ServiceProvider = serviceProvider; }

        protected IServiceProvider ServiceProvider { get; private set; }

        public abstract ModelingDocData CreateDocData(string fileName, IVsHierarchy hierarchy, uint itemId);
        protected abstract ModelingDocView CreateDocView(ModelingDocData docData, string physicalView, out string editorCaption);

        /// <summary>The primary and designer views are the empty physical view; other logical views are not served.</summary>
        protected virtual string MapLogicalView(Guid logicalView, object viewContext)
        {
            return logicalView == VSConstants.LOGVIEWID_Primary || logicalView == new Guid(VSConstants.LOGVIEWID.Designer_string) ? string.Empty : null;
        }

        public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
        {
            pbstrPhysicalView = MapLogicalView(rguidLogicalView, null);
            return pbstrPhysicalView == null ? VSConstants.E_NOTIMPL : VSConstants.S_OK;
        }

        public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument, string pszPhysicalView, IVsHierarchy pvHier, uint itemid, IntPtr punkDocDataExisting,
            out IntPtr ppunkDocView, out IntPtr ppunkDocData, out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW)
        {
            ModelingDocData docData = CreateDocData(pszMkDocument, pvHier, itemid);
            ModelingDocView docView = CreateDocView(docData, pszPhysicalView, out pbstrEditorCaption);
            ppunkDocData = Marshal.GetIUnknownForObject(docData);
            ppunkDocView = Marshal.GetIUnknownForObject(docView);
            pguidCmdUI = GetType().GUID;
            pgrfCDW = 0;
            return VSConstants.S_OK;
        }

        public int SetSite(IOleServiceProvider psp) { ServiceProvider = new ServiceProvider(psp); return VSConstants.S_OK; }
        public int Close() { return VSConstants.S_OK; }
    }

    public class ModelingDocStore
    {
        public Encoding Encoding { get; private set; } = Encoding.UTF8;
        public void SetEncoding(Encoding encoding) { Encoding = encoding; }
    }

    /// <summary>An entry of the document's errors in Visual Studio's Error List (no Error List window runs here).</summary>
    public abstract class ErrorListItem { }

    public class SimpleErrorListItem : ErrorListItem
    {
        /// <summary>
        /// The arguments are ignored and no entry appears in any Error List in this stub.
        /// </summary>
        public SimpleErrorListItem(string message, string document, TaskPriority priority, TaskErrorCategory category) { }
    }

    public class SerializationErrorListItem : ErrorListItem
    {
        public SerializationErrorListItem(IServiceProvider serviceProvider, SerializationMessage message) { }
    }

    /// <summary>The document of an open model file: its store, root element and file.</summary>
    public abstract class ModelingDocData : IDisposable
    {
        protected ModelingDocData(IServiceProvider serviceProvider, Guid editorFactoryId) { ServiceProvider = serviceProvider; EditorFactoryId = editorFactoryId; }

        public IServiceProvider ServiceProvider { get; }
        public Guid EditorFactoryId { get; }
        public Store Store { get; private set; }
        public ModelElement RootElement { get; private set; }
        public IVsHierarchy Hierarchy { get; set; }
        public string FileName { get; private set; }
        public ModelingDocStore ModelingDocStore { get; } = new ModelingDocStore();
        public Encoding Encoding { get { return ModelingDocStore.Encoding; } }

        protected virtual string FormatList { get { return string.Empty; } }
        protected virtual string SerializedModel { get { return string.Empty; } }
        protected virtual Store CreateStore() { return new Store(); }
        protected virtual IList<Type> GetDomainModels() { return new List<Type>(); }

        public virtual void Initialize(Store sharedStore)
        {
            Store = sharedStore ?? CreateStore();
            Store.LoadDomainModels(GetDomainModels().ToArray());
        }

        internal List<ModelingDocView> Views { get; } = new List<ModelingDocView>();

        /// <summary>
        /// Loads the document as the shell does when it opens the file: the store is made before the
        /// first load, and the document's views are loaded once the model is.
        /// </summary>
        public void Load(string fileName)
        {
            if (Store == null) Initialize(null);
            FileName = fileName;
            Load(fileName, false);
            foreach (ModelingDocView view in Views) view.DocumentLoaded();
        }

        public void Save(string fileName, bool remember) { Save(fileName); if (remember) FileName = fileName; }

        protected virtual void Load(string fileName, bool isReload) { }
        protected virtual void Save(string fileName) { }
        protected void SetRootElement(ModelElement rootElement) { RootElement = rootElement; }
        /// <summary>
        /// This stub marks nothing dirty and only reports success, unlike the shell, which flags
        /// the document as changed.
        /// </summary>
        public int SetDocDataDirty(int dirty) { return VSConstants.S_OK; }
        protected void SuspendErrorListRefresh() { }
        protected void ResumeErrorListRefresh() { }
        /// <summary>
        /// The item is dropped here, where the modeling SDK shows it in Visual Studio's Error List.
        /// </summary>
        protected void AddErrorListItem(ErrorListItem item) { }

        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { if (disposing && Store != null) Store.Dispose(); }
    }

    /// <summary>The view of a model document; it is the selection container of its window.</summary>
    public abstract class ModelingDocView : ISelectionContainer
    {
        protected ModelingDocView(ModelingDocData docData, IServiceProvider serviceProvider) { DocData = docData; ServiceProvider = serviceProvider; docData.Views.Add(this); }

        public ModelingDocData DocData { get; }
        public IServiceProvider ServiceProvider { get; }
        /// <summary>
        /// No window is created in this stub, so this is null unless a view overrides it.
        /// </summary>
        public virtual IWin32Window Window { get { return null; } }
        public IList SelectedElements { get; } = new ArrayList();
        public object PrimarySelection { get { return SelectedElements.Count > 0 ? SelectedElements[0] : null; } }
        public IHelpService SelectionHelpService { get { return ServiceProvider == null ? null : ServiceProvider.GetService(typeof(IHelpService)) as IHelpService; } }

        protected virtual bool LoadView() { return true; }
        internal void DocumentLoaded() { LoadView(); }
        protected virtual void DoSelectObjects(uint count, object[] objects, uint flags) { }
        protected virtual void OnSelectionChanged(EventArgs e) { }

        int ISelectionContainer.CountObjects(uint dwFlags, out uint pc) { pc = (uint)SelectedElements.Count; return VSConstants.S_OK; }

        int ISelectionContainer.GetObjects(uint dwFlags, uint cObjects, object[] apUnkObjects)
        {
            for (int i = 0; i < cObjects && i < SelectedElements.Count; i++) apUnkObjects[i] = SelectedElements[i];
            return VSConstants.S_OK;
        }

        int ISelectionContainer.SelectObjects(uint cSelect, object[] apUnkSelect, uint dwFlags) { DoSelectObjects(cSelect, apUnkSelect, dwFlags); return VSConstants.S_OK; }
    }

    public abstract class ModelExplorerTreeContainer : UserControl
    {
        protected ModelExplorerTreeContainer(IServiceProvider serviceProvider) { ServiceProvider = serviceProvider; }
        public IServiceProvider ServiceProvider { get; }
        protected virtual IElementVisitor CreateElementVisitor() { return null; }
        protected virtual CommandID ContextMenuCommandId { get { return null; } }
        protected abstract Guid RootElementDomainClassId { get; }
        protected virtual IList FindRootElements(Store store) { return store.ElementDirectory.FindElements(RootElementDomainClassId); }
    }

    public class ExplorerElementVisitor : IElementVisitor
    {
        public ExplorerElementVisitor(ModelExplorerTreeContainer container) { Container = container; }
        public ModelExplorerTreeContainer Container { get; }
        public void StartTraverse(ElementWalker walker) { }
        /// <summary>
        /// Every element is accepted and no tree node is added, unlike the modeling SDK's visitor,
        /// which builds the explorer tree.
        /// </summary>
        public bool Visit(ElementWalker walker, ModelElement element) { return true; }
        public void EndTraverse(ElementWalker walker) { }
    }

    public abstract class ModelExplorerToolWindow : ToolWindowPane
    {
        protected ModelExplorerToolWindow(IServiceProvider serviceProvider) : base(serviceProvider) { }

        public virtual string WindowTitle { get { return string.Empty; } }
        protected virtual int BitmapResource { get { return 0; } }
        protected virtual int BitmapIndex { get { return 0; } }
        protected abstract ModelExplorerTreeContainer CreateTreeContainer();
        public IList SelectedComponents { get; } = new ArrayList();
        public object PrimarySelection { get { return SelectedComponents.Count > 0 ? SelectedComponents[0] : null; } }
        public IHelpService SelectionHelpService { get { return GetService(typeof(IHelpService)) as IHelpService; } }
        public ICollection GetSelectedComponents() { return SelectedComponents; }
        protected virtual void OnSelectionChanged(EventArgs e) { }
    }

    public class MonitorSelectionService
    {
        public object CurrentDocument { get; set; }
        public object CurrentDocumentView { get; set; }
    }

    /// <summary>Adds a package's menu commands to the menu command service.</summary>
    public abstract class CommandSet
    {
        protected CommandSet(IServiceProvider serviceProvider) { ServiceProvider = serviceProvider; }

        protected IServiceProvider ServiceProvider { get; }
        protected MonitorSelectionService MonitorSelection
        {
            get { return ServiceProvider.GetService(typeof(MonitorSelectionService)) as MonitorSelectionService ?? new MonitorSelectionService(); }
        }

        protected virtual IList<MenuCommand> GetMenuCommands() { return new List<MenuCommand>(); }

        public void Initialize()
        {
            var menuService = ServiceProvider.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            if (menuService == null) return;
            foreach (MenuCommand command in GetMenuCommands()) menuService.AddCommand(command);
        }
    }

    public abstract class ClipboardCommandSet : CommandSet
    {
        protected ClipboardCommandSet(IServiceProvider serviceProvider) : base(serviceProvider) { }
        protected virtual void ProcessOnStatusCutCommand(MenuCommand command) { }
        protected virtual void ProcessOnStatusCopyCommand(MenuCommand command) { }
        protected virtual void ProcessOnStatusPasteCommand(MenuCommand command) { }
        protected virtual void ProcessOnMenuCutCommand() { }
        protected virtual void ProcessOnMenuCopyCommand() { }
        protected virtual void ProcessOnMenuPasteCommand() { }
    }

    public class DynamicStatusMenuCommand : MenuCommand
    {
        private readonly EventHandler statusHandler;
        public DynamicStatusMenuCommand(EventHandler statusHandler, EventHandler invokeHandler, CommandID id) : base(invokeHandler, id) { this.statusHandler = statusHandler; }
        public override int OleStatus { get { if (statusHandler != null) statusHandler(this, EventArgs.Empty); return base.OleStatus; } }
    }

    public class CommandContextBoundMenuCommand : MenuCommand
    {
        /// <summary>
        /// The service provider and command contexts are ignored, so the command is not limited to
        /// those contexts as it is in the modeling SDK.
        /// </summary>
        public CommandContextBoundMenuCommand(IServiceProvider serviceProvider, EventHandler invokeHandler, CommandID id, params Guid[] commandContexts) : base(invokeHandler, id) { }
    }

    /// <summary>Makes the current item of each binding source of a view's controls the view's selection, at once and whenever it changes.</summary>
    public class CurrentSelectionPusher
    {
        private readonly ISelectionContainer selectionContainer;

        public CurrentSelectionPusher(IServiceProvider serviceProvider, ISelectionContainer selectionContainer) { this.selectionContainer = selectionContainer; }

        public void AddCurrencyManagerProvidersFromContainer(IContainer container)
        {
            foreach (ICurrencyManagerProvider provider in container.Components.OfType<ICurrencyManagerProvider>())
            {
                CurrencyManager manager = provider.CurrencyManager;
                EventHandler push = (sender, e) => { if (manager.Position >= 0) selectionContainer.SelectObjects(1, new[] { manager.Current }, 0); };
                manager.CurrentChanged += push;
                push(manager, EventArgs.Empty);
            }
        }
    }

    public class SubordinateDocumentLockHolder : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>Finds XML schemas for a namespace in Visual Studio's schema cache (none here).</summary>
    public class ModelingSchemaResolver : ISchemaResolver
    {
        public ModelingSchemaResolver(IServiceProvider serviceProvider) { }
        /// <summary>
        /// Always an empty list here, since no schema cache is searched.
        /// </summary>
        public IList<string> ResolveSchema(string targetNamespace) { return new List<string>(); }
    }

    /// <summary>Visual Studio's MEF container for modeling extensions; no host container runs here.</summary>
    public static class ModelingCompositionContainer
    {
        public static ICompositionService CompositionService { get; set; }
        public static ExportProvider ExportProvider { get; set; }
    }

    public enum RelatedFileType { None = 0, FileName = 1, FileExtension = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAsDslToolsEditorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideRelatedFileAttribute : Attribute
    {
        public ProvideRelatedFileAttribute(string primaryFileExtension, string relatedFileExtension) { PrimaryFileExtension = primaryFileExtension; RelatedFileExtension = relatedFileExtension; }
        public string PrimaryFileExtension { get; }
        public string RelatedFileExtension { get; }
        public string ProjectSystem { get; set; }
        public RelatedFileType FileOptions { get; set; }
    }
}
