/*
 * A WPF support window that inspects and edits the ERPConnect objects registered in the local
 * SharePoint farm. It lists services, service applications, instances and proxies, farm servers
 * with their install state, per-server logging registry status, resource files, and WCF
 * message-size quotas. The object list loads when the window loads; each other tab loads once, the
 * first time it is brought into view, guarded by a bool flag. Every load or action runs a
 * Create*List method inside a ProgressDialog and binds the result to a ListView only on success.
 * Context menus are built from a row's pipe-separated Actions string; their click handlers
 * dispatch on the header text, change the farm, then rebuild the list.
 */
namespace ERPConnectServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.Win32;

    public partial class MainWindow : Window
    {
        /// <summary>
        /// These header texts double as action keys: CreateObjectList and CreateServerList store
        /// them in Actions, and the click handlers compare MenuItem.Header against them, so display
        /// text and dispatch always change together.
        /// </summary>
        const string ContextMenuItemDelete = "Delete";
        const string ContextMenuItemInstall = "Install";
        const string ContextMenuItemMakeDefault = "Set as default";

        /// <summary>
        /// Relative path under HKEY_LOCAL_MACHINE on each farm server; CreateLoggingServiceList
        /// looks for the logging area's event source beneath it.
        /// </summary>
        const string EventLogApplicationRegistryKeyPath = @"SYSTEM\CurrentControlSet\services\eventlog\Application";

        /// <summary>
        /// First-view flags for the lazily loaded tabs. Once set they stay set, so later reloads
        /// happen only through the refresh buttons.
        /// </summary>
        bool _serverListTabItemLoaded = false;
        bool _loggingServiceTabItemLoaded = false;
        bool _resourceServiceTabItemLoaded = false;
        bool _webServiceQuotasTabItemLoaded = false;

        public MainWindow()
        {
            this.InitializeComponent();

            base.Title = StringTable.ApplicationTitle;
            // Without a local farm nothing else can work. Environment.Exit ends the process, so
            // the status text below is never set in that case.
            if (SPFarm.Local == null)
            {
                MessageBoxHelper.Show("The program must run on a SharePoint server with access to the farm object. The support tool will close now.");
                base.Close();
                Environment.Exit(-1);
            }

            this.StatusBarLabel.Text = "Connected to SharePoint.";
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only the object list loads eagerly; the other tabs wait until they are first shown.
            this.RefreshObjectList();
        }

        #region Tab control

        /// <summary>
        /// RequestBringIntoView can fire many times; the flag lets only the first one load the
        /// server list.
        /// </summary>
        private void OnServerListTabItemRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (_serverListTabItemLoaded)
            {
                return;
            }
            
            // The flag is set even when the load fails, because RefreshServerList catches and
            // shows its own errors, so a failed first load is not retried automatically; the
            // refresh button is needed.
            this.RefreshServerList();

            _serverListTabItemLoaded = true;
        }

        private void OnLoggingServiceTabItemRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (_loggingServiceTabItemLoaded)
            {
                return;
            }

            // Same first-view pattern as the server tab: loaded once, then only through the
            // refresh button.
            this.RefreshLoggingServiceList();

            _loggingServiceTabItemLoaded = true;
        }

        private void OnResourceServiceTabItemRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (_resourceServiceTabItemLoaded)
            {
                return;
            }

            // Loaded once per window lifetime; the resource tab has no refresh button handler
            // here, so this is its only load.
            this.RefreshResourceServiceList();

            _resourceServiceTabItemLoaded = true;
        }

        private void OnWebServiceQuotasTabItemRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (_webServiceQuotasTabItemLoaded)
            {
                return;
            }     
       
            // Loaded once per window lifetime; as with the resource tab, this is the only place
            // the quota list is filled.
            this.RefreshWebServiceQuotasList();

            _webServiceQuotasTabItemLoaded = true;
        }

        #endregion

        #region Object list

        private void OnObjectListRefreshButtonClick(object sender, RoutedEventArgs e)
        {
            this.RefreshObjectList();
        }

        /// <summary>
        /// Creates the ERPConnect service through ServiceHelper and rebuilds the object list in the
        /// same progress-dialog operation, so the new objects show as soon as the dialog closes.
        /// </summary>
        private void OnObjectListCreateButtonClick(object sender, RoutedEventArgs e)
        {
            IEnumerable<ObjectInfo> objects;

            try
            {
                // Assigned inside the lambda and read only after Execute returns, so the bound
                // list is whatever the lambda produced.
                objects = null;
                // The Timeout starts before the dialog opens; the spin loop at the end of the
                // lambda waits on it.
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Updating service data...", () =>
                {
                    ServiceHelper.CreateERPConnectService(false);
                    objects = this.CreateObjectList();

                    // Busy-waits until the Timeout reports expiry, so the operation never
                    // completes sooner than 1.2 seconds after the Timeout was created.
                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                // On a reported failure the old ItemsSource stays, so the view keeps showing the
                // previous state.
                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    this.ObjectList.ItemsSource = objects;
                    // After creation the list contains typed rows, so this normally disables the
                    // Create button again.
                    this.UpdateCreateButton(objects);
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions that escape Execute itself rather than being reported through
                // the dialog's result.
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }

        /// <summary>
        /// The menu is rebuilt from the row's data on every opening, so it always reflects the
        /// current Actions value. A row with no actions gets a null ContextMenu, so nothing opens.
        /// </summary>
        private void OnObjectListViewItemContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var lvi = sender as ListViewItem;

            if (lvi != null)
            {
                var items = this.CreateContextMenuItems(lvi.Content as ObjectInfo);
                if (items == null)
                {
                    lvi.ContextMenu = null;
                }
                else
                {
                    lvi.ContextMenu = new ContextMenu();

                    lvi.ContextMenu.ItemsSource = items;
                    // The menu is opened here directly and placed against the window rather than
                    // the row.
                    lvi.ContextMenu.IsOpen = true;
                    lvi.ContextMenu.PlacementTarget = this;
                }
            }
        }

        /// <summary>
        /// Tag carries the row's ObjectInfo and Header carries the action name; both are read
        /// before the dialog starts so the lambda only uses captured locals.
        /// </summary>
        private void OnObjectListViewItemContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            string action;
            ObjectInfo oi;
            IEnumerable<ObjectInfo> objects;

            try
            {
                var mi = sender as MenuItem;
                oi = mi.Tag as ObjectInfo;
                action = mi.Header.ToString();

                objects = null;
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Updating service data...", () =>
                {
                    // Delete goes through DeleteObject, which dispatches on the row's ExtraInfo;
                    // Set as default updates the proxy group. Any other header only reloads, and
                    // object rows never carry Install.
                    switch (action)
                    {
                        case ContextMenuItemDelete:
                            DeleteObject(oi);
                            break;
                        case ContextMenuItemMakeDefault:
                            SetApplicationProxyAsDefault(oi.ID, oi.Name);
                            break;
                        default:
                            break;
                    }
                    // The list is rebuilt after the action so deleted rows disappear and the
                    // "(Default)" marker moves to the new default proxy.
                    objects = this.CreateObjectList();

                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    this.ObjectList.ItemsSource = objects;
                    this.UpdateCreateButton(objects);
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }

        #endregion

        #region Server list

        private void OnServerListRefreshButtonClick(object sender, RoutedEventArgs e)
        {
            this.RefreshServerList();
        }

        private void OnServerListViewItemContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var lvi = sender as ListViewItem;

            if (lvi != null)
            {
                var items = this.CreateContextMenuItems(lvi.Content as ServerInfo);
                if (items == null)
                {
                    lvi.ContextMenu = null;
                }
                else
                {
                    lvi.ContextMenu = new ContextMenu();

                    lvi.ContextMenu.ItemsSource = items;
                    lvi.ContextMenu.IsOpen = true;
                    lvi.ContextMenu.PlacementTarget = this;
                }
            }
        }

        /// <summary>
        /// Server rows only ever carry Install, so the handler either installs or just reloads the
        /// server list.
        /// </summary>
        private void OnServerListViewItemContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            string action;
            ServerInfo si;
            IEnumerable<ServerInfo> objects;

            try
            {
                var mi = sender as MenuItem;
                si = mi.Tag as ServerInfo;
                action = mi.Header.ToString();

                objects = null;
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Updating server data...", () =>
                {
                    // After a successful install the rebuilt list shows the server as Installed,
                    // which also removes its Install action.
                    if (action == ContextMenuItemInstall)
                    {
                        InstallERPConnectServiceOnServer(si);
                    }
                    objects = this.CreateServerList();

                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    this.ServerList.ItemsSource = objects;
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }

        #endregion

        #region Logging Service list

        private void OnLoggingServiceListRefreshButtonClick(object sender, RoutedEventArgs e)
        {
            this.RefreshLoggingServiceList();
        }

        private void OnLoggingServiceListViewItemContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        private void OnLoggingServiceListViewItemContextMenuItemClick(object sender, ContextMenuEventArgs e)
        {
        }
        #endregion
   
        #region Operations

        /// <summary>
        /// Every Refresh* method follows this shape: a 1.2 second Timeout, a label-only
        /// ProgressDialog around one Create*List call, binding on success, and an error box on
        /// either a reported failure or an escaping exception.
        /// </summary>
        private void RefreshObjectList()
        {
            IEnumerable<ObjectInfo> objects;

            try
            {
                objects = null;
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Loading service data...", () =>
                {                 
                    objects = this.CreateObjectList();

                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    this.ObjectList.ItemsSource = objects;
                    // Keeps the Create button's state in step with whatever the reload found.
                    this.UpdateCreateButton(objects);
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }

        private void RefreshServerList()
        {
            IEnumerable<ServerInfo> objects;

            try
            {
                objects = null;
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Loading server data...", () =>
                {
                    objects = this.CreateServerList();

                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    // Rebinds the server list; its rows decide which servers offer Install.
                    this.ServerList.ItemsSource = objects;
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }
        private void RefreshLoggingServiceList()
        {
            IEnumerable<LoggingServiceInfo> objects;

            try
            {
                objects = null;
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Loading logging data...", () =>
                {
                    objects = this.CreateLoggingServiceList();

                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    // Rows whose server lacks the event source keep an unset registry status.
                    this.LoggingServiceList.ItemsSource = objects;
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }

        private void RefreshResourceServiceList()
        {
            IEnumerable<ResourceServiceInfo> objects;

            try
            {
                objects = null;
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Loading resource data...", () =>
                {
                    // The resource list holds file names only; nothing in it has actions.
                    objects = this.CreateResourceServiceQuotasList();

                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    this.ResourceServiceList.ItemsSource = objects;
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }

        private void RefreshWebServiceQuotasList()
        {
            IEnumerable<WebServiceQuotaInfo> objects;

            try
            {
                objects = null;
                var timeout = new Timeout(TimeSpan.FromSeconds(1.2));

                var pdr = ProgressDialog.Execute(this, "Loading web service data...", () =>
                {
                    // Exactly two rows are produced, one per WCF endpoint.
                    objects = this.CreateWebServiceQuotasList();

                    do { } while (!timeout.IsExpired);
                }
                , ProgressDialogSettings.WithLabelOnly);

                if (pdr.OperationFailed)
                {
                    MessageBoxHelper.ShowError(pdr.Error);
                }
                else
                {
                    this.WebServiceQuotasList.ItemsSource = objects;
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a flat list whose tree shape comes from Indent padding. Heading rows set only
        /// Name, leaving TypeName empty; UpdateCreateButton relies on that difference. An absent
        /// farm yields an empty list.
        /// </summary>
        private IEnumerable<ObjectInfo> CreateObjectList()
        {
            List<ObjectInfo> list = new List<ObjectInfo>();

            var farm = SPFarm.Local;

            if (farm != null)
            {
                list.Add(new ObjectInfo { Name = "Services:" });

                foreach (var service in farm.Services)
                {
                    // The name test also matches services of other types whose name contains
                    // "ERPConnect"; LoggingService matches it too and is skipped on the next line.
                    if (service is ERPConnectService || service.Name.Contains("ERPConnect"))
                    {
                        if (service is LoggingService) continue;

                        // ExtraInfo tags the row kind that DeleteObject switches on; the displayed
                        // name cannot be used because it carries indentation.
                        list.Add(new ObjectInfo { ID = service.Id, Name = Indent(1, service.Name), TypeName = service.TypeName, Actions = ContextMenuItemDelete, ExtraInfo = "ERPConnectService" });

                        list.Add(new ObjectInfo { Name = Indent(2, "Applications:") });
                        foreach (var application in service.Applications)
                        {
                            list.Add(new ObjectInfo { ID = application.Id, Name = Indent(3, application.Name), TypeName = application.TypeName, Actions = ContextMenuItemDelete, ExtraInfo = "ERPConnectServiceApplication" });
                        }

                        list.Add(new ObjectInfo { Name = Indent(2, "Instances:") });
                        foreach (var instance in service.Instances)
                        {
                            // Instance rows read "Name (Server)", for example "Inst (APP01)".
                            // Deletion looks the instance up by ID, so the suffix is only used in
                            // the error message.
                            list.Add(new ObjectInfo { ID = instance.Id, Name = Indent(3, string.Format("{0} ({1})", instance.Name, instance.Server.Name)), TypeName = instance.TypeName, Actions = ContextMenuItemDelete, ExtraInfo = "ERPConnectServiceInstance" });
                        }
                    }
                }

                // Stays empty when the default group holds no ERPConnect application proxy.
                // Defaults are matched by name, so every listed application proxy with the same
                // name as the first default one is marked default.
                string defaultName = string.Empty;
                foreach (var proxy in SPServiceApplicationProxyGroup.Default.DefaultProxies)
                {
                    if (proxy is ERPConnectServiceApplicationProxy)
                    {
                        defaultName = proxy.Name;
                        break;
                    }
                }

                list.Add(new ObjectInfo { Name = "Service Proxies:" });
                foreach (var proxy in farm.ServiceProxies)
                {
                    if (proxy is ERPConnectServiceProxy || proxy.Name.Contains("ERPConnect"))
                    {
                        list.Add(new ObjectInfo { ID = proxy.Id, Name = Indent(1, proxy.Name), TypeName = proxy.TypeName, Actions = ContextMenuItemDelete, ExtraInfo = "ERPConnectServiceProxy" });

                        list.Add(new ObjectInfo { Name = Indent(2, "Application Proxies:") });
                        foreach (var applicationProxy in proxy.ApplicationProxies)
                        {
                            bool isDefault = defaultName == applicationProxy.Name;

                            // For ERPConnect application proxies this queries the service's
                            // settings: SSOType "SNC" shows the partner name, or "n/a" when it is
                            // null; any other type shows the Secure Store application ID. Other
                            // proxy types keep null.
                            string ssoIdentifier = null;
                            try
                            {
                                if (applicationProxy is ERPConnectServiceApplicationProxy)
                                {
                                    var client = new ERPConnectServiceClient(applicationProxy as ERPConnectServiceApplicationProxy);
                                    if (client.GetSetting(ERPConnectServiceSettings.SSOType.Key) == "SNC")
                                    {
                                        ssoIdentifier = string.Format("SNC (Partner Name: {0})", client.GetSetting(ERPConnectServiceSettings.SNCPartnerName.Key) ?? "n/a");
                                    }
                                    else
                                    {
                                        ssoIdentifier = client.GetSetting(ERPConnectServiceSettings.SecureStoreApplicationID.Key);
                                    }
                                }
                            }
                            catch
                            {
                                // Any failure talking to one proxy only marks that row, so the
                                // rest of the list still builds.
                                ssoIdentifier = "ERROR";
                            }

                            // A default proxy offers no action; every other application proxy
                            // offers Set as default. These rows never get Delete or ExtraInfo.
                            list.Add(new ObjectInfo
                            {
                                ID = applicationProxy.Id,
                                Name = Indent(3, applicationProxy.Name + (isDefault ? " (Default)" : string.Empty)),
                                TypeName = applicationProxy.TypeName,
                                SSO = ssoIdentifier,
                                Actions = isDefault ? string.Empty : ContextMenuItemMakeDefault
                            });
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Lists every farm server whose role is not Invalid. Only servers reported "Not installed"
        /// get the Install action, so an "Unknown" lookup failure offers nothing.
        /// </summary>
        private IEnumerable<ServerInfo> CreateServerList()
        {
            List<ServerInfo> list = new List<ServerInfo>();

            var farm = SPFarm.Local;

            if (farm != null)
            {
                foreach (var server in farm.Servers)
                {
                    if (server.Role != SPServerRole.Invalid)
                    {
                        ServerInfo serverInfo = new ServerInfo();
                        serverInfo.ID = server.Id;
                        serverInfo.Name = server.Name;
                        serverInfo.Type = server.Role.ToString();
                        serverInfo.Status = server.Status.ToString();
                        try
                        {
                            // The instance is looked up by its default name on that server; a
                            // missing instance means not installed.
                            serverInfo.Service = server.ServiceInstances.GetValue<ERPConnectServiceInstance>(ERPConnectServiceInstance.DefaultName) == null ? "Not installed" : "Installed";
                        }
                        catch
                        {
                            serverInfo.Service = "Unknown";
                        }
                        if (serverInfo.Service == "Not installed")
                        {
                            serverInfo.Actions = ContextMenuItemInstall;
                        }

                        list.Add(serverInfo);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// For each valid server, opens HKEY_LOCAL_MACHINE remotely by the server's address and
        /// checks for the logging area's subkey under the event log Application key. Registry
        /// exceptions are not caught here, so one unreachable server fails the whole load.
        /// </summary>
        private IEnumerable<LoggingServiceInfo> CreateLoggingServiceList()
        {
            List<LoggingServiceInfo> list = new List<LoggingServiceInfo>();

            var farm = SPFarm.Local;

            if (farm != null)
            {
                foreach (var server in farm.Servers)
                {
                    if (server.Role != SPServerRole.Invalid)
                    {
                        LoggingServiceInfo loggingServiceInfo = new LoggingServiceInfo();
                        loggingServiceInfo.ServerID = server.Id;
                        loggingServiceInfo.ServerName = server.Name;
                        loggingServiceInfo.ServerStatus = server.Status.ToString();

                        #region Registry Operations
                        RegistryKey remoteBaseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, server.Address);

                        if (remoteBaseKey != null)
                        {
                            // The second argument requests write access, so the account needs
                            // write rights on the remote key for this open to succeed.
                            RegistryKey remoteApplicationKey = remoteBaseKey.OpenSubKey(EventLogApplicationRegistryKeyPath, true);

                            if (remoteApplicationKey != null)
                            {

                                // "Ok" is set only when the event source subkey exists; otherwise
                                // the status stays unset.
                                if (remoteApplicationKey.OpenSubKey(LoggingService.AreaName) != null)
                                {
                                    loggingServiceInfo.ServerRegistryStatus = "Ok";
                                }
                            }
                        }

                        #endregion

                        list.Add(loggingServiceInfo);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// For each IIS zone of the Central Administration web application, lists the files
        /// matching "ERPConnectServices*.resx" in that zone's App_GlobalResources folder. A file
        /// present under several zones appears once per zone.
        /// </summary>
        private IEnumerable<ResourceServiceInfo> CreateResourceServiceQuotasList()
        {
            List<ResourceServiceInfo> list = new List<ResourceServiceInfo>();

            var centralAdministration = SPAdministrationWebApplication.Local;

            foreach (var zone in centralAdministration.IisSettings.Keys)
            {
                // search for available resource files
                var resourceFiles = Directory.GetFiles(Path.Combine(centralAdministration.IisSettings[zone].Path.ToString(), "App_GlobalResources"), string.Format("{0}.resx", "ERPConnectServices*"));

                foreach (var resourceFile in resourceFiles)
                {
                    var fileName = Path.GetFileName(resourceFile);

                    list.Add(new ResourceServiceInfo
                    {
                        FileName = fileName,
                    });
                }
            }

            return list;
        }
        
        /// <summary>
        /// Reads the SharePoint content service's WCF settings for the SOAP and REST endpoints by
        /// their lowercase keys and shows each one's MaxReceivedMessageSize as text.
        /// </summary>
        private IEnumerable<WebServiceQuotaInfo> CreateWebServiceQuotasList()
        {
            List<WebServiceQuotaInfo> list = new List<WebServiceQuotaInfo>();

            var service = SPWebService.ContentService;

            var soapSettings = service.WcfServiceSettings["erpconnectservice.svc"];
            list.Add(new WebServiceQuotaInfo { Name = "ERPConnectService.svc", MaxReceivedMessageSize = soapSettings.MaxReceivedMessageSize.ToString() });

            var restSettings = service.WcfServiceSettings["erpconnectservicerest.svc"];
            list.Add(new WebServiceQuotaInfo { Name = "ERPConnectServiceRest.svc", MaxReceivedMessageSize = restSettings.MaxReceivedMessageSize.ToString() });

            return list;
        }

        /// <summary>
        /// Pads with three spaces per level: Indent(2, "Applications:") gives six spaces and then
        /// the text. Zero or a negative level adds no padding.
        /// </summary>
        private string Indent(int length, string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int count = 0; count < length * 3; count++)
            {
                sb.Append(" ");
            }
            return sb.Append(text).ToString();
        }

        /// <summary>
        /// Enables Create only when no row has a TypeName. Heading rows never do, so for a list
        /// holding just "Services:" and "Service Proxies:" the count is 0, the button is enabled
        /// and the icon opacity is 1; any ERPConnect object disables it at 0.4.
        /// </summary>
        private void UpdateCreateButton(IEnumerable<ObjectInfo> objects)
        {
            bool isEnabled = objects.Count(oi => !string.IsNullOrEmpty(oi.TypeName)) == 0;
            this.CreateButton.IsEnabled = isEnabled;
            this.CreateButtonIcon.Opacity = isEnabled ? 1d : 0.4d;
        }

        /// <summary>
        /// Actions may hold several names separated by '|', giving one MenuItem each. Every item is
        /// tagged with its row, and removing the handler before adding it keeps exactly one
        /// subscription.
        /// </summary>
        private IEnumerable<MenuItem> CreateContextMenuItems(ObjectInfo oi)
        {
            if (string.IsNullOrEmpty(oi.Actions))
                return null;

            var names = oi.Actions.Split('|');
            var items = new List<MenuItem>();
            foreach (var name in names)
                items.Add(new MenuItem { Header = name });

            foreach (var item in items)
            {
                item.Tag = oi;
                item.Click -= this.OnObjectListViewItemContextMenuItemClick;
                item.Click += this.OnObjectListViewItemContextMenuItemClick;
            }

            return items;
        }

        /// <summary>
        /// Server counterpart of the object-row builder; its items route to the server click
        /// handler instead.
        /// </summary>
        private IEnumerable<MenuItem> CreateContextMenuItems(ServerInfo si)
        {
            if (string.IsNullOrEmpty(si.Actions))
                return null;

            var names = si.Actions.Split('|');
            var items = new List<MenuItem>();
            foreach (var name in names)
                items.Add(new MenuItem { Header = name });

            foreach (var item in items)
            {
                item.Tag = si;
                item.Click -= this.OnServerListViewItemContextMenuItemClick;
                item.Click += this.OnServerListViewItemContextMenuItemClick;
            }

            return items;
        }

        /// <summary>
        /// Dispatches on the ExtraInfo tag set in CreateObjectList. Trim strips the Indent padding
        /// from the name used in error messages; an unknown tag does nothing, so the caller just
        /// reloads.
        /// </summary>
        private void DeleteObject(ObjectInfo oi)
        {
            switch (oi.ExtraInfo)
            {
                case "ERPConnectService":
                    this.DeleteService(oi.ID, oi.Name.Trim());
                    break;
                case "ERPConnectServiceApplication":
                    this.DeleteServiceApplication(oi.ID, oi.Name.Trim());
                    break;
                case "ERPConnectServiceInstance":
                    this.DeleteServiceInstance(oi.ID, oi.Name.Trim());
                    break;
                case "ERPConnectServiceProxy":
                    this.DeleteServiceProxy(oi.ID, oi.Name.Trim());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Looks the service up by ID and refuses while applications or instances remain, so
        /// children must be deleted first. Unprovision runs before Delete removes the object from
        /// the farm.
        /// </summary>
        private void DeleteService(Guid id, string name)
        {
            var service = SPFarm.Local.Services.GetValue<ERPConnectService>(id);

            if (service == null)
            {
                throw new InvalidOperationException(string.Format("ERPConnectService with name '{0}' ({1}) not found in SharePoint farm.", name ?? "n/a", id.ToString()));
            }

            if (service.Applications.Count > 0 || service.Instances.Count > 0)
            {
                throw new InvalidOperationException("ERPConnectService cannot be deleted because of its dependencies.");
            }

            service.Unprovision();
            service.Delete();
        }

        /// <summary>
        /// Searches the instances of every matching service by ID. The break leaves only the inner
        /// loop, and a found object that is not an ERPConnectServiceInstance still ends in the
        /// not-found error. The instance is deleted without unprovisioning first.
        /// </summary>
        private void DeleteServiceInstance(Guid id, string name)
        {
            bool found = false;
            ERPConnectServiceInstance instance = null;
            foreach (SPService s in SPFarm.Local.Services)
            {
                if (s is ERPConnectService || s.Name.Contains("ERPConnect"))
                {
                    foreach (SPServiceInstance inst in s.Instances)
                    {
                        if (inst.Id == id)
                        {
                            instance = inst as ERPConnectServiceInstance;
                            found = true;
                            break;
                        }
                    }
                }
            }

            if (!found || instance == null)
            {
                throw new InvalidOperationException(string.Format("ERPConnectServiceInstance with name '{0}' ({1}) not found in SharePoint farm.", name ?? "n/a", id.ToString()));
            }

            instance.Delete();
        }

        /// <summary>
        /// Same ID search over applications, then Unprovision followed by Delete, as for the
        /// service.
        /// </summary>
        private void DeleteServiceApplication(Guid id, string name)
        {
            bool found = false;
            ERPConnectServiceApplication application = null;
            foreach (SPService s in SPFarm.Local.Services)
            {
                if (s is ERPConnectService || s.Name.Contains("ERPConnect"))
                {
                    foreach (SPServiceApplication app in s.Applications)
                    {
                        if (app.Id == id)
                        {
                            application = app as ERPConnectServiceApplication;
                            found = true;
                            break;
                        }
                    }
                }
            }

            if (!found || application == null)
            {
                throw new InvalidOperationException(string.Format("ERPConnectServiceApplication with name '{0}' ({1}) not found in SharePoint farm.", name ?? "n/a", id.ToString()));
            }

            application.Unprovision();
            application.Delete();
        }

        /// <summary>
        /// Direct lookup by ID in the farm's service proxies; Unprovision runs before Delete.
        /// </summary>
        private void DeleteServiceProxy(Guid id, string name)
        {
            var proxy = SPFarm.Local.ServiceProxies.GetValue<ERPConnectServiceProxy>(id);

            if (proxy == null)
            {
                throw new InvalidOperationException(string.Format("ERPConnectServiceProxy with name '{0}' ({1}) not found in SharePoint farm.", name ?? "n/a", id.ToString()));
            }

            proxy.Unprovision();
            proxy.Delete();
        }

        /// <summary>
        /// Finds the chosen application proxy by ID, removes every ERPConnect application proxy
        /// from the default group's defaults, adds the chosen one and persists the group, so the
        /// chosen proxy replaces any earlier ERPConnect default.
        /// </summary>
        private void SetApplicationProxyAsDefault(Guid id, string name)
        {
            bool found = false;
            ERPConnectServiceApplicationProxy proxy = null;
            foreach (SPServiceProxy serviceProxy in SPFarm.Local.ServiceProxies)
            {
                if (serviceProxy is ERPConnectServiceProxy || serviceProxy.Name.Contains("ERPConnect"))
                {
                    foreach (SPServiceApplicationProxy applicationProxy in serviceProxy.ApplicationProxies)
                    {
                        if (applicationProxy.Id == id)
                        {
                            proxy = applicationProxy as ERPConnectServiceApplicationProxy;
                            found = true;
                            break;
                        }
                    }
                }
            }

            if (!found || proxy == null)
            {
                throw new InvalidOperationException(string.Format("ERPConnectServiceApplicationProxy with name '{0}' ({1}) not found in SharePoint farm.", name ?? "n/a", id.ToString()));
            }

            var group = SPServiceApplicationProxyGroup.Default;
            if (group == null)
            {
                throw new InvalidOperationException("Default SPServiceApplicationProxyGroup not found.");
            }

            // ToList takes a snapshot because Remove changes the collection that would otherwise
            // still be enumerated.
            foreach (var erpProxy in group.DefaultProxies.OfType<ERPConnectServiceApplicationProxy>().ToList())
            {
                group.Remove(erpProxy.Id);
            }

            group.Add(proxy);

            // Without this call the membership change is not saved to the farm.
            group.Update(true);
        }

        /// <summary>
        /// Matches the server by name rather than ID and acts only when no instance with the
        /// default name exists. It creates the instance for the first matching non-logging service
        /// and returns; if no service matches, it returns with nothing done and no error.
        /// </summary>
        private void InstallERPConnectServiceOnServer(ServerInfo si)
        {
            var farm = SPFarm.Local;

            if (farm != null)
            {
                foreach (var server in farm.Servers)
                {
                    if (server.Role != SPServerRole.Invalid && server.Name == si.Name)
                    {
                        if (server.ServiceInstances.GetValue<ERPConnectServiceInstance>(ERPConnectServiceInstance.DefaultName) == null)
                        {
                            foreach (var service in farm.Services)
                            {
                                if (service is ERPConnectService || service.Name.Contains("ERPConnect"))
                                {
                                    // LoggingService also passes the name test, so it is skipped
                                    // here as in the object list.
                                    if (service is LoggingService) continue;

                                    ServiceHelper.CreateERPConnectServiceInstance(service as ERPConnectService, server, false);

                                    return;
                                }
                            }

                            return;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
