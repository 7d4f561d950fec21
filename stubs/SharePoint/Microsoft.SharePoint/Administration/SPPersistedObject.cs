// Stand-in for SharePoint's configuration objects. Every object lives in the farm's store (see
// SPFarm.cs); Update() registers it there and saves the farm, Delete() removes it with its
// children. Fields marked [Persisted] are what is saved, as in SharePoint.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PersistedAttribute : Attribute
    {
    }

    public enum SPObjectStatus
    {
        Online,
        Disabled,
        Offline,
        Unprovisioning,
        Provisioning,
        Upgrading
    }

    public class SPPersistedObject
    {
        [Persisted]
        private Guid m_Id;

        [Persisted]
        private string m_Name;

        [Persisted]
        private Hashtable m_Properties = new Hashtable();

        [Persisted]
        internal SPPersistedObject m_Parent;

        [Persisted]
        private SPObjectStatus m_Status;

        /// <summary>
        /// Used when the farm rebuilds the object from its file; the fields are set afterwards.
        /// </summary>
        protected SPPersistedObject()
        {
        }

        protected SPPersistedObject(string name, SPPersistedObject parent)
        {
            m_Id = Guid.NewGuid();
            m_Name = name;
            m_Parent = parent;
        }

        public Guid Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public virtual string DisplayName
        {
            get { return m_Name; }
        }

        public virtual string TypeName
        {
            get { return GetType().FullName; }
        }

        public SPPersistedObject Parent
        {
            get { return m_Parent; }
        }

        public Hashtable Properties
        {
            get { return m_Properties ?? (m_Properties = new Hashtable()); }
        }

        public SPObjectStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public SPFarm Farm
        {
            get { return SPFarm.Local; }
        }

        public virtual void Update()
        {
            SPFarm.Store(this);
        }

        public virtual void Update(bool ensure)
        {
            Update();
        }

        public virtual void Delete()
        {
            SPFarm.Remove(this);
        }

        /// <summary>
        /// Brings the object online; subclasses do their own work around it.
        /// </summary>
        public virtual void Provision()
        {
            m_Status = SPObjectStatus.Online;
            Update();
        }

        public virtual void Unprovision()
        {
            m_Status = SPObjectStatus.Disabled;
            Update();
        }

        public override string ToString()
        {
            return TypeName + " Name=" + m_Name;
        }
    }

    /// <summary>
    /// The children of one object (or, for a service's instances, the objects that point at it),
    /// read from the farm's store each time it is enumerated.
    /// </summary>
    public class SPPersistedObjectCollection<T> : IEnumerable<T> where T : SPPersistedObject
    {
        private readonly Func<IEnumerable<T>> _items;

        internal SPPersistedObjectCollection(SPPersistedObject parent)
            : this(() => SPFarm.Objects.OfType<T>().Where(o => o.m_Parent != null && o.m_Parent.Id == parent.Id))
        {
        }

        internal SPPersistedObjectCollection(Func<IEnumerable<T>> items)
        {
            _items = items;
        }

        public int Count
        {
            get { return _items().Count(); }
        }

        public T this[string name]
        {
            get { return GetValue<T>(name); }
        }

        public T this[Guid id]
        {
            get { return GetValue<T>(id); }
        }

        public TValue GetValue<TValue>() where TValue : T
        {
            return _items().OfType<TValue>().FirstOrDefault();
        }

        public TValue GetValue<TValue>(string name) where TValue : T
        {
            return _items().OfType<TValue>().FirstOrDefault(o => string.Equals(o.Name ?? string.Empty, name ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        public TValue GetValue<TValue>(Guid id) where TValue : T
        {
            return _items().OfType<TValue>().FirstOrDefault(o => o.Id == id);
        }

        /// <summary>
        /// The object of this name, added to the farm first if it is not there yet.
        /// </summary>
        internal TValue Ensure<TValue>(string name, Func<TValue> create) where TValue : T
        {
            TValue value = GetValue<TValue>(name);
            if (value == null)
            {
                value = create();
                value.Update();
            }
            return value;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
