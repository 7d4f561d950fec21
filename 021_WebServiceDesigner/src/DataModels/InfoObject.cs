using System.Collections.Generic;

namespace WebServiceDesigner.DataModels
{
    /// <summary>
    /// Represents any object that has ability to define and store custom properties in InfoObjectDescription type.
    /// </summary>
    internal abstract class InfoObject : System.ComponentModel.INotifyPropertyChanged, System.ICloneable
    {
        #region Members

        bool _hasChanges;
        PropertyInfoCollection _properties;
        readonly Dictionary<string, System.ComponentModel.PropertyChangedEventHandler> _hasChangesHandlers =
            new Dictionary<string, System.ComponentModel.PropertyChangedEventHandler>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets object arbitrary properties.
        /// </summary>
        public PropertyInfoCollection Properties
        {
            get { return _properties; }
            set { SetProperty(value, ref _properties, "Properties", true); }
        }

        /// <summary>
        /// Gets/sets indicator, that objects has changed since last save or load. 
        /// </summary>
        public virtual bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                // Notifies only on an actual flip, which keeps parent objects from re-raising on
                // every repeated set.
                if (!EqualityComparer<bool>.Default.Equals(_hasChanges, value))
                {
                    _hasChanges = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("HasChanges"));
                }
            }
        }

        /// <summary>
        /// Writes the flag without raising PropertyChanged. The flag is shared with HasChanges.
        /// </summary>
        protected virtual bool HasChangesInternal
        {
            get { return _hasChanges; }
            set { _hasChanges = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates new instance of <see cref="InfoObject"/> type with parameterless constructor.
        /// </summary>
        public InfoObject()
            : this(false)
        { }

        /// <summary>
        /// Creates new instance of <see cref="InfoObject"/> type with parameterps constructor.
        /// </summary>
        public InfoObject(bool isPropertyCollectionUpdatable)
        {
            // Assigning Properties goes through SetProperty, which sets HasChanges to true, so the
            // flag must be cleared afterwards.
            Properties = new PropertyInfoCollection(isPropertyCollectionUpdatable);
            // Uses the internal setter so that no "HasChanges" notification is raised for a
            // freshly built object.
            HasChangesInternal = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates <see cref="HasChanges"/> value and raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        public void RaisePropertyChanged(string propertyName)
        {
            // Listeners to propertyName run before the flag is set, so they still see the previous
            // HasChanges value.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

            HasChanges = true;
        }


        /// <summary>
        /// Updates <see cref="HasChanges"/> value and raises the <see cref="PropertyChanged"/> event for each given property.
        /// </summary>
        /// <param name="propertyNames">The names of the properties that has changed.</param>
        public void RaisePropertyChanged(params string[] propertyNames)
        {
            // An empty array raises no property events but still marks the object as changed.
            if (PropertyChanged != null)
                foreach (string propertyName in propertyNames)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

            HasChanges = true;
        }

        /// <summary>
        /// Assigns property value and raises <see cref="PropertyChanged"/> event if value was changed.
        ///
        /// Warning! Use this method for SIMPLE properties providing unchanged behavior of <see cref="HasChanges"/> flag. For complex properties use <see cref="SetProperty&lt;T&gt;(T, ref T, string, bool)"/> overload.
        /// </summary>
        /// <typeparam name="T">The type of the value being assigned to the property.</typeparam>
        /// <param name="value">The new value of the property.</param>
        /// <param name="field">The backing property field.</param>
        /// <param name="propertyName">The name of the property that has changed.</param>
        public virtual void SetProperty<T>(T value, ref T field, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Reference types without an Equals override compare by identity. Changes inside the
            // value are not observed.
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Assigns property value and raises <see cref="PropertyChanged"/> event if value was changed.
        /// Unsubscribes from old value's HasChanges event if previous value was not null and subscribes to new one if value is not null and raiseEventForHasChanges is true.
        /// </summary>
        /// <typeparam name="T">The type of the value being assigned to the property.</typeparam>
        /// <param name="value">The new value of the property.</param>
        /// <param name="field">The backing property field.</param>
        /// <param name="propertyName">The name of the property that has changed.</param>
        /// <param name="raiseEventForHasChanges">Specifies if HasChanges property event will be raised.</param>
        public virtual void SetProperty<T>(T value, ref T field, string propertyName, bool raiseEventForHasChanges)
            where T : System.ComponentModel.INotifyPropertyChanged
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                // The old value is detached before the field is replaced, so an object that is no
                // longer held stops marking this one as changed.
                System.ComponentModel.PropertyChangedEventHandler attachedEventHandler = GetHasChangesHandler(propertyName);
                if (field != null)
                {
                    field.PropertyChanged -= attachedEventHandler;
                }
                field = value;
                // When raiseEventForHasChanges is false, the new value is not observed, but the
                // old one is still detached.
                if (field != null && raiseEventForHasChanges)
                {
                    field.PropertyChanged += attachedEventHandler;
                }
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Handlers are cached per property name so that the same delegate instance used for += can
        /// later be removed with -=. A new lambda on each call would never match the attached one.
        /// A null name shares the empty-string key.
        /// </summary>
        public void SetProperty<T>(T value, ref T field, bool raiseChangeEvent, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            where T : System.ComponentModel.INotifyPropertyChanged
        {
            SetProperty(value, ref field, propertyName, raiseChangeEvent);
        }

        System.ComponentModel.PropertyChangedEventHandler GetHasChangesHandler(string propertyName)
        {
            string key = propertyName ?? string.Empty;
            System.ComponentModel.PropertyChangedEventHandler handler;
            if (!_hasChangesHandlers.TryGetValue(key, out handler))
            {
                handler = (s, e) =>
                {
                    // Only the child's "HasChanges" notifications count. This fires whether the
                    // child's flag became true or false through its public setter.
                    if (e.PropertyName == "HasChanges")
                    {
                        RaisePropertyChanged(propertyName);
                        HasChanges = true;
                    }
                };
                _hasChangesHandlers[key] = handler;
            }
            return handler;
        }

        /// <summary>
        /// Sets internal flag HasChanges to false.
        /// </summary>
        public virtual void SetUnchanged()
        {
            // No notification is raised, so observing parents keep their own flag.
            HasChangesInternal = false;
        }

        public virtual object Clone()
        {
            // Derived types that support copying must override this.
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
