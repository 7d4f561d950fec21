/*
 * Holds the constants and command identifiers that the designer shares. The package, editor
 * factory, tool window and command set GUIDs are kept as strings so that attributes can use them.
 * Each static CommandID field pairs the command set GUID, parsed with new Guid, with a command
 * number. For example, 0x10000 is the diagram context menu and 0x0001 is the explorer view
 * command.
 */
using System;

using System.ComponentModel.Design;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Constants used in the solution
    /// </summary>
    internal static class Constants
    {
        #region Product

        /// <summary>
        /// Stored without a leading dot, unlike DefaultDiagramExtension below.
        /// </summary>
        public const string DesignerFileExtension = "ecs";
        public const string ProductName = "ERPConnectServices";
        public const string CompanyName = "Wellano Software GmbH";
        public const string ProductVersion = "1.0.0.0";

        #endregion

        #region Package/Editor IDs

        public const string ECSPackageId = "011a09de-5ed0-422d-b866-6a576b3e1235";
        /// <summary>
        /// Kept as a bare GUID with no braces. ECSPackage adds the braces itself when it passes
        /// this id to the generator registration attribute.
        /// </summary>
        public const string ECSEditorFactoryId = "5f78635a-e997-4118-bbb6-13a5249a40fb";
        public const string DefaultDiagramExtension = ".diagram";

        #endregion

        #region Tool window IDs

        /// <summary>
        /// Used as the Guid attribute of ECSExplorerToolWindow, so the tool window type is
        /// identified by this value.
        /// </summary>
        public const string ECSModelExplorerToolWindowId = "15d749e1-b975-4125-b0f7-57ee9975a417";
        
        #endregion

        #region Command set

        /// <summary>
        /// Command set ID
        /// </summary>
        public const string ECSCommandSetId = "353ab0d3-c8a5-438d-8288-079fe2fb233b";


        #endregion

        #region Command IDs
        
        /// <summary>
        /// ContextMenu on ECSDocView menu handler.
        /// </summary>
        public static readonly CommandID ECSDiagramMenu = new CommandID(new Guid(Constants.ECSCommandSetId), 0x10000);
        /// <summary>
        /// ContextMenu on ECSExplorer menu handler.
        /// </summary>
        public static readonly CommandID ECSExplorerMenu = new CommandID(new Guid(Constants.ECSCommandSetId), 0x10001);
        #endregion

        /// <summary>
        /// View ECS Model Explorer Command
        /// </summary>
        public static readonly CommandID ViewECSExplorerCommand = new CommandID(new Guid(Constants.ECSCommandSetId), 0x0001);
    }
}
