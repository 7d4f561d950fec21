// The remote client (ERPConnectServices.Client) lists a SharePoint farm's service applications;
// its types share their names with the server library's, so it is referenced under an alias.
extern alias ecsclient;

using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Resources;
using ERPServiceApplicationDisplayInfo = WebServiceDesigner.ECSCore.ERPServiceApplicationDisplayInfo;
using ECSCoreServiceApplicationInfo = WebServiceDesigner.ECSCore.ECSCoreServiceApplicationInfo;

namespace WebServiceDesigner
{
	public partial class ECSServiceDialog
	{
		#region Fields

		/// <summary>
		/// This field is static, so the last successful listing outlives this dialog and later
		/// instances reuse it instead of querying again. Either search overwrites it, and it
		/// doesn't record which source filled it.
		/// </summary>
		private static List<ERPServiceApplicationDisplayInfo> _serviceApplicationCache = new List<ERPServiceApplicationDisplayInfo>();
		/// <summary>
		/// Set in OnLoaded; it chooses between the SharePoint farm listing and the ECS Core
		/// listing.
		/// </summary>
		private bool _isRunningOnSharePointServer;

		#endregion
		#region Properties

		/// <summary>
		/// Each ECS Core search builds a new client from this connection.
		/// </summary>
		internal ECSCoreConnection ECSCoreConnection { get; set; }
		public string SelectedServiceApplication { get; set; }

		#endregion

		#region Constructors

		internal ECSServiceDialog(ECSCoreConnection ecsCoreConnection)
		{
			InitializeComponent();

			ECSCoreConnection = ecsCoreConnection.GetOrThrowIfNull(nameof(ECSCoreConnection));

			Loaded += OnLoaded;
		}

		#endregion

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				_isRunningOnSharePointServer = SharePointHelper.IsRunningOnSupportedSharePointServer();

				// OK stays disabled until a listing with at least one entry selects its first
				// item.
				OkButton.IsEnabled = false;

