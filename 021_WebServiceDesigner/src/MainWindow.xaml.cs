/*
 * Hosts the designer's main window. The constructor binds a MainWindowViewModel as DataContext and
 * subscribes handlers to its command events; most handlers run their work through Execute, open
 * modal dialogs owned by this window, and write the results back into ViewModel.Package. Deploy,
 * delete, open and export branch on whether the package targets SharePoint or ECS Core. Network
 * and generation work runs inside ProgressDialog.Execute, whose returned result is then checked
 * for failure. Handlers share state through the view model, the _lastOpenedXml field and
 * ObjectContext scopes, which hand the package, web service or flags such as
 * CalledFromTestOperationCommand to dialogs and to the deploy handler. The Update helpers keep
 * each grid's selection in step with the view model after an add, replace or delete.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using ERPConnectServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.Windows.Controls.Ribbon;
using WebServiceDesigner.Controls;
using WebServiceDesigner.Core;
using WebServiceDesigner.Generators.ECSCore;
using WebServiceDesigner.Generators.SharePoint;
using WebServiceDesigner.Generators.VisualStudio;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.DataModels.OpenAPI;
using WebServiceDesigner.Resources;
using WebServiceDesigner.ViewModels;
using SaveFileDialog = WebServiceDesigner.Core.SaveFileDialog;
using OpenFileDialog = WebServiceDesigner.Core.OpenFileDialog;


namespace WebServiceDesigner
{
    /// <summary>
    /// Represents the main window of this application.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Fields     
        /// <summary>
        /// Normalized XML text (XDocument.ToString output) of the last package read from disk,
        /// through either the open dialog or the recent-file gallery; null until the first open.
        /// OnOpenFromFileCommandExecuted compares the current package's serialized XML with it to
        /// decide whether the unsaved-changes prompt is needed.
        /// </summary>
        private string _lastOpenedXml;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            // DataContext must be set before the subscriptions below, because ViewModel reads it
            // back by casting DataContext; subscribing first would dereference a null reference.
            this.DataContext = new MainWindowViewModel();

            // Each command event is wired to exactly one handler here. The view model only raises
            // the events, while the dialogs, file access and progress windows live in this
            // window's handlers.
            this.ViewModel.SAPConnectionCommandExecuted += this.OnSAPConnectionCommandExecuted;
            this.ViewModel.ECSCoreConnectionCommandExecuted += this.OnECSCoreConnectionCommandExecuted;
            this.ViewModel.NewCommandExecuted += this.OnNewCommandExecuted;
            this.ViewModel.OpenPackageCommandExecuted += this.OnOpenPackageCommandExecuted;
            this.ViewModel.DeployPackageCommandExecuted += this.OnDeployPackageCommandExecuted;
            this.ViewModel.DeletePackageCommandExecuted += this.OnDeletePackageCommandExecuted;
            this.ViewModel.OpenFromFileCommandExecuted += this.OnOpenFromFileCommandExecuted;
            this.ViewModel.SaveToFileCommandExecuted += this.OnSaveToFileCommandExecuted;
            this.ViewModel.ExportToSolutionCommandExecuted += this.OnExportToSolutionCommandExecuted;
            this.ViewModel.ExportToVisualStudio2012CommandExecuted += this.OnExportToVisualStudio2012CommandExecuted;
            this.ViewModel.OpenAPIOptionsCommandExecuted += this.OpenAPIOptionsCommandExecuted;
            this.ViewModel.ExportToOpenAPI2CommandExecuted += this.OnExportToOpenAPI2CommandExecuted;
            this.ViewModel.AboutCommandExecuted += this.OnAboutCommandExecuted;
            this.ViewModel.OptionsCommandExecuted += this.OnOptionsCommandExecuted;
            this.ViewModel.Test1WebServiceCommandExecuted += this.OnTest1WebServiceCommandExecuted;
            this.ViewModel.Test2WebServiceCommandExecuted += this.OnTest2WebServiceCommandExecuted;
            this.ViewModel.Test3WebServiceCommandExecuted += this.OnTest3WebServiceCommandExecuted;
            this.ViewModel.GenerateSourcesCommandExecuted += this.OnGenerateSourcesCommandExecuted;
            this.ViewModel.NewResourceTypeCommandExecuted += this.OnNewResourceTypeCommandExecuted;
            this.ViewModel.EditResourceTypeCommandExecuted += this.OnEditResourceTypeCommandExecuted;
            this.ViewModel.DeleteResourceTypeCommandExecuted += this.OnDeleteResourceTypeCommandExecuted;
            this.ViewModel.NewCustomDataTypeCommandExecuted += this.OnNewCustomDataTypeCommandExecuted;
            this.ViewModel.EditCustomDataTypeCommandExecuted += this.OnEditCustomDataTypeCommandExecuted;
            this.ViewModel.CopyCustomDataTypeCommandExecuted += this.OnCopyCustomDataTypeCommandExecuted;
            this.ViewModel.DeleteCustomDataTypeCommandExecuted += this.OnDeleteCustomDataTypeCommandExecuted;
            this.ViewModel.NewOperationCommandExecuted += this.OnNewOperationCommandExecuted;
            this.ViewModel.EditOperationCommandExecuted += this.OnEditOperationCommandExecuted;
            this.ViewModel.CopyOperationCommandExecuted += this.OnCopyOperationCommandExecuted;
            this.ViewModel.DeleteOperationCommandExecuted += this.OnDeleteOperationCommandExecuted;
            this.ViewModel.TestOperationCommandExecuted += this.OnTestOperationCommandExecuted;

            this.Title = StringTable.ApplicationTitle;
            // A package exists from the start, so handlers can read ViewModel.Package without a
            // null check. The same default target and web service type are recreated after a
            // successful delete.
            this.ViewModel.CreateNewPackage("ERPConnect Services SharePoint", WebServiceTypes.Default);

            var os = Environment.OSVersion;
            // True for a major version above 6, or major 6 with minor 2 or more. For example, 6.1
            // keeps the default ribbon margin, while 6.2 and 10.0 get the negative top margin.
            if (os.Version.Major > 6 || (os.Version.Major >= 6 && os.Version.Minor >= 2))
            {
                // move ribbon down to avoid popup toolbar window overlapping
                this.RibbonBar.Margin = new Thickness(0, -24, 0, 0);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the view model from <see cref="DataContext"/>.
        /// </summary>
        internal MainWindowViewModel ViewModel
        {
            // Direct cast of DataContext: a DataContext of another type throws
            // InvalidCastException, and a null DataContext yields null.
            get { return (MainWindowViewModel)this.DataContext; }
        }

        #endregion

        #region Window Event Handlers
        /// <summary>
        /// Runs after the window has loaded, when the ribbon's control templates have been applied;
        /// the fixed-index visual tree walk in ReplaceRibbonApplicationMenuButtonContent depends on
        /// that.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ReplaceRibbonApplicationMenuButtonContent(this.AppMenu);
            // No warning appears for Unknown, so machines where no SharePoint installation is
            // detected stay silent. Only a detected version other than SP2013 triggers the
            // message, with the window title filling its placeholder.
            var latestVersion = SharePointHelper.GetInstalledVersion();
            if (latestVersion != SharePointVersions.Unknown &&
                latestVersion != SharePointVersions.SP2013)
            {
                MessageBoxHelper.ShowWarning("WARNING: Not all supported features are available, since {0} is not running on a SharePoint server 2013. ", this.Title);
            }
        }
        #endregion

        /// <summary>
        /// Checks SAP connection and open settings dialog if not set already.
        /// </summary>
        /// <returns><c>True</c> if check was successful and settings are set, otherwise <c>False</c>.</returns>
        public bool CheckSAPConnection()
        {
            // Three reasons to ask again: no connection object, empty settings, or failed
            // validation. Short-circuit evaluation keeps IsEmpty and Validate from running on a
            // null connection.
            if (this.ViewModel.SAPConnection == null ||
                this.ViewModel.SAPConnection.IsEmpty() ||
                !this.ViewModel.SAPConnection.Validate())
            {
                MessageBoxHelper.Show(StringTable.SAPConnectionEmptyDisplayText);
                // The return value only says whether the user accepted the dialog; the settings
                // entered there are not validated again before true is returned.
                return this.ShowSAPConnectionDialog();
            }

            return true;
        }

        /// <summary>
        /// Checks ECS Core connection and open settings dialog if not set already.
        /// </summary>
        /// <returns><c>True</c> if check was successful and settings are set, otherwise <c>False</c>.</returns>
        public bool CheckECSCoreConnection()
        {
            // Same rule as CheckSAPConnection, applied to the ECS Core connection. Callers in this
            // window go on to read ViewModel.ECSCoreConnection afterwards, so they use whatever
            // the dialog stored.
            if (this.ViewModel.ECSCoreConnection == null ||
                this.ViewModel.ECSCoreConnection.IsEmpty() ||
                !this.ViewModel.ECSCoreConnection.Validate())
            {
                MessageBoxHelper.Show(StringTable.ECSCoreConnectionEmptyDisplayText);
                return this.ShowECSCoreConnectionDialog();
            }

            return true;
        }


        #region Command Event Handlers
        private void OnSAPConnectionCommandExecuted(object sender, EventArgs e)
        {
            // The ribbon command always opens the dialog, even when the stored settings are valid,
            // unlike CheckSAPConnection, which opens it only on missing or invalid settings.
            this.Execute(() => this.ShowSAPConnectionDialog());
        }

        private void OnECSCoreConnectionCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() => this.ShowECSCoreConnectionDialog());
        }

        private void OnNewCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Nothing happens when the user declines to discard unsaved changes; the type
                // selection dialog is not shown.
                if (this.ConfirmIfPackageHasChanged())
                {
                    // The new package's target platform and web service type are chosen first.
                    var dialog = new WebServiceTypeSelectionDialog { Owner = this };
                    // ShowDialog returns bool?; GetValueOrDefault treats a null result the same as
                    // cancel, leaving the current package in place.
                    if (dialog.ShowDialog().GetValueOrDefault())
                    {
                        this.ViewModel.CreateNewPackage(dialog.TargetPlatform, dialog.WebServiceType);
                    }
                }
            });
        }

        private void OnOpenPackageCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ConfirmIfPackageHasChanged())
                {
                    // Stays null until a progress lambda assigns it. It is read after
                    // ProgressDialog.Execute returns, so the package dialog below receives the
                    // list sorted by Name.
                    IList<PackageInfo> packages = null;

                    // SharePoint is the source only when running on a supported SharePoint server
                    // and the user agrees; declining falls through to loading from the ECS Core
                    // server instead.
                    if (this.ViewModel.IsRunningOnSupportedSharePointServer &&
                        MessageBoxHelper.Confirm(StringTable.ConfirmOpeningPackagesFromSharePointServer))
                    {
                        // best practicve: do not perform network connections on UI thread, show a progress dialog to indicate this to the user
                        ProgressDialog.Execute(this, "Loading web service packages...", () =>
                        {
                            // The load runs inside the disposable returned by Timeout.Wait(700),
                            // so that object is disposed when loading finishes or throws.
                            using (Timeout.Wait(700))
                            {
                                packages = SharePointHelper.GetPackages().Sort(p => p.Name);
                            }
                        }, ProgressDialogSettings.WithLabelOnly);
                    }
                    else
                    {
                        // Opens the connection dialog when settings are missing or invalid. The
                        // connection is read afterwards into a local, so the progress lambda uses
                        // a fixed reference rather than the view model property.
                        this.CheckECSCoreConnection();
                        var ecsCoreConnection = this.ViewModel.ECSCoreConnection;

                        // best practicve: do not perform network connections on UI thread, show a progress dialog to indicate this to the user
                        var result = ProgressDialog.Execute(this, "Loading ECS Core packages...", () =>
                        {
                            using (Timeout.Wait(700))
                            {
                                packages = ECSCoreHelper.GetPackages(ecsCoreConnection).Sort(p => p.Name);
                            }
                        }, ProgressDialogSettings.WithLabelOnly);

                        // The inner exception is inspected because the socket error arrives
                        // wrapped in result.Error. A refused connection gets a plain-language
                        // hint, and any other failure goes to the generic progress error box; both
                        // return before the package list dialog opens.
                        if (result.OperationFailed)
                        {
                            var socketException = result.Error.InnerException as SocketException;
                            if (socketException != null &&
                                socketException.ErrorCode == (int)SocketError.ConnectionRefused)
                            {
                                MessageBoxHelper.ShowError("Unable to establish a connection with the ECS Core server. Please check your network settings and confirm that you are able to connect to the server, then try again.");
                                return; // nothing more we can do here
                            }

                            MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                            return;
                        }
                    }

                    var dialog = new OpenPackageDialog(packages)
                    {
                        Owner = this
                    };

                    if (dialog.ShowDialog().GetValueOrDefault())
                    {
                        // UpdateWebService runs on the chosen package before it becomes current.
                        // SetUnchanged then clears its change state, and the explicit HasChanges
                        // notification refreshes bindings, so a freshly opened package does not
                        // trigger the discard prompt on the next New or Open.
                        var package = dialog.ViewModel.SelectedPackage;
                        package.UpdateWebService();
                        this.ViewModel.Package = package;
                        this.ViewModel.Package.SetUnchanged();
                        this.ViewModel.RaisePropertyChanged("HasChanges");
                    }
                }
            });
        }

        private void OnDeployPackageCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Read once here. Both the confirmation text and the deploy branch below follow
                // this value, even if the package changes while dialogs are open.
                var isSharePointTarget = this.ViewModel.Package.IsSharePointTarget;
                // Set to true only by OnTestOperationCommandExecuted inside its ObjectContext
                // scope; a normal ribbon deploy gets the default false and asks for confirmation.
                var calledFromTestOperationCommand = ObjectContext.Get<bool>("CalledFromTestOperationCommand", false);
                var confirmed = true;

                // deploy confirmation is not needed when we automatically call deploy
                // before we call the test operation command
                if (!calledFromTestOperationCommand)
                {
                    if (!MessageBoxHelper.Confirm(isSharePointTarget ? StringTable.ConfirmMessagePackageDeployment : StringTable.ConfirmMessagePackageDeploymentECSCore))
                    {
                        confirmed = false;
                    }
                }

                if (confirmed)
                {
                    var canceled = false;

                    ValidationInfoCollection errors;
                    // Validation errors do not block deployment by themselves. The MessagesDialog
                    // lists them, and only closing it without OK cancels.
                    if (!this.ViewModel.Validate(out errors))
                    {
                        canceled = !new MessagesDialog(errors) { Owner = this }.ShowDialog().GetValueOrDefault();
                    }

                    if (!canceled)
                    {
                        if (isSharePointTarget)
                        {
                            // A package never deployed has a blank FeatureID and passes
                            // Guid.Empty. Otherwise the stored string must parse as a Guid, or the
                            // constructor throws a FormatException before any work starts.
                            var oldFeatureID = this.ViewModel.Package.FeatureID.IsNullOrWhiteSpace() ? Guid.Empty : new Guid(this.ViewModel.Package.FeatureID);
                            // The previous solution name and feature ID are captured before
                            // generation, so InstallSolution receives the old deployment's
                            // identifiers alongside the newly generated ones.
                            var oldSolutionFileName = this.ViewModel.Package.SolutionFileName;

                            var solutionGenerator = new SharePointSolutionGenerator(this.ViewModel.Package);

                            // best practicve: do not perform network connections on UI thread, show a progress dialog to indicate this to the user
                            var result = ProgressDialog.Execute(this, "Deploying web service package...", () =>
                            {
                                // Generation comes first because InstallSolution needs the
                                // SolutionPath and FeatureID the generator produces. Both steps
                                // forward their progress messages to the dialog's sub-label.
                                solutionGenerator.CreateSolution(message => ProgressDialog.Current.Report(message));
                                SharePointHelper.InstallSolution(
                                    solutionGenerator.SolutionPath,
                                    new Guid(solutionGenerator.FeatureID),
                                    oldSolutionFileName,
                                    oldFeatureID,
                                    message => ProgressDialog.Current.Report(message));
                            }, ProgressDialogSettings.WithSubLabel);

                            if (result.OperationFailed)
                            {
                                var ex = result.Error as SPDuplicateObjectException;
                                // The file name is lowered before the Contains test, so the error
                                // message is searched for the lowercase form. A null
                                // SolutionFileName becomes the empty string, for which Contains
                                // returns true.
                                var solutionFileName = (solutionGenerator.SolutionFileName ?? string.Empty).ToLower();

                                // Only a duplicate-object error that mentions this solution file
                                // gets the rename hint; every other failure uses the generic error
                                // box. Returning here leaves the package's stored IDs from the
                                // previous deploy untouched.
                                if (ex != null && result.Error.Message.Contains(solutionFileName))
                                {
                                    MessageBoxHelper.ShowError("The SharePoint solution '{0}' already exists. Please choose another name for your web service and deploy again.", solutionFileName);
                                }
                                else
                                {
                                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                                }

                                return;
                            }

                            // The generator's IDs and file name are written back so the next
                            // deploy passes them as the old identifiers and delete can find the
                            // solution. SetUnchanged and the notification then mark the package as
                            // matching what was deployed.
                            this.ViewModel.Package.SolutionID = solutionGenerator.SolutionID;
                            this.ViewModel.Package.FeatureID = solutionGenerator.FeatureID;
                            this.ViewModel.Package.SolutionFileName = solutionGenerator.SolutionFileName;
                            this.ViewModel.Package.SetUnchanged();
                            this.ViewModel.RaisePropertyChanged("HasChanges");

                            if (MessageBoxHelper.Confirm("The web service package was successfully deployed.\n\n" +
                                                        "Do you want to open the service url?"))
                            {
                                string serviceUrl;
                                // Example: a package named Orders yields /_vti_bin/Orders.svc/mex
                                // for non-OData types, or /_vti_bin/Orders.svc/$metadata for
                                // OData. The leading slash makes the relative path replace any
                                // path on the central administration URL, keeping only its scheme,
                                // host and port.
                                if (this.ViewModel.Package.WebService.Type != WebServiceTypes.OData)
                                {
                                    serviceUrl = new Uri(new Uri(SharePointHelper.GetCentralAdministrationSiteUrl()), "/_vti_bin/{0}.svc/mex".ReplaceWith(this.ViewModel.Package.Name)).ToString();
                                }
                                else
                                {
                                    serviceUrl = new Uri(new Uri(SharePointHelper.GetCentralAdministrationSiteUrl()), "/_vti_bin/{0}.svc/$metadata".ReplaceWith(this.ViewModel.Package.Name)).ToString();
                                }

                                // Process.Start with a URL lets the shell open it with the default
                                // browser.
                                Process.Start(serviceUrl);
                            }
                        }
                        else
                        {
                            // Opens the connection dialog if needed; the connection is then read
                            // into a local for the progress lambda.
                            this.CheckECSCoreConnection();

                            var package = this.ViewModel.Package;
                            var ecsCoreConnection = this.ViewModel.ECSCoreConnection;
                            // SolutionFileName holds the extension name from the last successful
                            // ECS Core deploy, set below; it is blank for a package that was never
                            // deployed.
                            var oldExtensionName = package.SolutionFileName;
                            var solutionGenerator = new ECSCoreSolutionGenerator(package);

                            // best practicve: do not perform network connections on UI thread, show a progress dialog to indicate this to the user
                            var result = ProgressDialog.Execute(this, "Deploying web service package...", () =>
                            {
                                solutionGenerator.CreateSolution(message => ProgressDialog.Current.Report(message));

                                var client = new ECSCoreClient(ecsCoreConnection);

                                ProgressDialog.Current.Report("Checking ECS Core package...");
                                // Example: package Orders gives OrdersController, the name used to
                                // recognise this package's service among every extension's
                                // services.
                                var controllerTypeName = "{0}Controller".ReplaceWith(package.Name);
                                var extensions = client.GetExtensions();

                                // On a first deploy, an extension already named like the package
                                // belongs to something else, so deployment aborts. On a redeploy
                                // the same name is expected and allowed through.
                                if (oldExtensionName.IsNullOrWhiteSpace())
                                {
                                    if (extensions.Any(i => i.Name == package.Name))
                                    {
                                        throw new ERPConnectServiceException("An extension with name '{0}' already exists on ECS Core server.", package.Name);
                                    }
                                }

                                // Checked on every deploy: any extension with a different name
                                // that exposes a service with this controller type name blocks the
                                // upload. The package's own extension is excluded by the name
                                // comparison.
                                if (extensions.Any(i => i.Name != package.Name && i.Services.Any(s => s.ControllerTypeName == controllerTypeName)))
                                {
                                    throw new ERPConnectServiceException("An extension web service with name '{0}' already exists on ECS Core server.", package.Name);
                                }

                                ProgressDialog.Current.Report("Uploading ECS Core package to server...");
                                // Throwing inside the lambda is how the checks above abort:
                                // ProgressDialog.Execute surfaces the exception through
                                // result.Error, and the upload never runs.
                                client.UploadExtension(solutionGenerator.AssemblyPath, oldExtensionName, package);
                            }, ProgressDialogSettings.WithSubLabel);

                            if (result.OperationFailed)
                            {
                                // The checks' own ERPConnectServiceException carries a user-facing
                                // sentence and is shown as a plain message; anything else, such as
                                // transport errors, goes to the progress error box.
                                if (result.Error is ERPConnectServiceException)
                                {
                                    MessageBoxHelper.Show(result.Error.Message);
                                }
                                else
                                {
                                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                                }

                                // DeployFailed is written into the test command's active
                                // ObjectContext scope, so OnTestOperationCommandExecuted can stop
                                // before opening the test dialog.
                                if (calledFromTestOperationCommand)
                                {
                                    ObjectContext.Set("DeployFailed", true);
                                }
                            }
                            else
                            {
                                // The package name becomes the stored extension name. The next
                                // deploy then passes it as oldExtensionName and skips the
                                // first-deploy existence check.
                                this.ViewModel.Package.SolutionFileName = package.Name;
                                this.ViewModel.Package.SetUnchanged();
                                this.ViewModel.RaisePropertyChanged("HasChanges");

                                MessageBoxHelper.Show("The web service package was successfully deployed.\n\n" +
                                                        "It takes a few seconds until the web service is available for usage.");
                            }
                        }
                    }
                }
            });
        }

        private void OnDeletePackageCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                var isSharePointTarget = this.ViewModel.Package.IsSharePointTarget;
                if (isSharePointTarget)
                {
                    // SharePoint deletion needs both the solution file name and the feature ID
                    // saved by a previous deploy; without them the handler stops before asking.
                    // ECS Core deletion uses only the package name.
                    if (this.ViewModel.Package.SolutionFileName.IsNullOrWhiteSpace() ||
                        this.ViewModel.Package.FeatureID.IsNullOrWhiteSpace())
                    {
                        MessageBoxHelper.ShowWarning("No SharePoint solution defined.");
                        return;
                    }
                }

                bool dialogResult = MessageBoxHelper.Confirm(isSharePointTarget ? StringTable.ConfirmMessagePackageDeletion : StringTable.ConfirmMessagePackageDeletionECSCore);

                if (dialogResult)
                {
                    // Assigned in exactly one of the two branches below, so it is set by the time
                    // its OperationFailed is checked.
                    ProgressDialogResult deleteResult = null;

                    if (isSharePointTarget)
                    {
                        var solutionFileName = this.ViewModel.Package.SolutionFileName;
                        // Name and feature ID are read on the UI thread before the progress
                        // lambda; a stored FeatureID that does not parse as a Guid throws here.
                        var featureID = new Guid(this.ViewModel.Package.FeatureID);

                        // best practicve: do not perform network connections on UI thread, show a progress dialog to indicate this to the user
                        deleteResult = ProgressDialog.Execute(this, "Deleting web service package...", () =>
                        {
                            SharePointHelper.UninstallSolution(solutionFileName, featureID, message => ProgressDialog.Current.Report(message));
                        }, ProgressDialogSettings.WithSubLabel);
                    }
                    else
                    {
                        this.CheckECSCoreConnection();
                        var name = this.ViewModel.Package.Name;
                        var connection = this.ViewModel.ECSCoreConnection;

                        // best practicve: do not perform network connections on UI thread, show a progress dialog to indicate this to the user
                        deleteResult = ProgressDialog.Execute(this, "Deleting ECS Core package...", () =>
                        {
                            using (Timeout.Wait(700))
                            {
                                var client = new ECSCoreClient(connection);
                                client.DeleteExtension(name);
                            }
                        }, ProgressDialogSettings.WithSubLabel);
                    }

                    // A failure keeps the current package loaded. Only success replaces it with a
                    // fresh default package, so the deleted definition is gone from the designer.
                    if (deleteResult.OperationFailed)
                    {
                        MessageBoxHelper.ShowErrorForProgressDialog(deleteResult.Error);
                        return;
                    }

                    this.ViewModel.CreateNewPackage("ERPConnect Services SharePoint", WebServiceTypes.Default);

                    MessageBoxHelper.Show("The web service package was successfully deleted.");
                }
            });
        }

        private void OnOpenFromFileCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Example: nothing opened yet gives true, so the usual unsaved-changes check runs.
                // After opening a file, a package that still serializes to that file's XML skips
                // the prompt entirely, while any difference sets confirmed and falls back to
                // ConfirmIfPackageHasChanged.
                bool confirmed = this._lastOpenedXml.IsNullOrWhiteSpace();

                if (!confirmed)
                {
                    // Parsing and then calling ToString formats the text the same way
                    // _lastOpenedXml was produced, so only content differences count as changes.
                    var xml = XDocument.Parse(this.ViewModel.Package.ToXml()).ToString();

                    if (xml != this._lastOpenedXml)
                    {
                        confirmed = true;
                    }
                }

                if (confirmed)
                {
                    if (!this.ConfirmIfPackageHasChanged())
                    {
                        return;
                    }
                }

                var dialog = new OpenFileDialog
                {
                    DefaultExt = "wcsm",
                    Filter = "{0} definition file (*.wcsm)|*.wcsm".ReplaceWith(StringTable.ApplicationTitle),
                    InitialDirectory = FileDialogHelper.GetFileDialogPath(),
                    Title = "Where do you want to open the file?",
                    AddExtension = true,
                    RestoreDirectory = true
                };

                if (dialog.ShowDialog(this).GetValueOrDefault())
                {
                    // The chosen folder is remembered; FileDialogHelper.GetFileDialogPath supplies
                    // it as the starting folder of later file dialogs.
                    SettingsHelper.SaveFileDialogDirectory(Path.GetDirectoryName(dialog.FileName));

                    // The text goes through XDocument first, so malformed XML throws here, before
                    // the current package or _lastOpenedXml is replaced.
                    var xml = XDocument.Load(new StringReader(File.ReadAllText(dialog.FileName)));
                    // The normalized text is stored and then used to build the package, so the
                    // comparison at the next open starts from exactly the loaded content.
                    this._lastOpenedXml = xml.ToString();

                    this.ViewModel.CreateNewPackage(this._lastOpenedXml);
                    // The recent-file entry is labelled with the name inside the loaded package,
                    // not the file name.
                    this.ViewModel.AddRecentFile(this.ViewModel.Package.Name, dialog.FileName);
                    
                }
            });
        }

        private void OnSaveToFileCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // A blank package name falls back to NewWebService.wcsm as the suggested file
                // name.
                var dialog = new SaveFileDialog
                {
                    FileName = "{0}.wcsm".ReplaceWith(this.ViewModel.Package.Name.IsNullOrWhiteSpace() ? "NewWebService" : this.ViewModel.Package.Name),
                    DefaultExt = "wcsm",
                    Filter = "{0} definition file (*.wcsm)|*.wcsm".ReplaceWith(StringTable.ApplicationTitle),
                    InitialDirectory = FileDialogHelper.GetFileDialogPath(),
                    Title = "Where do you want to save the file?",
                    AddExtension = true,
                    RestoreDirectory = true
                };

                if (dialog.ShowDialog(this).GetValueOrDefault())
                {
                    SettingsHelper.SaveFileDialogDirectory(Path.GetDirectoryName(dialog.FileName));

                    // Round-tripping through XDocument writes the package XML with XDocument's
                    // formatting; Save overwrites an existing file at the chosen path.
                    var xml = XDocument.Load(new StringReader(this.ViewModel.Package.ToXml()));
                    xml.Save(dialog.FileName);
                    this.ViewModel.AddRecentFile(this.ViewModel.Package.Name, dialog.FileName);
                }
            });
        }

        private void OnExportToSolutionCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                var canceled = false;

                ValidationInfoCollection errors;
                // Same rule as deploy: validation errors are listed, and only a non-OK close of
                // the MessagesDialog stops the export.
                if (!this.ViewModel.Validate(out errors))
                {
                    canceled = !new MessagesDialog(errors) { Owner = this }.ShowDialog().GetValueOrDefault();
                }

                if (!canceled)
                {
                    // For SharePoint, the generated .wsp at SolutionPath is copied to the user's
                    // file. For ECS Core, a package file is built after generation and
                    // PackageFilePath is copied. Either way, generation finishes before the save
                    // dialog opens, and canceling it leaves the generated file where the generator
                    // wrote it.
                    if (this.ViewModel.Package.IsSharePointTarget)
                    {
                        var solutionGenerator = new SharePointSolutionGenerator(this.ViewModel.Package);

                        // best practicve: do not perform local workloads on UI thread, show a progress dialog to indicate this to the user
                        var result = ProgressDialog.Execute(this, "Creating web service package...", () =>
                        {
                            solutionGenerator.CreateSolution(message => ProgressDialog.Current.Report(message));
                        }, ProgressDialogSettings.WithSubLabel);

                        if (result.OperationFailed)
                        {
                            MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                            return;
                        }

                        var dialog = new SaveFileDialog
                        {
                            FileName = solutionGenerator.SolutionFileName, // Default file name
                            DefaultExt = "wsp", // Default file extension
                            Filter = "SharePoint solution file (*.wsp)|*.wsp", // Filter files by extension
                            InitialDirectory = FileDialogHelper.GetFileDialogPath(),
                            Title = "Where do you want to save the file?",
                            AddExtension = true,
                            RestoreDirectory = true
                        };

                        if (dialog.ShowDialog(this).GetValueOrDefault())
                        {
                            SettingsHelper.SaveFileDialogDirectory(Path.GetDirectoryName(dialog.FileName));

                            try
                            {
                                // Overwrite is true, so an existing destination file is replaced.
                                // Copy errors are reported here with their exception, and the
                                // handler then ends normally.
                                File.Copy(solutionGenerator.SolutionPath, dialog.FileName, true);
                            }
                            catch (Exception exc)
                            {
                                MessageBoxHelper.ShowError("Couldn't copy exported web service package to destination folder.", exc);
                            }
                        }
                    }
                    else
                    {
                        // Opens the connection dialog when settings are missing or invalid, before
                        // the ECS Core generator is built.
                        this.CheckECSCoreConnection();

                        var solutionGenerator = new ECSCoreSolutionGenerator(this.ViewModel.Package);

                        // best practicve: do not perform local workloads on UI thread, show a progress dialog to indicate this to the user
                        var result = ProgressDialog.Execute(this, "Creating web service package...", () =>
                        {
                            // The second argument true and the extra CreatePackageFile call are
                            // specific to this export path; the deploy path calls CreateSolution
                            // without them.
                            solutionGenerator.CreateSolution(message => ProgressDialog.Current.Report(message), true);
                            solutionGenerator.CreatePackageFile();
                        }, ProgressDialogSettings.WithSubLabel);

                        if (result.OperationFailed)
                        {
                            MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                            return;
                        }

                        var dialog = new SaveFileDialog
                        {
                            FileName = solutionGenerator.PackageFileName, // Default file name
                            DefaultExt = "ecspackage", // Default file extension
                            Filter = "ECS Core package file (*.ecspackage)|*.ecspackage", // Filter files by extension
                            InitialDirectory = FileDialogHelper.GetFileDialogPath(),
                            Title = "Where do you want to save the file?",
                            AddExtension = true,
                            RestoreDirectory = true
                        };

                        if (dialog.ShowDialog(this).GetValueOrDefault())
                        {
                            SettingsHelper.SaveFileDialogDirectory(Path.GetDirectoryName(dialog.FileName));

                            try
                            {
                                File.Copy(solutionGenerator.PackageFilePath, dialog.FileName, true);
                            }
                            catch (Exception exc)
                            {
                                MessageBoxHelper.ShowError("Couldn't copy exported web service package to destination folder.", exc);
                            }
                        }
                    }
                }
            });
        }

        private void OpenAPIOptionsCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // The dialog's boolean result is not used here; accepted options are stored and
                // persisted inside ShowOpenAPIOptionsDialog.
                this.ShowOpenAPIOptionsDialog();
            });
        }

        private void OnExportToOpenAPI2CommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Package, connection and options are read on the UI thread before the progress
                // lambda runs, so the generator works with the values current at the moment of the
                // click.
                var package = this.ViewModel.Package;
                var ecsCoreConnection = this.ViewModel.ECSCoreConnection;
                var options = this.ViewModel.OpenAPIOptions;

                // best practicve: do not perform network connections on UI thread, show a progress dialog to indicate this to the user
                var result = ProgressDialog.Execute(this, "Creating OpenAPI Definition...", () =>
                {
                    var generator = new OpenAPI2Generator()
                    {
                        ECSCoreConnection = ecsCoreConnection,
                        OpenAPIOptions = options,
                        PackageInfo = package
                    };

                    // The definition is built from the package's data through
                    // GenerateDefinitionFromPackageInfo, then handed to OpenAPI2Saver with the
                    // package name as its FileName.
                    var definition = generator.GenerateDefinitionFromPackageInfo();

                    new OpenAPI2Saver
                    {
                        FileName = package.Name
                    }.SaveOpenAPI2ToFile(definition);
                });

                // A generation or save error is shown through the progress error box; success
                // produces no message from this handler.
                if (result.OperationFailed)
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                    return;
                }
            });
        }

        private void OnExportToVisualStudio2012CommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                var dialog = new ExportToVisualStudioDialog(this.ViewModel.Package)
                {
                    Owner = this
                };

                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    var package = this.ViewModel.Package;
                    // The dialog's results are copied into locals before the lambda, so the
                    // generator needs only these values and the package.
                    var solutionName = dialog.ViewModel.SolutionName;
                    var solutionDirectory = dialog.ViewModel.SolutionDirectory;
                    var @namespace = dialog.ViewModel.Namespace;

                    // best practicve: do not perform local workloads on UI thread, show a progress dialog to indicate this to the user
                    var result = ProgressDialog.Execute(this, "Creating Visual Studio solution...", () =>
                    {
                        var solutionGenerator = new VisualStudioSharePointSolutionGenerator(package, solutionName, @namespace);
                        solutionGenerator.CreateSolution(solutionDirectory);
                    });

                    if (result.OperationFailed)
                    {
                        MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                        return;
                    }

                    if (MessageBoxHelper.Confirm("The Visual Studio solution has successfully been created.\n\nDo you want to open the solution folder?"))
                    {
                        // Process.Start on a directory path opens it with the shell's default
                        // handler.
                        Process.Start(dialog.ViewModel.SolutionDirectory);
                    }
                }
            });
        }

        private void OnAboutCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                var dialog = new AboutDialog
                {
                    Owner = this
                };

                // The result of the about dialog is ignored; it only displays information.
                dialog.ShowDialog();
            });
        }

        private void OnOptionsCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // The dialog receives the current values and edits its own copies. They are
                // written back to the package and its web service only on OK, so canceling leaves
                // everything as it was.
                var dialog = new EditOptionsDialog(
                    this.ViewModel.Package.UnicodeSystem,
                    this.ViewModel.Package.WebService.IncludeErrorDetails,
                    this.ViewModel.Package.WebService.UseEmptyStringAsDefaultValueForInputParametersAndVariables,
                    this.ViewModel.Package.WebService.UseEmptyStructureAsDefaultValueForInputParametersAndVariables)
                {
                    Owner = this
                };

                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    this.ViewModel.Package.UnicodeSystem = dialog.ViewModel.UnicodeSystem;
                    this.ViewModel.Package.WebService.IncludeErrorDetails = dialog.ViewModel.IncludeErrorDetails;
                    this.ViewModel.Package.WebService.UseEmptyStringAsDefaultValueForInputParametersAndVariables = dialog.ViewModel.UseEmptyStringAsDefaultValueForInputParametersAndVariables;
                    this.ViewModel.Package.WebService.UseEmptyStructureAsDefaultValueForInputParametersAndVariables = dialog.ViewModel.UseEmptyStructureAsDefaultValueForInputParametersAndVariables;
                }
            });
        }
        
        private void OnTest1WebServiceCommandExecuted(object sender, EventArgs e)
        {
        }

        private void OnTest2WebServiceCommandExecuted(object sender, EventArgs e)
        {
        }

        private void OnTest3WebServiceCommandExecuted(object sender, EventArgs e)
        {
        }

        private void OnGenerateSourcesCommandExecuted(object sender, EventArgs e)
        {
        }

        private void OnResourceTypeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click goes through the view model's command, so the same CanExecute rule
            // applies as for the ribbon button; a null command or one that cannot run does
            // nothing.
            this.Execute(() =>
            {
                var command = this.ViewModel.EditResourceTypeCommand;
                if (command != null && command.CanExecute(null))
                    command.Execute(null);
            });
        }

        private void OnCustomDataTypeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                var command = this.ViewModel.EditCustomDataTypeCommand;
                if (command != null && command.CanExecute(null))
                    command.Execute(null);
            });
        }

        private void OnOperationMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                var command = this.ViewModel.EditOperationCommand;
                if (command != null && command.CanExecute(null))
                    command.Execute(null);
            });
        }

        private void OnNewResourceTypeCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // The scope makes the package and its web service available to the dialog through
                // ObjectContext for as long as the using block lasts.
                using (var scope = ObjectContext.BeginScope())
                {
                    ObjectContext.Set(this.ViewModel.Package);
                    ObjectContext.Set(this.ViewModel.Package.WebService);

                    var dialog = new EditResourceTypeDialog
                    {
                        Owner = this
                    };

                    // OK appends the new resource type and selects it; cancel only returns
                    // keyboard focus to the grid.
                    if (dialog.ShowDialog().GetValueOrDefault())
                    {
                        this.UpdateResourceType(dialog.ViewModel.ResourceType);
                    }
                    else
                    {
                        this.ResourceTypesGrid.Focus();
                    }
                }
            });
        }

        private void OnEditResourceTypeCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedResourceType != null)
                {
                    using (var scope = ObjectContext.BeginScope())
                    {
                        ObjectContext.Set(this.ViewModel.Package);
                        ObjectContext.Set(this.ViewModel.Package.WebService);

                        // The dialog receives the selected item. On OK, its resulting ResourceType
                        // replaces that item through UpdateResourceType with replace set to true.
                        var dialog = new EditResourceTypeDialog(this.ViewModel.SelectedResourceType)
                        {
                            Owner = this
                        };

                        if (dialog.ShowDialog().GetValueOrDefault())
                        {
                            this.UpdateResourceType(dialog.ViewModel.ResourceType, true);
                        }
                        else
                        {
                            this.ResourceTypesGrid.Focus();
                        }
                    }
                }
            });
        }

        private void OnDeleteResourceTypeCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedResourceType != null)
                {
                    // The prompt names the entity by its CustomDataTypeName. Declining returns
                    // focus to the grid and leaves the collection unchanged.
                    if (!MessageBoxHelper.Confirm("Do you really want to delete the entity '{0}'?".ReplaceWith(this.ViewModel.SelectedResourceType.CustomDataTypeName)))
                    {
                        this.ResourceTypesGrid.Focus();
                        return;
                    }

                    this.ViewModel.Package.WebService.ResourceTypes.Remove(this.ViewModel.SelectedResourceType);
                    // The selection is cleared before refreshing, so UpdateResourceType selects
                    // the first remaining row, or none when the grid is empty.
                    this.ViewModel.SelectedResourceType = null;

                    this.UpdateResourceType();
                }
            });
        }

        private void OnNewCustomDataTypeCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                using (var scope = ObjectContext.BeginScope())
                {
                    ObjectContext.Set(this.ViewModel.Package);
                    // For custom data types, the dialog receives the package and its
                    // CustomDataTypes collection through ObjectContext, instead of the web service
                    // object.
                    ObjectContext.Set(this.ViewModel.Package.WebService.CustomDataTypes);

                    var dialog = new EditCustomDataTypeDialog
                    {
                        Owner = this
                    };

                    if (dialog.ShowDialog().GetValueOrDefault())
                    {
                        this.UpdateCustomDataType(dialog.ViewModel.CustomDataType);
                    }
                    else
                    {
                        this.CustomDataTypesGrid.Focus();
                    }
                }
            });
        }

        private void OnEditCustomDataTypeCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedCustomDataType != null)
                {
                    using (var scope = ObjectContext.BeginScope())
                    {
                        ObjectContext.Set(this.ViewModel.Package);
                        ObjectContext.Set(this.ViewModel.Package.WebService.CustomDataTypes);

                        var dialog = new EditCustomDataTypeDialog(this.ViewModel.SelectedCustomDataType)
                        {
                            Owner = this
                        };

                        if (dialog.ShowDialog().GetValueOrDefault())
                        {
                            this.UpdateCustomDataType(dialog.ViewModel.CustomDataType, true);
                        }
                        else
                        {
                            this.CustomDataTypesGrid.Focus();
                        }
                    }
                }
            });
        }

        private void OnCopyCustomDataTypeCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedCustomDataType != null)
                {
                    var customDataTypes = this.ViewModel.Package.WebService.CustomDataTypes;
                    // The dialog edits a clone, so the original keeps its name and content if the
                    // user cancels. On OK, the copy is added as a new entry rather than replacing
                    // the original.
                    var customDataType = this.ViewModel.SelectedCustomDataType.Clone() as CustomDataTypeInfo;

                    // add tailing number
                    const int startAtNumber = 2;
                    // The suffix search starts at 2. Copying Address tries Address2, then Address3
                    // and so on, until IsUnique holds for the Name key. The number is appended to
                    // the full original name, so copying Address2 tries Address22 first.
                    int i = startAtNumber;
                    var name = customDataType.Name + i;
                    while (!customDataTypes.IsUnique(name, c => c.Name))
                    {
                        name = customDataType.Name + ++i;
                    }

                    customDataType.Name = name;

                    using (var scope = ObjectContext.BeginScope())
                    {
                        ObjectContext.Set(this.ViewModel.Package);
                        ObjectContext.Set(this.ViewModel.Package.WebService.CustomDataTypes);

                        var dialog = new EditCustomDataTypeDialog(customDataType)
                        {
                            Owner = this
                        };

                        if (dialog.ShowDialog().GetValueOrDefault())
                        {
                            this.UpdateCustomDataType(dialog.ViewModel.CustomDataType);
                        }
                        else
                        {
                            this.CustomDataTypesGrid.Focus();
                        }
                    }
                }
            });
        }

        private void OnDeleteCustomDataTypeCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedCustomDataType != null)
                {
                    if (!MessageBoxHelper.Confirm("Do you really want to delete the custom data type '{0}'?".ReplaceWith(this.ViewModel.SelectedCustomDataType.Name)))
                    {
                        this.CustomDataTypesGrid.Focus();
                        return;
                    }

                    // The usage check runs after the confirmation: a type still referenced
                    // somewhere in the package is reported and kept, even though the user agreed
                    // to delete it.
                    if (this.ViewModel.Package.IsCustomDataTypeUsed(this.ViewModel.SelectedCustomDataType))
                    {
                        MessageBoxHelper.ShowWarning("Custom data type '{0}' is in use and cannot not be deleted.".ReplaceWith(this.ViewModel.SelectedCustomDataType.Name));
                        return;
                    }

                    this.ViewModel.Package.WebService.CustomDataTypes.Remove(this.ViewModel.SelectedCustomDataType);
                    // Clearing the selection lets UpdateCustomDataType fall back to the first row,
                    // or no selection when the list is empty.
                    this.ViewModel.SelectedCustomDataType = null;

                    this.UpdateCustomDataType();
                }
            });
        }

        private void OnNewOperationCommandExecuted(object sender, EventArgs e)
        {
            // Cleanup for the cancel paths: removes from the package's collection every custom
            // data type that the name dialog lists as required.
            Action<EditOperationNameDialog> deleteAlreadyAddedCustomDataTypes = dialog =>
            {
                var customDataTypes = this.ViewModel.Package.WebService.CustomDataTypes;
                foreach (var customDataType in dialog.ViewModel.RequiredCustomDataTypes)
                {
                    customDataTypes.Remove(customDataType);
                }
            };

            this.Execute(() =>
            {
                var packageName = this.ViewModel.Package.Name;
                // Rejected names: blank, not a valid identifier, or equal to
                // SourceCodeHelper.GetLastNamespacePart(). The check runs before any dialog opens,
                // so no operation is started with such a name.
                if (string.IsNullOrWhiteSpace(packageName) ||
                    !packageName.IsValidIdentifier() ||
                    packageName == SourceCodeHelper.GetLastNamespacePart())
                {
                    MessageBoxHelper.ShowError("Package name is not valid and needs to be correct in order to continue.");
                    return;
                }

                using (var scope = ObjectContext.BeginScope())
                {
                    ObjectContext.Set(this.ViewModel.Package);
                    ObjectContext.Set(this.ViewModel.Package.WebService);

                    var nameDialog = new EditOperationNameDialog
                    {
                        Owner = this
                    };

                    // Two steps: the name dialog produces the operation and the designer dialog
                    // edits it. Only OK in both adds it; canceling either one runs the cleanup
                    // above.
                    if (nameDialog.ShowDialog().GetValueOrDefault())
                    {
                        var designerDialog = new DesignerDialog(nameDialog.ViewModel.Operation)
                        {
                            Owner = this
                        };

                        if (designerDialog.ShowDialog().GetValueOrDefault())
                        {
                            this.UpdateOperation(designerDialog.ViewModel.Operation);
                        }
                        else
                        {
                            deleteAlreadyAddedCustomDataTypes(nameDialog);
                            this.OperationsGrid.Focus();
                        }
                    }
                    else
                    {
                        deleteAlreadyAddedCustomDataTypes(nameDialog);
                    }
                }
            });
        }

        private void OnEditOperationCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedOperation != null)
                {
                    using (var scope = ObjectContext.BeginScope())
                    {
                        ObjectContext.Set(this.ViewModel.Package);
                        ObjectContext.Set(this.ViewModel.Package.WebService);

                        var dialog = new DesignerDialog(this.ViewModel.SelectedOperation)
                        {
                            Owner = this
                        };

                        if (dialog.ShowDialog().GetValueOrDefault())
                        {
                            // The edited operation replaces the selected one in place, so its
                            // position in the Operations collection stays the same.
                            this.UpdateOperation(dialog.ViewModel.Operation, true);
                        }
                        else
                        {
                            this.OperationsGrid.Focus();
                        }
                    }
                }
            });
        }

        private void OnCopyOperationCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedOperation != null)
                {
                    var operations = this.ViewModel.Package.WebService.Operations;
                    // The clone is edited and added as a new operation; the selected original
                    // stays unchanged whatever the user does.
                    var operation = (WebServiceOperationInfo)this.ViewModel.SelectedOperation.Clone();

                    // add tailing number
                    const int startAtNumber = 2;
                    // Same suffix rule as for custom data types: for example, GetOrders becomes
                    // GetOrders2, or GetOrders3 when GetOrders2 already exists.
                    int i = startAtNumber;
                    var name = operation.Name + i;
                    while (!operations.IsUnique(name, o => o.Name))
                    {
                        name = operation.Name + ++i;
                    }

                    operation.Name = name;

                    using (var scope = ObjectContext.BeginScope())
                    {
                        ObjectContext.Set(this.ViewModel.Package);
                        ObjectContext.Set(this.ViewModel.Package.WebService);

                        var nameDialog = new EditOperationNameDialog(operation)
                        {
                            Owner = this
                        };

                        if (nameDialog.ShowDialog().GetValueOrDefault())
                        {
                            // The name from the dialog's view model is copied back onto the clone,
                            // so the designer and the added operation carry the name the user
                            // confirmed.
                            operation.Name = nameDialog.ViewModel.Operation.Name;

                            var designerDialog = new DesignerDialog(operation)
                            {
                                Owner = this
                            };

                            if (designerDialog.ShowDialog().GetValueOrDefault())
                            {
                                this.UpdateOperation(designerDialog.ViewModel.Operation);
                                // Returning skips the focus call below, which runs after a cancel
                                // in either dialog.
                                return;
                            }
                        }

                        this.OperationsGrid.Focus();
                    }
                }
            });
        }

        private void OnDeleteOperationCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (this.ViewModel.SelectedOperation != null)
                {
                    // Declining the prompt returns focus to the grid and keeps the operation.
                    if (!MessageBoxHelper.Confirm("Do you really want to delete the operation '{0}'?".ReplaceWith(this.ViewModel.SelectedOperation.Name)))
                    {
                        this.OperationsGrid.Focus();
                        return;
                    }

                    this.ViewModel.Package.WebService.Operations.Remove(this.ViewModel.SelectedOperation);
                    this.ViewModel.SelectedOperation = null;

                    // With the selection cleared, UpdateOperation selects the first remaining
                    // operation, or none when the list is empty.
                    this.UpdateOperation();
                }
            });
        }

        private void OnTestOperationCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // A package that was never deployed (no SolutionFileName; a package read from a
                // file has an empty one) or has unsaved changes must be deployed before it can be
                // tested.
                if (this.ViewModel.Package.SolutionFileName.IsNullOrWhiteSpace() ||
                    (this.ViewModel.Package.SolutionFileName != null &&
                     this.ViewModel.Package.HasChanges))
                {
                    if (!MessageBoxHelper.Confirm("The web service package needs to be deployed before the operation can be tested.\n\n" +
                                                    "Do you want to deploy it right now?"))
                    {
                        return;
                    }

                    // Deploy goes through the view model command so its CanExecute rule applies.
                    // The flag set in this scope makes the deploy handler skip its own
                    // confirmation, since the user has just agreed here.
                    if (this.ViewModel.DeployPackageCommand.CanExecute(null))
                    {
                        using (ObjectContext.BeginScope())
                        {
                            ObjectContext.Set("CalledFromTestOperationCommand", true);
                            this.ViewModel.DeployPackageCommand.Execute(null);

                            // DeployFailed is set by the deploy handler's ECS Core failure path
                            // while this scope is active; reading it before the scope ends lets a
                            // failed deploy stop the test.
                            if (ObjectContext.Get<bool>("DeployFailed", false))
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        MessageBoxHelper.ShowError("Unable to call deploy dialog.");
                    }
                }

                // After any deploy, the test dialog opens only for a selected operation on an ECS
                // Core target with a connection object; SharePoint targets end here without a
                // dialog.
                if (this.ViewModel.SelectedOperation != null &&
                    this.ViewModel.ECSCoreConnection != null &&
                    this.ViewModel.Package.IsECSCoreTarget)
                {
                    using (ObjectContext.BeginScope())
                    {
                        ObjectContext.Set(this.ViewModel.Package);
                        ObjectContext.Set(this.ViewModel.Package.WebService);

                        // The dialog receives the connection and operation directly, and the
                        // package and web service through the ObjectContext scope above.
                        var dialog = new WebServiceOperationTestDialog(this.ViewModel.ECSCoreConnection, this.ViewModel.SelectedOperation)
                        {
                            Owner = this
                        };

                        dialog.ShowDialog();
                    }
                }
            });
        }

        private void OnECSServiceApplicationSelectionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                var dialog = new ECSServiceDialog(this.ViewModel.ECSCoreConnection)
                {
                    Owner = this
                };

                // On OK the connection is persisted to settings. ServiceApplication changes only
                // when the dialog returns a non-blank selection, so an empty choice keeps the
                // previous value.
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    SettingsHelper.SaveECSCoreConnection(this.ViewModel.ECSCoreConnection);
                    if (!dialog.SelectedServiceApplication.IsNullOrWhiteSpace())
                    {
                        this.ViewModel.Package.ServiceApplication = dialog.SelectedServiceApplication;
                    }
                }
            });
        }

        private void OnOpenRecentFileSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Fires on every selection change. A NewValue that is not a RecentFile, such as null
            // when the selection clears, is ignored.
            var item = e.NewValue as RecentFile;
            if (item != null)
            {
                try
                {
                    // Unlike the open dialog, this path does not ask about unsaved changes. The
                    // normalized text is stored in _lastOpenedXml exactly as it is for a file
                    // opened through the dialog.
                    this._lastOpenedXml = XDocument.Load(new StringReader(File.ReadAllText(item.Path))).ToString();

                    this.ViewModel.CreateNewPackage(this._lastOpenedXml);
                    // The loaded package is flagged as changed; OnTestOperationCommandExecuted
                    // treats such a package as needing a deploy before testing.
                    this.ViewModel.Package.HasChanges = true;
                }
                catch (Exception ex)
                {
                    // A missing file offers to drop the stale entry from the list. Other errors,
                    // such as malformed XML, are shown as errors; when reading or parsing fails,
                    // the current package stays loaded.
                    if (ex is System.IO.FileNotFoundException)
                    {
                        if (MessageBoxHelper.Confirm("{0}\n\nDo you want to remove the item from the list?", ex.Message))
                        {
                            this.ViewModel.RemoveRecentFile(item.Path);
                        }
                    }
                    else
                    {
                        MessageBoxHelper.ShowError(ex);
                    }
                }
            }
        }

        private void OnRibbonGalleryContextMenuClick(object sender, RoutedEventArgs e)
        {
            // Takes the gallery's highlighted entry; nothing is removed when no RecentFile is
            // highlighted.
            var item = this.RecentFileGallery.HighlightedItem as RecentFile;
            if (item != null)
            {
                this.ViewModel.RemoveRecentFile(item.Path);
            }
        }

        #endregion

        #region Helper Methods

        private bool ConfirmIfPackageHasChanged()
        {
            // With no unsaved changes it returns true without prompting; otherwise it returns the
            // user's answer to the discard question.
            if (!this.ViewModel.HasChanges)
            {
                return true;
            }

            return MessageBoxHelper.Confirm(StringTable.ConfirmMessagePackageHasChanged);
        }

        /// <summary>
        /// Replace must run while SelectedResourceType still points at the old item, so the
        /// selection moves to the new item only afterwards.
        /// </summary>
        private void UpdateResourceType(ResourceTypeInfo resourceType, bool replace = false)
        {
            if (replace)
            {
                this.ViewModel.Package.WebService.ResourceTypes.Replace(this.ViewModel.SelectedResourceType, resourceType);
            }
            else
            {
                this.ViewModel.Package.WebService.ResourceTypes.Add(resourceType);
            }

            this.ViewModel.SelectedResourceType = resourceType;
            this.UpdateResourceType();
        }

        private void UpdateResourceType()
        {
            // Refresh makes the grid re-read the collection. Selection example: a selected item
            // found in the grid selects its index; no selection with three rows selects 0; an
            // empty grid gets -1, which clears the selection. IndexOf also returns -1 when the
            // selected item is not in the grid.
            this.ResourceTypesGrid.Items.Refresh();
            var index = -1;

            if (this.ViewModel.SelectedResourceType != null)
            {
                index = this.ResourceTypesGrid.Items.IndexOf(this.ViewModel.SelectedResourceType);
            }
            else if (this.ResourceTypesGrid.Items.Count > 0)
            {
                index = 0;
            }

            this.ResourceTypesGrid.SelectedIndex = index;
            this.ResourceTypesGrid.Focus();
        }

        private void UpdateCustomDataType(CustomDataTypeInfo customDataType, bool replace = false)
        {
            if (replace)
            {
                // Replace uses the current SelectedCustomDataType as the item to swap out, so this
                // has to run before the selection changes below.
                this.ViewModel.Package.WebService.CustomDataTypes.Replace(this.ViewModel.SelectedCustomDataType, customDataType);
            }
            else
            {
                this.ViewModel.Package.WebService.CustomDataTypes.Add(customDataType);
            }

            this.ViewModel.SelectedCustomDataType = customDataType;
            this.UpdateCustomDataType();
        }

        private void UpdateCustomDataType()
        {
            // Same selection rule as UpdateResourceType, applied to the custom data types grid.
            this.CustomDataTypesGrid.Items.Refresh();
            var index = -1;

            if (this.ViewModel.SelectedCustomDataType != null)
            {
                index = this.CustomDataTypesGrid.Items.IndexOf(this.ViewModel.SelectedCustomDataType);
            }
            else if (this.CustomDataTypesGrid.Items.Count > 0)
            {
                index = 0;
            }

            this.CustomDataTypesGrid.SelectedIndex = index;
            this.CustomDataTypesGrid.Focus();
        }

        private void UpdateOperation(WebServiceOperationInfo operation, bool replace = false)
        {
            if (replace)
            {
                // As with the other grids, the old selection identifies the operation to replace,
                // so it is read before SelectedOperation is reassigned.
                this.ViewModel.Package.WebService.Operations.Replace(this.ViewModel.SelectedOperation, operation);
            }
            else
            {
                this.ViewModel.Package.WebService.Operations.Add(operation);
            }

            this.ViewModel.SelectedOperation = operation;
            this.UpdateOperation();
        }

        private void UpdateOperation()
        {
            // Same refresh and selection rule as UpdateResourceType, applied to the operations
            // grid; focus returns to it afterwards.
            this.OperationsGrid.Items.Refresh();
            var index = -1;

            if (this.ViewModel.SelectedOperation != null)
            {
                index = this.OperationsGrid.Items.IndexOf(this.ViewModel.SelectedOperation);
            }
            else if (this.OperationsGrid.Items.Count > 0)
            {
                index = 0;
            }

            this.OperationsGrid.SelectedIndex = index;
            this.OperationsGrid.Focus();
        }

        /// <summary>
        /// Returns true only on OK. The dialog's connection then replaces the view model's and is
        /// saved through SettingsHelper, while cancel changes nothing.
        /// </summary>
        private bool ShowSAPConnectionDialog()
        {
            var dialog = new SAPConnectionDialog(this.ViewModel.SAPConnection)
            {
                Owner = this
            };

            if (dialog.ShowDialog().GetValueOrDefault())
            {
                this.ViewModel.SAPConnection = dialog.SAPConnection;
                SettingsHelper.SaveSAPConnection(this.ViewModel.SAPConnection);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern for the ECS Core connection, which is read from the dialog's view model
        /// rather than from the dialog itself.
        /// </summary>
        private bool ShowECSCoreConnectionDialog()
        {
            var dialog = new ECSCoreConnectionDialog(this.ViewModel.ECSCoreConnection)
            {
                Owner = this
            };

            if (dialog.ShowDialog().GetValueOrDefault())
            {
                this.ViewModel.ECSCoreConnection = dialog.ViewModel.ECSCoreConnection;
                SettingsHelper.SaveECSCoreConnection(this.ViewModel.ECSCoreConnection);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern for OpenAPI options: accepted options replace the view model's and are
        /// persisted, and cancel returns false without changes.
        /// </summary>
        private bool ShowOpenAPIOptionsDialog()
        {
            var dialog = new OpenAPIOptionsDialog(this.ViewModel.OpenAPIOptions)
            {
                Owner = this
            };

            if (dialog.ShowDialog().GetValueOrDefault())
            {
                this.ViewModel.OpenAPIOptions = dialog.ViewModel.OpenAPIOptions;
                SettingsHelper.SaveOpenAPIOptions(this.ViewModel.OpenAPIOptions);
                return true;
            }

            return false;
        }

        private void ReplaceRibbonApplicationMenuButtonContent(RibbonApplicationMenu menu)
        {
            // Walks the menu's template by fixed child indexes: its first visual child is a Grid
            // whose child 0 is the toggle button and child 2 the popup. A different template
            // layout would make these casts throw.
            var grid = (Grid)VisualTreeHelper.GetChild(menu, 0);

            var toggleButton = (RibbonToggleButton)grid.Children[0];
            this.ReplaceRibbonToggleButtonContent(toggleButton, menu.Label);

            var popup = (Popup)grid.Children[2];

            // Declared as null first so the lambda can refer to itself and unsubscribe.
            EventHandler popupOpenedHandler = null;
            popupOpenedHandler = (sender, e) =>
            {
                // The popup's own toggle button is reached through its child chain only after the
                // popup has opened, when that content exists. The handler then removes itself, so
                // the replacement happens only once.
                var popupToggleButton = (RibbonToggleButton)((Canvas)((Grid)((Decorator)popup.Child).Child).Children[1]).Children[0];
                this.ReplaceRibbonToggleButtonContent(popupToggleButton, menu.Label);
                popup.Opened -= popupOpenedHandler;
            };
            popup.Opened += popupOpenedHandler;
        }

        private void ReplaceRibbonToggleButtonContent(RibbonToggleButton toggleButton, string text)
        {
            // The template's Grid holds a Border at index 1 and the content StackPanel at index 2;
            // both casts depend on that layout.
            var grid = (Grid)VisualTreeHelper.GetChild(toggleButton, 0);
            ((System.Windows.Controls.Border)grid.Children[1]).Opacity = 0.5; // does not work properly otherwise (grey writing on white background)
            var stackPanel = (StackPanel)grid.Children[2];
            // RemoveRange from 0 over the full count empties the panel, and the white TextBlock
            // with the menu label then becomes its only child.
            stackPanel.Children.RemoveRange(0, stackPanel.Children.Count); // remove toggle button image

            var label = new TextBlock(new Run(text));
            label.Foreground = Brushes.White;
            stackPanel.Children.Add(label);
        }
        #endregion

    }
}
