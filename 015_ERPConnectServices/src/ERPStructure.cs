using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a structure.
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    [KnownType(typeof(ERPStructure))]
    [KnownType(typeof(ERPTable))]
    public class ERPStructure : ERPObservableCollection<object>, ICustomTypeDescriptor
    {
        private ERPTableColumnCollection _columns;

        /// <summary>
        /// Gets a collection that contains the columns of the structure.
        /// </summary>
        [DataMember]
        public ERPTableColumnCollection Columns
        {
            get { return _columns; }
            // A null value is replaced with an empty column collection, so Columns never returns
            // null through this setter.
            set { _columns = (value == null) ? new ERPTableColumnCollection() : value; }
        }

        /// <summary>
        /// Gets the length of the structure.
        /// </summary>
        public int Length
        {
            get
            {
                // The length is the sum of the declared column lengths and does not depend on the
                // stored values; a CHAR 10 column plus a DATE 8 column gives 18.
                int length = 0;

                if (_columns != null)
                    for (int i = 0; i < _columns.Count; i++)
                        length += _columns[i].Length;

                return length;
            }
        }

        /// <summary>
        /// An array of all items in the structure.
        /// </summary>
        public object[] ItemArray
        {
            // This is a snapshot; changing the array does not change the structure.
            get { return Items.ToArray(); }
        }

        /// <summary>
        /// Gets or sets an item in the structure as specified by an index.
        /// </summary>
        /// <exception cref="ERPConnectServiceException">Couldnotfindelement.</exception>
        public new object this[int index]
        {
            get { return base[index]; }
            set
            {
                // Values line up with columns by position, so the index must also be valid for
                // _columns.
                if (index < 0 || index >= this.Count)
                    throw new ERPConnectServiceException(Messages.CouldnotfindElement);

                // Unlike ERPParameter, character-like columns accept any value and store its
                // ToString text.
                if (_columns[index].Type == ERPType.CHAR || _columns[index].Type == ERPType.DATE || _columns[index].Type == ERPType.NUM || _columns[index].Type == ERPType.TIME)
                    value = value.ToString();

                if (_columns[index].Type == ERPType.INT || _columns[index].Type == ERPType.INT2)
                    try { value = Convert.ToInt32(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _columns[index].Type.ToString()), exc);
                    }

                if (_columns[index].Type == ERPType.INT1)
                    try { value = Convert.ToByte(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _columns[index].Type.ToString()), exc);
                    }

                if (_columns[index].Type == ERPType.FLOAT)
                    try { value = Convert.ToDouble(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _columns[index].Type.ToString()), exc);
                    }

                if (_columns[index].Type == ERPType.BCD)
                    try { value = Convert.ToDecimal(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _columns[index].Type.ToString()), exc);
                    }

                // Unlike ERPParameter, the hex-decoded byte array is not checked against the
                // column length.
                if (_columns[index].Type == ERPType.BYTE && value.GetType().ToString() != "System.Byte[]")
                {
                    int discarded;
                    value = Converts.HexEncodingGetBytes(value.ToString(), out discarded);
                }

                // An exact type match is required here, so a value derived from ERPTable or
                // ERPStructure is rejected, while ERPParameter accepts it.
                if ((_columns[index].Type == ERPType.ITAB) && (value.GetType() != typeof(ERPTable)))
                    throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _columns[index].Type.ToString()));

                if ((_columns[index].Type == ERPType.STRUCTURE) && (value.GetType() != typeof(ERPStructure)))
                    throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _columns[index].Type.ToString()));

                base[index] = value;
            }
        }

        /// <summary>
        /// Gets or sets an item in the structure as specified by the name of the column.
        /// </summary>
        public object this[string columnName]
        {
            get
            {
                if (_columns == null)
                    throw new InvalidOperationException("Columns are not defined.");

                int index = _columns.IndexOf(columnName);

                // An unknown column gives null, so callers can test for a column.
                if (index == -1)
                    return null;

                return base[index];
            }
            set
            {
                if (_columns == null)
                    throw new InvalidOperationException("Columns are not defined.");

                int index = _columns.IndexOf(columnName);

                if (index == -1)
                    throw new ArgumentOutOfRangeException("columnName");

                // This goes through the index setter so the column type checks still run.
                this[index] = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPStructure"/> class
        /// that is empty and has default initial capacity.
        /// </summary>
        public ERPStructure()
            : base()
        {
            Columns = new ERPTableColumnCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPStructure"/> class using the specified column collection.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        public ERPStructure(ERPTableColumnCollection columns)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");

            Columns = columns;

            if (_columns != null)
                foreach (ERPTableColumn column in _columns)
                {
                    // Each default matches its column type; CHAR is padded with spaces and NUM
                    // with '0' to the column length, for example NUM 5 gives "00000".
                    if (column.Type == ERPType.CHAR)
                        Add(string.Empty.PadRight(column.Length));

                    else if (column.Type == ERPType.NUM)
                        Add(string.Empty.PadRight(column.Length, '0'));

                    else if (column.Type == ERPType.DATE)
                        Add(string.Empty.PadRight(8, '0'));

                    else if (column.Type == ERPType.TIME)
                        Add(string.Empty.PadRight(6, '0'));

                    else if (column.Type == ERPType.INT || column.Type == ERPType.INT2)
                        Add(0);

                    else if (column.Type == ERPType.INT1)
                        Add((byte)0);

                    else if (column.Type == ERPType.BCD)
                        Add(decimal.Zero);

                    else if (column.Type == ERPType.FLOAT)
                        Add(0.0);

                    else if (column.Type == ERPType.BYTE)
                        Add(new byte[column.Length]);

                    else if (column.Type == ERPType.STRUCTURE)
                        Add(new ERPStructure(column.NestedColumns));

                    else if (column.Type == ERPType.ITAB)
                        Add(new ERPTable(column.Name, column.NestedColumns));

                    else if (column.Type == ERPType.STRING)
                        Add(string.Empty);

                    else if (column.Type == ERPType.XSTRING)
                        Add(new byte[0] {});

                    else
                        Add(string.Empty.PadRight(column.Length));
                }
        }

        /// <summary>
        /// The values are stored as they are, with no type checks and no change notifications,
        /// because this overload fills Items directly.
        /// </summary>
        internal ERPStructure(ERPTableColumnCollection columns, List<object> values)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");

            if (values == null)
                throw new ArgumentNullException("values");

            // Values are matched to columns by position, so the two lists must be the same length.
            if (columns.Count != values.Count)
                throw new ArgumentException("The parameter columns and values are not matching in size");

            _columns = columns;

            Items.Clear();

            foreach (var value in values)
                Items.Add(value);
        }

        internal int CheckColumnName(string columnName)
        {
            if (_columns == null)
                throw new InvalidOperationException("Columns are not defined.");

            int index = _columns.IndexOf(columnName);

            if (index == -1)
                throw new ArgumentOutOfRangeException("columnName");

            return index;
        }

        internal void ClearColumnsCollectionReference()
        {
            _columns = null;
        }

        /// <summary>
        /// Only the column reference is replaced; the existing values are kept, so the caller must
        /// keep the columns in the same order.
        /// </summary>
        internal void SetColumnsCollectionWithoutValueResetting(ERPTableColumnCollection columns)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");

            Columns = columns;
        }

        /// <summary>
        /// Creates a new instance of the class ERPStructure with copies of the column and value lists.
        /// </summary>
        public ERPStructure Copy()
        {
            // The column collection and the value list are new, but the values themselves are
            // shared, so nested tables and structures are not copied.
            return new ERPStructure(new ERPTableColumnCollection(_columns), new List<object>(Items));
        }

        #region ICustomTypeDescriptor Implementation

        /// <summary>
        /// Returns the collection of attributes for this object.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return null;
        }

        /// <summary>
        /// Returns the class name.
        /// </summary>
        public string GetClassName()
        {
            return this.GetType().Name;
        }

        /// <summary>
        /// Returns the component name.
        /// </summary>
        public string GetComponentName()
        {
            return this.GetType().Name;
        }

        /// <summary>
        /// Returns the type converter for this object.
        /// </summary>
        public TypeConverter GetConverter()
        {
            return null;
        }

        /// <summary>
        /// Returns the default event.
        /// </summary>
        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        /// <summary>
        /// Returns the default property.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        /// <summary>
        /// Returns the editor with the specified base type.
        /// </summary>
        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        /// <summary>
        /// Returns the events for this instance of a component using the specified attribute array as a filter.
        /// </summary>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return null;
        }

        /// <summary>
        /// Returns the events for this instance of a component.
        /// </summary>
        public EventDescriptorCollection GetEvents()
        {
            return null;
        }

        /// <summary>
        /// Returns the properties for this instance of a component using the
        /// attribute array as a filter.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Filtering attributes are ignored; every column is always returned.
            return ((ICustomTypeDescriptor)this).GetProperties();
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            // Binding needs the columns to describe properties, so a structure whose columns were
            // cleared throws here.
            if (_columns == null)
                throw new InvalidOperationException("Columns collection is not defined.");

            var properties = new PropertyDescriptor[_columns.Count];

            for (int i = 0; i < _columns.Count; i++)
                properties[i] = new ERPStructurePropertyDescriptor(_columns[i].Name, this.GetType(), Converts.ERPTypeToSystemType(_columns[i].Type));

            return new PropertyDescriptorCollection(properties);
        }

        /// <summary>
        /// Returns the owner of all properties.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return null;
        }

        #endregion
    }
}
