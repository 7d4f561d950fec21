using System;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// The address and credentials of an ECS Core server. Base address and user name are kept in
	/// the user settings; password and API key are not stored.
	/// </summary>
	internal class ECSCoreConnection : InfoObject
	{
		private const string ServiceBusHostPart = "servicebus.windows.net";

		private string _baseAddress;
		private string _userName;
		private string _password;
		private string _apiKey;

		public string BaseAddress
		{
			get { return _baseAddress; }
			set { SetProperty(value, ref _baseAddress); }
		}

		public string UserName
		{
			get { return _userName; }
			set { SetProperty(value, ref _userName); }
		}

		public string Password
		{
			get { return _password; }
			set { SetProperty(value, ref _password); }
		}

		public string ApiKey
		{
			get { return _apiKey; }
			set { SetProperty(value, ref _apiKey); }
		}

		/// <summary>
		/// The value of the Authorization header that carries the API key.
		/// </summary>
		public string ApiKeyHeaderString
		{
			get { return "ApiKey " + ApiKey; }
		}

		/// <summary>
		/// The path of the server's own APIs relative to the base address: "ecs/", or "ecs/ws/"
		/// over Azure Service Bus (the routes of OpenAPI2Skeleton).
		/// </summary>
		public string CurrentPathToAPIs
		{
			get { return IsServiceBus ? "ecs/ws/" : "ecs/"; }
		}

		/// <summary>
		/// The absolute address under which the designed web services are served.
		/// </summary>
		public string FullPathToWebservices
		{
			get { return (BaseAddress ?? string.Empty).TrimEnd('/') + (IsServiceBus ? "/ecs/ws/custom/" : "/wsd/"); }
		}

		private bool IsServiceBus
		{
			get { return (BaseAddress ?? string.Empty).IndexOf(ServiceBusHostPart, StringComparison.OrdinalIgnoreCase) > -1; }
		}

		public ECSCoreConnection()
		{
			LoadSettings();
			SetUnchanged();
		}

		public override object Clone()
		{
			return new ECSCoreConnection
			{
				BaseAddress = BaseAddress,
				UserName = UserName,
				Password = Password,
				ApiKey = ApiKey,
				HasChangesInternal = HasChangesInternal
			};
		}

		public bool IsEmpty()
		{
			return BaseAddress.IsNullOrWhiteSpace();
		}

		/// <summary>
		/// The base address must be absolute, and a user name needs a password.
		/// </summary>
		public bool Validate()
		{
			Uri uri;
			return Uri.TryCreate(BaseAddress, UriKind.Absolute, out uri) &&
				(UserName.IsNullOrWhiteSpace() || !Password.IsNullOrWhiteSpace());
		}

		public void LoadSettings()
		{
			try
			{
				BaseAddress = global::WebServiceDesigner.Properties.Settings.Default.ECSCoreConnectionBaseAddress;
				UserName = global::WebServiceDesigner.Properties.Settings.Default.ECSCoreConnectionUserName;
			}
			catch { }
		}
	}
}
