// Stands in for the ECS Core runtime's view of SAP data: a function module of the service
// application's SAP system (opened through the SAP library by ECSClient.CreateFunction), whose
// parameters, structures and tables the web services generated for ECS Core read and write by
// name around Execute. Each class hands every read and write on to the SAP library's object.
using System.Collections.Generic;
using System.Linq;
using ERPConnect;

namespace ERPConnectServices
{
    public sealed class ERPFunction
    {
        private readonly RFCFunction _function;

        internal ERPFunction(RFCFunction function)
        {
            _function = function;
            Exports = new ERPParameterCollection(function.Exports);
            Imports = new ERPParameterCollection(function.Imports);
            Changings = new ERPParameterCollection(function.Changings);
            Tables = new ERPTableCollection(function.Tables);
        }

        /// <summary>What the web service sends to SAP.</summary>
        public ERPParameterCollection Exports { get; private set; }

        /// <summary>What SAP hands back.</summary>
        public ERPParameterCollection Imports { get; private set; }

        public ERPParameterCollection Changings { get; private set; }

        public ERPTableCollection Tables { get; private set; }

        /// <summary>Runs the function module in SAP; its results are then in Imports, Changings and Tables.</summary>
        public void Execute()
        {
            _function.Execute();
        }
    }

    public sealed class ERPParameterCollection
    {
        private readonly RFCParameterCollection _parameters;

        internal ERPParameterCollection(RFCParameterCollection parameters)
        {
            _parameters = parameters;
        }

        public ERPParameter this[string name]
        {
            get { return new ERPParameter(_parameters[name]); }
        }
    }

    public sealed class ERPParameter
    {
        private readonly RFCParameter _parameter;

        internal ERPParameter(RFCParameter parameter)
        {
            _parameter = parameter;
        }

        public int Length
        {
            get { return _parameter.Length; }
        }

        public int Decimals
        {
            get { return _parameter.Decimals; }
        }

        public object ParamValue
        {
            get { return _parameter.ParamValue; }
            set { _parameter.ParamValue = value; }
        }

        public ERPStructure ToStructure()
        {
            return new ERPStructure(_parameter.ToStructure());
        }

        public ERPTable ToTable()
        {
            return new ERPTable(_parameter.ToTable());
        }
    }

    public sealed class ERPTableCollection
    {
        private readonly RFCTableCollection _tables;

        internal ERPTableCollection(RFCTableCollection tables)
        {
            _tables = tables;
        }

        public ERPTable this[string name]
        {
            get { return new ERPTable(_tables[name]); }
        }
    }

    public sealed class ERPTable
    {
        private readonly RFCTable _table;

        internal ERPTable(RFCTable table)
        {
            _table = table;
        }

        public ERPTableColumnCollection Columns
        {
            get { return new ERPTableColumnCollection(_table.Columns); }
        }

        public IList<ERPStructure> Rows
        {
            get { return _table.Rows.Select(row => new ERPStructure(row)).ToList(); }
        }

        public ERPStructure AddRow()
        {
            return new ERPStructure(_table.AddRow());
        }
    }

    public sealed class ERPStructure
    {
        private readonly RFCStructure _structure;

        internal ERPStructure(RFCStructure structure)
        {
            _structure = structure;
        }

        public ERPTableColumnCollection Columns
        {
            get { return new ERPTableColumnCollection(_structure.Columns); }
        }

        /// <summary>A field's value; a nested structure or table comes as ERPStructure or ERPTable.</summary>
        public object this[string name]
        {
            get
            {
                object value = _structure[name];
                if (value is RFCStructure)
                    return new ERPStructure((RFCStructure)value);
                if (value is RFCTable)
                    return new ERPTable((RFCTable)value);
                return value;
            }
            set { _structure[name] = value; }
        }
    }

    public sealed class ERPTableColumnCollection
    {
        private readonly RFCTableColumnCollection _columns;

        internal ERPTableColumnCollection(RFCTableColumnCollection columns)
        {
            _columns = columns;
        }

        public ERPTableColumn this[string name]
        {
            get { return new ERPTableColumn(_columns[name]); }
        }
    }

    public sealed class ERPTableColumn
    {
        internal ERPTableColumn(RFCTableColumn column)
        {
            Length = column.Length;
            Decimals = column.Decimals;
        }

        public int Length { get; private set; }

        public int Decimals { get; private set; }
    }
}
