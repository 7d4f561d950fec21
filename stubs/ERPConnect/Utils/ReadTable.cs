// Stands in for the SAP RFC library (ERPConnect45): the table reader. Like the library it calls a
// function module of the SAP system (RFC_READ_TABLE, or the custom one that is named) with the
// table, field list, WHERE clause and row window, and turns the returned lines into a DataTable.
using System;
using System.Collections.Generic;
using System.Data;

namespace ERPConnect.Utils
{
    public class ReadTableField
    {
        internal ReadTableField(string fieldName, string fieldText, string abapType, int length, int decimals)
        {
            FieldName = fieldName;
            FieldText = fieldText;
            ABAPType = abapType;
            Length = length;
            Decimals = decimals;
        }

        public string FieldName { get; private set; }

        public string FieldText { get; private set; }

        /// <summary>The one-letter ABAP type of the field (C, N, D, T, X, I, b, s, P, F, g, y).</summary>
        public string ABAPType { get; private set; }

        public int Length { get; private set; }

        public int Decimals { get; private set; }
    }

    public class ReadTableFieldCollection : ItemCollection<ReadTableField>
    {
    }

    public class ReadTable
    {
        private readonly R3Connection connection;
        private readonly List<string> fieldNames = new List<string>();
        private string functionName = "RFC_READ_TABLE";

        public ReadTable(R3Connection connection)
        {
            this.connection = connection;
            Fields = new ReadTableFieldCollection();
            WhereClause = string.Empty;
        }

        public string TableName { get; set; }

        public string WhereClause { get; set; }

        /// <summary>The most rows to return; 0 returns all.</summary>
        public int RowCount { get; set; }

        /// <summary>The rows to pass over before the first returned one.</summary>
        public int RowSkip { get; set; }

        /// <summary>The fields of the table, after RetrieveAllFieldsOfTable or Run.</summary>
        public ReadTableFieldCollection Fields { get; private set; }

        public DataTable Result { get; private set; }

        public void AddField(string fieldName)
        {
            fieldNames.Add(fieldName);
        }

        /// <summary>Reads through another function module with RFC_READ_TABLE's interface.</summary>
        public void SetCustomFunctionName(string name)
        {
            functionName = name;
        }

        public void RetrieveAllFieldsOfTable()
        {
            RFCFunction function = Prepare(true);
            function.Execute();
            ReadFields(function);
        }

        public void Run()
        {
            RFCFunction function = Prepare(false);
            function.Execute();
            ReadFields(function);

            DataTable result = new DataTable(TableName);
            foreach (ReadTableField field in Fields)
                result.Columns.Add(field.FieldName, typeof(string));
            string delimiter = (string)function.Exports["DELIMITER"].ParamValue;
            foreach (RFCStructure line in function.Tables["DATA"].Rows)
            {
                string[] values = ((string)line["WA"]).Split(new[] { delimiter }, StringSplitOptions.None);
                DataRow row = result.NewRow();
                for (int i = 0; i < Fields.Items.Count; i++)
                    row[i] = i < values.Length ? values[i].Trim() : string.Empty;
                result.Rows.Add(row);
            }
            Result = result;
        }

        private RFCFunction Prepare(bool noData)
        {
            if (string.IsNullOrEmpty(TableName))
                throw new ERPException("No table name is set.");
            RFCFunction function = connection.CreateFunction(functionName);
            function.Exports["QUERY_TABLE"].ParamValue = TableName;
            function.Exports["DELIMITER"].ParamValue = "|";
            function.Exports["NO_DATA"].ParamValue = noData ? "X" : string.Empty;
            function.Exports["ROWSKIPS"].ParamValue = RowSkip;
            function.Exports["ROWCOUNT"].ParamValue = RowCount;
            // The WHERE clause goes in lines of at most 72 characters, as the OPTIONS table holds them.
            string where = WhereClause ?? string.Empty;
            for (int i = 0; i < where.Length; i += 72)
                function.Tables["OPTIONS"].AddRow()["TEXT"] = where.Substring(i, Math.Min(72, where.Length - i));
            foreach (string name in fieldNames)
                function.Tables["FIELDS"].AddRow()["FIELDNAME"] = name;
            return function;
        }

        private void ReadFields(RFCFunction function)
        {
            Fields.Items.Clear();
            foreach (RFCStructure field in function.Tables["FIELDS"].Rows)
                Fields.Add(new ReadTableField((string)field["FIELDNAME"], (string)field["FIELDTEXT"], (string)field["TYPE"],
                    Convert.ToInt32(field["LENGTH"]), Convert.ToInt32(field["DECIMALS"])));
        }
    }
}
