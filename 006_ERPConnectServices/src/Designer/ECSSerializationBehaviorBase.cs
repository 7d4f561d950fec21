using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer{
	/// <summary>
	/// A collection of static common serialization behavior information related to
	/// the this <see cref="ECSSerializationBehavior"/> serialization behavior.
	/// This class serves as a base class for the serialization behavior class
	/// <see cref="ECSSerializationBehavior"/>
	/// You can derive from this class to add overrides (for CustomSerializerType monikers or namespaces) for example
	/// </summary>
	public abstract class ECSSerializationBehaviorBase : DomainXmlSerializationBehavior
	{
	    /// <summary>
	    /// The XML namespace for the serialization behavior of the domain model.
	    /// </summary>
		public const string DomainModelXmlNamespace = "http://schemas.microsoft.com/dsltools/ECS";
        
        /// <summary>
        /// These tables are static and built once per process, then shared by every instance and
        /// every store.
        /// </summary>
        private static System.Collections.Generic.List<DomainXmlSerializerDirectoryEntry> serializerTypes;
        private static System.Collections.Generic.List<DomainXmlSerializerNamespaceEntry> namespaceEntries;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        protected ECSSerializationBehaviorBase()
        {
        }
        
		/// <summary>
		/// Get a collection of Serializer Types provided as custom serialization extension.
        /// Overriding this property allows adding serializers.
		/// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected virtual System.Collections.ObjectModel.ReadOnlyCollection<DomainXmlSerializerDirectoryEntry> CustomSerializerTypes
        {
            [System.Diagnostics.DebuggerStepThrough]
            get {return null;}
        }
		
		/// <summary>
		/// Get a collection of all serializer sets for the <see cref="ECSSerializationBehavior"/>
		/// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override System.Collections.ObjectModel.ReadOnlyCollection<DomainXmlSerializerDirectoryEntry> AllSerializers
        {
			get
			{
    			// The check is not locked. Concurrent first calls may each build the list, and the
    			// last assignment wins.
    			if (serializerTypes == null)
				{
				    // Create table of classes to serializer types
                    System.Collections.ObjectModel.ReadOnlyCollection<DomainXmlSerializerDirectoryEntry> customs = CustomSerializerTypes;
                    // A null collection of custom serializers counts as zero, so adding custom
                    // serializers is optional.
                    int customCount = (customs == null ? 0 : customs.Count);
				    // The capacity is the seven built-in entries plus the custom ones. Keep it in
				    // step when adding built-in entries.
				    serializerTypes = new System.Collections.Generic.List<DomainXmlSerializerDirectoryEntry>(7 + customCount);
				    serializerTypes.Add(new DomainXmlSerializerDirectoryEntry(ECSModel.DomainClassId, typeof(ECSModelSerializer)));
					serializerTypes.Add(new DomainXmlSerializerDirectoryEntry(Table.DomainClassId, typeof(TableSerializer)));
					serializerTypes.Add(new DomainXmlSerializerDirectoryEntry(Function.DomainClassId, typeof(FunctionSerializer)));
					serializerTypes.Add(new DomainXmlSerializerDirectoryEntry(XtractQL.DomainClassId, typeof(XtractQLSerializer)));
					serializerTypes.Add(new DomainXmlSerializerDirectoryEntry(ECSModelHasTables.DomainClassId, typeof(ECSModelHasTablesSerializer)));
					serializerTypes.Add(new DomainXmlSerializerDirectoryEntry(ECSModelHasFunctions.DomainClassId, typeof(ECSModelHasFunctionsSerializer)));
					serializerTypes.Add(new DomainXmlSerializerDirectoryEntry(ECSModelHasXtractQLs.DomainClassId, typeof(ECSModelHasXtractQLsSerializer)));

                    if (customCount > 0)
                    {
                        // The custom serializers come after the built-in ones in the list.
                        serializerTypes.AddRange(customs);
                    }
				}
				return serializerTypes.AsReadOnly();
			}
		}
				
		/// <summary>
		/// Get a collection of all serializer namespaces for the <see cref="ECSSerializationBehavior"/>
		/// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override System.Collections.ObjectModel.ReadOnlyCollection<DomainXmlSerializerNamespaceEntry> AllNamespaces
        {
			get
			{
    			if (namespaceEntries == null)
				{
				    // Create table of namespaces to domain models
				    namespaceEntries = new System.Collections.Generic.List<DomainXmlSerializerNamespaceEntry>();
				    // Every serializer in this domain model maps to the single namespace that
				    // Write emits when saving a root element.
				    namespaceEntries.Add(new DomainXmlSerializerNamespaceEntry(DomainModelXmlNamespace, typeof(ECSDomainModel)));
				}
				return namespaceEntries.AsReadOnly();
			}
		}
	}
}
