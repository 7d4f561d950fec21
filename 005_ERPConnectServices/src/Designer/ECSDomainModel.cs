/*
 * Describes the designer's domain model to the Visual Studio modeling framework. It lists the
 * element classes ECSModel, Table, Function and XtractQL, their domain properties, and the three
 * relationships that embed the other three classes under an ECSModel. The framework asks the
 * Create methods for an element by System.Type, and a lazily built dictionary maps that type to a
 * constructor. Building an instance registers the model under DomainModelId and then hands the
 * store to ECSSerializationHelper. Static caches hold the resource manager and the copy and delete
 * closure filters, so all instances share them.
 */
namespace ERPConnectServices.Designer
{
    using System;
    using System.Text;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Reflection;
    using System.ComponentModel;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Diagrams;

	/// <summary>
	/// The id string in DomainObjectIdAttribute and the numeric parts of the DomainModelId field
	/// below spell the same GUID. Keep them equal, or the attribute and the id passed to the base
	/// constructor will disagree. The display name and description are looked up in the resource
	/// set named by ResourceBaseName.
	/// </summary>
	[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("3231599a-ce27-4037-a6e8-4c36ce3fffbf")]
	[global::System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DependsOnDomainModelAttribute(typeof(global::Microsoft.VisualStudio.Modeling.CoreDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSDomainModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSDomainModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	public class ECSDomainModel : global::Microsoft.VisualStudio.Modeling.DomainModel
    {
		#region Constructor, domain model Id

        /// <summary>
		/// ECSDomainModel domain-specific resource name.
		/// </summary>
		public const string ResourceBaseName = "ERPConnectServices.Designer.GeneratedCode.DomainModelResx";
		
        /// <summary>
        /// ECSDomainModel domain model Id.
        /// </summary>
        public static readonly System.Guid DomainModelId = new System.Guid(0x3231599a, 0xce27, 0x4037, 0xa6, 0xe8, 0x4c, 0x36, 0xce, 0x3f, 0xff, 0xbf);



		/// <summary>
		/// The static constructor runs once, before the first instance is built or any static
		/// member is read. So LIC.SetLic is called before any other code in this class runs.
		/// </summary>
		static ECSDomainModel()
		{
			ERPConnect.LIC.SetLic("YOUR-LICENSE-KEY");
		}

		#endregion //Constructor, domain model Id

		#region Serialization stuff
		/// <summary>
		/// Serialization setup is delegated to the shared ECSSerializationHelper.Instance for the
		/// given store.
		/// </summary>
		private void InitializeSerialization(Store store)
		{
				ECSSerializationHelper.Instance.InitializeSerialization(store);
		}
		#endregion

        /// <summary>
        /// ECSDomainModel metadata initialization routine.
        /// </summary>
		public ECSDomainModel(Microsoft.VisualStudio.Modeling.Store store)
            : base(store, DomainModelId)
        {
				// Runs after the base constructor has registered this model under DomainModelId,
				// so the serialization helper sees a store that already carries the model.
				this.InitializeSerialization(store);

        }

        #region Domain model reflection
        /// <summary>
        /// Gets a list of generated domain model types.
        /// </summary>
        /// <returns>An array that contains the domain model types.</returns>
        protected sealed override global::System.Type[] GetGeneratedDomainModelTypes()
        {
            // The four element classes come first, then the three embedding relationships. These
            // seven types are exactly the ones that CreateElement and CreateElementLink below can
            // build.
            return new global::System.Type[] {
						typeof(ECSModel),
						typeof(Table),
						typeof(Function),
						typeof(XtractQL),
						typeof(ECSModelHasTables),
						typeof(ECSModelHasFunctions),
						typeof(ECSModelHasXtractQLs)};
        }

        /// <summary>
        /// Gets a list of generated domain model properties.
        /// </summary>
        /// <returns>An array that contains the domain model properties.</returns>
        protected sealed override global::Microsoft.VisualStudio.Modeling.DomainModel.DomainMemberInfo[] GetGeneratedDomainProperties()
        {
            // Each entry ties a declaring class, a property name, the property's id and its
            // handler type. Table, Function and XtractQL each declare their own Name, InternalXML
            // and NoCodeGeneration entries with separate ids. Only Table adds
            // UseMultibyteExtraction, and the remaining nine entries belong to ECSModel.
            return new global::Microsoft.VisualStudio.Modeling.DomainModel.DomainMemberInfo[] {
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
						new DomainMemberInfo(typeof(XtractQL), "NoCodeGeneration", XtractQL.NoCodeGenerationDomainPropertyId, typeof(XtractQL.NoCodeGenerationPropertyHandler)),};
        }

        /// <summary>
        /// Gets a list of domain model relationship roles.
        /// </summary>
        /// <returns>An array that contains the domain model relationship roles.</returns>
        protected sealed override global::Microsoft.VisualStudio.Modeling.DomainModel.DomainRolePlayerInfo[] GetGeneratedDomainRoles()
        {
            // Each relationship contributes two roles: the ECSModel parent role and the embedded
            // child role (Table, Function or XtractQL). That gives six entries for three
            // relationships.
            return new global::Microsoft.VisualStudio.Modeling.DomainModel.DomainRolePlayerInfo[] {
						new DomainRolePlayerInfo(typeof(ECSModelHasTables), "ECSModel", ECSModelHasTables.ECSModelDomainRoleId),
						new DomainRolePlayerInfo(typeof(ECSModelHasTables), "Table", ECSModelHasTables.TableDomainRoleId),
						new DomainRolePlayerInfo(typeof(ECSModelHasFunctions), "ECSModel", ECSModelHasFunctions.ECSModelDomainRoleId),
						new DomainRolePlayerInfo(typeof(ECSModelHasFunctions), "Function", ECSModelHasFunctions.FunctionDomainRoleId),
						new DomainRolePlayerInfo(typeof(ECSModelHasXtractQLs), "ECSModel", ECSModelHasXtractQLs.ECSModelDomainRoleId),
						new DomainRolePlayerInfo(typeof(ECSModelHasXtractQLs), "XtractQL", ECSModelHasXtractQLs.XtractQLDomainRoleId)};
        }
        #endregion //Domain model reflection
        #region Factory methods

		#region CreateElement methods

        /// <summary>
        /// Maps an element type to the case number used by the switch in CreateElement. It is
        /// filled on the first call and reused after that.
        /// </summary>
        private static System.Collections.Generic.Dictionary<global::System.Type, int> createElementMap;
        /// <summary>
        /// Creates an element of specified type
        /// </summary>
        /// <param name="partition">Partition where element must be created</param>
        /// <param name="elementType">Type of element to create</param>
        /// <param name="propertyAssignments">List of domain property id/value pairs to set once element has been created. Must not be null, but may be empty.</param>
		/// <returns>Created element</returns>
        public sealed override global::Microsoft.VisualStudio.Modeling.ModelElement CreateElement(global::Microsoft.VisualStudio.Modeling.Partition partition, global::System.Type elementType, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
        {
            if (elementType == null)
            {
				throw new global::System.ArgumentNullException("elementType");
            }

			// The map is built on first use. Its values 0 to 3 must stay in step with the case
			// labels below.
			if (createElementMap == null)
			{
				createElementMap = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(4);

				createElementMap.Add(typeof(ECSModel), 0);
				createElementMap.Add(typeof(Table), 1);
				createElementMap.Add(typeof(Function), 2);
				createElementMap.Add(typeof(XtractQL), 3);
			}

			int index;
			// The lookup matches the exact type only, so a subclass of Table that is not added as
			// a key is rejected here. Example: typeof(Table) gives index 1, and case 1 returns a
			// new Table built from the partition and property assignments.
			if (!createElementMap.TryGetValue(elementType, out index))
			{
					// The message text comes from the UnrecognizedElementType resource string,
					// formatted in the current culture with the rejected type's short name.
					string message = string.Format(global::System.Globalization.CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSDomainModel.SingletonResourceManager.GetString("UnrecognizedElementType"),elementType.Name);
					throw new global::System.ArgumentException(message, "elementType");
			}
			switch (index)
            {
                case 0:
					return new global::ERPConnectServices.Designer.ECSModel(partition, propertyAssignments);
				case 1:
					return new global::ERPConnectServices.Designer.Table(partition, propertyAssignments);
				case 2:
					return new global::ERPConnectServices.Designer.Function(partition, propertyAssignments);
				case 3:
					return new global::ERPConnectServices.Designer.XtractQL(partition, propertyAssignments);
                // Reached only if the map gains an index that has no matching case label. While
                // the map holds 0 to 3, it cannot be reached.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same scheme as createElementMap, but for the three relationship types that
        /// CreateElementLink can build.
        /// </summary>
        private static System.Collections.Generic.Dictionary<global::System.Type, int> createElementLinkMap;
        /// <summary>
        /// Creates an element link of a specified type that relates specified elements.
        /// </summary>
        /// <param name="partition">Partition where element link must be created</param>
        /// <param name="elementLinkType">Type of element link to create</param>
        /// <param name="roleAssignments">List of domain role/player pairs for the new link.  Must not be null and must provide at least two bindings.</param>
        /// <param name="propertyAssignments">List of domain property id/value pairs to set once element has been created. Must not be null, but may be empty.</param>
        /// <returns>Created element link</returns>
        public sealed override global::Microsoft.VisualStudio.Modeling.ElementLink CreateElementLink(global::Microsoft.VisualStudio.Modeling.Partition partition, global::System.Type elementLinkType, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
        {
            if (elementLinkType == null)
            {
				throw new global::System.ArgumentNullException("elementLinkType");
            }
			// Only roleAssignments is checked here. propertyAssignments is passed to the link
			// constructor exactly as given.
			if (roleAssignments == null)
			{
				throw new global::System.ArgumentNullException("roleAssignments");
			}

			if (createElementLinkMap == null)
			{
				createElementLinkMap = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(3);

				createElementLinkMap.Add(typeof(ECSModelHasTables), 0);
				createElementLinkMap.Add(typeof(ECSModelHasFunctions), 1);
				createElementLinkMap.Add(typeof(ECSModelHasXtractQLs), 2);
			}

			int index;
			// Example: typeof(ECSModelHasFunctions) gives index 1, so case 1 builds that link from
			// the partition, the role assignments and the property assignments. A type not in the
			// map raises an ArgumentException with the UnrecognizedElementLinkType message.
			if (!createElementLinkMap.TryGetValue(elementLinkType, out index))
			{
					string message = string.Format(global::System.Globalization.CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSDomainModel.SingletonResourceManager.GetString("UnrecognizedElementLinkType"),elementLinkType.Name);
					throw new global::System.ArgumentException(message, "elementLinkType");
			}
			switch (index)
            {
                case 0:
					return new global::ERPConnectServices.Designer.ECSModelHasTables(partition, roleAssignments, propertyAssignments);
				case 1:
					return new global::ERPConnectServices.Designer.ECSModelHasFunctions(partition, roleAssignments, propertyAssignments);
				case 2:
					return new global::ERPConnectServices.Designer.ECSModelHasXtractQLs(partition, roleAssignments, propertyAssignments);
                default:
                    return null;
            }
        }
		#endregion // CreateElement methods
        #endregion //Factory methods        
		#region Resource manager and helpers
		/// <summary>
		/// Backing field for SingletonResourceManager. It stays null until that property is first
		/// read.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceManager;

		/// <summary>
		/// Gets the associated resource manager for the domain model.
		/// </summary>
		public override global::System.Resources.ResourceManager ResourceManager
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The instance property returns the shared static manager, so every model instance
				// and the static error paths above read from one ResourceManager.
				return global::ERPConnectServices.Designer.ECSDomainModel.SingletonResourceManager;
			}
		}

		/// <summary>
		/// Gets the singleton resource manager for the domain model.
		/// </summary>
		public static global::System.Resources.ResourceManager SingletonResourceManager
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// Created on first read from ResourceBaseName, using this class's own assembly as
				// the place to find the resources.
				if (global::ERPConnectServices.Designer.ECSDomainModel.resourceManager == null)
				{
					global::ERPConnectServices.Designer.ECSDomainModel.resourceManager = new global::System.Resources.ResourceManager(global::ERPConnectServices.Designer.ECSDomainModel.ResourceBaseName, typeof(global::ERPConnectServices.Designer.ECSDomainModel).Assembly);
				}
				return global::ERPConnectServices.Designer.ECSDomainModel.resourceManager;
			}
		}

        #endregion

		#region Closure Filters
		/// <summary>
		/// Creates an aggregate filter from the various filters for the given  closure type.
		/// </summary>
		public override global::Microsoft.VisualStudio.Modeling.IElementVisitorFilter GetClosureFilter(global::Microsoft.VisualStudio.Modeling.ClosureType type, global::System.Collections.Generic.ICollection<global::Microsoft.VisualStudio.Modeling.ModelElement> rootElements)
		{
			// Only copy and delete closures get the cached chained filters below. Any other
			// closure type falls through to the base implementation with the same root elements.
			switch (type)
			{
				case global::Microsoft.VisualStudio.Modeling.ClosureType.CopyClosure:
					return CopyClosure;
				case global::Microsoft.VisualStudio.Modeling.ClosureType.DeleteClosure:
					return DeleteClosure;
			}
			return base.GetClosureFilter(type, rootElements);
		}

		/// <summary>
		/// Caches for the two chained filters. Each is built on the first read of its property and
		/// then shared by all instances.
		/// </summary>
		private static global::Microsoft.VisualStudio.Modeling.IElementVisitorFilter copyClosure;
		private static global::Microsoft.VisualStudio.Modeling.IElementVisitorFilter removeClosure;

		/// <summary>
		/// Gets the copy closure filter.
		/// </summary>
		static private global::Microsoft.VisualStudio.Modeling.IElementVisitorFilter CopyClosure
		{
			get
			{
				if (copyClosure == null)
				{
					// The chain holds ECSCopyClosure first and the framework's CoreCopyClosure
					// after it, so the model-specific rules come before the core ones in the
					// chain.
					global::Microsoft.VisualStudio.Modeling.ChainingElementVisitorFilter closureCacheFilter = new global::Microsoft.VisualStudio.Modeling.ChainingElementVisitorFilter();
					closureCacheFilter.AddFilter(new ECSCopyClosure());

					closureCacheFilter.AddFilter(new global::Microsoft.VisualStudio.Modeling.CoreCopyClosure());
					copyClosure = closureCacheFilter;
				}

				return copyClosure;
			}
		}

		/// <summary>
		/// Gets the delete closure filter.
		/// </summary>
		static private global::Microsoft.VisualStudio.Modeling.IElementVisitorFilter DeleteClosure
		{
			get
			{
				if (removeClosure == null)
				{
					// Built the same way as the copy chain: ECSDeleteClosure is added first, then
					// CoreDeleteClosure.
					ChainingElementVisitorFilter closureCacheFilter = new ChainingElementVisitorFilter();
					closureCacheFilter.AddFilter(new ECSDeleteClosure());

					closureCacheFilter.AddFilter(new CoreDeleteClosure());
					removeClosure = closureCacheFilter;
				}

				return removeClosure;
			}
		}
		#endregion // Closure Filters
	}
}
