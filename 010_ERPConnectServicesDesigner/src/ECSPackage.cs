using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Design;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TemplateWizard;
using Microsoft.VisualStudio.TextTemplating.VSHost;


namespace ERPConnectServices.Designer
{
	// Registry root for the Visual Studio 2015 hive; registration attributes below write their
	// keys under this root.
	[DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\14.0")]
	[PackageRegistration(RegisterUsing = RegistrationMethod.Assembly, UseManagedResourcesOnly = true)]
    // This attribute registers a tool window exposed by this package.
    [ProvideToolWindowAttribute(typeof(ECSExplorerToolWindow),
		Style= Microsoft.VisualStudio.Shell.VsDockStyle.Tabbed,
	    Orientation=ToolWindowOrientation.Right,
		Window = EnvDTE.Constants.vsWindowKindSolutionExplorer,
		MultiInstances = false)]
    [ProvideToolWindowVisibility(typeof(ECSExplorerToolWindow),Constants.ECSEditorFactoryId)]
	//
	// Registers an editor factory for ECS files
	//     factory Type, resource ID for extension, Trust Extensions
	//
	[ProvideEditorFactory(typeof(ECSEditorFactory), 103, TrustLevel = __VSEDITORTRUSTLEVEL.ETL_AlwaysTrusted)]
	[ProvideEditorExtension(typeof(ECSEditorFactory), ".ecs", 50)]
	//
	// Registers a logical view GUID for a specified editor factory
	[ProvideEditorLogicalView(typeof(ECSEditorFactory), VSConstants.LOGVIEWID.Designer_string)]
	//
	// Register the .ecs extension as related to .diagram files in the
	// C# project system
	[ProvideRelatedFileAttribute(".ecs", ".diagram", ProjectSystem = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", FileOptions = RelatedFileType.FileName)]
	//
	// Register the .ecs extension as related to .diagram files in the
	// Visual Basic project system
	[ProvideRelatedFileAttribute(".ecs", ".diagram", ProjectSystem = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", FileOptions = RelatedFileType.FileName)]
	[RegisterAsDslToolsEditor]
	[ComVisible(true)]
	[ProvideBindingPath()]
	[ProvideXmlEditorChooserBlockSxSWithXmlEditor("ECS",typeof(ECSEditorFactory))]
    internal abstract class ECSPackageBase : ModelingPackage
    {
		protected ECSToolboxHelper toolboxHelper;
        /// <summary>
        /// Package setup. The editor factory must be registered before documents open, and commands
        /// are wired before the toolbox is set up.
        /// </summary>
        protected override void Initialize()
        {
            // Lets the modeling base class finish its own setup before this package adds editors,
            // commands and windows.
            base.Initialize();
           
			RegisterEditorFactory(new ECSEditorFactory(this));
			// Kept in a field because CreateToolboxItems reads it later; if the toolbox were
			// queried before this line, that call would fail on null.
			toolboxHelper = new ECSToolboxHelper(this);
			
			// Command sets are created and initialized here and not kept, so their lifetime
			// depends on what Initialize registers with the shell.
			new ECSCommandSet(this).Initialize();
			new ECSClipboardCommandSet(this).Initialize();
            //Custom tool window showing external project items
            AddToolWindow(typeof(ECSExplorerToolWindow));
			// Runs last so the toolbox helper and command sets already exist.
			SetupDynamicToolbox();
        }

		/// <summary>
		/// The try/catch rethrows unchanged, so any exception from the helper reaches the caller
		/// with its original stack.
		/// </summary>
		protected override IList<ModelingToolboxItem> CreateToolboxItems()
		{
			try
			{
				return toolboxHelper.CreateToolboxItems();
			}
			catch(Exception)
			{
				throw;
			}
		}

    }

	/// <summary>
	/// The concrete registered package. Its GUID must match the package GUID passed to the
	/// generator registration below, or the generator is bound to another package.
	/// </summary>
	[ProvideMenuResource("1000.ctmenu", 1)]
	[ProvideToolboxItems(1)]
	[ProvideDirectiveProcessor(typeof(ECSDirectiveProcessor), "ECSDirectiveProcessor", "A directive processor that provides access to ECS files")]
	[Guid(Constants.ECSPackageId)]
	[ECSGeneratorRegistration(typeof(ECSGenerator), Constants.ECSPackageId, "{74449F6A-A596-408B-BB2E-16055205A858}", "{" + Constants.ECSEditorFactoryId + "}")]
	internal sealed class ECSPackage : ECSPackageBase
	{
	}
}
