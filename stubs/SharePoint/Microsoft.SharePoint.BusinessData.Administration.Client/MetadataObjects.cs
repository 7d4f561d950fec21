// Stand-in for the BDC administration client object model (Microsoft.SharePoint.BusinessData.
// Administration.Client.dll): the metadata objects of a catalog held in memory. Creating an object
// adds it to its parent at once; names are unique where the catalog requires it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.Runtime;
using Microsoft.Office.BusinessData.Infrastructure;

namespace Microsoft.SharePoint.BusinessData.Administration.Client
{
    public class Property
    {
        public Property(string name, object value)
        {
            Name = name;
            Value = value;
            Type = value == null ? typeof(string) : value.GetType();
        }

        public string Name { get; private set; }

        public Type Type { get; private set; }

        public object Value { get; private set; }
    }

    public class PropertyCollection : IEnumerable<Property>
    {
        private readonly List<Property> _items = new List<Property>();

        /// <summary>Adds the property, or replaces the value of one with the same name.</summary>
        public void Add(string name, object value)
        {
            _items.RemoveAll(p => p.Name == name);
            _items.Add(new Property(name, value));
        }

        public IEnumerator<Property> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class LocalizedName
    {
        public LocalizedName(uint lcid, string value)
        {
            Lcid = lcid;
            Value = value;
        }

        public uint Lcid { get; private set; }

        public string Value { get; private set; }
    }

    public class LocalizedNameCollection : IEnumerable<LocalizedName>
    {
        private readonly List<LocalizedName> _items = new List<LocalizedName>();

        public void Add(uint lcid, string value)
        {
            _items.RemoveAll(n => n.Lcid == lcid);
            _items.Add(new LocalizedName(lcid, value));
        }

        public IEnumerator<LocalizedName> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Children of one metadata object, in the order they were created.</summary>
    public class MetadataObjectCollection<T> : IEnumerable<T> where T : MetadataObject
    {
        internal readonly List<T> Items = new List<T>();

        internal T Add(T item)
        {
            if (Items.Any(i => i.Name == item.Name))
            {
                throw new DuplicateMetadataObjectException(item.Name);
            }
            Items.Add(item);
            return item;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class MetadataObject
    {
        protected MetadataObject(string name, AdministrationMetadataCatalog catalog)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            Catalog = catalog;
            Properties = new PropertyCollection();
            LocalizedDisplayNames = new LocalizedNameCollection();
        }

        public string Name { get; private set; }

        public PropertyCollection Properties { get; private set; }

        public LocalizedNameCollection LocalizedDisplayNames { get; private set; }

        internal AdministrationMetadataCatalog Catalog { get; private set; }
    }

    /// <summary>A metadata object with permissions of its own; a new one grants the current user all rights.</summary>
    public abstract class IndividuallySecurableMetadataObject : MetadataObject
    {
        private BdcAccessControlList _acl;

        protected IndividuallySecurableMetadataObject(string name, AdministrationMetadataCatalog catalog)
            : base(name, catalog)
        {
            _acl = new BdcAccessControlList();
            _acl.Add(new AccessControlEntry(Environment.UserName, BdcRights.Edit | BdcRights.Execute | BdcRights.SetPermissions | BdcRights.SelectableInClients));
        }

        public IAccessControlList GetAccessControlList()
        {
            return _acl;
        }

        public void SetAccessControlList(IAccessControlList acl)
        {
            if (acl == null)
            {
                throw new ArgumentNullException("acl");
            }
            _acl = (BdcAccessControlList)acl.Clone();
        }
    }

    public class Model : IndividuallySecurableMetadataObject
    {
        private Model(string name, AdministrationMetadataCatalog catalog)
            : base(name, catalog)
        {
            OwnedReferencedLobSystems = new LobSystemCollection(this);
        }

        public LobSystemCollection OwnedReferencedLobSystems { get; private set; }

        public static Model Create(string name, bool isCached, AdministrationMetadataCatalog catalog)
        {
            if (catalog == null)
            {
                throw new ArgumentNullException("catalog");
            }
            return catalog.Models.Add(new Model(name, catalog));
        }

        /// <summary>Removes the model with the LobSystems it owns and their entities.</summary>
        public void Delete()
        {
            foreach (LobSystem lobSystem in OwnedReferencedLobSystems)
            {
                lobSystem.Delete();
            }
            Catalog.Models.Items.Remove(this);
        }

        public string WriteXml(Parser.PackageContents packageContents)
        {
            return Parser.BdcmWriter.Write(this, packageContents);
        }
    }

    public class LobSystemCollection : MetadataObjectCollection<LobSystem>
    {
        private readonly Model _model;

        internal LobSystemCollection(Model model)
        {
            _model = model;
        }

