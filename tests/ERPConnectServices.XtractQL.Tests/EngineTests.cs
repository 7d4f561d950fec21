/*
 * Runs XQL scripts end to end through the engine over an R3Connection and checks what each
 * statement leaves in XQLData. Run builds a fresh engine for each script, optionally seeded with
 * variables, executes it and returns the engine's data. Column and Columns then read trimmed cell
 * text and column names from that data. Statements in one script share the data: a SELECT without
 * INTO writes RETVAL, INTO @X writes X, and IMPORTS write their named variables, which later
 * statements read as @X. The error tests compare whole XQLException messages and check that the
 * connection is not left open.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using ERPConnect;
using ERPConnectServices.XtractQL;
using Xunit;

namespace ERPConnectServices.XtractQL.Tests
{
    /// <summary>
    /// The engine as the service and the Explorer run it: XQL over an R3Connection to the SAP
    /// stand-in (its data file SapSystem.xml).
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// Logon values for the local test system. ProviderTests reuses this string for its
        /// connections.
        /// </summary>
        internal const string ConnectionString = "ASHOST=\"localhost\" SYSNR=\"00\" USER=\"ECSUSER\" PASSWD=\"Welcome1\" LANG=\"EN\" CLIENT=\"800\"";

        private static XQLData Run(string query, XQLData data = null)
        {
            // Null data gives a new empty XQLData, so a script that reads an @variable needs data
            // built and filled by the caller.
            XQL xql = new XQL(new R3Connection(ConnectionString), data ?? new XQLData());
            xql.Execute(query);
            return xql.Data;
        }

        private static string[] Column(object table, string column)
        {
            // Convert.ToString turns DBNull into an empty string, and Trim drops surrounding
            // blanks, so comparisons ignore padding in character fields.
            return ((DataTable)table).Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column]).Trim()).ToArray();
        }

        private static string[] Columns(object table)
        {
            return ((DataTable)table).Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
        }

        [Fact]
        public void SelectTable_FiltersByWhereClauseWithVariablesAndRenamesFields()
        {
            XQLData data = new XQLData();
            data.Add("CUR", "EUR");
            // The second statement skips the first matching LH flight and takes one, so F holds
            // only the second LH row. In RETVAL, AS renames CARRNAME to NAME.
            data = Run("SELECT CARRID, CARRNAME AS NAME FROM SCARR WHERE CURRCODE = @CUR; SELECT TOP 1 SKIP 1 * FROM TABLE 'SFLIGHT' INTO @F WHERE CARRID = 'LH'", data);

            Assert.Equal(new[] { "CARRID", "NAME" }, Columns(data["RETVAL"]));
            Assert.Equal(new[] { "AF", "LH" }, Column(data["RETVAL"], "CARRID"));
            Assert.Equal(new[] { "20240215" }, Column(data["F"], "FLDATE"));
        }

        [Fact]
        public void SelectQuery_AppliesRangesAndVariants()
        {
            // For a QUERY source, the BETWEEN condition becomes a range on the selection field
            // SP$00002. The second statement has no WHERE and applies the saved variant named in
            // USING.
            XQLData data = Run(
                "SELECT CARRID, PRICE AS FARE FROM QUERY 'G|/SAPQUERY/BC|FLIGHTS' WHERE SP$00002 BETWEEN '20240201' AND '20240228';" +
                "SELECT * FROM QUERY 'G|/SAPQUERY/BC|FLIGHTS' INTO @LH USING 'LUFTHANSA'");

            Assert.Equal(new[] { "CARRID", "FARE" }, Columns(data["RETVAL"]));
            Assert.Equal(new[] { "AA", "LH", "SQ" }, Column(data["RETVAL"], "CARRID"));
            Assert.Equal(new[] { "LH", "LH", "LH" }, Column(data["LH"], "CARRID"));
            // Without a field list the query returns all of its fields, the last one being
            // SEATSOCC.
            Assert.Equal("SEATSOCC", Columns(data["LH"]).Last());
        }

        [Fact]
        public void SelectBWQueryAndMDX_SumMeasuresPerDimension()
        {
            // Quoted names select the BW measure and dimension, and AS renames them. The IN list
            // gives one include-equals range per airline for the variable ZVAR_CARRID.
            XQLData data = Run(
                "SELECT 'SEATSOCC' AS SEATS, '0CARRID' AS AIRLINE FROM BWQUERY 'ZSFLIGHT/ZSFLIGHT_Q001' WHERE ZVAR_CARRID IN ((I, EQ, 'LH'), (I, EQ, 'AA'));" +
                "EXECUTE MDX |SELECT {[Measures].[SEATSMAX]} ON COLUMNS, {[0CARRID].MEMBERS} ON ROWS FROM [ZSFLIGHT/ZSFLIGHT_Q001]| INTO @M");

            DataTable seats = (DataTable)data["RETVAL"];
            Assert.Equal(new[] { "SEATS", "AIRLINE" }, Columns(seats));
            // Each result row carries the measure for one dimension member. Only the two airlines
            // in the IN list appear, with their seat totals.
            Assert.Equal(new[] { "AA:737", "LH:1099" }, seats.Rows.Cast<DataRow>().Select(r => r["AIRLINE"] + ":" + Convert.ToInt32(r["SEATS"])).OrderBy(s => s));
            // The MDX result has one row per member of 0CARRID on ROWS, three in the test data.
            Assert.Equal(3, ((DataTable)data["M"]).Rows.Count);
        }

        [Fact]
        public void ExecuteFunction_PassesExportsAndTablesAndReturnsImportsAndTables()
        {
            XQLData data = new XQLData();
            data.Add("ID", "LH");
            // @ID feeds the export, and the IMPORTS take both the whole AIRLINE_DATA structure and
            // one of its fields. OPTIONS is an inline table with one TEXT column whose doubled
            // quotes yield CURRCODE = 'USD'. DATA INTO @RETVAL stores the returned rows.
            data = Run(
                "EXECUTE FUNCTION 'BAPI_AIRLINE_GETDETAIL' EXPORTS AIRLINEID = @ID IMPORTS @DETAIL = AIRLINE_DATA, @NAME = AIRLINE_DATA-CARRNAME;" +
                "EXECUTE FUNCTION 'RFC_READ_TABLE' EXPORTS QUERY_TABLE = 'SCARR', DELIMITER = '|'" +
                " TABLES OPTIONS = ((TEXT) ('CURRCODE = ''USD''')), DATA INTO @RETVAL", data);

            Assert.Equal("Lufthansa", Convert.ToString(data["NAME"]).Trim());
            // Importing a whole structure gives a Hashtable keyed by field name.
            Assert.Equal("EUR", Convert.ToString(((Hashtable)data["DETAIL"])["CURRCODE"]).Trim());
            // RFC_READ_TABLE returns each row as a single WA string joined by the DELIMITER, so
            // the first piece is the CARRID.
            Assert.Equal(new[] { "AA", "UA" }, Column(data["RETVAL"], "WA").Select(w => w.Split('|')[0].Trim()));
        }

        [Fact]
        public void ExecuteFunction_WritesAStructureFromAHashtableVariable()
        {
            XQLData data = new XQLData();
            data.Add("NEW", new Hashtable { { "CARRID", "ZX" }, { "CARRNAME", "Zeta Air" }, { "CURRCODE", "CHF" } });
            // The Hashtable in NEW fills the structure parameter field by field, and the created
            // id lands in ID for the next two statements. The last statement deletes the row
            // again.
            data = Run(
                "EXECUTE FUNCTION 'BAPI_AIRLINE_CREATE' EXPORTS AIRLINE_DATA = @NEW IMPORTS @ID = AIRLINEID;" +
                "SELECT CARRNAME FROM SCARR WHERE CARRID = @ID;" +
                "EXECUTE FUNCTION 'BAPI_AIRLINE_DELETE' EXPORTS AIRLINEID = @ID", data);

            Assert.Equal("ZX", Convert.ToString(data["ID"]).Trim());
            Assert.Equal(new[] { "Zeta Air" }, Column(data["RETVAL"], "CARRNAME"));
            // A fresh run on a new connection finds no ZX row, showing the delete took effect.
            Assert.Empty(Column(Run("SELECT * FROM SCARR WHERE CARRID = 'ZX'")["RETVAL"], "CARRID"));
        }

        [Theory]
        [InlineData("DESCRIBE TABLE 'SCARR' GET FIELDS", "Name", "CARRID,CARRNAME,CURRCODE,URL")]
        [InlineData("DESCRIBE TABLE CATALOG WHERE TABLENAME LIKE 'S*'", "Name", "SCARR,SFLIGHT")]
        [InlineData("DESCRIBE QUERY 'S|ZECS|AIRLINES' GET FIELDS", "Name", "CARRID,CARRNAME,CURRCODE")]
        [InlineData("DESCRIBE QUERY 'G|/SAPQUERY/BC|FLIGHTS' GET SELECTION-PARAMETERS", "FieldName", "CARRID,FLDATE")]
        [InlineData("DESCRIBE QUERY 'G|/SAPQUERY/BC|FLIGHTS' GET VARIANTS", "Name", "LUFTHANSA")]
        [InlineData("DESCRIBE QUERY CATALOG WHERE WORKSPACE = 'G', QUERYNAME LIKE 'FL*'", "Name", "FLIGHTS")]
        [InlineData("DESCRIBE QUERY USERGROUP WHERE WORKSPACE = 'S'", "Name", "ZECS")]
        [InlineData("DESCRIBE BWQUERY 'ZSFLIGHT/ZSFLIGHT_Q001' GET MEASURES", "Name", "SEATSOCC,SEATSMAX")]
        [InlineData("DESCRIBE BWQUERY 'ZSFLIGHT/ZSFLIGHT_Q001' GET VARIABLES", "Name", "ZVAR_CARRID,ZVAR_CALDAY")]
        [InlineData("DESCRIBE BWQUERY 'ZSFLIGHT/ZSFLIGHT_Q001' GET DIMENSIONS-PROPERTIES OF '0CARRID'", "Name", "20CURRENCY")]
        [InlineData("DESCRIBE BWQUERY CATALOG WHERE CUBENAME LIKE 'ZSFLIGHT*'", "Name", "ZSFLIGHT/ZSFLIGHT_Q001")]
        [InlineData("DESCRIBE FUNCTION 'BAPI_AIRLINE_GETLIST' GET EXPORTING", "Name", "AIRLINE,CURRENCY,MAX_ROWS")]
        [InlineData("DESCRIBE FUNCTION 'BAPI_AIRLINE_GETLIST' GET TABLES-STRUCTURE OF 'AIRLINE_LIST'", "Name", "CARRID,CARRNAME,CURRCODE,URL")]
        [InlineData("DESCRIBE FUNCTION CATALOG WHERE FUNCTIONNAME LIKE 'BAPI_AIRLINE*'", "Name", "BAPI_AIRLINE_CHANGE,BAPI_AIRLINE_CREATE,BAPI_AIRLINE_DELETE,BAPI_AIRLINE_GETDETAIL,BAPI_AIRLINE_GETLIST")]
        [InlineData("DESCRIBE STRUCTURE 'BAPIRET2'", "Type", "CHAR,CHAR,NUM,CHAR")]
        public void Describe_ListsTheMetadataOfEachKind(string query, string column, string expected)
        {
            // Each DESCRIBE writes its metadata table to RETVAL, and the values are compared in
            // the order the engine returns them.
            Assert.Equal(expected.Split(','), Column(Run(query)["RETVAL"], column));
        }

        [Theory]
        [InlineData("SELECT * FROM SCARR WHERE CARRID = @MISSING", "Defined variable 'MISSING' not found in passed parameter collection for SELECT-TABLE 'SCARR'.")]
        [InlineData("SELECT * FROM QUERY 'G|FLIGHTS'", "Name of SELECT-QUERY 'G|FLIGHTS' is not defined correctly.")]
        [InlineData("EXECUTE FUNCTION 'BAPI_AIRLINE_GETLIST' EXPORTS AIRLINE_ID = 'LH'", "Export parameter 'AIRLINE_ID' for EXECUTE command 'BAPI_AIRLINE_GETLIST' is not defined correctly or does not exist for the function.")]
        [InlineData("EXECUTE FUNCTION 'BAPI_AIRLINE_GETLIST' TABLES AIRLINE_LIST = @NOTABLE", "Could not assign scalar variable to structural parameter 'AIRLINE_LIST' for EXECUTE command 'BAPI_AIRLINE_GETLIST'.")]
        public void Execute_ReportsStatementErrorsAndClosesItsConnection(string query, string message)
        {
            R3Connection connection = new R3Connection(ConnectionString);
            // The message is compared whole, so rewording it breaks the matching case.
            XQLException error = Assert.Throws<XQLException>(() => new XQL(connection, new XQLData()).Execute(query));
            Assert.Equal(message, error.Message);
            // Ping returning false shows the connection is not left open after the failed
            // statement.
            Assert.False(connection.Ping());
        }

        [Fact]
        public void Execute_WrapsSapErrorsAndNeedsAnOpenConnectionWhenTheCallerHandlesIt()
        {
            // An unknown table fails inside the SAP call, and the engine wraps that ERPException
            // as the inner exception of an XQLException.
            XQLException error = Assert.Throws<XQLException>(() => Run("SELECT * FROM ZNOTHERE"));
            Assert.IsType<ERPException>(error.InnerException);

            XQL xql = new XQL(new R3Connection(ConnectionString));
            // With false as the second argument, the engine is expected to find an already open
            // connection. This one was never opened, so InvalidOperationException is thrown.
            Assert.Throws<InvalidOperationException>(() => xql.Execute("SELECT * FROM SCARR", false));
        }
    }
}
