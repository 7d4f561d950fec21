/*
 * An observable collection that keeps a change flag. Inserting, replacing, removing or clearing
 * sets it through HasChanges, which raises PropertyChanged. Each item's PropertyChanged is
 * subscribed while the item is held, so an item reporting "HasChanges" marks the collection as
 * well. SetUnchanged clears every item's flags before clearing its own.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class InfoObjectCollection<T> : ObservableCollection<T> where T : InfoObject, ICloneable
    {
        private bool _hasChanges;

        /// <summary>
        /// When false, InsertItem throws; it is the only override here that checks this field.
        /// </summary>
        private bool _updateable;

        public virtual bool HasChanges
        {
            get { return _hasChanges; }
            set { _hasChanges = value; OnPropertyChanged(new PropertyChangedEventArgs("HasChanges")); }
        }

        /// <summary>
        /// Sets the flag without raising PropertyChanged; SetUnchanged and derived Clone methods
        /// use it to reset or copy the state quietly.
        /// </summary>
        protected virtual bool HasChangesInternal { get { return _hasChanges; } set { _hasChanges = value; } }

        public InfoObjectCollection() : base() { _updateable = true; }
        public InfoObjectCollection(bool updateable) : base() { _updateable = updateable; }

        public virtual void SetUnchanged()
        {
            foreach (var item in this)
            {
                item.SetUnchanged();
            }

            HasChangesInternal = false;
        }

        public virtual object Clone()
        {
            // Derived collections that need copying override this; calling it on a type that
            // doesn't override it throws.
            throw new NotSupportedException();
        }

        public virtual T Replace(T currentItem, T newItem)
        {
            // When currentItem isn't in the collection, nothing changes but newItem is still
            // returned.
            var index = IndexOf(currentItem);

            if (index > -1)
            {
                SetItem(index, newItem);
            }

            return newItem;
        }

        protected override void InsertItem(int index, T item)
        {
            if (!_updateable)
                throw new InvalidOperationException("Couldn't add item to the collection, because the collection is locked for any updates.");

            item.ThrowIfNull("item");
            item.PropertyChanged += OnItemPropertyChanged;
            base.InsertItem(index, item); HasChanges = true;
        }

        protected override void SetItem(int index, T item)
        {
            item.ThrowIfNull("item");
            // The old item at this index keeps its subscription; only the new item is subscribed
            // here.
            item.PropertyChanged += OnItemPropertyChanged;
            base.SetItem(index, item); HasChanges = true;
        }

        protected override void RemoveItem(int index)
        {
            // Unsubscribes before removal, while the item is still reachable by index.
            this[index].PropertyChanged -= OnItemPropertyChanged; 
            base.RemoveItem(index); HasChanges = true;
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
            base.ClearItems(); HasChanges = true;
        }

        protected virtual T GetItemByStringSelector(string id, Func<T, string> selector)
        {
            if (!String.IsNullOrWhiteSpace(id) && selector != null)
            {
                foreach (var item in this)
                {
                    // Uses ordinal string equality and returns the first match, so with duplicate
                    // ids later items are never found.
                    if (selector(item) == id)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "HasChanges" notifications propagate, and they always set the flag to true,
            // even when an item reports that it went back to unchanged.
            if (e.PropertyName == "HasChanges")
            {
                HasChanges = true;
            }
        }
    }
}