				if (_isRunningOnSharePointServer)
				{
					// On a SharePoint server the search is fixed to the Central Administration
					// site, so the box shows that URL but can't be edited.
					string siteUrl = SharePointHelper.GetCentralAdministrationSiteUrl();
					SearchTextBox.Text = siteUrl;
					SearchTextBox.IsEnabled = false;
					SearchOrUpdateFromCache(siteUrl);
				}
				else
				{
					// Elsewhere the ECS Core listing is loaded, and the box is locked as well.
					SearchOrUpdateECSCoreFromCache();
					SearchTextBox.IsEnabled = false;
				}
			});
		}

		private void OnSearchButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				// Empty text means an ECS Core listing; SearchECSCoreServices doesn't select
				// anything itself, so the first entry is selected here.
				if (SearchTextBox.Text.Length == 0)
				{
					SearchECSCoreServices();

					if (ServiceApplications.Items.Count > 0)
					{
						ServiceApplications.SelectedIndex = 0;
						OkButton.IsEnabled = true;
					}

					return;
				}

				Uri uri;
				if (!Uri.TryCreate(SearchTextBox.Text, UriKind.Absolute, out uri))
				{
					MessageBoxHelper.ShowError("Please enter a valid SharePoint-URL.");
					return;
				}

				Search(uri.AbsoluteUri);
			});
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				if (ServiceApplications.SelectedIndex < 0)
				{
					MessageBoxHelper.ShowError("Please first select an ECS service application from the list to continue.");
					return;
				}

				// Only the name of the chosen application is handed back to the caller.
				SelectedServiceApplication = ((ERPServiceApplicationDisplayInfo) ServiceApplications.SelectedItem).Name;
				DialogResult = true;
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			// Clears any earlier choice so that a cancelled dialog reports none.
			SelectedServiceApplication = null;
			DialogResult = false;
		}

		#region ECSCore Specific Methods

		private void SearchECSCoreServices()
		{
			// The list and OK are reset first, so a failed search leaves an empty list and a
			// disabled OK while the cache keeps its earlier entries.
			OkButton.IsEnabled = false;
			ServiceApplications.Items.Clear();

			ECSCoreClient client = new ECSCoreClient(ECSCoreConnection);
			List<ECSCoreServiceApplicationInfo> serviceApplications = null;
			string defaultServiceApplication = null;

			// The lambda runs under the progress dialog and fills these locals, which are read
			// only after it finishes without failure.
			ProgressDialogResult progressDialogResult = ProgressDialog.Execute(this, "Loading services...", () =>
			{
				using (Timeout.Wait(700))
				{
					defaultServiceApplication = client.GetDefaultServiceApplication();

					JObject services = JObject.Parse(client.GetServices());
					// The JSON answer carries the list under result.rows, or the server's error
					// (camel-case JSON sends "error": null on success).
					if (services["error"] != null && services["error"].Type != JTokenType.Null)
					{
						throw new ERPConnectServices.ERPConnectServiceException((string)services["error"]["message"]);
					}
					serviceApplications = JsonConvert.DeserializeObject<List<ECSCoreServiceApplicationInfo>>(services["result"]["rows"].ToString());
				}
			}, ProgressDialogSettings.WithLabelOnly);

			if (progressDialogResult.OperationFailed)
			{
				// Web errors whose message mentions 404 get a reachability message, and other web
				// errors use the generic format. Any other error goes to the progress dialog's own
				// error display.
				WebException exception = progressDialogResult.Error as WebException;
				if (exception == null)
				{
					MessageBoxHelper.ShowErrorForProgressDialog(progressDialogResult.Error);
				}
				else if (exception.Message.Contains("404"))
				{
					MessageBoxHelper.ShowError("Cannot reach web services. (Error message: {0})".ReplaceWith(exception.Message));
				}
				else
				{
					MessageBoxHelper.ShowError(WebServiceDesigner.Resources.StringTable.ProgressDialogErrorFormat2, exception.Message);
				}

				return;
			}

			// The cache is replaced only after a successful listing; the entry whose name matches
			// the server's default is flagged.
			_serviceApplicationCache.Clear();
			foreach (ECSCoreServiceApplicationInfo serviceApplication in serviceApplications)
			{
				ERPServiceApplicationDisplayInfo convertedServiceApplication = new ERPServiceApplicationDisplayInfo(serviceApplication);
				if (convertedServiceApplication.Name == defaultServiceApplication)
				{
					convertedServiceApplication.IsDefault = true;
				}

				ServiceApplications.Items.Add(convertedServiceApplication);
				_serviceApplicationCache.Add(convertedServiceApplication);
			}
		}

		private void SearchOrUpdateFromCache(string siteUrl)
		{
			// An empty cache triggers the SharePoint search, which selects the first entry itself;
			// otherwise the cached entries are shown without a network call.
			if (_serviceApplicationCache.Count == 0)
			{
				Search(siteUrl);
			}
			else
			{
				ServiceApplications.Items.Clear();
				foreach (ERPServiceApplicationDisplayInfo cachedServiceApplication in _serviceApplicationCache)
				{
					ServiceApplications.Items.Add(cachedServiceApplication);
				}

				if (ServiceApplications.Items.Count > 0)
				{
					ServiceApplications.SelectedIndex = 0;
					OkButton.IsEnabled = true;
				}
			}
		}

		private void SearchOrUpdateECSCoreFromCache()
		{
			if (_serviceApplicationCache.Count == 0)
			{
				// Unlike Search, SearchECSCoreServices leaves the selection to its caller, hence
				// the extra step.
				SearchECSCoreServices();

				if (ServiceApplications.Items.Count > 0)
				{
					ServiceApplications.SelectedIndex = 0;
					OkButton.IsEnabled = true;
				}
			}
			else
			{
				ServiceApplications.Items.Clear();
				foreach (ERPServiceApplicationDisplayInfo cachedServiceApplication in _serviceApplicationCache)
				{
					ServiceApplications.Items.Add(cachedServiceApplication);
				}

				if (ServiceApplications.Items.Count > 0)
				{
					ServiceApplications.SelectedIndex = 0;
					OkButton.IsEnabled = true;
				}
			}
		}

		#endregion

		#region SharePoint Specific Methods

		/// <summary>
		/// Lists the ECS service applications of the SharePoint farm at the site URL through the
		/// ERPConnect Services web service there, and caches them as the ECS Core search does.
		/// </summary>
		private void Search(string siteUrl)
		{
			OkButton.IsEnabled = false;
			ServiceApplications.Items.Clear();

			var serviceApplications = new List<ERPServiceApplicationDisplayInfo>();
			ProgressDialogResult progressDialogResult = ProgressDialog.Execute(this, "Loading service applications...", () =>
			{
				// The client is disposed when the listing ends, even if it throws; each returned
				// item is copied into a display entry.
				using (var client = new ecsclient::ERPConnectServices.ERPConnectServiceClient(siteUrl))
				{
					foreach (ecsclient::ERPConnectServices.ERPServiceApplicationInfo serviceApplication in client.GetServiceApplicationInfoList())
					{
						serviceApplications.Add(new ERPServiceApplicationDisplayInfo(serviceApplication.Name, serviceApplication.ConnectionString, serviceApplication.SSOType, serviceApplication.ErrorMessage));
					}
				}
			}, ProgressDialogSettings.WithLabelOnly);

			// On failure the list stays empty and the cache keeps its previous contents.
			if (progressDialogResult.OperationFailed)
			{
				MessageBoxHelper.ShowErrorForProgressDialog(progressDialogResult.Error);
				return;
			}

			_serviceApplicationCache.Clear();
			foreach (ERPServiceApplicationDisplayInfo serviceApplication in serviceApplications)
			{
				ServiceApplications.Items.Add(serviceApplication);
				_serviceApplicationCache.Add(serviceApplication);
			}

			if (ServiceApplications.Items.Count > 0)
			{
				ServiceApplications.SelectedIndex = 0;
				OkButton.IsEnabled = true;
			}
		}

		#endregion
	}
}
