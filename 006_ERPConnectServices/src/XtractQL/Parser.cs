/*
 * Parses a token stream from a Tokenizer into a ParserResult that holds one command object per
 * statement: Select, Function or MDX for EXECUTE, and Describe. It is a recursive descent parser
 * in which each Parse method handles one grammar rule. The Try overloads only peek at the next
 * token, while Eat and MayEat advance the tokenizer and remember the consumed token in _token.
 * Error messages come from a context stack: a method pushes a description of what it is parsing
 * with Set and pops it with Reset, and an Abort without its own message throws XQLException with
 * the innermost description. Callers call Parse and then read Result.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;

namespace ERPConnectServices.XtractQL
{
	internal class Parser
	{
		/// <summary>
		/// Source of tokens; Peek is used for lookahead and Next for consumption.
		/// </summary>
		private Tokenizer _tokenizer;
		/// <summary>
		/// Last consumed token, overwritten by every Eat; some methods call Eat inside a condition
		/// and then read _token.Value, relying on this.
		/// </summary>
		private Token _token;
		/// <summary>
		/// Context messages pushed by Set and popped by Reset; Abort() reports the top entry.
		/// Because Abort throws, entries pushed by enclosing methods stay on the stack after a
		/// failure.
		/// </summary>
		private Stack _error;

		private ParserResult _result;
		public ParserResult Result
		{
			get { return _result; }
			set { _result = value; }
		}

		public Parser(Tokenizer tokenizer)
		{
			_tokenizer = tokenizer;
			_token = new Token(TokenKind.EOT);
			_error = new Stack();
		}

		public void Parse()
		{
			// Parse errors surface as XQLException thrown out of this call, so Result is only
			// assigned once the whole input has been parsed.
			Result = ParseXtractQL();
		}

		// XtractQL ::= Command*
		// Command ::= Select | Execute | Describe
		private ParserResult ParseXtractQL()
		{
			ParserResult parserResult = new ParserResult();

			// An empty input, where the first token is EOT, yields a result with no commands and
			// does not consume the EOT.
			if (Try(TokenKind.EOT)) return parserResult;
			else
			{
				parserResult.Commands.Add(ParseCommand());
				// MayEat both tests for and consumes EOT, so the loop ends after the end token and
				// any other token starts the next command.
				while (!MayEat(TokenKind.EOT))
				{
					parserResult.Commands.Add(ParseCommand());
				}
				return parserResult;
			}
		}

		private object ParseCommand()
		{
			object command = null;

			// Dispatches on the peeked keyword; the chosen method consumes the keyword itself.
			switch (Try())
			{
				case TokenKind.Select: command = ParseSelectCommand(); break;
				case TokenKind.Execute: command = ParseExecuteCommand(); break;
				case TokenKind.Describe: command = ParseDescribeCommand(); break;
				default:
					// Any other token is consumed only so its text can be quoted in the error. An
					// empty value gets the generic message, and CONNECTION (matched
					// case-insensitively) gets a hint about where it must appear.
					string token = Eat();
					if (String.IsNullOrEmpty(token)) Abort("Incorrect token found, expected SELECT or EXECUTE command.");
					else if (token.ToUpper() == "CONNECTION") Abort("CONNECTION command must be defined as first command.");
					else Abort("Incorrect token '{0}' found, expected SELECT or EXECUTE command.", token);
					break;
			}

			// The semicolon is required only when more input follows: with two commands the first
			// must end in ';', while the last may be followed directly by EOT with or without one.
			if (!Try(TokenKind.EOT))
			{
				// The command type picks the name used in the message; Function and MDX objects
				// both come from EXECUTE, hence the shared name.
				string commandName = "The";
				if (command is Select) commandName = "SELECT";
				else if ((command is Function) || (command is MDX)) commandName = "EXECUTE";
				else if (command is Describe) commandName = "DESCRIBE";

				Eat(TokenKind.Semikolon, "{0} command must end with a semikolon (;).", commandName);
			}

			return command;
		}

		// Select ::= SELECT [TOP Integer]
		//           FieldList
		//           FROM (Table | Query | QueryBW)
		private Select ParseSelectCommand()
		{
			// Context for the whole SELECT; inner methods push narrower contexts and Reset before
			// returning, so on success only this entry is left to pop at the end.
			Set("SELECT command is not defined correctly.");

			Select select = new Select();

			Eat(TokenKind.Select);

			// TOP is only detected here and is consumed inside ParseSelectResult. Because it comes
			// before FROM, the QUERY and QUERYBW branches can only reject it afterwards.
			if (Try(TokenKind.Top)) ParseSelectResult(select);

			ParseSelectFieldList(select);

			Eat(TokenKind.From, "SELECT command is missing the keyword FROM.");

			// QUERY and QUERYBW select those forms; any other token falls to the table form, where
			// the TABLE keyword itself is optional.
			switch (Try())
			{
				case TokenKind.Query: ParseSelectQuery(select); break;
				case TokenKind.QueryBW: ParseSelectQueryBW(select); break;
				default: ParseSelectTable(select); break;
			}

			Reset();

			return select;
		}

		// SELECT Result ::= Top [SKIP Integer]
		private void ParseSelectResult(Select select)
		{
			Set("Result set definition for SELECT command is not defined correctly.");

			Eat(TokenKind.Top);
			// Eat(Integer) guarantees the token kind, but TryParse still fails on an Int32
			// overflow such as TOP 3000000000. TOP 0 parses but is rejected by the next check, so
			// valid values run from 1 to Int32.MaxValue.
			string topValue = Eat(TokenKind.Integer);
			int top;
			if (!Int32.TryParse(topValue, out top))
			{
				Abort("Value for TOP definition must be in the value range of an integer type (from 1 to {0}).", Int32.MaxValue.ToString());
			}
			if (top < 1) Abort("Value for TOP definition must be an integer greather than zero.");
			select.Top = top;

			// SKIP is accepted only directly after the TOP value; without TOP this method is never
			// entered and a SKIP token fails in the field list instead.
			if (MayEat(TokenKind.Skip))
			{
				string skipValue = Eat(TokenKind.Integer);
				int skip;
				if (!Int32.TryParse(skipValue, out skip))
				{
					Abort("Value for SKIP definition must be in the value range of an integer type. (from 1 to {0}).", Int32.MaxValue.ToString());
				}
				if (skip < 1) Abort("Value for SKIP definition must be an integer greather than zero.");
				select.Skip = skip;
			}

			Reset();
		}

		// FieldList ::= (* | Field [AS Alias] [, Field [AS Alias]])
		private void ParseSelectFieldList(Select select)
		{
			Set("Field list for SELECT command is not defined correctly.");

			// With '*' no field is added to Fields or FieldsAs; otherwise at least one field is
			// required and more may follow after commas.
			if (!MayEat(TokenKind.Asterisk))
			{
				ParseSelectField(select);
				while (MayEat(TokenKind.Comma))
				{
					ParseSelectField(select);
				}
			}

			Reset();
		}

		private void ParseSelectField(Select select)
		{
			// Field names may be identifiers, quoted strings or pass-through strings.
			string field = Eat(TokenKind.Identifier, TokenKind.String, TokenKind.StringPassThrough);
			select.Fields.Add(field);
			// FieldsAs gets one entry per field: the alias if AS is given, otherwise the field
			// name itself. This keeps both lists index-aligned, so 'A AS X, B' yields Fields [A,
			// B] and FieldsAs [X, B].
			if (MayEat(TokenKind.As)) select.FieldsAs.Add(Eat(TokenKind.Identifier, TokenKind.String, TokenKind.StringPassThrough));
			else select.FieldsAs.Add(field);
		}

		// Query ::= QUERY "QueryName"
		//          [WHERE Criteria]
		//          [USING Variant]
		private void ParseSelectQuery(Select select)
		{
			// TOP and SKIP were parsed before FROM, so the SKIP restriction for queries can only
			// be checked once the form is known.
			if (select.Skip > 0) Abort("SKIP definition is not allowed for SELECT-QUERY command.");

			select.Type = Select.Types.Query;

			Eat(TokenKind.Query);
			// The name must be a String token; Set comes after it so that the context message can
			// include the name.
			select.Name = Eat(TokenKind.String, "Missing name for SELECT-QUERY command.");

			Set("SELECT-QUERY command '{0}' is not defined correctly.", select.Name);

			// INTO is checked before WHERE and USING, which fixes the order of the clauses.
			if (Try(TokenKind.Into)) select.Into = ParseInto();

			if (MayEat(TokenKind.Where))
			{
				Set("WHERE clause for SELECT-QUERY command '{0}' is not defined correctly.", select.Name);

				ParseSelectQueryCriteria(select);

				// Criteria are comma-separated, and each one adds one entry keyed by field name to
				// select.Ranges.
				while (MayEat(TokenKind.Comma))
				{
					ParseSelectQueryCriteria(select);
				}

				Reset();
			}

			// The variant name after USING must be an identifier.
			if (MayEat(TokenKind.Using)) select.Variant = Eat(TokenKind.Identifier, "SELECT-QUERY command '{0}' is missing variant name after keyword USING.", select.Name);

			Reset();
		}

		// QueryBW ::= QUERYBW "QueryBWName"
		//            [WHERE Criteria]
		private void ParseSelectQueryBW(Select select)
		{
			// Unlike the QUERY form, the BW query form rejects both TOP and SKIP and has no USING
			// clause.
			if (select.Top > 0) Abort("TOP definition is not allowed for SELECT-BWQUERY command.");
			if (select.Skip > 0) Abort("SKIP definition is not allowed for SELECT-BWQUERY command.");

			select.Type = Select.Types.QueryBW;

			Eat(TokenKind.QueryBW);
			select.Name = Eat(TokenKind.String, "Missing name for SELECT-BWQUERY command.");

			Set("SELECT-BWQUERY command '{0}' is not defined correctly.", select.Name);

			if (Try(TokenKind.Into)) select.Into = ParseInto();

			if (MayEat(TokenKind.Where))
			{
				Set("WHERE clause for SELECT-BWQUERY command '{0}' is not defined correctly.", select.Name);

				// The criteria parser of the QUERY form is reused, so its error messages mention
				// SELECT-QUERY.
				ParseSelectQueryCriteria(select);

				while (MayEat(TokenKind.Comma))
				{
					ParseSelectQueryCriteria(select);
				}

				Reset();
			}

			Reset();
		}

		// Criteria ::= FieldName
		//            ( IN ( Range [, Range] )
		//            | BETWEEN Start AND End
		//            | (Equal | NotEqual | GreaterThan | LessThan | GreaterThanOrEqual | LessThanOrEqual | MatchesPattern) Single )
		private void ParseSelectQueryCriteria(Select select)
		{
			// A second criterion for the same field is rejected because Ranges is keyed by field
			// name.
			string fieldName = Eat(TokenKind.Identifier, "Field criteria definition for SELECT-QUERY command '{0}' is not defined correctly.", select.Name);
			if (select.Ranges.ContainsKey(fieldName)) Abort("Multiple criteria defintions for field '{0}' and SELECT-QUERY command '{1}' are not valid.", fieldName, select.Name);

			// Every criteria form collects its ranges here, and they are stored as one Ranges
			// entry at the end.
			ArrayList ranges = new ArrayList();

			Set("Criteria definition for field '{0}' and SELECT-QUERY command '{1}' is not defined correctly.", fieldName, select.Name);

			if (MayEat(TokenKind.In))
			{
				Set("Range criteria definition for field '{0}' and SELECT-QUERY command '{1}' is not defined correctly.", fieldName, select.Name);

				// IN takes one or more parenthesised ranges. The comma between ranges is optional
				// and the loop ends only at the closing parenthesis, so ranges written back to
				// back are accepted just like the comma-separated form.
				Eat(TokenKind.ParenthesisOpen);
				ranges.Add(ParseSelectQueryCriteriaRange());
				while (true)
				{
					if (Try(TokenKind.ParenthesisClose)) break;
					MayEat(TokenKind.Comma);
					ranges.Add(ParseSelectQueryCriteriaRange());
				}
				Eat(TokenKind.ParenthesisClose);
				
				Reset();
			}
			else if (MayEat(TokenKind.Between))
			{
				Set("BETWEEN definition for field '{0}' and SELECT-QUERY command is not defined correctly.", fieldName, select.Name);

				// Each bound may be a String token or a variable; a variable is stored as '@'
				// followed by its token value. BETWEEN low AND high becomes a single Include range
				// with option BT.
				string low = Try(TokenKind.Variable) ? "@" + Eat(TokenKind.Variable) : Eat(TokenKind.String);
				Eat(TokenKind.And);
				string high = Try(TokenKind.Variable) ? "@" + Eat(TokenKind.Variable) : Eat(TokenKind.String);

				ranges.Add(new Range(Range.Signs.Include, Range.Options.BT, low, high));

				Reset();
			}
			else if (Try(TokenKind.Equal, TokenKind.NotEqual, TokenKind.GreaterThan, TokenKind.LessThan, TokenKind.GreaterThanOrEqual, TokenKind.LessThanOrEqual, TokenKind.MatchesPattern))
			{
				// The operator token's text is parsed as a Range.Options member name, so the
				// values of these token kinds must match enum names. The high value is left empty
				// for single-value comparisons.
				Range.Options option = (Range.Options)Enum.Parse(typeof(Range.Options), Eat());

				if (Try(TokenKind.String))
				{
					string low = Eat(TokenKind.String);
					ranges.Add(new Range(Range.Signs.Include, option, low, String.Empty));
				}
				else if (Try(TokenKind.Variable))
				{
					string low = "@" + Eat(TokenKind.Variable);
					ranges.Add(new Range(Range.Signs.Include, option, low, String.Empty));
				}
				else Abort();
			}
			else Abort("Criteria definition for field '{0}' and SELECT-QUERY command '{1}' is not valid.", fieldName, select.Name);

			// Reset then pops the criteria context that was pushed after the field name.
			select.Ranges.Add(fieldName, ranges);

			Reset();
		}

		// Range ::= ( Sign, Option, LowValue [, HighValue] )
		// Sign ::= Include | Exclude
		// Option ::= EQ | NE | GT | LT | GE | LE | BT | CP
		private Range ParseSelectQueryCriteriaRange()
		{
			Range range = new Range();

			Eat(TokenKind.ParenthesisOpen);
			// Eat ensures an Include or Exclude token; the value 'I' means Include and any other
			// value means Exclude.
			range.Sign = (Range.Signs)(Eat(TokenKind.Include, TokenKind.Exclude) == "I" ? Range.Signs.Include : Range.Signs.Exclude);
			Eat(TokenKind.Comma);
			// Unlike single criteria, a range may also use the BETWEEN option; the token text is
			// mapped to Range.Options by name.
			range.Option = (Range.Options)Enum.Parse(typeof(Range.Options), Eat(TokenKind.Equal, TokenKind.NotEqual, TokenKind.GreaterThan, TokenKind.LessThan, TokenKind.GreaterThanOrEqual, TokenKind.LessThanOrEqual, TokenKind.Between, TokenKind.MatchesPattern));
			Eat(TokenKind.Comma);
			range.LowValue = Try(TokenKind.Variable) ? "@" + Eat(TokenKind.Variable) : Eat(TokenKind.String);
			// The high value is optional and is read only when another comma follows the low
			// value.
			if (MayEat(TokenKind.Comma)) range.HighValue = Try(TokenKind.Variable) ? "@" + Eat(TokenKind.Variable) : Eat(TokenKind.String);
			Eat(TokenKind.ParenthesisClose);

			return range;
		}

		// Table ::= [TABLE] TableName
		//          [WHERE expression]
		//          [WITH-OPTIONS ( Settings )]
		private void ParseSelectTable(Select select)
		{
			select.Type = Select.Types.Table;

			MayEat(TokenKind.Table);
			// The table name may be a String token or a bare identifier.
			select.Name = Eat(TokenKind.String, TokenKind.Identifier);

			Set("SELECT-TABLE command '{0}' is not defined correctly.", select.Name);

			if (Try(TokenKind.Into)) select.Into = ParseInto();

			if (MayEat(TokenKind.Where))
			{
				Set("WHERE clause for SELECT-TABLE command '{0}' is not defined correctly.", select.Name);

				// The WHERE clause is rebuilt as text, and the variables it references are
				// collected into select.WhereClauseVariables.
				select.WhereClause = ParseSelectTableWhereExpression(select.WhereClauseVariables);

				Reset();
			}

			// Only CUSTOMFUNCTIONNAME is allowed inside WITH-OPTIONS here, and it is optional
			// because ParseWithOptions passes required as false.
			if (Try(TokenKind.WithOptions)) select.WithOptions = ParseWithOptions(string.Format("SELECT-TABLE command '{0}'", select.Name), "CUSTOMFUNCTIONNAME");

			Reset();
		}

		// Expression ::= Term { ( "AND" | "OR" ) Term }
		// Term ::= Factor | "(" Expression ")"
		// Factor ::= Identifier "IN" "(" Expression { "," Expression } ")" | Identifier ("EQ"|"NE"|"GT"|"LT"|"GE"|"LE") value
		private string ParseSelectTableWhereExpression(StringCollection variables)
		{
			// Builds a flat string in which AND and OR keep their input order and parentheses are
			// copied as written. Example: matnr EQ 'X' AND ( werks EQ variable plant OR lgort GT 5
			// ) gives MATNR = 'X' AND ( WERKS = '@plant' OR LGORT > 5 ).
			StringBuilder sb = new StringBuilder();

			sb.Append(ParseSelectTableWhereTerm(variables));

			while (Try(TokenKind.And, TokenKind.Or))
			{
				sb.AppendFormat(" {0} ", Eat(TokenKind.And, TokenKind.Or).ToUpper());
				sb.Append(ParseSelectTableWhereTerm(variables));
			}

			return sb.ToString().Trim();
		}

		private string ParseSelectTableWhereTerm(StringCollection variables)
		{
			StringBuilder sb = new StringBuilder();

			// A parenthesised term recurses into a full expression and is rendered as '( ... )'
			// with inner spaces.
			if (MayEat(TokenKind.ParenthesisOpen))
			{
				sb.Append("( ");
				sb.Append(ParseSelectTableWhereExpression(variables));
				Eat(TokenKind.ParenthesisClose);
				sb.Append(" )");
			}
			else sb.Append(ParseSelectTableWhereFactor(variables));

			return sb.ToString();
		}

		private string ParseSelectTableWhereFactor(StringCollection variables)
		{
			StringBuilder sb = new StringBuilder();

			// Every factor starts with a field identifier, emitted in upper case.
			sb.Append(Eat(TokenKind.Identifier).ToUpper());

			// After NOT only LIKE, IN or BETWEEN may follow; any other token goes to the BETWEEN
			// parser, whose Eat(Between) then aborts.
			if (MayEat(TokenKind.Not))
			{
				sb.Append(" NOT");

				if (Try(TokenKind.MatchesPattern)) sb.Append(ParseSelectTableWhereFactorLike(variables));
				else if (Try(TokenKind.In)) sb.Append(ParseSelectTableWhereFactorIn());
				else sb.Append(ParseSelectTableWhereFactorBetween(variables));
			}
			else if (Try(TokenKind.MatchesPattern)) sb.Append(ParseSelectTableWhereFactorLike(variables));
			else if (Try(TokenKind.In)) sb.Append(ParseSelectTableWhereFactorIn());
			else if (Try(TokenKind.Between)) sb.Append(ParseSelectTableWhereFactorBetween(variables));
			else if (Try(TokenKind.Is)) sb.Append(ParseSelectTableWhereFactorNull());
			else sb.Append(ParseSelectTableWhereFactorOperator(variables));
			
			return sb.ToString();
		}

		private string ParseSelectTableWhereFactorOperator(StringCollection variables)
		{
			StringBuilder sb = new StringBuilder();

			// TryType maps the peeked operator kind to its SQL symbol without consuming it. NONE
			// aborts, and the Eat after the switch consumes the operator.
			switch (TryType(TokenKind.Equal, TokenKind.NotEqual, TokenKind.GreaterThan, TokenKind.LessThan, TokenKind.GreaterThanOrEqual, TokenKind.LessThanOrEqual))
			{
				case TokenKind.Equal: sb.Append(" = "); break;
				case TokenKind.NotEqual: sb.Append(" <> "); break;
				case TokenKind.GreaterThan: sb.Append(" > "); break;
				case TokenKind.LessThan: sb.Append(" < "); break;
				case TokenKind.GreaterThanOrEqual: sb.Append(" >= "); break;
				case TokenKind.LessThanOrEqual: sb.Append(" <= "); break;
				default: Abort(); break;
			}
			Eat();

			sb.Append(ParseSelectTableWhereFactorValue(variables));

			return sb.ToString();
		}

		private string ParseSelectTableWhereFactorNull()
		{
			StringBuilder sb = new StringBuilder();

			Eat(TokenKind.Is);
			sb.Append(" IS");

			// Produces ' IS NULL' or ' IS NOT NULL' after the field name.
			if (MayEat(TokenKind.Not)) sb.AppendFormat(" NOT");

			Eat(TokenKind.Null);
			sb.Append(" NULL");

			return sb.ToString();
		}

		private string ParseSelectTableWhereFactorLike(StringCollection variables)
		{
			StringBuilder sb = new StringBuilder();

			// MatchesPattern is rendered as LIKE; the pattern is either a quoted String or a
			// variable.
			Eat(TokenKind.MatchesPattern);
			sb.Append(" LIKE ");
			switch (Try())
			{
				case TokenKind.String: sb.AppendFormat("'{0}'", Eat()); break;
				// Eat() inside the condition consumes the variable and sets _token, which the
				// following statements read. Each variable name is recorded in variables only
				// once, but every occurrence is emitted as a quoted '@name'.
				case TokenKind.Variable: if (!variables.Contains(Eat())) variables.Add(_token.Value); sb.AppendFormat("'@{0}'", _token.Value); break;
				default: Abort(); break;
			}

			return sb.ToString();
		}

		private string ParseSelectTableWhereFactorBetween(StringCollection variables)
		{
			StringBuilder sb = new StringBuilder();

			// Each bound is any value accepted by ParseSelectTableWhereFactorValue, including
			// numbers and SY-DATUM.
			Eat(TokenKind.Between);
			sb.Append(" BETWEEN ");
			sb.Append(ParseSelectTableWhereFactorValue(variables));
			Eat(TokenKind.And);
			sb.Append(" AND ");
			sb.Append(ParseSelectTableWhereFactorValue(variables));

			return sb.ToString();
		}

		private string ParseSelectTableWhereFactorIn()
		{
			StringBuilder sb = new StringBuilder();

			Eat(TokenKind.In);
			sb.Append(" IN ");
			Eat(TokenKind.ParenthesisOpen);
			sb.Append("(");
			// IN lists in the table WHERE clause accept only String tokens, at least one, and each
			// is quoted; no variables are collected here.
			sb.AppendFormat("'{0}'", Eat(TokenKind.String));
			while (MayEat(TokenKind.Comma))
			{
				sb.Append(", ");
				sb.AppendFormat("'{0}'", Eat(TokenKind.String));
			}
			Eat(TokenKind.ParenthesisClose);
			sb.Append(")");

			return sb.ToString();
		}

		private string ParseSelectTableWhereFactorValue(StringCollection variables)
		{
			StringBuilder sb = new StringBuilder();

			switch (Try())
			{
				// Strings are wrapped in single quotes, while integers and numbers are copied as
				// written.
				case TokenKind.String: sb.AppendFormat("'{0}'", Eat()); break;
				case TokenKind.Integer: case TokenKind.Number: sb.Append(Eat()); break;
				case TokenKind.Variable: if (!variables.Contains(Eat())) variables.Add(_token.Value); sb.AppendFormat("'@{0}'", _token.Value); break;
				case TokenKind.Identifier:
					// The only identifier allowed as a value is SY-DATUM, matched
					// case-insensitively and emitted in upper case.
					if (!(new StringCollection() { "SY-DATUM" }.Contains(Eat().ToUpper()))) Abort("Identifier '{0}' is not valid for WHERE clause.", _token.Value);
					sb.Append(_token.Value.ToUpper());
					break;
				default: Abort(); break;
			}

			return sb.ToString();
		}

		// Execute ::= ( Function | MDX )
		private object ParseExecuteCommand()
		{
			Eat(TokenKind.Execute);

			object command;

			// Any token other than MDX goes to the function form, where a missing FUNCTION keyword
			// produces its own message.
			if (!Try(TokenKind.MDX)) command = ParseExecuteFunction();
			else command = ParseExecuteMDX();

			return command;
		}

		// MDX ::= MDX PassThroughString [INTO Variable]
		private MDX ParseExecuteMDX()
		{
			MDX mdx = new MDX();

			Eat(TokenKind.MDX, "Missing keyword MDX after EXECUTE.");
			// The MDX text must be a pass-through string token.
			mdx.Query = Eat(TokenKind.StringPassThrough, "Missing query string for EXECUTE MDX command.");

			if (Try(TokenKind.Into)) mdx.Into = ParseInto();

			return mdx;
		}

		// Function ::= FUNCTION "FunctionName"     
		//         [IMPORTING   [ Variable  = FieldName ][, ...]]
		//         [EXPORTING   [ FieldName = ( String | Number | Variable ) ][, ...]]
		//         [TABLES      [ TableName [= ( Variable | Table )] [INTO Variable] ][, ...]]
		private Function ParseExecuteFunction()
		{
			Function function = new Function();

			Eat(TokenKind.Function, "Missing keyword FUNCTION after EXECUTE.");
			function.Name = Eat(TokenKind.String, "Missing name for EXECUTE command.");

			Set("EXECUTE command '{0}' is not defined correctly.", function.Name);

			// Sections may come in any order. A section seen twice aborts because its Hashtable is
			// created only when that section is first parsed.
			while (Try(TokenKind.Importing, TokenKind.Exporting, TokenKind.Tables))
			{
				switch (Try())
				{
					case TokenKind.Importing: if (function.Imports != null) Abort("Section IMPORTING for EXECUTE command '{0}' cannot be defined more than once.", function.Name); ParseImports(function); break;
					case TokenKind.Exporting: if (function.Exports != null) Abort("Section EXPORTING for EXECUTE command '{0}' cannot be defined more than once.", function.Name); ParseExports(function); break;
					case TokenKind.Tables: if (function.Tables != null) Abort("Section TABLES for EXECUTE command '{0}' cannot be defined more than once.", function.Name); ParseTables(function); break;
				}
			}

			Reset();

			return function;
		}

		// Imports ::= IMPORTING 
		//              Variable = FieldName
		//             [, ...]
		private void ParseImports(Function function)
		{
			Set("Section IMPORTING for EXECUTE command '{0}' is not defined correctly.", function.Name);

			// Creating the table here marks the section as present for the duplicate check in
			// ParseExecuteFunction.
			function.Imports = new Hashtable();

			Eat(TokenKind.Importing);
			ParseImportsParameter(function);
			while (MayEat(TokenKind.Comma))
			{
				ParseImportsParameter(function);
			}

			Reset();
		}

		private void ParseImportsParameter(Function function)
		{
			FunctionParameter fp = new FunctionParameter();

			// An import puts the variable first, followed by '=' and the parameter identifier.
			fp.Into = Eat(TokenKind.Variable);
			Eat(TokenKind.Equal);

			// The identifier is passed to SetNameElementCombination, and a false return aborts.
			// The resulting fp.Key is used as the key in Imports.
			if (!fp.SetNameElementCombination(Eat(TokenKind.Identifier))) Abort("Import parameter for EXECUTE command '{0}' is not valid.", function.Name);

			function.Imports.Add(fp.Key, fp);
		}

		// Exports ::= EXPORTING 
		//              FieldName = ( String | Number | Variable )
		//             [, ...]
		private void ParseExports(Function function)
		{
			Set("Section EXPORTING for EXECUTE command '{0}' is not defined correctly.", function.Name);

			function.Exports = new Hashtable();

			Eat(TokenKind.Exporting);
			ParseExportsParameter(function);
			while (MayEat(TokenKind.Comma))
			{
				ParseExportsParameter(function);
			}

			Reset();
		}

		private void ParseExportsParameter(Function function)
		{
			FunctionParameter fp = new FunctionParameter();

			if (!fp.SetNameElementCombination(Eat(TokenKind.Identifier))) Abort("Export parameter for EXECUTE command '{0}' is not valid.", function.Name);
			Eat(TokenKind.Equal);
			switch (Try())
			{
				// Integer, Number and String values are all stored as scalar text, while a
				// variable is stored separately in fp.Variable.
				case TokenKind.Integer: case TokenKind.Number: case TokenKind.String: fp.Scalar = Eat(); break;
				case TokenKind.Variable: fp.Variable = Eat(); break;
				default: Abort("Assigned export parameter '{0}' for EXECUTE command '{1}' must be either string, number or variable.", fp.Key, function.Name); break;
			}

			function.Exports.Add(fp.Key, fp);
		}

		// Tables ::= TABLES 
		//             TableName [= ( Variable | Table )] [INTO Variable]
		//           [, ...]
		private void ParseTables(Function function)
		{
			Set("Section TABLES for EXECUTE command '{0}' is not defined correctly.", function.Name);

			function.Tables = new Hashtable();

			Eat(TokenKind.Tables);
			ParseTablesParameter(function);
			while (MayEat(TokenKind.Comma))
			{
				ParseTablesParameter(function);
			}

			Reset();
		}

		private void ParseTablesParameter(Function function)
		{
			FunctionParameter fp = new FunctionParameter();

			if (!fp.SetNameElementCombination(Eat(TokenKind.Identifier))) Abort("Tables parameter for EXECUTE command '{0}' is not valid.", function.Name);
			// A table parameter may stand alone, take a variable, or take an inline table literal,
			// and INTO may follow in each case.
			if (MayEat(TokenKind.Equal))
			{
				if (Try(TokenKind.Variable)) fp.Variable = Eat();
				else fp.Table = ParseTable(function, fp);
			}

			if (Try(TokenKind.Into)) fp.Into = ParseInto();

			function.Tables.Add(fp.Key, fp);
		}

		// Table ::= ( ( TableFields )
		//             [,] ( TableValues )
		//             [[,] ( TableValues ) ...]
		//           )
		private DataTable ParseTable(Function function, FunctionParameter fp)
		{
			Set("Table definition for parameter '{0}' and EXECUTE command '{1}' is not defined correctly.", fp.Key, function.Name);

			DataTable dt = new DataTable();

			// The layout is an outer parenthesis holding a column list and one or more row tuples,
			// with optional commas between them.
			Eat(TokenKind.ParenthesisOpen);
			ParseTableMaps(dt);
			MayEat(TokenKind.Comma);
			ParseTableValues(dt, function, fp);
			// The loop ends only at the closing parenthesis, so one row is required and further
			// rows are read until then.
			while (true)
			{
				if (Try(TokenKind.ParenthesisClose)) break;
				MayEat(TokenKind.Comma);
				ParseTableValues(dt, function, fp);
			}
			Eat(TokenKind.ParenthesisClose);

			Reset();

			return dt;
		}

		private void ParseTableMaps(DataTable dt)
		{
			Eat(TokenKind.ParenthesisOpen);
			// Every column is typed string, which matches the String-only values accepted for each
			// row.
			dt.Columns.Add(new DataColumn(Eat(TokenKind.Identifier), typeof(string)));
			while (MayEat(TokenKind.Comma)) dt.Columns.Add(new DataColumn(Eat(TokenKind.Identifier), typeof(string)));
			Eat(TokenKind.ParenthesisClose);
		}

		private void ParseTableValues(DataTable dt, Function function, FunctionParameter fp)
		{
			Eat(TokenKind.ParenthesisOpen);
			// values has one slot per column, and the check before each further value aborts on
			// too many. With columns (A, B) and values ('1', '2', '3'), the third value finds pos
			// 2 not below 2 and aborts. Fewer values leave the trailing slots null.
			int pos = 0;
			string[] values = new string[dt.Columns.Count];
			values[pos++] = Eat(TokenKind.String);
			while (MayEat(TokenKind.Comma))
			{
				if (!(pos < dt.Columns.Count)) Abort("Number of defined columns and values for parameter '{0}' and EXECUTE command '{1}' are not matching.", fp.Key, function.Name);
				values[pos++] = Eat(TokenKind.String);
			}
			Eat(TokenKind.ParenthesisClose);
			DataRow dr = dt.NewRow();
			// ItemArray assigns the values to the new row by position before the row is added.
			dr.ItemArray = values;
			dt.Rows.Add(dr);
		}

		private Describe ParseDescribeCommand()
		{
			Set("DESCRIBE command is not defined correctly.");

			Describe describe = new Describe();

			Eat(TokenKind.Describe);
			// Dispatches on the object kind, and each branch sets describe.Type; an INTO variable
			// may follow any of them.
			switch (Try())
			{
				case TokenKind.Table: ParseDescribeTable(describe); break;
				case TokenKind.Query: ParseDescribeQuery(describe); break;
				case TokenKind.QueryBW: ParseDescribeQueryBW(describe); break;
				case TokenKind.Function: ParseDescribeFunction(describe); break;
				case TokenKind.Structure: ParseDescribeStructure(describe); break;
				default: Abort(); break;
			}

			if (Try(TokenKind.Into)) describe.Into = ParseInto();

			Reset();
			return describe;
		}

		private void ParseDescribeTable(Describe describe)
		{
			Set("DESCRIBE TABLE command is not defined correctly.");

			Eat(TokenKind.Table);

			// A String token names a single table, with GET FIELDS optional; anything else must be
			// the CATALOG form.
			if (Try(TokenKind.String))
			{
				describe.Type = Describe.Types.Table;
				describe.Table = Eat();
				if (MayEat(TokenKind.Get)) Eat(TokenKind.Fields);
			}
			else ParseDescribeTableCatalog(describe);

			Reset();
		}

		private void ParseDescribeTableCatalog(Describe describe)
		{
			Set("DESCRIBE TABLE CATALOG command is not defined correctly.");

			describe.Type = Describe.Types.TableCatalog;

			Eat(TokenKind.Catalog);
			Eat(TokenKind.Where);
			Eat(TokenKind.TableName);
			// The operator must be Equal or MatchesPattern and is stored as upper-cased token text
			// next to the name pattern.
			describe.TableWhereOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern).ToUpper();
			describe.TableWhereName = Eat(TokenKind.String);

			Reset();
		}

		private void ParseDescribeQuery(Describe describe)
		{
			Set("DESCRIBE QUERY command is not defined correctly.");

			Eat(TokenKind.Query);

			// A String token is a query name, while CATALOG and USERGROUP select the listing
			// forms.
			switch (Try())
			{
				case TokenKind.String: ParseDescribeQueryGet(describe); break;
				case TokenKind.Catalog: ParseDescribeQueryCatalog(describe); break;
				case TokenKind.Usergroup: ParseDescribeQueryUserGroup(describe); break;
				default: Abort(); break;
			}

			Reset();
		}

		private void ParseDescribeQueryGet(Describe describe)
		{
			Set("DESCRIBE QUERY GET command is not defined correctly.");

			describe.Type = Describe.Types.Query;
			describe.Query = Eat(TokenKind.String);

			Eat(TokenKind.Get);
			// QueryGet stores the upper-cased TokenKind name rather than the token text, so
			// SelectionParameters becomes SELECTIONPARAMETERS.
			TokenKind tt = TryType(TokenKind.Fields, TokenKind.Variants, TokenKind.SelectionParameters);
			if (tt == TokenKind.NONE) Abort();
			Eat();
			describe.QueryGet = tt.ToString().ToUpper();

			Reset();
		}

		private void ParseDescribeQueryCatalog(Describe describe)
		{
			Set("DESCRIBE QUERY CATALOG command is not defined correctly.");

			describe.Type = Describe.Types.QueryCatalog;

			Eat(TokenKind.Catalog);
			Eat(TokenKind.Where);
			// Catalog filters are comma-separated; each sets the user group, the query name or the
			// workspace, and a repeated filter overwrites the earlier value.
			ParseDescribeQueryCatalogParameter(describe);
			while (MayEat(TokenKind.Comma))
			{
				ParseDescribeQueryCatalogParameter(describe);
			}

			Reset();
		}

		private void ParseDescribeQueryCatalogParameter(Describe describe)
		{
			if (MayEat(TokenKind.Usergroup))
			{
				describe.QueryUserGroupOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern).ToUpper();
				describe.QueryUserGroup = Eat(TokenKind.String);
			}
			else if (MayEat(TokenKind.QueryName))
			{
				describe.QueryNameOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern).ToUpper();
				describe.QueryName = Eat(TokenKind.String);
			}
			else ParseDescribeQueryWorkspace(describe);
		}

		private void ParseDescribeQueryUserGroup(Describe describe)
		{
			Set("DESCRIBE QUERY USERGROUP command is not defined correctly.");

			describe.Type = Describe.Types.QueryUserGroup;

			Eat(TokenKind.Usergroup);
			Eat(TokenKind.Where);
			ParseDescribeQueryWorkspace(describe);

			Reset();
		}

		private void ParseDescribeQueryWorkspace(Describe describe)
		{
			Eat(TokenKind.Workspace);
			Eat(TokenKind.Equal);
			// The value is matched case-insensitively, and G or GLOBAL and S or STANDARD are
			// normalised to the long form. Any other value aborts with the innermost context
			// message.
			switch (Eat(TokenKind.String).ToUpper())
			{
				case "G": case "GLOBAL": describe.QueryWorkSpace = "GLOBAL"; break;
				case "S": case "STANDARD": describe.QueryWorkSpace = "STANDARD"; break;
				default: Abort(); break;
			}
		}

		private void ParseDescribeQueryBW(Describe describe)
		{
			Set("DESCRIBE BWQUERY command is not defined correctly.");

			Eat(TokenKind.QueryBW);

			switch (Try())
			{
				case TokenKind.String: ParseDescribeQueryBWGet(describe); break;
				case TokenKind.Catalog: ParseDescribeQueryBWCatalog(describe); break;
				default: Abort(); break;
			}

			Reset();
		}

		private void ParseDescribeQueryBWGet(Describe describe)
		{
			Set("DESCRIBE BWQUERY GET command is not defined correctly.");

			describe.Type = Describe.Types.QueryBW;
			describe.Query = Eat(TokenKind.String);

			Eat(TokenKind.Get);
			// As for queries, the TokenKind name is stored, so DimensionsProperties becomes
			// DIMENSIONSPROPERTIES; only that choice takes a dimension name, and OF before it is
			// optional.
			TokenKind tt = TryType(TokenKind.Measures, TokenKind.Variables, TokenKind.Dimensions, TokenKind.DimensionsProperties);
			if (tt == TokenKind.NONE) Abort();
			Eat();
			describe.QueryGet = tt.ToString().ToUpper();

			if (tt == TokenKind.DimensionsProperties)
			{
				MayEat(TokenKind.Of);
				describe.QueryBWDimensionProperty = Eat(TokenKind.String);
			}

			Reset();
		}

		private void ParseDescribeQueryBWCatalog(Describe describe)
		{
			Set("DESCRIBE BWQUERY CATALOG command is not defined correctly.");
			describe.Type = Describe.Types.QueryBWCatalog;

			Eat(TokenKind.Catalog);
			Eat(TokenKind.Where);
			Eat(TokenKind.CubeName);
			describe.QueryBWNameOp = Eat(TokenKind.Equal, TokenKind.MatchesPattern);
			describe.QueryBWName = Eat(TokenKind.String);

			Reset();
		}

		private void ParseDescribeFunction(Describe describe)
		{
			Set("DESCRIBE FUNCTION command is not defined correctly.");

			Eat(TokenKind.Function);

			// CATALOG lists functions; otherwise a function name must follow, then GET and the
			// section to describe.
			if (Try(TokenKind.Catalog)) ParseDescribeFunctionCatalog(describe);
			else
			{
				describe.Type = Describe.Types.Function;
				describe.Function = Eat(TokenKind.String);
				Eat(TokenKind.Get);

				if (MayEat(TokenKind.Importing)) describe.FunctionGet = "IMPORTING";
				else if (MayEat(TokenKind.Exporting)) describe.FunctionGet = "EXPORTING";
				else ParseDescribeFunctionTables(describe);
			}

			Reset();
		}

		private void ParseDescribeFunctionCatalog(Describe describe)
		{
			Set("DESCRIBE FUNCTION CATALOG command is not defined correctly.");
			describe.Type = Describe.Types.FunctionCatalog;

			Eat(TokenKind.Catalog);
			Eat(TokenKind.Where);
			Eat(TokenKind.FunctionName);
			Eat(TokenKind.Equal, TokenKind.MatchesPattern);
			describe.FunctionName = Eat(TokenKind.String);

			Reset();
		}

		private void ParseDescribeFunctionTables(Describe describe)
		{
			// TABLES alone needs no table name, but the structure and data-table variants require
			// one after an optional OF.
			if (MayEat(TokenKind.Tables))
			{
				describe.FunctionGet = "TABLES";
			}
			else
			{
				if (MayEat(TokenKind.TablesStructure)) describe.FunctionGet = "TABLESSTRUCTURE";
				else if (MayEat(TokenKind.TablesDataTable)) describe.FunctionGet = "TABLESDATATABLE";
				else Abort();

				MayEat(TokenKind.Of);
				describe.FunctionTable = Eat(TokenKind.String);
			}
		}

		private void ParseDescribeStructure(Describe describe)
		{
			Set("DESCRIBE STRUCTURE command is not defined correctly.");

			describe.Type = Describe.Types.Structure;

			Eat(TokenKind.Structure);
			describe.Structure = Eat(TokenKind.String);

			Reset();
		}

		private string ParseInto()
		{
			Eat(TokenKind.Into);
			// INTO must be followed by a Variable token, whose value is returned as the target
			// name.
			return Eat(TokenKind.Variable, "Missing variable after INTO keyword.");
		}

		private StringDictionary ParseWithOptions(string section, params string[] keys)
		{
			Set("WITH clause for {0} is not defined correctly.", section);

			Eat(TokenKind.WithOptions);
			Eat(TokenKind.ParenthesisOpen);
			// required is false, so no allowed key has to appear, but at least one key=value pair
			// must.
			StringDictionary with = ParseSettings(false, "WITH clause of " + section, keys);
			Eat(TokenKind.ParenthesisClose);

			Reset();

			return with;
		}

		private StringDictionary ParseSettings(bool required, string section, params string[] keys)
		{
			// An empty settings list aborts before anything is read.
			if (!Try(TokenKind.Identifier)) Abort("No setting keys defined for {0} or unknown syntax error found.", section);

			StringDictionary keyList = new StringDictionary();
			string key;
			bool found;
			string value;

			while (true)
			{
				// Keys are upper-cased before the lookup, so the allowed names passed in keys must
				// be upper case.
				key = Eat(TokenKind.Identifier).ToUpper();
				found = false;
				foreach (string k in keys)
				{
					if (key == k)
					{
						found = true;
						break;
					}
				}
				if (!found) Abort("Setting key '{0}' is not valid for {1}.", key, section);
				Eat(TokenKind.Equal);
				value = Eat(TokenKind.String);
				// StringDictionary is case-insensitive, so the ContainsKey check below finds the
				// upper-cased keys.
				keyList.Add(key, value);
				// Pairs are comma-separated, and the first pair without a following comma ends the
				// list.
				if (!MayEat(TokenKind.Comma)) break;
			}

			// With required true, every allowed key must have appeared.
			if (required)
			{
				foreach (string k in keys)
				{
					if (!keyList.ContainsKey(k)) Abort("Setting key '{0}' is not defined for {1}.", k, section);
				}
			}

			return keyList;
		}

		/// <summary>
		/// The Try overloads only peek and never advance the tokenizer; this one returns the kind
		/// for switch dispatch.
		/// </summary>
		private TokenKind Try()
		{
			return _tokenizer.Peek().Type;
		}

		/// <summary>
		/// Returns the matching kind, or NONE when the next token is none of the given types, so
		/// callers can switch on it or store it.
		/// </summary>
		private TokenKind TryType(params TokenKind[] types)
		{
			Token token = _tokenizer.Peek();
			foreach (TokenKind tokenType in types) if (token.Type == tokenType) return token.Type;
			return TokenKind.NONE;
		}

		private bool Try(TokenKind type)
		{
			return _tokenizer.Peek().Type == type;
		}

		private bool Try(params TokenKind[] types)
		{
			Token token = _tokenizer.Peek();
			foreach (TokenKind tokenType in types) if (token.Type == tokenType) return true;
			return false;
		}

		/// <summary>
		/// Consumes the next token only when it has the given kind, and reports whether it did.
		/// </summary>
		private bool MayEat(TokenKind type)
		{
			bool correctType = Try(type);
			if (correctType) Eat(type);
			return correctType;
		}

		/// <summary>
		/// Like MayEat, but also returns the consumed value, or null when nothing was consumed.
		/// </summary>
		private bool MayEat(TokenKind type, out string value)
		{
			bool correctType = Try(type);
			value = correctType ? Eat(type) : null;
			return correctType;
		}

		/// <summary>
		/// Consumes the next token without a kind check; callers use it after a Try has confirmed
		/// the kind.
		/// </summary>
		private string Eat()
		{
			_token = _tokenizer.Next();
			return _token.Value;
		}

		/// <summary>
		/// All Eat overloads consume before checking, so on a mismatch the wrong token is already
		/// taken and stored in _token.
		/// </summary>
		private string Eat(TokenKind type)
		{
			_token = _tokenizer.Next();
			if (_token.Type != type) Abort();
			return _token.Value;
		}

		/// <summary>
		/// A custom message overrides the context stack, and an empty format falls back to the
		/// current context.
		/// </summary>
		private string Eat(TokenKind type, string format, params string[] arg)
		{
			_token = _tokenizer.Next();
			if (_token.Type != type)
			{
				if (String.IsNullOrEmpty(format)) Abort();
				else Abort(format, arg);
			}
			return _token.Value;
		}

		private string Eat(params TokenKind[] types)
		{
			_token = _tokenizer.Next();
			foreach (TokenKind type in types)
			{
				if (_token.Type == type) return _token.Value;
			}
			// Abort always throws, so the empty return is never reached.
			Abort();
			return String.Empty;
		}

		/// <summary>
		/// Messages are formatted when pushed, so values such as the command name are fixed at that
		/// moment.
		/// </summary>
		private void Set(string message, params string[] arg)
		{
			_error.Push(String.Format(message, arg));
		}

		/// <summary>
		/// Must balance each Set on the success path; a skipped Reset would leave a stale context
		/// that later errors would report.
		/// </summary>
		private void Reset()
		{
			_error.Pop();
		}

		private void Abort()
		{
			// Reads the innermost context message without removing it, and an empty message falls
			// back to a generic syntax error.
			string message = (string)_error.Peek();
			if (!String.IsNullOrEmpty(message)) Abort(message);
			else throw new XQLException("Syntax error found.");
		}

		private void Abort(string message, params string[] arg)
		{
			throw new XQLException(String.Format(message, arg));
		}
	}
}
