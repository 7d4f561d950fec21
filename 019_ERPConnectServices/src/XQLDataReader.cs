/*
 * Exposes the result of an XQL script as a forward-only DbDataReader over one in-memory DataTable.
 * The constructor parses the command text and walks the parsed commands from last to first. The
 * first command it finds that writes to RETVAL, or has no INTO, supplies the result's columns from
 * connection metadata, so schema calls work before any data is fetched. The first Read executes
 * the whole parsed script once, copies the script's variables back into the command's parameters,
 * and replaces the column-only table with the RETVAL DataTable. Later Reads only advance a row
 * index, and every typed getter reads the row at that index.
 */
using ERPConnect.BW;
using ERPConnect.Queries;
using ERPConnect.Utils;
using ERPConnectServices.XtractQL;

using ERPConnect;

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;

namespace ERPConnectServices
{
    /// <summary>
    /// XQLDataReader implements the DbDataReader for XQL Statements.
    /// </summary>
    public sealed class XQLDataReader : DbDataReader
    {
        #region Fields

        /// <summary>
        /// Current row position, -1 until Read first advances it; Read executes the script only
        /// while this is negative.
        /// </summary>
        private int _index;
        /// <summary>
        /// After construction this holds only columns (a DESCRIBE also has rows); after the first
        /// Read it is the RETVAL table, unless the return value is ignored.
        /// </summary>
        private DataTable _result;
        private XQLCommand _command;
        private XQLConnection _connection;
        /// <summary>
        /// When true, RETVAL is not required: Read keeps the constructor's table and copies RETVAL
        /// into the parameters like any other variable.
        /// </summary>
        private bool _ignoreReturnValue;
        /// <summary>
        /// Parsed once in the constructor and executed in Read, so both work from the same command
        /// list.
        /// </summary>
        private ParserResult _parserResult;

        #endregion //Fields

        #region Properties

        internal DataTable Result
        {
            get
            {
                return this._result;
            }
        }

        /// <summary>
        /// Reads from the current row; before the first Read _index is -1, and DataRowCollection
        /// throws for that index.
        /// </summary>
        public override Object this[int ordinal]
        {
            get
            {
                return _result.Rows[_index][ordinal];
            }
        }
        
        /// <summary>
        /// The name is resolved through the DataTable's column collection, then the row is read as
        /// by ordinal.
        /// </summary>
        public override Object this[String name]
        {
            get
            {
                return this[this.GetOrdinal(name)];
            }
        }
        
        public override int Depth
        {
            get { return 0; }
        }
        
        /// <summary>
        /// Close has no effect, so the reader always reports itself open.
        /// </summary>
        public override bool IsClosed
        {
            get { return false; }
        }
        
        public override int FieldCount
        {
            get { return _result.Columns.Count; }
        }
        
        /// <summary>
        /// Reports the number of result rows rather than a count of changed records.
        /// </summary>
        public override int RecordsAffected
        {
            get { return _result.Rows.Count; }
        }
        
        public override bool HasRows
        {
            get { return (_result.Rows.Count > 0); }
        }

        #endregion //Properties

        #region Constructor

        public XQLDataReader(XQLCommand command, XQLConnection connection)
            : this(command, connection, false)
        {
        }

