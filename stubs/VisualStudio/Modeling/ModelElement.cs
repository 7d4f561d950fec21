// Stand-in for the Visual Studio DSL modeling SDK: model elements, links between them, live role
// collections and the property value handlers the generated domain classes derive from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.VisualStudio.Modeling
{
    public abstract class ModelElement
    {
        protected ModelElement(Partition partition, params PropertyAssignment[] propertyAssignments)
        {
            if (partition == null) throw new ArgumentNullException("partition");
            Partition = partition;
            Store.TransactionManager.RequireTransaction();
            Id = Guid.NewGuid();
            var assignments = propertyAssignments ?? new PropertyAssignment[0];
            foreach (PropertyAssignment assignment in assignments)
                if (assignment.PropertyId == ElementFactory.IdPropertyAssignment) Id = (Guid)assignment.Value;
            if (Store.ElementDirectory.FindElement(Id) != null) throw new InvalidOperationException("An element with id " + Id + " is already in the store.");
            Store.elements.Add(this);
            foreach (PropertyAssignment assignment in assignments)
                if (assignment.PropertyId != ElementFactory.IdPropertyAssignment)
                    Store.DomainDataDirectory.GetDomainProperty(assignment.PropertyId).SetValue(this, assignment.Value);
        }

        public Guid Id { get; private set; }
        public Partition Partition { get; private set; }
        public Store Store { get { return Partition.Store; } }
        public bool IsDeleted { get; private set; }

        public DomainClassInfo GetDomainClass() { return Store.DomainDataDirectory.GetDomainClass(GetType()); }

        public void Delete() { Delete(new Guid[0]); }

        // Removes the element, every link it plays a role in and, through embedding links, its children.
        public virtual void Delete(params Guid[] domainRolesToNotPropagate)
        {
            if (IsDeleted) return;
            Store.TransactionManager.RequireTransaction();
            IsDeleted = true;
            Store.elements.Remove(this);
            foreach (ElementLink link in Store.elements.OfType<ElementLink>().Where(l => l.Plays(this)).ToList())
            {
                DomainRoleInfo role = link.RoleOf(this);
                link.Delete();
                if (role != null && !domainRolesToNotPropagate.Contains(role.Id) && role.OppositeDomainRole.PropagatesDelete)
                {
                    ModelElement child = role.OppositeDomainRole.GetRolePlayer(link);
                    if (child != null) child.Delete(domainRolesToNotPropagate);
                }
            }
        }

        /// <summary>
        /// In this stub each call builds a new collection object, and that collection reads the
        /// store again on every access.
        /// </summary>
        public TCollection GetRoleCollection<TCollection, TElement>(Guid sourceRoleId)
            where TCollection : class, IList<TElement> where TElement : ModelElement
        {
            return GetRoleCollection<TCollection, TElement>(this, sourceRoleId);
        }

        public static TCollection GetRoleCollection<TCollection, TElement>(ModelElement element, Guid sourceRoleId)
            where TCollection : class, IList<TElement> where TElement : ModelElement
        {
            return (TCollection)Activator.CreateInstance(typeof(TCollection), element, sourceRoleId);
        }

        protected virtual bool CanMerge(ProtoElementBase rootElement, ElementGroupPrototype elementGroupPrototype) { return false; }
        protected virtual void MergeRelate(ModelElement sourceElement, ElementGroup elementGroup) { }
        protected virtual void MergeDisconnect(ModelElement sourceElement) { }

        public override string ToString() { return GetType().Name + " " + Id; }
    }

    public abstract class ElementLink : ModelElement
    {
        internal readonly Dictionary<Guid, ModelElement> rolePlayers = new Dictionary<Guid, ModelElement>();

        protected ElementLink(Partition partition, RoleAssignment[] roleAssignments, PropertyAssignment[] propertyAssignments)
            : base(partition, propertyAssignments)
        {
            if (roleAssignments == null) throw new ArgumentNullException("roleAssignments");
            foreach (RoleAssignment assignment in roleAssignments) rolePlayers[assignment.DomainRoleId] = assignment.RolePlayer;
        }

        internal bool Plays(ModelElement element) { return rolePlayers.Values.Contains(element); }

        internal DomainRoleInfo RoleOf(ModelElement element)
        {
            foreach (KeyValuePair<Guid, ModelElement> pair in rolePlayers)
                if (pair.Value == element) return Store.DomainDataDirectory.FindDomainRole(pair.Key);
            return null;
        }
    }

    public abstract class ExtensionElement : ModelElement
    {
        protected ExtensionElement(Partition partition, params PropertyAssignment[] propertyAssignments) : base(partition, propertyAssignments) { }
    }

    /// <summary>The elements at the opposite end of one role of an element; adding or removing creates or deletes links.</summary>
    public class LinkedElementCollection<T> : IList<T>, IList where T : ModelElement
    {
        private readonly ModelElement source;
        private readonly DomainRoleInfo sourceRole;

        public LinkedElementCollection(ModelElement sourceElement, Guid sourceRoleId)
        {
            source = sourceElement;
            sourceRole = sourceElement.Store.DomainDataDirectory.GetDomainRole(sourceRoleId);
        }

        private List<T> Items
        {
            // In this stub the items are found again on each access by scanning every link in the
            // store, so Count, the indexer and enumeration each cost a full scan.
            get { return DomainRoleInfo.GetElementLinks<ElementLink>(source, sourceRole.Id).Select(l => (T)sourceRole.OppositeDomainRole.GetRolePlayer(l)).ToList(); }
        }

        /// <summary>
        /// Setting an item by index throws in this stub, while the SDK collection replaces the link
        /// at that position.
        /// </summary>
        public T this[int index] { get { return Items[index]; } set { throw new NotSupportedException(); } }
        public int Count { get { return Items.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(T item)
        {
            if (item == null) throw new ArgumentNullException("item");
            DomainRelationshipInfo relationship = sourceRole.DomainRelationship;
            relationship.DomainModel.Model.CreateElementLink(source.Partition, relationship.ImplementationClass,
                new[] { new RoleAssignment(sourceRole.Id, source), new RoleAssignment(sourceRole.OppositeDomainRole.Id, item) },
                new PropertyAssignment[0]);
        }

        public bool Remove(T item)
        {
            ElementLink link = DomainRoleInfo.GetElementLinks<ElementLink>(source, sourceRole.Id).FirstOrDefault(l => sourceRole.OppositeDomainRole.GetRolePlayer(l) == item);
            if (link == null) return false;
            link.Delete();
            return true;
        }

        public void Clear() { foreach (T item in Items) Remove(item); }
        public bool Contains(T item) { return Items.Contains(item); }
        public int IndexOf(T item) { return Items.IndexOf(item); }
        /// <summary>
        /// Insert always throws in this stub, while the SDK collection creates the link at the
        /// given position; Add only appends.
        /// </summary>
        public void Insert(int index, T item) { throw new NotSupportedException(); }
        public void RemoveAt(int index) { Remove(Items[index]); }
        public void CopyTo(T[] array, int arrayIndex) { Items.CopyTo(array, arrayIndex); }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        object IList.this[int index] { get { return this[index]; } set { throw new NotSupportedException(); } }
        bool IList.IsFixedSize { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        int IList.Add(object value) { Add((T)value); return Count - 1; }
        bool IList.Contains(object value) { return Contains(value as T); }
        int IList.IndexOf(object value) { return IndexOf(value as T); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { Remove((T)value); }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)Items).CopyTo(array, index); }
    }

    public abstract class DomainPropertyValueHandler
    {
        public abstract Guid DomainPropertyId { get; }
        public abstract object GetValueAsObject(ModelElement element);
        public abstract void SetValueAsObject(ModelElement element, object value);
    }

    /// <summary>Base of the generated property handlers: the subclass reads and writes the field, this base checks the transaction.</summary>
    public abstract class DomainPropertyValueHandler<TElement, TValue> : DomainPropertyValueHandler where TElement : ModelElement
    {
        public abstract TValue GetValue(TElement element);
        public abstract void SetValue(TElement element, TValue newValue);

        protected virtual void OnValueChanging(TElement element, TValue oldValue, TValue newValue) { }
        protected virtual void OnValueChanged(TElement element, TValue oldValue, TValue newValue) { }

        protected void ValueChanging(TElement element, TValue oldValue, TValue newValue)
        {
            element.Store.TransactionManager.RequireTransaction();
            OnValueChanging(element, oldValue, newValue);
        }

        /// <summary>
        /// In this stub a change only reaches OnValueChanged, with no property-changed event and
        /// nothing recorded for undo, both of which the SDK store does.
        /// </summary>
        protected void ValueChanged(TElement element, TValue oldValue, TValue newValue) { OnValueChanged(element, oldValue, newValue); }

        public override object GetValueAsObject(ModelElement element) { return GetValue((TElement)element); }
        public override void SetValueAsObject(ModelElement element, object value) { SetValue((TElement)element, (TValue)value); }
    }

    public abstract class ProtoElementBase
    {
        public Guid DomainClassId { get; protected set; }
    }

    public class ProtoElement : ProtoElementBase
    {
        internal ProtoElement(ModelElement element) { DomainClassId = element.GetDomainClass().Id; }
    }

    /// <summary>A set of elements to copy or to drop from the toolbox.</summary>
    public class ElementGroup
    {
        private readonly List<ModelElement> roots = new List<ModelElement>();
        public ElementGroup(Partition partition) { Partition = partition; }
        public Partition Partition { get; }
        public void Add(ModelElement element) { roots.Add(element); }
        /// <summary>
        /// In this stub isRoot is ignored and only the element itself is added, while the SDK adds
        /// the element together with the elements it embeds.
        /// </summary>
        public void AddGraph(ModelElement element, bool isRoot) { roots.Add(element); }
        public ElementGroupPrototype CreatePrototype() { return new ElementGroupPrototype(Partition, roots); }
    }

    public class ElementGroupPrototype
    {
        internal ElementGroupPrototype(Partition partition, IEnumerable<ModelElement> roots)
        {
            // In this stub each prototype keeps only the domain class id of each root, with no
            // property values, links or embedded children, and the partition argument is ignored,
            // so merging it cannot rebuild the elements as the SDK does.
            RootProtoElements = roots.Select(r => (ProtoElementBase)new ProtoElement(r)).ToList().AsReadOnly();
        }

        public IList<ProtoElementBase> RootProtoElements { get; }
    }
}
