/*
 * Runs an XtractQL statement, given as text or already parsed, against an R/3 connection through
 * the ERPConnect library and gathers all results in one XQLData collection. Execute parses the
 * text when it is present, checks that a connection and at least one command exist, and opens the
 * connection or confirms with Ping that it is already open. It then passes each command in order
 * to the executor for its kind: MDX, function call, DESCRIBE, or a SELECT run as a query-catalog
 * query, a BW query or a table read. Executors read @-named inputs from the shared XQLData and
 * write their output back into it, mostly under the INTO name or RETVAL, so a later command can
 * use or overwrite an earlier result. Validation failures go through Abort, which always throws
 * XQLException, and ERPConnect errors are rewrapped as XQLException.
 */
namespace ERPConnectServices.XtractQL {
    using System;
    using ERPConnect;
    
    /// <summary>
    /// XQL Runtime Engine for executing SAP R/3 functions from an XtractQL statement.
    /// All function modules exposed by the SAP R/3 system can be invoked using this class.
    /// </summary>
    internal sealed class XQL {
        
        /// <summary>
        /// Connection on which every command of an Execute call runs; Execute aborts while it is
        /// null.
        /// </summary>
        private ERPConnect.R3Connection _connection;
        
        private XQLData _data;
        
        /// <summary>
        /// This property is used to exchange the ERPConnect R/3 Connection.
        /// </summary>
        public ERPConnect.R3Connection Connection {
            get {
                return this._connection;
            }
            set {
                // The connection may be swapped between Execute calls; each Execute reads this
                // property once at its start.
                this._connection = value;
            }
        }
        
        /// <summary>
        /// This property is used to retrieve the results of the XtractQL statement.
        /// </summary>
        public XQLData Data {
            get {
                // Only a getter: the collection reference is set in the constructors, while its
                // entries change with every Execute.
                return this._data;
            }
        }
        
        /// <summary>
        /// Ctor
        /// </summary>
        public XQL() {
            // With no connection, Execute aborts with "No connection data defined." until
            // Connection is assigned.
            this._connection = null;
            // Starts with an empty collection, so a statement that refers to an @variable aborts
            // unless that entry is added to Data first.
            this._data = new XQLData();
        }
        
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection object.
        /// ERPConnect is using this connection to interact with the R/3 system.</param>
        public XQL(ERPConnect.R3Connection connection) {
            this._connection = connection;
            // Results of the first Execute land in this new, initially empty collection.
            this._data = new XQLData();
        }
        
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection object to interact with the R/3 system.</param>
        /// <param name="data">A XQLData object containing parameters that are exchanged as function
        /// import, changing or table parameter referenced by the XtractQL statement. In the XtractQL
        /// script data is accessible through using @ + PARAMETERNAME as a placeholder.</param>
        public XQL(ERPConnect.R3Connection connection, XQLData data) {
            this._connection = connection;
            // Inputs are looked up in, and results written into, the collection passed here.
            this._data = data;
        }
        
        /// <summary>
        /// This method executes an XtractQL statement.
        /// </summary>
        /// <param name="query">XtractQL statement.</param>
        public void Execute(string query) {
            // Public entry point: passing true makes the engine open the connection itself and
            // close it afterwards.
            this.Execute(query, null, true);
        }
        
        /// <summary>
        /// This method executes an XtractQL statement.
        /// </summary>
        /// <param name="query">XtractQL statement.</param>
        internal void Execute(string query, bool handleConnection) {
            // With handleConnection false the caller must already have opened the connection;
            // Execute only checks it with Ping and never closes it.
            this.Execute(query, null, handleConnection);
        }
        
        /// <summary>
        /// This method executes an XtractQL statemnt object.
        /// </summary>
        /// <param name="parserResult">XtractQL object that is representation of a XtractQL statement.</param>
        internal void Execute(ParserResult parserResult, bool handleConnection) {
            // Runs an already parsed statement, so no tokenizing or parsing is done for this call.
            this.Execute(null, parserResult, handleConnection);
        }
        
        /// <summary>
        /// This method executes an XtractQL statement or statement object.
        /// </summary>
        /// <param name="query">XtractQL statement.</param>
        /// <param name="parserResult">XtractQL object that is representation of a XtractQL statement.</param>
        private void Execute(string query, ParserResult parserResult, bool handleConnection) {
            // Only ERPConnect.ERPException is caught and rewrapped; XQLException,
            // ArgumentNullException and InvalidOperationException propagate unchanged.
            try {
                // At least one source is required: a null or empty query together with a null
                // parserResult throws ArgumentNullException naming query.
                if (string.IsNullOrEmpty(query) && (parserResult == null)) {
                    throw new System.ArgumentNullException("query");
                }
                ParserResult statement;
                // A non-empty query takes precedence; parserResult is used only when query is null
                // or empty.
                if (string.IsNullOrEmpty(query)) {
                    statement = parserResult;
                }
                else {
                    // The text goes through Tokenizer and then Parser; Parse must run before
                    // Result is read.
                    Tokenizer tokenizer = new Tokenizer(query);
                    Parser parser = new Parser(tokenizer);
                    parser.Parse();
                    statement = parser.Result;
                }
                // Read once into a local, so the same connection object is opened, used for every
                // command and closed.
                ERPConnect.R3Connection myConnection = this.Connection;
                if ((myConnection == null)) {
                    this.Abort("No connection data defined.");
                }
                // A statement with a null or empty command list is rejected before any connection
                // is opened.
                if (((statement.Commands == null) 
                            || (statement.Commands.Count == 0))) {
                    this.Abort("No SELECT or EXECUTE commands are defined.");
                }
                if (handleConnection) {
                    // Opened here only when the engine manages the connection; the finally block
                    // below closes it.
                    myConnection.Open();
                }
                else {
                    // In borrowed-connection mode a failed Ping stops the run with
                    // InvalidOperationException rather than opening the connection.
                    if (!myConnection.Ping()) {
                        throw new System.InvalidOperationException("The parameter \'handleConnection\' is set to false and the" +
                                " given R3 connection is not in open status (XtractQL.Execute)");
                    }
                }
                try {
                // Commands run in parse order on one connection and one data collection, so a
                // command can read a value an earlier one stored, for example a table used as a
                // TABLES input.
                foreach (object cmd in statement.Commands) {
                    // Each as-cast yields null when cmd is not of that type, and the checks below
                    // try MDX, then Function, then Describe.
                    MDX mdx = (cmd as MDX);
                    Function exec = (cmd as Function);
                    Describe descr = (cmd as Describe);
                    if ((mdx != null)) {
                        this.ExecuteMDX(myConnection, mdx);
                    }
                    else {
                        if ((exec != null)) {
                            this.ExecuteFunction(myConnection, exec);
                        }
                        else {
                            if ((descr != null)) {
                                this.ExecuteDescribe(myConnection, descr);
                            }
                            else {
                                // Any command that is none of the three is taken as a Select; this
                                // is a direct cast, so a command of another type throws
                                // InvalidCastException.
                                Select select = ((Select)(cmd));
                                if ((select.Type == Select.Types.Query)) {
                                    this.ExecuteQuery(myConnection, select);
                                }
                                else {
                                    if ((select.Type == Select.Types.QueryBW)) {
                                        this.ExecuteQueryBW(myConnection, select);
                                    }
                                    else {
                                        // Any Select type other than Query and QueryBW is
                                        // run as a table read.
                                        this.ExecuteTable(myConnection, select);
                                    }
                                }
                            }
                        }
                    }
                }
                }
                finally {
                // Runs whether or not a command fails, so a self-managed connection is closed.
                if ((handleConnection && myConnection.Ping())) {
                    // Closes only a connection this call opened; Ping keeps it from calling Close
                    // on a connection that is no longer reachable.
                    myConnection.Close();
                }
                }
            }
            catch (ERPConnect.ERPException erpEx) {
                // The ERPException becomes the InnerException, and its message is reused
                // unchanged.
                throw new XQLException(erpEx.Message, erpEx);
            }
        }
        
