using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Design;
using System.Collections.Generic;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// The editor factory, file extension, related diagram file and explorer window registrations
    /// all refer to the same editor factory type and must stay in step.
    /// </summary>
    [ProvideEditorFactory(typeof(ECSEditorFactory), 103, TrustLevel = __VSEDITORTRUSTLEVEL.ETL_AlwaysTrusted)]
    [ProvideBindingPath]
    [ProvideEditorLogicalView(typeof(ECSEditorFactory), "{7651A702-06E5-11D1-8EBD-00A0C90F26EA}")]
    [ProvideEditorExtension(typeof(ECSEditorFactory), ".ecs", 0x32)]
    [ProvideXmlEditorChooserBlockSxSWithXmlEditor("ECS", typeof(ECSEditorFactory))]
    [PackageRegistration(UseManagedResourcesOnly = true, RegisterUsing = RegistrationMethod.CodeBase)]
    [ProvideRelatedFile(".ecs", ".diagram", ProjectSystem = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", FileOptions = RelatedFileType.FileName)]
    [ProvideRelatedFile(".ecs", ".diagram", ProjectSystem = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", FileOptions = RelatedFileType.FileName)]
    [ProvideToolWindow(typeof(ECSExplorerToolWindow), Style = VsDockStyle.Tabbed, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", MultiInstances = false, Orientation = ToolWindowOrientation.Right)]
    [ProvideToolWindowVisibility(typeof(ECSExplorerToolWindow), Constants.ECSEditorFactoryId)]
    [RegisterAsDslToolsEditor]
    
    [System.Runtime.InteropServices.ComVisible(true)]
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\12.0")]
    internal abstract class ECSPackageBase : ModelingPackage
    {
        #region private members

        /// <summary>
        /// Set in Initialize; CreateToolboxItems dereferences it, so toolbox items must not be
        /// requested before initialization.
        /// </summary>
        protected ECSToolboxHelper toolboxHelper;
        
        #endregion

        #region Package Members

        /// <summary>
        /// Overriden Package Implementation.
        /// The package is initialized in this order:
        ///     1) call base initialize
        ///     2) Register Editor Factories
        ///     3) Initialize toolbox
        ///     4) Initialize command sets
        ///     5) Register tool windows
        ///     6) Setup dynamic toolbox
        /// </summary>
        protected override void Initialize()
        {
            // The base must initialize first so the services used by the editor factory and
            // command sets exist.
            base.Initialize();

            // Register Editor Factories

            this.RegisterEditorFactory(new ECSEditorFactory(this));

            // Initialize toolbox helper
            toolboxHelper = new ECSToolboxHelper(this);
                        
            // Initialize the Command Set for ECS
            ECSCommandSet commandSet = new ECSCommandSet(this);
            // Each command set registers its commands with the menu command service when
            // initialized.
            commandSet.Initialize();

            ECSClipboardCommandSet clipboardCommandSet = new ECSClipboardCommandSet(this);
            clipboardCommandSet.Initialize();

            // Register the tool windows
            this.AddToolWindow(typeof(ECSExplorerToolWindow));

            // Setup dynamic toolbox
            this.SetupDynamicToolbox();
        }

        #endregion


        /// <summary>
        /// We are using this to setup our custom tools for the tool box.
        /// </summary>
        protected override IList<ModelingToolboxItem> CreateToolboxItems()
        {
            try
            {
                return toolboxHelper.CreateToolboxItems();
            }
            catch (Exception)
            {
                // Exceptions are passed on unchanged to the caller.
                throw;
            }
        }

    }
}
