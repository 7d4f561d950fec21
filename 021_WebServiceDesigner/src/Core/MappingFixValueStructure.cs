/*
 * Presents a mapping row's setter values as a dynamic set of string properties, one per declared
 * field, so a property-grid editor can read and write them. NotifyableObject supplies change
 * notifications. MappingFixValueStructure's name indexer adds, updates or removes entries in
 * Row.Setters and raises PropertyChanged for that name. GetProperties builds one descriptor per
 * field, and the other ICustomTypeDescriptor members return null or the runtime type name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Core
{
    abstract class NotifyableObject : INotifyPropertyChanged
    {
        #region Methods: (3) Public

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Calls the given handler with this as sender and empty args; a null handler, meaning no
        /// subscribers, is skipped.
        /// </summary>
        public void RaiseEventHandler(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The null check matters because invoking an event with no subscribers would throw
        /// NullReferenceException.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises one notification per name, in the order given; with no subscribers the names are
        /// not enumerated at all.
        /// </summary>
        public void RaisePropertyChanged(params string[] propertyNames)
        {
            if (PropertyChanged != null)
            {
                foreach (var i in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(i));
                }
            }
        }

        #endregion Methods
    }

    /// <summary>
    ///  Hack用于利用IDE的PropertyGrid来编辑(根据字段类型)输入值.
    ///  这样的做的避免重新YY一套UI特效和行为, 向代码UI界面靠拢.
    /// </summary>
    class MappingFixValueStructure : NotifyableObject, ICustomTypeDescriptor
    {
        // Properties: (3) Public
        #region Properties: Public

        public FieldInfoCollection Fields { get; private set; }

        /// <summary>
        /// Row owns the setter collection that the indexer edits; the constructors reject null.
        /// </summary>
        public MappingRowInfo Row { get; private set; }

        /// <summary>
        /// A name is looked up in both Fields and Row.Setters, so only declared fields can be read
        /// or written.
        /// </summary>
        public string this[string name]
        {
            get
            {
                var field = this.Fields[name];
                var setter = this.Row.Setters[name];

                // A value exists only when the name is a declared field and also has a setter, so
                // a field that was never set reads as null.
                if (field == null || setter == null)
                {
                    return null;
                }
                else
                {
                    return setter.Value;
                }
            }
            set
            {
                var field = this.Fields[name];
                var setter = this.Row.Setters[name];

                // Writes to names not in Fields are ignored and raise no notification.
                if (field != null)
                {
                    // Clearing to null or empty removes the setter instead of storing an empty
                    // value, so the row keeps entries only for fields with values; for example,
                    // setting "Id" to "" drops its setter and a later get returns null.
                    if (setter != null && value.IsNullOrEmpty())
                    {
                        this.Row.Setters.Remove(setter);
                    }
                    else if (setter != null)
                    {
                        setter.Value = value;
                    }
                    else
                    {
                        // The new setter takes the field's DataType, so the stored entry keeps the
                        // field's type even though editing is done as strings.
                        this.Row.Setters.Add(new MappingSetterInfo 
                            {
                                Name = name,
                                DataType = field.DataType,
                                Value = value
                            });
                    }

                    // Raised for every write to a declared field, including removals.
                    this.RaisePropertyChanged(name);
                }
            }
        }
        #endregion Properties

        // Constructors: (3) Public
        #region Constructors: Public

        public MappingFixValueStructure(FieldInfoCollection fields)
            : this(
                fields, 
                new MappingRowInfo())
        {
        }

        /// <summary>
        /// A null setters collection is replaced with an empty one, so the indexer can rely on
        /// Row.Setters being non-null.
        /// </summary>
        public MappingFixValueStructure(FieldInfoCollection fields, MappingSetterInfoCollection setters)
            : this(
                fields,
                new MappingRowInfo
                {
                    Setters = setters ?? new MappingSetterInfoCollection(),
                })
        {
        }

        public MappingFixValueStructure(FieldInfoCollection fields, MappingRowInfo row)
        {
            this.Fields = fields.GetOrThrowIfNull("fields");
            this.Row = row.GetOrThrowIfNull("row");
        }
        #endregion Constructors

        
        #region Methods: (13) Public

        /// <summary>
        /// Builds a new instance from Fields.Clone() and Row.Clone(); if either result is not the
        /// expected type, the `as` cast yields null and the main constructor's null check fails.
        /// </summary>
        public MappingFixValueStructure Clone()
        {
            return new MappingFixValueStructure(
                this.Fields.Clone() as FieldInfoCollection,
                this.Row.Clone() as MappingRowInfo);
        }

        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Converter, editor, events and defaults all return null; only names and properties get a
        /// custom answer.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return null;
        }

        /// <summary>
        /// The class name and the component name are both the runtime type name.
        /// </summary>
        public string GetClassName()
        {
            return this.GetType().Name;
        }

        public string GetComponentName()
        {
            return this.GetType().Name;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents()
        {
            return null;
        }

        /// <summary>
        /// The attribute filter is ignored, so the same per-field set is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return this.GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // One descriptor per field, in index order; with no fields the collection is empty.
            var value = new MappingFixValueStructurePropertyDescriptor[this.Fields.Count];
            for(int i = 0; i < this.Fields.Count; ++i)
            {
                var f = this.Fields[i];
                value[i] = new MappingFixValueStructurePropertyDescriptor(
                    f.Name,
                    this.GetType(),
                    // 强制使用string类型, 其它类型编辑时笨手笨脚.
                    typeof(string),
                    !DataTypeHelper.IsBaseDataType(f.DataType));
            }

            return new PropertyDescriptorCollection(value);
        }

        /// <summary>
        /// Returns null instead of this as the property owner.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return null;
        }

        #endregion
        #endregion Methods
    }
}
