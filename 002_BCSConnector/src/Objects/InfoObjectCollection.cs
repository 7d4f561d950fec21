/*
 * Tracks whether a collection of change-tracked objects changed: inserting, replacing, removing
 * and clearing set HasChanges, and so does each held item's HasChanges notification, since the
 * collection subscribes on insert and unsubscribes on replace, remove and clear. Subclasses
 * restore the flag quietly through HasChangesInternal and supply Clone.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BCSConnector.Objects
{
    /// <summary>
    /// An observable collection of info objects that counts as changed when an item is added,
    /// replaced or removed, or when an item reports a change.
    /// </summary>
    internal class InfoObjectCollection<T> : ObservableCollection<T> where T : InfoObject
    {
        private bool _hasChanges;

        public virtual bool HasChanges
        {
            get { return _hasChanges; }
            // Raises PropertyChanged for HasChanges on every set, even when the value is
            // unchanged.
            set
            {
                _hasChanges = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HasChanges"));
            }
        }

        /// <summary>
        /// Sets the flag without raising PropertyChanged.
        /// </summary>
        protected virtual bool HasChangesInternal
        {
            get { return _hasChanges; }
            set { _hasChanges = value; }
        }

        public virtual void SetUnchanged()
        {
            // Items are reset first so that any HasChanges notification they raise cannot set the
            // flag again after it is cleared.
            foreach (T item in this)
            {
                item.SetUnchanged();
            }
            HasChangesInternal = false;
        }

        public virtual object Clone()
        {
            // Subclasses that support copying override this.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Puts newItem in the place of currentItem; nothing changes when currentItem is not in the
        /// collection.
        /// </summary>
        public virtual T Replace(T currentItem, T newItem)
        {
            // IndexOf uses the default equality of T; newItem is returned whether or not it was
            // placed.
            int index = IndexOf(currentItem);
            if (index > -1)
            {
                SetItem(index, newItem);
            }
            return newItem;
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Subscribing here makes a later change of the item mark the collection.
            item.PropertyChanged += OnItemPropertyChanged;
            base.InsertItem(index, item);
            HasChanges = true;
        }

        protected override void SetItem(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // The replaced item is unsubscribed so its later changes no longer mark this
            // collection.
            this[index].PropertyChanged -= OnItemPropertyChanged;
            item.PropertyChanged += OnItemPropertyChanged;
            base.SetItem(index, item);
            HasChanges = true;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= OnItemPropertyChanged;
            base.RemoveItem(index);
            HasChanges = true;
        }

        protected override void ClearItems()
        {
            // Unsubscribes every item before clearing; HasChanges becomes true even when the
            // collection was already empty.
            foreach (T item in this)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
            base.ClearItems();
            HasChanges = true;
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only notifications for HasChanges count; other property changes of an item are
            // ignored.
            if (e.PropertyName == "HasChanges")
            {
                HasChanges = true;
            }
        }
    }
}
