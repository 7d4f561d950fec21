/*
 * Keeps a grid of custom data types in step with a view model, reacting to its new, edit, copy and
 * delete command events. New, edit and copy open an EditCustomDataTypeDialog and write the
 * confirmed result back to the collection. Before each of these dialogs opens, the collection is
 * stored in ObjectContext. Delete reads a PackageInfo from ObjectContext to check whether the type
 * is still used. Both UpdateCustomDataType overloads end by refreshing the grid, reselecting a row
 * and refocusing it, and OK closes only once the view model validates.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner
{
	using WebServiceDesigner.Core;

	/// <summary>
	/// Interaction logic for CustomDataTypesDialog.xaml
	/// </summary>
	public partial class CustomDataTypesDialog
	{
		#region [Internal Properties]

		/// <summary>
		/// Reads back the DataContext set in the constructor, so it is null until that assignment
		/// runs.
		/// </summary>
		internal CustomDataTypesDialogViewModel ViewModel
		{
			get { return (CustomDataTypesDialogViewModel)DataContext; }
		}

		#endregion

		#region [Construction]

		internal CustomDataTypesDialog(CustomDataTypeInfoCollection customDataTypes)
		{
			InitializeComponent();

			// DataContext must be assigned before the subscriptions below, because each of them
			// goes through ViewModel and would dereference null otherwise.
			DataContext = new CustomDataTypesDialogViewModel(customDataTypes);
			ViewModel.NewCustomDataTypeCommandExecuted += OnNewCustomDataTypeCommandExecuted;
			ViewModel.EditCustomDataTypeCommandExecuted += OnEditCustomDataTypeCommandExecuted;
			ViewModel.CopyCustomDataTypeCommandExecuted += OnCopyCustomDataTypeCommandExecuted;
			ViewModel.DeleteCustomDataTypeCommandExecuted += OnDeleteCustomDataTypeCommandExecuted;

			CustomDataTypesGrid.Focus();
		}

		#endregion

		#region [Events]

		private void OnNewCustomDataTypeCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				// The collection is placed in ObjectContext before EditCustomDataTypeDialog is
				// constructed, and it is left there after the dialog closes.
				ObjectContext.Set(ViewModel.CustomDataTypes);

				var customDataTypeDialog = new EditCustomDataTypeDialog
				{
					Owner = this
				};

				// ShowDialog returns bool?, and GetValueOrDefault treats null as false, so only an
				// explicit true adds the new type.
				if (customDataTypeDialog.ShowDialog().GetValueOrDefault())
				{
					UpdateCustomDataType(customDataTypeDialog.ViewModel.CustomDataType);
				}
				else
				{
					CustomDataTypesGrid.Focus();
				}
			});
		}

		private void OnEditCustomDataTypeCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				// Without a selection the edit command does nothing.
				if (ViewModel.SelectedCustomDataType != null)
				{
					ObjectContext.Set(ViewModel.CustomDataTypes);

					var customDataTypeDialog = new EditCustomDataTypeDialog(ViewModel.SelectedCustomDataType)
					{
						Owner = this
					};

					if (customDataTypeDialog.ShowDialog().GetValueOrDefault())
					{
						// With replace set, the edited object returned by the dialog takes the
						// selected entry's place instead of being appended.
						UpdateCustomDataType(customDataTypeDialog.ViewModel.CustomDataType, true);
					}
					else
					{
						CustomDataTypesGrid.Focus();
					}
				}
			});
		}

		private void OnCopyCustomDataTypeCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				if (ViewModel.SelectedCustomDataType != null)
				{
					var customDataTypes = ViewModel.CustomDataTypes;
					// The clone, not the selected item, gets the new name and is added as a
					// separate entry.
					var customDataType = ViewModel.SelectedCustomDataType.Clone() as CustomDataTypeInfo;

					// The suffix starts at 2 and rises until IsUnique accepts it. For example,
					// copying "Order" while "Order2" exists tries Order2, then Order3.
					int counter = 2;
					string itemName = $"{customDataType.Name}{counter}";

					while (!customDataTypes.IsUnique(itemName, item => item.Name))
					{
						itemName = $"{customDataType.Name}{++counter}";
					}

					customDataType.Name = itemName;

					ObjectContext.Set(ViewModel.CustomDataTypes);

					var customDataTypeDialog = new EditCustomDataTypeDialog(customDataType)
					{
						Owner = this
					};

					if (customDataTypeDialog.ShowDialog().GetValueOrDefault())
					{
						UpdateCustomDataType(customDataTypeDialog.ViewModel.CustomDataType);
					}
					else
					{
						CustomDataTypesGrid.Focus();
					}
				}
			});
		}

		private void OnDeleteCustomDataTypeCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				if (ViewModel.SelectedCustomDataType != null)
				{
					// Declining returns focus to the grid and leaves the collection untouched.
					if (!MessageBoxHelper.Confirm($"Do you really want to delete the custom data type '{ViewModel.SelectedCustomDataType.Name}'?"))
					{
						CustomDataTypesGrid.Focus();

						return;
					}

					var package = ObjectContext.Get<PackageInfo>();
					var customDataType = ViewModel.SelectedCustomDataType;
					bool customDataTypeInUse = false;

					// The usage result comes out through the captured local flag, which is read
					// only after Execute returns.
					var progressDialogResult = ProgressDialog.Execute(this, "Checking usage of custom data type...", () =>
					{
						// Makes the operation a little bit longer, otherwise user don't know, 
						// what's going on, because the operation would finish too early.
						using (Timeout.Wait(700))
						{
							customDataTypeInUse = package.IsCustomDataTypeUsed(customDataType);
						}
					}, ProgressDialogSettings.WithLabelOnly);

					// A failed check shows the error and removes nothing.
					if (progressDialogResult.OperationFailed)
					{
						MessageBoxHelper.ShowErrorForProgressDialog(progressDialogResult.Error);

						return;
					}

					if (customDataTypeInUse)
					{
						MessageBoxHelper.ShowWarning($"Custom data type '{customDataType.Name}' cannot be deleted, because the custom data type is used as part of the defined operations.");

						return;
					}
			
					// The selection is cleared after removal, so UpdateCustomDataType selects the
					// first remaining row, or sets -1 when the grid is empty.
					ViewModel.CustomDataTypes.Remove(ViewModel.SelectedCustomDataType);
					ViewModel.SelectedCustomDataType = null;

					UpdateCustomDataType();
				}
			});
		}

		private void OnCustomDataTypesGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			this.Execute(() =>
			{
				var command = ViewModel.EditCustomDataTypeCommand;

				// Double-click goes through CanExecute, so the same rules apply as for the edit
				// command.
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
				string error;

				// On failure the validation message is shown and the dialog stays open.
				if (!ViewModel.Validate(out error))
				{
					MessageBoxHelper.ShowError(error);
				}
				else
				{
					DialogResult = true;
				}
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		#endregion

		#region [Helpers]

		/// <summary>
		/// Replace swaps out the current SelectedCustomDataType, so it must run before the
		/// selection is reassigned to the new object.
		/// </summary>
		private void UpdateCustomDataType(CustomDataTypeInfo customDataType, bool replace = false)
		{
			if (replace)
			{
				ViewModel.CustomDataTypes.Replace(ViewModel.SelectedCustomDataType, customDataType);
			}
			else
			{
				ViewModel.CustomDataTypes.Add(customDataType);
			}

			ViewModel.SelectedCustomDataType = customDataType;

			UpdateCustomDataType();
		}

		private void UpdateCustomDataType()
		{
			// Refresh comes before IndexOf so the lookup sees the changed collection. If the item
			// is not found, IndexOf gives -1 and no row is selected.
			CustomDataTypesGrid.Items.Refresh();

			int selectedIndex = -1;

			if (ViewModel.SelectedCustomDataType != null)
			{
				selectedIndex = CustomDataTypesGrid.Items.IndexOf(ViewModel.SelectedCustomDataType);
			}
			else if (CustomDataTypesGrid.Items.Count > 0)
			{
				selectedIndex = 0;
			}

			CustomDataTypesGrid.SelectedIndex = selectedIndex;
			CustomDataTypesGrid.Focus();
		}

		#endregion
	}
}
