/*
 * Turns query text into typed tokens, and defines plain holders for parsed commands, SELECT
 * settings and selection ranges. Tokenizer moves one cursor through the text and keeps one token
 * of lookahead. Next and Peek both draw from Scan, which looks at the current character and hands
 * off to ScanString, ScanInteger, ScanNumber, ScanIdentifier or ScanVariable. Words become
 * keywords through one shared mapping table. Every lexical error goes through Abort, which throws
 * XQLException.
 */
namespace ERPConnectServices.XtractQL
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Text;
	
	/// <summary>
	/// Holds the commands collected from one parsed text; Commands starts as an empty list.
	/// </summary>
	class ParserResult
	{
		public ArrayList Commands;

		public ParserResult()
		{
			Commands = new ArrayList();
		}
	}

	/// <summary>
	/// The constructor sets every string property to String.Empty, Type to Unknown, Top and Skip to
	/// zero and each collection to an empty instance, so none of them starts out null.
	/// </summary>
	class Select
	{
		public enum Types 
		{
			Query, QueryBW, Table, Unknown
		}

		public Select.Types Type {get;set;}
		public string Name {get;set;}
		public string Into {get;set;}
		public int Top {get;set;}
		public int Skip {get;set;}
		public string Variant {get;set;}
		public string WhereClause {get;set;}
		public StringCollection WhereClauseVariables {get;set;}
		public StringCollection Fields {get;set;}
		public StringCollection FieldsAs {get;set;}
		public Hashtable Ranges {get;set;}
		public StringDictionary WithOptions {get;set;}

		public Select()
		{
			Type = Select.Types.Unknown;
			Name = String.Empty;
			Into = String.Empty;
			Top = 0;
			Skip = 0;
			Variant = String.Empty;
			WhereClause = String.Empty;
			WhereClauseVariables = new StringCollection();
			Fields = new StringCollection();
			FieldsAs = new StringCollection();
			Ranges = new Hashtable();
			WithOptions = new StringDictionary();
		}
	}

	/// <summary>
	/// The parameterless constructor sets sign and option to Unknown and both values to empty
	/// strings; the option names match the Value strings that Scan gives comparison tokens.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Sign = {Sign}, Option {Option}, LowValue = {LowValue}, HighValue = {HighValue}")]
	class Range
	{
		public enum Signs 
		{
			Include, Exclude, Unknown
		}
		
		public enum Options 
		{
			EQ, NE, GT, LT, GE, LE, BT, MP, Unknown
		}

		public Range.Signs Sign;
		public Range.Options Option;
		public string LowValue;
		public string HighValue;

		public Range()
		{
			Sign = Range.Signs.Unknown;
			Option = Range.Options.Unknown;
			LowValue = String.Empty;
			HighValue = String.Empty;
		}
		public Range(Range.Signs sign, Range.Options option, string lowValue, string highValue)
		{
			Sign = sign;
			Option = option;
			LowValue = lowValue;
			HighValue = highValue;
		}
	}

	/// <summary>
	/// Value is null for bare punctuation such as '(' or ','. Operator tokens carry an option name,
	/// and literal, identifier and variable tokens carry their text.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Type = {Type}, Value = {Value}")]
	class Token
	{
		public TokenKind Type;
		public string Value;

		public Token(TokenKind type)
		{
			Type = type;
			Value = null;
		}

		public Token(TokenKind type, string value)
		{
			Type = type;
			Value = value;
		}
	}

	class Tokenizer
	{
		private string _text;
		private int _i;
		/// <summary>
		/// Token already scanned by Peek and not yet handed out by Next; null when no lookahead is
		/// pending.
		/// </summary>
		private Token _preview;
		/// <summary>
		/// Keys are chars for punctuation and upper-case strings for words; several words share a
		/// kind, e.g. LIKE and MP both give MatchesPattern, and WITH and WITH-OPTIONS both give
		/// WithOptions.
		/// </summary>
		private Hashtable _mappings;

		public Tokenizer(string text)
		{
			// The appended newline gives the line-comment loop a place to stop, and lets
			// one-character lookahead after the last input character read that newline instead of
			// running past the end.
			_text = (text ?? String.Empty) + "\n";
			_i = 0;
			_preview = null;

			_mappings = new Hashtable();
			_mappings.Add('(', TokenKind.ParenthesisOpen);
			_mappings.Add(')', TokenKind.ParenthesisClose);
			_mappings.Add('*', TokenKind.Asterisk);
			_mappings.Add('.', TokenKind.Dot);
			_mappings.Add('=', TokenKind.Equal);
			_mappings.Add(',', TokenKind.Comma);
			_mappings.Add(';', TokenKind.Semikolon);

			// Two-letter option names are keywords too, so a word such as EQ scans as Equal but
			// keeps its own spelling as Value.
			_mappings.Add("EQ", TokenKind.Equal);
			_mappings.Add("NE", TokenKind.NotEqual);
			_mappings.Add("GT", TokenKind.GreaterThan);
			_mappings.Add("LT", TokenKind.LessThan);
			_mappings.Add("GE", TokenKind.GreaterThanOrEqual);
			_mappings.Add("LE", TokenKind.LessThanOrEqual);
			_mappings.Add("BT", TokenKind.Between);
			_mappings.Add("MP", TokenKind.MatchesPattern);

			_mappings.Add("SELECT", TokenKind.Select);
			_mappings.Add("TOP", TokenKind.Top);
			_mappings.Add("SKIP", TokenKind.Skip);
			_mappings.Add("FROM", TokenKind.From);
			_mappings.Add("QUERY", TokenKind.Query);
			_mappings.Add("TABLE", TokenKind.Table);
			_mappings.Add("INTO", TokenKind.Into);
			_mappings.Add("WHERE", TokenKind.Where);
			_mappings.Add("I", TokenKind.Include);
			_mappings.Add("INCLUDE", TokenKind.Include);
			_mappings.Add("E", TokenKind.Exclude);
			_mappings.Add("EXCLUDE", TokenKind.Exclude);
			_mappings.Add("BETWEEN", TokenKind.Between);
			_mappings.Add("OR", TokenKind.Or);
			_mappings.Add("AND", TokenKind.And);
			_mappings.Add("LIKE", TokenKind.MatchesPattern);
			_mappings.Add("IN", TokenKind.In);
			_mappings.Add("IS", TokenKind.Is);
			_mappings.Add("NOT", TokenKind.Not);
			_mappings.Add("NULL", TokenKind.Null);
			_mappings.Add("USING", TokenKind.Using);
			_mappings.Add("EXECUTE", TokenKind.Execute);
			_mappings.Add("FUNCTION", TokenKind.Function);
			_mappings.Add("EXPORTS", TokenKind.Exporting);
			_mappings.Add("EXPORTING", TokenKind.Exporting);
			_mappings.Add("IMPORTS", TokenKind.Importing);
			_mappings.Add("IMPORTING", TokenKind.Importing);
			_mappings.Add("TABLES", TokenKind.Tables);
			_mappings.Add("TABLES-STRUCTURE", TokenKind.TablesStructure);
			_mappings.Add("TABLES-DATATABLE", TokenKind.TablesDataTable);
			_mappings.Add("OF", TokenKind.Of);
			_mappings.Add("WITH", TokenKind.WithOptions);
			_mappings.Add("WITH-OPTIONS", TokenKind.WithOptions);

			_mappings.Add("DESCRIBE", TokenKind.Describe);
			_mappings.Add("GET", TokenKind.Get);
			_mappings.Add("FIELDS", TokenKind.Fields);
			_mappings.Add("FIELDLIST", TokenKind.Fields);
			_mappings.Add("AS", TokenKind.As);
			_mappings.Add("SELECTION-PARAMETERS", TokenKind.SelectionParameters);
			_mappings.Add("VARIANTS", TokenKind.Variants);
			_mappings.Add("WORKSPACE", TokenKind.Workspace);
			_mappings.Add("USERGROUP", TokenKind.Usergroup);
			_mappings.Add("TABLENAME", TokenKind.TableName);
			_mappings.Add("QUERYNAME", TokenKind.QueryName);
			_mappings.Add("FUNCTIONNAME", TokenKind.FunctionName);
			_mappings.Add("CATALOG", TokenKind.Catalog);
			_mappings.Add("STRUCTURE", TokenKind.Structure);
			_mappings.Add("MDX", TokenKind.MDX);
			_mappings.Add("BWQUERY", TokenKind.QueryBW);
			_mappings.Add("CUBENAME", TokenKind.CubeName);
			_mappings.Add("MEASURES", TokenKind.Measures);
			_mappings.Add("VARIABLES", TokenKind.Variables);
			_mappings.Add("DIMENSIONS", TokenKind.Dimensions);
			_mappings.Add("DIMENSIONS-PROPERTIES", TokenKind.DimensionsProperties);
		}

		/// <summary>
		/// Returns the token cached by Peek if there is one, else scans a fresh one; clearing the
		/// cache makes Next hand out each token once.
		/// </summary>
		public Token Next()
		{
			var token = _preview ?? this.Scan();
			_preview = null;
			return token;
		}

		/// <summary>
		/// Repeated Peek calls return the same token without moving the cursor.
		/// </summary>
		public Token Peek()
		{
			if(_preview == null)
				_preview = this.Scan();
			return _preview;
		}

		/// <summary>
		/// Loops only to skip whitespace and comments; every other branch returns a token or
		/// throws. Once the text is used up, each call returns a new EOT token.
		/// </summary>
		private Token Scan()
		{
			while(_i < _text.Length)
			{
				Token token;

				switch(_text[_i])
				{
					case '\t':
					case '\r':
					case '\n':
					case ' ':
						_i++;
						continue;
					case '(':
					case ')':
					case '*':
					case ',':
					case ';':
						TokenKind tokenKind;
						// The cast works because all five of these characters have mappings.
						tokenKind = (TokenKind)_mappings[_text[_i++]];
						return new Token(tokenKind);
					case '=':
						TokenKind tokenKindEQ;
						tokenKindEQ = (TokenKind)_mappings[_text[_i++]];
						// Both '=' and the word EQ become Equal, but only this path sets Value to
						// "EQ"; the word keeps its written text.
						return new Token(tokenKindEQ, Range.Options.EQ.ToString());
					case '!':
						// Abort throws, so a lone '!' never reaches the two-character step below.
						if(_text[_i + 1] != '=')
							Abort("Expected '=' after '!'.");
						_i += 2;
						return new Token(TokenKind.NotEqual, Range.Options.NE.ToString());
					case '<':
						// Two-character forms are tried before the single character: '<>' and '<='
						// consume two characters, '<' alone consumes one; '><' below is also read
						// as not-equal.
						if(_text[_i + 1] == '>')
						{
							_i += 2;
							return new Token(TokenKind.NotEqual, Range.Options.NE.ToString());
						}
						if(_text[_i + 1] == '=')
						{
							_i += 2;
							return new Token(TokenKind.LessThanOrEqual, Range.Options.LE.ToString());
						}
						_i++;
						return new Token(TokenKind.LessThan, Range.Options.LT.ToString());
					case '>':
						if(_text[_i + 1] == '<')
						{
							_i += 2;
							return new Token(TokenKind.NotEqual, Range.Options.NE.ToString());
						}
						if(_text[_i + 1] == '=')
						{
							_i += 2;
							return new Token(TokenKind.GreaterThanOrEqual, Range.Options.GE.ToString());
						}
						_i++;
						return new Token(TokenKind.GreaterThan, Range.Options.GT.ToString());
					case '\'':
						return this.ScanString('\'', TokenKind.String);
					case '"':
						return this.ScanString('"', TokenKind.String);
					// '[' opens pass-through text that closes at ']', while '|' both opens and
					// closes it.
					case '[':
						return this.ScanString(']', TokenKind.StringPassThrough);
					case '|':
						return this.ScanString('|', TokenKind.StringPassThrough);
					case '/':
						// A line comment stops on the newline without consuming it, so the next
						// pass skips it as whitespace.
						if(_text[_i + 1] == '/')
						{
							// There is a commented line:
							while(_text[++_i] != '\n') ;
						}
						else if(_text[_i + 1] == '*')
						{
							// There is a block comment:
							_i+=2;
							while(true)
							{
								if(_i >= _text.Length)
									this.Abort("Comments must end with '*/'.");
								if(_text[_i] == '*' && _text[_i+1] == '/')
								{
									_i+=2;
									break;
								}
								_i++;
							}
						}
						else
							Abort("Comments must begin with '//' or '/*'.");
						// This break leaves only the switch, so scanning resumes after the
						// comment.
						break;
					default:
						// Order matters. ScanInteger claims every token that starts with a digit
						// and has no fractional part, so ScanNumber sees text beginning with '+'
						// or '-', such as "-3.5", and decimals such as "3.5": Number tokens.
						if((token = ScanInteger()) != null)
							return token;
						if((token = ScanNumber()) != null)
							return token;
						if((token = ScanIdentifier()) != null)
							return token;
						if((token = ScanVariable()) != null)
							return token;

						// Control characters are not echoed into the message; both calls bind to
						// the int Abort overload, which puts a snippet of text near _i into {0}.
						if(Char.IsControl(_text[_i]))
							Abort("Unrecognized character found near \"{0}\".", _i);
						else
							Abort("Unrecognized character (\"" + _text[_i] + "\") found near \"{0}\".", _i);

						break;
				}
			}

			return new Token(TokenKind.EOT);
		}

		/// <summary>
		/// Starts on the opening delimiter and skips it with the first increment. A doubled closing
		/// delimiter stands for one literal delimiter: in 'it''s' the first quote is followed by a
		/// second, so one quote is appended and scanning goes on, giving it's. Value excludes the
		/// delimiters, and _i is left just past the closing one.
		/// </summary>
		private Token ScanString(char limiter, TokenKind tokenKind)
		{
			StringBuilder builder = new StringBuilder();

			do
			{
				_i++;
				// Strings are single-line: a CR or LF before the closing delimiter aborts.
				if(_text[_i] == '\r' || _text[_i] == '\n')
					Abort("String or pass-through text must be ended within the same line.");

				if(_text[_i] == limiter)
				{
					if(_text[++_i] != limiter)
						return new Token(tokenKind, builder.ToString());
				}

				builder.Append(_text[_i]);
			} while(_i < _text.Length);

			Abort("String or pass-through text must be ended before end of text is reached.");

			return null;
		}

		/// <summary>
		/// Reads a run of digits as an Integer token. If a '.' and a digit come next, it puts _i
		/// back on the first digit and returns null so ScanNumber rereads the whole value: "12.5"
		/// scans as Number, while "12." gives Integer 12 and leaves the dot.
		/// </summary>
		private Token ScanInteger()
		{
			if(Char.IsDigit(_text[_i]))
			{
				int start = _i;
				StringBuilder builder = new StringBuilder(_text[_i].ToString());
				_i++;
				while(_i < _text.Length && Char.IsDigit(_text[_i]))
					builder.Append(_text[_i++]);

				// Digits with a fractional part are left to ScanNumber.
				if(_text[_i] == '.' && Char.IsDigit(_text[_i + 1]))
				{
					_i = start;
					return null;
				}

				return new Token(TokenKind.Integer, builder.ToString());
			}
			return null;
		}

		private Token ScanNumber()
		{
			// A sign counts only when a digit follows it, so "-x" is left alone here; a sign makes
			// even a whole number a Number, e.g. "+5".
			if(Char.IsDigit(_text[_i]) || ((_text[_i] == '-' || _text[_i] == '+') && Char.IsDigit(_text[_i + 1])))
			{
				StringBuilder builder = new StringBuilder(_text[_i++].ToString());
				while(_i < _text.Length && Char.IsDigit(_text[_i]))
					builder.Append(_text[_i++]);
				if(_text[_i] == '.')
				{
					builder.Append(_text[_i++]);
					// After a '.', at least one digit is required, so "-3." aborts.
					if(!Char.IsDigit(_text[_i]))
						Abort("Number is not defined correctly near {0}.", _i);
					while(_i < _text.Length && Char.IsDigit(_text[_i]))
						builder.Append(_text[_i++]);
				}
				
				return new Token(TokenKind.Number, builder.ToString());
			}
			return null;
		}

		/// <summary>
		/// Identifiers start with a letter or '_' and may go on with letters, digits, '_', '-' and
		/// '$'. Hyphenated keywords such as TABLES-STRUCTURE therefore arrive as one word, and
		/// "a-b" is one identifier.
		/// </summary>
		private Token ScanIdentifier()
		{
			if(Char.IsLetter(_text[_i]) || _text[_i] == '_')
			{
				StringBuilder builder = new StringBuilder(_text[_i++].ToString());
				while(_i < _text.Length && (Char.IsLetterOrDigit(_text[_i]) || _text[_i] == '_' || _text[_i] == '-' || _text[_i] == '$'))
					builder.Append(_text[_i++]);

				// Keyword lookup uses the upper-cased text, so keywords are case-insensitive,
				// while Value keeps the original spelling: "select" gives kind Select with Value
				// "select".
				string identifier = builder.ToString().ToUpper();
								
				if (!_mappings.ContainsKey(identifier))
				{
					return new Token(TokenKind.Identifier, builder.ToString());
				}
				else
				{
					return new Token((TokenKind)_mappings[identifier], builder.ToString());
				}
			}

			return null;
		}

		private Token ScanVariable()
		{
			if(_text[_i] == '@')
			{
				_i++;
				Token name;
				if((name = this.ScanIdentifier()) != null)
				{
					// It is a valid variable name
					name.Type = TokenKind.Variable;  // just set the token type
					return name;
				}
			}

			return null;
		}

		/// <summary>
		/// Always throws XQLException; callers such as the '!' branch rely on this to skip the
		/// statements that follow. Calls that pass only a message bind here.
		/// </summary>
		private void Abort(string message, params string[] arg)
		{
			throw new XQLException(string.Format(message, arg));
		}

		/// <summary>
		/// Builds the text for {0} from a window starting at most 10 characters before position.
		/// Walking back from position, it stops at a tab, a line break or a space more than three
		/// characters back. Walking forward, it stops at a tab, a line break or 20 characters past
		/// the window start.
		/// </summary>
		private void Abort(string message, int position)
		{
			if(position < 0)
				position = 0;
			int preRange = position - 10;
			int range = 20;
			if(preRange < 0)
				preRange = 0;
			if(preRange + range > _text.Length)
				range = _text.Length - preRange;
			StringBuilder builder = new StringBuilder();
			for(int i = position; i >= preRange; i --)
			{
				if(_text[i] == '\n' || _text[i] == '\r' || _text[i] == '\t' || (_text[i] == ' ' && position - i > 3))
					break;
				builder.Insert(0, _text[i]);
			}
			for(int i = position; i < preRange + range; i ++)
			{
				if(_text[i] == '\n' || _text[i] == '\r' || _text[i] == '\t' || (_text[i] == ' ' && position - i > 3))
					break;
				builder.Append(_text[i]);
			}
			throw new XQLException(string.Format(message, builder.ToString()));
		}
	}

}
