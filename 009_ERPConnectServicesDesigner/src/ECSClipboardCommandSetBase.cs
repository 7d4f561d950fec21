using System;
using System.ComponentModel.Design;
using System.Collections.Generic;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Diagrams;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Base class for managing the clipboard (called of from CommandSet class)
    /// </summary>
    internal abstract class ECSClipboardCommandSetBase : ClipboardCommandSet
    {
        #region Constructors

        /// <summary>
        /// Called by deriving classes to create a new command set
        /// </summary>
        /// <param name="serviceProvider"></param>
        protected ECSClipboardCommandSetBase(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        #endregion

        #region Base class overrides

        /// <summary>
        /// Get a list of command handlers provided by this command set on
        /// package initialization.
        /// </summary>
        protected override IList<MenuCommand> GetMenuCommands()
        {
            // Replaces the base clipboard commands instead of extending them; only Cut, Copy and
            // Paste are registered.
            List<MenuCommand> menuCommands = new System.Collections.Generic.List<MenuCommand>(3);

            MenuCommand menuCommand;

            // Handler to enable/disable Cut menu when the diagram is selected
            menuCommand = new DynamicStatusMenuCommand(new EventHandler(this.OnStatusCut), new EventHandler(this.OnMenuCut), StandardCommands.Cut);
            menuCommands.Add(menuCommand);

            // Handler to enable/disable Copy menu when the diagram is selected
            menuCommand = new DynamicStatusMenuCommand(new EventHandler(this.OnStatusCopy), new EventHandler(this.OnMenuCopy), StandardCommands.Copy);
            menuCommands.Add(menuCommand);

            // Handler to enable/disable Paste menu when the diagram is selected
            menuCommand = new DynamicStatusMenuCommand(new EventHandler(this.OnStatusPaste), new EventHandler(this.OnMenuPaste), StandardCommands.Paste);
            menuCommands.Add(menuCommand);

            return menuCommands;
        }

        private void OnStatusCut(object sender, EventArgs args)
        {
            // The sender is the command whose status is queried; a non-MenuCommand sender is
            // passed on as null.
            MenuCommand menuCommand = sender as MenuCommand;
            this.ProcessOnStatusCutCommand(menuCommand);
        }

        private void OnStatusCopy(object sender, EventArgs args)
        {
            MenuCommand menuCommand = sender as MenuCommand;
            this.ProcessOnStatusCopyCommand(menuCommand);
        }

        private void OnStatusPaste(object sender, EventArgs args)
        {
            MenuCommand menuCommand = sender as MenuCommand;
            this.ProcessOnStatusPasteCommand(menuCommand);
        }

        /// <summary>
        /// The menu handlers ignore the sender and act on the current selection.
        /// </summary>
        private void OnMenuCut(object sender, EventArgs args)
        {
            this.ProcessOnMenuCutCommand();
        }

        private void OnMenuCopy(object sender, EventArgs args)
        {
            this.ProcessOnMenuCopyCommand();
        }

        private void OnMenuPaste(object sender, EventArgs args)
        {
            this.ProcessOnMenuPasteCommand();
        }

        #endregion
    }
}
