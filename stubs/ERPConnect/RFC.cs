// Stands in for the SAP RFC library (ERPConnect45): function modules, their parameters, structures
// and tables as the client sees them. The values live here; SapSystem runs the function modules.
using System;
using System.Data;

namespace ERPConnect
{
    /// <summary>ABAP data types. The names are those of ERPConnectServices.ERPType, value for value.</summary>
    public enum RFCTYPE
    {
        CHAR,
        DATE,
        BCD,
        TIME,
        BYTE,
        ITAB,
        NUM,
        FLOAT,
        INT,
        INT2,
        INT1,
        STRUCTURE = 17,
        XMLDATA = 28,
        STRING,
        XSTRING
    }

    public class RFCTableColumn
    {
        internal RFCTableColumn(string name, RFCTYPE type, int length, int decimals, int offset)
        {
            Name = name;
            Type = type;
            Length = length;
            Decimals = decimals;
            Offset = offset;
        }

        public string Name { get; private set; }

        public RFCTYPE Type { get; private set; }

        public int Length { get; private set; }

        public int Decimals { get; private set; }

        public int Offset { get; private set; }

        /// <summary>The columns of a STRUCTURE or ITAB column; the dictionary has flat columns only, so null.</summary>
        public RFCTableColumnCollection NestedColumns { get; private set; }
    }

    public class RFCTableColumnCollection : ItemCollection<RFCTableColumn>
    {
        internal RFCTableColumnCollection(string abapStructureName)
        {
            ABAPStructureName = abapStructureName;
        }

        /// <summary>The dictionary structure the columns come from.</summary>
        public string ABAPStructureName { get; private set; }

        /// <summary>The length of one row, the sum of the column lengths.</summary>
        public int FixedLength { get; private set; }

        public int Count
        {
            get { return Items.Count; }
        }

        public RFCTableColumn this[int index]
        {
            get { return Items[index]; }
        }

        public RFCTableColumn this[string name]
        {
            get
            {
                int index = IndexOf(name);
                if (index < 0)
                    throw new ERPException("Column " + name + " does not exist in " + ABAPStructureName + ".");
                return Items[index];
            }
        }

        internal void Add(string name, RFCTYPE type, int length, int decimals)
        {
            Items.Add(new RFCTableColumn(name, type, length, decimals, FixedLength));
            FixedLength += length;
        }

