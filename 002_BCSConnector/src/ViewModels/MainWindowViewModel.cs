/*
 * Holds the main window's state for editing one BCS model that exposes SAP data through
 * SharePoint: the server-side model object, the editable ModelInfo, the selected entity and
 * method, and the SharePoint and SAP connections. Every command only raises its matching
 * EventHandler field, so the window subscribes to those fields and does the actual work. Each
 * command's can-execute predicate reads the current selection and change state. Create is the path
 * for starting or loading a model, and assigning ModelInfo snapshots it so RejectChanges can
 * restore it. HasChanges and StatusText are computed, so setters that affect them raise their
 * notifications explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.RightsManagement;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using System.Windows.Media.Animation;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.Resources;
using DialogResult = System.Windows.Forms.DialogResult;
using SP = Microsoft.SharePoint.Client;

namespace BCSConnector.ViewModels
{
    internal class MainWindowViewModel : ViewModelBase
    {
        #region Private Members

        private BCSConnector.Core.SharePointConnection _sharePointConnection;
        private SAPConnection _sapConnection;
        /// <summary>
        /// Server-side model, null until Create is given one; while null, Delete, New External
        /// List, Show Permissions and the exports stay disabled.
        /// </summary>
        private Microsoft.SharePoint.BusinessData.Administration.Client.Model _model;
        private ModelInfo _modelInfo;
        /// <summary>
        /// Clone of ModelInfo taken each time ModelInfo is assigned and marked unchanged;
        /// RejectChanges rebuilds the editor from it.
        /// </summary>
        private ModelInfo _modelInfoOriginal;
        private EntityInfo _entityInfo;
        private MethodInfo _methodInfo;

        /// <summary>
        /// Loaded in the constructor; each add or remove is persisted at once.
        /// </summary>
        private RecentFileListManager _recentFileListManager;

        #endregion

        #region Public Members

        public const string DefaultLobSystemInstanceName = "SAP System Instance";

        /// <summary>
        /// Raised by the command of the same name; the view subscribes to these to carry out the
        /// action.
        /// </summary>
        public EventHandler NewModelCommandExecuted;
        public EventHandler OpenModelCommandExecuted;
        public EventHandler SaveModelCommandExecuted;
        public EventHandler DeleteModelCommandExecuted;
        public EventHandler OpenFromFileCommandExecuted;
        public EventHandler SaveToFileCommandExecuted;
        public EventHandler Test1ModelCommandExecuted;
        public EventHandler Test2ModelCommandExecuted;
        public EventHandler Test3ModelCommandExecuted;
        public EventHandler Test4ModelCommandExecuted;
        public EventHandler Test5ModelCommandExecuted;
        public EventHandler ShowPermissionsCommandExecuted;
        public EventHandler NewEntityCommandExecuted;
        public EventHandler CopyEntityCommandExecuted;
        public EventHandler DeleteEntityCommandExecuted;
        public EventHandler NewMethodCommandExecuted;
        public EventHandler EditMethodCommandExecuted;
        public EventHandler DeleteMethodCommandExecuted;
        public EventHandler NewExternalListCommandExecuted;
        public EventHandler ShowExternalListsCommandExecuted;
        public EventHandler EditSAPConnectionCommandExecuted;
        public EventHandler EditSharePointConnectionCommandExecuted;
        public EventHandler ExportToXmlCommandExecuted;
        public EventHandler ExportToVisualStudio2010CommandExecuted;
        public EventHandler ExportToVisualStudio2012CommandExecuted;
        public EventHandler AboutCommandExecuted;

        #endregion

        #region Properties

        public ICommand NewModelCommand { get; private set; }
        public ICommand OpenModelCommand { get; private set; }
        public ICommand SaveModelCommand { get; private set; }
        public ICommand DeleteModelCommand { get; private set; }
        public ICommand OpenFromFileCommand { get; private set; }
        public ICommand SaveToFileCommand { get; private set; }
        public ICommand Test1ModelCommand { get; private set; }
        public ICommand Test2ModelCommand { get; private set; }
        public ICommand Test3ModelCommand { get; private set; }
        public ICommand Test4ModelCommand { get; private set; }
        public ICommand Test5ModelCommand { get; private set; }
        public ICommand ShowPermissionsCommand { get; private set; }
        public ICommand NewEntityCommand { get; private set; }
        public ICommand CopyEntityCommand { get; private set; }
        public ICommand DeleteEntityCommand { get; private set; }
        public ICommand NewMethodCommand { get; private set; }
        public ICommand EditMethodCommand { get; private set; }
        public ICommand DeleteMethodCommand { get; private set; }
        public ICommand NewExternalListCommand { get; private set; }
        public ICommand ShowExternalListsCommand { get; private set; }
        public ICommand EditSAPConnectionCommand { get; private set; }
        public ICommand EditSharePointConnectionCommand { get; private set; }
        public ICommand ExportToXmlCommand { get; private set; }
        public ICommand ExportToVisualStudio2010Command { get; private set; }
        public ICommand ExportToVisualStudio2012Command { get; private set; }
        public ICommand AboutCommand { get; private set; }
        public SharePointConnection SharePointConnection
        {
            get { return _sharePointConnection; }
            set
            {
                // StatusText combines the texts of both connections, so it is re-raised whenever
                // either connection is replaced.
                SetProperty(value, ref _sharePointConnection, "SharePointConnection");
                RaisePropertyChanged("StatusText");
            }
        }
        public SAPConnection SAPConnection
        {
            get { return _sapConnection; }
            set
            {
                SetProperty(value, ref _sapConnection, "SAPConnection");
                // HasChanges depends on SAPConnection.HasChanges, so it is re-raised here along
                // with StatusText.
                RaisePropertyChanged("SAPConnection", "StatusText", "HasChanges");
            }
        }
        public Microsoft.SharePoint.BusinessData.Administration.Client.Model Model
        {
            get { return _model; }
            set { SetProperty(value, ref _model, "Model"); }
        }
        public ModelInfo ModelInfo
        {
            get { return _modelInfo; }
            set
            {
                SetProperty(value, ref _modelInfo, "ModelInfo");
                // The snapshot clone is marked unchanged so that restoring it yields a model
                // without pending edits; the clone runs before the null check below, so callers
                // must assign a non-null ModelInfo.
                _modelInfoOriginal = _modelInfo.Clone() as ModelInfo;
                _modelInfoOriginal.SetUnchanged();

                if (_modelInfo != null)
                {
                    // Any property change on the model re-evaluates HasChanges, which in turn
                    // drives the Save command's can-execute.
                    _modelInfo.PropertyChanged += OnModelInfoPropertyChanged;
                    // Selects the first entity so the editor shows content right after assignment;
                    // with no entities the previous EntityInfo is left as it was.
                    if (_modelInfo.LobSystem != null && _modelInfo.LobSystem.Entities != null &&
                        _modelInfo.LobSystem.Entities.Count > 0)
                        EntityInfo = _modelInfo.LobSystem.Entities[0];
                }
            }
        }
        public EntityInfo EntityInfo
        {
            get { return _entityInfo; }
            set
            {
                SetProperty(value, ref _entityInfo, "EntityInfo");
                // EntityInfoEnabled is derived from EntityInfo, so bindings need this extra
                // notification.
                RaisePropertyChanged("EntityInfoEnabled");
            }
        }
        public bool EntityInfoEnabled { get { return EntityInfo != null; } }
        public MethodInfo MethodInfo
        {
            get { return _methodInfo; }
            set { SetProperty(value, ref _methodInfo, "MethodInfo"); }
        }
        public RecentUsedObjectCollection RecentUsedObjects { get; set; }
        public RecentFileList RecentFileList { get { return _recentFileListManager.List; } }
        public string StatusText
        {
            get
            {
                // Both connections must exist, which the constructor sets up. Each part longer
                // than 50 characters is cut to its first 47 plus an ellipsis, giving exactly 50: a
                // 62-character SharePoint status becomes 47 characters followed by "...".
                string sharePointStatus = SharePointConnection.StatusText;
                string sapStatus = SAPConnection.StatusText;

                if (sharePointStatus.Length > 50)
                    sharePointStatus = sharePointStatus.Substring(0, 47) + "...";
                if (sapStatus.Length > 50)
                    sapStatus = sapStatus.Substring(0, 47) + "...";

                return string.Format("{0} | {1}", sharePointStatus, sapStatus);
            }
        }
        public bool HasChanges
        {
            get
            {
                // No model means nothing to save. Otherwise the model's own edits count, while SAP
                // connection edits count only once the model has at least one entity, so editing
                // the connection of an empty model leaves Save disabled.
                if (this.ModelInfo == null) return false;
                if (this.ModelInfo.HasChanges) return true;
                return (this.ModelInfo.LobSystem != null && 
                    this.ModelInfo.LobSystem.Entities != null &&
                    this.ModelInfo.LobSystem.Entities.Count > 0 && 
                    this.SAPConnection != null &&
                    this.SAPConnection.HasChanges);
            }
        }
        #endregion

        #region Constructors

        public MainWindowViewModel()
        {
            // The ERPConnect licence is set before the SAPConnection below is created.
            ERPConnect.LIC.SetLic("YOUR-LICENSE-KEY");

            // Commands built without a predicate have no can-execute condition; the others check
            // current state, e.g. Save only when HasChanges is true.
            NewModelCommand = new RelayCommand(p => RaiseEventHandler(NewModelCommandExecuted));
            OpenModelCommand = new RelayCommand(p => RaiseEventHandler(OpenModelCommandExecuted));
            SaveModelCommand = new RelayCommand(p => RaiseEventHandler(SaveModelCommandExecuted), c => HasChanges);
            DeleteModelCommand = new RelayCommand(p => RaiseEventHandler(DeleteModelCommandExecuted), c => Model != null);
            OpenFromFileCommand = new RelayCommand(p => RaiseEventHandler(OpenFromFileCommandExecuted));
            SaveToFileCommand = new RelayCommand(p => RaiseEventHandler(SaveToFileCommandExecuted));
            Test1ModelCommand = new RelayCommand(p => RaiseEventHandler(Test1ModelCommandExecuted));
            Test2ModelCommand = new RelayCommand(p => RaiseEventHandler(Test2ModelCommandExecuted));
            Test3ModelCommand = new RelayCommand(p => RaiseEventHandler(Test3ModelCommandExecuted));
            Test4ModelCommand = new RelayCommand(p => RaiseEventHandler(Test4ModelCommandExecuted));
            Test5ModelCommand = new RelayCommand(p => RaiseEventHandler(Test5ModelCommandExecuted));
            ShowPermissionsCommand = new RelayCommand(p => RaiseEventHandler(ShowPermissionsCommandExecuted), c => Model != null && ModelInfo != null);
            NewEntityCommand = new RelayCommand(p => RaiseEventHandler(NewEntityCommandExecuted));
            CopyEntityCommand = new RelayCommand(p => RaiseEventHandler(CopyEntityCommandExecuted), c => EntityInfo != null);
            DeleteEntityCommand = new RelayCommand(p => RaiseEventHandler(DeleteEntityCommandExecuted), c => EntityInfo != null);
            NewMethodCommand = new RelayCommand(p => RaiseEventHandler(NewMethodCommandExecuted), c => EntityInfo != null);
            EditMethodCommand = new RelayCommand(p => RaiseEventHandler(EditMethodCommandExecuted), c => EntityInfo != null && MethodInfo != null);
            DeleteMethodCommand = new RelayCommand(p => RaiseEventHandler(DeleteMethodCommandExecuted), c => EntityInfo != null && MethodInfo != null);
            NewExternalListCommand = new RelayCommand(p => RaiseEventHandler(NewExternalListCommandExecuted), c => Model != null);
            ShowExternalListsCommand = new RelayCommand(p => RaiseEventHandler(ShowExternalListsCommandExecuted));
            EditSAPConnectionCommand = new RelayCommand(p => RaiseEventHandler(EditSAPConnectionCommandExecuted), c => ModelInfo != null);
            EditSharePointConnectionCommand = new RelayCommand(p => RaiseEventHandler(EditSharePointConnectionCommandExecuted));
            // The exports need a server-side Model and a ModelInfo with no pending edits, so
            // exporting is blocked until changes are saved or rejected.
            ExportToXmlCommand = new RelayCommand(p => RaiseEventHandler(ExportToXmlCommandExecuted), c => Model != null && ModelInfo != null && !ModelInfo.HasChanges);
            ExportToVisualStudio2010Command = new RelayCommand(p => RaiseEventHandler(ExportToVisualStudio2010CommandExecuted), c => Model != null && ModelInfo != null && !ModelInfo.HasChanges);
            ExportToVisualStudio2012Command = new RelayCommand(p => RaiseEventHandler(ExportToVisualStudio2012CommandExecuted), c => Model != null && ModelInfo != null && !ModelInfo.HasChanges);
            AboutCommand = new RelayCommand(p => RaiseEventHandler(AboutCommandExecuted));

            // Both connections are created here so StatusText has objects to read; Create later
            // replaces a null SharePointConnection and takes SAPConnection from a loaded model.
            SAPConnection = new SAPConnection();
            SharePointConnection = new BCSConnector.Core.SharePointConnection();
            RecentUsedObjects = SettingsHelper.ReadRecentUsedObjects();

            _recentFileListManager = new RecentFileListManager();
            _recentFileListManager.Load();
        }

        /// <summary>
        /// Adds the entry and saves the list immediately; does nothing if the manager is missing.
        /// </summary>
        public void AddRecentFile(string name, string path)
        {
            if (_recentFileListManager != null)
            {
                _recentFileListManager.Add(name, path);
                _recentFileListManager.Save();
            }
        }

        public void RemoveRecentFile(string path)
        {
            if (_recentFileListManager != null)
            {
                _recentFileListManager.Remove(path);
                _recentFileListManager.Save();
            }
        }

        /// <summary>
        /// Appends to the current model's LobSystem without selecting the new entity, and returns
        /// false when no model is loaded; the loaded model must have a LobSystem with an Entities
        /// collection.
        /// </summary>
        public bool AddEntityInfo(EntityInfo ei)
        {
            if (ModelInfo != null)
            {
                ModelInfo.LobSystem.Entities.Add(ei);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts a blank model with no server-side Model; the result is marked unchanged.
        /// </summary>
        public void Create()
        {
            Create(null, null);
        }

        public void Create(Objects.ModelInfo modelInfo)
        {
            Create(null, modelInfo);
        }

        /// <summary>
        /// Loads the given pair and marks it unchanged, so HasChanges starts false for a freshly
        /// opened model.
        /// </summary>
        public void Create(Microsoft.SharePoint.BusinessData.Administration.Client.Model model, Objects.ModelInfo modelInfo)
        {
            Create(model, modelInfo, true);
        }

        /// <summary>
        /// Setup for new, opened and restored models. With no modelInfo, a default model named SAP
        /// Model, with system SAP System and the default instance name, is built and an existing
        /// SAPConnection is kept. Otherwise the SAP connection comes from the model's LobSystem
        /// instance. Passing setUnchanged as false keeps the model's existing change flags.
        /// </summary>
        public void Create(Microsoft.SharePoint.BusinessData.Administration.Client.Model model, Objects.ModelInfo modelInfo, bool setUnchanged)
        {
            if (SharePointConnection == null) SharePointConnection = new BCSConnector.Core.SharePointConnection();

            Model = model;

            if (modelInfo == null)
            {
                var newModelInfo = new Objects.ModelInfo();
                newModelInfo.Name = "SAP Model";
                newModelInfo.LobSystem.Name = "SAP System";
                newModelInfo.LobSystem.Instance.Name = DefaultLobSystemInstanceName;
                ModelInfo = newModelInfo;

                if (SAPConnection == null) SAPConnection = new SAPConnection();
            }
            else
            {
                ModelInfo = modelInfo;
                SAPConnection = modelInfo.LobSystem.Instance.SAPConnection;
            }

            // Runs after the ModelInfo setter has taken its snapshot, so only the live model is
            // reset here.
            if (setUnchanged)
                ModelInfo.SetUnchanged();

            // Clears the selection so no method of a previous model stays selected, then reselects
            // the first entity if there is one.
            EntityInfo = null;
            MethodInfo = null;
            
            if (ModelInfo.LobSystem.Entities.Count > 0)
                EntityInfo = ModelInfo.LobSystem.Entities[0];

            // Raised again after SetUnchanged so bindings and Save's can-execute see the final
            // state.
            RaisePropertyChanged("HasChanges");
        }

        /// <summary>
        /// Passes the snapshot itself to Create, which makes it the live ModelInfo and clones it
        /// again as the new snapshot, so rejecting can be repeated. Does nothing if no ModelInfo
        /// was ever assigned.
        /// </summary>
        public void RejectChanges()
        {
            if (_modelInfoOriginal != null)
            {
                Create(Model, _modelInfoOriginal);
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first. An invalid SAP connection adds
        /// one error, then ModelInfo validates itself against a DataContext holding that
        /// connection. Any message, whatever its ValidationInfoType, makes the result false, and
        /// ModelInfo must be loaded.
        /// </summary>
        public bool Validate(out ValidationInfoCollection messages)
        {
            messages = new ValidationInfoCollection();

            if (SAPConnection != null && !SAPConnection.Validate())
                messages.Add(new ValidationInfo(ValidationInfoType.Error, StringTable.SAPConnectionIsNotValid));

            var dataContext = new DataContext();
            dataContext.Set(SAPConnection);

            ModelInfo.Validate(dataContext, messages);
            
            return messages.Count <= 0;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Any ModelInfo property change may flip HasChanges, so the notification is forwarded.
        /// </summary>
        void OnModelInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasChanges");
        }

        #endregion
    }
}
