using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using BCSConnector.Core;
using BCSConnector.Generator;
using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.Resources;
using BCSConnector.ViewModels;
using Microsoft.Office.BusinessData.Infrastructure;
using Microsoft.SharePoint.BusinessData.Administration.Client;

namespace BCSConnector
{
    /// <summary>
    /// The designer's main window: it handles the commands of its view model and runs them on the
    /// model, the SAP and SharePoint connections and the dialogs.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string ModelFileFilter = "BCS Connector model (*.bcsmodel)|*.bcsmodel|All files (*.*)|*.*";

        public MainWindow()
        {
            InitializeComponent();
            ProgressDialog.View = ProgressDialogWindow.Show;

            var viewModel = new MainWindowViewModel();
            viewModel.NewModelCommandExecuted += OnNewModel;
            viewModel.OpenModelCommandExecuted += OnOpenModel;
            viewModel.SaveModelCommandExecuted += OnSaveModel;
            viewModel.DeleteModelCommandExecuted += OnDeleteModel;
            viewModel.OpenFromFileCommandExecuted += OnOpenFromFile;
            viewModel.SaveToFileCommandExecuted += OnSaveToFile;
            // Test2 rejects the changes (RejectChanges and its confirmation, which nothing else
            // uses); nothing tells what Test1 and Test3-5 do, so they stay unhandled.
            viewModel.Test2ModelCommandExecuted += OnRejectChanges;
            viewModel.ShowPermissionsCommandExecuted += OnShowPermissions;
            viewModel.NewEntityCommandExecuted += OnNewEntity;
            viewModel.CopyEntityCommandExecuted += OnCopyEntity;
            viewModel.DeleteEntityCommandExecuted += OnDeleteEntity;
            viewModel.NewMethodCommandExecuted += OnNewMethod;
            viewModel.EditMethodCommandExecuted += OnEditMethod;
            viewModel.DeleteMethodCommandExecuted += OnDeleteMethod;
            viewModel.NewExternalListCommandExecuted += OnNewExternalList;
            viewModel.ShowExternalListsCommandExecuted += OnShowExternalLists;
            viewModel.EditSAPConnectionCommandExecuted += OnEditSAPConnection;
            viewModel.EditSharePointConnectionCommandExecuted += OnEditSharePointConnection;
            viewModel.ExportToXmlCommandExecuted += OnExportToXml;
            viewModel.ExportToVisualStudio2010CommandExecuted += (s, e) => ExportToVisualStudio(false);
            viewModel.ExportToVisualStudio2012CommandExecuted += (s, e) => ExportToVisualStudio(true);
            viewModel.AboutCommandExecuted += (s, e) => new AboutDialog { Owner = this }.ShowDialog();
            viewModel.Create();
            DataContext = viewModel;
        }

        internal MainWindowViewModel ViewModel
        {
            get { return (MainWindowViewModel)DataContext; }
        }

        #region Model

        /// <summary>
        /// True when there are no unsaved changes or the user gives them up.
        /// </summary>
        private bool ConfirmDiscardChanges()
        {
            return !ViewModel.HasChanges || MessageBoxHelper.Confirm(StringTable.ConfirmMessageModelHasChanged);
        }

        private void OnNewModel(object sender, EventArgs e)
        {
            if (ConfirmDiscardChanges())
            {
                ViewModel.Create();
            }
        }