        /// <summary>
        /// A null command, or a connection that is not Open, throws InvalidOperationException
        /// before any parsing. No data is fetched here except for a DESCRIBE, whose statement runs
        /// at once.
        /// </summary>
        internal XQLDataReader(XQLCommand command, XQLConnection connection, bool ignoreReturnValue)
        {
            if (command == null)
            {
                throw new System.InvalidOperationException("Command must be valid");
            }

            if (connection == null || connection.State != System.Data.ConnectionState.Open)
            {
                throw new System.InvalidOperationException("Connection must be valid and open");
            }

            _index = -1;
            _result = new System.Data.DataTable();
            _command = command;
            _connection = connection;
            _ignoreReturnValue = ignoreReturnValue;

            try
            {
                LIC.SetLic("YOUR_LICENSE_KEY");

                // The whole command text is parsed once here; Read executes this same ParserResult
                // rather than parsing again.
                Parser parser = new Parser(new Tokenizer(_command.CommandText));
                parser.Parse();
                _parserResult = parser.Result;

                //
                // only the last command in the collection returns the result, so we start with the last command only
                //
                for (int i = _parserResult.Commands.Count - 1; i >= 0; i--)
                {
                    // A command writing into a variable other than RETVAL is skipped, and the
                    // search moves to the command before it. The first command writing to RETVAL,
                    // or with no INTO, decides the columns and ends the loop.
                    object parsedCommand = _parserResult.Commands[i];
                    if (parsedCommand is Function)
                    {
                        Function function = (Function)parsedCommand;

                        //
                        // check table parameters to deterine wether function has RETVAL
                        // WARNING: we can only handle one RETVAL !
                        //
                        if (function.Tables != null)
                        {
                            // Only a table parameter whose INTO is RETVAL gives the columns; a
                            // function without one lets the search continue to earlier commands.
                            foreach (DictionaryEntry d in function.Tables)
                            {
                                FunctionParameter fp = (FunctionParameter)d.Value;
                                if (!string.IsNullOrEmpty(fp.Into))
                                {
                                    if (fp.Into.Equals("RETVAL", StringComparison.OrdinalIgnoreCase))
                                    {
                                        CreateResultTableFromFunction(function, fp);
                                        // Returns from the constructor at once, so any further
                                        // RETVAL tables of this function are not looked at.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else if (parsedCommand is MDX)
                    {
                        // An MDX result gets its columns only when it runs, in Read. One written
                        // into another variable moves the search on.
                        MDX mdx = (MDX)parsedCommand;
                        if (!string.IsNullOrEmpty(mdx.Into) && !mdx.Into.Equals("RETVAL", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        break;
                    }
                    else if (parsedCommand is Describe)
                    {
                        // A DESCRIBE with no INTO is taken as writing RETVAL, the same as a SELECT
                        // below.
                        Describe describe = (Describe)parsedCommand;

                        //
                        // check whether describe has RETVAL
                        //
                        if (!string.IsNullOrEmpty(describe.Into))
                        {
                            if (!describe.Into.Equals("RETVAL", StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                        }

                        CreateResultTableFromDescribe(describe);
                        break;
                    }
                    else // Select
                    {
                        // Every command that is not a Function, MDX or Describe is cast to Select
                        // here.
                        Select select = (Select)parsedCommand;

                        //
                        // check whether select has RETVAL
                        //
                        if (!string.IsNullOrEmpty(select.Into))
                        {
                            if (!select.Into.Equals("RETVAL", StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                        }

                        // The SELECT type picks the metadata source: a query, a BW query cube, or
                        // otherwise a table read through ReadTable.
                        if (select.Type == Select.Types.Query)
                        {
                            CreateResultTableFromQuery(select);
                            break;
                        }
                        else if (select.Type == Select.Types.QueryBW)
                        {
                            CreateResultTableFromQueryBW(select);
                            break;
                        }
                        else
                        {
                            CreateResultTableFromTable(select);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        // create an empty table object
        private void CreateResultTableFromFunction(Function function, FunctionParameter fp)
        {
            // The function object is created only to read its table metadata. The table whose name
            // matches the parameter, ignoring case, gives the columns; no match leaves the table
            // without columns.
            foreach (RFCTable rfctable in _connection.Connection.CreateFunction(function.Name).Tables)
            {
                if (rfctable.Name.Equals(fp.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (RFCTableColumn rfctablecolumn in rfctable.Columns)
                    {
                        // Column types go through GetTypeObjectRFC, so only an FLTP type becomes
                        // Decimal and every other column is a string.
                        Type t = GetTypeObjectRFC(rfctablecolumn.Type.ToString());
                        string n = rfctablecolumn.Name;
                        _result.Columns.Add(GetDataColumn(n, t, rfctablecolumn.Length));
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the DESCRIBE alone through a new XQL instance, so this result already has rows
        /// before Read; Read later runs the full script and replaces it.
        /// </summary>
        private void CreateResultTableFromDescribe(Describe describe)
        {
            ParserResult parserResult = new ParserResult();
            parserResult.Commands.Add(describe);

            XQL xql = new XQL(_connection.Connection);
            xql.Execute(parserResult, false);

            if (!_ignoreReturnValue)
            {
                // A missing RETVAL throws, but a RETVAL that is not a DataTable leaves the empty
                // table in place.
                if (!xql.Data.ContainsKey("RETVAL"))
                {
                    throw new XQLException("No return data selected");
                }

                if (xql.Data["RETVAL"] is DataTable)
                {
                    _result = xql.Data["RETVAL"] as DataTable;
                }
            }
        }

        // create an empty table object
        private void CreateResultTableFromQuery(Select select)
        {
            // The name must have three '|'-separated parts: workspace, query name and owner. For
            // example 'G|Q1|U1' gives the global workspace, name Q1 and owner U1, while 'Q1|U1'
            // fails the count check.
            string[] query = select.Name.Split('|');
            if (query.Length != 3)
            {
                throw new XQLException("Name of SELECT-QUERY '{0}' is not defined correctly.", select.Name);
            }
            if (query[0] != "G" && query[0] != "S")
            {
                throw new XQLException("Work space of SELECT-QUERY '{0}' must be either 'G' for global workspace or 'S' for standard workspace.", select.Name);
            }

            WorkSpace workSpace = query[0] == "G" ? WorkSpace.Global : WorkSpace.Standard;
            string name = query[1];
            string owner = query[2];

            Query q = _connection.Connection.CreateQuery(workSpace, name, owner);

            // Listed fields keep the order of the SELECT list. Each is matched by exact,
            // case-sensitive name, and a field the query lacks is skipped with no column and no
            // error.
            if (select.Fields.Count > 0)
            {
                foreach (string field in select.Fields)
                {
                    QueryField qf = null;
                    foreach (QueryField f in q.Fields)
                    {
                        if (f.Name == field)
                        {
                            qf = f;
                            break;
                        }
                    }

                    if (qf != null)
                    {
                        Type t = GetTypeObject(qf.ABAPType);
                        // The FieldsAs entry is taken at the first index of the field in the
                        // SELECT list. A field listed twice therefore gets the same name both
                        // times, and DataColumnCollection.Add throws a DuplicateNameException.
                        string n = select.FieldsAs[select.Fields.IndexOf(qf.Name)];
                        _result.Columns.Add(GetDataColumn(n, t, qf.Length));
                    }
                }
            }
            else
            {
                // With no field list, every query field becomes a column under its own name.
                foreach (QueryField queryfield in q.Fields)
                {
                    Type t = GetTypeObject(queryfield.ABAPType);
                    string n = queryfield.Name;
                    _result.Columns.Add(GetDataColumn(n, t, queryfield.Length));
                }
            }
        }

        // create an empty table object
        private void CreateResultTableFromQueryBW(Select select)
        {
            // The cube is fetched by the SELECT name; its dimension and measure metadata give the
            // columns.
            BWCube cube = _connection.Connection.CreateBWCube(select.Name);

            // These three dictionaries only record which field texts are already mapped, so a
            // repeated field throws instead of adding a second column.
            OrderedDictionary currentDimension = new OrderedDictionary();
            OrderedDictionary currentProperty = new OrderedDictionary();
            OrderedDictionary currentMeasure = new OrderedDictionary();

            // Without a field list, all dimensions come first and then all measures, each typed
            // from its data type and with no length limit.
            if (select.Fields.Count == 0)
            {
                foreach (Dimension dim in cube.Dimensions)
                {
                    Type t = GetTypeObjectRFC(dim.DataType);
                    string n = dim.Name;
                    _result.Columns.Add(GetDataColumn(n, t));
                }

                foreach (Dimension mea in cube.Measures)
                {
                    Type t = GetTypeObjectRFC(mea.DataType);
                    string n = mea.Name;
                    _result.Columns.Add(GetDataColumn(n, t));
                }
            }
            else
            {
                // i follows the position in select.Fields, so FieldsAs[i] gives the matching
                // column name.
                int i = 0;
                foreach (string field in select.Fields)
                {
                    bool found = false;

                    foreach (Dimension dim in cube.Dimensions)
                    {
                        // A field splits on '-' or '.'. 'D1' has one part and names a dimension;
                        // 'D1.P1' or 'D1-P1' names property P1 of D1; any further parts are
                        // ignored.
                        string[] items = field.Split('-', '.');
                        // string.Compare with ignoreCase false makes the dimension match
                        // case-sensitive.
                        if (string.Compare(dim.Name, items[0], false) == 0)
                        {
                            if (items.Length == 1)
                            {
                                if (currentDimension.Contains(field))
                                {
                                    throw new XQLException("Output field '{0}' is defined multiple for SELECT-BWQUERY '{1}'.", field, select.Name);
                                }
                                else
                                {
                                    Type t = GetTypeObjectRFC(dim.DataType);
                                    string n = select.FieldsAs[i];
                                    _result.Columns.Add(GetDataColumn(n, t));
                                    currentDimension.Add(field, n);
                                    found = true;
                                }
                            }
                            else
                            {
                                foreach (ERPConnect.BW.Property prop in dim.Properties)
                                {
                                    // Property names are compared without their surrounding
                                    // brackets, so '[P1]' matches P1.
                                    if (string.Compare(prop.Name.Trim('[', ']'), items[1], false) == 0)
                                    {
                                        if (currentProperty.Contains(field))
                                        {
                                            throw new XQLException("Output field '{0}' is defined multiple for SELECT-BWQUERY '{1}'.", field, select.Name);
                                        }
                                        else
                                        {
                                            Type t = GetTypeObjectRFC(prop.DataType);
                                            string n = select.FieldsAs[i];
                                            _result.Columns.Add(GetDataColumn(n, t));
                                            currentProperty.Add(field, n);
                                            found = true;
                                        }

                                        break;
                                    }
                                }
                            }

                            // Only the first dimension with the matching name is tried. If its
                            // property is not found, found stays false and the whole field text is
                            // then tried as a measure name.
                            break;
                        }
                    }

                    if (!found)
                    {
                        foreach (Dimension mea in cube.Measures)
                        {
                            if (string.Compare(mea.Name, field, false) == 0)
                            {
                                if (currentMeasure.Contains(field))
                                {
                                    throw new XQLException("Output field '{0}' is defined multiple for SELECT-BWQUERY '{1}'.", field, select.Name);
                                }
                                else
                                {
                                    Type t = GetTypeObjectRFC(mea.DataType);
                                    string n = select.FieldsAs[i];
                                    _result.Columns.Add(GetDataColumn(n, t));
                                    currentMeasure.Add(field, n);
                                }

                                found = true;
                                break;
                            }
                        }
                    }

                    // A field matching no dimension, property or measure stops the constructor
                    // with an XQLException.
                    if (!found)
                    {
                        throw new XQLException("Dimension, property or measure '{0}' does not exist for SELECT-BWQUERY '{1}'.", field, select.Name);
                    }

                    i++;
                }
            }
        }

        // create an empty table object
        private void CreateResultTableFromTable(Select select)
        {
            // ReadTable is used here only for its field metadata; RetrieveAllFieldsOfTable is
            // called before Fields is read.
            ReadTable readtable = new ReadTable(this._connection.Connection);
            readtable.TableName = select.Name;
            readtable.RetrieveAllFieldsOfTable();

            // Same rules as for a query: exact-name match, unknown fields skipped, and the column
            // name taken from the first position of the field in the SELECT list.
            if (select.Fields.Count > 0)
            {
                foreach (string field in select.Fields)
                {
                    ReadTableField rtf = null;
                    foreach (ReadTableField f in readtable.Fields)
                    {
                        if (f.FieldName == field) { rtf = f; break; }
                    }

                    if (rtf != null)
                    {
                        Type t = GetTypeObject(rtf.ABAPType);
                        string n = select.FieldsAs[select.Fields.IndexOf(rtf.FieldName)];
                        _result.Columns.Add(GetDataColumn(n, t, rtf.Length));
                    }
                }
            }
            else
            {
                foreach (ReadTableField readtablefield in readtable.Fields)
                {
                    Type t = GetTypeObject(readtablefield.ABAPType);
                    string n = readtablefield.FieldName;
                    _result.Columns.Add(GetDataColumn(n, t, readtablefield.Length));
                }
            }
        }

        static string GetTypeName(string abapTypeName)
        {
            switch (abapTypeName)
            {
                case "C":
                case "D":
                case "T":
                case "N":
                    return "String";
                case "I":
                    return "Int32";
                case "F":
                    return "Double";
                case "P":
                    return "Decimal";
                default:
                    return "String";
            }
        }

        /// <summary>
        /// Only FLTP maps to Decimal; every other type name becomes String.
        /// </summary>
        static string GetTypeNameRFC(string typeName)
        {
            switch (typeName)
            {
                case "FLTP":
                    return "Decimal";
                default:
                    return "String";
            }
        }

        /// <summary>
        /// Builds the full type name, so 'P' gives 'System.Decimal', and resolves it with
        /// Type.GetType, which finds these core types without an assembly name.
        /// </summary>
        static Type GetTypeObject(string abapTypeName)
        {
            return Type.GetType("System." + GetTypeName(abapTypeName));
        }

        static Type GetTypeObjectRFC(string typeName)
        {
            return Type.GetType("System." + GetTypeNameRFC(typeName));
        }

        static DataColumn GetDataColumn(string name, Type type)
        {
            return GetDataColumn(name, type, 0);
        }

        /// <summary>
        /// MaxLength is set only for string columns with a positive length; BW columns pass 0 and
        /// keep the default of no limit.
        /// </summary>
        static DataColumn GetDataColumn(string name, Type type, int length)
        {
            DataColumn column = new DataColumn(name, type);

            if (type == typeof(string) && length > 0)
            {
                column.MaxLength = length;
            }

            return column;
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// Does nothing; the reader keeps its table and position.
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// The script yields a single result set, so there is never a next one.
        /// </summary>
        public override bool NextResult()
        {
            return false;
        }

        /// <summary>
        /// While _index is negative, the call first executes the parsed script; every call then
        /// tries to advance within _result. With three rows, four calls return true, true, true and
        /// false, as _index moves from -1 to 0, 1 and 2 and stays at 2.
        /// </summary>
        public override bool Read()
        {
            if (_index < 0)
            {
                try
                {
                    // The connection is checked again because its state is read at this point, not
                    // only at construction.
                    if (_connection == null || _connection.State != System.Data.ConnectionState.Open)
                    {
                        throw new System.InvalidOperationException("Connection must be valid and open");
                    }

                    XQL xql = new XQL(_connection.Connection);
                    XQLParameterCollection parameters = _command.Parameters;
                    if (parameters != null && parameters.Count > 0)
                    {
                        foreach (XQLParameter parameter in parameters)
                        {
                            // Each parameter seeds a script variable with one leading '@'
                            // stripped, so '@CUST' becomes variable CUST.
                            xql.Data.Add(parameter.ParameterName.StartsWith("@") ? parameter.ParameterName.Substring(1) : parameter.ParameterName, parameter.Value);
                        }
                    }

                    // Runs every parsed command, not only the one chosen in the constructor, so
                    // the variables they set are in xql.Data afterwards.
                    xql.Execute(_parserResult, false);

                    if (parameters != null)
                    {
                        // Every variable is written back after execution: to a parameter named
                        // exactly as the key, else to '@key', else to a new '@key' parameter.
                        // RETVAL is written back only when the return value is ignored.
                        foreach (string key in xql.Data.AllKeys)
                        {
                            if (key != "RETVAL" || _ignoreReturnValue)
                            {
                                if (parameters.Contains(key))
                                {
                                    parameters[key].Value = xql.Data[key];
                                }
                                else if (parameters.Contains("@" + key))
                                {
                                    parameters["@" + key].Value = xql.Data[key];
                                }
                                else
                                {
                                    parameters.Add(new XQLParameter("@" + key, xql.Data[key]));
                                }
                            }
                        }
                    }

                    if (!_ignoreReturnValue)
                    {
                        if (!xql.Data.ContainsKey("RETVAL"))
                        {
                            throw new XQLException("No return data selected");
                        }

                        // Unlike the DESCRIBE path in the constructor, a RETVAL that is not a
                        // DataTable throws here.
                        if (xql.Data["RETVAL"] is DataTable)
                        {
                            _result = xql.Data["RETVAL"] as DataTable;
                        }
                        else
                        {
                            throw new XQLException("Selected data is not of type DataTable");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including those thrown above, is wrapped in an XQLException
                    // with the same message and the original as inner exception.
                    throw new XQLException(ex.Message, ex);
                }
            }

            if (_index < (_result.Rows.Count - 1))
            {
                _index++;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Builds the schema from a DataTableReader over _result, so before the first Read it
        /// describes the constructor's columns.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            return _result.CreateDataReader().GetSchemaTable();
        }
        
        public override Boolean GetBoolean(Int32 ordinal)
        {
            return Convert.ToBoolean(this._result.Rows[this._index][ordinal]);
        }
        
        public override Byte GetByte(Int32 ordinal)
        {
            return Convert.ToByte(this._result.Rows[this._index][ordinal]);
        }
        
        public override Int64 GetBytes(
            Int32 ordinal, 
            Int64 dataOffset, 
            Byte[] buffer, 
            Int32 bufferOffset,
            Int32 length)
        {
            // The cell value is cast to byte[] and copied through Copy.
            return Copy((Byte[])this._result.Rows[this._index][ordinal], dataOffset, buffer, bufferOffset, length);
        }
        
        public override Char GetChar(Int32 ordinal)
        {
            return Convert.ToChar(this._result.Rows[this._index][ordinal]);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            // The value's string form is copied as characters, so a column of any type can be read
            // this way.
            return Copy(this._result.Rows[this._index][ordinal].ToString().ToCharArray(), dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Copies from a value at dataOffset into the buffer and returns the count, or the value's
        /// length when there is no buffer, as IDataRecord.GetBytes and GetChars describe.
        /// </summary>
        private static Int64 Copy<T>(T[] value, Int64 dataOffset, T[] buffer, Int32 bufferOffset, Int32 length)
        {
            // With a null buffer, the full length is returned so a caller can size a buffer.
            if (buffer == null)
                return value.Length;
            // Copies at most length items and never past the end of the value. For example, value
            // length 10, dataOffset 7 and length 5 give min(5, 3) = 3, and a dataOffset of 12
            // gives 0.
            int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
            Array.Copy(value, dataOffset, buffer, bufferOffset, count);
            return count;
        }
        
        public override String GetDataTypeName(Int32 ordinal)
        {
            // Returns the .NET type's full name, such as System.String, not an ABAP type name.
            return this._result.Columns[ordinal].DataType.ToString();
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return Convert.ToDateTime(this._result.Rows[this._index][ordinal]);
        }
        
        public override Decimal GetDecimal(Int32 ordinal)
        {
            return Convert.ToDecimal(this._result.Rows[this._index][ordinal]);
        }
        
        public override Double GetDouble(Int32 ordinal)
        {
            return Convert.ToDouble(this._result.Rows[this._index][ordinal]);
        }
        
        /// <summary>
        /// Enumerates the DataRow objects of the whole table, independent of the Read position.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            return this._result.Rows.GetEnumerator();
        }
        
        public override Type GetFieldType(Int32 ordinal)
        {
            return this._result.Columns[ordinal].DataType;
        }
        
        public override Single GetFloat(Int32 ordinal)
        {
            return Convert.ToSingle(this._result.Rows[this._index][ordinal]);
        }

        public override Guid GetGuid(int ordinal)
        {
            // GUID values are not supported, and the call always throws.
            throw XQLException.CreateNotSupportedException();
        }

        public override Int16 GetInt16(Int32 ordinal)
        {
            return Convert.ToInt16(this._result.Rows[this._index][ordinal]);
        }
        
        public override Int32 GetInt32(Int32 ordinal)
        {
            return Convert.ToInt32(this._result.Rows[this._index][ordinal]);
        }
        
        public override Int64 GetInt64(Int32 ordinal)
        {
            return Convert.ToInt64(this._result.Rows[this._index][ordinal]);
        }
        
        public override String GetName(Int32 ordinal)
        {
            return this._result.Columns[ordinal].ColumnName;
        }
        
        public override Int32 GetOrdinal(String name)
        {
            return this._result.Columns[name].Ordinal;
        }
        
        /// <summary>
        /// Uses ToString on the cell, so a DBNull value gives an empty string instead of throwing.
        /// </summary>
        public override String GetString(Int32 ordinal)
        {
            return this._result.Rows[this._index][ordinal].ToString();
        }
        
        public override Object GetValue(Int32 ordinal)
        {
            return this._result.Rows[this._index][ordinal];
        }
        
        /// <summary>
        /// Copies as many values as both the array and the row allow; an array of 2 for 5 columns
        /// gets 2 values and returns 2.
        /// </summary>
        public override Int32 GetValues(Object[] values)
        {
            int count = Math.Min(values.Length, this.FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = this._result.Rows[this._index][i];
            return count;
        }
        
        public override Boolean IsDBNull(Int32 ordinal)
        {
            object value = this._result.Rows[this._index][ordinal];
            // Treats both null and DBNull as a missing value.
            return value == null || value is DBNull;
        }

        #endregion //Methods
    }
}
