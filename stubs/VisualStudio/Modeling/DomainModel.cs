// Stand-in for the Visual Studio DSL modeling SDK: domain models and the metadata directory that is built
// from what a generated domain model lists (classes, properties, relationship roles) and its attributes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Microsoft.VisualStudio.Modeling
{
    public abstract class DomainModel
    {
        protected DomainModel(Store store, Guid id)
        {
            if (store == null) throw new ArgumentNullException("store");
            Store = store;
            Id = id;
            DomainModelInfo = new DomainModelInfo(this, id, GetType().Name);
            store.DomainDataDirectory.Register(this);
        }

        public Store Store { get; }
        public Guid Id { get; }
        public DomainModelInfo DomainModelInfo { get; }
        public virtual ResourceManager ResourceManager { get { return null; } }

        protected virtual Type[] GetGeneratedDomainModelTypes() { return new Type[0]; }
        protected virtual DomainMemberInfo[] GetGeneratedDomainProperties() { return new DomainMemberInfo[0]; }
        protected virtual DomainRolePlayerInfo[] GetGeneratedDomainRoles() { return new DomainRolePlayerInfo[0]; }

        internal Type[] GeneratedTypes { get { return GetGeneratedDomainModelTypes(); } }
        internal DomainMemberInfo[] GeneratedProperties { get { return GetGeneratedDomainProperties(); } }
        internal DomainRolePlayerInfo[] GeneratedRoles { get { return GetGeneratedDomainRoles(); } }

        public virtual ModelElement CreateElement(Partition partition, Type elementType, PropertyAssignment[] propertyAssignments)
        {
            throw new ArgumentException("The domain model " + GetType().Name + " creates no elements.", "elementType");
        }

        public virtual ElementLink CreateElementLink(Partition partition, Type elementLinkType, RoleAssignment[] roleAssignments, PropertyAssignment[] propertyAssignments)
        {
            throw new ArgumentException("The domain model " + GetType().Name + " creates no links.", "elementLinkType");
        }

        public virtual IElementVisitorFilter GetClosureFilter(ClosureType type, ICollection<ModelElement> rootElements) { return null; }

        public sealed class DomainMemberInfo
        {
            public DomainMemberInfo(Type implementationClass, string name, Guid id, Type handlerType)
            {
                ImplementationClass = implementationClass; Name = name; Id = id; HandlerType = handlerType;
            }
            public Type ImplementationClass { get; }
            public string Name { get; }
            public Guid Id { get; }
            public Type HandlerType { get; }
        }

        public sealed class DomainRolePlayerInfo
        {
            public DomainRolePlayerInfo(Type implementationClass, string propertyName, Guid id)
            {
                ImplementationClass = implementationClass; PropertyName = propertyName; Id = id;
            }
            public Type ImplementationClass { get; }
            public string PropertyName { get; }
            public Guid Id { get; }
        }
    }

    [DomainObjectId("f0a3bc55-6a5d-4b1a-9a21-7d6a1e1b0001")]
    public class CoreDomainModel : DomainModel
    {
        public static readonly Guid DomainModelId = new Guid("f0a3bc55-6a5d-4b1a-9a21-7d6a1e1b0001");
        public CoreDomainModel(Store store) : base(store, DomainModelId) { }
    }

    public class DomainObjectInfo
    {
        internal DomainObjectInfo(DomainModelInfo domainModel, Guid id, string name) { DomainModel = domainModel; Id = id; Name = name; }
        public Guid Id { get; }
        public string Name { get; }
        public DomainModelInfo DomainModel { get; }
        public override string ToString() { return Name; }
    }

    public class DomainModelInfo : DomainObjectInfo
    {
        internal DomainModelInfo(DomainModel model, Guid id, string name) : base(null, id, name) { Model = model; }
        public DomainModel Model { get; }
        public new DomainModelInfo DomainModel { get { return this; } }
    }

    public class DomainClassInfo : DomainObjectInfo
    {
        internal readonly List<DomainClassInfo> children = new List<DomainClassInfo>();
        internal readonly List<DomainPropertyInfo> properties = new List<DomainPropertyInfo>();

        internal DomainClassInfo(DomainModelInfo domainModel, Type implementationClass, Guid id)
            : base(domainModel, id, implementationClass.Name)
        {
            ImplementationClass = implementationClass;
        }

        public Type ImplementationClass { get; }
        public DomainClassInfo BaseDomainClass { get; internal set; }
        public ReadOnlyCollection<DomainClassInfo> AllDescendants
        {
            get { return children.SelectMany(c => new[] { c }.Concat(c.AllDescendants)).ToList().AsReadOnly(); }
        }

        public bool IsDerivedFrom(Guid domainClassId)
        {
            for (DomainClassInfo info = this; info != null; info = info.BaseDomainClass)
                if (info.Id == domainClassId) return true;
            return false;
        }

        public bool IsDerivedFrom(DomainClassInfo domainClass) { return domainClass != null && IsDerivedFrom(domainClass.Id); }
    }

    public class DomainRelationshipInfo : DomainClassInfo
    {
        internal readonly List<DomainRoleInfo> roles = new List<DomainRoleInfo>();
        internal DomainRelationshipInfo(DomainModelInfo domainModel, Type implementationClass, Guid id, bool isEmbedding)
            : base(domainModel, implementationClass, id)
        {
            IsEmbedding = isEmbedding;
        }

        public bool IsEmbedding { get; }
        public ReadOnlyCollection<DomainRoleInfo> DomainRoles { get { return roles.OrderBy(r => r.IsSource ? 0 : 1).ToList().AsReadOnly(); } }
    }

    public class DomainPropertyInfo : DomainObjectInfo
    {
        internal DomainPropertyInfo(DomainClassInfo domainClass, string name, Guid id, DomainPropertyValueHandler handler)
            : base(domainClass.DomainModel, id, name)
        {
            DomainClass = domainClass;
            Handler = handler;
            PropertyInfo = domainClass.ImplementationClass.GetProperty(name);
        }

        public DomainClassInfo DomainClass { get; }
        public PropertyInfo PropertyInfo { get; }
        public Type PropertyType { get { return PropertyInfo.PropertyType; } }
        internal DomainPropertyValueHandler Handler { get; }
        public object GetValue(ModelElement element) { return Handler.GetValueAsObject(element); }
        public void SetValue(ModelElement element, object value) { Handler.SetValueAsObject(element, value); }
    }

    public class DomainRoleInfo : DomainObjectInfo
    {
        internal DomainRoleInfo(DomainRelationshipInfo relationship, string name, Guid id, DomainRoleAttribute attribute, DomainClassInfo rolePlayer)
            : base(relationship.DomainModel, id, name)
        {
            DomainRelationship = relationship;
            IsSource = attribute.Order == DomainRoleOrder.Source;
            Multiplicity = attribute.Multiplicity;
            PropagatesDelete = attribute.PropagatesDelete;
            PropagatesCopy = attribute.PropagatesCopy;
            PropertyName = attribute.PropertyName;
            RolePlayer = rolePlayer;
        }

        public DomainRelationshipInfo DomainRelationship { get; }
        public bool IsSource { get; }
        public Multiplicity Multiplicity { get; }
        public bool PropagatesDelete { get; }
        public PropagatesCopyOption PropagatesCopy { get; }
        public string PropertyName { get; }
        public DomainClassInfo RolePlayer { get; }
        public bool IsEmbedding { get { return IsSource && DomainRelationship.IsEmbedding; } }
        public DomainRoleInfo OppositeDomainRole { get { return DomainRelationship.roles.First(r => r != this); } }

        public ModelElement GetRolePlayer(ElementLink link)
        {
            ModelElement player;
            return link.rolePlayers.TryGetValue(Id, out player) ? player : null;
        }

        public static ReadOnlyCollection<T> GetElementLinks<T>(ModelElement element, Guid domainRoleId) where T : ElementLink
        {
            return element.Store.elements.OfType<T>().Where(l => { ModelElement p; return l.rolePlayers.TryGetValue(domainRoleId, out p) && p == element; }).ToList().AsReadOnly();
        }

        public static ModelElement GetLinkedElement(ModelElement element, Guid domainRoleId)
        {
            DomainRoleInfo role = element.Store.DomainDataDirectory.GetDomainRole(domainRoleId);
            ElementLink link = GetElementLinks<ElementLink>(element, domainRoleId).FirstOrDefault();
            return link == null ? null : role.OppositeDomainRole.GetRolePlayer(link);
        }

        public static void SetLinkedElement(ModelElement element, Guid domainRoleId, ModelElement newValue)
        {
            DomainRoleInfo role = element.Store.DomainDataDirectory.GetDomainRole(domainRoleId);
            foreach (ElementLink link in GetElementLinks<ElementLink>(element, domainRoleId)) link.Delete();
            if (newValue == null) return;
            DomainRelationshipInfo relationship = role.DomainRelationship;
            relationship.DomainModel.Model.CreateElementLink(element.Partition, relationship.ImplementationClass,
                new[] { new RoleAssignment(domainRoleId, element), new RoleAssignment(role.OppositeDomainRole.Id, newValue) },
                new PropertyAssignment[0]);
        }

        public static ModelElement GetRolePlayer(ElementLink link, Guid domainRoleId)
        {
            ModelElement player;
            return link.rolePlayers.TryGetValue(domainRoleId, out player) ? player : null;
        }

        /// <summary>
        /// In this stub only the entry in the link's role dictionary is overwritten, with no
        /// RolePlayerChanged event, which the SDK raises when a link's role player changes.
        /// </summary>
        public static void SetRolePlayer(ElementLink link, Guid domainRoleId, ModelElement rolePlayer)
        {
            link.Store.TransactionManager.RequireTransaction();
            link.rolePlayers[domainRoleId] = rolePlayer;
        }
    }

    public class DomainDataDirectory
    {
        private readonly Store store;
        private readonly Dictionary<Guid, DomainClassInfo> classes = new Dictionary<Guid, DomainClassInfo>();
        private readonly Dictionary<Type, DomainClassInfo> classesByType = new Dictionary<Type, DomainClassInfo>();
        private readonly Dictionary<Guid, DomainPropertyInfo> properties = new Dictionary<Guid, DomainPropertyInfo>();
        private readonly Dictionary<Guid, DomainRoleInfo> roles = new Dictionary<Guid, DomainRoleInfo>();

        internal DomainDataDirectory(Store store) { this.store = store; }

        internal static Guid IdOf(MemberInfo member)
        {
            var attribute = (DomainObjectIdAttribute)Attribute.GetCustomAttribute(member, typeof(DomainObjectIdAttribute), false);
            if (attribute == null) throw new InvalidOperationException(member.Name + " carries no DomainObjectId.");
            return attribute.Id;
        }

        internal void Register(DomainModel model)
        {
            var added = new List<DomainClassInfo>();
            foreach (Type type in model.GeneratedTypes)
            {
                DomainClassInfo info;
                if (typeof(ElementLink).IsAssignableFrom(type))
                {
                    var relationship = (DomainRelationshipAttribute)Attribute.GetCustomAttribute(type, typeof(DomainRelationshipAttribute), true);
                    info = new DomainRelationshipInfo(model.DomainModelInfo, type, IdOf(type), relationship != null && relationship.IsEmbedding);
                }
                else
                {
                    info = new DomainClassInfo(model.DomainModelInfo, type, IdOf(type));
                }
                classes[info.Id] = info;
                classesByType[type] = info;
                added.Add(info);
            }
            foreach (DomainClassInfo info in added)
            {
                DomainClassInfo baseInfo;
                if (classesByType.TryGetValue(info.ImplementationClass.BaseType, out baseInfo))
                {
                    info.BaseDomainClass = baseInfo;
                    baseInfo.children.Add(info);
                }
            }
            foreach (var member in model.GeneratedProperties)
            {
                var handler = (DomainPropertyValueHandler)member.HandlerType.GetField("Instance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                DomainClassInfo owner = classesByType[member.ImplementationClass];
                var property = new DomainPropertyInfo(owner, member.Name, member.Id, handler);
                owner.properties.Add(property);
                properties[property.Id] = property;
            }
            foreach (var player in model.GeneratedRoles)
            {
                var relationship = (DomainRelationshipInfo)classesByType[player.ImplementationClass];
                PropertyInfo property = player.ImplementationClass.GetProperty(player.PropertyName);
                var attribute = (DomainRoleAttribute)Attribute.GetCustomAttribute(property, typeof(DomainRoleAttribute), true);
                var role = new DomainRoleInfo(relationship, player.PropertyName, player.Id, attribute, FindDomainClass(property.PropertyType));
                relationship.roles.Add(role);
                roles[role.Id] = role;
            }
        }

        public DomainClassInfo FindDomainClass(Guid id) { DomainClassInfo info; return classes.TryGetValue(id, out info) ? info : null; }

        public DomainClassInfo FindDomainClass(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                DomainClassInfo info;
                if (classesByType.TryGetValue(t, out info)) return info;
            }
            return null;
        }

        public DomainClassInfo GetDomainClass(Guid id)
        {
            return FindDomainClass(id) ?? throw new ArgumentException("The domain class " + id + " is not loaded in the store.", "id");
        }

        public DomainClassInfo GetDomainClass(Type type)
        {
            return FindDomainClass(type) ?? throw new ArgumentException("The type " + type.FullName + " is no domain class of a loaded domain model.", "type");
        }

        public DomainPropertyInfo GetDomainProperty(Guid id)
        {
            DomainPropertyInfo info;
            if (!properties.TryGetValue(id, out info)) throw new ArgumentException("The domain property " + id + " is not loaded in the store.", "id");
            return info;
        }

        public DomainRoleInfo FindDomainRole(Guid id) { DomainRoleInfo info; return roles.TryGetValue(id, out info) ? info : null; }

        public DomainRoleInfo GetDomainRole(Guid id)
        {
            return FindDomainRole(id) ?? throw new ArgumentException("The domain role " + id + " is not loaded in the store.", "id");
        }
    }

    public enum Multiplicity { ZeroOne, ZeroMany, One, OneMany }
    public enum PropagatesCopyOption { DoNotPropagateCopy, PropagatesCopyToLinkOnly, PropagatesCopyToLinkAndOppositeRolePlayer }
    public enum DomainRoleOrder { Source, Target }
    public enum ClosureType { CopyClosure, DeleteClosure }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DomainObjectIdAttribute : Attribute
    {
        public DomainObjectIdAttribute(string id) { Id = new Guid(id); }
        public Guid Id { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DomainModelOwnerAttribute : Attribute
    {
        public DomainModelOwnerAttribute(Type domainModelType) { DomainModelType = domainModelType; }
        public Type DomainModelType { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DomainRelationshipAttribute : Attribute
    {
        public bool IsEmbedding { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DomainRoleAttribute : Attribute
    {
        public DomainRoleAttribute(DomainRoleOrder order) { Order = order; }
        public DomainRoleOrder Order { get; }
        public Multiplicity Multiplicity { get; set; }
        public PropagatesCopyOption PropagatesCopy { get; set; }
        public bool PropagatesDelete { get; set; }
        public string PropertyName { get; set; }
        public string PropertyDisplayNameKey { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DependsOnDomainModelAttribute : Attribute
    {
        public DependsOnDomainModelAttribute(Type extendedDomainModelType) { ExtendedDomainModelType = extendedDomainModelType; }
        public Type ExtendedDomainModelType { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ElementNameAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DomainModelSerializerAttribute : Attribute
    {
        public DomainModelSerializerAttribute(Type domainModelType, string xmlNamespace, string fileExtension)
        {
            DomainModelType = domainModelType; XmlNamespace = xmlNamespace; FileExtension = fileExtension;
        }
        public Type DomainModelType { get; }
        public string XmlNamespace { get; }
        public string FileExtension { get; }
    }
}
