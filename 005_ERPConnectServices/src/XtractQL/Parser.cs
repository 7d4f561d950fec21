/*
 * Turns the token stream of an XtractQL script into a ParserResult whose Commands list holds one
 * Select, Function, MDX or Describe object per statement. It is a recursive-descent parser: each
 * Parse method reads its piece of syntax through Try/TryType (peek only), MayEat (consume if it
 * matches) and Eat (consume, abort on mismatch), and fills the command object handed down to it.
 * Two pieces of state are shared by every method: _token, the last consumed token, and _error, a
 * stack of context messages that Set pushes and Reset pops around each construct. Abort throws an
 * XQLException carrying either an explicit message or the innermost context message, so parsing
 * stops at the first error. Callers construct the parser with a tokenizer, call Parse once, then
 * read Result.
 */
namespace ERPConnectServices.XtractQL {
    
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Data;
    using System.Text;
    using ERPConnectServices.XtractQL;

    #endregion

    internal class Parser {

        #region Field Declarations

        /// <summary>
        /// Source of all tokens: Peek gives one token of lookahead without consuming it, Next
        /// consumes it; every Try and Eat helper below goes through this object.
        /// </summary>
        Tokenizer _tokenizer;
        /// <summary>
        /// Last token consumed by any Eat overload; some methods call Eat() and then read
        /// _token.Value again to reuse that text.
        /// </summary>
        Token _token;
        /// <summary>
        /// Stack of context error messages. Each Set must be matched by a Reset on the success path
        /// so that Abort() reports the message of the construct currently being parsed; when Abort
        /// throws, pushed messages stay on the stack.
        /// </summary>
        Stack _error;
        /// <summary>
        /// Backing field for Result; it stays null until Parse finishes without an exception.
        /// </summary>
        private ParserResult _result;

        #endregion

        public ParserResult Result {
            get {
                return _result;
            }
            set {
                _result = value;
            }
        }

        #region Constructors and Destructor

