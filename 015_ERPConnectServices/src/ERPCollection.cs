/*
 * A generic list that is serialized as its backing List<T> alone. Every public change (add,
 * insert, set, remove, clear) goes through one of four protected virtual hooks, so a derived
 * collection can react to each change. Reads go straight to the list. Index checks run in the
 * public members before any hook is called. The non-generic IList members cast to T and forward to
 * the generic ones. The list is recreated before deserialization fills it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a list of items that is sent as one data member; derived collections change the
    /// list through the overridable ClearItems, InsertItem, RemoveItem and SetItem.
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ERPCollectionOf{0}", Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPCollection<T> : ERPObject, IList<T>, IList
    {
        /// <summary>
        /// The only data member, so the serialized form is just the item list under the name
        /// "Items".
        /// </summary>
        [DataMember(Name = "Items")]
        private List<T> _items;

        public ERPCollection()
        {
            _items = new List<T>();
        }

        /// <summary>
        /// Keeps the caller's list as the backing store rather than copying it, so the caller and
        /// this collection see the same items.
        /// </summary>
        public ERPCollection(List<T> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            _items = list;
        }

        /// <summary>
        /// The list itself; changes made through it raise no notification.
        /// </summary>
        protected List<T> Items
        {
            get { return _items; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
            set
            {
                // Checked here so SetItem overrides only ever receive an index from 0 to Count -
                // 1.
                if (index < 0 || index >= _items.Count)
                    throw new ArgumentOutOfRangeException("index");
                SetItem(index, value);
            }
        }

        public void Add(T item)
        {
            // Adding is an insert at Count, so InsertItem sees every addition; with 2 items the
            // new one goes to index 2.
            InsertItem(_items.Count, item);
        }

        public void Insert(int index, T item)
        {
            // Unlike the setter and RemoveAt, this accepts index == Count, which appends.
            if (index < 0 || index > _items.Count)
                throw new ArgumentOutOfRangeException("index");
            InsertItem(index, item);
        }

        public bool Remove(T item)
        {
            // Only the first item equal to the argument is removed, and only through RemoveItem.
            int index = _items.IndexOf(item);
            if (index < 0)
                return false;
            RemoveItem(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= _items.Count)
                throw new ArgumentOutOfRangeException("index");
            RemoveItem(index);
        }

        public void Clear()
        {
            ClearItems();
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return _items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Appends the items without notification.
        /// </summary>
        protected void CopyFrom(IEnumerable<T> collection)
        {
            // A null source is ignored instead of throwing; the items bypass InsertItem.
            if (collection != null)
                _items.AddRange(collection);
        }

        protected virtual void ClearItems()
        {
            _items.Clear();
        }

        /// <summary>
        /// The hooks are the only path by which public members change the list; an override that
        /// skips the base call leaves the list unchanged.
        /// </summary>
        protected virtual void InsertItem(int index, T item)
        {
            _items.Insert(index, item);
        }

        protected virtual void RemoveItem(int index)
        {
            _items.RemoveAt(index);
        }

        protected virtual void SetItem(int index, T item)
        {
            _items[index] = item;
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // The data contract serializer does not run constructors, so without this the field
            // would be null when the "Items" member is assigned.
            _items = new List<T>();
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            // A value that is not a T makes the cast throw an InvalidCastException.
            set { this[index] = (T)value; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            // Returns the index of the appended item; with 3 items before the call it returns 3.
            return _items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            // A value that is not a T, null included, gives false without casting.
            return value is T && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            // A value that is not a T is ignored silently.
            if (value is T)
                Remove((T)value);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // Locking shares the backing list's SyncRoot.
            get { return ((ICollection)_items).SyncRoot; }
        }
    }
}
