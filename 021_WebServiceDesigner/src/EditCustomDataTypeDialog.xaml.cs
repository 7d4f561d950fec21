/*
 * Code-behind for a modal dialog that creates or edits a custom data type and its list of property
 * descriptors. The view model raises events for its new, edit, delete and import commands. The
 * handlers here open child dialogs and change the view model's PropertyDescriptors collection.
 * Each change then goes through UpdatePropertyDescriptor, which refreshes the grid, restores the
 * selection and puts focus back on the grid. A property cannot be deleted while any operation of
 * the package's web service still uses it. OK closes the dialog only after the view model
 * validates.
 */
namespace WebServiceDesigner
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Core;
	using DataModels;
	using Helpers;
	using ViewModels;

	public partial class EditCustomDataTypeDialog
	{
		internal EditCustomDataTypeDialog()
			: this(true, new CustomDataTypeInfo())
		{
		}

		internal EditCustomDataTypeDialog(CustomDataTypeInfo customDataType)
			: this(false, customDataType)
		{
		}

		/// <summary>
		/// The add flag sets the title. It also decides whether the Import button is shown and
		/// enabled, so importing is offered only for a new type.
		/// </summary>
		private EditCustomDataTypeDialog(bool add, CustomDataTypeInfo customDataType)
		{
			InitializeComponent();
			Title = (add ? "New" : "Edit") + " Custom Data Type Dialog";
			DataContext = new EditCustomDataTypeDialogViewModel(customDataType);
			ViewModel.NewPropertyDescriptorCommandExecuted += OnNewPropertyDescriptorCommandExecuted;
			ViewModel.EditPropertyDescriptorCommandExecuted += OnEditPropertyDescriptorCommandExecuted;
			ViewModel.DeletePropertyDescriptorCommandExecuted += OnDeletePropertyDescriptorCommandExecuted;
			ViewModel.ImportPropertyDescriptorCommandExecuted += OnImportPropertyDescriptorCommandExecuted;
			ImportButton.IsEnabled = add;
			ImportButton.Visibility = add ? Visibility.Visible : Visibility.Hidden;
			// Puts the caret after any existing name text instead of selecting the text, so typing
			// appends to the name.
			NameTextBox.Select(NameTextBox.Text.Length, 0);
			NameTextBox.Focus();
		}

		/// <summary>
		/// Casts DataContext on every access, so replacing DataContext with another type makes this
		/// throw InvalidCastException.
		/// </summary>
		internal EditCustomDataTypeDialogViewModel ViewModel
		{
			get { return (EditCustomDataTypeDialogViewModel)DataContext; }
		}

		private void OnNewPropertyDescriptorCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				var customDataType = ViewModel.CustomDataType;
				var propertyDescriptors = customDataType.PropertyDescriptors;
				// The type and its descriptor collection are stored in ObjectContext before the
				// child dialog is constructed.
				ObjectContext.Set(customDataType);
				ObjectContext.Set(propertyDescriptors);
				var dialog = new EditPropertyDescriptorDialog
				{
					Owner = this
				};
				// ShowDialog returns a nullable bool, and GetValueOrDefault treats null as cancel.
				// Only an explicit true adds the new descriptor.
				if (dialog.ShowDialog().GetValueOrDefault())
				{
					UpdatePropertyDescriptor(dialog.ViewModel.PropertyDescriptor);
				}
				else
				{
					// NOTE: Get focus back to grid
					PropertyDescriptorsGrid.Focus();
				}
			});
		}

		private void OnEditPropertyDescriptorCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				if (ViewModel.SelectedPropertyDescriptor != null)
				{
					var customDataType = ViewModel.CustomDataType;
					var propertyDescriptors = customDataType.PropertyDescriptors;
					ObjectContext.Set(customDataType);
					ObjectContext.Set(propertyDescriptors);
					var dialog = new EditPropertyDescriptorDialog(ViewModel.SelectedPropertyDescriptor)
					{
						Owner = this
					};
					if (dialog.ShowDialog().GetValueOrDefault())
					{
						// With replace set to true, the descriptor returned by the child dialog
						// takes the place of the selected one instead of being appended.
						UpdatePropertyDescriptor(dialog.ViewModel.PropertyDescriptor, true);
					}
					else
					{
						// NOTE: Get focus back to grid
						PropertyDescriptorsGrid.Focus();
					}
				}
			});
		}

		private void OnDeletePropertyDescriptorCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				if (ViewModel.SelectedPropertyDescriptor != null)
				{
					if (!MessageBoxHelper.Confirm("Do you really want to delete the property '{0}'?".ReplaceWith(ViewModel.SelectedPropertyDescriptor.Name)))
					{
						// NOTE: Get focus back to grid
						PropertyDescriptorsGrid.Focus();
						return;
					}
					// The usage check runs against the value found under the selected descriptor's
					// Name in the collection built by MappingItemHelper, not against the name
					// itself.
					var propertyName = MappingItemHelper.GetItemCollectionForPropertyDescriptors(ViewModel.CustomDataType.PropertyDescriptors)[ViewModel.SelectedPropertyDescriptor.Name].Value;
					var package = ObjectContext.Get<PackageInfo>();
					var propertyInUse = false;
					var result = ProgressDialog.Execute
					(
						this,
						"Checking usage of property...",
						() =>
						{
							using (Timeout.Wait(700)) // NOTE: Timeout to prevent the progress dialog from showing for a short period of time (avoids flickering)
							{
								// The scan stops at the first operation that uses the property.
								// The flag is set inside the lambda and read after
								// ProgressDialog.Execute returns.
								foreach (var operation in package.WebService.Operations)
								{
									if (operation.IsCustomDataTypePropertyDescriptorUsed(propertyName))
									{
										propertyInUse = true;
										return;
									}
								}
							}
						},
						ProgressDialogSettings.WithLabelOnly
					);
					// If the scan fails, the error is shown and the delete is abandoned, so the
					// descriptor is kept.
					if (result.OperationFailed)
					{
						MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
						return;
					}
					if (propertyInUse)
					{
						MessageBoxHelper.ShowWarning("Property '{0}' cannot be deleted, because the property is used as part of the defined operations.".ReplaceWith(ViewModel.SelectedPropertyDescriptor.Name));
						return;
					}
					ViewModel.CustomDataType.PropertyDescriptors.Remove(ViewModel.SelectedPropertyDescriptor);
					// The selection is cleared first, so the refresh selects the first remaining
					// row, or nothing if the grid is now empty.
					ViewModel.SelectedPropertyDescriptor = null;
					UpdatePropertyDescriptor();
				}
			});
		}

		private void OnImportPropertyDescriptorCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				// Import proceeds only when App.CheckSAPConnection returns true. On OK, the
				// imported collection replaces the existing descriptors as a whole; nothing is
				// merged.
				if (App.CheckSAPConnection())
				{
					var dialog = new ImportPropertyDescriptorDialog
					{
						Owner = this
					};
					if (dialog.ShowDialog().GetValueOrDefault())
					{
						ViewModel.CustomDataType.PropertyDescriptors = dialog.ViewModel.PropertyDescriptors;
					}
					// NOTE: Get focus back to grid
					PropertyDescriptorsGrid.Focus();
				}
			});
		}

		private void OnPropertyDescriptorsGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			this.Execute(() =>
			{
				// A double-click runs the edit command, so it follows the same CanExecute rule as
				// the command binding.
				var command = ViewModel.EditPropertyDescriptorCommand;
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
				string validationError;
				// An invalid model keeps the dialog open. Setting DialogResult to true closes the
				// modal window.
				if (!ViewModel.Validate(out validationError))
				{
					MessageBoxHelper.ShowError(validationError);
					return;
				}
				DialogResult = true;
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		/// <summary>
		/// When replace is true, SelectedPropertyDescriptor must still be the item being edited,
		/// because that is the item swapped out. In both cases the new descriptor becomes the
		/// selection.
		/// </summary>
		private void UpdatePropertyDescriptor(PropertyDescriptorInfo propertyDescriptor, bool replace = false)
		{
			if (replace)
			{
				ViewModel.CustomDataType.PropertyDescriptors.Replace(ViewModel.SelectedPropertyDescriptor, propertyDescriptor);
			}
			else
			{
				ViewModel.CustomDataType.PropertyDescriptors.Add(propertyDescriptor);
			}
			ViewModel.SelectedPropertyDescriptor = propertyDescriptor;
			UpdatePropertyDescriptor();
		}

		/// <summary>
		/// Items.Refresh re-reads the collection before the index is looked up. For example, if the
		/// second of three rows is selected, index becomes 1. If nothing is selected and there are
		/// two rows, index becomes 0. If the grid is empty, index stays -1 and the selection is
		/// cleared.
		/// </summary>
		private void UpdatePropertyDescriptor()
		{
			PropertyDescriptorsGrid.Items.Refresh();
			var index = -1;
			if (ViewModel.SelectedPropertyDescriptor != null)
			{
				index = PropertyDescriptorsGrid.Items.IndexOf(ViewModel.SelectedPropertyDescriptor);
			}
			else if (PropertyDescriptorsGrid.Items.Count > 0)
			{
				index = 0;
			}
			PropertyDescriptorsGrid.SelectedIndex = index;
			// NOTE: Get focus back to grid
			PropertyDescriptorsGrid.Focus();
		}
	}
}
