/*
 * Shows a table activity that has no branches, with its box text taken from the model. CreateModel
 * builds that model from a search dialog followed by a progress-dialog run. Adding the activity or
 * double-clicking its box opens an edit dialog that can replace the model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Activities {
    internal class TableActivity : Activity<TableActivityInfo> {
        #region Constructors
        
        public TableActivity(TableActivityInfo model)
            : base(model) {
            ActivityBox.Icon = Properties.Resources.Table.ToBitmapSource();
            UpdateVisuals();
        }
        
        #endregion

        #region Methods
        
        protected override void OnAdded() {
            this.Execute(() => {
                ShowDialog(true);
            });
        }
        protected override void OnActivityBoxDoubleClicked(Object sender, RoutedEventArgs e) {
            this.Execute(() => {
                ShowDialog(false);
            });
        }
        protected virtual void ShowDialog(Boolean added) {
            ObjectContext.Set(Model);
            TableActivityDialog dlg = new TableActivityDialog(Model) { Owner = DesignerDialog };
            // When the dialog is accepted, the container swaps in the dialog's table model.
            // Cancelling the dialog raised right after adding deletes the activity.
            if (dlg.ShowDialog().GetValueOrDefault()) {
                Model = (TableActivityInfo)ContainingContainer.ReplaceActivityModel(Model, dlg.ViewModel.Table);
                UpdateVisuals();
            }
            else if (added) {
                Delete(false);
            }
        }
        protected virtual void UpdateVisuals() {
            ActivityBox.Title = Model.Title;
            ActivityBox.Subtext = Model.Subtext;
        }

        /// <summary>
        /// Returns null when the search is cancelled or yields no result; otherwise it returns
        /// whatever the delegate passed to ProgressDialog.Execute assigned to result.
        /// </summary>
        public static ActivityInfo CreateModel(Window owner) {
            ActivityInfo result = null;
            owner.Execute(() => {
                SearchDialog dlg = new SearchDialog(SearchTypes.Table) { Owner = owner };
                if (dlg.ShowDialog().GetValueOrDefault() && dlg.SearchResult != null) {
                    // The connection, name and description are read into locals before the
                    // progress run, and a null description is passed on as an empty string.
                    SAPConnection connection = App.CurrentSAPConnection;
                    String tableName = dlg.SearchResult.Name;
                    String description = dlg.SearchResult.Description;
                    ProgressDialogResult pdr = ProgressDialog.Execute(
                        owner,
                        "Creating activity...",
                        () => result = SAPHelper.CreateTableActivityInfo(connection, tableName, description ?? String.Empty),
                        ProgressDialogSettings.WithLabelOnly
                    );
                    // A failure is shown in a message box rather than thrown, and result is
                    // returned as the delegate left it.
                    if (pdr.OperationFailed) {
                        MessageBoxHelper.ShowErrorForProgressDialog(pdr.Error);
                    }
                }
            });
            return result;
        }
        
        #endregion
    }
}
