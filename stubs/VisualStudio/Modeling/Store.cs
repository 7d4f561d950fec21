// Stand-in for the Visual Studio DSL modeling SDK (Microsoft.VisualStudio.Modeling): an in-memory store
// with partitions, an element directory, nested transactions (no undo) and the domain model registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.VisualStudio.Modeling
{
    public class Store : IDisposable
    {
        internal readonly List<ModelElement> elements = new List<ModelElement>();
        private readonly Dictionary<Type, DomainModel> domainModels = new Dictionary<Type, DomainModel>();

        public Store(params Type[] domainModelTypes)
        {
            DomainDataDirectory = new DomainDataDirectory(this);
            DefaultPartition = new Partition(this);
            ElementDirectory = new ElementDirectory(this);
            TransactionManager = new TransactionManager(this);
            ElementFactory = new ElementFactory(this);
            PropertyBag = new Dictionary<object, object>();
            if (domainModelTypes != null && domainModelTypes.Length > 0) LoadDomainModels(domainModelTypes);
        }

        public DomainDataDirectory DomainDataDirectory { get; }
        public Partition DefaultPartition { get; }
        public ElementDirectory ElementDirectory { get; }
        public TransactionManager TransactionManager { get; }
        public ElementFactory ElementFactory { get; }
        public Dictionary<object, object> PropertyBag { get; }

        public bool InSerializationTransaction
        {
            get { return TransactionManager.CurrentTransaction != null && TransactionManager.CurrentTransaction.IsSerializing; }
        }

        public Partition DefaultPartitionForClass(Guid domainClassId) { return DefaultPartition; }

        public void LoadDomainModels(params Type[] domainModelTypes)
        {
            foreach (Type type in domainModelTypes) LoadDomainModel(type);
        }

        private void LoadDomainModel(Type type)
        {
            if (domainModels.ContainsKey(type)) return;
            foreach (DependsOnDomainModelAttribute dependency in type.GetCustomAttributes(typeof(DependsOnDomainModelAttribute), true))
                LoadDomainModel(dependency.ExtendedDomainModelType);
            // The domain model registers its classes, properties and roles in its constructor.
            domainModels[type] = (DomainModel)Activator.CreateInstance(type, this);
        }

        /// <summary>
        /// Disposing does nothing in this stub, so the store and its elements stay usable
        /// afterwards, unlike the modeling SDK's store, which is torn down when disposed.
        /// </summary>
        public void Dispose() { }
    }

    public class Partition
    {
        internal Partition(Store store) { Store = store; }
        public Store Store { get; }
        public DomainDataDirectory DomainDataDirectory { get { return Store.DomainDataDirectory; } }
        public ElementDirectory ElementDirectory { get { return Store.ElementDirectory; } }
    }

    public class ElementDirectory
    {
        private readonly Store store;
        internal ElementDirectory(Store store) { this.store = store; }

        public ReadOnlyCollection<ModelElement> AllElements { get { return store.elements.ToList().AsReadOnly(); } }

        public ReadOnlyCollection<T> FindElements<T>() where T : ModelElement
        {
            return store.elements.OfType<T>().ToList().AsReadOnly();
        }

        public ReadOnlyCollection<ModelElement> FindElements(Guid domainClassId)
        {
            DomainClassInfo info = store.DomainDataDirectory.GetDomainClass(domainClassId);
            return store.elements.Where(e => e.GetDomainClass().IsDerivedFrom(info)).ToList().AsReadOnly();
        }

        public ModelElement FindElement(Guid id) { return store.elements.FirstOrDefault(e => e.Id == id); }
    }

    public class TransactionManager
    {
        internal TransactionManager(Store store) { Store = store; }
        public Store Store { get; }
        public Transaction CurrentTransaction { get; internal set; }

        internal void RequireTransaction()
        {
            if (CurrentTransaction == null) throw new InvalidOperationException("The store can only be changed inside a transaction.");
        }

        public Transaction BeginTransaction() { return BeginTransaction(string.Empty, false); }
        public Transaction BeginTransaction(string name) { return BeginTransaction(name, false); }

        public Transaction BeginTransaction(string name, bool isSerializing)
        {
            var transaction = new Transaction(this, CurrentTransaction, name, isSerializing || (CurrentTransaction != null && CurrentTransaction.IsSerializing));
            CurrentTransaction = transaction;
            return transaction;
        }
    }

    public class Transaction : IDisposable
    {
        private readonly TransactionManager manager;

        internal Transaction(TransactionManager manager, Transaction parent, string name, bool isSerializing)
        {
            this.manager = manager;
            Parent = parent;
            Name = name;
            IsSerializing = isSerializing;
            Context = parent == null ? new TransactionContext() : parent.Context;
        }

        public string Name { get; }
        public Transaction Parent { get; }
        public bool IsSerializing { get; }
        public bool IsActive { get; private set; } = true;
        public TransactionContext Context { get; }
        public Transaction TopLevelTransaction { get { return Parent == null ? this : Parent.TopLevelTransaction; } }
        public Store Store { get { return manager.Store; } }

        public void Commit()
        {
            if (!IsActive) throw new InvalidOperationException("The transaction '" + Name + "' is no longer active.");
            if (manager.CurrentTransaction != this) throw new InvalidOperationException("A nested transaction of '" + Name + "' is still open.");
            End();
        }

        /// <summary>
        /// Rollback only ends the transaction and makes its parent current again, so changes made
        /// inside it stay in the store, unlike the modeling SDK, where a rollback undoes them.
        /// </summary>
        public void Rollback() { End(); }

        private void End()
        {
            IsActive = false;
            manager.CurrentTransaction = Parent;
        }

        // A transaction disposed without Commit ends as well; the stand-in keeps no undo log.
        public void Dispose()
        {
            if (IsActive) End();
        }
    }

    public class TransactionContext
    {
        public Dictionary<object, object> ContextInfo { get; } = new Dictionary<object, object>();
    }

    public class ElementFactory
    {
        public static readonly Guid IdPropertyAssignment = new Guid("9d1a3d0e-a3e2-4e7c-92d6-8a7a7b5c5b10");
        private readonly Store store;
        internal ElementFactory(Store store) { this.store = store; }

        public ModelElement CreateElement(Guid domainClassId, params PropertyAssignment[] propertyAssignments)
        {
            return CreateElement(store.DomainDataDirectory.GetDomainClass(domainClassId), propertyAssignments);
        }

        public ModelElement CreateElement(DomainClassInfo domainClass, params PropertyAssignment[] propertyAssignments)
        {
            return domainClass.DomainModel.Model.CreateElement(store.DefaultPartition, domainClass.ImplementationClass, propertyAssignments ?? new PropertyAssignment[0]);
        }
    }

    public struct PropertyAssignment
    {
        public PropertyAssignment(Guid propertyId, object value) { PropertyId = propertyId; Value = value; }
        public Guid PropertyId { get; }
        public object Value { get; }
    }

    public struct RoleAssignment
    {
        public RoleAssignment(Guid domainRoleId, ModelElement rolePlayer) { DomainRoleId = domainRoleId; RolePlayer = rolePlayer; }
        public Guid DomainRoleId { get; }
        public ModelElement RolePlayer { get; }
        public static RoleAssignment CreatePlaceholderRoleAssignment(Guid domainRoleId) { return new RoleAssignment(domainRoleId, null); }
    }
}
