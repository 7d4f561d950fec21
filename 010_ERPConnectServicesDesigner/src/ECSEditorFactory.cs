namespace ERPConnectServices.Designer
{
    using System;
    using System.ComponentModel.Design;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using EnvDTE;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Diagrams;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using IServiceProvider = System.IServiceProvider;
    using VSIP = Microsoft.VisualStudio.Shell.Interop;
    using VSPVI = Microsoft.VisualStudio.Shell.Interop;
    using VSPIP = Microsoft.VisualStudio.Shell.Interop;
    using VSPVI100 = Microsoft.VisualStudio.Shell.Interop;
    
    /// <summary>
    /// Controls creation of the document/code/designer views for .ecs files.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    [Guid(Constants.ECSEditorFactoryId)]
    internal class ECSEditorFactory : ECSEditorFactoryBase, IVsEditorFactoryNotify, IVsEditorFactory
    {
        #region IVsEditorFactoryNotify Members
        /// <summary>
        /// Notification that a dependent item has been saved.
        /// </summary>
        /// <param name="pHier">The hierarchy that contains the item.</param>
        /// <param name="itemidParent">The parent item identifier.</param>
        /// <param name="pszMkDocumentParent">Path to the parent file.</param>
        /// <param name="itemidDpendent">The dependent item identifier.</param>
        /// <param name="pszMkDocumentDependent">Path to the dependent file.</param>
        /// <returns>HRESULT</returns>
        public int NotifyDependentItemSaved(IVsHierarchy pHier, uint itemidParent, string pszMkDocumentParent, uint itemidDpendent, string pszMkDocumentDependent)
        {
            // Saving a dependent item needs no action; success is returned.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Notification that an item has been added.
        /// </summary>
        /// <param name="grfEFN">Bit flags providing information regarding the item being added. <para>EFN_EndDialogApply (value:0x1) - Indicates that the dialog box closed with the Apply button.</para><para>EFN_EndDialogCancel (value:0x2) - Indicates that the dialog box closed with the Cancel button.</para><para>EFN_EndDialogOK (value:0x4) - Indicates that the dialog box closed with the OK button.</para><para>EFN_InLoad (value:0x8) - Indicates that thedocument is loading.</para></param>
        /// <param name="pHier">IVsHierarchy that contains the new item.</param>
        /// <param name="itemid">Item identifier of new item returned by AddItem calls.</param>
        /// <param name="pszMkDocument">The name of the document to be added.</param>
        /// <returns>HRESULT</returns>
        public int NotifyItemAdded(uint grfEFN, IVsHierarchy pHier, uint itemid, string pszMkDocument)
        {
            try
            {
                var value = new object();
                pHier.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_ExtObject, out value);

                var projItem = value as ProjectItem;
                // Items that expose no automation ProjectItem cannot have a custom tool assigned,
                // so E_FAIL is returned.
                if (projItem == null)
                    return VSConstants.E_FAIL;

                // Each newly added item gets the ECSGenerator custom tool, so its code file is
                // produced without manual setup.
                projItem.Properties.Item("CustomTool").Value = "ECSGenerator";
            }
            catch
            {
                // do nothing here
            }

            // Errors while setting the property are swallowed, and success is returned so the add
            // operation continues.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Notification that an item has been renamed.
        /// </summary>
        /// <param name="pHier">The hierarchy that contains the renamed item.</param>
        /// <param name="itemid">The identifier of the item.</param>
        /// <param name="pszMkDocumentOld">The previous name of the item.</param>
        /// <param name="pszMkDocumentNew">The new name of the new item.</param>
        /// <returns>HRESULT</returns>
        public int NotifyItemRenamed(IVsHierarchy pHier, uint itemid, string pszMkDocumentOld, string pszMkDocumentNew)
        {
            // Renames need no action here; success is returned.
            return VSConstants.S_OK;
        }
        #endregion

        #region Document/code/designer view management methods
        /// <summary>
        /// Maps a specified logical view to a physical view.
        /// </summary>
        /// <param name="logicalView">A reference to the logical view.</param>
        /// <param name="viewContext">The object that defines the view context.</param>
        /// <returns>
        /// The physical view.
        /// </returns>
        protected override string MapLogicalView(Guid logicalView, object viewContext)
        {
            // The code logical view maps to the "Code" physical view. CreateEditorInstance treats
            // that view as a request to open the generated designer file.
            if (logicalView == VSConstants.LOGVIEWID_Code)
            {
                return "Code";
            }

            return base.MapLogicalView(logicalView, viewContext);
        }

        /// <summary>
        /// Creates the editor for the model file, or opens the generated code file
        /// when a physical view is requested.
        /// </summary>
        /// <param name="createFlags">A set of CEF flags defined in CreateEditorFlags enumeration.</param>
        /// <param name="fileName">Full path to the file to be edited.</param>
        /// <param name="physicalView">See interface.</param>
        /// <param name="hierarchy">See interface.</param>
        /// <param name="itemId">See interface.</param>
        /// <param name="existingDocData">A reference to an existing IUnknown object that serves as the controlling IUnkown of the new Document's DocData object. This parameter is supplied for scenarios where the IVsEditorFactory::CreateEditorInstance is to create a new view for an existing document/DocData object.</param>
        /// <param name="docView">Pointer to the new document view. See interface.</param>
        /// <param name="docData">Pointer to the new docData. See interface.</param>
        /// <param name="editorCaption">See interface.</param>
        /// <param name="cmdUI">See interface.</param>
        /// <param name="createDocWinFlags">See interface.</param>
        /// <returns>
        /// A success or failure value.
        /// </returns>
        public new int CreateEditorInstance(
            uint createFlags,
            string fileName,
            string physicalView,
            IVsHierarchy hierarchy,
            uint itemId,
            IntPtr existingDocData,
            out IntPtr docView,
            out IntPtr docData,
            out string editorCaption,
            out Guid cmdUI,
            out int createDocWinFlags)
        {
            // An empty physical view means the primary designer view, which the base factory
            // creates. Any named view, such as "Code", opens the generated file instead.
            if (string.IsNullOrEmpty(physicalView))
            {
                return base.CreateEditorInstance(createFlags, fileName, physicalView, hierarchy, itemId, existingDocData, out docView, out docData, out editorCaption, out cmdUI, out createDocWinFlags);
            }

            // C# requires every out parameter to be assigned before any return. docView and
            // docData stay zero because no editor is built here; the code file is opened as a
            // separate document instead.
            docView = IntPtr.Zero;
            docData = IntPtr.Zero;
            cmdUI = this.GetType().GUID;
            createDocWinFlags = 0;
            editorCaption = "Code";

            // Only requests to open a file, silently or not, are served here; any other creation
            // request gets E_INVALIDARG, with all out values already set.
            if ((createFlags & (uint)(__VSCREATEEDITORFLAGS.CEF_OPENFILE | __VSCREATEEDITORFLAGS.CEF_SILENT)) == 0)
            {
                return VSConstants.E_INVALIDARG;
            }

            // The code file path comes from the model path, e.g. "Orders.ecs" gives
            // "Orders.Designer.cs". This matches the ".Designer." plus language extension that the
            // generator reports as its default extension.
            var codeFile = fileName.Replace(".ecs", ".Designer.cs");

            if (!File.Exists(codeFile))
            {
                // A Visual Basic project produces "Orders.Designer.vb" instead, so that file is
                // tried when no C# file exists.
                codeFile = fileName.Replace(".ecs", ".Designer.vb");
            }

            // If neither file exists, nothing is opened and success is still returned.
            if (File.Exists(codeFile))
            {
                VsShellUtilities.OpenDocument(base.ServiceProvider, codeFile);
            }

            return VSConstants.S_OK;
        }
        #endregion

        #region Ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="ECSEditorFactory"/> class with the specified service provider.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public ECSEditorFactory(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
        #endregion
    }
}