        /// <summary>
        /// This method executes a query catalog defined select.
        /// </summary>
        /// <param name="connection">R/3 connection object to interact with the R/3 system.</param>
        /// <param name="select">Select statement.</param>
        private void ExecuteQuery(ERPConnect.R3Connection connection, Select select) {
            // The SELECT name packs workspace, user group and query name into three '|'-separated
            // parts; for example "S|GRP1|Q1" gives the standard workspace, user group GRP1 and
            // query Q1.
            string[] queryNameParts = select.Name.Split('|');
            // Exactly three parts are required, so "G|Q1" or "G|A|B|C" aborts.
            if ((queryNameParts.Length != 3)) {
                this.Abort("Name of SELECT-QUERY \'{0}\' is not defined correctly.", select.Name);
            }
            // The workspace letter is compared exactly, so only upper-case G or S passes.
            if ((queryNameParts[0] != "G") 
                        && (queryNameParts[0] != "S")) {
                this.Abort("Work space of SELECT-QUERY \'{0}\' must be either \'G\' for global workspace or \'S\' f" +
                        "or standard workspace.", select.Name);
            }
            ERPConnect.Queries.WorkSpace ws = ((queryNameParts[0] == "G") ? ERPConnect.Queries.WorkSpace.Global : ERPConnect.Queries.WorkSpace.Standard);
            string userGroup = queryNameParts[1];
            string queryName = queryNameParts[2];
            // Loads the query definition; its Fields and SelectionParameters are used below before
            // any data is fetched.
            ERPConnect.Queries.Query query = connection.CreateQuery(ws, userGroup, queryName);
            // Maps each requested field name to its position in query.Fields; those positions
            // decide later which result columns are kept.
            System.Collections.Hashtable outputFieldIndexes = new System.Collections.Hashtable();
            // Filled only when no field list is given, holding every field name in metadata order
            // for the final positional rename.
            System.Collections.Specialized.StringCollection fieldNames = new System.Collections.Specialized.StringCollection();
            if ((select.Fields.Count > 0)) {
                foreach (string field in select.Fields) {
                    bool found = false;
                    int i = 0;
                    // Case-sensitive match against metadata names; i counts positions in
                    // query.Fields and so gives the result column index of the matching field.
                    foreach (ERPConnect.Queries.QueryField queryField in query.Fields) {
                        if ((string.Compare(queryField.Name, field, false) == 0)) {
                            // A field listed twice in the SELECT aborts instead of producing two
                            // columns.
                            if (outputFieldIndexes.ContainsKey(field)) {
                                this.Abort("Output field \'{0}\' is defined multiple for SELECT-QUERY \'{1}\'.", field, select.Name);
                            }
                            outputFieldIndexes.Add(field, i);
                            found = true;
                            break;
                        }
                        i = (i + 1);
                    }
                    // A requested field missing from the query's metadata aborts the whole
                    // statement.
                    if (!found) {
                        this.Abort("Output field \'{0}\' does not exist for SELECT-QUERY \'{1}\'.", field, select.Name);
                    }
                }
            }
            else {
                foreach (ERPConnect.Queries.QueryField queryField in query.Fields) {
                    fieldNames.Add(queryField.Name);
                }
            }
            // Ranges maps a name to a list of Range entries; each entry is added to every
            // selection parameter whose FieldName or Name equals the key, compared
            // case-sensitively, and a key matching no parameter adds nothing.
            foreach (System.Collections.DictionaryEntry range in select.Ranges) {
                string key = range.Key.ToString();
                foreach (Range range2 in ((System.Collections.ArrayList)(range.Value))) {
                    Range innerRange = ((Range)(range2));
                    foreach (ERPConnect.Queries.QuerySelectionParameter param in query.SelectionParameters) {
                        if (((string.Compare(param.FieldName, key, false) == 0) 
                                    || (string.Compare(param.Name, key, false) == 0))) {
                            // Both bounds pass through PrepareRangeValue, so "@NAME" is replaced
                            // by the value stored under NAME in Data.
                            param.AddRange(this.ToSign(innerRange.Sign), this.ToRangeOption(innerRange.Option), this.PrepareRangeValue(select.Name, innerRange.LowValue), this.PrepareRangeValue(select.Name, innerRange.HighValue));
                        }
                    }
                }
            }
            // A variant is set only when one is named; otherwise the query runs with the variant
            // it already has.
            if (!string.IsNullOrEmpty(select.Variant)) {
                query.Variant = select.Variant;
            }
            // A Top of 0 means no limit: Top 0 gives int.MaxValue rows, while Top 100 gives 100.
            query.MaxRows = ((select.Top == 0) ? int.MaxValue : select.Top);
            query.Execute();
            // The result goes under the INTO name, or RETVAL when none was given.
            string into = (string.IsNullOrEmpty(select.Into) ? "RETVAL" : select.Into);
            this.TransmitIntoOutput(into, query.Result);
            // The renames and removals below act on the table fetched back from Data under the
            // same key.
            System.Data.DataTable result = ((System.Data.DataTable)(this._data[into]));
            // Example: metadata fields A, B, C with SELECT C AS X, A AS Y give indexes {C:2, A:0};
            // column 2 becomes X and column 0 becomes Y, column 1 is removed, and X and Y are then
            // set to ordinals 0 and 1.
            if ((select.Fields.Count > 0)) {
                System.Collections.ArrayList toRemove = new System.Collections.ArrayList();
                System.Collections.Hashtable fieldOrdering = new System.Collections.Hashtable();
                for (int i = 0; (i < select.Fields.Count); i = (i + 1)) {
                    // Each selected column, found by its metadata position, takes the alias at the
                    // same index in FieldsAs.
                    result.Columns[((int)(outputFieldIndexes[select.Fields[i]]))].ColumnName = select.FieldsAs[i];
                }
                // Columns whose index is not among the selected positions are collected first and
                // removed afterwards, so removals do not shift the indexes being tested.
                for (int i = 0; (i < result.Columns.Count); i = (i + 1)) {
                    if (!outputFieldIndexes.ContainsValue(i)) {
                        toRemove.Add(result.Columns[i]);
                    }
                }
                foreach (System.Data.DataColumn dc in toRemove) {
                    // Columns that DataColumnCollection.CanRemove rejects, for example those tied
                    // to a constraint, stay in the table.
                    if (result.Columns.CanRemove(dc)) {
                        result.Columns.Remove(dc);
                    }
                }
                // Each remaining column is then moved to its alias's position in FieldsAs, so the
                // output follows the order written in the SELECT.
                foreach (System.Data.DataColumn dc in result.Columns) {
                    fieldOrdering.Add(dc.ColumnName, select.FieldsAs.IndexOf(dc.ColumnName));
                }
                foreach (System.Collections.DictionaryEntry de in fieldOrdering) {
                    result.Columns[de.Key.ToString()].SetOrdinal(((int)(de.Value)));
                }
            }
            else {
                // Without a field list every column is kept and renamed by position to its
                // metadata name; a count mismatch aborts instead of labelling columns wrongly.
                if ((fieldNames.Count != result.Columns.Count)) {
                    this.Abort("The number of fields in the meta data is not matching the number of columns" +
                            " in the result data table for SELECT-QUERY \'{0}\'.", select.Name);
                }
                int i = 0;
                foreach (string name in fieldNames) {
                    result.Columns[i++].ColumnName = name;
                }
            }
        }

