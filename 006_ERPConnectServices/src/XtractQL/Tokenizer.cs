/*
 * Splits query text into tokens, one at a time on demand. Next and Peek share one buffered token,
 * so Peek looks ahead without consuming and the following Next returns that same token. Scan skips
 * whitespace and comments and handles punctuation and comparison operators itself. It hands
 * strings, numbers, words and @-prefixed variables to helper scanners, all of which advance the
 * shared index _i. Words are matched case-insensitively against a keyword table built in the
 * constructor. Errors throw XQLException, and for unknown characters the message carries an
 * excerpt of the nearby text.
 */
using System;
using System.Collections;
using System.Text;

namespace ERPConnectServices.XtractQL
{
	internal class Tokenizer
	{
		private string _text;
		/// <summary>
		/// Index of the next unread character; each scanner leaves it just past what it consumed.
		/// </summary>
		private int _i;
		/// <summary>
		/// Token already scanned by Peek and not yet returned by Next; null when none is buffered.
		/// </summary>
		private Token _preview;
		/// <summary>
		/// Keys are either chars for single punctuation or upper-case strings for keywords, so char
		/// and string lookups never collide.
		/// </summary>
		private Hashtable _mappings;

		public Tokenizer(string text)
		{
			// A newline is always appended, so reading _text[_i + 1] after any non-final character
			// stays in range and a '//' comment always finds its end. Null input is read like
			// empty text and gives just EOT.
			_text = (text == null ? string.Empty : text) + "\n";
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
			// Comparison words map to the same kinds as the symbol operators, so "GT" and '>' both
			// give GreaterThan.
			_mappings.Add("EQ", TokenKind.Equal);
			_mappings.Add("NE", TokenKind.NotEqual);
			_mappings.Add("GT", TokenKind.GreaterThan);
			_mappings.Add("LT", TokenKind.LessThan);
			_mappings.Add("GE", TokenKind.GreaterThanOrEqual);
			_mappings.Add("LE", TokenKind.LessThanOrEqual);
			_mappings.Add("BT", TokenKind.Between);
			_mappings.Add("MP", TokenKind.MatchesPattern);

            // Hashtable.Add throws on a duplicate key, so each spelling may appear only once in
            // this table.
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

            // Call [Func]
            _mappings.Add("USING", TokenKind.Using);
            _mappings.Add("EXECUTE", TokenKind.Execute);
            _mappings.Add("FUNCTION", TokenKind.Function);
            _mappings.Add("EXPORTS", TokenKind.Exporting);
            _mappings.Add("EXPORTING", TokenKind.Exporting);
            _mappings.Add("IMPORTS", TokenKind.Importing);
            _mappings.Add("IMPORTING", TokenKind.Importing);
            _mappings.Add("TABLES", TokenKind.Tables);
            // Hyphenated keywords can match because ScanIdentifier keeps '-' inside a word, so
            // "tables-structure" is upper-cased and found here.
            _mappings.Add("TABLES-STRUCTURE", TokenKind.TablesStructure);
            _mappings.Add("TABLES-DATATABLE", TokenKind.TablesDataTable);
            _mappings.Add("OF", TokenKind.Of);

            // With [Options]
            _mappings.Add("WITH", TokenKind.WithOptions);
            _mappings.Add("WITH-OPTIONS", TokenKind.WithOptions);

            // Describe Table
            _mappings.Add("DESCRIBE", TokenKind.Describe);
            _mappings.Add("GET", TokenKind.Get);
            _mappings.Add("FIELDS", TokenKind.Fields);
            _mappings.Add("FIELDLIST", TokenKind.Fields);

            // As [Alias]
            _mappings.Add("AS", TokenKind.As);

            // Call [Query]
            _mappings.Add("SELECTION-PARAMETERS", TokenKind.SelectionParameters);
            _mappings.Add("VARIANTS", TokenKind.Variants);
            _mappings.Add("WORKSPACE", TokenKind.Workspace);
            _mappings.Add("USERGROUP", TokenKind.Usergroup);
            _mappings.Add("TABLENAME", TokenKind.TableName);
            _mappings.Add("QUERYNAME", TokenKind.QueryName);

            // Call [Func]
            _mappings.Add("FUNCTIONNAME", TokenKind.FunctionName);
                        
            // Describe [Cubes and Measures]
            _mappings.Add("CATALOG", TokenKind.Catalog);
            _mappings.Add("STRUCTURE", TokenKind.Structure);
            _mappings.Add("MDX", TokenKind.MDX);
            _mappings.Add("BWQUERY", TokenKind.QueryBW);
            _mappings.Add("CUBENAME", TokenKind.CubeName);
            _mappings.Add("MEASURES", TokenKind.Measures);

            // Call [OLAPHtts]
            _mappings.Add("VARIABLES", TokenKind.Variables);
            _mappings.Add("DIMENSIONS", TokenKind.Dimensions);
            _mappings.Add("DIMENSIONS-PROPERTIES", TokenKind.DimensionsProperties);
        }