        /// <summary>
        /// _token starts as an EOT token so it is never null, even before the first Eat.
        /// </summary>
        public Parser(Tokenizer tokenizer) {
            _tokenizer = tokenizer;
            _token = new Token(TokenKind.EOT);
            _error = new Stack();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Parses the whole token stream in one pass; an XQLException from any Abort propagates out
        /// and Result is then left unassigned.
        /// </summary>
        public void Parse() {
            Result = ParseXtractQL();
        }

        #endregion

        #region Non-Public Methods

        /// <summary>
        /// Grammar: empty input, or one or more commands followed by end of text. An empty script
        /// yields a ParserResult with no commands rather than an error.
        /// </summary>
        private ParserResult ParseXtractQL() {
            ParserResult result = new ParserResult();

            // Only peeks, so for empty input the EOT token is left in the tokenizer.
            if (Try(TokenKind.EOT)) {
                return result;
            }

            result.Commands.Add(ParseCommand());
            // MayEat consumes EOT when it is reached, ending the loop; otherwise another command
            // must follow. After a trailing semicolon the next token is EOT, so "SELECT * FROM T;"
            // parses as one command.
            while (!MayEat(TokenKind.EOT)) {
                result.Commands.Add(ParseCommand());
            }

            return result;
        }

        /// <summary>
        /// Dispatches on the peeked keyword to the matching command parser, then enforces the
        /// separator rule. The result is a Select, Function, MDX or Describe object.
        /// </summary>
        private object ParseCommand() {
            object result = null;

            switch (Try()) {
                case TokenKind.Select:
                    result = ParseSelectCommand();
                    break;

                case TokenKind.Execute:
                    result = ParseExecuteCommand();
                    break;

                case TokenKind.Describe:
                    result = ParseDescribeCommand();
                    break;

                // Any other token is consumed so its text can appear in the message; Abort always
                // throws, so result never leaves this method as null.
                default:
                    string token = Eat();
                    if (string.IsNullOrEmpty(token)) {
                        Abort("Incorrect token found, expected SELECT or EXECUTE command.");
                    }
                    else if (token.ToUpper() == "CONNECTION") {
                        Abort("CONNECTION command must be defined as first command.");
                    }
                    else {
                        Abort("Incorrect token '{0}' found, expected SELECT or EXECUTE command.", token);
                    }
                    break;
            }

            // A semicolon is required only when more input follows. For "SELECT * FROM A DESCRIBE
            // STRUCTURE 'X'" the DESCRIBE keyword is not EOT, so Eat demands a semicolon and
            // aborts with "SELECT command must end with a semikolon (;)."
            if (!Try(TokenKind.EOT)) {
                // Command label for the semicolon message, chosen from the runtime type of the
                // parsed object; MDX and Function both report as EXECUTE.
                string eat = "The";

                if (result is Select)
                    eat = "SELECT";
                else if (result is Function || result is MDX)
                    eat = "EXECUTE";
                else if (result is Describe)
                    eat = "DESCRIBE";

                Eat(TokenKind.Semikolon, "{0} command must end with a semikolon (;).", eat);
            }

            return result;
        }

        /// <summary>
        /// SELECT [TOP n [SKIP m]] fields FROM source. The context message pushed here is the
        /// fallback for any Abort() in the nested parsers that push none of their own, and it is
        /// popped at the end.
        /// </summary>
        private Select ParseSelectCommand() {
            Set("SELECT command is not defined correctly.");
            Select result = new Select();

            Eat(TokenKind.Select);

            // TOP is only recognised directly after SELECT, and SKIP is only recognised inside the
            // TOP clause, so SKIP without TOP is a syntax error.
            if (Try(TokenKind.Top)) {
                ParseSelectResult(result);
            }

            ParseSelectFieldList(result);
            Eat(TokenKind.From, "SELECT command is missing the keyword FROM.");

            // QUERY and BWQUERY keywords pick those sources; anything else is treated as a table
            // name, with the TABLE keyword optional.
            switch (Try()) {
                case TokenKind.Query:
                    ParseSelectQuery(result);
                    break;

                case TokenKind.QueryBW:
                    ParseSelectQueryBW(result);
                    break;

                default:
                    ParseSelectTable(result);
                    break;
            }

            Reset();

            return result;
        }

        /// <summary>
        /// Reads TOP n and an optional SKIP m, each of which must be an integer token whose value
        /// is at least 1.
        /// </summary>
        private void ParseSelectResult(Select select) {
            Set("Result set definition for SELECT command is not defined correctly.");

            Eat(TokenKind.Top);
            int top;
            string value = Eat(TokenKind.Integer);
            // The Integer token is still text; a value such as 3000000000 fails int.TryParse and
            // aborts with the range message, and a value of 0 passes TryParse but fails the next
            // check.
            if (!int.TryParse(value, out top)) {
                Abort("Value for TOP definition must be in the value range of an integer type (from 1 to {0}).", int.MaxValue.ToString());
            }
            if (top < 1) {
                Abort("Value for TOP definition must be an integer greather than zero.");
            }
            select.Top = top;

            int skip;
            // SKIP follows the same rules as TOP: integer range first, then a minimum of 1.
            if (MayEat(TokenKind.Skip)) {
                string skipString = Eat(TokenKind.Integer);
                if (!int.TryParse(skipString, out skip)) {
                    Abort("Value for SKIP definition must be in the value range of an integer type. (from 1 to {0}).", int.MaxValue.ToString());
                }
                if (skip < 1) {
                    Abort("Value for SKIP definition must be an integer greather than zero.");
                }
                select.Skip = skip;
            }

            Reset();
        }

        /// <summary>
        /// Either a single asterisk, which adds no fields so Fields stays empty, or a
        /// comma-separated list of fields.
        /// </summary>
        private void ParseSelectFieldList(Select select) {
            Set("Field list for SELECT command is not defined correctly.");

            if (!MayEat(TokenKind.Asterisk)) {
                ParseSelectField(select);
                while (MayEat(TokenKind.Comma)) {
                    ParseSelectField(select);
                }
            }

            Reset();
        }

        /// <summary>
        /// Fields and FieldsAs always grow together, so they stay parallel by index. For "MATNR AS
        /// M, MAKTX" Fields becomes [MATNR, MAKTX] and FieldsAs becomes [M, MAKTX]; a field without
        /// AS is its own alias.
        /// </summary>
        private void ParseSelectField(Select select) {
            string field = Eat(TokenKind.Identifier, TokenKind.String, TokenKind.StringPassThrough);

            select.Fields.Add(field);

            if (MayEat(TokenKind.As)) {
                select.FieldsAs.Add(Eat(TokenKind.Identifier, TokenKind.String, TokenKind.StringPassThrough));
            }
            else {
                select.FieldsAs.Add(field);
            }
        }

        private void ParseSelectQuery(Select select) {
            // TOP is accepted for queries but SKIP is not. Skip values stored by this parser are
            // always at least 1, so any SKIP clause is rejected here.
            if (select.Skip > 0) {
                Abort("SKIP definition is not allowed for SELECT-QUERY command.");
            }

            select.Type = Select.Types.Query;

            Eat(TokenKind.Query);
            // The query name must be a string token; an identifier aborts with the given message.
            select.Name = Eat(TokenKind.String, "Missing name for SELECT-QUERY command.");

            Set("SELECT-QUERY command '{0}' is not defined correctly.", select.Name);

            if (Try(TokenKind.Into)) {
                select.Into = ParseInto();
            }

            // Criteria are separated by commas, not AND/OR, and each is parsed into a list of
            // Range objects keyed by field name.
            if (MayEat(TokenKind.Where)) {
                Set("WHERE clause for SELECT-QUERY command '{0}' is not defined correctly.", select.Name);

                ParseSelectQueryCriteria(select);
                while (MayEat(TokenKind.Comma)) {
                    ParseSelectQueryCriteria(select);
                }

                Reset();
            }

            if (MayEat(TokenKind.Using)) {
                select.Variant = Eat(TokenKind.String, "SELECT-QUERY command '{0}' is missing variant name after keyword USING.", select.Name);
            }

            Reset();
        }

        /// <summary>
        /// Same layout as the QUERY source but with no USING clause; neither TOP nor SKIP is
        /// allowed.
        /// </summary>
        private void ParseSelectQueryBW(Select select) {
            // Top values stored by this parser are always at least 1, so any TOP clause written
            // before FROM makes this check fail.
            if (select.Top > 0) {
                Abort("TOP definition is not allowed for SELECT-BWQUERY command.");
            }

            if (select.Skip > 0) {
                Abort("SKIP definition is not allowed for SELECT-BWQUERY command.");
            }

            select.Type = Select.Types.QueryBW;

            Eat(TokenKind.QueryBW);
            select.Name = Eat(TokenKind.String, "Missing name for SELECT-BWQUERY command.");

            Set("SELECT-BWQUERY command '{0}' is not defined correctly.", select.Name);

            if (Try(TokenKind.Into)) {
                select.Into = ParseInto();
            }

            if (MayEat(TokenKind.Where)) {
                Set("WHERE clause for SELECT-BWQUERY command '{0}' is not defined correctly.", select.Name);

                ParseSelectQueryCriteria(select);
                while (MayEat(TokenKind.Comma)) {
                    ParseSelectQueryCriteria(select);
                }

                Reset();
            }

            Reset();
        }

        /// <summary>
        /// Parses one criterion for a field in one of three forms: IN ((sign, option, low[, high])
        /// ...), BETWEEN low AND high, or a single comparison operator followed by a string or
        /// variable. Whichever form is used, the ranges list is stored under the field name in
        /// select.Ranges.
        /// </summary>
        private void ParseSelectQueryCriteria(Select select) {
            string field = Eat(TokenKind.Identifier, "Field criteria definition for SELECT-QUERY command '{0}' is not defined correctly.", select.Name);

            // Each field may appear in at most one criterion of a command; all its conditions
            // belong in one IN list.
            if (select.Ranges.ContainsKey(field)) {
                Abort("Multiple criteria defintions for field '{0}' and SELECT-QUERY command '{1}' are not valid.", field, select.Name);
            }

            ArrayList ranges = new ArrayList();

            Set("Criteria definition for field '{0}' and SELECT-QUERY command '{1}' is not defined correctly.", field, select.Name);

            // IN requires at least one range tuple inside the outer parentheses.
            if (MayEat(TokenKind.In)) {
                Set("Range criteria definition for field '{0}' and SELECT-QUERY command '{1}' is not defined correctly.", field, select.Name);

                Eat(TokenKind.ParenthesisOpen);
                ranges.Add(ParseSelectQueryCriteriaRange());
                // The loop runs until the closing parenthesis, and MayEat makes the commas between
                // tuples optional, so "(I, EQ, 'A') (E, EQ, 'B')" is accepted as well as the
                // comma-separated form.
                while (true) {
                    if (Try(TokenKind.ParenthesisClose))
                        break;

                    MayEat(TokenKind.Comma);
                    ranges.Add(ParseSelectQueryCriteriaRange());
                }
                Eat(TokenKind.ParenthesisClose);

                Reset();
            }
            else if (MayEat(TokenKind.Between)) {
                // BETWEEN stores a single inclusive range; each bound is either a quoted string or
                // a variable.
                Set("BETWEEN definition for field '{0}' and SELECT-QUERY command is not defined correctly.", field, select.Name);

                // A variable bound is stored as "@" followed by the variable token's text, while a
                // string bound is stored exactly as the token text.
                string lm = Try(TokenKind.Variable)
                    ? "@" + Eat(TokenKind.Variable)
                    : Eat(TokenKind.String);
                Eat(TokenKind.And);
                string hm = Try(TokenKind.Variable)
                    ? "@" + Eat(TokenKind.Variable)
                    : Eat(TokenKind.String);

                // The BT option carries both bounds; the other forms leave HighValue empty.
                ranges.Add(new Range(Range.Signs.Include, Range.Options.BT, lm, hm));

                Reset();
            }
            else if (Try(
                TokenKind.Equal, TokenKind.NotEqual,
                TokenKind.GreaterThan, TokenKind.LessThan,
                TokenKind.GreaterThanOrEqual, TokenKind.LessThanOrEqual,
                TokenKind.MatchesPattern)) 
            {
                // The operator token's text must be exactly the name of a Range.Options member,
                // since Enum.Parse is case-sensitive here and throws ArgumentException for an
                // unknown name.
                Range.Options option = (Range.Options)Enum.Parse(typeof(Range.Options), Eat());

                if (Try(TokenKind.String)) {
                    string value = Eat(TokenKind.String);
                    ranges.Add(new Range(Range.Signs.Include, option, value, string.Empty));
                }
                else if (Try(TokenKind.Variable)) {
                    string variable = "@" + Eat(TokenKind.Variable);
                    ranges.Add(new Range(Range.Signs.Include, option, variable, string.Empty));
                }
                else {
                    // Reports the context pushed for this field, as the operator is followed by
                    // neither a string nor a variable.
                    Abort();
                }
            }
            else {
                Abort("Criteria definition for field '{0}' and SELECT-QUERY command '{1}' is not valid.", field, select.Name);
            }

            // Reached only when a branch succeeded, because every failing path throws.
            select.Ranges.Add(field, ranges);

            Reset();
        }

        private Range ParseSelectQueryCriteriaRange() {
            Range range = new Range();

            Eat(TokenKind.ParenthesisOpen);
            // The sign token's text is compared with "I"; any other accepted token yields Exclude.
            range.Sign = Eat(TokenKind.Include, TokenKind.Exclude) == "I"
                             ? Range.Signs.Include
                             : Range.Signs.Exclude;
            Eat(TokenKind.Comma);
            range.Option = (Range.Options)Enum.Parse(typeof(Range.Options),
                                                     Eat(TokenKind.Equal, TokenKind.NotEqual,
                                                         TokenKind.GreaterThan, TokenKind.LessThan,
                                                         TokenKind.GreaterThanOrEqual, TokenKind.LessThanOrEqual,
                                                         TokenKind.Between, TokenKind.MatchesPattern));
            Eat(TokenKind.Comma);
            range.LowValue = Try(TokenKind.Variable)
                ? "@" + Eat(TokenKind.Variable)
                : Eat(TokenKind.String);
            // The high value is read only when a fourth element follows a comma; otherwise it
            // keeps the value set by the Range constructor.
            if (MayEat(TokenKind.Comma))
                range.HighValue = Try(TokenKind.Variable)
                    ? "@" + Eat(TokenKind.Variable)
                    : Eat(TokenKind.String);
            Eat(TokenKind.ParenthesisClose);

            return range;
        }

        private void ParseSelectTable(Select select) {
            select.Type = Select.Types.Table;

            MayEat(TokenKind.Table);
            select.Name = Eat(TokenKind.String, TokenKind.Identifier);

            Set("SELECT-TABLE command '{0}' is not defined correctly.", select.Name);

            if (Try(TokenKind.Into)) {
                select.Into = ParseInto();
            }

            if (MayEat(TokenKind.Where)) {
                Set("WHERE clause for SELECT-TABLE command '{0}' is not defined correctly.", select.Name);

                // The WHERE clause is rebuilt as normalised text rather than a tree, and the
                // variables it uses are collected into select.WhereClauseVariables.
                select.WhereClause = ParseSelectTableWhereExpression(select.WhereClauseVariables);

                Reset();
            }

            if (Try(TokenKind.WithOptions)) {
                // CUSTOMFUNCTIONNAME is the only setting key accepted; ParseSettings aborts on any
                // other key.
                select.WithOptions = ParseWithOptions(string.Format("SELECT-TABLE command '{0}'", select.Name), "CUSTOMFUNCTIONNAME");
            }
            
            Reset();
        }

        private string ParseSelectTableWhereExpression(StringCollection variables) {
            StringBuilder result = new StringBuilder();

            result.Append(ParseSelectTableWhereTerm(variables));

            while (Try(TokenKind.And, TokenKind.Or)) {
                result.AppendFormat(" {0} ", Eat(TokenKind.And, TokenKind.Or).ToUpper());
                result.Append(ParseSelectTableWhereTerm(variables));
            }

            return result.ToString().Trim();
        }

        /// <summary>
        /// term = "(" expression ")" or a single factor; nested parentheses recurse through
        /// ParseSelectTableWhereExpression and come out as "( ... )" with inner spacing.
        /// </summary>
        private string ParseSelectTableWhereTerm(StringCollection variables) {
            StringBuilder result = new StringBuilder();

            if (MayEat(TokenKind.ParenthesisOpen)) {
                result.Append("( ");
                result.Append(ParseSelectTableWhereExpression(variables));
                Eat(TokenKind.ParenthesisClose);
                result.Append(" )");
            }
            else {
                result.Append(ParseSelectTableWhereFactor(variables));    
            }

            return result.ToString();
        }

        /// <summary>
        /// factor = identifier followed by an optional NOT and then LIKE, IN or BETWEEN; or by IS
        /// [NOT] NULL; or by a comparison operator and value. The identifier is emitted in upper
        /// case.
        /// </summary>
        private string ParseSelectTableWhereFactor(StringCollection variables) {
            StringBuilder result = new StringBuilder();

            result.Append(Eat(TokenKind.Identifier).ToUpper());

            // After NOT only LIKE, IN or BETWEEN can follow; anything else falls to the BETWEEN
            // parser, whose Eat(Between) aborts.
            if (MayEat(TokenKind.Not)) {
                result.Append(" NOT");

                if (Try(TokenKind.MatchesPattern)) {
                    result.Append(ParseSelectTableWhereFactorLike(variables));
                }
                else if (Try(TokenKind.In)) {
                    result.Append(ParseSelectTableWhereFactorIn());
                }
                else {
                    result.Append(ParseSelectTableWhereFactorBetween(variables));
                }
            }
            else if (Try(TokenKind.MatchesPattern)) {
                result.Append(ParseSelectTableWhereFactorLike(variables));
            }
            else if (Try(TokenKind.In)) {
                result.Append(ParseSelectTableWhereFactorIn());
            }
            else if (Try(TokenKind.Between)) {
                result.Append(ParseSelectTableWhereFactorBetween(variables));
            }
            else if (Try(TokenKind.Is)) {
                // The NOT of IS NOT NULL is read inside the null parser, not by the NOT branch
                // above.
                result.Append(ParseSelectTableWhereFactorNull());
            }
            else {
                result.Append(ParseSelectTableWhereFactorOperator(variables));
            }

            return result.ToString();
        }

        /// <summary>
        /// Maps the peeked comparison token to a fixed SQL symbol with surrounding spaces, so the
        /// output symbol does not depend on how the operator was spelled in the input.
        /// </summary>
        private string ParseSelectTableWhereFactorOperator(StringCollection variables) {
            StringBuilder result = new StringBuilder();

            switch (TryType(
                TokenKind.Equal, TokenKind.NotEqual,
                TokenKind.GreaterThan, TokenKind.LessThan,
                TokenKind.GreaterThanOrEqual, TokenKind.LessThanOrEqual)) 
            {
                case TokenKind.Equal:
                    result.Append(" = ");
                    break;

                case TokenKind.NotEqual:
                    result.Append(" <> ");
                    break;

                case TokenKind.GreaterThan:
                    result.Append(" > ");
                    break;

                case TokenKind.LessThan:
                    result.Append(" < ");
                    break;

                case TokenKind.GreaterThanOrEqual:
                    result.Append(" >= ");
                    break;

                case TokenKind.LessThanOrEqual:
                    result.Append(" <= ");
                    break;

                default:
                    Abort();
                    break;
            }
            // Consumes the operator token whose kind was already checked by TryType; the NONE case
            // has thrown before this point.
            Eat();
            result.Append(ParseSelectTableWhereFactorValue(variables));

            return result.ToString();
        }

        /// <summary>
        /// Produces " IS NULL" or " IS NOT NULL".
        /// </summary>
        private string ParseSelectTableWhereFactorNull() {
            StringBuilder result = new StringBuilder();

            Eat(TokenKind.Is);
            result.Append(" IS");

            if (MayEat(TokenKind.Not)) {
                result.AppendFormat(" NOT");
            }

            Eat(TokenKind.Null);
            result.Append(" NULL");

            return result.ToString();
        }

        /// <summary>
        /// The pattern must be a quoted string or a variable; numbers and identifiers abort.
        /// </summary>
        private string ParseSelectTableWhereFactorLike(StringCollection variables) {
            StringBuilder result = new StringBuilder();

            Eat(TokenKind.MatchesPattern);
            result.Append(" LIKE ");

            switch (Try()) {
                case TokenKind.String:
                    result.AppendFormat("'{0}'", Eat());
                    break;

                case TokenKind.Variable:
                    // Each distinct variable name is recorded once; StringCollection.Contains uses
                    // exact, case-sensitive comparison, so "w" and "W" would both be recorded.
                    if (!variables.Contains(Eat())) {
                        variables.Add(_token.Value);
                    }
                    // Variables are written as quoted '@name' placeholders inside the rebuilt
                    // clause.
                    result.AppendFormat("'@{0}'", _token.Value);
                    break;

                default:
                    Abort();
                    break;
            }

            return result.ToString();
        }

        /// <summary>
        /// Both bounds go through the general value parser, so strings, numbers, variables and
        /// SY-DATUM are all allowed, and they need not be of the same kind.
        /// </summary>
        private string ParseSelectTableWhereFactorBetween(StringCollection variables) {
            StringBuilder result = new StringBuilder();

            Eat(TokenKind.Between);
            result.Append(" BETWEEN ");
            result.Append(ParseSelectTableWhereFactorValue(variables));
            Eat(TokenKind.And);
            result.Append(" AND ");
            result.Append(ParseSelectTableWhereFactorValue(variables));

            return result.ToString();
        }

        /// <summary>
        /// IN lists accept only quoted strings, at least one, each rewritten in single quotes and
        /// joined with ", ".
        /// </summary>
        private string ParseSelectTableWhereFactorIn() {
            StringBuilder result = new StringBuilder();

            Eat(TokenKind.In);
            result.Append(" IN ");
            Eat(TokenKind.ParenthesisOpen);
            result.Append("(");
            result.AppendFormat("'{0}'", Eat(TokenKind.String));
            while (MayEat(TokenKind.Comma)) {
                result.Append(", ");
                result.AppendFormat("'{0}'", Eat(TokenKind.String));
            }
            Eat(TokenKind.ParenthesisClose);
            result.Append(")");

            return result.ToString();
        }

        private string ParseSelectTableWhereFactorValue(StringCollection variables) {
            StringBuilder result = new StringBuilder();

            switch (Try()) {
                case TokenKind.String:
                    result.AppendFormat("'{0}'", Eat());
                    break;

                case TokenKind.Integer:
                case TokenKind.Number:
                    result.Append(Eat());
                    break;

                case TokenKind.Variable:
                    if (!variables.Contains(Eat())) {
                        variables.Add(_token.Value);
                    }
                    result.AppendFormat("'@{0}'", _token.Value);
                    break;

                case TokenKind.Identifier:
                    // SY-DATUM is the only identifier allowed as a value; the comparison is
                    // case-insensitive and the identifier is emitted in upper case.
                    StringCollection identifiers = new StringCollection { "SY-DATUM" };
                    if (!identifiers.Contains(Eat().ToUpper())) {
                        Abort("Identifier '{0}' is not valid for WHERE clause.", _token.Value);
                    }
                    result.Append(_token.Value.ToUpper());
                    break;

                default:
                    Abort();
                    break;
            }

            return result.ToString();
        }

        /// <summary>
        /// EXECUTE is followed by MDX for an MDX statement; every other token is handed to the
        /// function parser, which requires FUNCTION.
        /// </summary>
        private object ParseExecuteCommand() {
            Eat(TokenKind.Execute);

            return Try(TokenKind.MDX) 
                ? (object) ParseExecuteMDX() 
                : ParseExecuteFunction();
        }
        
        private MDX ParseExecuteMDX() {
            MDX result = new MDX();

            Eat(TokenKind.MDX, "Missing keyword MDX after EXECUTE.");
            Set("EXECUTE MDX command is not defined correctly.");
            result.Query = Eat(TokenKind.StringPassThrough);
            if (Try(TokenKind.Into)) {
                result.Into = ParseInto();
            }

            Reset();

            return result;
        }

        /// <summary>
        /// EXECUTE FUNCTION 'name' followed by IMPORTING, EXPORTING and TABLES sections in any
        /// order, each optional and at most once. The loop stops at the first token that starts
        /// none of these sections.
        /// </summary>
        private Function ParseExecuteFunction() {
            Function result = new Function();

            Eat(TokenKind.Function, "Missing keyword FUNCTION after EXECUTE.");
            result.Name = Eat(TokenKind.String, "Missing name for EXECUTE command.");

            Set("EXECUTE command '{0}' is not defined correctly.", result.Name);

            while (Try(TokenKind.Importing, TokenKind.Exporting, TokenKind.Tables)) {
                TokenKind token = Try();
                switch (token) {
                    case TokenKind.Importing:
                        // A section counts as already present once its Hashtable is non-null; each
                        // section parser assigns a new Hashtable before reading entries.
                        if (result.Imports != null) {
                            Abort("Section IMPORTING for EXECUTE command '{0}' cannot be defined more than once.", result.Name);
                        }
                        ParseImports(result);
                        break;

                    case TokenKind.Exporting:
                        if (result.Exports != null) {
                            Abort("Section EXPORTING for EXECUTE command '{0}' cannot be defined more than once.", result.Name);
                        }
                        ParseExports(result);
                        break;

                    case TokenKind.Tables:
                        if (result.Tables != null) {
                            Abort("Section TABLES for EXECUTE command '{0}' cannot be defined more than once.", result.Name);
                        }
                        ParseTables(result);
                        break;
                }
            }

            Reset();

            return result;
        }

        private void ParseImports(Function function) {
            Set("Section IMPORTING for EXECUTE command '{0}' is not defined correctly.", function.Name);

            function.Imports = new Hashtable();

            Eat(TokenKind.Importing);
            ParseImportsParameter(function);
            while (MayEat(TokenKind.Comma)) {
                ParseImportsParameter(function);
            }

            Reset();
        }

        /// <summary>
        /// Entry layout is variable, then "=", then the parameter identifier. The variable text
        /// goes to Into, and SetNameElementCombination must accept the identifier or the entry
        /// aborts.
        /// </summary>
        private void ParseImportsParameter(Function function) {
            FunctionParameter fp = new FunctionParameter();

            fp.Into = Eat(TokenKind.Variable);
            Eat(TokenKind.Equal);
            if (!fp.SetNameElementCombination(Eat(TokenKind.Identifier))) {
                Abort("Import parameter for EXECUTE command '{0}' is not valid.", function.Name);
            }
            // Entries are keyed by fp.Key; Hashtable.Add throws ArgumentException if the same key
            // appears twice in one section.
            function.Imports.Add(fp.Key, fp);
        }

        private void ParseExports(Function function) {
            Set("Section EXPORTING for EXECUTE command '{0}' is not defined correctly.", function.Name);

            function.Exports = new Hashtable();

            Eat(TokenKind.Exporting);
            ParseExportsParameter(function);
            while (MayEat(TokenKind.Comma)) {
                ParseExportsParameter(function);
            }

            Reset();
        }

        /// <summary>
        /// EXPORTING PARAM = value, where the value is either a literal (integer, number or string)
        /// stored in Scalar, or a variable stored in Variable.
        /// </summary>
        private void ParseExportsParameter(Function function) {
            FunctionParameter fp = new FunctionParameter();

            if (!fp.SetNameElementCombination(Eat(TokenKind.Identifier))) {
                Abort("Export parameter for EXECUTE command '{0}' is not valid.", function.Name);
            }

            Eat(TokenKind.Equal);

            switch (Try()) {
                case TokenKind.Integer:
                case TokenKind.Number:
                case TokenKind.String:
                    fp.Scalar = Eat();
                    break;

                case TokenKind.Variable:
                    fp.Variable = Eat();
                    break;

                default:
                    Abort("Assigned export parameter '{0}' for EXECUTE command '{1}' must be either string, number or variable.", fp.Key, function.Name);
                    break;
            }

            function.Exports.Add(fp.Key, fp);
        }

        private void ParseTables(Function function) {
            Set("Section TABLES for EXECUTE command '{0}' is not defined correctly.", function.Name);

            function.Tables = new Hashtable();

            Eat(TokenKind.Tables);
            ParseTablesParameter(function);
            while (MayEat(TokenKind.Comma)) {
                ParseTablesParameter(function);
            }

            Reset();
        }

        private void ParseTablesParameter(Function function) {
            FunctionParameter fp = new FunctionParameter();    

            if (!fp.SetNameElementCombination(Eat(TokenKind.Identifier))) {
                Abort("Tables parameter for EXECUTE command '{0}' is not valid.", function.Name);
            }

            // Without "=" the parameter carries no input data and only the optional INTO target.
            if (MayEat(TokenKind.Equal)) {
                if (Try(TokenKind.Variable)) {
                    fp.Variable = Eat();
                }
                else {
                    fp.Table = ParseTable(function, fp);
                }
            }

            if (Try(TokenKind.Into)) {
                fp.Into = ParseInto();
            }

            function.Tables.Add(fp.Key, fp);
        }

        /// <summary>
        /// Inline table: "((COL1, COL2) ('a', 'b') ('c', 'd'))". The column list comes first, and
        /// the commas after it and between rows are optional. At least one data row is required.
        /// </summary>
        private DataTable ParseTable(Function function, FunctionParameter fp) {
            Set("Table definition for parameter '{0}' and EXECUTE command '{1}' is not defined correctly.", fp.Key, function.Name);

            DataTable result = new DataTable();

            Eat(TokenKind.ParenthesisOpen);
            ParseTableMaps(result);
            MayEat(TokenKind.Comma);
            ParseTableValues(result, function, fp);
            while (true) {
                if (Try(TokenKind.ParenthesisClose))
                    break;

                MayEat(TokenKind.Comma);
                ParseTableValues(result, function, fp);
            }
            Eat(TokenKind.ParenthesisClose);

            Reset();

            return result;
        }

        /// <summary>
        /// Every column is created as a string column named by its identifier; at least one column
        /// is required.
        /// </summary>
        private void ParseTableMaps(DataTable dt) {
            Eat(TokenKind.ParenthesisOpen);
            dt.Columns.Add(new DataColumn(Eat(TokenKind.Identifier), typeof(String)));
            while (MayEat(TokenKind.Comma)) {
                dt.Columns.Add(new DataColumn(Eat(TokenKind.Identifier), typeof(String)));
            }
            Eat(TokenKind.ParenthesisClose);
        }

        /// <summary>
        /// Row values must be strings and may not outnumber the columns. With columns (A, B) and
        /// values ('1', '2', '3'), i is 2 when the third comma is read, so the check aborts. Fewer
        /// values leave the remaining array slots null.
        /// </summary>
        private void ParseTableValues(DataTable dt, Function function, FunctionParameter fp) {
            Eat(TokenKind.ParenthesisOpen);
            int i = 0;
            string[] rowValues = new string[dt.Columns.Count];
            rowValues[i++] = Eat(TokenKind.String);
            while (MayEat(TokenKind.Comma)) {
                if (i >= dt.Columns.Count) {
                    Abort("Number of defined columns and values for parameter '{0}' and EXECUTE command '{1}' are not matching.", fp.Key, function.Name);
                }
                rowValues[i++] = Eat(TokenKind.String);
            }
            Eat(TokenKind.ParenthesisClose);

            // The row is built with the table's schema and added only after all values have been
            // read.
            DataRow dr = dt.NewRow();
            dr.ItemArray = rowValues;
            dt.Rows.Add(dr);
        }

        private Describe ParseDescribeCommand() {
            Set("DESCRIBE command is not defined correctly.");

            Describe result = new Describe();

            Eat(TokenKind.Describe);

            switch (Try()) {
                case TokenKind.Table:
                    ParseDescribeTable(result);
                    break;

                case TokenKind.Query:
                    ParseDescribeQuery(result);
                    break;

                case TokenKind.QueryBW:
                    ParseDescribeQueryBW(result);
                    break;

                case TokenKind.Function:
                    ParseDescribeFunction(result);
                    break;

                case TokenKind.Structure:
                    ParseDescribeStructure(result);
                    break;

                default:
                    Abort();
                    break;
            }

            if (Try(TokenKind.Into)) {
                result.Into = ParseInto();
            }

            Reset();
            
            return result;
        }

        /// <summary>
        /// TABLE 'name' [GET FIELDS] describes one table; any other token after TABLE must start a
        /// CATALOG search.
        /// </summary>
        private void ParseDescribeTable(Describe describe) {
            Set("DESCRIBE TABLE command is not defined correctly.");

            Eat(TokenKind.Table);

            if (Try(TokenKind.String)) {
                describe.Type = Describe.Types.Table;
                describe.Table = Eat();
                if (MayEat(TokenKind.Get)) {
                    Eat(TokenKind.Fields);
                }
            }
            else {
                ParseDescribeTableCatalog(describe);
            }

            Reset();
        }

        /// <summary>
        /// CATALOG WHERE TABLENAME (= | LIKE) 'pattern'; the operator is stored as its uppercased
        /// token text.
        /// </summary>
        private void ParseDescribeTableCatalog(Describe describe) {
            Set("DESCRIBE TABLE CATALOG command is not defined correctly.");

            describe.Type = Describe.Types.TableCatalog;

            Eat(TokenKind.Catalog);
            Eat(TokenKind.Where);
            Eat(TokenKind.TableName);
            describe.TableWhereOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern).ToUpper();
            describe.TableWhereName = Eat(TokenKind.String);

            Reset();
        }