        private string PrepareRangeValue(string query, string value) {
            if ((value == null)) {
                return string.Empty;
            }
            // Only a leading @ marks a variable, so "A@B" is used literally.
            if (!value.StartsWith("@")) {
                return value;
            }
            string variable = value.Substring(1);
            if (this._data.ContainsKey(variable)) {
                return (this._data[variable] ?? string.Empty).ToString();
            }
            // A variable missing from Data aborts, and the message shows the name with its @
            // prefix.
            this.Abort("Defined variable \'{0}\' not found in passed parameter collection for SELECT-QUERY" +
                      " \'{1}\'.", value, query);
            // Never reached, since Abort always throws, but it keeps every path returning a value.
            return string.Empty;
        }

        
        /// <summary>
        /// This method exectues a BW query defined select.
        /// </summary>
        /// <param name="connection">R/3 connection object to interact with the R/3 system.</param>
        /// <param name="select">Select statement.</param>
        private void ExecuteQueryBW(ERPConnect.R3Connection connection, Select select) {
            // The SELECT name goes to CreateBWCube unchanged; no '|' splitting applies on this
            // path.
            ERPConnect.BW.BWCube myCube = connection.CreateBWCube(select.Name);
            // Three ordered maps from requested field to alias, kept apart because result columns
            // are renamed group by group: dimensions, then properties, then measures.
            System.Collections.Specialized.OrderedDictionary dimensionFields = new System.Collections.Specialized.OrderedDictionary();
            System.Collections.Specialized.OrderedDictionary propertyFields = new System.Collections.Specialized.OrderedDictionary();
            System.Collections.Specialized.OrderedDictionary measureFields = new System.Collections.Specialized.OrderedDictionary();
            // With no field list every dimension and measure is selected for the flat MDX result,
            // and the columns keep the names the cube returns.
            if ((select.Fields.Count == 0)) {
                foreach (ERPConnect.BW.Dimension dim in myCube.Dimensions) {
                    dim.SelectForFlatMDX = true;
                }
                foreach (ERPConnect.BW.Dimension dim in myCube.Measures) {
                    dim.SelectForFlatMDX = true;
                }
            }
            else {
                // pos is the index into select.Fields, so the matching alias is read from FieldsAs
                // at the same index.
                int pos = 0;
                foreach (string field in select.Fields) {
                    bool found = false;
                    foreach (ERPConnect.BW.Dimension dim in myCube.Dimensions) {
                        // A field is DIM, DIM-PROP or DIM.PROP; for example "D1.P2" splits into
                        // "D1" and "P2", and only the first part is compared with dimension names.
                        string[] parts = field.Split('-', '.');
                        if ((string.Compare(dim.Name, parts[0], false) == 0)) {
                            // A field with no separator selects the whole dimension.
                            if ((parts.Length == 1)) {
                                if (dimensionFields.Contains(field)) {
                                    this.Abort("Output field \'{0}\' is defined multiple for SELECT-BWQUERY \'{1}\'.", field, select.Name);
                                }
                                dimensionFields.Add(field, select.FieldsAs[pos]);
                                dim.SelectForFlatMDX = true;
                                found = true;
                                break;
                            }
                            else {
                                foreach (ERPConnect.BW.Property prop in dim.Properties) {
                                    // Property names are compared with square brackets trimmed, so
                                    // "[P2]" matches "P2"; the comparison is case-sensitive.
                                    if ((string.Compare(prop.Name.Trim("[]".ToCharArray()), parts[1], false) == 0)) {
                                        if (propertyFields.Contains(field)) {
                                            Abort("Output field \'{0}\' is defined multiple for SELECT-BWQUERY \'{1}\'.", field, select.Name);
                                        }
                                        propertyFields.Add(field, select.FieldsAs[pos]);
                                        prop.SelectForFlatMDX = true;
                                        found = true;
                                        break;
                                    }
                                }
                                // The search stops at the first dimension with a matching name
                                // even if no property matched; found then stays false and the
                                // measure search below runs with the full field text.
                                break;
                            }
                        }
                    }
                    if (!found) {
                        // Measures are compared against the whole field text, not the split parts.
                        foreach (ERPConnect.BW.Dimension dim in myCube.Measures) {
                            if ((string.Compare(dim.Name, field, false) == 0)) {
                                if (measureFields.Contains(field)) {
                                    this.Abort("Output field \'{0}\' is defined multiple for SELECT-BWQUERY \'{1}\'.", field, select.Name);
                                }
                                measureFields.Add(field, select.FieldsAs[pos]);
                                dim.SelectForFlatMDX = true;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found) {
                        // A field that matches no dimension, property or measure aborts.
                        this.Abort("Dimension, property or measure \'{0}\' does not exist for SELECT-BWQUERY \'{1}\'.", field, select.Name);
                    }
                    pos = (pos + 1);
                }
            }
            // Each range key must name a cube variable, and the variable's selection type decides
            // how its list of Range entries is applied.
            foreach (System.Collections.DictionaryEntry range in select.Ranges) {
                bool found = false;
                // Stays empty when no variable has the key's name, so the abort message then shows
                // an empty selection type.
                string selectionType = string.Empty;
                string key = range.Key.ToString();
                System.Collections.ArrayList ranges = ((System.Collections.ArrayList)(range.Value));
                foreach (ERPConnect.BW.BWVariable variable in myCube.Variables) {
                    if ((string.Compare(key, variable.Name, false) == 0)) {
                        selectionType = variable.SelectionType.ToString();
                        // A selection type other than Single, Interval or Complex leaves found
                        // false and also ends in the abort below.
                        switch (variable.SelectionType) {
                            case ERPConnect.BW.BWVariableSelectionType.Single:
                                found = this.PrepareForSelectionTypeSingle(variable, ranges);
                                break;
                            case ERPConnect.BW.BWVariableSelectionType.Interval:
                                found = this.PrepareForSelectionTypeInterval(variable, ranges);
                                break;
                            case ERPConnect.BW.BWVariableSelectionType.Complex:
                                found = this.PrepareForSelectionTypeComplex(variable, ranges);
                                break;
                        }
                        // Only the first variable with a matching name is used.
                        break;
                    }
                }
                if (!found) {
                    this.Abort("Variable definition \'{0}\' for SELECT-BWQUERY \'{1}\' is not valid because of se" +
                            "lection type \'{2}\'.", range.Key.ToString(), select.Name, selectionType);
                }
            }
            // Runs the cube only after all dimension, property, measure and variable choices above
            // have been applied.
            System.Data.DataTable retVal = myCube.Execute();
            string into = (string.IsNullOrEmpty(select.Into) ? "RETVAL" : select.Into);
            this.TransmitIntoOutput(into, retVal);
            // Columns are renamed by position: requested dimensions first, then properties, then
            // measures, each group in request order, and then reordered by FieldsAs. Example:
            // SELECT M1 AS a, D1 AS b names the first column b and the second a, after which a
            // moves to 0 and b to 1.
            if ((select.Fields.Count > 0)) {
                System.Data.DataTable result = ((System.Data.DataTable)(this._data[into]));
                int i = 0;
                System.Collections.Hashtable fieldOrdering = new System.Collections.Hashtable();
                foreach (System.Collections.DictionaryEntry dimension in dimensionFields) {
                    result.Columns[i++].ColumnName = dimension.Value.ToString();
                }
                foreach (System.Collections.DictionaryEntry dimension in propertyFields) {
                    result.Columns[i++].ColumnName = dimension.Value.ToString();
                }
                foreach (System.Collections.DictionaryEntry dimension in measureFields) {
                    result.Columns[i++].ColumnName = dimension.Value.ToString();
                }
                foreach (System.Data.DataColumn column in result.Columns) {
                    fieldOrdering.Add(column.ColumnName, select.FieldsAs.IndexOf(column.ColumnName));
                }
                foreach (System.Collections.DictionaryEntry de in fieldOrdering) {
                    result.Columns[de.Key.ToString()].SetOrdinal(((int)(de.Value)));
                }
            }
        }
        
        /// <summary>
        /// This is a helping method for preparing a variable that has the selection type 'Single'.
        /// </summary>
        /// <param name="variable">BW variable object</param>
        /// <param name="ranges">Ranges array.</param>
        /// <returns>True is variable is set correctly.</returns>
        private bool PrepareForSelectionTypeSingle(ERPConnect.BW.BWVariable variable, System.Collections.ArrayList ranges) {
            // Requires exactly one range whose option is EQ, NE, GE, GT, LE or LT; any other
            // option, or a count other than one, returns false and the caller aborts.
            if ((ranges.Count == 1)) {
                Range range = ((Range)(ranges[0]));
                if (((range.Option == Range.Options.EQ) 
                            || ((range.Option == Range.Options.NE) 
                            || ((range.Option == Range.Options.GE) 
                            || ((range.Option == Range.Options.GT) 
                            || ((range.Option == Range.Options.LE) || (range.Option == Range.Options.LT))))))) {
                    variable.SingleRange.Sign = this.ToSign(range.Sign);
                    variable.SingleRange.Option = this.ToRangeOption(range.Option);
                    // Bounds are copied as written; no @-variable lookup is done on this path,
                    // unlike the PrepareRangeValue step in ExecuteQuery.
                    variable.SingleRange.LowValue = range.LowValue;
                    variable.SingleRange.HighValue = range.HighValue;
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// This is a helping method for preparing a variable that has the selection type 'Interval'.
        /// </summary>
        /// <param name="variable">BW variable object</param>
        /// <param name="ranges">Ranges array.</param>
        /// <returns>True is variable is set correctly.</returns>
        private bool PrepareForSelectionTypeInterval(ERPConnect.BW.BWVariable variable, System.Collections.ArrayList ranges) {
            // Interval also requires exactly one range but accepts any option, filling SingleRange
            // the same way as Single.
            if ((ranges.Count == 1)) {
                Range range = ((Range)(ranges[0]));
                variable.SingleRange.Sign = this.ToSign(range.Sign);
                variable.SingleRange.Option = this.ToRangeOption(range.Option);
                variable.SingleRange.LowValue = range.LowValue;
                variable.SingleRange.HighValue = range.HighValue;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// This is a helping method for preparing a variable that has the selection type 'Complex'.
        /// </summary>
        /// <param name="variable">BW variable object</param>
        /// <param name="ranges">Ranges array.</param>
        /// <returns>True is variable is set correctly.</returns>
        private bool PrepareForSelectionTypeComplex(ERPConnect.BW.BWVariable variable, System.Collections.ArrayList ranges) {
            // One complex range is appended per entry and any count is accepted, including none;
            // only an option that ToRangeOption rejects can make this fail.
            foreach (Range range in ranges) {
                variable.ComplexRanges.Add(new ERPConnect.Queries.Range(this.ToSign(range.Sign), this.ToRangeOption(range.Option), range.LowValue, range.HighValue));
            }
            return true;
        }
        
        /// <summary>
        /// This method exectues a table select.
        /// </summary>
        /// <param name="connection">R/3 connection object to interact with the R/3 system.</param>
        /// <param name="select">Select statement.</param>
        private void ExecuteTable(ERPConnect.R3Connection connection, Select select) {
            ERPConnect.Utils.ReadTable read = new ERPConnect.Utils.ReadTable(connection);
            read.TableName = select.Name;
            // TOP and SKIP map directly onto RowCount and RowSkip.
            read.RowCount = select.Top;
            read.RowSkip = select.Skip;
            if (!string.IsNullOrEmpty(select.WhereClause)) {
                // Every variable the parser found in the WHERE text must exist in Data; each
                // "@NAME" is replaced by its value with single quotes doubled so the value stays
                // inside a quoted literal. For example, NAME = X'Y turns "F = '@NAME'" into "F =
                // 'X''Y'".
                if (select.WhereClauseVariables.Count > 0) {
                    foreach (string variable in select.WhereClauseVariables) {
                        if (!this._data.ContainsKey(variable)) {
                            this.Abort("Defined variable \'{0}\' not found in passed parameter collection for S" +
                                    "ELECT-TABLE \'{1}\'.", variable, select.Name);
                        }
                        // A null value is substituted as an empty string, and the substituted text
                        // is written back to select.WhereClause before it is handed to ReadTable.
                        select.WhereClause = select.WhereClause.Replace(("@" + variable), (this._data[variable] ?? string.Empty).ToString().Replace("\'", "\'\'"));
                    }
                }
                read.WhereClause = select.WhereClause;
            }
            if ((select.Fields.Count > 0)) {
                foreach (string field in select.Fields) {
                    // Each listed field is added to the read; none are added when the SELECT lists
                    // no fields.
                    read.AddField(field);
                }
            }
            // CUSTOMFUNCTIONNAME is the only WITH option read here; its value goes to
            // SetCustomFunctionName, and other options have no effect on this path.
            if (((select.WithOptions.Count > 0) 
                        && select.WithOptions.ContainsKey("CUSTOMFUNCTIONNAME"))) {
                read.SetCustomFunctionName(select.WithOptions["CUSTOMFUNCTIONNAME"]);
            }
            read.Run();
            string into = (string.IsNullOrEmpty(select.Into) ? "RETVAL" : select.Into);
            // The result is stored under INTO or RETVAL before any column renaming.
            this.TransmitIntoOutput(into, read.Result);
            if ((select.Fields.Count > 0)) {
                System.Data.DataTable result = ((System.Data.DataTable)(this._data[into]));
                // Each column whose name appears in the field list is renamed to the alias at the
                // same index, and the rest keep their names.
                foreach (System.Data.DataColumn column in result.Columns) {
                    int i = select.Fields.IndexOf(column.ColumnName);
                    if ((i > -1)) {
                        column.ColumnName = select.FieldsAs[i];
                    }
                }
            }
        }
        
        /// <summary>
        /// This method exectues a MDX.
        /// </summary>
        /// <param name="connection">R/3 connection object to interact with the R/3 system.</param>
        /// <param name="mdx">MDX statement.</param>
        private void ExecuteMDX(ERPConnect.R3Connection connection, MDX mdx) {
            ERPConnect.BW.MDXExecuter exec = new ERPConnect.BW.MDXExecuter(connection);
            exec.MDX = mdx.Query;
            exec.Execute();
            // The MDX text runs as given, and its result is stored under INTO or RETVAL.
            string into = (string.IsNullOrEmpty(mdx.Into) ? "RETVAL" : mdx.Into);
            this.TransmitIntoOutput(into, exec.Result);
        }
        
        /// <summary>
        /// This method exeuctes a function call.
        /// </summary>
        /// <param name="connection">R/3 connection object to interact with the R/3 system.</param>
        /// <param name="function">Function object.</param>
        private void ExecuteFunction(ERPConnect.R3Connection connection, Function function) {
            ERPConnect.RFCFunction rfcFunction = connection.CreateFunction(function.Name);
            // Order matters: Imports are only validated before the call, Exports and Tables are
            // filled with input values, the function runs, and only then are Imports and Tables
            // read back. In this code Exports carry values into the call and Imports carry results
            // out.
            this.PrepareImports(rfcFunction.Imports, function);
            this.PrepareExports(rfcFunction.Exports, function);
            this.PrepareTables(rfcFunction.Tables, function);
            rfcFunction.Execute();
            // Results are collected only from Imports and Tables; Exports are not read back after
            // the call.
            this.ProcessImports(rfcFunction.Imports, function);
            this.ProcessTables(rfcFunction.Tables, function);
        }
        
        /// <summary>
        /// This method prepares and checks the declaration of function import parameters.
        /// </summary>
        /// <param name="imports">RFC import parameter collection.</param>
        /// <param name="function">Function object.</param>
        private void PrepareImports(ERPConnect.RFCParameterCollection imports, Function function) {
            // A function with no IMPORTS section has nothing to check.
            if ((function.Imports == null)) {
                return;
            }
            // Validation only: each declared import must match an RFC import by name, ignoring
            // case under the current culture, so a misspelling fails before the call is made.
            foreach (System.Collections.DictionaryEntry de in function.Imports) {
                FunctionParameter param = ((FunctionParameter)(de.Value));
                bool found = false;
                foreach (ERPConnect.RFCParameter import in imports) {
                    if (param.Name.Equals(import.Name, StringComparison.CurrentCultureIgnoreCase)) {
                        // Without an element the whole parameter is meant; with one, the RFC
                        // parameter must be a structure that has a column of that name.
                        if ((param.Element == null)) {
                            found = true;
                        }
                        else {
                            if (import.IsStructure()) {
                                found = this.IsElementPartOfStructure(import.ToStructure().Columns, param.Element);
                            }
                            else {
                                // An element given for a parameter that is not a structure aborts.
                                this.Abort("Could not match \'{0}\' with parameter \'{1}\' for EXECUTE command \'{2}\'.", param.Key, import.Name, function.Name);
                            }
                        }
                        break;
                    }
                }
                // Reached when no name matches or the element is not a column of the structure;
                // the message names param.Key.
                if (!found) {
                    throw new XQLException(string.Format("Import parameter \'{0}\' for EXECUTE command \'{1}\' is" +
                                " not defined correctly or does not exist for the function.", param.Key, function.Name));
                }
            }
        }
        
        /// <summary>
        /// This method prepares and checks the declaration of function export parameters.
        /// </summary>
        /// <param name="exports">RFC export parameter collection.</param>
        /// <param name="function">Function object.</param>
        private void PrepareExports(ERPConnect.RFCParameterCollection exports, Function function) {
            if ((function.Exports == null)) {
                return;
            }
            // Each declared export is written into the matching RFC export before the call, taken
            // either from a literal (Scalar) or from the Data entry named by Variable.
            foreach (System.Collections.DictionaryEntry de in function.Exports) {
                FunctionParameter param = ((FunctionParameter)(de.Value));
                bool found = false;
                foreach (ERPConnect.RFCParameter export in exports) {
                    if (param.Name.Equals(export.Name, StringComparison.CurrentCultureIgnoreCase)) {
                        if ((param.Element == null)) {
                            // A whole structure accepts only a Hashtable variable, copied column
                            // by column; a scalar literal throws.
                            if (export.IsStructure()) {
                                if ((param.Scalar != null)) {
                                    throw new XQLException("Could not assign scalar value to structural parameter \'{0}\' for" +
                                            " EXECUTE command \'{1}\'.", export.Name, function.Name);
                                }
                                // A missing Data entry yields null, which then fails the Hashtable
                                // check and throws.
                                object varObj = (this._data.ContainsKey(param.Variable) ? this._data[param.Variable] : null);
                                if ((varObj is System.Collections.Hashtable)) {
                                    this.PrepareParameterFromHashtable(export, ((System.Collections.Hashtable)(varObj)));
                                }
                                else {
                                    throw new XQLException("Could not assign scalar variable to structural parameter \'{0}\' for E" +
                                            "XECUTE command \'{1}\'.", export.Name, function.Name);
                                }
                            }
                            else {
                                // A scalar parameter takes the literal as is; a variable's value
                                // goes through PrepareParameterFromScalar, so a missing entry
                                // assigns null.
                                if ((param.Scalar != null)) {
                                    export.ParamValue = param.Scalar;
                                }
                                else {
                                    if ((param.Variable != null)) {
                                        export.ParamValue = this.PrepareParameterFromScalar((this._data.ContainsKey(param.Variable) ? this._data[param.Variable] : null), export.Name);
                                    }
                                    else {
                                        // With neither a literal nor a variable, an XQLException
                                        // without a message is thrown.
                                        throw new XQLException();
                                    }
                                }
                            }
                        }
                        else {
                            // A single structure element requires the export to be a structure
                            // with that column, which is then set from the literal or from the
                            // converted variable.
                            if (export.IsStructure()) {
                                if (!this.IsElementPartOfStructure(export.ToStructure().Columns, param.Element)) {
                                    throw new XQLException("Defined structual element \'{0}\' is not valid for parameter \'{1}\' and EXEC" +
                                            "UTE command \'{2}\'.", param.Element, export.Name, function.Name);
                                }
                                ERPConnect.RFCStructure structure = export.ToStructure();
                                if ((param.Scalar != null)) {
                                    structure[param.Element] = param.Scalar;
                                }
                                else {
                                    if ((param.Variable != null)) {
                                        structure[param.Element] = this.PrepareParameterFromScalar((this._data.ContainsKey(param.Variable) ? this._data[param.Variable] : null), export.Name);
                                    }
                                    else {
                                        throw new XQLException();
                                    }
                                }
                            }
                            else {
                                throw new XQLException("Could not assign structural element to scalar parameter \'{0}\' for EXECUTE" +
                                        " command \'{1}\'.", export.Name, function.Name);
                            }
                        }
                        // Marks a match only after one of the branches above has assigned a value
                        // without throwing.
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    throw new XQLException(string.Format("Export parameter \'{0}\' for EXECUTE command \'{1}\' is not def" +
                                "ined correctly or does not exist for the function.", param.Key, function.Name));
                }
            }
        }
        
        /// <summary>
        /// This method prepares and checks the declaration of function table parameters.
        /// </summary>
        /// <param name="tables">RFC table parameter collection.</param>
        /// <param name="function">Function object.</param>
        private void PrepareTables(ERPConnect.RFCTableCollection tables, Function function) {
            if ((function.Tables == null)) {
                return;
            }
            foreach (System.Collections.DictionaryEntry de in function.Tables) {
                FunctionParameter param = ((FunctionParameter)(de.Value));
                bool found = false;
                foreach (ERPConnect.RFCTable table in tables) {
                    if (param.Name.Equals(table.Name, StringComparison.CurrentCultureIgnoreCase)) {
                        // TABLES entries cannot name a structure element, so any element throws.
                        if ((param.Element != null)) {
                            throw new XQLException("No structual element allowed in TABLES section for EXECUTE command \'{0}\'.", function.Name);
                        }
                        // A variable must hold a DataTable, whose rows are appended to the RFC
                        // table; a missing or non-table variable throws.
                        if ((param.Variable != null)) {
                            object varObj = (this._data.ContainsKey(param.Variable) ? this._data[param.Variable] : null);
                            if ((varObj is System.Data.DataTable)) {
                                this.PrepareParameterFromDataTable(table, ((System.Data.DataTable)(varObj)));
                            }
                            else {
                                throw new XQLException("Could not assign scalar variable to structural parameter \'{0}\' for E" +
                                        "XECUTE command \'{1}\'.", table.Name, function.Name);
                            }
                        }
                        else {
                            // Otherwise a table attached to the parameter is used when it is a
                            // DataTable; with neither, the RFC table is left as it is but still
                            // counts as found.
                            if (((param.Table != null) 
                                        && (param.Table is System.Data.DataTable))) {
                                this.PrepareParameterFromDataTable(table, ((System.Data.DataTable)(param.Table)));
                            }
                        }
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    throw new XQLException(string.Format("Table parameter \'{0}\' for EXECUTE command \'{1}\' is not de" +
                                "fined correctly or does not exist for the function.", param.Key, function.Name));
                }
            }
        }
        
        /// <summary>
        /// This method processes result data for import parameters.
        /// </summary>
        /// <param name="imports">RFC import parameter collection.</param>
        /// <param name="function">Function object.</param>
        private void ProcessImports(ERPConnect.RFCParameterCollection imports, Function function) {
            if ((function.Imports == null)) {
                return;
            }
            foreach (System.Collections.DictionaryEntry de in function.Imports) {
                FunctionParameter param = ((FunctionParameter)(de.Value));
                // Runs after the call: each declared import is matched again by name, and its
                // value is stored under param.Into.
                foreach (ERPConnect.RFCParameter import in imports) {
                    if (param.Name.Equals(import.Name, StringComparison.CurrentCultureIgnoreCase)) {
                        if ((param.Element == null)) {
                            // Structures become Hashtables keyed by column name, table parameters
                            // become DataTables through ToADOTable, and anything else is stored as
                            // its ParamValue.
                            if (import.IsStructure()) {
                                this.TransmitIntoOutput(param.Into, this.ToHashtable(import.ToStructure()));
                            }
                            else {
                                if (import.IsTable()) {
                                    this.TransmitIntoOutput(param.Into, import.ToTable().ToADOTable());
                                }
                                else {
                                    this.TransmitIntoOutput(param.Into, import.ParamValue);
                                }
                            }
                        }
                        else {
                            // With an element only that column's value is stored; if no column
                            // matches, nothing is stored.
                            if (import.IsStructure()) {
                                ERPConnect.RFCStructure structure = import.ToStructure();
                                for (int i = 0; (i < structure.Columns.Count); i = (i + 1)) {
                                    if (param.Element.Equals(structure.Columns[i].Name, StringComparison.CurrentCultureIgnoreCase)) {
                                        this.TransmitIntoOutput(param.Into, structure[i]);
                                        break;
                                    }
                                }
                            }
                            else {
                                throw new XQLException(string.Format("Import parameter \'{0}\' for EXECUTE command \'{1}\' is" +
                                            " not defined correctly or does not exist for the function.", param.Key, function.Name));
                            }
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// This method processes result data for table parameters.
        /// </summary>
        /// <param name="tables">RFC table parameter collection.</param>
        /// <param name="function">Function object.</param>
        private void ProcessTables(ERPConnect.RFCTableCollection tables, Function function) {
            if ((function.Tables == null)) {
                return;
            }
            foreach (System.Collections.DictionaryEntry de in function.Tables) {
                FunctionParameter param = ((FunctionParameter)(de.Value));
                // Only tables with a non-empty INTO are copied back, looked up by param.Key;
                // tables without INTO serve as input only.
                if ((!string.IsNullOrEmpty(param.Into) && (tables[param.Key] != null))) {
                    this.TransmitIntoOutput(param.Into, tables[param.Key].ToADOTable());
                }
            }
        }
        
        /// <summary>
        /// This method prepares a parameter from a hashtable.
        /// </summary>
        /// <param name="parameter">RFC parameter.</param>
        /// <param name="value">Hashtable.</param>
        private void PrepareParameterFromHashtable(ERPConnect.RFCParameter parameter, System.Collections.Hashtable value) {
            ERPConnect.RFCStructure structure = parameter.ToStructure();
            // Walks the structure's columns, not the Hashtable, so keys with no matching column
            // are ignored and columns without a key keep their current values; lookup uses the
            // Hashtable's own comparer.
            foreach (ERPConnect.RFCTableColumn column in structure.Columns) {
                if (value.ContainsKey(column.Name)) {
                    structure[column.Name] = value[column.Name];
                }
            }
        }
        
        /// <summary>
        /// This method prepares a DataTable parameter.
        /// </summary>
        /// <param name="table">RFC table.</param>
        /// <param name="value">Data table.</param>
        private void PrepareParameterFromDataTable(ERPConnect.RFCTable table, System.Data.DataTable value) {
            foreach (System.Data.DataRow row in value.Rows) {
                // One RFC row is appended per DataRow in row order, copying only columns present
                // in both; for example, a 3-row DataTable adds 3 rows.
                ERPConnect.RFCStructure structure = table.AddRow();
                foreach (ERPConnect.RFCTableColumn column in structure.Columns) {
                    if (row.Table.Columns.Contains(column.Name)) {
                        structure[column.Name] = row[column.Name];
                    }
                }
            }
        }
        
        /// <summary>
        /// This method converts a scalar object into a type that ERPConnect can work with.
        /// </summary>
        /// <param name="value">Object</param>
        /// <param name="parameterName">Parameter name.</param>
        /// <returns>ERPConnect compliant type.</returns>
        private object PrepareParameterFromScalar(object value, string parameterName) {
            // A null value, including one from a missing Data entry, passes through as null.
            if ((value == null)) {
                return null;
            }
            string name = value.GetType().FullName;
            // Dispatches on the runtime type's full name; numbers, char and string are returned
            // unchanged.
            switch (name) {
                case "System.Decimal":
                case "System.Double":
                case "System.Int16":
                case "System.UInt16":
                case "System.Int32":
                case "System.UInt32":
                case "System.Int64":
                case "System.UInt64":
                case "System.Single":
                case "System.Char":
                case "System.String":
                    return value;
                case "System.Boolean":
                    // Booleans become a one-character flag: false returns an empty string, while
                    // true breaks out of the switch and reaches the final "X".
                    if (!(bool)value) 
                      return string.Empty;
                    break;
                case "System.DateTime":
                    // DateTime values are converted by ConversionUtils.NetDate2SAPDate.
                    return ConversionUtils.NetDate2SAPDate((System.DateTime)value);
                default:
                    // Any other type, for example a byte or a Guid, throws with the parameter name
                    // in the message.
                    throw new XQLException("Could not convert passed parameter value \'{0}\' to required scalar value", parameterName);
            }
            // Reached only for a true Boolean.
            return "X";
        }
        
        /// <summary>
        /// This method executed a DESCRIBE command.
        /// </summary>
        /// <param name="connection">SAP system.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribe(ERPConnect.R3Connection connection, Describe describe) {
            // Dispatches by DESCRIBE kind; a Types value not listed here does nothing and stores
            // no result.
            switch (describe.Type) {
                case Describe.Types.Table:
                    this.ExecuteDescribeTable(connection, describe);
                    break;
                case Describe.Types.TableCatalog:
                    this.ExecuteDescribeTableCatalog(connection, describe);
                    break;
                case Describe.Types.Query:
                    this.ExecuteDescribeQuery(connection, describe);
                    break;
                case Describe.Types.QueryCatalog:
                    this.ExecuteDescribeQueryCatalog(connection, describe);
                    break;
                case Describe.Types.QueryUserGroup:
                    this.ExecuteDescribeQueryUserGroup(connection, describe);
                    break;
                case Describe.Types.QueryBW:
                    this.ExecuteDescribeQueryBW(connection, describe);
                    break;
                case Describe.Types.QueryBWCatalog:
                    this.ExecuteDescribeQueryBWCatalog(connection, describe);
                    break;
                case Describe.Types.Function:
                    this.ExecuteDescribeFunction(connection, describe);
                    break;
                case Describe.Types.FunctionCatalog:
                    this.ExecuteDescribeFunctionCatalog(connection, describe);
                    break;
                case Describe.Types.Structure:
                    this.ExecuteDescribeStructure(connection, describe);
                    break;
            }
        }
        
        /// <summary>
        /// This method executes DESCRIBE of TABLE type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeTable(ERPConnect.R3Connection connection, Describe describe) {
            ERPConnect.Utils.ReadTable read = new ERPConnect.Utils.ReadTable(connection);
            read.TableName = describe.Table;
            // Loads the field metadata of the named table without reading any rows.
            read.RetrieveAllFieldsOfTable();
            // Uses the same five-column layout as DESCRIBE QUERY GET FIELDS, so both return the
            // same shape.
            System.Data.DataTable retVal = this.CreateTableForFieldsMetaData(read.Fields);
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method executes DESCRIBE of TABLECATALOG type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeTableCatalog(ERPConnect.R3Connection connection, Describe describe) {
            ERPConnect.Utils.ReadTable read = new ERPConnect.Utils.ReadTable(connection);
            // Lists tables by reading the DD02V table, fetching only TABNAME and DDTEXT.
            read.TableName = "DD02V";
            read.AddField("TABNAME");
            read.AddField("DDTEXT");
            // The operator comes from the statement; in the name pattern '*' becomes '%' and
            // single quotes are removed, and rows are limited to four table classes and the
            // connection's language. For example, LIKE with "Z*TAB" starts the clause with
            // "TABNAME LIKE 'Z%TAB'".
            read.WhereClause = string.Format("TABNAME {0} \'{1}\' AND ( TABCLASS = \'VIEW\' OR TABCLASS = \'TRANSP\' OR TABC" +
                    "LASS = \'POOL\' OR TABCLASS = \'CLUSTER\') AND DDLANGUAGE = \'{2}\'", describe.TableWhereOp, describe.TableWhereName.Replace("*", "%").Replace("\'", ""), connection.Language);
            read.Run();
            read.Result.TableName = "CATALOG";
            // Columns are renamed by position, 0 to Name and 1 to Description, and the table
            // itself is named CATALOG.
            read.Result.Columns[0].ColumnName = "Name";
            read.Result.Columns[1].ColumnName = "Description";
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, read.Result);
        }
        
        /// <summary>
        /// This method executes DESCRIBE of QUERY type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeQuery(ERPConnect.R3Connection connection, Describe describe) {
            // Same three-part "workspace|user group|name" rule as SELECT-QUERY, with the same
            // abort messages adapted for DESCRIBE.
            string[] queryNameParts = describe.Query.Split('|');
            if ((queryNameParts.Length != 3)) {
                this.Abort("Name of DESCRIBE-QUERY \'{0}\' is not defined correctly.", describe.Query);
            }
            if ((queryNameParts[0] != "G") 
                        && (queryNameParts[0] != "S")) {
                this.Abort("Work space of DESCRIBE-QUERY \'{0}\' must be either \'G\' for global workspace or \'S" +
                        "\' for standard workspace.", describe.Query);
            }
            ERPConnect.Queries.WorkSpace ws = ((queryNameParts[0] == "G") ? ERPConnect.Queries.WorkSpace.Global : ERPConnect.Queries.WorkSpace.Standard);
            string userGroup = queryNameParts[1];
            string queryName = queryNameParts[2];
            ERPConnect.Queries.Query query;
            System.Data.DataTable retVal = null;
            // QueryGet is upper-cased, so "fields" and "FIELDS" behave alike; VARIANTS searches
            // variants without loading the query definition.
            switch (describe.QueryGet.ToUpper()) {
                case "FIELDS":
                    query = connection.CreateQuery(ws, userGroup, queryName);
                    retVal = this.CreateTableForFieldsMetaData(query.Fields);
                    break;
                case "SELECTIONPARAMETERS":
                    query = connection.CreateQuery(ws, userGroup, queryName);
                    retVal = this.CreateTableForSelectionParametersMetaData(query.SelectionParameters);
                    break;
                case "VARIANTS":
                    retVal = this.CreateTableForVariantsMetaData(connection, ws, userGroup, queryName);
                    break;
                default:
                    // An unknown GET keyword aborts before anything is stored.
                    this.Abort("GET declaration part is not defined correctly.");
                    break;
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method creates a data table that contains the metadata of table fields.
        /// </summary>
        /// <param name="fields">ERPConnect fields collection.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForFieldsMetaData(ERPConnect.Utils.ReadTableFieldCollection fields) {
            // Columns are created without a type, so they default to string, and numeric Length
            // and Decimals are stored as text.
            System.Data.DataTable retVal = new System.Data.DataTable("FIELDS");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            retVal.Columns.Add(new System.Data.DataColumn("Length"));
            retVal.Columns.Add(new System.Data.DataColumn("Decimals"));
            retVal.Columns.Add(new System.Data.DataColumn("ABAPType"));
            foreach (ERPConnect.Utils.ReadTableField field in fields) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = field.FieldName;
                row["Description"] = field.FieldText;
                row["Length"] = field.Length;
                row["Decimals"] = field.Decimals;
                row["ABAPType"] = field.ABAPType;
                retVal.Rows.Add(row);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method creates a data table that contains the metadata of query fields.
        /// </summary>
        /// <param name="fields">ERPConnect fields collection.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForFieldsMetaData(ERPConnect.Queries.QueryFieldCollection fields) {
            // Same five columns and table name as the table-field overload, so callers can treat
            // both results alike.
            System.Data.DataTable retVal = new System.Data.DataTable("FIELDS");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            retVal.Columns.Add(new System.Data.DataColumn("Length"));
            retVal.Columns.Add(new System.Data.DataColumn("Decimals"));
            retVal.Columns.Add(new System.Data.DataColumn("ABAPType"));
            foreach (ERPConnect.Queries.QueryField field in fields) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = field.Name;
                row["Description"] = field.Description;
                row["Length"] = field.Length;
                row["Decimals"] = field.Decimals;
                row["ABAPType"] = field.ABAPType;
                retVal.Rows.Add(row);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method creates a data table that contains the metadata of selection parameters.
        /// </summary>
        /// <param name="selectionParameters">ERPConnect selection parameters collection.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForSelectionParametersMetaData(ERPConnect.Queries.QuerySelectionParameterCollection selectionParameters) {
            // One row per selection parameter with eight text columns, including the NoDisplay and
            // Obligatory flags.
            System.Data.DataTable retVal = new System.Data.DataTable("SELECTIONPARAMETERS");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            retVal.Columns.Add(new System.Data.DataColumn("FieldName"));
            retVal.Columns.Add(new System.Data.DataColumn("Length"));
            retVal.Columns.Add(new System.Data.DataColumn("Kind"));
            retVal.Columns.Add(new System.Data.DataColumn("ABAPType"));
            retVal.Columns.Add(new System.Data.DataColumn("NoDisplay"));
            retVal.Columns.Add(new System.Data.DataColumn("Obligatory"));
            foreach (ERPConnect.Queries.QuerySelectionParameter selectionParameter in selectionParameters) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = selectionParameter.Name;
                row["Description"] = selectionParameter.DescriptionText;
                row["FieldName"] = selectionParameter.FieldName;
                row["Length"] = selectionParameter.Length;
                row["Kind"] = selectionParameter.Kind;
                row["ABAPType"] = selectionParameter.ABAPType;
                row["NoDisplay"] = selectionParameter.NoDisplay;
                row["Obligatory"] = selectionParameter.Obligatory;
                retVal.Rows.Add(row);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method creates a data table that contains the available variant of the query.
        /// </summary>
        /// <param name="connection">ERPConnect connection.</param>
        /// <param name="workSpace">Workspace.</param>
        /// <param name="userGroup">User group of the query.</param>
        /// <param name="name">Name of the query.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForVariantsMetaData(ERPConnect.R3Connection connection, ERPConnect.Queries.WorkSpace workSpace, string userGroup, string name) {
            ERPConnect.Queries.QueryHelper.QueryHelper help = new ERPConnect.Queries.QueryHelper.QueryHelper(connection);
            // Maps VariantName and DescriptionText from the search result onto Name and
            // Description.
            System.Data.DataTable variants = help.SearchForVariants(workSpace, userGroup, name);
            System.Data.DataTable retVal = new System.Data.DataTable("VARIANTS");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            foreach (System.Data.DataRow variant in variants.Rows) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = variant["VariantName"];
                row["Description"] = variant["DescriptionText"];
                retVal.Rows.Add(row);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method executes DESCRIBE of QUERY-Catalog type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeQueryCatalog(ERPConnect.R3Connection connection, Describe describe) {
            // An empty user group or query name falls back to the '*' pattern, and the last
            // argument to SearchForQueries is also '*'.
            string queryUserGroup = "*";
            string queryName = "*";
            if (!string.IsNullOrEmpty(describe.QueryUserGroup)) {
                queryUserGroup = describe.QueryUserGroup;
            }
            if (!string.IsNullOrEmpty(describe.QueryName)) {
                queryName = describe.QueryName;
            }
            // Only the exact text "GLOBAL" selects the global workspace; anything else, including
            // "global", selects the standard one.
            ERPConnect.Queries.WorkSpace ws = ((describe.QueryWorkSpace == "GLOBAL") ? ERPConnect.Queries.WorkSpace.Global : ERPConnect.Queries.WorkSpace.Standard);
            ERPConnect.Queries.QueryHelper.QueryHelper help = new ERPConnect.Queries.QueryHelper.QueryHelper(connection);
            System.Data.DataTable queries = help.SearchForQueries(ws, queryUserGroup, queryName, "*");
            System.Data.DataTable retVal = new System.Data.DataTable("QUERIES");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            retVal.Columns.Add(new System.Data.DataColumn("UserGroup"));
            foreach (System.Data.DataRow query in queries.Rows) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = query["QueryName"];
                row["Description"] = query["DescriptionText"];
                row["UserGroup"] = query["UserGroup"];
                retVal.Rows.Add(row);
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method executes DESCRIBE of QUERY-User-Group type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeQueryUserGroup(ERPConnect.R3Connection connection, Describe describe) {
            ERPConnect.Queries.WorkSpace ws = ((describe.QueryWorkSpace == "GLOBAL") ? ERPConnect.Queries.WorkSpace.Global : ERPConnect.Queries.WorkSpace.Standard);
            ERPConnect.Queries.QueryHelper.QueryHelper help = new ERPConnect.Queries.QueryHelper.QueryHelper(connection);
            // All user groups of the chosen workspace are listed through the '*' pattern, with the
            // same "GLOBAL" rule for the workspace.
            System.Data.DataTable queries = help.SearchForUserGroups(ws, "*");
            System.Data.DataTable retVal = new System.Data.DataTable("USERGROUPS");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            foreach (System.Data.DataRow query in queries.Rows) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = query["UserGroup"];
                row["Description"] = query["DescriptionText"];
                retVal.Rows.Add(row);
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method executes DESCRIBE of QUERY-BW type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeQueryBW(ERPConnect.R3Connection connection, Describe describe) {
            // Create cube
            ERPConnect.BW.BWCube myCube = connection.CreateBWCube(describe.Query);
            System.Data.DataTable retVal = null;
            // QueryGet is upper-cased; DIMENSIONSPROPERTIES lists the properties of the single
            // dimension named in QueryBWDimensionProperty, under the table name
            // DIMENSIONS-PROPERTIES.
            switch (describe.QueryGet.ToUpper()) {
                case "MEASURES":
                    retVal = this.CreateTableForBWDimensionsMetaData("MEASURES", myCube.Measures, null);
                    break;
                case "VARIABLES":
                    retVal = this.CreateTableForBWVariablesMetaData(myCube.Variables);
                    break;
                case "DIMENSIONS":
                    retVal = this.CreateTableForBWDimensionsMetaData("DIMENSIONS", myCube.Dimensions, null);
                    break;
                case "DIMENSIONSPROPERTIES":
                    retVal = this.CreateTableForBWDimensionsMetaData("DIMENSIONS-PROPERTIES", myCube.Dimensions, describe.QueryBWDimensionProperty);
                    break;
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method creates a data table that contains the metadata of the BW dimensions.
        /// </summary>
        /// <param name="typeName">Type name</param>
        /// <param name="items">ERPConnect BW dimension items.</param>
        /// <param name="dimension">Dimension whose properties are listed, or empty for all items.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForBWDimensionsMetaData(string typeName, ERPConnect.BW.DimensionCollection items, string dimension) {
            System.Data.DataTable retVal = new System.Data.DataTable(typeName);
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            // An empty dimension lists the items themselves, using Caption and falling back to
            // Description when Caption is null.
            if (string.IsNullOrEmpty(dimension)) {
                foreach (ERPConnect.BW.Dimension item in items) {
                    System.Data.DataRow row = retVal.NewRow();
                    row["Name"] = item.Name;
                    row["Description"] = (item.Caption ?? item.Description);
                    retVal.Rows.Add(row);
                }
            }
            else {
                // Otherwise only the first item whose name matches exactly (case-sensitive)
                // contributes its properties, with brackets trimmed, so "[P1]" is listed as "P1";
                // no match gives an empty table.
                foreach (ERPConnect.BW.Dimension item in items) {
                    if ((string.Compare(item.Name, dimension, false) == 0)) {
                        foreach (ERPConnect.BW.Property prop in item.Properties) {
                            System.Data.DataRow row = retVal.NewRow();
                            row["Name"] = prop.Name.Trim("[]".ToCharArray());
                            row["Description"] = prop.Caption;
                            retVal.Rows.Add(row);
                        }
                        break;
                    }
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// This method creates a data table that contains the metadata of the BW variables.
        /// </summary>
        /// <param name="items">ERPConnect BW variables items.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForBWVariablesMetaData(ERPConnect.BW.BWVariableCollection items) {
            System.Data.DataTable retVal = new System.Data.DataTable("VARIABLES");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            // One row per variable with its name and caption.
            foreach (ERPConnect.BW.BWVariable item in items) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = item.Name;
                row["Description"] = item.Caption;
                retVal.Rows.Add(row);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method executes DESCRIBE of QUERY-BW-Catalog type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeQueryBWCatalog(ERPConnect.R3Connection connection, Describe describe) {
            // Fetches the list of query cubes through BAPI_MDPROVIDER_GET_CUBES with CUBE_TYPE set
            // to QUERY CUBE, then filters it locally with a DataView.
            ERPConnect.RFCFunction function = connection.CreateFunction("BAPI_MDPROVIDER_GET_CUBES");
            function.Exports["CUBE_TYPE"].ParamValue = "QUERY CUBE";
            function.Execute();
            System.Data.DataTable result = function.Tables["CUBES"].ToADOTable();
            System.Data.DataView view;
            // In the name pattern '*' becomes '%', single quotes are doubled for the filter
            // expression, and the result is upper-cased.
            string name = describe.QueryBWName.Replace("*", "%").Replace("\'", "\'\'").ToUpper();
            if ((describe.QueryBWNameOp == "LIKE")) {
                // With LIKE, a pattern not starting with '%' also matches the same pattern with a
                // leading '$'; "zq*" becomes "CUBE_NAM LIKE 'ZQ%' OR CUBE_NAM LIKE '$ZQ%'", while
                // "*zq" becomes only "CUBE_NAM LIKE '%ZQ'".
                view = new System.Data.DataView(result, ("CUBE_NAM LIKE \'" + (name + ("\' " + (name.StartsWith("%") ? "" : ("OR CUBE_NAM LIKE \'$" + (name + "\'")))))), "", System.Data.DataViewRowState.CurrentRows);
            }
            else {
                // Any operator other than LIKE is treated as equality.
                view = new System.Data.DataView(result, ("CUBE_NAM = \'" + (name + "\'")), "", System.Data.DataViewRowState.CurrentRows);
            }
            System.Data.DataTable retVal = new System.Data.DataTable("BWQUERY-LIST");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            foreach (System.Data.DataRowView row2 in view) {
                System.Data.DataRow row;
                row = retVal.NewRow();
                row["Name"] = row2.Row["CUBE_NAM"];
                row["Description"] = row2.Row["DSCRPTN"];
                retVal.Rows.Add(row);
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method executes DESCRIBE of FUNCTION type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeFunction(ERPConnect.R3Connection connection, Describe describe) {
            ERPConnect.RFCFunction function = connection.CreateFunction(describe.Function);
            System.Data.DataTable retVal = null;
            // FunctionGet is compared as written, without upper-casing, so only the exact
            // upper-case keywords match and anything else aborts.
            switch (describe.FunctionGet) {
                case "IMPORTING":
                    retVal = this.CreateTableForFunctionParameter("IMPORTS", function.Imports);
                    break;
                case "EXPORTING":
                    retVal = this.CreateTableForFunctionParameter("EXPORTS", function.Exports);
                    break;
                case "TABLES":
                    retVal = this.CreateTableForFunctionParameterTables(function.Tables);
                    break;
                case "TABLESSTRUCTURE":
                    retVal = this.CreateTableForFunctionParameterTablesStructure(function.Tables, describe.FunctionTable);
                    break;
                case "TABLESDATATABLE":
                    // Returns the table parameter's rows as they stand right after CreateFunction;
                    // the function itself is not called.
                    retVal = this.CreateTableForFunctionParameterTablesDataTable(function.Tables, describe.FunctionTable);
                    break;
                default:
                    this.Abort("GET declaration part is not defined correctly.");
                    break;
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method creates a data table that contains the metadata of function call parameters.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="parameters">ERPConnect parameter collection.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForFunctionParameter(string type, ERPConnect.RFCParameterCollection parameters) {
            System.Data.DataTable retVal = new System.Data.DataTable(type);
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Type"));
            retVal.Columns.Add(new System.Data.DataColumn("Length"));
            retVal.Columns.Add(new System.Data.DataColumn("Decimals"));
            // One row per parameter; Type, Length and Decimals are stored as text in untyped
            // columns.
            foreach (ERPConnect.RFCParameter parameter in parameters) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = parameter.Name;
                row["Type"] = parameter.Type;
                row["Length"] = parameter.Length;
                row["Decimals"] = parameter.Decimals;
                retVal.Rows.Add(row);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method creates a data table that contains the metadata of function call table parameters.
        /// </summary>
        /// <param name="tables">ERPConnect table parameter collection.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForFunctionParameterTables(ERPConnect.RFCTableCollection tables) {
            System.Data.DataTable retVal = new System.Data.DataTable("TABLES");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            foreach (ERPConnect.RFCTable table in tables) {
                System.Data.DataRow row = retVal.NewRow();
                row["Name"] = table.Name;
                retVal.Rows.Add(row);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method creates a data table that contains the structure of a function call table parameter.
        /// </summary>
        /// <param name="tables">ERPConnect table parameter collection.</param>
        /// <param name="name">Name of the table parameter.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForFunctionParameterTablesStructure(ERPConnect.RFCTableCollection tables, string name) {
            System.Data.DataTable retVal = new System.Data.DataTable("TABLES-STRUCTURE");
            bool found = false;
            foreach (ERPConnect.RFCTable table in tables) {
                // Columns are added only when a table name matches, ignoring case under the
                // current culture, and the first match is used.
                if (table.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
                    found = true;
                    retVal.Columns.Add(new System.Data.DataColumn("Name"));
                    retVal.Columns.Add(new System.Data.DataColumn("Type"));
                    retVal.Columns.Add(new System.Data.DataColumn("Length"));
                    retVal.Columns.Add(new System.Data.DataColumn("Decimals"));
                    foreach (ERPConnect.RFCTableColumn column in table.Columns) {
                        System.Data.DataRow row = retVal.NewRow();
                        row["Name"] = column.Name;
                        row["Type"] = column.Type;
                        row["Length"] = column.Length;
                        row["Decimals"] = column.Decimals;
                        retVal.Rows.Add(row);
                    }
                    break;
                }
            }
            // An unknown table name throws instead of returning an empty table.
            if (!found) {
                throw new XQLException(string.Format("Table name \'{0}\' for DESCRIBE FUNCTION command is not defi" +
                            "ned correctly or does not exist for the function.", name));
            }
            return retVal;
        }
        
        /// <summary>
        /// This method returns the content of a function call table parameter as a data table.
        /// </summary>
        /// <param name="tables">ERPConnect table parameter collection.</param>
        /// <param name="name">Name of the table parameter.</param>
        /// <returns>Data table.</returns>
        private System.Data.DataTable CreateTableForFunctionParameterTablesDataTable(ERPConnect.RFCTableCollection tables, string name) {
            System.Data.DataTable retVal = null;
            bool found = false;
            foreach (ERPConnect.RFCTable table in tables) {
                if (table.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
                    found = true;
                    // The converted table is named after the RFC table, so the stored result
                    // carries that name.
                    retVal = table.ToADOTable();
                    retVal.TableName = table.Name;
                    break;
                }
            }
            if (!found) {
                throw new XQLException(string.Format("Table name \'{0}\' for DESCRIBE FUNCTION command is not defi" +
                            "ned correctly or does not exist for the function.", name));
            }
            return retVal;
        }
        
        /// <summary>
        /// This method executes DESCRIBE of FUNCTION-Catalog type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeFunctionCatalog(ERPConnect.R3Connection connection, Describe describe) {
            ERPConnect.RFCFunction function = connection.CreateFunction("RFC_FUNCTION_SEARCH");
            // The FunctionName pattern is passed as given to RFC_FUNCTION_SEARCH, and the
            // FUNCTIONS result is mapped to Name and Description.
            function.Exports["FUNCNAME"].ParamValue = describe.FunctionName;
            function.Execute();
            System.Data.DataTable result = function.Tables["FUNCTIONS"].ToADOTable();
            System.Data.DataTable retVal = new System.Data.DataTable("FUNCTION-LIST");
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Description"));
            foreach (System.Data.DataRow row2 in result.Rows) {
                System.Data.DataRow row;
                row = retVal.NewRow();
                row["Name"] = row2["FUNCNAME"];
                row["Description"] = row2["STEXT"];
                retVal.Rows.Add(row);
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method executes DESCRIBE of STRUCTURE type.
        /// </summary>
        /// <param name="connection">ERPConnect R/3 connection.</param>
        /// <param name="describe">Describe object.</param>
        private void ExecuteDescribeStructure(ERPConnect.R3Connection connection, Describe describe) {
            ERPConnect.RFCFunction function = connection.CreateFunction("RFC_GET_STRUCTURE_DEFINITION");
            // The structure name is passed to RFC_GET_STRUCTURE_DEFINITION, and the result table
            // is named after the structure.
            function.Exports["TABNAME"].ParamValue = describe.Structure;
            function.Execute();
            System.Data.DataTable result = function.Tables["FIELDS"].ToADOTable();
            System.Data.DataTable retVal = new System.Data.DataTable(describe.Structure);
            retVal.Columns.Add(new System.Data.DataColumn("Name"));
            retVal.Columns.Add(new System.Data.DataColumn("Type"));
            retVal.Columns.Add(new System.Data.DataColumn("Length"));
            retVal.Columns.Add(new System.Data.DataColumn("Decimals"));
            foreach (System.Data.DataRow row2 in result.Rows) {
                System.Data.DataRow row;
                row = retVal.NewRow();
                row["Name"] = row2["FIELDNAME"];
                // EXID is mapped by GetRFCTYPE, and INTLENGTH and DECIMALS are converted to int
                // and back to text, so a value "010" becomes "10".
                row["Type"] = this.GetRFCTYPE(row2["EXID"].ToString());
                row["Length"] = System.Convert.ToInt32(row2["INTLENGTH"]).ToString();
                row["Decimals"] = System.Convert.ToInt32(row2["DECIMALS"]).ToString();
                retVal.Rows.Add(row);
            }
            string into = (string.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into);
            this.TransmitIntoOutput(into, retVal);
        }
        
        /// <summary>
        /// This method return the RFCTYPE enumeration value of a given type string.
        /// </summary>
        /// <param name="type">RFC DataDescription type character.</param>
        /// <returns>RFCTYPE enumeration value.</returns>
        private ERPConnect.RFCTYPE GetRFCTYPE(string type) {
            // Maps single-letter codes to RFCTYPE; an unlisted letter or an empty string falls
            // back to CHAR.
            switch (type) {
                case "C":
                    return ERPConnect.RFCTYPE.CHAR;
                case "N":
                    return ERPConnect.RFCTYPE.NUM;
                case "I":
                    return ERPConnect.RFCTYPE.INT;
                case "F":
                    return ERPConnect.RFCTYPE.FLOAT;
                case "D":
                    return ERPConnect.RFCTYPE.DATE;
                case "T":
                    return ERPConnect.RFCTYPE.TIME;
                case "P":
                    return ERPConnect.RFCTYPE.BCD;
                default:
                    return ERPConnect.RFCTYPE.CHAR;
            }
        }
        
        /// <summary>
        /// This method stores a value under the given key in the result data, replacing an existing entry.
        /// </summary>
        /// <param name="key">Name of the output entry.</param>
        /// <param name="value">Value to store.</param>
        private void TransmitIntoOutput(string key, object value) {
            // Add-or-replace, so two commands with the same INTO leave only the later result.
            if (this._data.ContainsKey(key)) {
                this._data[key] = value;
            }
            else {
                this._data.Add(key, value);
            }
        }
        
        /// <summary>
        /// This method checks if a structural element is part of the structure.
        /// </summary>
        /// <param name="columns">Collection of structure columns.</param>
        /// <param name="element">Element name.</param>
        /// <returns>True if element is part of the structure.</returns>
        private bool IsElementPartOfStructure(ERPConnect.RFCTableColumnCollection columns, string element) {
            foreach (ERPConnect.RFCTableColumn column in columns) {
                // Compares names ignoring case under the current culture.
                if (element.Equals(column.Name, StringComparison.CurrentCultureIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// This method converts a structure to a hash table.
        /// </summary>
        /// <param name="structure">RFC structure.</param>
        /// <returns>Hash table with column names as key.</returns>
        private System.Collections.Hashtable ToHashtable(ERPConnect.RFCStructure structure) {
            System.Collections.Hashtable retVal = new System.Collections.Hashtable();
            for (int i = 0; (i < structure.Columns.Count); i = (i + 1)) {
                // Values are taken by column index; Hashtable.Add throws ArgumentException if two
                // columns share a name.
                retVal.Add(structure.Columns[i].Name, structure[i]);
            }
            return retVal;
        }
        
        /// <summary>
        /// This method converts a XQL Range.Signs type into a query's Sign type.
        /// Since both types have the same name and must have the same value, we just parse the
        /// name and get the correct query's sign type.
        /// </summary>
        /// <param name="sign">Range sign.</param>
        /// <returns>Query sign.</returns>
        private ERPConnect.Queries.Sign ToSign(Range.Signs sign) {
            // Converts by member name; Enum.Parse throws ArgumentException if a Range.Signs name
            // has no counterpart in Queries.Sign.
            return ((ERPConnect.Queries.Sign)(Enum.Parse(typeof(ERPConnect.Queries.Sign), sign.ToString())));
        }
        
        /// <summary>
        /// This method converts a XQL Range.Options type into a query's RangeOption type.
        /// Since both types do not share the same values, we do a triangulation.
        /// </summary>
        /// <param name="option">Range option.</param>
        /// <returns>Query range option.</returns>
        private ERPConnect.Queries.RangeOption ToRangeOption(Range.Options option) {
            // Explicit mapping, for example BT to Between and MP to Contains; any other option
            // throws XQLException.
            switch (option) {
                case Range.Options.BT:
                    return ERPConnect.Queries.RangeOption.Between;
                case Range.Options.EQ:
                    return ERPConnect.Queries.RangeOption.Equal;
                case Range.Options.GT:
                    return ERPConnect.Queries.RangeOption.GreaterThan;
                case Range.Options.GE:
                    return ERPConnect.Queries.RangeOption.GreaterEqual;
                case Range.Options.LT:
                    return ERPConnect.Queries.RangeOption.LessThan;
                case Range.Options.LE:
                    return ERPConnect.Queries.RangeOption.LessEqual;
                case Range.Options.MP:
                    return ERPConnect.Queries.RangeOption.Contains;
                case Range.Options.NE:
                    return ERPConnect.Queries.RangeOption.NotEqual;
                default:
                    throw new XQLException("Unsupported range option found.");
            }
        }
        
        /// <summary>
        /// This method throws an exception
        /// </summary>
        /// <param name="message">Message format.</param>
        /// <param name="arg">Format arguments.</param>
        private void Abort(string message, params string[] arg) {
            // Always throws, so code after an Abort call never runs; the format arguments go to
            // XQLException together with the message.
            throw new XQLException(message, arg);
        }
    }
}
