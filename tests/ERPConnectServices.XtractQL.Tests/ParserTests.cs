/*
 * Tests the XtractQL Tokenizer and Parser on text alone, with no SAP connection. Parse runs a
 * Parser over a Tokenizer and returns the Result's list of command objects, one per statement.
 * ParseOne also asserts that there is exactly one command and that it has the given type. The
 * tests check token kinds and values, the properties filled on Select, Function, MDX and Describe
 * commands, and the exact XQLException messages for malformed text and bad syntax.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ERPConnectServices.XtractQL;
using Xunit;

namespace ERPConnectServices.XtractQL.Tests
{
    public class ParserTests
    {
        private static ArrayList Parse(string text)
        {
            // The Parser pulls its tokens from the Tokenizer, so lexical errors surface from Parse
            // as well.
            Parser parser = new Parser(new Tokenizer(text));
            parser.Parse();
            return parser.Result.Commands;
        }

        private static T ParseOne<T>(string text)
        {
            ArrayList commands = Parse(text);
            Assert.Single(commands);
            return Assert.IsType<T>(commands[0]);
        }

        [Fact]
        public void Tokenizer_ReadsKeywordsOperatorsLiteralsCommentsAndVariables()
        {
            Tokenizer tokenizer = new Tokenizer("select x <> 'it''s' // note\n AND y LE -3.5 /* block */ [a]]b] |MDX| @var-1 12 422.94;");
            List<Token> tokens = new List<Token>();
            // Peek returns the first token without consuming it, so the loop's first Next still
            // yields Select.
            Assert.Equal(TokenKind.Select, tokenizer.Peek().Type);
            for (Token token = tokenizer.Next(); token.Type != TokenKind.EOT; token = tokenizer.Next())
                tokens.Add(token);

            // <> is read as NotEqual, and LE as LessThanOrEqual. -3.5 and 422.94 are Number while
            // 12 is Integer, and comments produce no tokens.
            Assert.Equal("Select Identifier NotEqual String And Identifier LessThanOrEqual Number StringPassThrough StringPassThrough Variable Integer Number Semikolon",
                string.Join(" ", tokens.Select(t => t.Type)));
            // Keywords keep their written case, strings lose their quotes, <> takes the value NE,
            // variables lose the @, and the final semicolon token has a null value.
            Assert.Equal(new[] { "select", "x", "NE", "it's", "AND", "y", "LE", "-3.5", "a]b", "MDX", "var-1", "12", "422.94", null }, tokens.Select(t => t.Value));
        }

        [Theory]
        [InlineData("SELECT * FROM 'T001", "String or pass-through text must be ended within the same line.")]
        [InlineData("SELECT a ! b", "Expected '=' after '!'.")]
        [InlineData("/* open", "Comments must end with '*/'.")]
        [InlineData("SELECT a / b", "Comments must begin with '//' or '/*'.")]
        [InlineData("SELECT # FROM T", "Unrecognized character (\"#\") found near \"SELECT ## FROM T\".")]
        public void Tokenizer_RejectsMalformedText(string text, string message)
        {
            XQLException error = Assert.Throws<XQLException>(() => Parse(text));
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void Parser_ReadsTableSelect()
        {
            // A table SELECT with every optional clause: TOP, SKIP, an alias, INTO, a nested WHERE
            // and WITH-OPTIONS.
            Select select = ParseOne<Select>(
                "SELECT TOP 10 SKIP 2 MANDT, BUKRS AS CODE FROM TABLE T001 INTO @T " +
                "WHERE bukrs = @B AND (land1 IN ('DE', 'US') OR butxt NOT LIKE 'A%' OR ort01 IS NOT NULL) " +
                "WITH-OPTIONS (customfunctionname = 'Z_READ')");

            Assert.Equal(Select.Types.Table, select.Type);
            Assert.Equal("T001", select.Name);
            Assert.Equal("T", select.Into);
            Assert.Equal(10, select.Top);
            Assert.Equal(2, select.Skip);
            // Fields keeps the source names and FieldsAs the output names. An unaliased field
            // appears under its own name in both.
            Assert.Equal(new[] { "MANDT", "BUKRS" }, select.Fields.Cast<string>());
            Assert.Equal(new[] { "MANDT", "CODE" }, select.FieldsAs.Cast<string>());
            // The WHERE clause is rebuilt rather than copied: names are upper-cased and
            // parentheses get spaces. The variable becomes a quoted '@B' placeholder, and its name
            // is listed separately for binding.
            Assert.Equal("BUKRS = '@B' AND ( LAND1 IN ('DE', 'US') OR BUTXT NOT LIKE 'A%' OR ORT01 IS NOT NULL )", select.WhereClause);
            Assert.Equal(new[] { "B" }, select.WhereClauseVariables.Cast<string>());
            // Option keys are stored upper-cased, so the lower-case key in the text is found as
            // CUSTOMFUNCTIONNAME.
            Assert.Equal("Z_READ", select.WithOptions["CUSTOMFUNCTIONNAME"]);
        }

        [Fact]
        public void Parser_ReadsQueryAndBWQuerySelects()
        {
            // For QUERY and BWQUERY sources, the comma-separated WHERE conditions become ranges
            // per selection field instead of a text clause, and USING names a variant.
            ArrayList commands = Parse(
                "SELECT TOP 5 MATNR FROM QUERY 'G|GROUP|QUERY' WHERE SP$00001 IN ((I, EQ, 'A'), (E, BT, @LOW, 'Z')), WERKS BETWEEN '1000' AND '2000', MTART = 'FERT' USING 'VAR1';" +
                "SELECT REGION, REGION-TEXT, AMOUNT FROM BWQUERY 'CUBE/QUERY' INTO @BW WHERE VAR_YEAR >= '2020'");

            Select query = Assert.IsType<Select>(commands[0]);
            Assert.Equal(Select.Types.Query, query.Type);
            Assert.Equal("G|GROUP|QUERY", query.Name);
            Assert.Equal("VAR1", query.Variant);
            // Ranges maps a field name to an ArrayList of Range objects, one per tuple of the IN
            // list. (E, BT, @LOW, 'Z') becomes an exclude-between range whose low value keeps the
            // @ of its variable.
            ArrayList ranges = (ArrayList)query.Ranges["SP$00001"];
            Range excluded = (Range)ranges[1];
            Assert.Equal(2, ranges.Count);
            Assert.Equal(new object[] { Range.Signs.Exclude, Range.Options.BT, "@LOW", "Z" }, new object[] { excluded.Sign, excluded.Option, excluded.LowValue, excluded.HighValue });
            Range between = (Range)((ArrayList)query.Ranges["WERKS"])[0];
            // BETWEEN ... AND gives an include BT range, and a plain = gives EQ.
            Assert.Equal(new object[] { Range.Signs.Include, Range.Options.BT, "1000", "2000" }, new object[] { between.Sign, between.Option, between.LowValue, between.HighValue });
            Assert.Equal(Range.Options.EQ, ((Range)((ArrayList)query.Ranges["MTART"])[0]).Option);

            Select bw = Assert.IsType<Select>(commands[1]);
            Assert.Equal(Select.Types.QueryBW, bw.Type);
            Assert.Equal("BW", bw.Into);
            // BW field names may contain a hyphen, as in REGION-TEXT, and still count as one
            // field.
            Assert.Equal(new[] { "REGION", "REGION-TEXT", "AMOUNT" }, bw.Fields.Cast<string>());
            // >= maps to the GE option.
            Assert.Equal(Range.Options.GE, ((Range)((ArrayList)bw.Ranges["VAR_YEAR"])[0]).Option);
        }

        [Fact]
        public void Parser_ReadsFunctionAndMDXExecutes()
        {
            // Exports take strings, numbers or variables, and NAME-FIELD addresses one field of a
            // structure. Imports read into variables. Tables take an inline table, a variable, or
            // only an INTO target.
            ArrayList commands = Parse(
                "EXECUTE FUNCTION 'BAPI_X' EXPORTS NAME = 'A', COUNT = 3, ADDRESS-CITY = @CITY " +
                "IMPORTS @RC = RETURN-TYPE, @OUT = RESULT " +
                "TABLES ITEMS = ((ID, TEXT) ('1', 'one'), ('2', 'two')), LINES = @LINES INTO @L, MESSAGES INTO @RETVAL;" +
                "EXECUTE MDX [SELECT [Measures]].MEMBERS ON COLUMNS FROM [CUBE]]] INTO @M");

            Function function = Assert.IsType<Function>(commands[0]);
            Assert.Equal("BAPI_X", function.Name);
            FunctionParameter name = (FunctionParameter)function.Exports["NAME"];
            FunctionParameter city = (FunctionParameter)function.Exports["ADDRESS-CITY"];
            Assert.Equal("A", name.Scalar);
            Assert.Equal("3", ((FunctionParameter)function.Exports["COUNT"]).Scalar);
            // ADDRESS-CITY splits into parameter ADDRESS and element CITY, and the variable name
            // is CITY without the @.
            Assert.Equal(new[] { "ADDRESS", "CITY", "CITY" }, new[] { city.Name, city.Element, city.Variable });
            FunctionParameter rc = (FunctionParameter)function.Imports["RETURN-TYPE"];
            // Imports are keyed by the SAP side, RETURN-TYPE, and Into holds the target variable
            // RC.
            Assert.Equal(new[] { "RETURN", "TYPE", "RC" }, new[] { rc.Name, rc.Element, rc.Into });
            // The inline table ((ID, TEXT) (...), (...)) becomes a DataTable with those columns
            // and one row per value tuple.
            DataTable items = (DataTable)((FunctionParameter)function.Tables["ITEMS"]).Table;
            Assert.Equal(new[] { "ID", "TEXT" }, items.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("two", items.Rows[1]["TEXT"]);
            // LINES = @LINES INTO @L passes the variable LINES in and writes the returned table to
            // L.
            Assert.Equal(new[] { "LINES", "L" }, new[] { ((FunctionParameter)function.Tables["LINES"]).Variable, ((FunctionParameter)function.Tables["LINES"]).Into });
            Assert.Equal("RETVAL", ((FunctionParameter)function.Tables["MESSAGES"]).Into);

            MDX mdx = Assert.IsType<MDX>(commands[1]);
            // The bracketed pass-through text loses its outer brackets and turns each ]] into ].
            Assert.Equal("SELECT [Measures].MEMBERS ON COLUMNS FROM [CUBE]", mdx.Query);
            Assert.Equal("M", mdx.Into);
        }

        /// <summary>
        /// Parsed values are normalized: the workspace 'g' reads as GLOBAL, and hyphenated GET
        /// targets such as SELECTION-PARAMETERS lose the hyphen.
        /// </summary>
        [Theory]
        [InlineData("DESCRIBE TABLE 'T001' GET FIELDS INTO @F", "Table", "Table", "T001")]
        [InlineData("DESCRIBE TABLE CATALOG WHERE TABLENAME LIKE 'T0*'", "TableCatalog", "TableWhereName", "T0*")]
        [InlineData("DESCRIBE QUERY 'G|GROUP|Q' GET SELECTION-PARAMETERS", "Query", "QueryGet", "SELECTIONPARAMETERS")]
        [InlineData("DESCRIBE QUERY CATALOG WHERE WORKSPACE = 'g', QUERYNAME LIKE 'Z*'", "QueryCatalog", "QueryWorkSpace", "GLOBAL")]
        [InlineData("DESCRIBE QUERY USERGROUP WHERE WORKSPACE = 'STANDARD'", "QueryUserGroup", "QueryWorkSpace", "STANDARD")]
        [InlineData("DESCRIBE BWQUERY 'CUBE' GET DIMENSIONS-PROPERTIES OF 'REGION'", "QueryBW", "QueryBWDimensionProperty", "REGION")]
        [InlineData("DESCRIBE BWQUERY CATALOG WHERE CUBENAME = 'CUBE'", "QueryBWCatalog", "QueryBWName", "CUBE")]
        [InlineData("DESCRIBE FUNCTION 'BAPI_X' GET TABLES-DATATABLE OF 'ITEMS'", "Function", "FunctionGet", "TABLESDATATABLE")]
        [InlineData("DESCRIBE FUNCTION CATALOG WHERE FUNCTIONNAME LIKE 'BAPI*'", "FunctionCatalog", "FunctionName", "BAPI*")]
        [InlineData("DESCRIBE STRUCTURE 'BAPIRET2'", "Structure", "Structure", "BAPIRET2")]
        public void Parser_ReadsEachDescribe(string text, string type, string property, string value)
        {
            // Each DESCRIBE form sets Type and one property named by the case. The property is
            // read by reflection so that one test covers every form.
            Describe describe = ParseOne<Describe>(text);
            Assert.Equal(type, describe.Type.ToString());
            Assert.Equal(value, typeof(Describe).GetProperty(property).GetValue(describe));
        }

        /// <summary>
        /// Each case breaks one syntax rule, and its message is matched exactly.
        /// </summary>
        [Theory]
        [InlineData("SELECT * FROM T001 SELECT * FROM T002", "SELECT command must end with a semikolon (;).")]
        [InlineData("UPDATE T001", "Incorrect token 'UPDATE' found, expected SELECT or EXECUTE command.")]
        [InlineData("SELECT TOP 0 * FROM T001", "Value for TOP definition must be an integer greather than zero.")]
        [InlineData("SELECT TOP 5 SKIP 1 * FROM QUERY 'G|A|B'", "SKIP definition is not allowed for SELECT-QUERY command.")]
        [InlineData("SELECT * FROM T001 WITH-OPTIONS (ROWS = '5')", "Setting key 'ROWS' is not valid for WITH clause of SELECT-TABLE command 'T001'.")]
        [InlineData("EXECUTE FUNCTION 'F' IMPORTS @A = X IMPORTS @B = Y", "Section IMPORTING for EXECUTE command 'F' cannot be defined more than once.")]
        [InlineData("EXECUTE FUNCTION 'F' EXPORTS A = B", "Assigned export parameter 'A' for EXECUTE command 'F' must be either string, number or variable.")]
        [InlineData("EXECUTE FUNCTION 'F' TABLES T = ((A) ('1', '2'))", "Number of defined columns and values for parameter 'T' and EXECUTE command 'F' are not matching.")]
        [InlineData("EXECUTE MDX 'SELECT'", "EXECUTE MDX command is not defined correctly.")]
        [InlineData("DESCRIBE QUERY CATALOG WHERE WORKSPACE = 'X'", "DESCRIBE QUERY CATALOG command is not defined correctly.")]
        public void Parser_ReportsSyntaxErrors(string text, string message)
        {
            XQLException error = Assert.Throws<XQLException>(() => Parse(text));
            Assert.Equal(message, error.Message);
        }
    }
}
