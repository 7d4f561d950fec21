using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Collections.Generic;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Diagrams;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Base command set adding the model explorer command to the commands of the modeling command
    /// set.
    /// </summary>
    internal abstract class ECSCommandSetBase : CommandSet
    {
        #region Constructors

        /// <summary>
        /// Called by deriving classes to create a new command set
        /// </summary>
        /// <param name="serviceProvider"></param>
        protected ECSCommandSetBase(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        #endregion

        #region Base class overrides

        /// <summary>
        /// Get a list of command handlers provided by this command set on
        /// package initialization.
        /// </summary>
        /// <returns>IList of MenuCommand objects.</returns>
        protected override IList<MenuCommand> GetMenuCommands()
        {
            // The base list keeps the standard modeling commands; the explorer command is appended
            // to it.
            IList<MenuCommand> menuCommands = base.GetMenuCommands();

            //Handler to display the ECS Model Explorer
            menuCommands.Add(new CommandContextBoundMenuCommand(this.ServiceProvider, new EventHandler(this.OnMenuViewModelExplorer), Constants.ViewECSExplorerCommand, new Guid[] { typeof(ECSEditorFactory).GUID }));

            return menuCommands;
        }

        #endregion

        #region Command handlers to show/hide existing tool windows

        /// <summary>
        /// Show Model Explorer Tool Window
        /// </summary>
        internal virtual void OnMenuViewModelExplorer(object sender, EventArgs e)
        {
            // Null when the package cannot be found, in which case the command does nothing.
            ECSExplorerToolWindow window = this.ECSExplorerToolWindow;
            if (window != null)
            {
                window.Show();
            }
        }

        #endregion

        #region Protected properties

        /// <summary>
        /// Returns the current ECS document data instance
        /// </summary>
        protected ECSDocData CurrentECSDocData
        {
            // Null when the active document is not an ECS document.
            get { return this.MonitorSelection.CurrentDocument as ECSDocData; }
        }

        /// <summary>
        /// Returns the current ECS document view instance
        /// </summary>
        protected ECSDocView CurrentECSDocView
        {
            // Null when the active view is not an ECS view.
            get { return this.MonitorSelection.CurrentDocumentView as ECSDocView; }
        }

        /// <summary>
        /// Return the ECSExplorerToolWindow
        /// </summary>
        protected ECSExplorerToolWindow ECSExplorerToolWindow
        {
            get
            {
                ECSExplorerToolWindow window = null;
                // Should automatically create the tool window
                ModelingPackage package = this.ServiceProvider.GetService(typeof(Package)) as ModelingPackage;
                if (package != null)
                {
                    // Passing true creates the tool window on first request instead of returning
                    // null.
                    window = package.GetToolWindow(typeof(ECSExplorerToolWindow), true) as ECSExplorerToolWindow;
                }
                return window;
            }
        }

        /// <summary>
        /// Get the current object selected in the ECS model explorer.
        /// </summary>
        protected object ExplorerSelection
        {
            get
            {
                object selected = null;
                ECSExplorerToolWindow window = this.ECSExplorerToolWindow;
                if (window != null)
                {
                    // Only the first selected component is returned; null when nothing is selected
                    // or the window is unavailable.
                    foreach (object child in window.GetSelectedComponents())
                    {
                        selected = child;
                        break;
                    }
                }
                return selected;
            }
        }

        #endregion        
    }
}