        internal int IndexOf(string name)
        {
            return Items.FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>One structure: a value for each column.</summary>
    public class RFCStructure
    {
        private readonly object[] values;

        internal RFCStructure(RFCTableColumnCollection columns)
        {
            Columns = columns;
            values = new object[columns.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = AbapValue.Initial(columns[i].Type, columns[i].Length);
        }

        public RFCTableColumnCollection Columns { get; private set; }

        public object this[int index]
        {
            get { return values[index]; }
            set { values[index] = Convert(Columns[index], value); }
        }

        public object this[string name]
        {
            get { return values[ColumnIndex(name)]; }
            set { int i = ColumnIndex(name); values[i] = Convert(Columns[i], value); }
        }

        private static object Convert(RFCTableColumn column, object value)
        {
            return AbapValue.Convert(column.Name, column.Type, column.Length, column.Decimals, value);
        }

        private int ColumnIndex(string name)
        {
            int index = Columns.IndexOf(name);
            if (index < 0)
                throw new ERPException("Field " + name + " does not exist in structure " + Columns.ABAPStructureName + ".");
            return index;
        }
    }

    public class RFCStructureCollection : ItemCollection<RFCStructure>
    {
        public void Clear()
        {
            Items.Clear();
        }
    }

    /// <summary>An internal table: rows of one structure.</summary>
    public class RFCTable
    {
        internal RFCTable(string name, RFCTableColumnCollection columns)
        {
            Name = name;
            Columns = columns;
            Rows = new RFCStructureCollection();
        }

        public string Name { get; private set; }

        public RFCTableColumnCollection Columns { get; private set; }

        public RFCStructureCollection Rows { get; private set; }

        public int RowCount
        {
            get { return Rows.Items.Count; }
        }

        public RFCStructure AddRow()
        {
            RFCStructure row = new RFCStructure(Columns);
            Rows.Add(row);
            return row;
        }

        /// <summary>The rows as a DataTable, one column per flat field, typed as the field's .NET value.</summary>
        public DataTable ToADOTable()
        {
            DataTable table = new DataTable(Name);
            foreach (RFCTableColumn column in Columns)
                table.Columns.Add(column.Name, AbapValue.ClrType(column.Type));
            foreach (RFCStructure row in Rows)
            {
                DataRow dataRow = table.NewRow();
                for (int i = 0; i < Columns.Count; i++)
                    dataRow[i] = row[i] ?? DBNull.Value;
                table.Rows.Add(dataRow);
            }
            return table;
        }
    }

    public class RFCTableCollection : ItemCollection<RFCTable>
    {
        public int Count
        {
            get { return Items.Count; }
        }

        public RFCTable this[int index]
        {
            get { return Items[index]; }
        }

        public RFCTable this[string name]
        {
            get
            {
                RFCTable table = Items.Find(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
                if (table == null)
                    throw new ERPException("Table parameter " + name + " does not exist.");
                return table;
            }
        }
    }

    /// <summary>One scalar, structure or table parameter of a function module.</summary>
    public class RFCParameter
    {
        private object value;

        internal RFCParameter(string name, RFCTYPE type, int length, int decimals, string ddicFieldType, RFCTableColumnCollection columns)
        {
            Name = name;
            Type = type;
            Length = length;
            Decimals = decimals;
            DDICFieldType = ddicFieldType;
            if (IsStructure())
                value = new RFCStructure(columns);
            else if (IsTable())
                value = new RFCTable(name, columns);
            else
                value = AbapValue.Initial(type, length);
        }

        public string Name { get; private set; }

        public RFCTYPE Type { get; private set; }

        public int Length { get; private set; }

        public int Decimals { get; private set; }

        /// <summary>The dictionary type the parameter is typed with.</summary>
        public string DDICFieldType { get; private set; }

        /// <summary>The value: a .NET value for a flat type, an RFCStructure or an RFCTable.</summary>
        public object ParamValue
        {
            get { return value; }
            set
            {
                if (IsStructure() || IsTable())
                {
                    if (value == null || !(value is RFCStructure || value is RFCTable))
                        throw new ERPException("Parameter " + Name + " takes a " + Type + ".");
                    this.value = value;
                }
                else
                {
                    this.value = AbapValue.Convert(Name, Type, Length, Decimals, value);
                }
            }
        }

        public bool IsStructure()
        {
            return Type == RFCTYPE.STRUCTURE;
        }

        public bool IsTable()
        {
            return Type == RFCTYPE.ITAB;
        }

        public RFCStructure ToStructure()
        {
            if (!IsStructure())
                throw new ERPException("Parameter " + Name + " is not a structure.");
            return (RFCStructure)value;
        }

        public RFCTable ToTable()
        {
            if (!IsTable())
                throw new ERPException("Parameter " + Name + " is not a table.");
            return (RFCTable)value;
        }
    }

    public class RFCParameterCollection : ItemCollection<RFCParameter>
    {
        public RFCParameter this[string name]
        {
            get
            {
                RFCParameter parameter = Find(name);
                if (parameter == null)
                    throw new ERPException("Parameter " + name + " does not exist.");
                return parameter;
            }
        }

        internal RFCParameter Find(string name)
        {
            return Items.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// A function module's interface as the client sees it: Exports are what the client sends,
    /// Imports what it gets back, Changings go both ways, Tables hold internal tables.
    /// </summary>
    public class RFCFunction
    {
        private readonly R3Connection connection;

        internal RFCFunction(R3Connection connection, string name)
        {
            this.connection = connection;
            Name = name;
            Exports = new RFCParameterCollection();
            Imports = new RFCParameterCollection();
            Changings = new RFCParameterCollection();
            Tables = new RFCTableCollection();
        }

        public string Name { get; private set; }

        public RFCParameterCollection Exports { get; private set; }

        public RFCParameterCollection Imports { get; private set; }

        public RFCParameterCollection Changings { get; private set; }

        public RFCTableCollection Tables { get; private set; }

        /// <summary>Runs the function module in the SAP system; an ABAP exception becomes an ERPException.</summary>
        public void Execute()
        {
            connection.RequireOpen().Execute(this);
        }
    }
}