		/// <summary>
		/// Returns the token buffered by Peek if there is one, then clears the buffer so the next
		/// call scans fresh text.
		/// </summary>
		public Token Next()
		{
			Token t = (_preview == null ? Scan() : _preview);
			_preview = null;
			return t;
		}

		/// <summary>
		/// Repeated Peek calls return the same buffered token until Next takes it.
		/// </summary>
		public Token Peek()
		{
			return (_preview == null ? _preview = Scan() : _preview);
		}

		/// <summary>
		/// Loops only to skip whitespace and comments; every other branch returns a token or
		/// throws. At the end of the text it returns EOT, and because _i stays there, later calls
		/// keep returning EOT.
		/// </summary>
		private Token Scan()
		{
			Token t = null;

			while (_i < _text.Length) // Digitalizando...
			{
				switch (_text[_i])
				{
					case '\t':
					case '\n':
					case '\r':
					case ' ':
						// Ignorando espaços em branco...
						_i++;
						break;
					case '(':
					case ')':
					case '*':
					case ',':
					case ';':
						
						// The char itself is the key into _mappings, and _i++ moves past it; these
						// tokens carry no value.
						return new Token((TokenKind)_mappings[_text[_i++]]);
						
					case '=':
					    // '=' carries the value "EQ", the name of Range.Options.EQ, as does every
					    // comparison operator token below.
					    return new Token((TokenKind) _mappings[_text[_i++]],Range.Options.EQ.ToString());

					case '!':
						// Only "!=" is valid; a lone '!' throws, so the _i += 2 below runs only
						// after the check passes.
						if (_text[_i + 1] != '=')
							Abort("Expected '=' after '!'.");
						_i += 2;
					    return new Token(TokenKind.NotEqual,Range.Options.NE.ToString());
						
					case '<':
						// "<>" gives NotEqual and "<=" gives LessThanOrEqual; otherwise one
						// character is consumed as LessThan.
						if (_text[_i + 1] == '>')
						{
							_i += 2;
						    return new Token(TokenKind.NotEqual,Range.Options.NE.ToString());
						}
						if (_text[_i + 1] == '=')
						{
							_i += 2;
						    return new Token(TokenKind.LessThanOrEqual,Range.Options.LE.ToString());
						}
						_i++;
					    return new Token(TokenKind.LessThan,Range.Options.LT.ToString());
						
					case '>':
						// Mirrors '<': "><" is also accepted as NotEqual, ">=" is
						// GreaterThanOrEqual, and anything else gives GreaterThan.
						if (_text[_i + 1] == '<')
						{
							_i += 2;
						    return new Token(TokenKind.NotEqual,Range.Options.NE.ToString());
						}
						if (_text[_i + 1] == '=')
						{
							_i += 2;
						    return new Token(TokenKind.GreaterThanOrEqual,Range.Options.GE.ToString());
						}
						_i++;
					    return new Token(TokenKind.GreaterThan,Range.Options.GT.ToString());
						                                                
                    // Single and double quotes both give String tokens; a string must close with
                    // the same quote that opened it.
                    case '\'':
					    return ScanString('\'', TokenKind.String);

                    case '"':
                        return ScanString('"', TokenKind.String);

                    // Pass-through text opens with '[' and closes with ']', while the '|' form
                    // opens and closes with the same character.
                    case '[':
                        return ScanString(']', TokenKind.StringPassThrough);

                    case '|':
                        return ScanString('|', TokenKind.StringPassThrough);
    
                    case '/':
						// A line comment advances to the newline, which the appended sentinel
						// guarantees; _i stays on it and the whitespace case skips it on the next
						// pass.
						if (_text[_i + 1] == '/')
						{
                            while (_text[++_i] != '\n');
						}
						else if (_text[_i + 1] == '*')
						{
							_i += 2;
                            while (true)
                            {
                                if (_i >= _text.Length)
                                    Abort("Comments must end with '*/'.");
                                if (_text[_i] == '*' && _text[_i + 1] == '/')
                                {
                                    _i += 2;
                                    break;
                                }
                                _i++;
                            }
						}
                        else
                            Abort("Comments must begin with '//' or '/*'.");
						break;

                    default:
                        // Order matters: ScanInteger runs first and rewinds on a decimal point, so
                        // "12.5" reaches ScanNumber, and signed values such as "-3" are recognized
                        // only by ScanNumber. Each helper returns null without consuming input
                        // when its first character does not fit; ScanVariable is the exception,
                        // because it consumes a leading '@'.
                        if ((t = ScanInteger()) != null || (t = ScanNumber()) != null || (t = ScanIdentifier()) != null || (t = ScanVariable()) != null)
                            return t;

                        // Control characters are left out of the message; the position overload of
                        // Abort fills {0} with an excerpt of the surrounding text.
                        if (char.IsControl(_text[_i]))
                            Abort("Unrecognized character found near \"{0}\".", _i);
                        else
                            Abort("Unrecognized character (\"" + _text[_i] + "\") found near \"{0}\".", _i);

                        break;
				}
			}

			// No mais caracteres a serem lidos...
			return new Token(TokenKind.EOT);
		}