        /// <summary>
        /// QUERY is followed by CATALOG, USERGROUP or a quoted query name; anything else aborts
        /// with the DESCRIBE QUERY message.
        /// </summary>
        private void ParseDescribeQuery(Describe describe) {
            Set("DESCRIBE QUERY command is not defined correctly.");

            Eat(TokenKind.Query);
            switch (Try()) {
                case TokenKind.Catalog:
                    ParseDescribeQueryCatalog(describe);
                    break;

                case TokenKind.Usergroup:
                    ParseDescribeQueryUserGroup(describe);
                    break;

                default:
                    if (Try(TokenKind.String)) {
                        ParseDescribeQueryGet(describe);
                    }
                    else {
                        Abort();
                    }
                    break;
            }

            Reset();
        }

        /// <summary>
        /// QUERY 'name' GET FIELDS | VARIANTS | SELECTIONPARAMETERS.
        /// </summary>
        private void ParseDescribeQueryGet(Describe describe) {
            Set("DESCRIBE QUERY GET command is not defined correctly.");

            describe.Type = Describe.Types.Query;
            describe.Query = Eat(TokenKind.String);
            Eat(TokenKind.Get);
            TokenKind get = TryType(TokenKind.Fields, TokenKind.Variants, TokenKind.SelectionParameters);
            if (get == TokenKind.NONE) {
                Abort();
            }
            Eat();
            // QueryGet is the uppercased TokenKind member name, so TokenKind.SelectionParameters
            // becomes "SELECTIONPARAMETERS".
            describe.QueryGet = get.ToString().ToUpper();

            Reset();
        }

