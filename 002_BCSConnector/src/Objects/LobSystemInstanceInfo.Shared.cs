using System;
using System.Xml;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;
using Microsoft.SharePoint.BusinessData.Administration.Client;

namespace BCSConnector.Objects
{
	/// <summary>
	/// Describes a LOB system instance info object.
	/// </summary>
	internal class LobSystemInstanceInfo : InfoObject
	{
		#region members

		private string _name;

		private LocalizedDisplayNameInfoCollection _localizedDisplayNames;

		private SAPConnection _sapConnection;

		private bool _useECSRuntime;

		private string _ecsServiceApplication;

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the name of the LOB system instance (this instance is also configured as the default LOB system instance).
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				this.SetProperty(value, ref _name);
			}
		}

		/// <summary>
		/// Gets or sets the localized display names of the LOB system instance.
		/// </summary>
		/// <value>The localized display names.</value>
		public LocalizedDisplayNameInfoCollection LocalizedDisplayNames
		{
			get { return _localizedDisplayNames; }
			set
			{
				this.SetProperty(value, ref _localizedDisplayNames);
			}
		}

		/// <summary>
		/// Gets or sets the SAP connection of the LOB system instance.
		/// </summary>
		/// <value>The SAP connection.</value>
		public SAPConnection SAPConnection
		{
			get { return _sapConnection; }
			set
			{
				this.SetProperty(value, ref _sapConnection);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use ECS runtime providers.
		/// </summary>
		/// <value><c>true</c> if [use ECS runtime]; otherwise, <c>false</c>.</value>
		public bool UseECSRuntime
		{
			get { return _useECSRuntime; }
			set
			{
				this.SetProperty(value, ref _useECSRuntime);
			}
		}

		/// <summary>
		/// Gets or sets the ECS service application.
		/// </summary>
		/// <value>The ECS service application.</value>
		public string ECSServiceApplication
		{
			get { return _ecsServiceApplication; }
			set
			{
				this.SetProperty(value, ref _ecsServiceApplication);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has changes.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has changes; otherwise, <c>false</c>.
		/// </value>
		public override bool HasChanges
		{
			get
			{
				return base.HasChanges || (LocalizedDisplayNames != null && LocalizedDisplayNames.HasChanges);
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="LobSystemInstanceInfo"/> class.
		/// </summary>
		public LobSystemInstanceInfo()
		{
			LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();
			// The field is assigned directly so the connection is created without going through
			// the change-tracking setter.
			_sapConnection = new SAPConnection();
		}

		/// <summary>
		/// Sets the status of this instance to un-changed.
		/// </summary>
		public override void SetUnchanged()
		{
			// The SAP connection is reset too, but HasChanges does not ask it for changes.
			LocalizedDisplayNames.SetUnchanged();
			SAPConnection.SetUnchanged();
			HasChangesInternal = false;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return new LobSystemInstanceInfo
			{
				Name = Name,
				LocalizedDisplayNames = LocalizedDisplayNames.Clone() as LocalizedDisplayNameInfoCollection,
				SAPConnection = (SAPConnection)SAPConnection.Clone(),
				UseECSRuntime = UseECSRuntime,
				ECSServiceApplication = ECSServiceApplication,
				HasChangesInternal = HasChangesInternal
			};
		}

		/// <summary>
		/// Add object properties to xml writer.
		/// </summary>
		/// <param name="writer">Xml writer.</param>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("instance");
			writer.WriteAttributeString("name", Name);
			writer.WriteAttributeString("useECSRuntime", UseECSRuntime.ToString());
			writer.WriteAttributeString("ecsServiceApplication", ECSServiceApplication);
			LocalizedDisplayNames.ToXml(writer);
			SAPConnection.ToXml(writer);
			writer.WriteEndElement();
		}

		#region static methods

		/// <summary>
		/// Creates a new LobSystemInstanceInfo object from xml node.
		/// </summary>
		/// <param name="node">Xml node.</param>
		/// <returns></returns>
		public static LobSystemInstanceInfo CreateFromXml(XmlNode node)
		{
			var info = new LobSystemInstanceInfo();
			info.Name = XmlHelper.GetXmlAttributeValue(node, "name");
			info.UseECSRuntime = XmlHelper.GetXmlAttributeValueAsBoolean(node, "useECSRuntime", false);
			// A missing attribute gives null instead of an empty string.
			info.ECSServiceApplication = XmlHelper.GetXmlAttributeValue(node, "ecsServiceApplication", null);

			// Read localized display names from node
			foreach (XmlNode localizedDisplayNamesNode in node.SelectNodes("localizedDisplayNames/localizedDisplayName"))
			{
				info.LocalizedDisplayNames.Add(LocalizedDisplayNameInfo.CreateFromXml(localizedDisplayNamesNode));
			}

			// Read SAP connection from node
			foreach (XmlNode sapConnectionNode in node.SelectNodes("sapConnection"))
			{
				// Only the first sapConnection element is used; without one the default connection
				// from the constructor is kept.
				info.SAPConnection = SAPConnection.CreateFromXml(sapConnectionNode);
				break;
			}

			info.SetUnchanged();
			return info;
		}

		/// <summary>
		/// Generates LOB system instance on current SharePoint server.
		/// </summary>
		/// <param name="context">The context.</param>
		public void Generate(DataContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Check SAP connection test status
			if (SAPConnection == null || !SAPConnection.Validate())
			{
				// Generation stops unless the SAP connection exists and passes its validation.
				throw new OperationCanceledException(StringTable.SAPConnectionNoConnect);
			}

			ProgressDialog.Current.ReportWithCancellationCheck("Generating LOB system instance '{0}'...", Name);

			LobSystemInstance lobSystemInstance = null;
			try
			{
				// The parent LOB system must already be in the context, which
				// LobSystemInfo.Generate sets first.
				lobSystemInstance = context.Get<LobSystem>().LobSystemInstances.Create(Name, true);
			}
			catch (DuplicateMetadataObjectException duplicateMetadataObjectException)
			{
				throw new ModelException("A LOB system instance with name '{0}' already exists on the SharePoint server.", duplicateMetadataObjectException.DuplicateMetadataObjectName);
			}

			// Add localized display names
			LocalizationHelper.Add(lobSystemInstance, LocalizedDisplayNames);

			// Add SAP connection properties
			ModelHelper.AddPropertyValue(lobSystemInstance, "Client", SAPConnection.Client);
			ModelHelper.AddPropertyValue(lobSystemInstance, "Language", SAPConnection.Language);
			ModelHelper.AddPropertyValue(lobSystemInstance, "UserName", SAPConnection.Username);
			// The password is encrypted before it is stored; CreateFrom decrypts it with
			// CryptoHelper.Decrypt.
			ModelHelper.AddPropertyValue(lobSystemInstance, "Password", CryptoHelper.Encrypt(SAPConnection.Password));
			ModelHelper.AddPropertyValue(lobSystemInstance, "SecureStoreID", SAPConnection.SecureStoreID);
			// The type is stored as its enum name so CreateFrom can read it back with Enum.Parse.
			ModelHelper.AddPropertyValue(lobSystemInstance, "ConnectionType", SAPConnection.ConnectionType.ToString());
			// Only the address fields of the chosen connection type are written; other types add
			// nothing here.
			switch (SAPConnection.ConnectionType)
			{
				case ConnectionTypes.ApplicationServer:
					ModelHelper.AddPropertyValue(lobSystemInstance, "Host", SAPConnection.Host);
					ModelHelper.AddPropertyValue(lobSystemInstance, "System", SAPConnection.System);
					break;

				case ConnectionTypes.MessageServer:
					ModelHelper.AddPropertyValue(lobSystemInstance, "MessageServer", SAPConnection.MessageServer);
					ModelHelper.AddPropertyValue(lobSystemInstance, "Group", SAPConnection.Group);
					ModelHelper.AddPropertyValue(lobSystemInstance, "Sid", SAPConnection.SID);
					break;

				case ConnectionTypes.HttpUrl:
					ModelHelper.AddPropertyValue(lobSystemInstance, "HttpUrl", SAPConnection.HTTPURL);
					break;
			}

			// Unicode?
			if (SAPConnection.IsUnicode.HasValue)
			{
				// The Unicode property is written only when the flag is set, and reading leaves it
				// unset when absent.
				ModelHelper.AddPropertyValue(lobSystemInstance, "Unicode", SAPConnection.IsUnicode.Value.ToString());
			}

			// ECS
			ModelHelper.AddPropertyValue(lobSystemInstance, "UseECSRuntime", UseECSRuntime.ToString());
			ModelHelper.AddPropertyValue(lobSystemInstance, "ECSServiceApplication", ECSServiceApplication);

			// ShowInSearchUI is added with no value.
			ModelHelper.AddPropertyEmptyValue(lobSystemInstance, "ShowInSearchUI");
		}

		/// <summary>
		/// Reads LOB system instance definition from current SharePoint server.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public static LobSystemInstanceInfo CreateFrom(DataContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Search for current LOB system instance
			foreach (LobSystemInstance lobSystemInstance in context.Get<LobSystem>().LobSystemInstances)
			{
				var info = new LobSystemInstanceInfo();
				info.Name = lobSystemInstance.Name;
				info.LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection(lobSystemInstance);

				foreach (Microsoft.SharePoint.BusinessData.Administration.Client.Property property in lobSystemInstance.Properties)
				{
					string value;
					// Each property is matched against the known names in turn; unknown properties
					// are ignored.
					if (property.TryGetValue("Client", out value))
					{
						info.SAPConnection.Client = value;
					}
					else if (property.TryGetValue("Language", out value))
					{
						info.SAPConnection.Language = value;
					}
					else if (property.TryGetValue("UserName", out value))
					{
						info.SAPConnection.Username = value;
					}
					else if (property.TryGetValue("Password", out value))
					{
						info.SAPConnection.Password = CryptoHelper.Decrypt(value);
					}
					else if (property.TryGetValue("SecureStoreID", out value))
					{
						info.SAPConnection.SecureStoreID = value;
					}
					else if (property.TryGetValue("ConnectionType", out value))
					{
						// Enum.Parse throws on a name that is not a ConnectionTypes member.
						info.SAPConnection.ConnectionType = (ConnectionTypes)Enum.Parse(typeof(ConnectionTypes), value);
					}
					else if (property.TryGetValue("Host", out value))
					{
						info.SAPConnection.Host = value;
					}
					else if (property.TryGetValue("System", out value))
					{
						info.SAPConnection.System = value;
					}
					else if (property.TryGetValue("MessageServer", out value))
					{
						info.SAPConnection.MessageServer = value;
					}
					else if (property.TryGetValue("Group", out value))
					{
						info.SAPConnection.Group = value;
					}
					else if (property.TryGetValue("Sid", out value))
					{
						info.SAPConnection.SID = value;
					}
					else if (property.TryGetValue("HttpUrl", out value))
					{
						info.SAPConnection.HTTPURL = value;
					}
					else if (property.TryGetValue("Unicode", out value))
					{
						bool isUnicode;
						// A value that does not parse leaves IsUnicode unchanged.
						if (bool.TryParse(value, out isUnicode))
						{
							info.SAPConnection.IsUnicode = isUnicode;
						}
					}
					else if (property.TryGetValue("UseECSRuntime", out value))
					{
						// Convert.ToBoolean throws on any text other than "True" or "False",
						// ignoring case.
						info.UseECSRuntime = Convert.ToBoolean(value);
					}
					else if (property.TryGetValue("ECSServiceApplication", out value))
					{
						info.ECSServiceApplication = value;
					}
				}

				info.SetUnchanged();
				return info;
			}

			// Reached only when the LOB system has no instances.
			throw new OperationCanceledException(StringTable.LobSystemInstanceInfoNoLobSystemInstanceDefined);
		}

		#endregion
	}
}
