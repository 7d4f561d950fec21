/*
 * Runs a wizard that lets the user pick an SAP table or function, either by searching or from
 * recently used objects, and builds an EntityInfo for it. The view model is the DataContext, and
 * its search and clear command events are routed to handlers here because they need the grids and
 * the search box. SAP calls run through ProgressDialog.Execute, and their errors are shown in
 * message boxes. For a function, the function page reads its parameters and the user must pick one
 * before Finish; for a table, Finish is enabled as soon as an object is selected. Throughout, a
 * ResultGrid selection takes precedence over a RecentUsedObjectsGrid selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BCSConnector.Controls;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.Resources;
using BCSConnector.ViewModels;

namespace BCSConnector
{
    public partial class NewEntityDialog
    {
        public NewEntityDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before the view
        /// model is attached and its events are hooked.
        /// </summary>
        internal NewEntityDialog(SAPConnection sapConnection) : this()
        {
            this.DataContext = new NewEntityDialogViewModel(sapConnection);
            this.ViewModel.SearchCommandExecuted += new EventHandler(this.OnSearchCommandExecuted);
            this.ViewModel.ClearCommandExecuted += new EventHandler(this.OnClearCommandExecuted);
        }

        /// <summary>
        /// Casts DataContext on each read, so it only yields a view model after the SAPConnection
        /// constructor has run; with the parameterless constructor alone it is null.
        /// </summary>
        internal NewEntityDialogViewModel ViewModel
        {
            get
            {
                return (NewEntityDialogViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Runs on every page load: the intro page needs nothing, the search page offers recent
        /// names for autocompletion, and the function page reads the chosen function's parameters
        /// from SAP.
        /// </summary>
        private void OnWizardPageLoaded(object sender, RoutedEventArgs e)
        {
            WizardPage page = this.NewEntityWizard.CurrentPage;
            if (page.Name == IntroWizardPage.Name)
            {
                return;
            }

            if (page.Name == SearchWizardPage.Name)
            {
                // Select is deferred, so the names are taken from RecentUsedObjects whenever the
                // text box enumerates its source.
                this.SearchTextBox.ItemsSource = ViewModel.RecentUsedObjects.Select(o => o.Name);
                this.SearchTextBox.Focus();
                return;
            }

            if (page.Name == FunctionWizardPage.Name)
            {
                // With nothing selected there is no function whose parameters could be read, so
                // Finish stays disabled.
                if (this.ResultGrid.SelectedItem == null && this.RecentUsedObjectsGrid.SelectedItem == null)
                {
                    page.CanFinish = false;
                    return;
                }

                // Cleared first so that a failed read does not leave the previous function's
                // parameters on screen.
                this.FunctionParametersGrid.ItemsSource = null;
                string functionName = null;
                var parameters = new List<FunctionParameter>();
                var sapConnection = ViewModel.SAPConnection;
                // Search rows are DataRowViews from the DataTable bound in
                // OnSearchCommandExecuted, and the name is read from their "Name" column.
                if (this.ResultGrid.SelectedItem != null)
                {
                    var dataRow = this.ResultGrid.SelectedItem as System.Data.DataRowView;
                    functionName = dataRow["Name"].ToString();
                }
                else
                {
                    var recentUsedObject = this.RecentUsedObjectsGrid.SelectedItem as RecentUsedObject;
                    functionName = recentUsedObject.Name;
                }

                ViewModel.FunctionName = functionName;
                // The lambda replaces the captured list; if the read fails, parameters is still
                // the empty list created above.
                var result = ProgressDialog.Execute(this, "Reading function metadata...", () => { parameters = SAPHelper.GetPossibleEntitiesFromFunction(sapConnection, functionName); });
                if (result.OperationFailed)
                {
                    page.CanFinish = false;
                    // An ERPException whose message contains NO_FUNCTION_FOUND is reported as "no
                    // objects found" instead of as an error.
                    if (result.Error is ERPConnect.ERPException && result.Error.Message.Contains("NO_FUNCTION_FOUND"))
                    {
                        MessageBoxHelper.Show(StringTable.NoObjectsFound);                        
                    }
                    else
                    {
                        MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                    }

                    return;
                }

                // An empty list is still bound below, so the grid shows no rows after this
                // message.
                if (parameters.Count == 0)
                {
                    MessageBoxHelper.Show(StringTable.NoFunctionParametersFoundWithStructures);
                }

                this.FunctionParametersGrid.ItemsSource = parameters;
                // Preselecting the first parameter gives the user a default choice.
                if (parameters.Count > 0)
                {
                    this.FunctionParametersGrid.SelectedIndex = 0;
                }
            }
        }

        private void OnWizardCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Builds the EntityInfo and closes the dialog with true; every failure path returns early
        /// and leaves the dialog open.
        /// </summary>
        private void OnWizardFinishClick(object sender, RoutedEventArgs e)
        {
            if (this.ResultGrid.SelectedItem == null && this.RecentUsedObjectsGrid.SelectedItem == null)
            {
                return;
            }

            string objectName;
            string objectDescription;
            // The object is recorded as recently used before the entity is built, so it stays in
            // the list even if building is cancelled or fails.
            this.SaveRecentUsedObject(out objectName, out objectDescription);

            EntityInfo entityInfo = null;
            FunctionParameter functionParameter = null;
            // Computed before the progress lambda, which uses only these captured locals.
            var connectionString = ViewModel.SAPConnection.ToR3ConnectionString();
            if (this.NewEntityWizard.CurrentPage.Name == FunctionWizardPage.Name)
            {
                // The function path builds the entity directly from the selected parameter,
                // without a progress dialog; `as` passes null if no parameter is selected.
                functionParameter = this.FunctionParametersGrid.SelectedItem as FunctionParameter;
                entityInfo = ObjectHelper.CreateNewEntityInfo(connectionString, objectName, functionParameter);
            }
            else
            {
                // The table path can be cancelled; a cancelled or failed run, or a null result,
                // leaves ViewModel.EntityInfo unchanged.
                var result = ProgressDialog.Execute(this, "Creating entity...", () => { entityInfo = ObjectHelper.CreateNewEntityInfo(connectionString, objectName); }, ProgressDialogSettings.WithSubLabelAndCancel);
                if (result.Cancelled)
                {
                    return;
                }

                if (result.OperationFailed)
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                    return;
                }
                else
                {
                    if (entityInfo == null)
                    {
                        return;
                    }
                }
            }

            // Stored on the view model so it is available through ViewModel after the dialog
            // closes with true.
            ViewModel.EntityInfo = entityInfo;
            DialogResult = true;
        }

        /// <summary>
        /// Depends on ViewModel.EntityInfo.ObjectType: a table can finish straight from the
        /// selection, while a function must move Next to the function page to pick a parameter.
        /// </summary>
        private void OnObjectGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool atLeastOneObjectIsSelected = this.ResultGrid.SelectedItem != null || this.RecentUsedObjectsGrid.SelectedItem != null;
            if (ViewModel.EntityInfo.ObjectType == ObjectTypes.Table)
            {
                this.NewEntityWizard.CurrentPage.CanNext = false;
                this.NewEntityWizard.CurrentPage.CanFinish = atLeastOneObjectIsSelected;
            }
            else
            {
                this.NewEntityWizard.CurrentPage.CanNext = atLeastOneObjectIsSelected;
                this.NewEntityWizard.CurrentPage.CanFinish = false;
            }
        }

        private void OnFunctionParametersGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Finish is enabled only while a parameter row is selected.
            this.NewEntityWizard.CurrentPage.CanFinish = this.FunctionParametersGrid.SelectedItem != null;
        }

        /// <summary>
        /// Values are read from the view model into locals before the progress call, and the object
        /// type chooses between table and function search.
        /// </summary>
        private void OnSearchCommandExecuted(object sender, EventArgs e)
        {
            var objectType = ViewModel.EntityInfo.ObjectType;
            var sapConnection = ViewModel.SAPConnection;
            var searchText = ViewModel.SearchText;
            System.Data.DataTable searchResult = null;
            // Unbinding first means a failed or empty search shows no stale rows.
            this.ResultGrid.ItemsSource = null;
            var result = ProgressDialog.Execute(this, "Searching...", () =>
            {
                if (objectType == ObjectTypes.Table)
                {
                    searchResult = SAPHelper.SearchTables(sapConnection, searchText);
                }
                else
                {
                    searchResult = SAPHelper.SearchFunction(sapConnection, searchText);
                }
            });
            if (result.OperationFailed)
            {
                if (result.Error is ERPConnect.ERPException && result.Error.Message.Contains("NO_FUNCTION_FOUND"))
                {
                    MessageBoxHelper.Show(StringTable.NoObjectsFound);
                }
                else
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                }

                return;
            }

            // A null table and a table with zero rows both count as no match.
            if (searchResult == null || searchResult.Rows.Count == 0)
            {
                MessageBoxHelper.Show(StringTable.NoObjectsFound);
            }
            else
            {
                this.ResultGrid.ItemsSource = searchResult.AsDataView();
                if (searchResult.Rows.Count > 0)
                {
                    // Selecting the first row gives a default choice without a click.
                    this.ResultGrid.SelectedIndex = 0;
                }
            }
        }

        private void OnClearCommandExecuted(object sender, EventArgs e)
        {
            // The guard checks the count of the whole application-wide list, but only entries of
            // this entity's object type are cleared and saved.
            if (App.MainWindowViewModel.RecentUsedObjects.Count > 0)
            {
                App.MainWindowViewModel.RecentUsedObjects.ClearAndSaveSettings(ViewModel.EntityInfo.ObjectType);
                ViewModel.RecentUsedObjects.Clear();
                // Both controls are unbound so neither keeps showing the names that were just
                // removed.
                this.SearchTextBox.ItemsSource = null;
                this.RecentUsedObjectsGrid.ItemsSource = null;
            }
        }

        /// <summary>
        /// Returns the selected object's name and description, adding search results to the
        /// application-wide recent list; a recent-list pick is not added again. Callers must ensure
        /// one grid has a selection, because otherwise the recent-object cast yields null.
        /// </summary>
        private void SaveRecentUsedObject(out string objectName, out string objectDescription)
        {
            if (this.ResultGrid.SelectedItem != null)
            {
                var dataRow = this.ResultGrid.SelectedItem as System.Data.DataRowView;
                objectName = dataRow["Name"].ToString();
                objectDescription = dataRow["Description"].ToString();
                App.MainWindowViewModel.RecentUsedObjects.AddOrIgnore(new RecentUsedObject() { Name = objectName, Description = objectDescription, ObjectType = ViewModel.EntityInfo.ObjectType });
            }
            else
            {
                var recentUsedObject = this.RecentUsedObjectsGrid.SelectedItem as RecentUsedObject;
                objectName = recentUsedObject.Name;
                objectDescription = recentUsedObject.Description;
            }
        }
    }
}
