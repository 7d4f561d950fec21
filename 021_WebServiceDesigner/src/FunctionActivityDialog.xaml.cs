/*
 * A modal WPF dialog that edits one function activity: its input and output mappings, parameter
 * value expressions and the function definition itself. The constructor stores the function in
 * ObjectContext, builds the view model and subscribes to the view model's command events. Each
 * handler opens a child dialog and writes the result back into ViewModel.Function.Mappings, the
 * one list that both input and output mappings are added to, then reselects and refocuses the
 * matching grid. Leaving a tab moves the edits between the Standard parameter grids and the
 * Advanced mapping list. OK validates and, on the Standard tab, pushes grid edits into the
 * mappings before closing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Controls;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Resources;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    #region FunctionActivityDialog

    /// <summary>
    /// Interaction logic for FunctionActivityDialog.xaml
    /// </summary>
    public partial class FunctionActivityDialog : Window
    {
        #region Properties

        /// <summary>
        /// Casts DataContext on every access, so it is only usable after the constructor assigns
        /// the view model; any other DataContext object makes the cast throw InvalidCastException.
        /// </summary>
        internal FunctionActivityDialogViewModel ViewModel
        {
            get
            {
                return (FunctionActivityDialogViewModel)this.DataContext;
            }
        }

        #endregion

        #region Constructors

        internal FunctionActivityDialog(FunctionActivityInfo function)
        {
            // Set context objects first
            ObjectContext.Set(function);

            // Initialize main window
            this.InitializeComponent();
            // The view model must exist before the subscriptions below, because each of them reads
            // this.ViewModel.
            this.DataContext = new FunctionActivityDialogViewModel(function);

            // Hook up the already created input mappings events
            this.ViewModel.NewInputMappingCommandExecuted += this.OnNewInputMappingCommandExecuted;
            this.ViewModel.EditInputMappingCommandExecuted += this.OnEditInputMappingCommandExecuted;
            this.ViewModel.DeleteInputMappingCommandExecuted += this.OnDeleteInputMappingCommandExecuted;

            // Hook up the already created output mappings events
            this.ViewModel.NewOutputMappingCommandExecuted += this.OnNewOutputMappingCommandExecuted;
            this.ViewModel.EditOutputMappingCommandExecuted += this.OnEditOutputMappingCommandExecuted;
            this.ViewModel.DeleteOutputMappingCommandExecuted += this.OnDeleteOutputMappingCommandExecuted;

            // Hook up input/output mapping move commands
            this.ViewModel.MoveUpInputMappingCommandExecuted += this.OnMoveUpInputMappingCommandExecuted;
            this.ViewModel.MoveDownInputMappingCommandExecuted += this.OnMoveDownInputMappingCommandExecuted;
            this.ViewModel.MoveUpOutputMappingCommandExecuted += this.OnMoveUpOutputMappingCommandExecuted;
            this.ViewModel.MoveDownOutputMappingCommandExecuted += this.OnMoveDownOutputMappingCommandExecuted;

            // Leaving a tab hands the mappings over between the standard and the advanced view
            this.ActionViewTabControl.Items.CurrentChanging += this.OnActionViewTabControlCurrentChanging;

            // Focus the input mappings grid
            this.InputMappingsGrid.Focus();
        }

        #endregion

        #region Event Handlers

        #region Window

        /// <summary>
        /// Window.Loaded event
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs after the window is laid out; UpdateExpanders reads the parameter counts of the
            // function currently held by the view model.
            this.ResizeAndCenterActivityDialog();

            UpdateExpanders();
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Help Button.Click event
        /// </summary>
        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.ExecuteHelp();
        }

        /// <summary>
        /// Ok Button.Click event
        /// </summary>
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                string error;

                // A failed validation returns before DialogResult is set, so the dialog stays open
                // with the user's edits intact.
                if (!this.ViewModel.Validate(out error))
                {
                    MessageBoxHelper.ShowError(error);

                    return;
                }
                else
                {
                    // Only the Standard tab needs this push. Leaving Standard already calls
                    // UpdateInputOutputMappings, so on the Advanced tab the mapping list is
                    // already current.
                    if (this.ActionViewTabControl.SelectedItem == this.StandardTabItem)
                        this.ViewModel.UpdateInputOutputMappings();
                }

                // Setting DialogResult on a window shown with ShowDialog closes it and hands true
                // back to the caller.
                this.DialogResult = true;
            });
        }

        /// <summary>
        /// Cancel Button.Click event
        /// </summary>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes the dialog and reports false to the ShowDialog caller.
            this.DialogResult = false;
        }

        /// <summary>
        /// Update Button.Click event
        /// </summary>
        private void OnUpdateButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // Declared outside the worker lambda so the value assigned inside it can be read
                // once ProgressDialog.Execute returns.
                FunctionActivityInfo function = null;
                SAPConnection connection = App.CurrentSAPConnection;
                string name = this.ViewModel.Function.Name;
                // The connection, name and description are read here, before the progress dialog
                // runs. A null description is passed on as an empty string, so null and "" produce
                // the same call.
                string description = this.ViewModel.Function.Description ?? string.Empty;

                ProgressDialogResult result = ProgressDialog.Execute(
                    this,
                    "Update activity...",
                    () =>
                    {
                        function = SAPHelper.CreateFunctionActivityInfo(connection, name, description);
                    },
                    ProgressDialogSettings.WithLabelOnly
                );

                // On failure the method returns before UpdateFunction, so the view model keeps the
                // definition it had before.
                if (result.OperationFailed)
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);

                    return;
                }

                this.ViewModel.UpdateFunction(function);

                // The refreshed definition can have a different number of exports, imports,
                // changings or tables, so the expanders are recomputed.
                this.UpdateExpanders();
            });
        }

        /// <summary>
        /// "Mapping Expression" Button.Click event
        /// </summary>
        private void OnMappingExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // The "..." button sits inside a row, so its data context is the binding of the
                // clicked row, whichever row of its grid is currently selected.
                MappingBindingInfo mappingItem = (sender as Button).DataContext as MappingBindingInfo;

                // A row whose data context is not a MappingBindingInfo leaves the click with no
                // effect.
                if (mappingItem == null)
                    return;

                // Three cases, checked in this order. Base data types, and output rows without a
                // source, get an expression editor. Input rows without a source get a structure or
                // table value editor. Any remaining row with a selected source gets the structure
                // mapping editor. A base-type row with a source therefore still takes the first
                // branch.
                if (DataTypeHelper.IsBaseDataType(mappingItem.DataType) ||
                    (mappingItem.Direction == MappingDirections.Output && mappingItem.SelectedSource == null))
                {
                    // The function's parameters are gathered here and offered to the expression
                    // editor through its functionParameters argument.
                    MappingItemCollection mappingItems = MappingItemHelper.GetItemCollectionForFunction(this.ViewModel.Function);

                    // Prepare mapping
                    MappingInfo mapping = mappingItem.Mapping ?? new MappingInfo(mappingItem.Direction)
                    {
                        Name = mappingItem.Name,
                        DataType = mappingItem.DataType,
                        Value = mappingItem.Value
                    };

                    // An existing mapping is reused as it is. A new one stays detached from the
                    // row until a non-blank expression is confirmed.
                    MappingExpressionDialog dialog = new MappingExpressionDialog(mapping.Name, mapping.DataType, mapping.Value, functionParameters: mappingItems)
                    {
                        Owner = this
                    };

                    // GetValueOrDefault turns a null result into false, so closing the dialog any
                    // way other than OK changes nothing.
                    if (dialog.ShowDialog().GetValueOrDefault())
                    {
                        string expression = dialog.ViewModel.Expression;

                        // An empty or whitespace-only expression clears the row's value and
                        // detaches its mapping, so the parameter ends up unmapped.
                        if (expression.IsNullOrWhiteSpace())
                        {
                            mappingItem.Value = null;
                            if (mappingItem.Mapping != null)
                                mappingItem.Mapping = null;
                        }
                        else
                        {
                            // The chained assignment writes the expression to both the row and the
                            // mapping. For an existing mapping this edits that object in place.
                            mappingItem.Value = mapping.Value = expression;
                            if (mappingItem.Mapping == null)
                                mappingItem.Mapping = mapping;
                        }
                    }
                }
                else if (mappingItem.Direction == MappingDirections.Input && mappingItem.SelectedSource == null)
                {
                    // BaseItem is the row's own parameter. Its fields define the columns or
                    // members the value editors show.
                    MappingItem baseItem = mappingItem.BaseItem;
                    FieldInfoCollection fields = MappingItemHelper.GetFieldsForFunction(baseItem, this.ViewModel.Function);

                    // Prepare mapping
                    MappingInfo mapping = mappingItem.Mapping ?? new MappingInfo(mappingItem.Direction)
                    {
                        Name = baseItem.Name,
                        DataType = baseItem.DataType,
                        Value = null
                    };

                    // Only the exact data type string "Structure" opens the single-row structure
                    // editor. Every other data type opens the table editor, which edits a list of
                    // rows.
                    if (baseItem.DataType == "Structure")
                    {
                        // The editor receives the result of Clone() rather than mapping.Setters
                        // itself. The mapping's setters are only replaced when the user confirms
                        // with OK.
                        MappingFixValueStructureDialog dialog = new MappingFixValueStructureDialog(fields, new MappingFixValueStructure(fields, mapping.Setters.Clone() as MappingSetterInfoCollection))
                        {
                            Owner = this
                        };

                        if (dialog.ShowDialog().GetValueOrDefault())
                        {
                            // Takes the setters from the editor's single row as the mapping's new
                            // setter list.
                            mapping.Setters = dialog.ViewModel.FixValueStructure.Row.Setters;

                            // A confirmed structure with no setters counts as no value: the row is
                            // cleared and the mapping detached.
                            if (mapping.Setters.Count == 0)
                            {
                                mappingItem.Value = null;
                                if (mappingItem.Mapping != null)
                                    mappingItem.Mapping = null;
                            }
                            else
                            {
                                // The row shows the placeholder StringTable.FixValueText rather
                                // than the values themselves, which live in mapping.Setters.
                                mappingItem.Value = StringTable.FixValueText;
                                if (mappingItem.Mapping == null)
                                    mappingItem.Mapping = mapping;
                            }
                        }
                    }
                    else
                    {
                        // The table editor receives the parameter's fields and the mapping's
                        // current Rows. The rows it produces are read from its view model on OK.
                        MappingFixValueTableDialog dialog = new MappingFixValueTableDialog(fields, mapping.Rows);

                        if (dialog.ShowDialog().GetValueOrDefault())
                        {
                            mapping.Rows = dialog.ViewModel.Rows;

                            // Zero rows after OK clears the row and detaches the mapping, the same
                            // rule the structure branch applies to setters.
                            if (mapping.Rows.Count == 0)
                            {
                                mappingItem.Value = null;
                                if (mappingItem.Mapping != null)
                                    mappingItem.Mapping = null;
                            }
                            else
                            {
                                mappingItem.Value = StringTable.FixValueText;
                                if (mappingItem.Mapping == null)
                                    mappingItem.Mapping = mapping;
                            }
                        }
                    }
                }
                else if (mappingItem.SelectedSource != null)
                {
                    // Direction decides which side is the target. For an Input row, actualItem is
                    // the row's parameter and mappedItem is the chosen source. For an Output row
                    // the two are swapped, so the source becomes the target and the parameter
                    // supplies the value.
                    MappingItem actualItem = mappingItem.Direction == MappingDirections.Input ? mappingItem.BaseItem : mappingItem.SelectedSource;
                    MappingItem mappedItem = mappingItem.Direction == MappingDirections.Input ? mappingItem.SelectedSource : mappingItem.BaseItem;

                    // Prepare mapping
                    MappingInfo mapping = mappingItem.Mapping ?? new MappingInfo(mappingItem.Direction)
                    {
                        Name = actualItem.Name,
                        DataType = actualItem.DataType,
                        Value = mappedItem.Value
                    };

                    // The dialog gets both items and the existing or newly prepared mapping, and
                    // returns the mapping to keep through its view model.
                    MappingStructureDialog dialog = new MappingStructureDialog(actualItem, mappedItem, mapping)
                    {
                        Owner = this
                    };

                    if (dialog.ShowDialog().GetValueOrDefault())
                    {
                        // The dialog's mapping object replaces the local one, so whatever object
                        // the dialog returns is what gets attached.
                        mapping = dialog.ViewModel.Mapping;

                        // An empty setter list clears and detaches. Otherwise the mapping is
                        // attached unconditionally, and the row's Value is left unchanged.
                        if (mapping.Setters.Count == 0)
                        {
                            mappingItem.Value = null;
                            if (mappingItem.Mapping != null)
                                mappingItem.Mapping = null;
                        }
                        else
                            mappingItem.Mapping = mapping;
                    }
                }
            });
        }

        #endregion

        #region TabControls

        /// <summary>
        /// ActionView TabControl.CurrentChanging event
        /// </summary>
        private void OnActionViewTabControlCurrentChanging(object sender, System.ComponentModel.CurrentChangingEventArgs e)
        {
            this.Execute(() =>
            {
                // During CurrentChanging the collection view's CurrentItem is still the tab being
                // left. Cancelling the change and reselecting that item keeps the user on the old
                // tab.
                Action setOldIndex = () =>
                {
                    object selectedItem = ((System.ComponentModel.ICollectionView)sender).CurrentItem;

                    e.Cancel = true;
                    this.ActionViewTabControl.SelectedItem = selectedItem;
                };

                // SelectedIndex already names the tab being entered. Entering Standard (index 0)
                // rebuilds the parameter grids from the mappings. Entering Advanced (index 1) must
                // validate the grid edits first, then push them into the mapping list.
                if (this.ActionViewTabControl.SelectedIndex == 0)
                    this.ViewModel.UpdateParameterMappings();
                else if (this.ActionViewTabControl.SelectedIndex == 1)
                {
                    string error;

                    // Grid edits are only pushed into the mapping list once they validate.
                    // Entering Standard (index 0) runs no validation.
                    if (this.ViewModel.ValidateParameterMappings(out error))
                        this.ViewModel.UpdateInputOutputMappings();
                    else
                    {
                        MessageBoxHelper.ShowError(error);

                        // Invalid grid edits keep the user on the Standard tab, where the error
                        // can be corrected.
                        setOldIndex();
                    }
                }
            });
        }

        #endregion

        #region Mapping ComboBoxes

        /// <summary>
        /// Mapping ComboBox.SelectionChanged event
        /// </summary>
        private void OnMappingComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when a combo goes from no selection to a value. In that case
            // an existing mapping is kept, and only a change away from a previous choice drops it.
            if (e.RemovedItems.Count > 0)
            {
                // Finds the DataGrid that contains the combo. The row acted on is that grid's
                // SelectedItem, not the combo's own data context.
                DataGrid dataGrid = (sender as System.Windows.DependencyObject).GetParent<DataGrid>();
                if (dataGrid != null && dataGrid.SelectedItem != null)
                {
                    MappingBindingInfo mapping = dataGrid.SelectedItem as MappingBindingInfo;
                    // Drops the mapping that was built against the previously chosen source, so
                    // the row no longer carries it.
                    if (mapping.Mapping != null)
                        mapping.Mapping = null;
                }
            }
        }
      
        #endregion

        #region Input mappings

        /// <summary>
        /// FunctionActivityDialogViewModel.NewMapping event
        /// </summary>
        private void OnNewInputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Sets the context again from the view model's current function before the mapping
                // dialog is built.
                ObjectContext.Set(this.ViewModel.Function);

                MappingDialog dialog = new MappingDialog(MappingObjectTypes.Function, MappingDirections.Input)
                {
                    Owner = this
                };

                // OK adds the returned mapping and selects it. Cancel only returns focus to the
                // input grid.
                if (dialog.ShowDialog().GetValueOrDefault())
                    this.UpdateInputMapping(dialog.ViewModel.Mapping);
                else
                    this.InputMappingsGrid.Focus();
            });
        }

        /// <summary>
        /// FunctionActivityDialogViewModel.EditMapping event
        /// </summary>
        private void OnEditInputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Runs only when an input mapping is selected.
                if (this.ViewModel.SelectedInputMapping != null)
                {
                    ObjectContext.Set(this.ViewModel.Function);

                    MappingDialog dialog = new MappingDialog(MappingObjectTypes.Function, this.ViewModel.SelectedInputMapping)
                    {
                        Owner = this
                    };

                    // replace: true swaps the selected mapping in the list for the edited one,
                    // instead of appending a copy.
                    if (dialog.ShowDialog().GetValueOrDefault())
                        this.UpdateInputMapping(dialog.ViewModel.Mapping, true);
                    else
                        this.InputMappingsGrid.Focus();
                }
            });
        }

        /// <summary>
        /// FunctionActivityDialogViewModel.DeleteMapping event
        /// </summary>
        private void OnDeleteInputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedInputMapping != null)
                {
                    // Asks for confirmation, naming the selected mapping. Declining only refocuses
                    // the grid.
                    bool result = MessageBoxHelper.Confirm("Do you really want to delete the input mapping for '{0}'?".ReplaceWith(this.ViewModel.SelectedInputMapping.Name));

                    if (!result)
                        this.InputMappingsGrid.Focus();
                    else
                    {
                        // Removes the mapping from Function.Mappings. Clearing the selection
                        // afterwards makes UpdateInputMapping select the first remaining row, or
                        // none if the grid is empty.
                        this.ViewModel.Function.Mappings.Remove(this.ViewModel.SelectedInputMapping);
                        this.ViewModel.SelectedInputMapping = null;

                        this.UpdateInputMapping();
                    }
                }
            });
        }

        #endregion

        #region Output mappings

        /// <summary>
        /// FunctionActivityDialogViewModel.NewMapping event
        /// </summary>
        private void OnNewOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Same context step as for input mappings, done before MappingDialog is
                // constructed.
                ObjectContext.Set(this.ViewModel.Function);

                MappingDialog dialog = new MappingDialog(MappingObjectTypes.Function, MappingDirections.Output)
                {
                    Owner = this
                };

                // OK appends the new output mapping and selects it. Cancel refocuses the output
                // grid.
                if (dialog.ShowDialog().GetValueOrDefault())
                    this.UpdateOutputMapping(dialog.ViewModel.Mapping);
                else
                    this.OutputMappingsGrid.Focus();
            });
        }

        /// <summary>
        /// FunctionActivityDialogViewModel.EditMapping event
        /// </summary>
        private void OnEditOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedOutputMapping != null)
                {
                    ObjectContext.Set(this.ViewModel.Function);

                    MappingDialog dialog = new MappingDialog(MappingObjectTypes.Function, this.ViewModel.SelectedOutputMapping)
                    {
                        Owner = this
                    };

                    // Replaces the selected output mapping with the edited result.
                    if (dialog.ShowDialog().GetValueOrDefault())
                        this.UpdateOutputMapping(dialog.ViewModel.Mapping, true);
                    else
                        this.OutputMappingsGrid.Focus();
                }
            });
        }

        /// <summary>
        /// FunctionActivityDialogViewModel.DeleteMapping event
        /// </summary>
        private void OnDeleteOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedOutputMapping != null)
                {
                    bool result = MessageBoxHelper.Confirm("Do you really want to delete the output mapping for '{0}'?".ReplaceWith(this.ViewModel.SelectedOutputMapping.Name));

                    if (!result)
                        this.OutputMappingsGrid.Focus();
                    else
                    {
                        // Output mappings are removed from the same Function.Mappings list as
                        // input mappings. The selection is then reset so the first remaining row
                        // is chosen.
                        this.ViewModel.Function.Mappings.Remove(this.ViewModel.SelectedOutputMapping);
                        this.ViewModel.SelectedOutputMapping = null;

                        this.UpdateOutputMapping();
                    }
                }
            });
        }

        #endregion

        #region Mapping move commands

        /// <summary>
        /// FunctionActivityDialogViewModel.MoveUpInputMapping event
        /// </summary>
        private void OnMoveUpInputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Rows that are not MappingInfo, or an empty selection, leave the list unchanged.
                MappingInfo mapping = this.InputMappingsGrid.SelectedItem as MappingInfo;
                if (mapping != null)
                {
                    int i = 0;
                    MappingInfoCollection mappings = this.ViewModel.Function.Mappings;

                    // Any stops at the first match, so i ends as the 1-based position of the
                    // mapping. Positions count over all of Function.Mappings, which also holds
                    // output mappings.
                    if (mappings.Any((m) => { i++; return m == mapping; }))
                    {
                        // i - 2 is the index one place earlier. A mapping at index 2 gives i = 3,
                        // and 3 - 2 = 1. The first item gives 1 - 2 = -1, so it is not moved.
                        i -= 2;

                        if (i >= 0)
                        {
                            // Removing first shifts later items down. Inserting at i then puts the
                            // mapping just before its former predecessor.
                            mappings.Remove(mapping);
                            mappings.Insert(i, mapping);

                            // Focus and selection are restored so the moved row stays selected and
                            // repeated moves continue from it.
                            this.InputMappingsGrid.Focus();
                            this.ViewModel.SelectedInputMapping = mapping;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// FunctionActivityDialogViewModel.MoveDownInputMapping event
        /// </summary>
        private void OnMoveDownInputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                MappingInfo mapping = this.InputMappingsGrid.SelectedItem as MappingInfo;
                if (mapping != null)
                {
                    int i = 0;
                    MappingInfoCollection mappings = this.ViewModel.Function.Mappings;

                    // Here i is the old index + 1. i < Count rules out the last item. With no
                    // match, Any returns false and nothing moves. Example: Count 4 and index 1
                    // give i = 2; after Remove the mapping is inserted at 2, one place later.
                    // Index 3 gives i = 4, which is not less than 4.
                    if (mappings.Any((m) => { i++; return m == mapping; }) && i < mappings.Count)
                    {
                        mappings.Remove(mapping);
                        mappings.Insert(i, mapping);

                        this.InputMappingsGrid.Focus();
                        this.ViewModel.SelectedInputMapping = mapping;
                    }
                }
            });
        }
        /// <summary>
        /// FunctionActivityDialogViewModel.MoveUpOutputMapping event
        /// </summary>
        private void OnMoveUpOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Same 1-based counting as the input move-up, applied to the output grid's
                // selection.
                MappingInfo mapping = this.OutputMappingsGrid.SelectedItem as MappingInfo;
                if (mapping != null)
                {
                    int i = 0;
                    MappingInfoCollection mappings = this.ViewModel.Function.Mappings;

                    if (mappings.Any((m) => { i++; return m == mapping; }))
                    {
                        // Index 0 yields -1 and is left in place. Index 3 yields 4 - 2 = 2.
                        i -= 2;

                        if (i >= 0)
                        {
                            mappings.Remove(mapping);
                            mappings.Insert(i, mapping);

                            this.OutputMappingsGrid.Focus();
                            this.ViewModel.SelectedOutputMapping = mapping;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// FunctionActivityDialogViewModel.MoveDownOutputMapping event
        /// </summary>
        private void OnMoveDownOutputMappingCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Mirrors the input move-down. Positions are counted over the shared
                // Function.Mappings list.
                MappingInfo mapping = this.OutputMappingsGrid.SelectedItem as MappingInfo;
                if (mapping != null)
                {
                    int i = 0;
                    MappingInfoCollection mappings = this.ViewModel.Function.Mappings;

                    // The mapping moves only if it is found and is not already last in the shared
                    // list.
                    if (mappings.Any((m) => { i++; return m == mapping; }) && i < mappings.Count)
                    {
                        mappings.Remove(mapping);
                        mappings.Insert(i, mapping);

                        this.OutputMappingsGrid.Focus();
                        this.ViewModel.SelectedOutputMapping = mapping;
                    }
                }
            });
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Handles each of the four parameter groups the same way. A non-empty group is expanded
        /// with its form shown. An empty group is collapsed with its info text shown instead.
        /// Visibility.Hidden still reserves layout space, so the two panels swap without shifting
        /// the layout.
        /// </summary>
        private void UpdateExpanders()
        {
            if (this.ViewModel.Function.Exports.Count > 0)
            {
                this.ExportsExpander.IsExpanded = true;
                this.ExportsInfo.Visibility = Visibility.Hidden;
                this.ExportsForm.Visibility = Visibility.Visible;
            }
            else
            {
                this.ExportsExpander.IsExpanded = false;
                this.ExportsInfo.Visibility = Visibility.Visible;
                this.ExportsForm.Visibility = Visibility.Hidden;
            }

            if (this.ViewModel.Function.Imports.Count > 0)
            {
                this.ImportsExpander.IsExpanded = true;
                this.ImportsInfo.Visibility = Visibility.Hidden;
                this.ImportsForm.Visibility = Visibility.Visible;
            }
            else
            {
                this.ImportsExpander.IsExpanded = false;
                this.ImportsInfo.Visibility = Visibility.Visible;
                this.ImportsForm.Visibility = Visibility.Hidden;
            }

            if (this.ViewModel.Function.Changings.Count > 0)
            {
                this.ChangingsExpander.IsExpanded = true;
                this.ChangingsInfo.Visibility = Visibility.Hidden;
                this.ChangingsForm.Visibility = Visibility.Visible;
            }
            else
            {
                this.ChangingsExpander.IsExpanded = false;
                this.ChangingsInfo.Visibility = Visibility.Visible;
                this.ChangingsForm.Visibility = Visibility.Hidden;
            }

            if (this.ViewModel.Function.Tables.Count > 0)
            {
                this.TablesExpander.IsExpanded = true;
                this.TablesInfo.Visibility = Visibility.Hidden;
                this.TablesForm.Visibility = Visibility.Visible;
            }
            else
            {
                this.TablesExpander.IsExpanded = false;
                this.TablesInfo.Visibility = Visibility.Visible;
                this.TablesForm.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Update input mapping after adding/changing
        /// </summary>
        private void UpdateInputMapping(MappingInfo mapping, bool replace = false)
        {
            // Editing swaps the selected mapping for the returned one. Adding appends to the end
            // of the shared list.
            if (replace)
                this.ViewModel.Function.Mappings.Replace(this.ViewModel.SelectedInputMapping, mapping);
            else
                this.ViewModel.Function.Mappings.Add(mapping);
            
            // The selection is set before the refresh so the overload below can find its index in
            // the grid.
            this.ViewModel.SelectedInputMapping = mapping;

            this.UpdateInputMapping();
        }

        /// <summary>
        /// Update input mapping
        /// </summary>
        private void UpdateInputMapping()
        {
            // The grid's view is refreshed first, so IndexOf and Count reflect the changed list.
            this.InputMappingsGrid.Items.Refresh();

            int index = -1;

            // Index choice: the selected mapping's position (-1 if the grid does not contain it),
            // otherwise row 0 when any rows exist, otherwise -1, which clears the selection.
            if (this.ViewModel.SelectedInputMapping != null)
                index = this.InputMappingsGrid.Items.IndexOf(this.ViewModel.SelectedInputMapping);
            else if (this.InputMappingsGrid.Items.Count > 0)
                index = 0;

            this.InputMappingsGrid.SelectedIndex = index;

            this.InputMappingsGrid.Focus();
        }

        /// <summary>
        /// Update output mapping after adding/changing
        /// </summary>
        private void UpdateOutputMapping(MappingInfo mapping, bool replace = false)
        {
            // Same add-or-replace rule as for input mappings, against SelectedOutputMapping.
            if (replace)
                this.ViewModel.Function.Mappings.Replace(this.ViewModel.SelectedOutputMapping, mapping);
            else
                this.ViewModel.Function.Mappings.Add(mapping);
            
            this.ViewModel.SelectedOutputMapping = mapping;

            this.UpdateOutputMapping();
        }

        /// <summary>
        /// Update output mapping
        /// </summary>
        private void UpdateOutputMapping()
        {
            // Refreshes the output grid's view before its index is looked up.
            this.OutputMappingsGrid.Items.Refresh();

            int index = -1;

            // Same index rule as the input grid: the selected item, otherwise the first row,
            // otherwise no selection.
            if (this.ViewModel.SelectedOutputMapping != null)
                index = this.OutputMappingsGrid.Items.IndexOf(this.ViewModel.SelectedOutputMapping);
            else if (this.OutputMappingsGrid.Items.Count > 0)
                index = 0;

            this.OutputMappingsGrid.SelectedIndex = index;

            this.OutputMappingsGrid.Focus();
        }

        #endregion
    }

    #endregion
}