        /// <summary>A LobSystem name is unique in the whole catalog.</summary>
        public LobSystem Create(string name, bool isCached, SystemType systemType)
        {
            if (_model.Catalog.LobSystems.Any(l => l.Name == name))
            {
                throw new DuplicateMetadataObjectException(name);
            }
            var lobSystem = Add(new LobSystem(name, systemType, _model));
            _model.Catalog.LobSystems.Add(lobSystem);
            return lobSystem;
        }
    }

    public class LobSystem : IndividuallySecurableMetadataObject
    {
        internal LobSystem(string name, SystemType systemType, Model model)
            : base(name, model.Catalog)
        {
            SystemType = systemType;
            Model = model;
            LobSystemInstances = new LobSystemInstanceCollection(this);
        }

        public SystemType SystemType { get; private set; }

        internal Model Model { get; private set; }

        public LobSystemInstanceCollection LobSystemInstances { get; private set; }

        public IEnumerable<Entity> Entities
        {
            get { return Catalog.Entities.Where(e => e.LobSystem == this).ToList(); }
        }

        /// <summary>Removes the LobSystem and its entities; one already removed is left as it is.</summary>
        public void Delete()
        {
            Catalog.Entities.RemoveAll(e => e.LobSystem == this);
            Catalog.LobSystems.Remove(this);
            Model.OwnedReferencedLobSystems.Items.Remove(this);
        }
    }

    public class LobSystemInstanceCollection : MetadataObjectCollection<LobSystemInstance>
    {
        private readonly LobSystem _lobSystem;

        internal LobSystemInstanceCollection(LobSystem lobSystem)
        {
            _lobSystem = lobSystem;
        }

        public LobSystemInstance Create(string name, bool isCached)
        {
            return Add(new LobSystemInstance(name, _lobSystem.Catalog));
        }
    }

    public class LobSystemInstance : IndividuallySecurableMetadataObject
    {
        internal LobSystemInstance(string name, AdministrationMetadataCatalog catalog)
            : base(name, catalog)
        {
        }
    }

    public class Entity : IndividuallySecurableMetadataObject
    {
        private Entity(string name, string @namespace, Version version, uint estimatedInstanceCount, LobSystem lobSystem, Model model)
            : base(name, model.Catalog)
        {
            Namespace = @namespace;
            Version = version;
            EstimatedInstanceCount = estimatedInstanceCount;
            LobSystem = lobSystem;
            Identifiers = new IdentifierCollection(this);
            Methods = new MethodCollection(this);
        }

        public string Namespace { get; private set; }

        public Version Version { get; private set; }

        public uint EstimatedInstanceCount { get; private set; }

        public LobSystem LobSystem { get; private set; }

        public bool IsActive { get; private set; }

        public IdentifierCollection Identifiers { get; private set; }

        public MethodCollection Methods { get; private set; }

        /// <summary>An entity is unique by namespace and name in the catalog.</summary>
        public static Entity Create(string name, string @namespace, bool isCached, Version version, uint estimatedInstanceCount, CacheUsage cacheUsage, LobSystem lobSystem, Model model, AdministrationMetadataCatalog catalog)
        {
            if (lobSystem == null)
            {
                throw new ArgumentNullException("lobSystem");
            }
            if (catalog.Entities.Any(e => e.Namespace == @namespace && e.Name == name))
            {
                throw new DuplicateMetadataObjectException(name);
            }
            var entity = new Entity(name, @namespace, version, estimatedInstanceCount, lobSystem, model);
            catalog.Entities.Add(entity);
            return entity;
        }

        /// <summary>
        /// The reasons the entity cannot be used as an external content type: it needs an
        /// identifier and a SpecificFinder instance, and each identifier of a SpecificFinder must be
        /// one of the entity's.
        /// </summary>
        public IEnumerable<string> Validate()
        {
            var errors = new List<string>();
            if (Identifiers.Count == 0)
            {
                errors.Add(string.Format("Entity '{0}' has no identifier.", Name));
            }
            var instances = Methods.SelectMany(m => m.MethodInstances).ToList();
            if (!instances.Any(i => i.MethodInstanceType == MethodInstanceType.SpecificFinder))
            {
                errors.Add(string.Format("Entity '{0}' has no SpecificFinder method instance.", Name));
            }
            foreach (Method method in Methods)
            {
                foreach (Parameter parameter in method.Parameters)
                {
                    foreach (TypeDescriptor td in parameter.AllTypeDescriptors())
                    {
                        if (td.IdentifierReference != null && !Identifiers.Any(i => i.Name == td.IdentifierReference.IdentifierName))
                        {
                            errors.Add(string.Format("Type descriptor '{0}' of method '{1}' refers to the unknown identifier '{2}'.", td.Name, method.Name, td.IdentifierReference.IdentifierName));
                        }
                    }
                }
            }
            return errors;
        }

