using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a parameter that is used in remote function calls and that is describing an
    /// imports parameter, a tables parameter or an exports parameter.
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    [KnownType(typeof(ERPStructure))]
    [KnownType(typeof(ERPTable))]
    public class ERPParameter : ERPObject
    {
        private string _name;
        private int _length;
        private int _decimals;
        private ERPType _type;
        private object _value;
        private string _ddicFieldType;

        /// <summary>
        /// Gets or sets the name of the parameter. This holds also for structure members.
        /// </summary>
        [DataMember(Order = 0)]
        public string Name
        {
            get { return _name; }
            // Names are stored in upper case so the upper-casing lookup in
            // ERPParameterCollection.IndexOf finds them; for example "matnr" becomes "MATNR".
            set { _name = (value == null) ? null : value.ToUpper(); }
        }

        /// <summary>
        /// Gets or sets the length of the parameter.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is less than zero.</exception>
        [DataMember(Order = 1)]
        public int Length
        {
            get { return _length; }
            set
            {
                // A zero length is allowed; for DATE, TIME, INT and FLOAT a zero length is
                // replaced with a default only at construction.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                _length = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of decimal places.
        /// </summary>
        [DataMember(Order = 2)]
        public int Decimals
        {
            get { return _decimals; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                _decimals = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        [DataMember(Order = 3)]
        public ERPType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the DDIC field type of the parameter.
        /// </summary>
        [DataMember(Order = 4)]
        public string DDICFieldType
        {
            get { return _ddicFieldType; }
            // A null becomes an empty string, so this property never returns null after it has
            // been set.
            set { _ddicFieldType = (value ?? string.Empty).ToUpper(); }
        }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// The passed object has to correspond to Type.
        /// </summary>
        [DataMember(Order = 5)]
        public object ParamValue
        {
            get { return _value; }
            set
            {
                // Character-like types accept only strings; nothing is converted, so a number
                // passed for a CHAR throws instead of being formatted.
                if (_type == ERPType.CHAR || _type == ERPType.DATE || _type == ERPType.NUM || _type == ERPType.TIME)
                    if (value.GetType() != typeof(string))
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _type.ToString()));

                // Numeric types are converted and not merely checked, so a string "42" is stored
                // as the Int32 42; a value that cannot be converted is wrapped in the service
                // exception.
                if (_type == ERPType.INT || _type == ERPType.INT2)
                    try { value = Convert.ToInt32(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _type.ToString()), exc);
                    }

                if (_type == ERPType.INT1)
                    try { value = Convert.ToByte(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _type.ToString()), exc);
                    }

                if (_type == ERPType.FLOAT)
                    try { value = Convert.ToDouble(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _type.ToString()), exc);
                    }

                if (_type == ERPType.BCD)
                    try { value = Convert.ToDecimal(value); }
                    catch (Exception exc)
                    {
                        throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _type.ToString()), exc);
                    }

                // For BYTE, a value that is not already a byte array is read as hex text; for
                // example, with Length 2 the text "0A1B" gives 2 bytes and passes, while "0A"
                // throws.
                if (_type == ERPType.BYTE && value.GetType().ToString() != "System.Byte[]")
                {
                    int discarded;
                    var convBytes = Converts.HexEncodingGetBytes(value.ToString(), out discarded);
                    value = convBytes;
                    if (convBytes.Length != Length)
                    {
                        throw new ArgumentException("Byte array must be length " + Length.ToString());
                    }
                }

                // Tables and structures must already be the matching object type; they are never
                // converted.
                if (_type == ERPType.ITAB && !(value is ERPTable))
                    throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _type.ToString()));

                if (_type == ERPType.STRUCTURE && !(value is ERPStructure))
                    throw new ERPConnectServiceException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().ToString(), _type.ToString()));


                // The value is stored only after every check for the declared type has passed.
                _value = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPParameter"/> class
        /// using the specified string and variant (initiation of exports parameters if value is set).
        /// </summary>
        public ERPParameter(string name, ERPType type, int length, int decimals, object paramValue)
        {
            ConstructWithValue(name, length, decimals, type, paramValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPParameter"/> class
        /// using the specified string and zeros (initiation of import parameters if value not set).
        /// </summary>
        public ERPParameter(string name, ERPType type, int length, int decimals)
        {
            ConstructWithoutValue(name, length, decimals, type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPParameter"/> class
        /// using the specified string and zeros (initiation of import parameters if value not set).
        /// </summary>
        public ERPParameter(string name, ERPType type, int length)
        {
            ConstructWithoutValue(name, length, 0, type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPParameter"/> class
        /// using the specified string and zeros (initiation of import parameters if value not set).
        /// </summary>
        public ERPParameter(string name, ERPType type)
        {
            ConstructWithoutValue(name, 0, 0, type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPParameter"/> class, as a structure, using the specified column collection.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ERPConnectServiceException">Column collection has zero rowLength.</exception>
        public ERPParameter(string name, ERPTableColumnCollection columns)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");

            // A structure whose columns add up to zero length is refused, because that length
            // becomes the parameter length.
            if (columns.RowLength == 0)
                throw new ERPConnectServiceException(Messages.CantinitializesastructurewithzerolengthPleasecheck);

            // Unlike ConstructWithValue, this trims before upper-casing; both give the same stored
            // name.
            _name = (name ?? string.Empty).Trim().ToUpper();
            _length = columns.RowLength;
            _type = ERPType.STRUCTURE;
            _value = new ERPStructure(columns);
        }

        private void ConstructWithValue(string name, int length, int decimals, ERPType type, object paramValue)
        {
            _name = (name ?? string.Empty).ToUpper().Trim();
            _length = length;
            _decimals = decimals;
            _type = type;
            _value = paramValue;

            // DATE and TIME get their fixed widths of 8 and 6 characters when no length is given,
            // matching the zero-filled defaults set in ConstructWithoutValue.
            if (type == ERPType.DATE && length == 0)
                _length = 8;

            if (type == ERPType.TIME && length == 0)
                _length = 6;

            // These defaults apply only when length is 0; a FLOAT without a length becomes length
            // 8 with 16 decimals, overriding any decimals that were passed.
            if (_length == 0)
            {
                if (type == ERPType.INT)
                    _length = 4;

                else if (type == ERPType.FLOAT)
                {
                    _length = 8;
                    _decimals = 16;
                }
            }
        }

        private void ConstructWithoutValue(string name, int length, int decimals, ERPType type)
        {
            // Each supported type gets an empty or zero value of the .NET type that the ParamValue
            // setter would accept.
            if (type == ERPType.CHAR || type == ERPType.STRING)
            {
                _value = string.Empty;
            }
            else if (type == ERPType.DATE)
            {
                _value = new string('0', 8);
            }
            else if (type == ERPType.TIME)
            {
                _value = new string('0', 6);
            }
            else if (type == ERPType.BCD)
            {
                _value = decimal.Zero;
            }
            else if (type == ERPType.INT || type == ERPType.INT2)
            {
                _value = 0;
            }
            else if (type == ERPType.INT1)
            {
                _value = (byte)0;
            }
            else if (type == ERPType.NUM)
            {
                _value = string.Empty;
            }
            else if (type == ERPType.FLOAT)
            {
                _value = 0.0;
            }
            else if (type == ERPType.BYTE)
            {
                // The BYTE default already has the declared length, which the setter also requires
                // of hex input.
                _value = new byte[length];
            }
            else if (type == ERPType.STRUCTURE)
            {
                _value = new ERPStructure();
            }
            else if (type == ERPType.XSTRING)
            {
                _value = new byte[0];
            }
            else if (type == ERPType.ITAB)
            {
                _value = new ERPTable();
            }
            else
                throw new ERPConnectServiceException("ConstructWithoutValue -> Type " + this.Type.ToString() + " not supported in this context!");

            // The shared path is run after the default value is chosen, so name normalisation and
            // length defaults still apply.
            ConstructWithValue(name, length, decimals, type, _value);
        }

        /// <summary>
        /// Returns the length of the parameter.
        /// </summary>
        public int GetLength()
        {
            // A structure created without an explicit length reports the sum of its column
            // lengths.
            if (_type == ERPType.STRUCTURE && _length == 0)
                return ToStructure().Length;

            return _length;
        }

        /// <summary>
        /// True, if this parameter is a structure.
        /// </summary>
        public bool IsStructure()
        {
            return _type == ERPType.STRUCTURE;
        }

        /// <summary>
        /// True, if this parameter is a table.
        /// </summary>
        public bool IsTable()
        {
            return _type == ERPType.ITAB;
        }

        /// <summary>
        /// Converts the parameter value to the string representation.
        /// </summary>
        public override string ToString()
        {
            // This throws if the value is null.
            return _value.ToString();
        }

        /// <summary>
        /// Converts the parameter value to a byte array.
        /// </summary>
        public byte[] ToBytes()
        {
            // This is a direct cast, so it throws unless the value is a byte array, as for the
            // BYTE and XSTRING types.
            return (byte[])_value;
        }

        /// <summary>
        /// Converts the parameter value to an Int32 integer.
        /// </summary>
        public int ToInt32()
        {
            return Convert.ToInt32(_value);
        }

        /// <summary>
        /// Converts the parameter value to a double.
        /// </summary>
        public double ToDouble()
        {
            return Convert.ToDouble(_value);
        }

        /// <summary>
        /// Converts the parameter value to an ERPStructure.
        /// </summary>
        public ERPStructure ToStructure()
        {
            // Returns null instead of throwing when the value is not a structure; ToTable behaves
            // the same way.
            return _value as ERPStructure;
        }

        /// <summary>
        /// Converts the parameter value to an ERPTable.
        /// </summary>
        public ERPTable ToTable()
        {
            return _value as ERPTable;
        }
    }
}
