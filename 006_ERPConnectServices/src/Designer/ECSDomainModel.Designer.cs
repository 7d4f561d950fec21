using System;
using System.ComponentModel;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Design;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Provides the entry point to the 'ECSDomainModel' domain model. This is the starting point for most model creation code.
	/// </summary>
	[DescriptionResource("ERPConnectServices.Designer.ECSDomainModel.Description", typeof(ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DependsOnDomainModel(typeof(CoreDomainModel))]
	[DisplayNameResource("ERPConnectServices.Designer.ECSDomainModel.DisplayName", typeof(ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::System.CLSCompliantAttribute(true)]
	[DomainObjectId("108752e0-193a-4545-8c12-e5ccf757d21e")]
	public class ECSDomainModel : DomainModel
	{
		/// <summary>
		/// The base name of the resources of this domain model.
		/// </summary>
		public const string ResourceBaseName = "ERPConnectServices.Designer.GeneratedCode.DomainModelResx";

		/// <summary>
		/// DomainModel DomainObjectId for 'ECSDomainModel'
		/// </summary>
		public static readonly System.Guid DomainModelId = new System.Guid(0x108752e0, 0x193a, 0x4545, 0x8c, 0x12, 0xe5, 0xcc, 0xf7, 0x57, 0xd2, 0x1e);

		static ECSDomainModel()
		{
			ERPConnect.LIC.SetLic("YOUR-LICENSE-KEY");
		}

		private void InitializeSerialization(global::Microsoft.VisualStudio.Modeling.Store store)
		{
			ECSSerializationHelper.Instance.InitializeSerialization(store);
		}

		#region Constructor
		/// <summary>
		/// ECSDomainModel Constructor.
		/// </summary>
		public ECSDomainModel(global::Microsoft.VisualStudio.Modeling.Store store) : 
				base(store, DomainModelId)
		{
			this.InitializeSerialization(store);
		}
		#endregion
		#region Domain model reflection
		/// <summary>
		/// Returns a collection of all domain classes, relationships and enumerations in the model.
		/// </summary>
		/// <returns>An array of types that are tagged by this domain model.</returns>
		protected sealed override global::System.Type[] GetGeneratedDomainModelTypes()
		{
			return new global::System.Type[] {
					typeof(ECSModel),
					typeof(Table),
					typeof(Function),
					typeof(XtractQL),
					typeof(ECSModelHasTables),
					typeof(ECSModelHasFunctions),
					typeof(ECSModelHasXtractQLs)
				};
		}
		/// <summary>
		/// Returns a collection of all domain properties in the model.
		/// </summary>
		/// <returns>An array of properties that are tagged by this domain model.</returns>
		protected sealed override DomainMemberInfo[] GetGeneratedDomainProperties()
		{
			return new DomainMemberInfo[] {
					new DomainMemberInfo(typeof(ECSModel), "Namespace", ECSModel.NamespaceDomainPropertyId, typeof(ECSModel.NamespacePropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "Class", ECSModel.ClassDomainPropertyId, typeof(ECSModel.ClassPropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "Modifier", ECSModel.ModifierDomainPropertyId, typeof(ECSModel.ModifierPropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "ReuseClasses", ECSModel.ReuseClassesDomainPropertyId, typeof(ECSModel.ReuseClassesPropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "CreateObjectsOutsideOfContextClass", ECSModel.CreateObjectsOutsideOfContextClassDomainPropertyId, typeof(ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "ConnectionString", ECSModel.ConnectionStringDomainPropertyId, typeof(ECSModel.ConnectionStringPropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "ClientLibrary", ECSModel.ClientLibraryDomainPropertyId, typeof(ECSModel.ClientLibraryPropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "TargetPlatform", ECSModel.TargetPlatformDomainPropertyId, typeof(ECSModel.TargetPlatformPropertyHandler)),
					new DomainMemberInfo(typeof(ECSModel), "CreateMetadataCache", ECSModel.CreateMetadataCacheDomainPropertyId, typeof(ECSModel.CreateMetadataCachePropertyHandler)),
					new DomainMemberInfo(typeof(Table), "Name", Table.NameDomainPropertyId, typeof(Table.NamePropertyHandler)),
					new DomainMemberInfo(typeof(Table), "InternalXML", Table.InternalXMLDomainPropertyId, typeof(Table.InternalXMLPropertyHandler)),
					new DomainMemberInfo(typeof(Table), "NoCodeGeneration", Table.NoCodeGenerationDomainPropertyId, typeof(Table.NoCodeGenerationPropertyHandler)),
					new DomainMemberInfo(typeof(Table), "UseMultibyteExtraction", Table.UseMultibyteExtractionDomainPropertyId, typeof(Table.UseMultibyteExtractionPropertyHandler)),
					new DomainMemberInfo(typeof(Function), "Name", Function.NameDomainPropertyId, typeof(Function.NamePropertyHandler)),
					new DomainMemberInfo(typeof(Function), "InternalXML", Function.InternalXMLDomainPropertyId, typeof(Function.InternalXMLPropertyHandler)),
					new DomainMemberInfo(typeof(Function), "NoCodeGeneration", Function.NoCodeGenerationDomainPropertyId, typeof(Function.NoCodeGenerationPropertyHandler)),
					new DomainMemberInfo(typeof(XtractQL), "Name", XtractQL.NameDomainPropertyId, typeof(XtractQL.NamePropertyHandler)),
					new DomainMemberInfo(typeof(XtractQL), "InternalXML", XtractQL.InternalXMLDomainPropertyId, typeof(XtractQL.InternalXMLPropertyHandler)),
					new DomainMemberInfo(typeof(XtractQL), "NoCodeGeneration", XtractQL.NoCodeGenerationDomainPropertyId, typeof(XtractQL.NoCodeGenerationPropertyHandler))
				};
		}
		/// <summary>
		/// Returns a collection of all domain roles in the model.
		/// </summary>
		/// <returns>An array of role types that are tagged by this domain model.</returns>
		protected sealed override DomainRolePlayerInfo[] GetGeneratedDomainRoles()
		{
			return new DomainRolePlayerInfo[] {
					new DomainRolePlayerInfo(typeof(ECSModelHasTables), "ECSModel", ECSModelHasTables.ECSModelDomainRoleId),
					new DomainRolePlayerInfo(typeof(ECSModelHasTables), "Table", ECSModelHasTables.TableDomainRoleId),
					new DomainRolePlayerInfo(typeof(ECSModelHasFunctions), "ECSModel", ECSModelHasFunctions.ECSModelDomainRoleId),
					new DomainRolePlayerInfo(typeof(ECSModelHasFunctions), "Function", ECSModelHasFunctions.FunctionDomainRoleId),
					new DomainRolePlayerInfo(typeof(ECSModelHasXtractQLs), "ECSModel", ECSModelHasXtractQLs.ECSModelDomainRoleId),
					new DomainRolePlayerInfo(typeof(ECSModelHasXtractQLs), "XtractQL", ECSModelHasXtractQLs.XtractQLDomainRoleId)
				};
		}
		#endregion
		#region Factory methods
		/// <summary>
		/// Creates an element of the specified type.
		/// </summary>
		/// <param name="partition">The partition in which to create the element.</param>
		/// <param name="elementType">The type of element to create.</param>
		/// <param name="propertyAssignments">Property values for the element.</param>
		/// <returns>The newly created element.</returns>
		public sealed override ModelElement CreateElement(Partition partition, global::System.Type elementType, PropertyAssignment[] propertyAssignments)
		{
			if (elementType == null)
			{
				throw new global::System.ArgumentNullException("elementType");
			}
			if (ECSDomainModel.createElementMap == null)
			{
				global::System.Collections.Generic.Dictionary<global::System.Type, int> map = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(4);
				map.Add(typeof(ECSModel), 0);
				map.Add(typeof(Table), 1);
				map.Add(typeof(Function), 2);
				map.Add(typeof(XtractQL), 3);
				ECSDomainModel.createElementMap = map;
			}
			int index;
			if (!createElementMap.TryGetValue(elementType, out index))
			{
				string message = global::System.String.Format(global::System.Globalization.CultureInfo.CurrentCulture, ECSDomainModel.SingletonResourceManager.GetString("UnrecognizedElementType"), elementType.Name);
				throw new global::System.ArgumentException(message, "elementType");
			}
			switch (index)
			{
				case 0:
					return new ECSModel(partition, propertyAssignments);
				case 1:
					return new Table(partition, propertyAssignments);
				case 2:
					return new Function(partition, propertyAssignments);
				case 3:
					return new XtractQL(partition, propertyAssignments);
				default:
					return null;
			}
		}
		/// <summary>
		/// Creates an ElementLink of the specified type.
		/// </summary>
		/// <param name="partition">Partition in which to create the ElementLink.</param>
		/// <param name="elementLinkType">Type of element link to create.</param>
		/// <param name="roleAssignments">Role players for the new element link.</param>
		/// <param name="propertyAssignments">Property values for the new element link.</param>
		/// <returns>The newly created ElementLink.</returns>
		public sealed override ElementLink CreateElementLink(Partition partition, global::System.Type elementLinkType, RoleAssignment[] roleAssignments, PropertyAssignment[] propertyAssignments)
		{
			if (elementLinkType == null)
			{
				throw new global::System.ArgumentNullException("elementLinkType");
			}
			if (roleAssignments == null)
			{
				throw new global::System.ArgumentNullException("roleAssignments");
			}
			if (ECSDomainModel.createElementLinkMap == null)
			{
				global::System.Collections.Generic.Dictionary<global::System.Type, int> map = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(3);
				map.Add(typeof(ECSModelHasTables), 0);
				map.Add(typeof(ECSModelHasFunctions), 1);
				map.Add(typeof(ECSModelHasXtractQLs), 2);
				ECSDomainModel.createElementLinkMap = map;
			}
			int index;
			if (!createElementLinkMap.TryGetValue(elementLinkType, out index))
			{
				string message = global::System.String.Format(global::System.Globalization.CultureInfo.CurrentCulture, ECSDomainModel.SingletonResourceManager.GetString("UnrecognizedElementLinkType"), elementLinkType.Name);
				throw new global::System.ArgumentException(message, "elementLinkType");
			}
			switch (index)
			{
				case 0:
					return new ECSModelHasTables(partition, roleAssignments, propertyAssignments);
				case 1:
					return new ECSModelHasFunctions(partition, roleAssignments, propertyAssignments);
				case 2:
					return new ECSModelHasXtractQLs(partition, roleAssignments, propertyAssignments);
				default:
					return null;
			}
		}
		#endregion
		#region Resource manager definitions
		/// <summary>
		/// Returns the domain model resource manager associated with this domain model.
		/// </summary>
		public override global::System.Resources.ResourceManager ResourceManager
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return ECSDomainModel.SingletonResourceManager;
			}
		}
		/// <summary>
		/// Gets the domain model resource manager associated with ECSDomainModel.
		/// </summary>
		public static global::System.Resources.ResourceManager SingletonResourceManager
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				if (ECSDomainModel.resourceManager == null)
				{
					ECSDomainModel.resourceManager = new global::System.Resources.ResourceManager(ECSDomainModel.ResourceBaseName, typeof(ECSDomainModel).Assembly);
				}
				return ECSDomainModel.resourceManager;
			}
		}
		#endregion
		#region Copy/Remove Closures
		/// <summary>
		/// Returns an IElementVisitorFilter based on the ClosureType.
		/// </summary>
		/// <param name="type">The ClosureType to get the filter for.</param>
		/// <param name="rootElements">Collection of root elements for calculating the closure.</param>
		/// <returns>An element visitor filter to determine elements within closure.</returns>
		public override IElementVisitorFilter GetClosureFilter(ClosureType type, global::System.Collections.Generic.ICollection<ModelElement> rootElements)
		{
			switch (type)
			{
				case ClosureType.CopyClosure:
					return ECSDomainModel.CopyClosure;
				case ClosureType.DeleteClosure:
					return ECSDomainModel.DeleteClosure;
				default:
					return base.GetClosureFilter(type, rootElements);
			}
		}
		/// <summary>
		/// Returns an IElementVisitorFilter which corresponds to the Copy ClosureType.
		/// </summary>
		private static IElementVisitorFilter CopyClosure
		{
			get
			{
				if (ECSDomainModel.copyClosure == null)
				{
					ChainingElementVisitorFilter copyFilter = new ChainingElementVisitorFilter();
					copyFilter.AddFilter(new ECSCopyClosure());
					copyFilter.AddFilter(new CoreCopyClosure());
					ECSDomainModel.copyClosure = copyFilter;
				}
				return ECSDomainModel.copyClosure;
			}
		}
		/// <summary>
		/// Returns an IElementVisitorFilter which corresponds to the Remove ClosureType.
		/// </summary>
		private static IElementVisitorFilter DeleteClosure
		{
			get
			{
				if (ECSDomainModel.removeClosure == null)
				{
					ChainingElementVisitorFilter removeFilter = new ChainingElementVisitorFilter();
					removeFilter.AddFilter(new ECSDeleteClosure());
					removeFilter.AddFilter(new CoreDeleteClosure());
					ECSDomainModel.removeClosure = removeFilter;
				}
				return ECSDomainModel.removeClosure;
			}
		}
		#endregion
		#region Static Fields
		private static global::System.Collections.Generic.Dictionary<global::System.Type, int> createElementMap;
		private static global::System.Collections.Generic.Dictionary<global::System.Type, int> createElementLinkMap;
		private static global::System.Resources.ResourceManager resourceManager;
		private static IElementVisitorFilter copyClosure;
		private static IElementVisitorFilter removeClosure;
		#endregion
	}
}