        public void Activate()
        {
            IEnumerable<string> errors = Validate();
            if (errors.Any())
            {
                throw new InvalidOperationException(string.Join(" ", errors));
            }
            IsActive = true;
        }
    }

    public class IdentifierCollection : MetadataObjectCollection<Identifier>
    {
        private readonly Entity _entity;

        internal IdentifierCollection(Entity entity)
        {
            _entity = entity;
        }

        public Identifier Create(string name, bool isCached, string typeName)
        {
            return Add(new Identifier(name, typeName, _entity.Catalog));
        }
    }

    public class Identifier : MetadataObject
    {
        internal Identifier(string name, string typeName, AdministrationMetadataCatalog catalog)
            : base(name, catalog)
        {
            TypeName = typeName;
        }

        public string TypeName { get; private set; }
    }

    public class MethodCollection : MetadataObjectCollection<Method>
    {
        private readonly Entity _entity;

        internal MethodCollection(Entity entity)
        {
            _entity = entity;
        }

        public Method Create(string name, bool isCached, bool isStatic, string lobName)
        {
            return Add(new Method(name, isStatic, lobName, _entity));
        }
    }

    public class Method : IndividuallySecurableMetadataObject
    {
        internal Method(string name, bool isStatic, string lobName, Entity entity)
            : base(name, entity.Catalog)
        {
            IsStatic = isStatic;
            LobName = lobName;
            Parameters = new ParameterCollection(this);
            MethodInstances = new MethodInstanceCollection(this);
            FilterDescriptors = new FilterDescriptorCollection(this);
        }

        public bool IsStatic { get; private set; }

        public string LobName { get; private set; }

        public ParameterCollection Parameters { get; private set; }

        public MethodInstanceCollection MethodInstances { get; private set; }

        public FilterDescriptorCollection FilterDescriptors { get; private set; }
    }

    public class ParameterCollection : MetadataObjectCollection<Parameter>
    {
        private readonly Method _method;

        internal ParameterCollection(Method method)
        {
            _method = method;
        }

        public Parameter Create(string name, bool isCached, DirectionType direction)
        {
            return Add(new Parameter(name, direction, _method));
        }
    }

    public class Parameter : MetadataObject
    {
        internal Parameter(string name, DirectionType direction, Method method)
            : base(name, method.Catalog)
        {
            Direction = direction;
            Method = method;
        }

        public DirectionType Direction { get; private set; }

        internal Method Method { get; private set; }

        public TypeDescriptor RootTypeDescriptor { get; private set; }

        public TypeDescriptor CreateRootTypeDescriptor(string name, bool isCached, string typeName, string lobName, IdentifierReference identifierReference, FilterDescriptor filterDescriptor, TypeDescriptorFlags flags, AssociationReference associationReference, AdministrationMetadataCatalog catalog)
        {
            if (RootTypeDescriptor != null)
            {
                throw new InvalidOperationException(string.Format("Parameter '{0}' has a root type descriptor already.", Name));
            }
            RootTypeDescriptor = new TypeDescriptor(name, typeName, lobName, identifierReference, filterDescriptor, flags, this);
            return RootTypeDescriptor;
        }

        internal IEnumerable<TypeDescriptor> AllTypeDescriptors()
        {
            return RootTypeDescriptor == null ? Enumerable.Empty<TypeDescriptor>() : RootTypeDescriptor.SelfAndDescendants();
        }
    }

    public class TypeDescriptorCollection : MetadataObjectCollection<TypeDescriptor>
    {
        private readonly TypeDescriptor _parent;

        internal TypeDescriptorCollection(TypeDescriptor parent)
        {
            _parent = parent;
        }

        public TypeDescriptor Create(string name, bool isCached, string typeName, string lobName, IdentifierReference identifierReference, FilterDescriptor filterDescriptor, TypeDescriptorFlags flags, AssociationReference associationReference)
        {
            return Add(new TypeDescriptor(name, typeName, lobName, identifierReference, filterDescriptor, flags, _parent.Parameter));
        }
    }

    public class TypeDescriptor : MetadataObject
    {
        internal TypeDescriptor(string name, string typeName, string lobName, IdentifierReference identifierReference, FilterDescriptor filterDescriptor, TypeDescriptorFlags flags, Parameter parameter)
            : base(name, parameter.Catalog)
        {
            TypeName = typeName;
            LobName = lobName;
            IdentifierReference = identifierReference;
            FilterDescriptor = filterDescriptor;
            Flags = flags;
            Parameter = parameter;
            ChildTypeDescriptors = new TypeDescriptorCollection(this);
            DefaultValues = new Dictionary<uint, object>();
        }

        public string TypeName { get; private set; }

        public string LobName { get; private set; }

        public IdentifierReference IdentifierReference { get; private set; }

