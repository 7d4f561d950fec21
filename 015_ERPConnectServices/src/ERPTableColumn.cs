namespace ERPConnectServices
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a ABAP internal table structure which defines its columns.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPTableColumn : ERPObject
    {
        /// <summary>
        /// Private member variable _name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Private member variable _length.
        /// </summary>
        private int _length;

        /// <summary>
        /// Private member variable _decimals.
        /// </summary>
        private int _decimals;

        /// <summary>
        /// Private member variable _offset.
        /// </summary>
        private int _offset;

        /// <summary>
        /// Private member variable _type.
        /// </summary>
        private ERPType _type;

        /// <summary>
        /// Private member variable _nestedColumns.
        /// </summary>
        private ERPTableColumnCollection _nestedColumns;
        
        #region Properties

        /// <summary>
        /// Name of the column within the ABAP internal table. This must be a unique name.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Names are stored upper case to match the upper-cased search in
                // ERPTableColumnCollection.IndexOf.
                _name = value != null ? value.ToUpper() : null;
            }
        }

        /// <summary>
        /// Defines the length of this column.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public int Length
        {
            get
            {
                return _length;
            }

            set
            {
                // Negative lengths are rejected. Zero is allowed and contributes nothing to
                // RowLength.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                _length = value;
            }
        }

        /// <summary>
        /// If this columns type defines decimals in its length specification, you have to provide this information
        /// here as well and take care to increase or decrease the value assigned to the length property.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public int Decimals
        {
            get
            {
                return _decimals;
            }

            set
            {
                // Negative values are rejected. No check ties Decimals to Length, so callers keep
                // the two consistent themselves.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                _decimals = value;
            }
        }

        /// <summary>
        /// Defines the offset of this column within an internal table record (this mostly relates to RFC_READ_TABLE data).
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public int Offset
        {
            get
            {
                return _offset;
            }

            set
            {
                // Offset is not validated, so any value, including a negative one, is accepted.
                _offset = value;
            }
        }

        /// <summary>
        /// Defines the ABAP type of the column.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public ERPType Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Collection of columns ow which this structure consists - in case it should be possible to create this
        /// structure on the client side recursively.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public ERPTableColumnCollection NestedColumns
        {
            get
            {
                return _nestedColumns;
            }

            set
            {
                // The setter accepts null, while the six-argument constructor rejects it.
                _nestedColumns = value;
            }
        }
        #endregion Properties

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="ERPTableColumn"/> instance.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        public ERPTableColumn(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Creates a new <see cref="ERPTableColumn"/> instance using the column name, ABAP type, and length.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="length">Length of the column.</param>
        /// <param name="type">ABAP type of the column.</param>
        public ERPTableColumn(string name, int length, ERPType type)
            : this(name)
        {
            // Assigning through the property applies the non-negative check to length.
            Length = length;
            Type = type;
        }

        /// <summary>
        /// Creates a new <see cref="ERPTableColumn"/> instance using the column name, ABAP type, length, and decimals.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="length">Length of the column.</param>
        /// <param name="decimals">Number of decimals that should be reserved within the column length.</param>
        /// <param name="type">ABAP type of the column.</param>
        public ERPTableColumn(string name, int length, int decimals, ERPType type)
            : this(name, length, type)
        {
            Decimals = decimals;
        }

        /// <summary>
        /// Creates a new <see cref="ERPTableColumn"/> instance using the column name, ABAP type, length, decimals, and offset.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="length">Length of the column.</param>
        /// <param name="decimals">Number of decimals that should be reserved within the column length.</param>
        /// <param name="type">ABAP type of the column.</param>
        /// <param name="offset">Length of data preceeding this column when looking at a complete data record as string.</param>
        public ERPTableColumn(string name, int length, int decimals, ERPType type, int offset)
            : this(name, length, decimals, type)
        {
            Offset = offset;
        }

        /// <summary>
        /// Creates a new <see cref="ERPTableColumn"/> instance.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="length">Length of the column.</param>
        /// <param name="decimals">Number of decimals that should be reserved within the column length.</param>
        /// <param name="type">ABAP type of the column.</param>
        /// <param name="offset">Length of data preceeding this column when looking at a complete data record as string.</param>
        /// <param name="nestedColumns">Collection of columns that describe the structure of this column - in case it should be possible to create this
        /// structure on the client side recursively.</param>
        public ERPTableColumn(string name, int length, int decimals, ERPType type, int offset, ERPTableColumnCollection nestedColumns)
            : this(name, length, decimals, type, offset)
        {
            // The null check runs after the chained constructors, so an invalid length or decimals
            // value is reported first.
            if (nestedColumns == null)
            {
                throw new ArgumentNullException("nestedColumns");
            }

            _nestedColumns = nestedColumns;
        } 
        #endregion Initialization
    }
}
