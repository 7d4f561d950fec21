using System;
using System.ComponentModel.Design;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Holds identifiers shared by the package, editor factory, tool window and command set;
	/// changing a GUID here breaks the link to whatever was registered or declared under the old
	/// value.
	/// </summary>
	internal static class Constants
	{

		/// <summary>
		/// The registered extension for files for this designer.
		/// </summary>
		public const string DesignerFileExtension = "ecs";


		/// <summary>
		/// Product Name for this designer.
		/// </summary>
		public const string ProductName = "ERPConnectServices";

		/// <summary>
		/// Company Name for this designer.
		/// </summary>
		public const string CompanyName = "Wellano Software GmbH";

		/// <summary>
		/// Product Version for this designer.
		/// </summary>
		public const string ProductVersion = "1.0.0.0";

		/// <summary>
		/// Package GUID string; must match the value the package class and its registration use.
		/// </summary>
		public const string ECSPackageId = "07ffc3cb-9dfd-4123-b00b-1db29b5b0d6f";

		/// <summary>
		/// The Guid string for the GUID attached to the EditorFactory.
		/// </summary>
		public const string ECSEditorFactoryId = "5f78635a-e997-4118-bbb6-13a5249a40fb";


		/// <summary>
		/// The DSL diagram file extension.  This is the same for all DSLs because
		/// the DSL uses shared diagram file(s) that all have the same extension.
		/// </summary>
		public const string DefaultDiagramExtension = ".diagram";

		/// <summary>
		/// The Guid string for the ToolWindow.
		/// </summary>
		public const string ECSModelExplorerToolWindowId = "15d749e1-b975-4125-b0f7-57ee9975a417";

		/// <summary>
		/// The Guid string for the CommandSet.
		/// </summary>
		public const String ECSCommandSetId = "4e79bff6-a8b3-4dcf-bf53-a629cd1dc205";


		/// <summary>
		/// The Command Id of the diagram context menu.
		/// </summary>
		public static readonly CommandID ECSDiagramMenu =
			new CommandID(new Guid(ECSCommandSetId), 0x10000);

		/// <summary>
		/// The Command Id of the Model Explorer Context Menu.
		/// </summary>
		public static readonly CommandID ECSExplorerMenu =
			new CommandID(new Guid(ECSCommandSetId), 0x10001);

		/// <summary>
		/// The Command Id of the View Model Explorer command.
		/// </summary>
		public static readonly CommandID ViewECSExplorerCommand =
			new CommandID(new Guid(ECSCommandSetId), 0x1);

	}
}
