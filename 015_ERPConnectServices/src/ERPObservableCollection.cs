using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a dynamic data (i.e. collection) where items can be added and removed,
    /// and which exposes events to send notifications about changes.
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Count = {Count}")]
    [DataContract(Name = "ERPObservableCollectionOf{0}", Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPObservableCollection<T> :
        ERPCollection<T>,
        INotifyCollectionChanged,
        INotifyPropertyChanged
    {
        /// <summary>
        /// Indicates the reentrance status, used to protect against multiple calls (e.g. during mutex situations).
        /// </summary>
        private bool _entered;

        /// <summary>
        /// Gets or sets the event that is raised when a collection's contents are changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Gets or sets the event that is raised when a property's value is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPObservableCollection{T}"/> class
        /// that is empty and has default initial capacity.
        /// </summary>
        public ERPObservableCollection() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPObservableCollection{T}"/> class
        /// that contains elements copied from the specified collection and has sufficient
        /// capacity to accommodate the number of elements copied.
        /// </summary>
        public ERPObservableCollection(IEnumerable<T> collection)
        {
            // A null source is rejected here, so a missing list fails at construction rather than
            // on first use.
            if (collection == null)
                throw new ArgumentNullException("collection");

            // The items are copied, so later changes to the source sequence do not show up in this
            // collection.
            CopyFrom(collection);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPObservableCollection{T}"/> class
        /// as a wrapper for the specified list.
        /// </summary>
        public ERPObservableCollection(List<T> list)
            : base((list != null) ? new List<T>(list.Count) : list)
        {
            CopyFrom(list);
        }

        /// <summary>
        /// Checks for reentrant attempts to change this collection.
        /// </summary>
        protected void CheckReentrancy()
        {
            // Only a handler running inside one of this collection's change notifications can hit
            // this, because the flag is set just while an event is being raised.
            if (_entered)
                throw new InvalidOperationException(Messages.ReentrancyNotAllowed);
        }

        /// <summary>
        /// Clears the items in the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // The check runs before the base call, so a handler that clears the list during a
            // notification throws before any item is touched.
            CheckReentrancy();
            base.ClearItems();
            // "Item[]" is the name bindings use for the indexer; raising it together with "Count"
            // makes bound views refresh both the size and the contents.
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // The clear is reported as Reset with no item list, so listeners must re-read the
            // whole collection.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Inserts an item into the collection at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index where <paramref name="item"/> should be inserted.</param>
        /// <param name="item">Object to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="index"/> is less than zero.</para>
        /// <para>-or-</para>
        /// <para><paramref name="index"/> is greater than <see cref="ICollection.Count"/>.</para>
        /// </exception>
        protected override void InsertItem(int index, T item)
        {
            CheckReentrancy();
            base.InsertItem(index, item);
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <summary>
        /// Removes the item at the specified index of the collection.
        /// </summary>
        /// <param name="index">Zero-based index of the element to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="index"/> is less than zero.</para>
        /// <para>-or-</para>
        /// <para><paramref name="index"/> is equal to or greater than <see cref="ICollection.Count"/>.</para>
        /// </exception>
        protected override void RemoveItem(int index)
        {
            CheckReentrancy();
            // The old item is read before removal, because the Remove notification has to carry it
            // and it is gone afterwards.
            T removedItem = this[index];
            base.RemoveItem(index);
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem, index));
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index of the element to replace.</param>
        /// <param name="item">New value for the element at the specified index.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="index"/> is less than zero.</para>
        /// <para>-or-</para>
        /// <para><paramref name="index"/> is equal to or greater than <see cref="ICollection.Count"/>.</para>
        /// </exception>
        protected override void SetItem(int index, T item)
        {
            CheckReentrancy();
            // The old item is kept so the Replace notification can carry both the old and the new
            // value.
            T existingItem = this[index];
            base.SetItem(index, item);
            // Count does not change when an item is replaced, so only "Item[]" is raised.
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, existingItem, item, index));
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged == null)
            {
                return;
            }

            // While handlers run, the flag is set so any change they try is rejected by
            // CheckReentrancy; the finally clears it even when a handler throws.
            _entered = true;
            try
            {
                CollectionChanged(this, e);
            }
            finally
            {
                _entered = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            // Property notifications use the same flag, so a change from a PropertyChanged handler
            // is rejected too.
            _entered = true;
            try
            {
                PropertyChanged(this, e);
            }
            finally
            {
                _entered = false;
            }
        }
    }
}