        private void ParseDescribeQueryCatalog(Describe describe) {
            Set("DESCRIBE QUERY CATALOG command is not defined correctly.");

            describe.Type = Describe.Types.QueryCatalog;

            Eat(TokenKind.Catalog);
            Eat(TokenKind.Where);

            ParseDescribeQueryCatalogParameter(describe);
            while (MayEat(TokenKind.Comma)) {
                ParseDescribeQueryCatalogParameter(describe);
            }

            Reset();
        }

        /// <summary>
        /// A catalog filter may combine USERGROUP, QUERYNAME and WORKSPACE conditions; a repeated
        /// condition overwrites the earlier value, and anything else must be a WORKSPACE condition.
        /// </summary>
        private void ParseDescribeQueryCatalogParameter(Describe describe) {
            if (MayEat(TokenKind.Usergroup)) {
                describe.QueryUserGroupOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern).ToUpper();
                describe.QueryUserGroup = Eat(TokenKind.String);
            }
            else if (MayEat(TokenKind.QueryName)) {
                describe.QueryNameOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern).ToUpper();
                describe.QueryName = Eat(TokenKind.String);
            }
            else {
                ParseDescribeQueryWorkspace(describe);
            }
        }

        private void ParseDescribeQueryUserGroup(Describe describe) {
            Set("DESCRIBE QUERY USERGROUP command is not defined correctly.");

            describe.Type = Describe.Types.QueryUserGroup;

            Eat(TokenKind.Usergroup);
            Eat(TokenKind.Where);
            ParseDescribeQueryWorkspace(describe);

            Reset();
        }

        /// <summary>
        /// WORKSPACE = 'G' | 'GLOBAL' | 'S' | 'STANDARD', compared case-insensitively and stored as
        /// the full word, so 'g' becomes "GLOBAL".
        /// </summary>
        private void ParseDescribeQueryWorkspace(Describe describe) {
            Eat(TokenKind.Workspace);
            Eat(TokenKind.Equal);
            switch (Eat(TokenKind.String).ToUpper()) {
                case "G":
                case "GLOBAL":
                    describe.QueryWorkSpace = "GLOBAL";
                    break;

                case "S":
                case "STANDARD":
                    describe.QueryWorkSpace = "STANDARD";
                    break;

                default:
                    Abort();
                    break;
            }
        }

        /// <summary>
        /// BWQUERY is followed by CATALOG or a quoted query name.
        /// </summary>
        private void ParseDescribeQueryBW(Describe describe) {
            Set("DESCRIBE BWQUERY command is not defined correctly.");

            Eat(TokenKind.QueryBW);
            switch (Try()) {
                case TokenKind.Catalog:
                    ParseDescribeQueryBWCatalog(describe);
                    break;

                case TokenKind.String:
                    ParseDescribeQueryBWGet(describe);
                    break;

                default:
                    Abort();
                    break;
            }

            Reset();
        }

        /// <summary>
        /// BWQUERY 'name' GET MEASURES | VARIABLES | DIMENSIONS | DIMENSIONSPROPERTIES.
        /// </summary>
        private void ParseDescribeQueryBWGet(Describe describe) {
            Set("DESCRIBE BWQUERY GET command is not defined correctly.");

            describe.Type = Describe.Types.QueryBW;
            describe.Query = Eat(TokenKind.String);
            Eat(TokenKind.Get);
            TokenKind get = TryType(TokenKind.Measures, TokenKind.Variables, TokenKind.Dimensions, TokenKind.DimensionsProperties);
            if (get == TokenKind.NONE) {
                Abort();
            }
            Eat();
            describe.QueryGet = get.ToString().ToUpper();
            // Dimension properties also need the dimension name as a string; the OF keyword before
            // it is optional.
            if (get == TokenKind.DimensionsProperties) {
                MayEat(TokenKind.Of);
                describe.QueryBWDimensionProperty = Eat(TokenKind.String);
            }

            Reset();
        }

        /// <summary>
        /// CATALOG WHERE CUBENAME (= | LIKE) 'name'; here the operator text is stored as written,
        /// without uppercasing.
        /// </summary>
        private void ParseDescribeQueryBWCatalog(Describe describe) {
            Set("DESCRIBE BWQUERY CATALOG command is not defined correctly.");

            describe.Type = Describe.Types.QueryBWCatalog;

            Eat(TokenKind.Catalog);
            Eat(TokenKind.Where);
            Eat(TokenKind.CubeName);
            describe.QueryBWNameOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern);
            describe.QueryBWName = Eat(TokenKind.String);

            Reset();
        }

        /// <summary>
        /// FUNCTION CATALOG ... searches functions; otherwise FUNCTION 'name' GET IMPORTING |
        /// EXPORTING | TABLES variants.
        /// </summary>
        private void ParseDescribeFunction(Describe describe) {
            Set("DESCRIBE FUNCTION command is not defined correctly.");

            Eat(TokenKind.Function);

            if (Try(TokenKind.Catalog)) {
                ParseDescribeFunctionCatalog(describe);
            }
            else {
                describe.Type = Describe.Types.Function;
                describe.Function = Eat(TokenKind.String);
                Eat(TokenKind.Get);
                if (MayEat(TokenKind.Importing)) {
                    describe.FunctionGet = "IMPORTING";
                }
                else if (MayEat(TokenKind.Exporting)) {
                    describe.FunctionGet = "EXPORTING";
                }
                else {
                    ParseDescribeFunctionTables(describe);
                }
            }

            Reset();
        }

        /// <summary>
        /// CATALOG WHERE FUNCTIONNAME (= | LIKE) 'name'; only the name is stored.
        /// </summary>
        private void ParseDescribeFunctionCatalog(Describe describe) {
            Set("DESCRIBE FUNCTION CATALOG command is not defined correctly.");

            describe.Type = Describe.Types.FunctionCatalog;

            Eat(TokenKind.Catalog);
            Eat(TokenKind.Where);
            Eat(TokenKind.FunctionName);
            Eat(TokenKind.Equal, TokenKind.MatchesPattern);
            describe.FunctionName = Eat(TokenKind.String);

            Reset();
        }

        /// <summary>
        /// Plain TABLES stands alone; TABLESSTRUCTURE and TABLESDATATABLE also need a table name
        /// string, with an optional OF before it.
        /// </summary>
        private void ParseDescribeFunctionTables(Describe describe) {
            if (MayEat(TokenKind.Tables)) {
                describe.FunctionGet = "TABLES";
            }
            else {
                if (MayEat(TokenKind.TablesStructure)) {
                    describe.FunctionGet = "TABLESSTRUCTURE";
                }
                else if (MayEat(TokenKind.TablesDataTable)) {
                    describe.FunctionGet = "TABLESDATATABLE";
                }
                else { 
                    Abort();
                }

                MayEat(TokenKind.Of);
                describe.FunctionTable = Eat(TokenKind.String);
            }
        }

        /// <summary>
        /// STRUCTURE 'name' stores the structure name.
        /// </summary>
        private void ParseDescribeStructure(Describe describe) {
            Set("DESCRIBE STRUCTURE command is not defined correctly.");

            describe.Type = Describe.Types.Structure;

            Eat(TokenKind.Structure);
            describe.Structure = Eat(TokenKind.String);

            Reset();
        }

        /// <summary>
        /// Returns the variable token's text for an INTO clause.
        /// </summary>
        private string ParseInto() {
            Eat(TokenKind.Into);

            return Eat(TokenKind.Variable, "Missing variable after INTO keyword.");
        }

        /// <summary>
        /// WITH OPTIONS ( key = 'value', ... ); the keys array lists the only keys accepted, and
        /// the parentheses are required.
        /// </summary>
        private StringDictionary ParseWithOptions(string section, params string[] keys) {
            Set("WITH clause for {0} is not defined correctly.", section);

            Eat(TokenKind.WithOptions);
            Eat(TokenKind.ParenthesisOpen);
            StringDictionary result = ParseSettings(false, "WITH clause of " + section, keys);
            Eat(TokenKind.ParenthesisClose);

            Reset();

            return result;
        }

        /// <summary>
        /// Reads comma-separated key = 'string' pairs. Keys are uppercased before being matched, so
        /// the allowed keys must be given in upper case. When required is true, every allowed key
        /// must appear.
        /// </summary>
        private StringDictionary ParseSettings(bool required, string section, params string[] keys) {
            // Checked up front so that an empty or malformed list gets a message naming the
            // section instead of the generic context message.
            if (!Try(TokenKind.Identifier)) {
                Abort("No setting keys defined for {0} or unknown syntax error found.", section);
            }

            StringDictionary result = new StringDictionary();
            do {
                string key = Eat(TokenKind.Identifier).ToUpper();
                bool valid = false;
                foreach (string validKey in keys) {
                    if (key == validKey) {
                        valid = true;
                        break;
                    }
                }
                if (!valid) {
                    Abort("Setting key '{0}' is not valid for {1}.", key, section);
                }
                Eat(TokenKind.Equal);
                string value = Eat(TokenKind.String);
                // StringDictionary.Add throws ArgumentException when a key is repeated.
                result.Add(key, value);
            }
            while (MayEat(TokenKind.Comma));
                
            if (required) {
                foreach (string key in keys) {
                    if (!result.ContainsKey(key)) {
                        Abort("Setting key '{0}' is not defined for {1}.", key, section);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Peek only: the kind of the next token, with nothing consumed.
        /// </summary>
        private TokenKind Try() {
            return _tokenizer.Peek().Type;
        }

        /// <summary>
        /// Returns the first listed kind that equals the next token's kind, or TokenKind.NONE,
        /// which lets callers switch on the result.
        /// </summary>
        private TokenKind TryType(params TokenKind[] types) {
            Token token = _tokenizer.Peek();
            foreach (TokenKind type in types) {
                if (token.Type == type) {
                    return token.Type;
                }
            }
            return TokenKind.NONE;
        }

        private bool Try(TokenKind type) {
            return _tokenizer.Peek().Type == type;
        }

        /// <summary>
        /// True when the next token is of any listed kind; nothing is consumed.
        /// </summary>
        private bool Try(params TokenKind[] types) {
            Token token = _tokenizer.Peek();
            foreach (TokenKind type in types) {
                if (token.Type == type) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Consumes the next token only when it has the given kind, so optional keywords and
        /// separators can be skipped in one call.
        /// </summary>
        private bool MayEat(TokenKind type) {
            bool result = Try(type);
            if (result)
                Eat(type);

            return result;
        }

        private bool MayEat(TokenKind type, out string value) {
            bool result = Try(type);
            value = result
                ? Eat(type)
                : null;

            return result;
        }

        /// <summary>
        /// Consumes the next token whatever its kind; callers use it after a Try has already
        /// checked the kind, or to report the offending text.
        /// </summary>
        private string Eat() {
            _token = _tokenizer.Next();

            return _token.Value;
        }

        /// <summary>
        /// Consumes the next token and aborts with the current context message if its kind differs.
        /// </summary>
        private string Eat(TokenKind type) {
            _token = _tokenizer.Next();
            if (_token.Type != type) {
                Abort();
            }

            return _token.Value;
        }

        /// <summary>
        /// Same as the single-kind Eat, but a non-empty format gives a specific message instead of
        /// the context one.
        /// </summary>
        private string Eat(TokenKind type, string format, params string[] arg) {
            _token = _tokenizer.Next();
            if (_token.Type != type) {
                if (string.IsNullOrEmpty(format)) {
                    Abort();
                }
                else {
                    Abort(format, arg);
                }
            }

            return _token.Value;
        }

        /// <summary>
        /// Accepts any of the listed kinds. The final return is never reached because Abort always
        /// throws, but C# requires a value on every path.
        /// </summary>
        private string Eat(params TokenKind[] types) {
            _token = _tokenizer.Next();
            foreach (TokenKind type in types) {
                if (_token.Type == type) {
                    return _token.Value;
                }
            }

            Abort();

            return string.Empty;
        }

        /// <summary>
        /// Formats the message immediately, so the pushed text already contains names such as the
        /// command name.
        /// </summary>
        private void Set(string message, params string[] arg) {
            _error.Push(string.Format(message, arg));
        }

        /// <summary>
        /// Pops the message of the construct just finished; each call must pair with an earlier
        /// Set.
        /// </summary>
        private void Reset() {
            _error.Pop();
        }

        /// <summary>
        /// Throws with the innermost context message, or "Syntax error found." when that message is
        /// empty. Stack.Peek throws InvalidOperationException on an empty stack, so a Set must be
        /// active whenever this overload can run.
        /// </summary>
        private void Abort() {
            string error = (string)_error.Peek();
            if (!string.IsNullOrEmpty(error)) {
                Abort(error);
            }
            throw new XQLException("Syntax error found.");
        }

        /// <summary>
        /// Every error path ends here, so parsing never continues after an error.
        /// </summary>
        private void Abort(string message, params string[] arg) {
            throw new XQLException(string.Format(message, arg));
        }

        #endregion
    }
}
