/*
 * Round-trips the ERP data types through the shared JSON settings, the JSON WCF operation
 * formatter and the namespace-optimized data contract helper, and checks the rules the table and
 * collection types keep. CreateTable builds a two-row MARA table with a char and an int column,
 * which the extension tests use as well. ToJson and FromJson each build a serializer from the same
 * settings, so both directions use the same converters.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Newtonsoft.Json;
using Xunit;

namespace ERPConnectServices.Server.Common.Tests
{
    public class SerializationTests
    {
        internal static ERPTable CreateTable()
        {
            var columns = new ERPTableColumnCollection();
            columns.Add("MATNR", 18, ERPType.CHAR);
            columns.Add("MENGE", 4, ERPType.INT);
            var table = new ERPTable("MARA", columns);
            var row = table.AddRow();
            row["MATNR"] = "M-01";
            row["MENGE"] = 7;
            row = table.AddRow();
            row["MATNR"] = "M-02";
            row["MENGE"] = 9;
            return table;
        }

        private static string ToJson(object value)
        {
            var writer = new StringWriter();
            JsonSerializer.Create(ERPJsonSerializerConfiguration.CreateSettings()).Serialize(writer, value);
            return writer.ToString();
        }

        private static T FromJson<T>(string json)
        {
            return JsonSerializer.Create(ERPJsonSerializerConfiguration.CreateSettings()).Deserialize<T>(new JsonTextReader(new StringReader(json)));
        }

        [Fact]
        public void JsonRoundTripKeepsTablesStructuresParametersAndDataTables()
        {
            // Assert.Equal on boxed values fails for a long 9, so this shows MENGE comes back as
            // int.
            ERPTable table = FromJson<ERPTable>(ToJson(CreateTable()));
            Assert.Equal("MARA", table.Name);
            Assert.Equal(2, table.RowCount);
            Assert.Equal("M-02", table[1, "MATNR"]);
            Assert.Equal(9, table[1, "MENGE"]);

            // A single row serializes on its own and comes back as an ERPStructure.
            ERPStructure structure = FromJson<ERPStructure>(ToJson(CreateTable().Rows[0]));
            Assert.Equal("M-01", structure["MATNR"]);

            ERPParameter parameter = FromJson<ERPParameter>(ToJson(new ERPParameter("IV_COUNT", ERPType.INT, 4, 0, 42)));
            Assert.Equal("IV_COUNT", parameter.Name);
            Assert.Equal(42, parameter.ParamValue);

            var dataTable = new DataTable("T");
            dataTable.Columns.Add("ID", typeof(int));
            dataTable.Columns.Add("TEXT", typeof(string));
            dataTable.Rows.Add(1, "one");
            // DataTable columns keep their .NET type, so ID comes back as int.
            DataTable read = FromJson<DataTable>(ToJson(dataTable));
            Assert.Equal(typeof(int), read.Columns["ID"].DataType);
            Assert.Equal("one", read.Rows[0]["TEXT"]);
        }

        [Fact]
        public void JsonNumbersSentAsStringsAreParsed()
        {
            string json = ToJson(new ERPParameter("IV_COUNT", ERPType.INT, 4, 0, 42));
            Assert.Contains("42", json);
            // A quoted "42" parses to 42, and an empty string "" gives 0.
            ERPParameter parameter = FromJson<ERPParameter>(json.Replace("42", "\"42\""));
            Assert.Equal(42, parameter.ParamValue);
            parameter = FromJson<ERPParameter>(json.Replace("42", "\"\""));
            Assert.Equal(0, parameter.ParamValue);
        }

        [Fact]
        public void JsonOperationFormatterCarriesRequestAndReply()
        {
            ContractDescription contract = ContractDescription.GetContract(typeof(IERPConnectServiceWSRest));
            OperationDescription operation = contract.Operations.Find("ExecuteTableQuery");
            var endpoint = new ServiceEndpoint(contract, new WebHttpBinding(), new EndpointAddress("http://127.0.0.1/_vti_bin/ERPConnectServiceRest.svc"));
            // This formatter does the client's part, serializing the request and reading the
            // reply. The two built below from the operation and a boolean read the request and
            // write the reply.
            var client = new JsonOperationFormatter(operation, endpoint);

            var settings = new ExecuteTableQuerySettings { WhereClause = "MATNR = 'M-01'" };
            settings.Fields.Add("MATNR");
            // The arguments follow contract order (application, scope, table name, settings), and
            // DeserializeRequest fills the inputs array by the same positions.
            Message request = client.SerializeRequest(MessageVersion.None, new object[] { "App1", new ERPConnectionScope("S1", "E1"), "MARA", settings });
            var inputs = new object[4];
            new JsonOperationFormatter(operation, true).DeserializeRequest(request, inputs);
            Assert.Equal("App1", inputs[0]);
            Assert.Equal("S1", ((ERPConnectionScope)inputs[1]).ID);
            Assert.Equal("MARA", inputs[2]);
            Assert.Equal("MATNR = 'M-01'", ((ExecuteTableQuerySettings)inputs[3]).WhereClause);
            Assert.Equal("MATNR", ((ExecuteTableQuerySettings)inputs[3]).Fields[0]);

            var result = new ERPDataTable("MARA");
            result.Columns.Add(new ERPDataColumn("MENGE", typeof(int)));
            result.Rows.Add(new ERPDataRow(result.Columns));
            result.Rows[0]["MENGE"] = 5;
            // The reply wraps the result in ERPExecutionInfo, and a null Error marks success.
            Message reply = new JsonOperationFormatter(operation, false).SerializeReply(MessageVersion.None, new object[0], new ERPExecutionInfo<ERPDataTable>(result));
            var info = (ERPExecutionInfo<ERPDataTable>)client.DeserializeReply(reply, new object[0]);
            Assert.Null(info.Error);
            Assert.Equal("MENGE", info.Result.Columns[0].ColumnName);
            // Convert.ToInt64 accepts the number whatever integer type the JSON reader gives back.
            Assert.Equal(5L, Convert.ToInt64(info.Result.Rows[0]["MENGE"]));
        }

        [Fact]
        public void DataContractRoundTripIsNamespaceOptimizedAndLeavesTheSenderUsable()
        {
            var function = new ERPFunction("BAPI_MATERIAL_GETLIST");
            function.Imports.Add(new ERPParameter("IV_COUNT", ERPType.INT, 4, 0, 3));
            ERPTable table = CreateTable();
            function.Tables.Add(table);

            string xml = DataContractSerializerHelper.SerializeNamespaceOptimized(function);
            var read = DataContractSerializerHelper.DeserializeNamespaceOptimized<ERPFunction>(xml);

            Assert.Equal("BAPI_MATERIAL_GETLIST", read.Name);
            Assert.Equal(3, read.Imports["IV_COUNT"].ParamValue);
            Assert.Equal("M-02", read.Tables["MARA"][1, "MATNR"]);
            // Adding a row to the read table shows its columns survived deserialization.
            read.Tables["MARA"].AddRow()["MATNR"] = "M-03";
            Assert.Equal(3, read.Tables["MARA"].RowCount);
            // the namespaces are declared once, on the root element
            Assert.Equal(-1, xml.IndexOf("xmlns", xml.IndexOf('>'), StringComparison.Ordinal));
            // the sender's table still has its columns
            Assert.Equal("M-01", table[0, "MATNR"]);
            // The sender can still add rows after its table was serialized.
            table.AddRow()["MENGE"] = 1;

            var dataTable = new ERPDataTable("T");
            dataTable.Columns.Add(new ERPDataColumn("TEXT"));
            dataTable.Rows.Add(new ERPDataRow(dataTable.Columns));
            dataTable.Rows[0]["TEXT"] = "x";
            // An ERPDataTable goes through the same serialize and deserialize pair.
            ERPDataTable readTable = DataContractSerializerHelper.DeserializeNamespaceOptimized<ERPDataTable>(DataContractSerializerHelper.SerializeNamespaceOptimized(dataTable));
            Assert.Equal("x", readTable.Rows[0]["TEXT"]);
        }

        [Fact]
        public void TableAcceptsOnlyRowsOfItsOwnColumns()
        {
            ERPTable table = CreateTable();
            IList list = table;
            // A row from the table's own NewRow is accepted through the non-generic IList, taking
            // the count from 2 to 3.
            list.Add(table.Rows.NewRow());
            Assert.Equal(3, table.RowCount);
            // A structure without the table's columns is refused, and so is a row from another
            // table instance with the same columns, both by Add and by the indexer set.
            Assert.Throws<ArgumentException>(() => list.Add(new ERPStructure()));
            Assert.Throws<ArgumentException>(() => list[0] = CreateTable().Rows[0]);
            // A grid or binding source subscribes to ListChanged of any binding list.
            ((IBindingList)table).ListChanged += (sender, e) => { };

            // Clearing Columns empties the rows, yet NewRow still returns a row.
            table.Columns = null;
            Assert.Equal(0, table.RowCount);
            Assert.NotNull(table.Rows.NewRow());
        }

        [Fact]
        public void NameIndexersGiveNullForUnknownNames()
        {
            var function = new ERPFunction("F");
            function.Tables.Add(CreateTable());
            Assert.Null(function.Tables["NONE"]);
            // Reading an unknown or empty name returns null, but writing a value to an unknown
            // field throws.
            Assert.Null(function.Tables[""]);
            Assert.Null(function.Exports["NONE"]);
            Assert.Null(function.Tables["MARA"].Rows[0]["NONE"]);
            Assert.Throws<ArgumentOutOfRangeException>(() => function.Tables["MARA"].Rows[0]["NONE"] = 1);
        }

        [Fact]
        public void ParameterSetByNameReplacesTheParameterAndAddedColumnsAreReported()
        {
            var function = new ERPFunction("F");
            function.Exports.Add("MATNR", ERPType.CHAR, 18);
            var parameter = new ERPParameter("MATNR", ERPType.CHAR, 18, 0, "M-01");
            function.Exports["MATNR"] = parameter;
            // Assigning by name puts the given instance in place instead of copying its values
            // into the existing parameter.
            Assert.Same(parameter, function.Exports["MATNR"]);

            var columns = new ERPTableColumnCollection();
            int added = 0;
            // The handler sums NewItems across events, so the count is right however many events
            // the two Add overloads raise.
            columns.CollectionChanged += (sender, e) => added += e.NewItems.Count;
            columns.Add("MATNR", 18, ERPType.CHAR);
            columns.Add("MENGE", 4, 0, ERPType.INT);
            Assert.Equal(2, added);
        }
    }
}
