/*
 * Holds the main window's state: the open package, the current resource type, custom data type and
 * operation selections, the SAP and ECS Core connection objects, and the recent-file list. Every
 * command is a RelayCommand whose execute action only raises the matching public EventHandler
 * field, so the window code that assigns those fields does the actual work. The view model itself
 * supplies just the can-execute rules. Assigning Package rewires a PropertyChanged subscription so
 * that any change inside the package re-raises HasChanges, and it announces the layout properties
 * that depend on the package's target and service type.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Core;
using System.Collections.Generic;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the main view model.
    /// </summary>
    internal class MainWindowViewModel : ViewModelBase
    {
        #region Commands

        /// <summary>
        /// Each command is created in the constructor. Commands without a can-execute predicate are
        /// always enabled; the others are gated on the package target or on a current selection.
        /// </summary>
        public ICommand SAPConnectionCommand { get; private set; }
        public ICommand ECSCoreConnectionCommand { get; private set; }
        public ICommand NewCommand { get; private set; }
        public ICommand OpenPackageCommand { get; private set; }
        public ICommand ExportToSolutionCommand { get; private set; }
        public ICommand DeployPackageCommand { get; private set; }
        public ICommand DeletePackageCommand { get; private set; }
        public ICommand OpenFromFileCommand { get; private set; }
        public ICommand SaveToFileCommand { get; private set; }
        public ICommand ExportToVisualStudio2012Command { get; private set; }
        public ICommand ExportToOpenAPI2Command { get; private set; }
        public ICommand OpenAPIOptionsCommand { get; private set; }


        public ICommand AboutCommand { get; private set; }
        public ICommand OptionsCommand { get; private set; }
        public ICommand Test1WebServiceCommand { get; private set; }
        public ICommand Test2WebServiceCommand { get; private set; }
        public ICommand Test3WebServiceCommand { get; private set; }

        // Web service operations command.
        public ICommand GenerateSourcesCommand { get; private set; }
        public ICommand NewResourceTypeCommand { get; private set; }
        public ICommand EditResourceTypeCommand { get; private set; }
        public ICommand DeleteResourceTypeCommand { get; private set; }

        // Custom data type commands.
        public ICommand NewCustomDataTypeCommand { get; private set; }
        public ICommand EditCustomDataTypeCommand { get; private set; }
        public ICommand CopyCustomDataTypeCommand { get; private set; }
        public ICommand DeleteCustomDataTypeCommand { get; private set; }

        // Web service operation commands.
        public ICommand NewOperationCommand { get; private set; }
        public ICommand EditOperationCommand { get; private set; }
        public ICommand CopyOperationCommand { get; private set; }
        public ICommand DeleteOperationCommand { get; private set; }
        public ICommand TestOperationCommand { get; private set; }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Public delegate fields, not events. The constructor's commands pass them to
        /// RaiseEventHandler, so any code can assign a handler, and assigning with = replaces
        /// whatever was there.
        /// </summary>
        public EventHandler SAPConnectionCommandExecuted;
        public EventHandler ECSCoreConnectionCommandExecuted;
        public EventHandler NewCommandExecuted;
        public EventHandler OpenPackageCommandExecuted;
        public EventHandler ExportToSolutionCommandExecuted;
        public EventHandler DeployPackageCommandExecuted;
        public EventHandler DeletePackageCommandExecuted;
        public EventHandler OpenFromFileCommandExecuted;
        public EventHandler SaveToFileCommandExecuted;
        public EventHandler ExportToVisualStudio2012CommandExecuted;
        public EventHandler ExportToOpenAPI2CommandExecuted;
        public EventHandler OpenAPIOptionsCommandExecuted;



        public EventHandler AboutCommandExecuted;
        public EventHandler OptionsCommandExecuted;
        public EventHandler Test1WebServiceCommandExecuted;
        public EventHandler Test2WebServiceCommandExecuted;
        public EventHandler Test3WebServiceCommandExecuted;

        // Web service operations command handlers.
        public EventHandler GenerateSourcesCommandExecuted;
        public EventHandler NewResourceTypeCommandExecuted;
        public EventHandler EditResourceTypeCommandExecuted;
        public EventHandler DeleteResourceTypeCommandExecuted;

        // Custom data type command handlers.
        public EventHandler NewCustomDataTypeCommandExecuted;
        public EventHandler EditCustomDataTypeCommandExecuted;
        public EventHandler CopyCustomDataTypeCommandExecuted;
        public EventHandler DeleteCustomDataTypeCommandExecuted;

        // Web service operation command handlers.
        public EventHandler NewOperationCommandExecuted;
        public EventHandler EditOperationCommandExecuted;
        public EventHandler CopyOperationCommandExecuted;
        public EventHandler DeleteOperationCommandExecuted;
        public EventHandler TestOperationCommandExecuted;

        #endregion
        #region Member Variables

        /// <summary>
        /// Cached result of SharePointHelper.IsRunningOnSupportedSharePointServer. The companion
        /// flag records whether the check has run, since false alone cannot tell an unchecked state
        /// from a negative answer.
        /// </summary>
        private bool _isRunningOnSupportedSharePointServer;
        private bool _isRunningOnSupportedSharePointServerChecked;
        private SAPConnection _sapConnection;
        private ECSCoreConnection _ecsCoreConnection;
        private OpenAPIOptions _openAPIoptions;
        private PackageInfo _packageInfo;
        private ResourceTypeInfo _selectedResourceType;
        private CustomDataTypeInfo _selectedCustomDataType;
        private WebServiceOperationInfo _selectedOperation;

        /// <summary>
        /// Created and loaded in the constructor. AddRecentFile and RemoveRecentFile save it after
        /// every change.
        /// </summary>
        private RecentFileListManager _recentFileListManager;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the recent file list.
        /// </summary>
        public RecentFileList RecentFileList
        {
            get { return _recentFileListManager.List; }
        }

        public bool IsRunningOnSupportedSharePointServer
        {
            get {
                // The server check runs once, on first read, and its answer is kept for the
                // lifetime of this view model; it is never re-evaluated.
                if (!_isRunningOnSupportedSharePointServerChecked)
                {
                    _isRunningOnSupportedSharePointServer = SharePointHelper.IsRunningOnSupportedSharePointServer();
                    _isRunningOnSupportedSharePointServerChecked = true;
                }

                return _isRunningOnSupportedSharePointServer;
            }
        }

        public PackageInfo Package
        {
            get { return _packageInfo; }
            set
            {
                // Subscribe/unsubscribe for events.
                if (_packageInfo != null)
                {
                    _packageInfo.PropertyChanged -= OnPackagePropertyChanged;
                }

                SetProperty(value, ref _packageInfo, "Package");

                // Reads the field after SetProperty, so the handler is attached to whichever
                // package is now stored.
                if (_packageInfo != null)
                {
                    _packageInfo.PropertyChanged += OnPackagePropertyChanged;
                }

                // Update dependent properties.
                RaisePropertyChanged("IsECSCoreTarget");
                RaisePropertyChanged("IsODataService");
                RaisePropertyChanged("IsServiceOperationInputRequired");
                RaisePropertyChanged("RightColumnRowSizes");
                RaisePropertyChanged("EntitiesBoxMarginSizes");
            }
        }

        public ResourceTypeInfo SelectedResourceType
        {
            get { return _selectedResourceType; }
            set
            {
                SetProperty(value, ref _selectedResourceType, "SelectedResourceType");
            }
        }

        public CustomDataTypeInfo SelectedCustomDataType
        {
            get { return _selectedCustomDataType; }
            set
            {
                SetProperty(value, ref _selectedCustomDataType, "SelectedCustomDataType");
            }
        }

        public WebServiceOperationInfo SelectedOperation
        {
            get { return _selectedOperation; }
            set
            {
                SetProperty(value, ref _selectedOperation, "SelectedOperation");
            }
        }

        public SAPConnection SAPConnection
        {
            get
            {
                return _sapConnection;
            }

            set
            {
                SetProperty(value, ref _sapConnection, "SAPConnection");
                // The status text and HasChanges are refreshed whenever a connection object is
                // assigned, including the initial one made in the constructor.
                RaisePropertyChanged("StatusText", "HasChanges");
            }
        }

        public ECSCoreConnection ECSCoreConnection
        {
            get
            {
                return _ecsCoreConnection;
            }

            set
            {
                SetProperty(value, ref _ecsCoreConnection, "ECSCoreConnection");
            }
        }

        public OpenAPIOptions OpenAPIOptions
        {
            get
            {
                return _openAPIoptions;
            }

            set
            {
                SetProperty(value, ref _openAPIoptions, "OpenAPIOptions");
            }
        }

        public string StatusText
        {
            get
            {
                // Get SharePoint and SAP server names.
                var serverName = SharePointHelper.GetServerName();
                var sharePointStatusText  = "SharePoint-Server: " + (string.IsNullOrEmpty(serverName) ? "n/a" : serverName);
                // Depends on SAPConnection being set, which the constructor does.
                var sapStatusText = this.SAPConnection.StatusText;
                
                // Shorten texts if required.
                if (sharePointStatusText.Length > 50)
                {
                    sharePointStatusText = sharePointStatusText.Substring(0, 47) + "...";
                }
                if (sapStatusText.Length > 50)
                {
                    sapStatusText = sapStatusText.Substring(0, 47) + "...";
                }
                
                // Return status text.
                return string.Format("{0} | {1}", sharePointStatusText, sapStatusText);
            }
        }

        /// <summary>
        /// Determines whether the package targets ECS Core.
        /// </summary>
        public bool IsECSCoreTarget
        {
            get
            {
                return Package != null && Package.IsECSCoreTarget;
            }
        }


        public bool IsODataService
        {
            get
            {
                // The null-conditional makes this false when no package is loaded, because null
                // never equals WebServiceTypes.OData.
                return Package?.WebService.Type == WebServiceTypes.OData;
            }
        }

        public bool IsServiceOperationInputRequired
        {
            get {
                // False only when the package targets ECS Core and is an OData service. Unlike the
                // two properties above, it reads Package without a null check, so it needs a
                // package.
                return (Package.IsECSCoreTarget == false) || (IsODataService == false);
            }
        }

        public string RightColumnRowSizes
        {
            get
            {
                // Yields two comma-separated row heights, where 0 collapses a row. OData on a
                // non-ECS Core target shows both rows, OData on ECS Core only the first, and any
                // other service type only the second.
                if (IsODataService)
                {
                    return Package.IsECSCoreTarget == false ? "*,*" : "*,0";
                }
                else
                {
                    return "0,*";
                }
            }
        }

        public string EntitiesBoxMarginSizes
        {
            get
            {
                // Margin order is left,top,right,bottom. The bottom gets 5 only when service
                // operation input is not required, that is for OData services on ECS Core.
                return IsServiceOperationInputRequired ? "0,5,5,0" : "0,5,5,5";
            }
        }
        public RecentUsedObjectCollection RecentUsedObjects { get; set; }

        /// <summary>
        /// With no package there is nothing to save; otherwise the package's own flag decides.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                if (this.Package == null)
                {
                    return false;
                }

                if (this.Package.HasChanges)
                {
                    return true;
                }
                
                return false;
            }
        }

        #endregion

        #region Constructor

        public MainWindowViewModel()
        {
            // The ERPConnect license is set first, ahead of creating the SAPConnection further
            // down.
            ERPConnect.LIC.SetLic("YOUR-ERPCONNECT-LICENSE-KEY");

            // Create commands.
            SAPConnectionCommand = new RelayCommand(p => RaiseEventHandler(SAPConnectionCommandExecuted));
            ECSCoreConnectionCommand = new RelayCommand(p => RaiseEventHandler(ECSCoreConnectionCommandExecuted));
            NewCommand = new RelayCommand(p => RaiseEventHandler(NewCommandExecuted));
            OpenPackageCommand = new RelayCommand(p => RaiseEventHandler(OpenPackageCommandExecuted));

            // Enabled on a supported SharePoint server, or otherwise when the package targets ECS
            // Core. Because of short-circuiting, Package is only read when the server check fails.
            DeployPackageCommand = new RelayCommand(p => RaiseEventHandler(DeployPackageCommandExecuted),
                c => IsRunningOnSupportedSharePointServer || Package.IsECSCoreTarget);

            // Deleting requires something already deployed: either a SharePoint solution on a
            // supported server, or an ECS Core package.
            DeletePackageCommand = new RelayCommand(p => RaiseEventHandler(DeletePackageCommandExecuted),
                c => (IsRunningOnSupportedSharePointServer && Package.SolutionDeployed)
                    || (Package.IsECSCoreTarget && Package.ECSCorePackageDeployed));

            OpenFromFileCommand = new RelayCommand(p => RaiseEventHandler(OpenFromFileCommandExecuted));
            SaveToFileCommand = new RelayCommand(p => RaiseEventHandler(SaveToFileCommandExecuted));

            ExportToSolutionCommand = new RelayCommand(p => RaiseEventHandler(ExportToSolutionCommandExecuted));
            
            // Only SharePoint-target packages can be exported to Visual Studio.
            ExportToVisualStudio2012Command = new RelayCommand(p => RaiseEventHandler(ExportToVisualStudio2012CommandExecuted),
                c => Package.IsSharePointTarget);

            // OpenAPI export and its options share one rule: the package targets ECS Core and is
            // not an OData service. Both properties used here are null-safe, unlike the direct
            // Package reads in the predicates above.
            ExportToOpenAPI2Command = new RelayCommand(p => RaiseEventHandler(ExportToOpenAPI2CommandExecuted),
                c => (IsODataService == false && IsECSCoreTarget));
            OpenAPIOptionsCommand = new RelayCommand(p => RaiseEventHandler(OpenAPIOptionsCommandExecuted),
                    c => (IsODataService == false && IsECSCoreTarget));


            AboutCommand = new RelayCommand(p => RaiseEventHandler(AboutCommandExecuted));
            OptionsCommand = new RelayCommand(p => RaiseEventHandler(OptionsCommandExecuted));
            Test1WebServiceCommand = new RelayCommand(p => RaiseEventHandler(Test1WebServiceCommandExecuted));
            Test2WebServiceCommand = new RelayCommand(p => RaiseEventHandler(Test2WebServiceCommandExecuted));
            Test3WebServiceCommand = new RelayCommand(p => RaiseEventHandler(Test3WebServiceCommandExecuted));

            // Web service operation commands.
            GenerateSourcesCommand = new RelayCommand(p => RaiseEventHandler(GenerateSourcesCommandExecuted));
            NewResourceTypeCommand = new RelayCommand(p => RaiseEventHandler(NewResourceTypeCommandExecuted));
            // Edit and delete act on the current selection, so they stay disabled until a resource
            // type is selected. The custom data type and operation commands below follow the same
            // rule.
            EditResourceTypeCommand = new RelayCommand(p => RaiseEventHandler(EditResourceTypeCommandExecuted),
                c => (SelectedResourceType != null));
            DeleteResourceTypeCommand = new RelayCommand(p => RaiseEventHandler(DeleteResourceTypeCommandExecuted),
                c => (SelectedResourceType != null));

            // Custom data type commands.
            NewCustomDataTypeCommand = new RelayCommand(p => RaiseEventHandler(NewCustomDataTypeCommandExecuted));
            EditCustomDataTypeCommand = new RelayCommand(p => RaiseEventHandler(EditCustomDataTypeCommandExecuted),
                c => (SelectedCustomDataType != null));
            CopyCustomDataTypeCommand = new RelayCommand(p => RaiseEventHandler(CopyCustomDataTypeCommandExecuted),
                c => (SelectedCustomDataType != null));
            DeleteCustomDataTypeCommand = new RelayCommand(p => RaiseEventHandler(DeleteCustomDataTypeCommandExecuted),
                c => (SelectedCustomDataType != null));

            // Web service operation commands.
            NewOperationCommand = new RelayCommand(p => RaiseEventHandler(NewOperationCommandExecuted));
            EditOperationCommand = new RelayCommand(p => RaiseEventHandler(EditOperationCommandExecuted),
                c => (SelectedOperation != null));
            CopyOperationCommand = new RelayCommand(p => RaiseEventHandler(CopyOperationCommandExecuted),
                c => (SelectedOperation != null));
            DeleteOperationCommand = new RelayCommand(p => RaiseEventHandler(DeleteOperationCommandExecuted),
                c => (SelectedOperation != null));
            TestOperationCommand = new RelayCommand(p => RaiseEventHandler(TestOperationCommandExecuted),
                c => (SelectedOperation != null));
            
            // Create other objects.
            SAPConnection = new SAPConnection();
            ECSCoreConnection = new ECSCoreConnection();
            OpenAPIOptions = new OpenAPIOptions();
            
            // Read recently used objects from settings file.
            RecentUsedObjects = SettingsHelper.ReadRecentUsedObjects();

            // Create recent file list manager and initialize it.
            _recentFileListManager = new RecentFileListManager();
            _recentFileListManager.Load();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the entry and saves the list immediately. Does nothing if the manager is missing.
        /// </summary>
        public void AddRecentFile(string name, string path)
        {
            if (_recentFileListManager != null)
            {
                _recentFileListManager.Add(name, path);
                _recentFileListManager.Save();
            }
        }

        /// <summary>
        /// Removes by path and saves straight away, mirroring AddRecentFile.
        /// </summary>
        public void RemoveRecentFile(string path)
        {
            if (_recentFileListManager != null)
            {
                _recentFileListManager.Remove(path);
                _recentFileListManager.Save();
            }
        }

        /// <summary>
        /// Builds an empty package for the given target platform and service type. When an SAP
        /// connection is current, UnicodeSystem follows its IsUnicode flag, with true used if that
        /// flag is null. The result goes through CreateNewPackage(PackageInfo) like every other new
        /// package.
        /// </summary>
        public void CreateNewPackage(string targetPlatform = "ERPConnect Services SharePoint", WebServiceTypes webServiceType = WebServiceTypes.Default)
        {
            var package = new PackageInfo();
            package.TargetPlatform = targetPlatform;
            package.WebService.Type = webServiceType;

            if (App.CurrentSAPConnection != null)
                package.UnicodeSystem = App.CurrentSAPConnection.IsUnicode ?? true;
            CreateNewPackage(package);
        }

        public void CreateNewPackage(string xml)
        {
            // Parses the XML into a package and loads it the same way as a newly built one.
            CreateNewPackage(PackageInfo.CreateFromXml(xml));
        }
        
        public void CreateNewPackage(PackageInfo package)
        {
            // Init unchanged before the PackageInfo instance is set.
            // This does avoid recognizing the package is changed and shows the save question on operation end.
            package.SetUnchanged();

            // The setter does not raise HasChanges itself, so it is raised explicitly after the
            // package is swapped in.
            Package = package;
            RaisePropertyChanged("Package");
            RaisePropertyChanged("HasChanges");
        }

        /// <summary>
        /// Delegates to the package's own validation. The result is true only when the returned
        /// collection has no entries at all, so any message counts against it. It needs a loaded
        /// package.
        /// </summary>
        public bool Validate(out ValidationInfoCollection messages)
        {
            Package.Validate(out messages);
            return messages.Count <= 0;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Any property change on the current package, whatever its name, makes the window re-query
        /// HasChanges.
        /// </summary>
        private void OnPackagePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasChanges");
        }

        #endregion
    }
}
