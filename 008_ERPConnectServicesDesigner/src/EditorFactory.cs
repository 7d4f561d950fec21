/*
 * Opens ECS model files in the modeling designer, or redirects code-view requests to the generated
 * source file. The base factory builds an ECSDocData and an ECSDocView for each document.
 * ECSEditorFactory marks newly added items to use the "ECSGenerator" custom tool. It maps the Code
 * logical view to the "Code" physical view. CreateEditorInstance then sends any non-empty physical
 * view to the generated .Designer.cs or .Designer.vb file instead of building its own view.
 */
using System;
using System.IO;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace ERPConnectServices.Designer
{
    internal abstract class ECSEditorFactoryBase : ModelingEditorFactory
    {
        protected ECSEditorFactoryBase(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        /// <summary>
        /// File name, hierarchy and item id are ignored; each call returns new doc data keyed to
        /// ECSEditorFactory's GUID.
        /// </summary>
        public override ModelingDocData CreateDocData(string fileName, IVsHierarchy hierarchy, uint itemId)
        {
            return new ECSDocData(this.ServiceProvider, typeof(ECSEditorFactory).GUID);
        }

        protected override ModelingDocView CreateDocView(ModelingDocData docData, string physicalView, out string editorCaption)
        {
            editorCaption = string.Empty;
            return new ECSDocView(docData, this.ServiceProvider);
        }

    }
    [global::System.Runtime.InteropServices.GuidAttribute("5f78635a-e997-4118-bbb6-13a5249a40fb")]
    internal class ECSEditorFactory : ECSEditorFactoryBase, IVsEditorFactoryNotify, IVsEditorFactory
    {
        public int NotifyDependentItemSaved(IVsHierarchy pHier, uint itemidParent, string pszMkDocumentParent, uint itemidDpendent, string pszMkDocumentDependent)
        {
            return VSConstants.S_OK;
        }

        public int NotifyItemAdded(uint grfEFN, IVsHierarchy pHier, uint itemid, string pszMkDocument)
        {
            try
            {
                // Get the Project Item.
                object dteItem;
                // The automation object of the added item is read from the hierarchy; anything
                // other than a ProjectItem gives E_FAIL, while exceptions here or when setting
                // CustomTool are swallowed and S_OK is returned.
                pHier.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_ExtObject, out dteItem);
                ProjectItem projItem = dteItem as ProjectItem;
                if (projItem == null)
                {
                    return VSConstants.E_FAIL;
                }

                // Set the Custom Tool Property.
                projItem.Properties.Item("CustomTool").Value = "ECSGenerator";
            }
            catch {}

            return VSConstants.S_OK;
        }

        public int NotifyItemRenamed(IVsHierarchy pHier, uint itemid, string pszMkDocumentOld, string pszMkDocumentNew)
        {
            return VSConstants.S_OK;
        }

        protected override string MapLogicalView(Guid logicalView, object viewContext)
        {
            // "Code" is a non-empty physical view, so CreateEditorInstance redirects it to the
            // generated file.
            if (logicalView == VSConstants.LOGVIEWID_Code)
            {
                return "Code";
            }
            return base.MapLogicalView(logicalView, viewContext);
        }

        /// <summary>
        /// Because the class lists IVsEditorFactory again, this hiding method, not the base one,
        /// answers interface calls.
        /// </summary>
        public new int CreateEditorInstance(uint createFlags, string fileName, string physicalView,
            IVsHierarchy hierarchy, uint itemId, IntPtr existingDocData, out IntPtr docView, out IntPtr docData,
            out string editorCaption, out Guid cmdUI, out int createDocWinFlags)
        {
            // Normal for only own physical view
            if (string.IsNullOrEmpty(physicalView))
            {
                // An empty physical view means the designer itself, so the base modeling factory
                // handles it.
                return base.CreateEditorInstance(createFlags, fileName, physicalView,
                                          hierarchy, itemId, existingDocData, out docView, out docData,
                                          out editorCaption, out cmdUI, out createDocWinFlags);
            }

            // Initialize output parameters
            docView = IntPtr.Zero;
            docData = IntPtr.Zero;
            cmdUI = GetType().GUID;
            createDocWinFlags = 0;
            editorCaption = "Code";

            // Unless the open-file or silent flag is set, the request is rejected with
            // E_INVALIDARG.
            if ((createFlags & ((uint)(__VSCREATEEDITORFLAGS.CEF_OPENFILE
                                        | __VSCREATEEDITORFLAGS.CEF_SILENT)))
                    == 0)
            {
                return VSConstants.E_INVALIDARG;
            }
            // For example, "Orders.ecs" becomes "Orders.Designer.cs", with "Orders.Designer.vb"
            // tried when that file does not exist.
            string srcFileName = fileName.Replace(".ecs", ".Designer.cs");
            if (!File.Exists(srcFileName))
            {
                srcFileName = fileName.Replace(".ecs", ".Designer.vb");
            }
            // Open document in native editor, never handle by ourselves
            if (File.Exists(srcFileName))
            {
                // docView and docData stay zero, and S_OK is returned even when neither generated
                // file exists.
                VsShellUtilities.OpenDocument(this.ServiceProvider, srcFileName);
            }

            return VSConstants.S_OK;
        }

        public ECSEditorFactory(IServiceProvider serviceProvider)
            : base(serviceProvider)
        { }

    }
}
