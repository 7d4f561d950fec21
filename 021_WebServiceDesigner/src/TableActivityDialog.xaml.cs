namespace WebServiceDesigner
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Core;
    using DataModels;
    using Helpers;
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// Interaction logic for TableActivityDialog.xaml
    /// </summary>
    public partial class TableActivityDialog: Window
    {
        #region Private Properties

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        internal ViewModels.TableActivityDialogViewModel ViewModel
        {
            get { return (ViewModels.TableActivityDialogViewModel)this.DataContext; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="table">The table activity.</param>
        internal TableActivityDialog(TableActivityInfo table)
        {
            // The activity is placed in ObjectContext before InitializeComponent, so anything
            // created while the XAML loads can already read it.
            ObjectContext.Set(table);
            InitializeComponent();

            this.DataContext = new ViewModels.TableActivityDialogViewModel(table);
            this.ViewModel.NewOutputMappingCommandExecuted += this.OnNewOutputMappingCommandExecuted;
            this.ViewModel.EditOutputMappingCommandExecuted += this.OnEditOutputMappingCommandExecuted;
            this.ViewModel.DeleteOutputMappingCommandExecuted += this.OnDeleteOutputMappingCommandExecuted;
            this.ViewModel.MoveUpOutputMappingCommandExecuted += this.OnMoveUpOutputMappingCommandExecuted;
            this.ViewModel.MoveDownOutputMappingCommandExecuted += this.OnMoveDownOutputMappingCommandExecuted;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when the Loaded event is fired.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Sizing and centering wait for Loaded, because the final layout size is known only
            // then.
            this.ResizeAndCenterActivityDialog();
        }

        /// <summary>
        /// Called when the help button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.ExecuteHelp();
        }

        /// <summary>
        /// Called when the field selection button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnFieldSelectionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
                         {
                             // The caller takes the new selection string only on OK; cancel leaves
                             // SelectedFields unchanged.
                             TableFieldSelectionDialog dialog = new TableFieldSelectionDialog(this.ViewModel.Table.Fields, this.ViewModel.Table.SelectedFields) { Owner = this };
                             if (dialog.ShowDialog().GetValueOrDefault())
                             {
                                 this.ViewModel.Table.SelectedFields = dialog.ViewModel.SelectedFields;
                             }
                         });
        }

        /// <summary>
        /// Called when the where clause edit button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnWhereClauseEditButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
                         {
                             // The parameter collection itself is handed to the dialog, so changes
                             // made there can reach the table's collection even when the dialog is
                             // cancelled.
                             TableWhereClauseDialog dialog = new TableWhereClauseDialog(this.ViewModel.Table.WhereClause, this.ViewModel.Table.WhereClauseParameters) { Owner = this };
                             if (dialog.ShowDialog().GetValueOrDefault())
                             {
                                 this.ViewModel.Table.WhereClause = dialog.ViewModel.WhereClause;
                                 // On OK both the clause and its parameters are copied back
                                 // together, so they always match.
                                 this.ViewModel.Table.WhereClauseParameters = dialog.ViewModel.WhereClauseParameters;
                             }
                         });
        }

        /// <summary>
        /// Called when the order clause edit button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnOrderClauseEditButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
                         {
                             // The table's fields are published through ObjectContext so the order
                             // dialog can offer them; its constructor receives only the clause.
                             ObjectContext.Set(this.ViewModel.Table.Fields);
                             TableOrderClauseDialog dialog = new TableOrderClauseDialog(this.ViewModel.Table.OrderClause) { Owner = this };
                             if (dialog.ShowDialog().GetValueOrDefault())
                             {
                                 this.ViewModel.Table.OrderClause = dialog.ViewModel.OrderClause;
                             }
                         });
        }

        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
                         {
                             string message;
                             if (!this.ViewModel.Validate(out message))
                             {
                                 MessageBoxHelper.ShowError(message);
                                 return;
                             }

                             this.DialogResult = true;
                         });
        }

        /// <summary>
        /// Called when the cancel button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Called when the refresh button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnRefreshButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
                         {
                             TableActivityInfo table = null;
                             // Connection, name and description are read on the UI thread before
                             // the progress work starts, so that work does not touch the view
                             // model.
                             SAPConnection connection = App.CurrentSAPConnection;
                             string name = this.ViewModel.Table.Name;
                             string description = this.ViewModel.Table.Description;
                             ProgressDialogResult progressDialogResult = ProgressDialog.Execute(this, "Update activity...", () =>
                                                                                                                            {
                                                                                                                                // A null description is passed as an empty string.
                                                                                                                                table = SAPHelper.CreateTableActivityInfo(connection, name, description ?? string.Empty);
                                                                                                                            }, ProgressDialogSettings.WithLabelOnly);
                             // On failure the error is shown and the current table is kept;
                             // UpdateTable runs only after a successful fetch.
                             if (progressDialogResult.OperationFailed)
                             {
                                 MessageBoxHelper.ShowErrorForProgressDialog(progressDialogResult.Error);
                             }
                             else
                             {
                                 this.ViewModel.UpdateTable(table);
                             }
                         });
        }

        /// <summary>
        /// Called when the NewOutputMapping command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnNewOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             // The table is published before MappingDialog opens so that the
                             // dialog can list its fields as mapping sources.
                             ObjectContext.Set(this.ViewModel.Table);
                             MappingDialog dialog = new MappingDialog(MappingObjectTypes.Table, MappingDirections.Output) { Owner = this };
                             if (dialog.ShowDialog().GetValueOrDefault())
                             {
                                 this.UpdateOutputMapping(dialog.ViewModel.Mapping);
                             }
                             else
                             {
                                 this.OutputMappingsGrid.Focus();
                             }
                         });
        }

        /// <summary>
        /// Called when the EditOutputMapping command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnEditOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             if (this.ViewModel.SelectedOutputMapping != null)
                             {
                                 ObjectContext.Set(this.ViewModel.Table);
                                 MappingDialog dialog = new MappingDialog(MappingObjectTypes.Table, this.ViewModel.SelectedOutputMapping) { Owner = this };
                                 if (dialog.ShowDialog().GetValueOrDefault())
                                 {
                                     this.UpdateOutputMapping(dialog.ViewModel.Mapping, true);
                                 }
                                 else
                                 {
                                     this.OutputMappingsGrid.Focus();
                                 }
                             }
                         });
        }

        /// <summary>
        /// Called when the DeleteOutputMapping command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDeleteOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             if (this.ViewModel.SelectedOutputMapping != null)
                             {
                                 if (!MessageBoxHelper.Confirm("Do you really want to delete the output mapping for '{0}'?".ReplaceWith(this.ViewModel.SelectedOutputMapping.Name)))
                                 {
                                     this.OutputMappingsGrid.Focus();
                                     return;
                                 }

                                 this.ViewModel.Table.Mappings.Remove(this.ViewModel.SelectedOutputMapping);
                                 this.ViewModel.SelectedOutputMapping = null;
                                 this.UpdateOutputMapping();
                             }
                         });
        }

        /// <summary>
        /// Called when the MoveUpOutputMapping command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnMoveUpOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             MappingInfo mapping = this.OutputMappingsGrid.SelectedItem as MappingInfo;
                             if (mapping != null)
                             {
                                 MappingInfoCollection mappings = this.ViewModel.Table.Mappings;
                                 int index = 0;
                                 // Any stops at the first match, so index ends up as the 1-based
                                 // position of the mapping. For example, the third item gives
                                 // index 3.
                                 if (mappings.Any(i =>
                                                  {
                                                      index++;
                                                      return i == mapping;
                                                  }))
                                 {
                                     // Subtracting 2 turns the 1-based position into the 0-based
                                     // slot just above. For example, position 3 becomes 1, and the
                                     // first item gives -1, so it is not moved.
                                     if ((index -= 2) >= 0)
                                     {
                                         // After Remove the later items shift down one place, but
                                         // the target slot lies above the item, so the index stays
                                         // valid.
                                         mappings.Remove(mapping);
                                         mappings.Insert(index, mapping);
                                         this.OutputMappingsGrid.Focus();
                                         this.ViewModel.SelectedOutputMapping = mapping;
                                     }
                                 }
                             }
                         });
        }

        /// <summary>
        /// Called when the MoveDownOutputMapping command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnMoveDownOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             MappingInfo mapping = this.OutputMappingsGrid.SelectedItem as MappingInfo;
                             if (mapping != null)
                             {
                                 MappingInfoCollection mappings = this.ViewModel.Table.Mappings;
                                 int index = 0;
                                 // Here index is the 1-based position, which is also the 0-based
                                 // slot below the item. For example, position 2 of 4 gives index
                                 // 2. The last item fails the check against Count and is not
                                 // moved.
                                 if (mappings.Any(i =>
                                                  {
                                                      index++;
                                                      return i == mapping;
                                                  }) && (index < mappings.Count))
                                 {
                                     mappings.Remove(mapping);
                                     // After Remove the list is one shorter, so inserting at index
                                     // puts the mapping one place lower. For example, the list
                                     // A,B,C,D with B moved gives A,C,B,D.
                                     mappings.Insert(index, mapping);
                                     this.OutputMappingsGrid.Focus();
                                     // The selection is set again because Remove and Insert drop
                                     // the grid's selection of the moved row.
                                     this.ViewModel.SelectedOutputMapping = mapping;
                                 }
                             }
                         });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the output mapping.
        /// </summary>
        /// <param name="mapping">The mapping.</param>
        /// <param name="replace">Indicates whether to replace.</param>
        private void UpdateOutputMapping(MappingInfo mapping, bool replace = false)
        {
            if (replace)
            {
                // Replace uses the current selection as the old item, so it must still be the
                // mapping that was edited.
                this.ViewModel.Table.Mappings.Replace(this.ViewModel.SelectedOutputMapping, mapping);
            }
            else
            {
                this.ViewModel.Table.Mappings.Add(mapping);
            }

            this.ViewModel.SelectedOutputMapping = mapping;
            this.UpdateOutputMapping();
        }

        /// <summary>
        /// Updates the output mapping.
        /// </summary>
        private void UpdateOutputMapping()
        {
            // The grid is refreshed before IndexOf, so the row position reflects the changed
            // collection.
            this.OutputMappingsGrid.Items.Refresh();
            int index = -1;
            if (this.ViewModel.SelectedOutputMapping != null)
            {
                index = this.OutputMappingsGrid.Items.IndexOf(this.ViewModel.SelectedOutputMapping);
            }
            else if (this.OutputMappingsGrid.Items.Count > 0)
            {
                index = 0;
            }

            // -1 clears the selection; an empty collection, or a mapping not found in the grid,
            // leaves nothing selected.
            this.OutputMappingsGrid.SelectedIndex = index;
            this.OutputMappingsGrid.Focus();
        }

        #endregion
    }
}
