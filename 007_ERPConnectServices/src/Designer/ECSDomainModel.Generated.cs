/*
 * Registers the designer's domain model with the Visual Studio modeling store. It lists four
 * element classes, three link classes, the domain properties of each element class and the two
 * role players of each link, and it builds instances of those types when the store asks. The
 * constructor passes the store to the shared serialization helper, and a static constructor sets
 * the ERPConnect licence before the type is first used. The factory lookup maps, the resource
 * manager and the copy and delete closure filters are static fields. Each is created on first use
 * and then shared by every instance.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Design;

namespace ERPConnectServices.Designer {
	/// <summary>
	/// The DomainModel for ECSDesigner.
	/// </summary>
	[DisplayNameResource("ERPConnectServices.Designer.ECSDomainModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DescriptionResource("ERPConnectServices.Designer.ECSDomainModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[CLSCompliant(true)]
	[DependsOnDomainModel(typeof(global::Microsoft.VisualStudio.Modeling.CoreDomainModel))]
	[DomainObjectId("108752e0-193a-4545-8c12-e5ccf757d21e")]
	public class ECSDomainModel : DomainModel {
		#region Constructor, domain model Id
		
		/// <summary>
		/// ECSDomainModel domain model Id.
		/// </summary>
		public static readonly System.Guid DomainModelId = new System.Guid(0x108752e0, 0x193a, 0x4545, 0x8c, 0x12, 0xe5, 0xcc, 0xf7, 0x57, 0xd2, 0x1e);

        /// <summary>
		/// ECSDomainModel domain model constructor.
		/// </summary>
		public ECSDomainModel(Store store)
			: base(store, DomainModelId) {
                // The base constructor has already run with DomainModelId by this point, so
                // serialization setup gets a store that this model is attached to.
                this.InitializeSerialization(store);
		}
		#endregion

        #region ERPConnectServices Product ID

        /// <summary>
        /// A static constructor runs once, before the first instance is created or any static
        /// member is touched, so the licence call comes ahead of every use of this model in the
        /// AppDomain.
        /// </summary>
        static ECSDomainModel()
        {
            // If this call throws, the type fails with TypeInitializationException and stays
            // unusable for the rest of the AppDomain.
            ERPConnect.LIC.SetLic("YOUR-LICENSE-KEY");
        }

		#endregion
						
		#region Schema initialization
		private void InitializeSerialization(Store store)
		{
			// Uses the shared ECSSerializationHelper.Instance rather than a helper owned by this
			// model instance.
			ECSSerializationHelper.Instance.InitializeSerialization(store);
		}
		#endregion
		#region Domain model reflection
		/// <summary>
		/// Gets a list of generated domain classes.
		/// </summary>
		protected sealed override System.Type[] GetGeneratedDomainModelTypes() {
			// Keep this list in step with the maps in CreateElement and CreateElementLink. A type
			// listed here but missing from those maps makes them throw ArgumentException.
			return new System.Type[] {
				typeof(global::ERPConnectServices.Designer.ECSModel),
				typeof(global::ERPConnectServices.Designer.Table),
				typeof(global::ERPConnectServices.Designer.Function),
				typeof(global::ERPConnectServices.Designer.XtractQL),
				typeof(global::ERPConnectServices.Designer.ECSModelHasTables),
				typeof(global::ERPConnectServices.Designer.ECSModelHasFunctions),
				typeof(global::ERPConnectServices.Designer.ECSModelHasXtractQLs)};
		}
		
		/// <summary>
		/// Gets list of properties.
		/// </summary>
		protected sealed override DomainMemberInfo[] GetGeneratedDomainProperties() {
			// Each entry ties a property name to its id and handler on the owning class. ECSModel
			// has nine entries, Table four, and Function and XtractQL three each. The name strings
			// must match the property names on those classes.
			return new DomainMemberInfo[] {
				new DomainMemberInfo(typeof(ECSModel), "Namespace", global::ERPConnectServices.Designer.ECSModel.NamespaceDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.NamespacePropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "Class", global::ERPConnectServices.Designer.ECSModel.ClassDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.ClassPropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "Modifier", global::ERPConnectServices.Designer.ECSModel.ModifierDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.ModifierPropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "ReuseClasses", global::ERPConnectServices.Designer.ECSModel.ReuseClassesDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.ReuseClassesPropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "CreateObjectsOutsideOfContextClass", global::ERPConnectServices.Designer.ECSModel.CreateObjectsOutsideOfContextClassDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "ConnectionString", global::ERPConnectServices.Designer.ECSModel.ConnectionStringDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.ConnectionStringPropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "ClientLibrary", global::ERPConnectServices.Designer.ECSModel.ClientLibraryDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.ClientLibraryPropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "TargetPlatform", global::ERPConnectServices.Designer.ECSModel.TargetPlatformDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.TargetPlatformPropertyHandler)),
				new DomainMemberInfo(typeof(ECSModel), "CreateMetadataCache", global::ERPConnectServices.Designer.ECSModel.CreateMetadataCacheDomainPropertyId, typeof(global::ERPConnectServices.Designer.ECSModel.CreateMetadataCachePropertyHandler)),
				new DomainMemberInfo(typeof(Table), "Name", global::ERPConnectServices.Designer.Table.NameDomainPropertyId, typeof(global::ERPConnectServices.Designer.Table.NamePropertyHandler)),
				new DomainMemberInfo(typeof(Table), "InternalXML", global::ERPConnectServices.Designer.Table.InternalXMLDomainPropertyId, typeof(global::ERPConnectServices.Designer.Table.InternalXMLPropertyHandler)),
				new DomainMemberInfo(typeof(Table), "NoCodeGeneration", global::ERPConnectServices.Designer.Table.NoCodeGenerationDomainPropertyId, typeof(global::ERPConnectServices.Designer.Table.NoCodeGenerationPropertyHandler)),
				new DomainMemberInfo(typeof(Table), "UseMultibyteExtraction", global::ERPConnectServices.Designer.Table.UseMultibyteExtractionDomainPropertyId, typeof(global::ERPConnectServices.Designer.Table.UseMultibyteExtractionPropertyHandler)),
				new DomainMemberInfo(typeof(Function), "Name", global::ERPConnectServices.Designer.Function.NameDomainPropertyId, typeof(global::ERPConnectServices.Designer.Function.NamePropertyHandler)),
				new DomainMemberInfo(typeof(Function), "InternalXML", global::ERPConnectServices.Designer.Function.InternalXMLDomainPropertyId, typeof(global::ERPConnectServices.Designer.Function.InternalXMLPropertyHandler)),
				new DomainMemberInfo(typeof(Function), "NoCodeGeneration", global::ERPConnectServices.Designer.Function.NoCodeGenerationDomainPropertyId, typeof(global::ERPConnectServices.Designer.Function.NoCodeGenerationPropertyHandler)),
				new DomainMemberInfo(typeof(XtractQL), "Name", global::ERPConnectServices.Designer.XtractQL.NameDomainPropertyId, typeof(global::ERPConnectServices.Designer.XtractQL.NamePropertyHandler)),
				new DomainMemberInfo(typeof(XtractQL), "InternalXML", global::ERPConnectServices.Designer.XtractQL.InternalXMLDomainPropertyId, typeof(global::ERPConnectServices.Designer.XtractQL.InternalXMLPropertyHandler)),
				new DomainMemberInfo(typeof(XtractQL), "NoCodeGeneration", global::ERPConnectServices.Designer.XtractQL.NoCodeGenerationDomainPropertyId, typeof(global::ERPConnectServices.Designer.XtractQL.NoCodeGenerationPropertyHandler))};
		}
		
		/// <summary>
		/// Gets list of domain roles.
		/// </summary>
		protected sealed override DomainRolePlayerInfo[] GetGeneratedDomainRoles() {
			// Every link lists two roles, the ECSModel side first and the child side second, so
			// each link joins one ECSModel to one Table, Function or XtractQL.
			return new DomainRolePlayerInfo[] {
				new DomainRolePlayerInfo(typeof(ECSModelHasTables), "ECSModel", global::ERPConnectServices.Designer.ECSModelHasTables.ECSModelDomainRoleId),
				new DomainRolePlayerInfo(typeof(ECSModelHasTables), "Table", global::ERPConnectServices.Designer.ECSModelHasTables.TableDomainRoleId),
				new DomainRolePlayerInfo(typeof(ECSModelHasFunctions), "ECSModel", global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId),
				new DomainRolePlayerInfo(typeof(ECSModelHasFunctions), "Function", global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId),
				new DomainRolePlayerInfo(typeof(ECSModelHasXtractQLs), "ECSModel", global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId),
				new DomainRolePlayerInfo(typeof(ECSModelHasXtractQLs), "XtractQL", global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId)};
		}
		#endregion
		#region Factory methods
		
		/// <summary>
		/// Creates an element of specified type
		/// </summary>
		public sealed override ModelElement CreateElement(Partition partition, Type elementType, params PropertyAssignment[] propertyAssignments) {
			// Checked before the lookup because Dictionary.TryGetValue would otherwise throw its
			// own ArgumentNullException naming "key" instead of "elementType".
			if (elementType == null) throw new ArgumentNullException("elementType");
			
			// Built on the first call and kept in a static field, so later calls from any instance
			// reuse it. The capacity of 4 matches the four element classes.
			if (createElementMap == null) {
				createElementMap = new Dictionary<Type, int>(4);
				createElementMap.Add(typeof(ECSModel), 0);
				createElementMap.Add(typeof(Table), 1);
				createElementMap.Add(typeof(Function), 2);
				createElementMap.Add(typeof(XtractQL), 3);
			}
			int index;
			// The lookup matches the exact type only. A type not in the map, including a subclass
			// of a mapped class, raises ArgumentException with the localized
			// UnrecognizedElementType message formatted with the type's name.
			if (!createElementMap.TryGetValue(elementType, out index))
				throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, SingletonResourceManager.GetString("UnrecognizedElementType"), elementType.Name), "elementType");
			// For example, typeof(Function) maps to 2 and produces new Function(partition,
			// propertyAssignments).
			switch (index) {
				case 0:
					return new ECSModel(partition, propertyAssignments);
				case 1:
					return new Table(partition, propertyAssignments);
				case 2:
					return new Function(partition, propertyAssignments);
				case 3:
					return new XtractQL(partition, propertyAssignments);
			}
			// Reached only if the map held an index with no case; each of the four indices above
			// has one.
			return null;
		}
		
		/// <summary>
		/// Creates an element link of specified type.
		/// </summary>
		public sealed override ElementLink CreateElementLink(Partition partition, Type elementLinkType, RoleAssignment[] roleAssignments, params PropertyAssignment[] propertyAssignments) {
			if (elementLinkType == null) throw new ArgumentNullException("elementLinkType");
			// Only these two arguments are checked; partition and propertyAssignments go straight
			// to the link constructors.
			if (roleAssignments == null) throw new ArgumentNullException("roleAssignments");
			
			// Same lazy, shared pattern as createElementMap, with a capacity of 3 for the three
			// link classes.
			if (createElementLinkMap == null) {
				createElementLinkMap = new Dictionary<Type, int>(3);
				createElementLinkMap.Add(typeof(ECSModelHasTables), 0);
				createElementLinkMap.Add(typeof(ECSModelHasFunctions), 1);
				createElementLinkMap.Add(typeof(ECSModelHasXtractQLs), 2);
			}
			int index;
			// An unknown link type raises ArgumentException with the localized
			// UnrecognizedElementLinkType message.
			if (!createElementLinkMap.TryGetValue(elementLinkType, out index))
				throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, SingletonResourceManager.GetString("UnrecognizedElementLinkType"), elementLinkType.Name), "elementLinkType");
			// For example, typeof(ECSModelHasXtractQLs) maps to 2 and produces new
			// ECSModelHasXtractQLs(partition, roleAssignments, propertyAssignments).
			switch (index) {
				case 0:
					return new ECSModelHasTables(partition, roleAssignments, propertyAssignments);
				case 1:
					return new ECSModelHasFunctions(partition, roleAssignments, propertyAssignments);
				case 2:
					return new ECSModelHasXtractQLs(partition, roleAssignments, propertyAssignments);
			}
			return null;
		}
		#endregion

		#region Resource handling
		/// <summary>
		/// Gets <see cref="System.Resources.ResourceManager"/> for domain model resources.
		/// </summary>
		public override System.Resources.ResourceManager ResourceManager {
			[DebuggerStepThrough]
			get {
				// The instance property forwards to the static one, so code that has only the type
				// and code that has an instance get the same manager.
				return SingletonResourceManager;
			}
		}

		/// <summary>
		/// Gets <see cref="System.Resources.ResourceManager"/> for domain model resources.
		/// </summary>
		public static System.Resources.ResourceManager SingletonResourceManager {
			[DebuggerStepThrough]
			get {
				if (resourceManager == null) {
					// Created on first access from ResourceBaseName, the same base name the class
					// attributes use, and resolved against this assembly.
					resourceManager = new System.Resources.ResourceManager(ResourceBaseName, typeof(ECSDomainModel).Assembly);
				}
				return resourceManager;
			}
		}
		#endregion
		#region Copy/Remove
		/// <summary>
		/// Given a closure type, returns a copy/remove closure that will correctly traverse towards any child domain model elements.
		/// </summary>
		public override IElementVisitorFilter GetClosureFilter(Microsoft.VisualStudio.Modeling.ClosureType type, ICollection<ModelElement> rootElements) {
			// Copy and delete use this model's chained filters. Any other closure type falls back
			// to the base implementation with the same root elements.
			switch (type) {
				case Microsoft.VisualStudio.Modeling.ClosureType.CopyClosure:
					return ECSDomainModel.CopyClosure;
				case Microsoft.VisualStudio.Modeling.ClosureType.DeleteClosure:
					return ECSDomainModel.DeleteClosure;
				default:
					return base.GetClosureFilter(type, rootElements);
			}
		}
		private static IElementVisitorFilter CopyClosure {
			get {
				if (copyClosure == null) {
					// The model-specific copy closure is added ahead of the core one. The chain is
					// built once and cached in copyClosure.
					ChainingElementVisitorFilter copyFilter = new ChainingElementVisitorFilter();
					copyFilter.AddFilter(new ECSCopyClosure());
					copyFilter.AddFilter(new CoreCopyClosure());
					
					copyClosure = copyFilter;
				}
				return copyClosure;
			}
		}
		private static IElementVisitorFilter DeleteClosure {
			get {
				if (removeClosure == null) {
					// Same order as the copy chain: model-specific delete closure first, then the
					// core one, cached in removeClosure.
					ChainingElementVisitorFilter removeFilter = new ChainingElementVisitorFilter();
					removeFilter.AddFilter(new ECSDeleteClosure());
					removeFilter.AddFilter(new CoreDeleteClosure());
					
					removeClosure = removeFilter;
				}
				return removeClosure;
			}
		}
		#endregion
		
		#region Member data
		/// <summary>
		/// Both maps stay null until the first factory call of their kind and are then shared by
		/// all instances.
		/// </summary>
		private static Dictionary<Type, int> createElementMap;
		private static Dictionary<Type, int> createElementLinkMap;
		
        /// <summary>
        /// Backing field for SingletonResourceManager.
        /// </summary>
        private static System.Resources.ResourceManager resourceManager;
		
		// The base name for Domain Model resources.
		public const string ResourceBaseName = "ERPConnectServices.Designer.GeneratedCode.DomainModelResx";
		
		/// <summary>
		/// Backing fields for the cached CopyClosure and DeleteClosure chains.
		/// </summary>
		private static IElementVisitorFilter copyClosure;
		private static IElementVisitorFilter removeClosure;
		#endregion
	}
}
