/*
 * Tests the ADO.NET provider over the XtractQL engine and the Explorer helpers built on it,
 * against the same system as EngineTests. Open creates a connection through XQLProviderFactory
 * with the EngineTests connection string and opens it. Commands run scripts whose RETVAL table
 * becomes the reader's rows or ExecuteDataTable's result, while other variables come back as
 * command parameters. The Explorer tests save and reload the shared Parameter list, run scripts
 * through XtractQLHelper with it, and clear the list again at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ERPConnect;
using Xunit;

namespace ERPConnectServices.XtractQL.Tests
{
    /// <summary>
    /// The ADO.NET provider of the Explorer (XQLProviderFactory, XQLConnection, XQLCommand,
    /// XQLDataReader) and the Explorer's own execution path over it.
    /// </summary>
    public class ProviderTests
    {
        /// <summary>
        /// The caller owns the returned open connection and disposes it with using.
        /// </summary>
        private static DbConnection Open()
        {
            DbConnection connection = XQLProviderFactory.Instance.CreateConnection();
            connection.ConnectionString = EngineTests.ConnectionString;
            connection.Open();
            return connection;
        }

        [Fact]
        public void Reader_GivesTheSchemaBeforeReadAndTheRowsOfRetvalAfter()
        {
            using (DbConnection connection = Open())
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = "SELECT CARRID, CARRNAME AS NAME FROM SCARR WHERE CURRCODE = @CUR";
                DbParameter parameter = XQLProviderFactory.Instance.CreateParameter();
                // The parameter name carries the @, matching @CUR in the command text.
                parameter.ParameterName = "@CUR";
                parameter.Value = "EUR";
                command.Parameters.Add(parameter);

                DbDataReader reader = command.ExecuteReader();
                // FieldCount and GetName work before the first Read. They describe the table the
                // script writes to RETVAL, with AS names applied.
                Assert.Equal(new[] { "CARRID", "NAME" }, Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));
                // The schema table has one row per column, and CARRID reports a ColumnSize of 3.
                Assert.Equal(3, reader.GetSchemaTable().Rows[0]["ColumnSize"]);
                List<string> names = new List<string>();
                while (reader.Read())
                    names.Add(reader.GetString(1).Trim());
                Assert.Equal(new[] { "Air France", "Lufthansa" }, names);

                // DataTable.Load takes each row through GetValues.
                DataTable table = new DataTable();
                // A second ExecuteReader on the same command runs the script again and yields the
                // same names.
                table.Load(command.ExecuteReader());
                Assert.Equal(names, table.Rows.Cast<DataRow>().Select(row => ((string)row["NAME"]).Trim()));
            }
        }

        [Fact]
        public void Reader_TypedGettersReadTheCurrentRow()
        {
            using (DbConnection connection = Open())
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = "DESCRIBE TABLE 'SFLIGHT' GET FIELDS INTO @RETVAL";
                DbDataReader reader = command.ExecuteReader();
                Assert.True(reader.Read());
                int name = reader.GetOrdinal("Name");

                // GetChar returns the first character of the ABAP type text, and GetFloat converts
                // the Length value to float.
                Assert.Equal('C', reader.GetChar(reader.GetOrdinal("ABAPType")));
                Assert.Equal(3f, reader.GetFloat(reader.GetOrdinal("Length")));
                // With a null buffer, GetChars returns the whole length of the value, 6 characters
                // here.
                Assert.Equal(6, reader.GetChars(name, 0, null, 0, 0));
                char[] chars = new char[5];
                // Asking for 4 characters from offset 3 of a 6-character value copies only the 3
                // that remain, into buffer positions 1 to 3. Positions 0 and 4 stay '\0'.
                Assert.Equal(3, reader.GetChars(name, 3, chars, 1, 4));
                Assert.Equal("\0RID\0", new string(chars));
            }
        }

        [Fact]
        public void ExecuteDataTable_ReturnsRetvalAndHandsEveryOtherValueBackAsParameter()
        {
            using (XQLConnection connection = (XQLConnection)Open())
            {
                XQLCommand command = new XQLCommand(
                    "EXECUTE FUNCTION 'BAPI_AIRLINE_GETDETAIL' EXPORTS AIRLINEID = @ID IMPORTS @NAME = AIRLINE_DATA-CARRNAME;" +
                    "SELECT * FROM SFLIGHT WHERE CARRID = @ID", connection);
                // The @ prefix matches @ID, which both statements read.
                command.Parameters.Add("@ID", "LH");

                DataTable result = command.ExecuteDataTable();

                // The SELECT writes RETVAL, which becomes the returned table of three LH flights.
                Assert.Equal(3, result.Rows.Count);
                Assert.Equal("Lufthansa", Convert.ToString(command.Parameters["@NAME"].Value).Trim());
                // Only variables other than RETVAL, such as @NAME, are handed back as parameters.
                Assert.False(command.Parameters.Contains("@RETVAL"));
            }
        }

        [Fact]
        public void Reader_TakesItsSchemaFromTheLastCommandWritingRetvalOnly()
        {
            using (DbConnection connection = Open())
            {
                DbCommand command = connection.CreateCommand();
                // Both statements write RETVAL, and the reader takes its columns from the last
                // one, so they are the airline list's columns, not SFLIGHT's.
                command.CommandText = "SELECT * FROM SFLIGHT; EXECUTE FUNCTION 'BAPI_AIRLINE_GETLIST' EXPORTS CURRENCY = 'USD' TABLES AIRLINE_LIST INTO @RETVAL";

                DbDataReader reader = command.ExecuteReader();
                Assert.Equal(new[] { "CARRID", "CARRNAME", "CURRCODE", "URL" }, Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));
                Assert.True(reader.Read());
                Assert.Equal("AA", reader.GetString(0).Trim());

                command.CommandText = "EXECUTE MDX |SELECT {[Measures].[SEATSOCC]} ON COLUMNS, {[0CARRID].MEMBERS} ON ROWS FROM [ZSFLIGHT/ZSFLIGHT_Q001]|";
                // Changing CommandText makes the next execution run the new script. The MDX
                // statement has no INTO, yet ExecuteDataTable returns its three rows.
                Assert.Equal(3, ((XQLCommand)command).ExecuteDataTable().Rows.Count);
            }
        }

        [Fact]
        public void ExplorerExecute_PassesSavedParametersAndToleratesAScriptWithoutResultTable()
        {
            // Parameter.List is shared state persisted by SaveList. It is cleared here and again
            // in finally so that other runs start with an empty list.
            Parameter.List.Clear();
            Parameter.List.Add("ID", new Parameter("STRING", "SQ"));
            Parameter.List.Add("MAX", new Parameter("int32", "400"));
            // The value mixes '|' and '%7C' to check that saving and loading return the text
            // unchanged.
            Parameter.List.Add("TEXT", new Parameter("STRING", "a|b%7C"));
            Parameter.SaveList();
            Parameter.LoadList();
            Assert.Equal("a|b%7C", Parameter.List["TEXT"].Value);
            Connection co = new Connection { Host = "localhost", SystemNumber = "00", Client = "800", Language = "EN", Username = "ECSUSER", Password = "Welcome1" };
            try
            {
                XQLParameterCollection parameters;
                // Saved parameters are bound by name, ID as a string. A script that writes no
                // RETVAL gives a null table, while imported variables still come back in
                // parameters.
                DataTable table = XtractQLHelper.Execute(co, "EXECUTE FUNCTION 'BAPI_AIRLINE_GETDETAIL' EXPORTS AIRLINEID = @ID IMPORTS @NAME = AIRLINE_DATA-CARRNAME", out parameters);
                Assert.Null(table);
                Assert.Equal("Singapore Airlines", Convert.ToString(parameters["@NAME"].Value).Trim());

                // MAX has type int32 with the text 400, and exactly one flight has more seats than
                // that.
                table = XtractQLHelper.Execute(co, "SELECT CONNID FROM SFLIGHT INTO @RETVAL WHERE SEATSOCC > @MAX", out parameters);
                Assert.Equal("0402", Convert.ToString(Assert.Single(table.Rows.Cast<DataRow>())["CONNID"]));
                // When a script writes RETVAL, the returned table is the same object as the
                // @RETVAL parameter's value.
                Assert.Same(table, parameters["@RETVAL"].Value);

                // A saved parameter with an unmappable type makes Execute throw, even though this
                // script never reads @MAX.
                Parameter.List["MAX"] = new Parameter("DATE", "today");
                Assert.Equal("Unknown data type.", Assert.Throws<InvalidOperationException>(() => XtractQLHelper.Execute(co, "SELECT * FROM SCARR", out parameters)).Message);
            }
            finally
            {
                // Clearing and saving in finally leaves an empty persisted list even when an
                // assertion fails.
                Parameter.List.Clear();
                Parameter.SaveList();
            }
        }

        [Fact]
        public void TestConnection_ReportsTheLogonErrorOfAWrongPassword()
        {
            Connection co = new Connection { Host = "localhost", SystemNumber = "00", Client = "800", Language = "EN", Username = "ECSUSER", Password = "wrong" };
            // A wrong password surfaces as the logon ERPException, whose message mentions the
            // password. With the right one, TestConnection returns without throwing.
            ERPException error = Assert.Throws<ERPException>(() => XtractQLHelper.TestConnection(co));
            Assert.Contains("password", error.Message, StringComparison.OrdinalIgnoreCase);

            co.Password = "Welcome1";
            XtractQLHelper.TestConnection(co);
        }
    }
}
