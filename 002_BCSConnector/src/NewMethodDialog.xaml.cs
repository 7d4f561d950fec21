/*
 * Runs a wizard that adds a method (finder, specific finder, creator, updater or deleter) to an
 * existing EntityInfo, backed by an SAP function. The user picks a method type with radio buttons,
 * then either accepts a default function offered on the operation page or searches for another
 * function or picks a recent one. Next and Finish are toggled by page loads, radio checks, the
 * default-function checkbox and grid selections. On Finish the method type chooses an ObjectHelper
 * factory that runs inside a progress dialog, and its result replaces ViewModel.MethodInfo before
 * the dialog closes with true. Recent objects here are always of type Function.
 */
using System;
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
    public partial class NewMethodDialog
    {
        public NewMethodDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the view model is
        /// attached and its search and clear events are hooked.
        /// </summary>
        internal NewMethodDialog(SAPConnection sapConnection, EntityInfo entityInfo) : this()
        {
            this.DataContext = new NewMethodDialogViewModel(sapConnection, entityInfo);
            this.ViewModel.SearchCommandExecuted += new EventHandler(this.OnSearchCommandExecuted);
            this.ViewModel.ClearCommandExecuted += new EventHandler(this.OnClearCommandExecuted);
        }

        /// <summary>
        /// Casts DataContext on each read, so it yields a view model only after the two-argument
        /// constructor has run.
        /// </summary>
        internal NewMethodDialogViewModel ViewModel
        {
            get
            {
                return (NewMethodDialogViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// CanNext is computed from buttons in MethodTypeGroup that were already checked and
        /// enabled; afterwards the first enabled button in the group, checked or not, is checked as
        /// the default.
        /// </summary>
        private void OnWizardLoaded(object sender, RoutedEventArgs e)
        {
            this.NewMethodWizard.CurrentPage.CanNext = this.NewMethodWizard.GetChildren<System.Windows.Controls.RadioButton>().Count(rb => rb.GroupName == "MethodTypeGroup" && rb.IsEnabled && rb.IsChecked.GetValueOrDefault()) > 0;
            var firstChecked = this.NewMethodWizard.GetChildren<System.Windows.Controls.RadioButton>().FirstOrDefault(rb => rb.GroupName == "MethodTypeGroup" && rb.IsEnabled);
            if (firstChecked != null)
            {
                firstChecked.IsChecked = true;
            }
        }

        /// <summary>
        /// The search page offers recent names for autocompletion; the operation page decides
        /// whether a default function can be offered.
        /// </summary>
        private void OnWizardPageLoaded(object sender, RoutedEventArgs e)
        {
            WizardPage page = this.NewMethodWizard.CurrentPage;
            if (page.Name == this.SearchWizardPage.Name)
            {
                this.SearchTextBox.ItemsSource = ViewModel.RecentUsedObjects.Select(o => o.Name);
                this.SearchTextBox.Focus();
            }
            else if (page.Name == this.OperationSelectionWizardPage.Name)
            {
                bool canFinish;
                // A function entity offers its own function as the default.
                if (ViewModel.EntityInfo.ObjectType == ObjectTypes.Function)
                {
                    this.DefaultFunction.Content = new System.Windows.Controls.TextBlock() { Text = ViewModel.EntityInfo.ObjectName };
                    this.DefaultFunction.IsChecked = true;
                    this.DefaultFunction.IsEnabled = true;
                }
                else if (ViewModel.EntityInfo.ObjectType == ObjectTypes.Table)
                {
                    string defaultCreatorMethodObjectName = null;
                    // A table entity offers the ObjectName of the first Creator, Updater or
                    // Deleter method in its list; for other object types DefaultFunction keeps its
                    // previous state.
                    foreach (var method in ViewModel.EntityInfo.Methods)
                    {
                        if ((method.MethodType == MethodTypes.Creator || method.MethodType == MethodTypes.Updater || method.MethodType == MethodTypes.Deleter))
                        {
                            defaultCreatorMethodObjectName = method.ObjectName;
                            break;
                        }
                    }

                    // With no such method the default choice is hidden, unchecked and disabled,
                    // and its text is "n/a".
                    if (string.IsNullOrEmpty(defaultCreatorMethodObjectName))
                    {
                        this.DefaultFunctionPanel.Visibility = Visibility.Hidden;
                        this.DefaultFunction.Content = new System.Windows.Controls.TextBlock() { Text = "n/a" };
                        this.DefaultFunction.IsChecked = false;
                        this.DefaultFunction.IsEnabled = false;
                    }
                    else
                    {
                        this.DefaultFunction.Content = new System.Windows.Controls.TextBlock() { Text = defaultCreatorMethodObjectName };
                        this.DefaultFunction.IsChecked = true;
                        this.DefaultFunction.IsEnabled = true;
                    }
                }

                // The parenthesised expression assigns true to IsChecked, so canFinish equals
                // IsEnabled: an offered default enables Finish and disables Next, and without one
                // the user must go on to search.
                canFinish = this.DefaultFunction.IsEnabled ? (this.DefaultFunction.IsChecked = true).GetValueOrDefault() : false;
                page.CanNext = !canFinish;
                page.CanFinish = canFinish;
            }
        }

        private void OnWizardCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Proceeds only if the default function is checked or a grid row is selected; every
        /// failure path returns early and leaves the dialog open.
        /// </summary>
        private void OnWizardFinishClick(object sender, RoutedEventArgs e)
        {
            if (!this.DefaultFunction.IsChecked.GetValueOrDefault() && this.ResultGrid.SelectedItem == null && this.RecentUsedObjectsGrid.SelectedItem == null)
            {
                return;
            }

            try
            {
                var connectionString = ViewModel.SAPConnection.ToR3ConnectionString();
                var entityInfo = ViewModel.EntityInfo;
                MethodInfo methodInfo = null;
                var methodType = ViewModel.MethodInfo.MethodType;
                string functionName = null;
                // A search result takes precedence, then a recent object, and only then the
                // default function's text, so a grid selection overrides a checked default.
                if (this.ResultGrid.SelectedItem != null)
                {
                    var dataRow = this.ResultGrid.SelectedItem as System.Data.DataRowView;
                    functionName = dataRow["Name"].ToString();
                }
                else if (this.RecentUsedObjectsGrid.SelectedItem != null)
                {
                    var recentUsedObject = this.RecentUsedObjectsGrid.SelectedItem as RecentUsedObject;
                    functionName = recentUsedObject.Name;
                }
                else
                {
                    functionName = (this.DefaultFunction.Content as System.Windows.Controls.TextBlock).Text;
                    if (string.IsNullOrEmpty(functionName))
                    {
                        return;
                    }
                }

                // The search result is recorded as recently used before the method is created, so
                // it stays listed even if creation fails.
                this.SaveRecentUsedObject();
                var result = ProgressDialog.Execute(this, "Creating method...", () =>
                {
                    // Dispatches on the method type read before the call; any other value,
                    // including Unknown, throws NotSupportedException.
                    if (methodType == MethodTypes.Finder)
                    {
                        methodInfo = ObjectHelper.CreateNewFinderMethod(connectionString, entityInfo, functionName);
                    }
                    else if (methodType == MethodTypes.SpecificFinder)
                    {
                        methodInfo = ObjectHelper.CreateNewSpecificFinderMethod(connectionString, entityInfo, functionName);
                    }
                    else if (methodType == MethodTypes.Creator)
                    {
                        methodInfo = ObjectHelper.CreateNewCreatorMethod(connectionString, entityInfo, functionName);
                    }
                    else if (methodType == MethodTypes.Updater)
                    {
                        methodInfo = ObjectHelper.CreateNewUpdaterMethod(connectionString, entityInfo, functionName);
                    }
                    else if (methodType == MethodTypes.Deleter)
                    {
                        methodInfo = ObjectHelper.CreateNewDeleterMethod(connectionString, entityInfo, functionName);
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                });

                if (result.OperationFailed)
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                    return;
                }
                else
                {
                    // A null result leaves ViewModel.MethodInfo unchanged and the dialog open
                    // without a message.
                    if (methodInfo != null)
                    {
                        ViewModel.MethodInfo = methodInfo;
                    }
                    else
                    {
                        return;
                    }
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex);
            }
        }

        /// <summary>
        /// Each radio check first lets the default-function checkbox decide between Next and
        /// Finish, then applies the entity-specific rules below.
        /// </summary>
        private void OnRadionButtonChecked(object sender, RoutedEventArgs e)
        {
            bool isUsingDefaultFunction = this.DefaultFunction.IsChecked.GetValueOrDefault();
            this.NewMethodWizard.CurrentPage.CanNext = !isUsingDefaultFunction;
            this.NewMethodWizard.CurrentPage.CanFinish = isUsingDefaultFunction;

            if (ViewModel.EntityInfo.HasIdentifiers)
            {
                // For a table with identifiers, a Finder or SpecificFinder can finish from this
                // page without moving Next.
                if (ViewModel.EntityInfo.ObjectType == ObjectTypes.Table && (ViewModel.MethodInfo.MethodType == MethodTypes.Finder || ViewModel.MethodInfo.MethodType == MethodTypes.SpecificFinder))
                {
                    this.NewMethodWizard.CurrentPage.CanNext = false;
                    this.NewMethodWizard.CurrentPage.CanFinish = true;
                }
            }
            else
            {
                // An entity without identifiers blocks both buttons, resets the method type to
                // Unknown and tells the user why.
                this.NewMethodWizard.CurrentPage.CanNext = false;
                this.NewMethodWizard.CurrentPage.CanFinish = false;
                ViewModel.MethodInfo.MethodType = MethodTypes.Unknown;
                MessageBoxHelper.Show(StringTable.NoIdentifiersDefinedForEntity);
            }
        }

        /// <summary>
        /// Checking the default function enables Finish and disables Next; unchecking it sends the
        /// user on to search for a function.
        /// </summary>
        private void OnDefaultFunctionCheckBoxClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as System.Windows.Controls.CheckBox;
            if (checkBox != null)
            {
                bool enabled = checkBox.IsChecked.GetValueOrDefault();
                this.NewMethodWizard.CurrentPage.CanNext = !enabled;
                this.NewMethodWizard.CurrentPage.CanFinish = enabled;
            }
        }

        private void OnObjectGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Finish is enabled only while a search result or a recent object is selected.
            this.NewMethodWizard.CurrentPage.CanFinish = this.ResultGrid.SelectedItem != null || this.RecentUsedObjectsGrid.SelectedItem != null;
        }

        /// <summary>
        /// Always searches functions, whatever the entity's object type, and leaves the first row
        /// unselected, so Finish waits until the user picks a row.
        /// </summary>
        private void OnSearchCommandExecuted(object sender, EventArgs e)
        {
            var sapConnection = ViewModel.SAPConnection;
            var searchText = ViewModel.SearchText;
            System.Data.DataTable searchResult = null;
            this.ResultGrid.ItemsSource = null;
            var result = ProgressDialog.Execute(this, "Searching...", () => { searchResult = SAPHelper.SearchFunction(sapConnection, searchText); });
            if (result.OperationFailed)
            {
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

            if (searchResult == null || searchResult.Rows.Count == 0)
            {
                MessageBoxHelper.Show(StringTable.NoObjectsFound);
            }
            else
            {
                this.ResultGrid.ItemsSource = searchResult.AsDataView();
            }
        }

        private void OnClearCommandExecuted(object sender, EventArgs e)
        {
            // The guard checks the whole application-wide list, but only Function entries are
            // cleared and saved, and the local list and both controls are emptied to match.
            if (App.MainWindowViewModel.RecentUsedObjects.Count > 0)
            {
                App.MainWindowViewModel.RecentUsedObjects.ClearAndSaveSettings(ObjectTypes.Function);
                ViewModel.RecentUsedObjects.Clear();
                this.SearchTextBox.ItemsSource = null;
                this.RecentUsedObjectsGrid.ItemsSource = null;
            }
        }

        /// <summary>
        /// Only a search result is added to the recent list, stored as a Function; a recent-list
        /// pick or the default function is not added.
        /// </summary>
        private void SaveRecentUsedObject()
        {
            if (this.ResultGrid.SelectedItem != null)
            {
                var dataRow = this.ResultGrid.SelectedItem as System.Data.DataRowView;
                string name = dataRow["Name"].ToString();
                string description = dataRow["Description"].ToString();
                App.MainWindowViewModel.RecentUsedObjects.AddOrIgnore(new RecentUsedObject() { Name = name, Description = description, ObjectType = ObjectTypes.Function });
            }
        }
    }
}
