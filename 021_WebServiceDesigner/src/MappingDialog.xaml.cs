/*
 * Lets the user add or edit one mapping between a target and a source, working through the view
 * model held in DataContext. The two internal constructors differ only in whether a fresh
 * MappingInfo is built from a direction (add mode) or an existing one is edited, and both funnel
 * into the private constructor. The mapping-options button picks one of four follow-up dialogs
 * from the selected target, the selected source and the direction. Each of those results is
 * written into the mapping only when its dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    /// <summary>
    /// Interaction logic for MappingDialog.xaml
    /// </summary>
    public partial class MappingDialog
    {
        internal MappingDialogViewModel ViewModel
        {
            get
            {
                return (MappingDialogViewModel)DataContext;
            }
        }
        /// <summary>
        /// Add mode starts from an empty MappingInfo that carries only the chosen direction.
        /// </summary>
        internal MappingDialog(MappingObjectTypes objectType, MappingDirections direction) : this(true, objectType, new MappingInfo(direction))
        {
        }
        internal MappingDialog(MappingObjectTypes objectType, MappingInfo mapping) : this(false, objectType, mapping)
        {
        }
        /// <summary>
        /// The add flag goes straight to the view model, and the title is filled in with the
        /// direction name.
        /// </summary>
        private MappingDialog(bool add, MappingObjectTypes objectType, MappingInfo mapping)
        {
            InitializeComponent();

            Title = "Mapping {0} Dialog".ReplaceWith(mapping.Direction.ToString());

            DataContext = new MappingDialogViewModel(add, objectType, mapping);

            TargetsGrid.Focus();

            // Scrolling waits for Loaded because the grids have no layout before then. It brings
            // any preselected target and source rows into view and skips a grid that has no
            // selection.
            this.Loaded += (s, e) =>
            {
                if (TargetsGrid.SelectedItem != null)
                {
                    TargetsGrid.ScrollIntoView(TargetsGrid.SelectedItem);
                }
                if (SourcesGrid.SelectedItem != null)
                {
                    SourcesGrid.ScrollIntoView(SourcesGrid.SelectedItem);
                }
            };
        }

        private void OnMappingExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.SelectedTarget == null)
                {
                    MessageBoxHelper.Show("Please first select the target for further mapping options.");
                }
                else if (DataTypeHelper.IsBaseDataType(ViewModel.SelectedTarget.DataType) || ViewModel.Mapping.Direction == MappingDirections.Output && ViewModel.SelectedSource == null)
                {
                    // Reached when the target is a base data type, or for an Output mapping that
                    // has no source. Because && binds tighter than ||, the direction check only
                    // qualifies the no-source case. Only one parameter collection is filled,
                    // depending on the object type, and the other stays null.
                    MappingItemCollection functionParameters = null;
                    MappingItemCollection tableParameters = null;

                    if (ViewModel.ObjectType == MappingObjectTypes.Function)
                    {
                        functionParameters = MappingItemHelper.GetItemCollectionForFunction(ObjectContext.Get<FunctionActivityInfo>());
                    }
                    else
                    {
                        tableParameters = MappingItemHelper.GetItemCollectionForTable(ObjectContext.Get<TableActivityInfo>());
                    }

                    var dialog = new MappingExpressionDialog(ViewModel.SelectedTarget.Name, ViewModel.SelectedTarget.DataType, ViewModel.Mapping.Value, null, null, functionParameters, tableParameters, null) { Owner = this };
                    // The expression replaces the mapping value only on confirmation, so
                    // cancelling leaves the value untouched.
                    if (dialog.ShowDialog() == true)
                    {
                        ViewModel.Mapping.Value = dialog.ViewModel.Expression;
                    }
                }
                else if (ViewModel.Mapping.Direction == MappingDirections.Input && ViewModel.SelectedSource == null)
                {
                    // An Input mapping with no source and a non-base target is a fixed value,
                    // described by the target's fields from the current function activity.
                    FieldInfoCollection fields = MappingItemHelper.GetFieldsForFunction(ViewModel.SelectedTarget, ObjectContext.Get<FunctionActivityInfo>());

                    if (ViewModel.SelectedTarget.DataType == "Structure")
                    {
                        // A Structure target edits one row of setters. The dialog receives a
                        // clone, and the mapping's setters are swapped only on OK.
                        var dialog = new MappingFixValueStructureDialog(fields, new MappingFixValueStructure(fields, ViewModel.Mapping.Setters.Clone() as MappingSetterInfoCollection)) { Owner = this };
                        if (dialog.ShowDialog() == true)
                        {
                            ViewModel.Mapping.Setters = dialog.ViewModel.FixValueStructure.Row.Setters;
                        }
                    }
                    else
                    {
                        var dialog = new MappingFixValueTableDialog(fields, ViewModel.Mapping.Rows) { Owner = this };
                        if (dialog.ShowDialog() == true)
                        {
                            ViewModel.Mapping.Rows = dialog.ViewModel.Rows;
                        }
                    }
                }
                else
                {
                    // A source is selected and the target is not a base type, so the
                    // member-by-member structure dialog takes over. ReplaceMapping swaps in the
                    // mapping that dialog returns.
                    var dialog = new MappingStructureDialog(ViewModel.SelectedTarget, ViewModel.SelectedSource, ViewModel.Mapping) { Owner = this };
                    if (dialog.ShowDialog() == true)
                    {
                        ViewModel.ReplaceMapping(dialog.ViewModel.Mapping);
                    }
                }
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                string error;
                // On failure the error is shown and the dialog stays open for correction.
                if (!ViewModel.Validate(out error))
                {
                    MessageBoxHelper.ShowError(error);
                    return;
                }

                // The edits must be applied before DialogResult is set, because setting it closes
                // the modal window.
                ViewModel.UpdateMapping();

                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
