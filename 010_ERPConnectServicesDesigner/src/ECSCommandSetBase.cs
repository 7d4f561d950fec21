using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Shell;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents the command set that contains all the generated commands (if any).
	/// </summary>
	internal abstract class ECSCommandSetBase : CommandSet
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSCommandSetBase"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		protected ECSCommandSetBase(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		/// <summary>
		/// Called when the command set is loaded. Commands can be added
		/// to the command set here.
		/// </summary>
		/// <returns>All menu commands.</returns>
		protected override IList<MenuCommand> GetMenuCommands()
		{
			// Keeps the commands the base class supplies and appends the explorer command.
			IList<MenuCommand> menuCommands = base.GetMenuCommands();

			// Show ViewECSExplorer event
			MenuCommand viewECSExplorerCommand = new CommandContextBoundMenuCommand(
				  this.ServiceProvider,
				  OnMenuViewModelExplorer,
				  Constants.ViewECSExplorerCommand,
				  typeof(ECSEditorFactory).GUID);
			// The command is bound to this editor factory's context, so it only applies while an
			// ECS designer is active.
			menuCommands.Add(viewECSExplorerCommand);

			return menuCommands;
		}

		/// <summary>
		/// Called when the ECSExplorer menu is invoked.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event args.</param>
		internal virtual void OnMenuViewModelExplorer(object sender, EventArgs e)
		{
			// Returns null when the package service is unavailable; in that case the command does
			// nothing.
			ECSExplorerToolWindow window = this.ECSExplorerToolWindow;
			if (window != null)
			{
				window.Show();
			}
		}

		#region Current Document Properties

		/// <summary>
		/// Gets a ECSDocData object representing the document in the current active window.
		/// </summary>
		protected ECSDocData CurrentECSDocData
		{
			get
			{
				return this.MonitorSelection.CurrentDocument as ECSDocData;
			}
		}

		/// <summary>
		/// Gets a ECSDocView object representing the active diagram window.
		/// </summary>
		protected ECSDocView CurrentECSDocView
		{
			get
			{
				return this.MonitorSelection.CurrentDocumentView as ECSDocView;
			}
		}

		/// <summary>
		/// Gets the ECSExplorerToolWindow.
		/// </summary>
		protected ECSExplorerToolWindow ECSExplorerToolWindow
		{
			get
			{
				ECSExplorerToolWindow window = null;
				ModelingPackage package = this.ServiceProvider.GetService(typeof(Package)) as ModelingPackage;
				if (package != null)
				{
					// Passing true creates the tool window if it does not yet exist, so reading
					// this property can create it.
					window = package.GetToolWindow(typeof(ECSExplorerToolWindow), true) as ECSExplorerToolWindow;
				}

				return window;
			}
		}

		/// <summary>
		/// Gets the explorer selection.
		/// </summary>
		protected object ExplorerSelection
		{
			get
			{
				object selection = null;
				ECSExplorerToolWindow window = this.ECSExplorerToolWindow;

				if (window != null)
				{
					// Only the first selected component is returned; the result is null for an
					// empty selection or a missing window.
					foreach (object value in window.GetSelectedComponents())
					{
						selection = value;
						break;
					}
				}

				return selection;
			}

		}

		#endregion Current Document Properties

	}
}
