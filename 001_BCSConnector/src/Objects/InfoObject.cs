using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BCSConnector.Objects
{
    /// <summary>
    /// Represents an information object.
    /// </summary>
    internal abstract class InfoObject : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Shared by HasChanges and HasChangesInternal; only the public setter raises a
        /// notification.
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// When implemented in a derived class, gets or sets a value indicating whether this instance has changes and needs to be saved.
        /// </summary>
        public virtual bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            // Raises "HasChanges" even when the value does not change.
            set
            {
                _hasChanges = value;

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("HasChanges"));
                }
            }
        }

        /// <summary>
        /// Backing field for <see cref="HasChanges"/>.
        /// </summary>
        protected virtual bool HasChangesInternal
        {
            get
            {
                return _hasChanges;
            }
            // Lets derived classes change the flag without raising PropertyChanged.
            set
            {
                _hasChanges = value;
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies clients that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            // Any property change marks the object changed, which in turn raises a "HasChanges"
            // notification.
            HasChanges = true;
        }

        /// <summary>
        /// Notifies clients that properties have changed.
        /// </summary>
        /// <param name="propertyNames">Affected property names.</param>
        public void RaisePropertyChanged(params string[] propertyNames)
        {
            // An empty name list raises nothing but still marks the object changed.
            if (PropertyChanged != null)
            {
                foreach (string propertyName in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            HasChanges = true;
        }

        /// <summary>
        /// Sets a (notifying) property value.
        /// </summary>
        /// <typeparam name="T">Type of the referenced property.</typeparam>
        /// <param name="value">New value of the referenced property.</param>
        /// <param name="field">Referenced property field.</param>
        /// <param name="propertyName">Name of the property set. This will be used to notify clients; the calling property when left out.</param>
        public virtual void SetProperty<T>(T value, ref T field, [CallerMemberName] string propertyName = null)
        {
            field = value;
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets a (notifying) property value, whose type implements <see cref="INotifyPropertyChanged"/>. It supports the setting of complex objects through nesting.
        /// </summary>
        /// <typeparam name="T">Type of the referenced property.</typeparam>
        /// <param name="value">New value of the referenced property.</param>
        /// <param name="field">Referenced property field.</param>
        /// <param name="propertyName">Name of the property set. This will be used to notify clients.</param>
        /// <param name="raiseEventForHasChanges">Whether change events of the property type should trigger this type's change event for <see cref="HasChanges"/>.</param>
        public virtual void SetProperty<T>(T value, ref T field, string propertyName, bool raiseEventForHasChanges) where T : INotifyPropertyChanged
        {
            // value must not be null when raiseEventForHasChanges is true, since the handler is
            // attached to it.
            field = value;
            if (raiseEventForHasChanges)
            {
                // A nested object's own HasChanges notification marks this object changed too;
                // other property names are ignored.
                field.PropertyChanged += delegate (object s, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == "HasChanges")
                    {
                        HasChanges = true;
                    }
                };
            }

            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets a (notifying) property value of the calling property, whose type implements <see cref="INotifyPropertyChanged"/>.
        /// </summary>
        public void SetProperty<T>(T value, ref T field, bool raiseEventForHasChanges, [CallerMemberName] string propertyName = null) where T : INotifyPropertyChanged
        {
            SetProperty(value, ref field, propertyName, raiseEventForHasChanges);
        }

        /// <summary>
        /// Set properties unchanged (with actual values).
        /// </summary>
        public virtual void SetUnchanged()
        {
            // Goes through HasChangesInternal so clearing the flag raises no "HasChanges" event.
            HasChangesInternal = false;
        }

        public virtual object Clone()
        {
            // Cloning is not supported unless a derived class overrides this.
            throw new NotSupportedException();
        }
    }
}