        private void OnOpenModel(object sender, EventArgs e)
        {
            if (!ConfirmDiscardChanges() || !EnsureSharePointConnection())
            {
                return;
            }

            SharePointConnection connection = ViewModel.SharePointConnection;
            var result = ProgressDialog.Execute(this, "Reading models...", () => connection.GetCatalog().GetModels("*").ToList());
            List<Model> models;
            if (ShowError(result) || !result.TryGetResult(out models))
            {
                return;
            }
            if (models.Count == 0)
            {
                MessageBoxHelper.Show(StringTable.ModelSelectDialogNoModelAvailable);
                return;
            }

            var dialog = new OpenModelDialog(models) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                Model model = dialog.ViewModel.SelectedModel;
                result = ProgressDialog.Execute(this, StringTable.ProgressDialogModelText, () => ModelHelper.Load(model), ProgressDialogSettings.WithSubLabelAndCancel);
                ModelInfo modelInfo;
                if (!ShowError(result) && result.TryGetResult(out modelInfo))
                {
                    ViewModel.Create(model, modelInfo);
                }
            }
        }

        private void OnSaveModel(object sender, EventArgs e)
        {
            if (!ViewModel.HasChanges)
            {
                MessageBoxHelper.Show(StringTable.NoChangesToSave);
                return;
            }

            ValidationInfoCollection messages;
            if (!ViewModel.Validate(out messages) && new MessagesDialog(messages) { Owner = this }.ShowDialog() != true)
            {
                return;
            }
            if (!EnsureSharePointConnection() || !MessageBoxHelper.Confirm(StringTable.ConfirmMessageModelSaving, ViewModel.ModelInfo.Name))
            {
                return;
            }

            SAPConnection sapConnection = ViewModel.SAPConnection;
            SharePointConnection sharePointConnection = ViewModel.SharePointConnection;
            Model model = ViewModel.Model;
            ModelInfo modelInfo = ViewModel.ModelInfo;
            Model restored = null;
            Model saved = null;
            var result = ProgressDialog.Execute(this, "Saving model...", () =>
            {
                ModelHelper.Generate(sapConnection, sharePointConnection, model, modelInfo, out restored);
                return ModelHelper.Load(sharePointConnection, modelInfo.Name, out saved);
            }, ProgressDialogSettings.WithSubLabelAndCancel);

            ModelInfo savedInfo;
            if (result.TryGetResult(out savedInfo))
            {
                MessageBoxHelper.Show(StringTable.ModelSuccessfullySavedMessageFormat, savedInfo.Name);
                ViewModel.Create(saved, savedInfo);
                return;
            }

            if (result.OperationFailed)
            {
                MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                if (result.Error.Data.Contains("XML"))
                {
                    // The original model could not be restored: its BDC XML is offered for saving.
                    SaveText((string)result.Error.Data["XML"], "BDC model (*.bdcm)|*.bdcm", model.Name + ".bdcm");
                }
            }
            else if (result.Cancelled)
            {
                new MessagesDialog(new ValidationInfoCollection(), result.Protocol) { Owner = this }.ShowDialog();
            }

            // The model on the server is the restored one (or none); the edits stay unsaved.
            ViewModel.Model = restored;
            ViewModel.ModelInfo.SetDirtyFlag();
            ViewModel.RaisePropertyChanged("HasChanges");
        }

        private void OnDeleteModel(object sender, EventArgs e)
        {
            Model model = ViewModel.Model;
            if (MessageBoxHelper.Confirm(StringTable.ConfirmMessageModelDeletion, model.Name))
            {
                var result = ProgressDialog.Execute(this, "Deleting model...", () => ModelHelper.Delete(model));
                if (!ShowError(result))
                {
                    ViewModel.Create(null, ViewModel.ModelInfo, false);
                    ViewModel.ModelInfo.SetDirtyFlag();
                }
            }
        }

        private void OnOpenFromFile(object sender, EventArgs e)
        {
            if (!ConfirmDiscardChanges())
            {
                return;
            }
            var dialog = new Core.OpenFileDialog { Filter = ModelFileFilter, DefaultExt = "bcsmodel", InitialDirectory = FileDialogHelper.GetFileDialogPath() };
            if (dialog.ShowDialog(this) == true)
            {
                OpenFile(dialog.FileName);
            }
        }

        private void OpenFile(string path)
        {
            try
            {
                ModelInfo modelInfo = ModelInfo.CreateFromXml(File.ReadAllText(path));
                ViewModel.Create(modelInfo);
                ViewModel.AddRecentFile(modelInfo.Name, path);
                SettingsHelper.SaveFileDialogDirectory(Path.GetDirectoryName(path));
            }
            catch (Exception exc)
            {
                ViewModel.RemoveRecentFile(path);
                MessageBoxHelper.ShowError(exc);
            }
        }

        private void OnRecentFileClick(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as MenuItem;
            var recentFile = item == null ? null : item.DataContext as RecentFile;
            if (recentFile != null && ConfirmDiscardChanges())
            {
                OpenFile(recentFile.Path);
            }
        }

        private void OnSaveToFile(object sender, EventArgs e)
        {
            string path = SaveText(ViewModel.ModelInfo.ToXml(), ModelFileFilter, ViewModel.ModelInfo.Name + ".bcsmodel");
            if (path != null)
            {
                ViewModel.AddRecentFile(ViewModel.ModelInfo.Name, path);
            }
        }

        /// <summary>
        /// Asks for a file and writes the text to it; returns the path, or null when cancelled.
        /// </summary>
        private string SaveText(string text, string filter, string fileName)
        {
            var dialog = new Core.SaveFileDialog { Filter = filter, FileName = fileName, AddExtension = true, InitialDirectory = FileDialogHelper.GetFileDialogPath() };
            if (dialog.ShowDialog(this) != true)
            {
                return null;
            }
            File.WriteAllText(dialog.FileName, text);
            SettingsHelper.SaveFileDialogDirectory(Path.GetDirectoryName(dialog.FileName));
            return dialog.FileName;
        }

        private void OnModelDisplayNamesClick(object sender, RoutedEventArgs e)
        {
            var dialog = new LocalizationDialog("for model", ViewModel.ModelInfo.LocalizedDisplayNames) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                ViewModel.ModelInfo.LocalizedDisplayNames = dialog.ViewModel.LocalizedDisplayNames;
            }
        }

        private void OnShowPermissions(object sender, EventArgs e)
        {
            new PermissionsDialog(ViewModel.Model.GetAccessControlList() as BdcAccessControlList) { Owner = this }.ShowDialog();
        }

        private void OnExportToXml(object sender, EventArgs e)
        {
            Model model = ViewModel.Model;
            var result = ProgressDialog.Execute(this, "Exporting model...", () => ModelHelper.ExportToXml(model));
            string xml;
            if (!ShowError(result) && result.TryGetResult(out xml))
            {
                SaveText(xml, "BDC model (*.bdcm)|*.bdcm", model.Name + ".bdcm");
            }
        }

        private void ExportToVisualStudio(bool vs2012)
        {
            var dialog = new ExportToVisualStudioDialog(ViewModel.ModelInfo, vs2012) { Owner = this };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            ExportToVisualStudioDialogViewModel export = dialog.ViewModel;
            Model model = ViewModel.Model;
            ModelInfo modelInfo = ViewModel.ModelInfo;
            SAPConnection sapConnection = ViewModel.SAPConnection;
            SharePointConnection sharePointConnection = ViewModel.SharePointConnection;
            CodeLanguage language = (CodeLanguage)Enum.Parse(typeof(CodeLanguage), export.Language);
            var result = ProgressDialog.Execute(this, "Exporting to Visual Studio...", () =>
                new SolutionGenerator(vs2012, export.SolutionName, language, ModelHelper.ExportToXml(model), modelInfo, export.Namespace, export.ModelName,
                    export.LOBSystemName, export.LOBSystemInstanceName, export.EntityNamespaceAppendix, sapConnection, sharePointConnection).CreateSolution(export.SolutionDirectory));
            if (!ShowError(result))
            {
                SettingsHelper.SaveFileDialogDirectory(export.SolutionDirectory);
                if (export.OpenDirectory)
                {
                    Process.Start(export.SolutionDirectory);
                }
            }
        }

        #endregion

        #region Tools

        private void OnRejectChanges(object sender, EventArgs e)
        {
            if (ViewModel.HasChanges && MessageBoxHelper.Confirm(StringTable.ConfirmMessageRejectChanges))
            {
                ViewModel.RejectChanges();
            }
        }

        #endregion

        #region Entities and methods

        private void OnNewEntity(object sender, EventArgs e)
        {
            if (!EnsureSAPConnection())
            {
                return;
            }
            var dialog = new NewEntityDialog(ViewModel.SAPConnection) { Owner = this };
            if (dialog.ShowDialog() == true && dialog.ViewModel.EntityInfo != null)
            {
                if (!dialog.ViewModel.EntityInfo.HasIdentifiers)
                {
                    MessageBoxHelper.ShowWarning(StringTable.NoIdentifiersDefinedForEntity);
                }
                ViewModel.AddEntityInfo(dialog.ViewModel.EntityInfo);
                ViewModel.EntityInfo = dialog.ViewModel.EntityInfo;
            }
        }

        private void OnCopyEntity(object sender, EventArgs e)
        {
            ViewModel.ModelInfo.LobSystem.CopyEntity(ViewModel.EntityInfo);
            ViewModel.EntityInfo = ViewModel.ModelInfo.LobSystem.Entities.Last();
        }

        private void OnDeleteEntity(object sender, EventArgs e)
        {
            if (MessageBoxHelper.Confirm(StringTable.ConfirmMessageEntityDeletion, ViewModel.EntityInfo.Name))
            {
                ViewModel.ModelInfo.LobSystem.DeleteEntity(ViewModel.EntityInfo);
                ViewModel.EntityInfo = ViewModel.ModelInfo.LobSystem.Entities.FirstOrDefault();
            }
        }

        private void OnNewMethod(object sender, EventArgs e)
        {
            EntityInfo entityInfo = ViewModel.EntityInfo;
            if (Enum.GetValues(typeof(MethodTypes)).Cast<MethodTypes>().Where(t => t != MethodTypes.Unknown).All(t => entityInfo.Methods.Contains(t)))
            {
                MessageBoxHelper.Show(StringTable.AllPossibleMethodsAreAlreadyAdded);
                return;
            }
            if (!EnsureSAPConnection())
            {
                return;
            }
            var dialog = new NewMethodDialog(ViewModel.SAPConnection, entityInfo) { Owner = this };
            if (dialog.ShowDialog() == true && dialog.ViewModel.MethodInfo != null)
            {
                entityInfo.Methods.Add(dialog.ViewModel.MethodInfo);
                ViewModel.MethodInfo = dialog.ViewModel.MethodInfo;
            }
        }

        private void OnEditMethod(object sender, EventArgs e)
        {
            var dialog = new MethodDialog(ViewModel.EntityInfo, ViewModel.MethodInfo) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                ViewModel.MethodInfo = ViewModel.EntityInfo.Methods.Replace(ViewModel.MethodInfo, dialog.ViewModel.MethodInfo);
            }
        }

        private void OnMethodsGridDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ViewModel.EditMethodCommand.CanExecute(null))
            {
                ViewModel.EditMethodCommand.Execute(null);
            }
        }

        private void OnDeleteMethod(object sender, EventArgs e)
        {
            if (MessageBoxHelper.Confirm(StringTable.ConfirmMessageMethodDeletion, ViewModel.MethodInfo.Name))
            {
                ViewModel.EntityInfo.DeleteMethod(ViewModel.MethodInfo);
                ViewModel.MethodInfo = null;
            }
        }

        /// <summary>
        /// Edits the display names, output format and title flag of the field.
        /// </summary>
        private void OnFieldsGridDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var field = FieldsGrid.SelectedItem as FieldInfo;
            if (field == null)
            {
                return;
            }
            var dialog = new LocalizationDialog(field.FieldName, field.TypeName, field.LocalizedDisplayNames, field.FormatType, field.SetAsTitle) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                field.LocalizedDisplayNames = dialog.ViewModel.LocalizedDisplayNames;
                field.FormatType = dialog.ViewModel.FormatType;
                field.SetAsTitle = dialog.ViewModel.SetAsTitle;
            }
        }

        #endregion

        #region External lists

        private void OnNewExternalList(object sender, EventArgs e)
        {
            if (ViewModel.HasChanges)
            {
                MessageBoxHelper.Show(StringTable.NewExternalListNotSavedOrAvailableOnServer);
                return;
            }

            var definitions = new List<SharePointExternalListDefinition>();
            foreach (EntityInfo entity in ViewModel.ModelInfo.LobSystem.Entities)
            {
                MethodInfo specificFinder = entity.Methods.FirstOrDefault(m => m.MethodType == MethodTypes.SpecificFinder);
                if (specificFinder != null)
                {
                    definitions.Add(new SharePointExternalListDefinition
                    {
                        Title = entity.ListName,
                        Entity = entity.Name,
                        EntityNamespace = entity.Namespace,
                        LobSystemInstance = ViewModel.ModelInfo.LobSystem.Instance.Name,
                        SpecificFinder = specificFinder.Name
                    });
                }
            }
            if (definitions.Count == 0)
            {
                MessageBoxHelper.Show(StringTable.NoObjectsFound);
                return;
            }

            var dialog = new NewExternalListDialog(definitions) { Owner = this };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            SharePointExternalListDefinition list = dialog.ViewModel.ExternalList;
            SharePointConnection connection = ViewModel.SharePointConnection;
            var result = ProgressDialog.Execute(this, "Creating external list...", () => new SharePointClient(connection).CreateExternalList(list), ProgressDialogSettings.WithSubLabel);
            if (!ShowError(result) && !string.IsNullOrEmpty(list.ListDefaultViewUrl))
            {
                Process.Start(list.ListDefaultViewUrl);
            }
        }

        private void OnShowExternalLists(object sender, EventArgs e)
        {
            if (!EnsureSharePointConnection())
            {
                return;
            }
            SharePointConnection connection = ViewModel.SharePointConnection;
            var result = ProgressDialog.Execute(this, "Reading external lists...", () => new SharePointClient(connection).GetExternalLists(), ProgressDialogSettings.WithSubLabelAndCancel);
            List<SharePointExternalListDefinition> lists;
            if (!ShowError(result) && result.TryGetResult(out lists))
            {
                new ExternalListsDialog(connection, lists) { Owner = this }.ShowDialog();
            }
        }

        #endregion

        #region Connections

        private void OnEditSAPConnection(object sender, EventArgs e)
        {
            var dialog = new SAPConnectionDialog(ViewModel.SAPConnection) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                SettingsHelper.SaveSAPConnection(dialog.SAPConnection);
                ViewModel.ModelInfo.LobSystem.Instance.SAPConnection = dialog.SAPConnection;
                if (ViewModel.ModelInfo.LobSystem.Instance.Name == MainWindowViewModel.DefaultLobSystemInstanceName)
                {
                    ViewModel.ModelInfo.LobSystem.Instance.Name = dialog.SAPConnection.LobSystemInstanceName;
                }
                ViewModel.SAPConnection = dialog.SAPConnection;
            }
        }

        private void OnEditSharePointConnection(object sender, EventArgs e)
        {
            EditSharePointConnection();
        }

        private bool EditSharePointConnection()
        {
            var dialog = new SharePointConnectionDialog(ViewModel.SharePointConnection) { Owner = this };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            SettingsHelper.SaveSharePointConnection(dialog.ViewModel.SharePointConnection);
            ViewModel.SharePointConnection = dialog.ViewModel.SharePointConnection;
            return true;
        }

        /// <summary>
        /// A valid SharePoint connection, asking for one when there is none.
        /// </summary>
        private bool EnsureSharePointConnection()
        {
            return (!ViewModel.SharePointConnection.IsEmpty() && ViewModel.SharePointConnection.Validate()) || EditSharePointConnection();
        }

        private bool EnsureSAPConnection()
        {
            if (ViewModel.SAPConnection == null || ViewModel.SAPConnection.IsEmpty() || !ViewModel.SAPConnection.Validate())
            {
                MessageBoxHelper.Show(StringTable.SAPConnectionIsNotValid);
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Shows the error of a failed operation; true when it failed or was cancelled.
        /// </summary>
        private bool ShowError(ProgressDialogResult result)
        {
            if (result.OperationFailed)
            {
                if (result.Error is EndpointNotFoundException)
                {
                    MessageBoxHelper.Show(StringTable.NoServiceEndpointFoundMessageFormat, ViewModel.SharePointConnection.SiteURL);
                }
                else
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                }
            }
            return result.OperationFailed || result.Cancelled;
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = !ConfirmDiscardChanges();
        }
    }
}
