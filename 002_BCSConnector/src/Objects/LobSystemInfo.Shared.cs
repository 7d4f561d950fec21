using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Properties;
using BCSConnector.Resources;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.SharePoint.BusinessData.Administration.Client;

namespace BCSConnector.Objects
{
	/// <summary>
	/// Represents a LOB system info
	/// </summary>
	internal class LobSystemInfo : InfoObject
	{
		#region members

		private string _name;

		private LocalizedDisplayNameInfoCollection _localizedDisplayNames;

		private LobSystemInstanceInfo _instance;

		private EntityInfoCollection _entities;

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the name of the LOB System.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return _name; }
			set
			{
				this.SetProperty(value, ref _name);
			}
		}

		/// <summary>
		/// Gets or sets the localized display names of the LOB system.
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
		/// Gets or sets the LOB system instance of the LOB System.
		/// </summary>
		/// <value>The LOB system instance.</value>
		public LobSystemInstanceInfo Instance
		{
			get { return _instance; }
			protected set
			{
				this.SetProperty(value, ref _instance, "Instance", true);
			}
		}

		/// <summary>
		/// Gets or sets the entities of the LOB System.
		/// </summary>
		/// <value>The entities.</value>
		public EntityInfoCollection Entities
		{
			get { return _entities; }
			protected set
			{
				this.SetProperty(value, ref _entities, "Entities", true);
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
				// The object counts as changed if the system itself or any of its owned parts has
				// changes.
				return base.HasChanges ||
				 (Instance != null && Instance.HasChanges) ||
				 (Entities != null && Entities.HasChanges) ||
				 LocalizedDisplayNames != null && LocalizedDisplayNames.HasChanges;
			}
		}

		protected IAccessControlList AccessControlList { get; set; }

		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LobSystemInfo" /> class.
		/// </summary>
		public LobSystemInfo()
		{
			// Initialize
			LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();
			// Instance and Entities are set through the owning SetProperty overload, and all three
			// parts must exist because SetUnchanged, Clone and ToXml use them without null checks.
			Instance = new LobSystemInstanceInfo();
			Entities = new EntityInfoCollection();
			// The setters above flag a change, so a new object starts unchanged.
			SetUnchanged();
		}

		#endregion

		#region instance methods

		/// <summary>
		/// Sets the status of this instance to un-changed.
		/// </summary>
		public override void SetUnchanged()
		{
			// Children are reset first so HasChanges, which also asks the children, reports false
			// afterwards.
			LocalizedDisplayNames.SetUnchanged();
			Instance.SetUnchanged();
			Entities.SetUnchanged();
			HasChangesInternal = false;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return new LobSystemInfo
			{
				Name = Name,
				LocalizedDisplayNames = LocalizedDisplayNames.Clone() as LocalizedDisplayNameInfoCollection,
				Instance = Instance.Clone() as LobSystemInstanceInfo,
				Entities = Entities.Clone() as EntityInfoCollection,
				HasChangesInternal = HasChangesInternal
			};
		}

		/// <summary>
		/// Validates the LOB system info.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="messages">The messages.</param>
		public void Validate(DataContext context, ValidationInfoCollection messages)
		{
			if (string.IsNullOrWhiteSpace(Name))
			{
				messages.AddError("LOB system name is not defined.");
			}

			// This suffix is put in the context so the display name validation below can say which
			// object its errors belong to.
			context.Set("LocalizedDisplayNamesErrorMessageExtra", "for LOB system");
			this.LocalizedDisplayNames.Validate(context, messages);
			if (this.Entities.Count == 0)
			{
				messages.AddError("LOB system has no entites defined.");
			}
			else
			{
				var names = new List<string>();
				foreach (EntityInfo ei in this.Entities)
				{
					ei.Validate(context, messages);
					// Reports each duplicate full name once: after the first report the name is in
					// the list, so later copies of it are skipped.
					if (this.Entities.Where(e => e != ei && !names.Contains(ei.FullName)).Any(e => e.FullName == ei.FullName))
					{
						names.Add(ei.FullName);
						messages.AddError("Entity '{0}' exsits more than once.", ei.FullName);
					}
				}
			}
		}

		/// <summary>
		/// Copies the entity info.
		/// </summary>
		/// <param name="entityInfo">The entity info.</param>
		public void CopyEntity(EntityInfo entityInfo)
		{
			// When the copy name is taken, a count suffix is added, e.g. two existing "Copy of A"
			// give "Copy of A (3)". The suffixed name itself is not checked for uniqueness.
			string copyName = "Copy of " + entityInfo.Name;
			var sameNameCount = Entities.Count(e => e.Name == copyName);
			if (sameNameCount > 0)
			{
				copyName += string.Format(" ({0})", sameNameCount + 1);
			}

			var info = entityInfo.Clone() as EntityInfo;
			info.Name = copyName;
			Entities.Add(info);
		}

		/// <summary>
		/// Deletes the entity info.
		/// </summary>
		/// <param name="entityInfo">The entity info.</param>
		public void DeleteEntity(EntityInfo entityInfo)
		{
			Entities.Remove(entityInfo);
		}

		/// <summary>
		/// Add object properties to xml writer.
		/// </summary>
		/// <param name="writer">Xml writer.</param>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("lobSystem");
			writer.WriteAttributeString("name", Name);
			LocalizedDisplayNames.ToXml(writer);
			Instance.ToXml(writer);
			Entities.ToXml(writer);
			writer.WriteEndElement();
		}

		#endregion

		#region static methods

		/// <summary>
		/// Creates a new LobSystemInfo object from xml node.
		/// </summary>
		/// <param name="node">Xml node.</param>
		/// <returns></returns>
		public static LobSystemInfo CreateFromXml(XmlNode node)
		{
			var info = new LobSystemInfo();
			info.Name = XmlHelper.GetXmlAttributeValue(node, "name");

			// Read localized display names from node
			foreach (XmlNode localizedDisplayNamesNode in node.SelectNodes("localizedDisplayNames/localizedDisplayName"))
			{
				info.LocalizedDisplayNames.Add(LocalizedDisplayNameInfo.CreateFromXml(localizedDisplayNamesNode));
			}

			// Parse instance
			foreach (XmlNode instanceNode in node.SelectNodes("instance"))
			{
				// Only the first instance element is read; any others are ignored.
				info.Instance = LobSystemInstanceInfo.CreateFromXml(instanceNode);
				break;
			}

			// Parse entities
			foreach (XmlNode entityNode in node.SelectNodes("entities/entity"))
			{
				info.Entities.Add(EntityInfo.CreateFromXml(entityNode));
			}

			// Loading children marked them changed, so the whole tree is reset to unchanged.
			info.SetUnchanged();
			return info;
		}

		/// <summary>
		/// Generates LOB system on current SharePoint server.
		/// </summary>
		/// <param name="context">The context.</param>
		public void Generate(DataContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var model = context.Get<Model>();
			ProgressDialog.Current.ReportWithCancellationCheck("Generating LOB system '{0}' for model '{1}'...", Name, model.Name);

			LobSystem lobSystem = null;
			try
			{
				// A name clash on the server becomes a ModelException that names the duplicate
				// object.
				lobSystem = model.OwnedReferencedLobSystems.Create(Name, true, Microsoft.BusinessData.MetadataModel.SystemType.Custom);
			}
			catch (DuplicateMetadataObjectException duplicateMetadataObjectException)
			{
				throw new ModelException("A LOB system with name '{0}' already exists on the SharePoint server.", duplicateMetadataObjectException.DuplicateMetadataObjectName);
			}

			// The LOB system must be stored in the context before Instance.Generate, which reads
			// it from there.
			context.Set(lobSystem);
			context.SetAccessControlList(lobSystem, AccessControlList);
			LocalizationHelper.Add(lobSystem, LocalizedDisplayNames);

			// The connector type registered on the server depends on the instance's UseECSRuntime
			// flag.
			if (Instance.UseECSRuntime)
			{
				ModelHelper.AddPropertyValue(lobSystem, "SystemUtilityTypeName", Constants.ECSConnectorAssemblyQualifiedName);
			}
			else
			{
				ModelHelper.AddPropertyValue(lobSystem, "SystemUtilityTypeName", Constants.BCSConnectorAssemblyQualifiedName);
			}

			// Generate instance
			Instance.Generate(context);

			// Generate entities
			foreach (EntityInfo entityInfo in Entities)
			{
				ProgressDialog.Current.ReportWithCancellationCheck("Generating entity '{0}' for model '{1}'...", entityInfo.Name, model.Name);
				entityInfo.Generate(context);
			}
		}

		/// <summary>
		/// Reads LOB system definition from current SharePoint server.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public static LobSystemInfo CreateFrom(DataContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var model = context.Get<Model>();

			// Search for LOB system
			foreach (LobSystem lobSystem in model.OwnedReferencedLobSystems)
			{
				ProgressDialog.Current.ReportWithCancellationCheck("Reading LOB system '{0}' from model '{1}'...", lobSystem.Name, model.Name);
				context.Set(lobSystem);
				var info = new LobSystemInfo { Name = lobSystem.Name };
				info.LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection(lobSystem);
				// The access control list is copied so Generate can apply it to a newly created
				// system.
				info.AccessControlList = lobSystem.GetAccessControlList().Clone();
				info.Instance = LobSystemInstanceInfo.CreateFrom(context);

				// Entities
				foreach (Entity entity in lobSystem.Entities)
				{
					ProgressDialog.Current.ReportWithCancellationCheck("Reading entity '{0}' from model '{1}'...", entity.Name, model.Name);
					// Each entity is put in the context before EntityInfo.CreateFrom, which reads
					// it from there.
					context.Set(entity);
					info.Entities.Add(EntityInfo.CreateFrom(context));
				}

				info.SetUnchanged();
				return info;
			}

			// Reached only when the model has no LOB systems.
			throw new OperationCanceledException(StringTable.LobSystemInfoNoLobSystemDefined);
		}

		#endregion
	}
}
