/*
 * Maintains a grid of fixed-value structures for a table mapping. The view model raises events for
 * its new, edit and delete commands. This window handles them by opening
 * MappingFixValueStructureDialog or asking for confirmation, then changing FixValueStructures and
 * re-selecting a row through UpdateFixValueStructure. OK validates, calls UpdateRows and closes
 * with a true result.
 */
using System.Windows;
using System.Windows.Input;

using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
	/// <summary>
	/// Interaction logic for MappingFixValueTableDialog.xaml
	/// </summary>
	public partial class MappingFixValueTableDialog : Window
	{
		internal MappingFixValueTableDialogViewModel ViewModel => (MappingFixValueTableDialogViewModel)DataContext;

		internal MappingFixValueTableDialog(FieldInfoCollection fields, MappingRowInfoCollection rows)
		{
			InitializeComponent();

			DataContext = new MappingFixValueTableDialogViewModel(fields, rows);

			// The commands live in the view model but open dialogs here, so each handler is wired
			// to its event right after the view model is created.
			ViewModel.NewFixValueStructureCommandExecuted += OnNewFixValueStructureCommandExecuted;
			ViewModel.EditFixValueStructureCommandExecuted += OnEditFixValueStructureCommandExecuted;
			ViewModel.DeleteFixValueStructureCommandExecuted += OnDeleteFixValueStructureCommandExecuted;

			FixValueStructuresGrid.Focus();
		}

		private void OnNewFixValueStructureCommandExecuted(object sender, System.EventArgs e)
		{
			this.Execute(() =>
			{
				MappingFixValueStructureDialog dialog = new MappingFixValueStructureDialog(ViewModel.Fields, new MappingFixValueStructure(ViewModel.Fields))
				{
					Owner = this
				};

				// A new structure is added only when the dialog was confirmed and holds at least
				// one setter; otherwise nothing is added and focus returns to the grid.
				if (dialog.ShowDialog() == true && dialog.ViewModel.FixValueStructure.Row.Setters.Count > 0)
				{
					UpdateFixValueStructure(dialog.ViewModel.FixValueStructure);
				}
				else
				{
					FixValueStructuresGrid.Focus();
				}
			});
		}

		private void OnEditFixValueStructureCommandExecuted(object sender, System.EventArgs e)
		{
			this.Execute(() =>
			{
				if (ViewModel.SelectedFixValueStructure != null)
				{
					// The selected structure itself is handed to the dialog, and on success the
					// grid entry is replaced by the dialog's structure.
					MappingFixValueStructureDialog dialog = new MappingFixValueStructureDialog(ViewModel.Fields, ViewModel.SelectedFixValueStructure)
					{
						Owner = this
					};

					if (dialog.ShowDialog() == true && dialog.ViewModel.FixValueStructure.Row.Setters.Count > 0)
					{
						UpdateFixValueStructure(dialog.ViewModel.FixValueStructure, true);
					}
					else
					{
						FixValueStructuresGrid.Focus();
					}
				}
			});
		}

		private void OnDeleteFixValueStructureCommandExecuted(object sender, System.EventArgs e)
		{
			this.Execute(() =>
			{
				if (ViewModel.SelectedFixValueStructure != null)
				{
					if (!MessageBoxHelper.Confirm("Do you really want to delete the selected row?"))
					{
						FixValueStructuresGrid.Focus();

						return;
					}

					ViewModel.FixValueStructures.Remove(ViewModel.SelectedFixValueStructure);
					// Clearing the selection makes UpdateFixValueStructure select the first
					// remaining row, or none when the grid is empty.
					ViewModel.SelectedFixValueStructure = null;

					UpdateFixValueStructure();
				}
			});
		}

		private void OnFixValueStructuresGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			this.Execute(() =>
			{
				ICommand command = ViewModel.EditFixValueStructureCommand;

				// Going through the command keeps its CanExecute check, so a double-click does no
				// more than the edit command would.
				if (command != null && command.CanExecute(null))
				{
					command.Execute(null);
				}
			});
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				if (!ViewModel.Validate(out string message))
				{
					MessageBoxHelper.ShowError(message);

					return;
				}

				ViewModel.UpdateRows();

				DialogResult = true;
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e) => DialogResult = false;

		private void UpdateFixValueStructure(MappingFixValueStructure fixValueStructure, bool replace = false)
		{
			if (replace)
			{
				ViewModel.FixValueStructures.Replace(ViewModel.SelectedFixValueStructure, fixValueStructure);
			}
			else
			{
				ViewModel.FixValueStructures.Add(fixValueStructure);
			}

			ViewModel.SelectedFixValueStructure = fixValueStructure;

			UpdateFixValueStructure();
		}

		private void UpdateFixValueStructure()
		{
			// Refresh makes the grid re-read the collection so added, replaced or removed entries
			// show before the index is looked up.
			FixValueStructuresGrid.Items.Refresh();

			// Example: a selected row found at position 2 gives index 2; no selection with three
			// rows gives 0; an empty grid gives -1, which leaves nothing selected.
			int index = -1;

			if (ViewModel.SelectedFixValueStructure != null)
			{
				index = FixValueStructuresGrid.Items.IndexOf(ViewModel.SelectedFixValueStructure);
			}
			else if (FixValueStructuresGrid.Items.Count > 0)
			{
				index = 0;
			}

			FixValueStructuresGrid.SelectedIndex = index;

			FixValueStructuresGrid.Focus();
		}
	}
}