		/// <summary>
		/// Called with _i on the opening delimiter; it returns with _i just past the closing
		/// limiter. A doubled limiter stands for one literal limiter: 'it''s' yields it's, and
		/// [a]]b] yields a]b.
		/// </summary>
		private Token ScanString(char limiter,TokenKind tokenKind)
		{
            StringBuilder s = new StringBuilder();
			
			// Capturar ate achar final de string ou final do texto...
			do
			{
				// Advancing first keeps the opening delimiter out of the result. Because the text
				// ends with '\n', an unterminated string reaches the line-break check and throws
				// there.
				_i++;
				// String não pode passar de uma linha para outra...
				if (_text[_i] == '\r' || _text[_i] == '\n')
					Abort("String or pass-through text must be ended within the same line.");
				// Verificar se esta tratando-se de um caracter de escape...
				if (_text[_i] == limiter)
				{
					// After a limiter, any other character ends the string; a second limiter is
					// appended once as an escaped character.
					if ((_text[++_i]) != limiter)
						return new Token(tokenKind, s.ToString());
				}
				s.Append(_text[_i]);
			}
			while (_i < _text.Length);

			// Texto terminou mas a string não finalizou...
			Abort("String or pass-through text must be ended before end of text is reached.");
			return null; // Unreacheable code...
		}

		/// <summary>
		/// Reads an unsigned run of digits as Integer, for example "42". If the digits are followed
		/// by '.' and a digit, _i is reset and null is returned so that ScanNumber reads the whole
		/// decimal. "12." still gives Integer "12" and leaves the '.' unread.
		/// </summary>
		private Token ScanInteger() 
		{
			if (Char.IsDigit(_text[_i]))
			{		
				int start = _i;
				StringBuilder s = new StringBuilder(_text[_i].ToString());	
				_i++;
				// The first digit is already in s; this appends the rest and stops at the first
				// non-digit, which the sentinel guarantees comes before the end.
				for (; _i < _text.Length && Char.IsDigit(_text[_i]); s.Append(_text[_i++])) ;					
				// Digits with a fractional part are left to ScanNumber.
				if (_text[_i] == '.' && Char.IsDigit(_text[_i + 1]))
				{
					_i = start;
					return null;
				}
				return new Token(TokenKind.Integer, s.ToString());
			}
			else
				return null;
		}

