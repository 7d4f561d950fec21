using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents the command set that defines command handlers for Status and Event-Handler for Cut, Copy and Paste commands.
	/// </summary>
	internal abstract class ECSClipboardCommandSetBase : ClipboardCommandSet
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSClipboardCommandSetBase"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		protected ECSClipboardCommandSetBase(System.IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		/// <summary>
		/// Gets the handlers for the Cut, Copy and Paste commands.
		/// </summary>
		/// <returns>all handlers for menu commands of the Cut, Copy and Paste group</returns>
		protected override IList<MenuCommand> GetMenuCommands()
		{
			// Replaces the base command list entirely rather than extending it, so only Cut, Copy
			// and Paste are handled here.
			IList<MenuCommand> menuCommands = new List<MenuCommand>(3);

			// Each command pairs a status handler, which sets enabled and visible state before
			// display, with an invoke handler.
			MenuCommand cutCommand = new DynamicStatusMenuCommand(
				new EventHandler(OnStatusCut),
				new EventHandler(OnMenuCut),
				StandardCommands.Cut);
			menuCommands.Add(cutCommand);

			MenuCommand copyCommand = new DynamicStatusMenuCommand(
				new EventHandler(OnStatusCopy),
				new EventHandler(OnMenuCopy),
				StandardCommands.Copy);
			menuCommands.Add(copyCommand);

			MenuCommand pasteCommand = new DynamicStatusMenuCommand(
				new EventHandler(OnStatusPaste),
				new EventHandler(OnMenuPaste),
				StandardCommands.Paste);
			menuCommands.Add(pasteCommand);
			return menuCommands;
		}

		#region Handlers for Cut, Copy and Paste Commands
		/// <summary>
		/// Handles the Status for Cut command.
		/// </summary>
		/// <param name="sender">Sender of the Cut command</param>
		/// <param name="args">Command arguments</param>
		private void OnStatusCut(object sender, System.EventArgs args)
		{
			// Sender is cast without checking; a non-MenuCommand sender passes null to the
			// processing method.
			MenuCommand command = sender as MenuCommand;
			ProcessOnStatusCutCommand(command);
		}

		/// <summary>
		/// Handles the Status for Copy command.
		/// </summary>
		/// <param name="sender">Sender of the Copy command</param>
		/// <param name="args">Command arguments</param>
		private void OnStatusCopy(object sender, System.EventArgs args)
		{
			MenuCommand command = sender as MenuCommand;
			ProcessOnStatusCopyCommand(command);
		}

		/// <summary>
		/// Handles the 'Status' for Paste command.
		/// </summary>
		/// <param name="sender">Sender of the Paste command</param>
		/// <param name="args">Command arguments</param>
		private void OnStatusPaste(object sender, System.EventArgs args)
		{
			MenuCommand command = sender as MenuCommand;
			ProcessOnStatusPasteCommand(command);
		}

		/// <summary>
		/// Handles the Event for Cut command.
		/// </summary>
		/// <param name="sender">Sender of the Cut command</param>
		/// <param name="args">Command arguments</param>
		private void OnMenuCut(object sender, System.EventArgs args)
		{
			// The event arguments are ignored; the base class acts on the current selection.
			ProcessOnMenuCutCommand();
		}

		/// <summary>
		/// Handles the Event for Copy command.
		/// </summary>
		/// <param name="sender">Sender of the Copy command</param>
		/// <param name="args">Command arguments</param>
		private void OnMenuCopy(object sender, System.EventArgs args)
		{
			ProcessOnMenuCopyCommand();
		}

		/// <summary>
		/// Handles the Event for Paste command.
		/// </summary>
		/// <param name="sender">Sender of the Paste command</param>
		/// <param name="args">Command arguments</param>
		private void OnMenuPaste(object sender, System.EventArgs args)
		{
			ProcessOnMenuPasteCommand();
		}
		#endregion
	}
}