        public FilterDescriptor FilterDescriptor { get; private set; }

        public TypeDescriptorFlags Flags { get; private set; }

        internal Parameter Parameter { get; private set; }

        public TypeDescriptorCollection ChildTypeDescriptors { get; private set; }

        /// <summary>Default values by method instance id.</summary>
        public IDictionary<uint, object> DefaultValues { get; private set; }

        /// <summary>The method instance must belong to this descriptor's method.</summary>
        public void SetDefaultValue(uint methodInstanceId, object value)
        {
            if (!Parameter.Method.MethodInstances.Any(m => m.Id == methodInstanceId))
            {
                throw new ArgumentException(string.Format("Method '{0}' has no method instance with id {1}.", Parameter.Method.Name, methodInstanceId));
            }
            DefaultValues[methodInstanceId] = value;
        }

        internal IEnumerable<TypeDescriptor> SelfAndDescendants()
        {
            yield return this;
            foreach (TypeDescriptor child in ChildTypeDescriptors)
            {
                foreach (TypeDescriptor td in child.SelfAndDescendants())
                {
                    yield return td;
                }
            }
        }
    }

    public class FilterDescriptorCollection : MetadataObjectCollection<FilterDescriptor>
    {
        private readonly Method _method;

        internal FilterDescriptorCollection(Method method)
        {
            _method = method;
        }

        public FilterDescriptor Create(string name, bool isCached, FilterType filterType, string filterField)
        {
            return Add(new FilterDescriptor(name, filterType, filterField, _method.Catalog));
        }
    }

    public class FilterDescriptor : MetadataObject
    {
        internal FilterDescriptor(string name, FilterType type, string filterField, AdministrationMetadataCatalog catalog)
            : base(name, catalog)
        {
            Type = type;
            FilterField = filterField;
        }

        public FilterType Type { get; private set; }

        public string FilterField { get; private set; }
    }

    public class MethodInstanceCollection : MetadataObjectCollection<MethodInstance>
    {
        private readonly Method _method;

        internal MethodInstanceCollection(Method method)
        {
            _method = method;
        }

        /// <summary>The return type descriptor, when given, must belong to a Return parameter of the method.</summary>
        public MethodInstance Create(string name, bool isCached, TypeDescriptor returnTypeDescriptor, MethodInstanceType methodInstanceType, bool isDefault)
        {
            if (returnTypeDescriptor != null && (returnTypeDescriptor.Parameter.Method != _method || returnTypeDescriptor.Parameter.Direction != DirectionType.Return))
            {
                throw new ArgumentException("The return type descriptor is not one of a Return parameter of this method.");
            }
            return Add(new MethodInstance(name, _method.Catalog.NextId(), returnTypeDescriptor, methodInstanceType, isDefault, _method.Catalog));
        }
    }

    public class MethodInstance : IndividuallySecurableMetadataObject
    {
        internal MethodInstance(string name, uint id, TypeDescriptor returnTypeDescriptor, MethodInstanceType methodInstanceType, bool isDefault, AdministrationMetadataCatalog catalog)
            : base(name, catalog)
        {
            Id = id;
            ReturnTypeDescriptor = returnTypeDescriptor;
            MethodInstanceType = methodInstanceType;
            IsDefault = isDefault;
        }

        public uint Id { get; private set; }

        public TypeDescriptor ReturnTypeDescriptor { get; private set; }

        public MethodInstanceType MethodInstanceType { get; private set; }

        public bool IsDefault { get; private set; }
    }

    public class EntityReference
    {
        public EntityReference(string entityNamespace, string entityName, AdministrationMetadataCatalog catalog)
        {
            EntityNamespace = entityNamespace;
            EntityName = entityName;
        }

        public string EntityNamespace { get; private set; }

        public string EntityName { get; private set; }
    }

    public class IdentifierReference
    {
        public IdentifierReference(string identifierName, EntityReference entityReference, AdministrationMetadataCatalog catalog)
        {
            IdentifierName = identifierName;
            EntityReference = entityReference;
        }

        public string IdentifierName { get; private set; }

        public EntityReference EntityReference { get; private set; }
    }

    /// <summary>A reference to an association; the designer passes none.</summary>
    public class AssociationReference
    {
    }

    [Serializable]
    public class DuplicateMetadataObjectException : Exception
    {
        public DuplicateMetadataObjectException(string duplicateMetadataObjectName)
            : base(string.Format("A metadata object with name '{0}' already exists.", duplicateMetadataObjectName))
        {
            DuplicateMetadataObjectName = duplicateMetadataObjectName;
        }

        public string DuplicateMetadataObjectName { get; private set; }
    }

    [Serializable]
    public class MetadataObjectNotFoundException : Exception
    {
        public MetadataObjectNotFoundException(string message)
            : base(message)
        {
        }
    }
}