        /// <summary>
        /// Accepts an optional leading sign and an optional fraction, such as "-3", "+1.25" or
        /// "0.5"; a '.' must be followed by a digit, so "-3." throws. Reading _text[_i + 1] after a
        /// sign stays in range because a sign is never the final '\n'.
        /// </summary>
        private Token ScanNumber()
        {
            if (Char.IsDigit(_text[_i]) || ((_text[_i] == '-' || _text[_i] == '+') && Char.IsDigit(_text[_i + 1])))
            {
                StringBuilder s = new StringBuilder(_text[_i++].ToString());
                
                for (; _i < _text.Length && Char.IsDigit(_text[_i]); s.Append(_text[_i++])) ;
                if (_text[_i] == '.')
                {
                    s.Append(_text[_i++]);
                    // Passing the int _i selects the position overload of Abort, so {0} becomes
                    // the nearby text.
                    if (!Char.IsDigit(_text[_i]))
                        Abort("Number is not defined correctly near {0}.", _i);
                    else
                    {
                        for (; _i < _text.Length && Char.IsDigit(_text[_i]); s.Append(_text[_i++])) ;
                    }
                }
                return new Token(TokenKind.Number, s.ToString());
            }
            else
                return null;
        }

		/// <summary>
		/// A word starts with a letter or '_' and continues with letters, digits, '_', '-' or '$',
		/// so "a-b" is one word. The word is looked up in upper case, but the token keeps the
		/// original spelling: "select" gives Select with the value "select". Words not in the table
		/// become Identifier.
		/// </summary>
		private Token ScanIdentifier() 
		{
			if (Char.IsLetter(_text[_i]) || _text[_i] == '_')
			{
				StringBuilder s = new StringBuilder(_text[_i++].ToString());
				for (; _i < _text.Length && (Char.IsLetterOrDigit(_text[_i]) || _text[_i] == '_' || _text[_i] == '-' || _text[_i] == '$'); s.Append(_text[_i++])) ;
				// Palavra chave...
				string match = s.ToString().ToUpper();
				if (_mappings.ContainsKey(match))
					return new Token((TokenKind)_mappings[match], s.ToString());
				else
					return new Token(TokenKind.Identifier, s.ToString());
			}
			else
				return null;
		}

        private Token ScanVariable()
        {
            if (_text[_i] == '@')
            {
                _i++;
                Token t = ScanIdentifier();
                if (t != null)
                {
                    t.Type = TokenKind.Variable;
                    return t;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Formats the message with the given strings and throws XQLException; the cast passes the
        /// array as the format arguments, not as one object. Callers rely on it never returning.
        /// </summary>
        private void Abort(string message, params string[] arg)
		{
            throw (new XQLException(string.Format(message, (object[])arg)));
		}

        /// <summary>
        /// Throws with {0} replaced by an excerpt around position: at most 10 characters back,
        /// within a 20-character window from there, clamped to the text. For example, position 30
        /// gives start 20 and a forward limit before index 40, and position 4 gives start 0.
        /// </summary>
        private void Abort(string message, int position)
        {
            if (position < 0)
                position = 0;
            int start = position - 10;
            int count = 20;
            
            StringBuilder sb = new StringBuilder();
            if (start < 0)
                start = 0;

            if (start + count > _text.Length)
                count = _text.Length - start;

            // Walks back from position, prepending characters, and stops at a line break, a tab,
            // or a space more than 3 characters back.
            for (int i = position; i >= start; i--)
            {
                if (_text[i] == '\n' || _text[i] == '\r' || _text[i] == '\t' || (_text[i] == ' ' && (position - i) > 3))
                {
                    break;
                }
                sb.Insert(0, _text[i]);
            }
            // Walks forward from position, appending characters, until the window ends or a line
            // break or tab is met.
            for (int i = position; i < start + count; i++)
            {
                if (_text[i] == '\n' || _text[i] == '\r' || _text[i] == '\t' || (_text[i] == ' ' && (position - i) > 3))
                {
                    break;
                }
                sb.Append(_text[i]);
            }

            throw (new XQLException(string.Format(message, sb.ToString())));
        }
	}
}
