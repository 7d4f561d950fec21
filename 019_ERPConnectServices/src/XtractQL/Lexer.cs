/*
 * Turns query text into a stream of Token objects, one at a time, for a caller that reads them
 * through Peek and Next. Tokenizer keeps the text, a cursor _i and at most one buffered token.
 * Scan skips whitespace and comments and handles punctuation, comparison operators and quoted text
 * itself. For anything else it tries the integer, number, identifier and variable scanners in that
 * order. Words are matched case-insensitively against a keyword table that also holds the
 * punctuation characters, and malformed input ends the scan with an XQLException raised by one of
 * the two Abort overloads.
 */
using System;
using System.Text;
using System.Collections;

namespace ERPConnectServices.XtractQL
{
    /// <summary>
    /// A token is a string of characters, categorized according to the rules
    /// as a symbol (e.g, IDENTIFIER, NUMBER, COMMA).
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Type = {Type}, Value = {Value}")]
    class Token
    {
        /// <summary>
        /// Kind of the token; ScanVariable overwrites it after construction.
        /// </summary>
        public TokenKind Type;
        /// <summary>
        /// Source text for words, literals and numbers; for comparison symbols it is the
        /// Range.Options name such as "EQ"; null for punctuation and EOT.
        /// </summary>
        public string Value;

        public Token(TokenKind type)
        {
            this.Type = type;
            this.Value = null;
        }

        public Token(TokenKind type, string value)
        {
            this.Type = type;
            this.Value = value;
        }
    }

    /// <summary>
    /// A lexer is a function that breaks a sequence of characters into words
    /// <a href="http://en.wikipedia.org/wiki/Lexical_analysis">(Lexical analysis)</a>.
    /// </summary>
    class Tokenizer
    {
        private string _text;
        /// <summary>
        /// Current read position; each scanner starts at _i and leaves it just past the characters
        /// it consumed.
        /// </summary>
        private int _i;
        /// <summary>
        /// One-token lookahead, filled by Peek and emptied by Next.
        /// </summary>
        private Token _preview;
        /// <summary>
        /// Keys are chars for single punctuation symbols and upper-case strings for words; several
        /// words share a kind, e.g. LIKE and MP both give MatchesPattern. Hashtable.Add throws on a
        /// repeated key, so each word may be added once.
        /// </summary>
        private Hashtable _mappings;

        public Tokenizer(string text)
        {
            // The appended "\n" gives lookahead such as _text[_i + 1] after a final symbol a
            // character to read, and gives the '//' comment loop a line end to stop at; null text
            // becomes just "\n", which scans to EOT.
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

        public Token Next()
        {
            // Returns the token buffered by an earlier Peek if there is one, so Peek followed by
            // Next yields the same token exactly once; otherwise it scans a new one.
            Token t = _preview != null ? _preview : Scan();
            _preview = null;
            return t;
        }

        public Token Peek()
        {
            // Repeated Peek calls scan only once and return the same token until Next consumes it.
            if (_preview == null) return _preview = Scan();
            return _preview;
        }

        private Token Scan()
        {
            // Loops only to skip whitespace and comments; every other branch returns a token or
            // aborts. Reaching the end of the text returns EOT, and later calls keep returning
            // EOT.
            while (_i < _text.Length)
            {
                char c1 = _text[_i];

                switch (c1)
                {
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                        _i += 1;
                        break;

                    case ')':
                    case '(':
                    case ',':
                    case ';':
                    case '*':
                        // The char key looks the kind up in _mappings, and Value stays null.
                        return new Token((TokenKind)_mappings[_text[_i++]]);

                    case '=':
                        // Symbol operators carry the Range.Options name as Value, so "=" yields
                        // Equal with "EQ".
                        return new Token((TokenKind)_mappings[_text[_i++]], Range.Options.EQ.ToString());

                    case '!':
                        // Only "!=" is accepted; a lone '!' aborts.
                        if (_text[_i + 1] != '=') Abort("Expected '=' after '!'.");
                        _i += 2;
                        return new Token(TokenKind.NotEqual, Range.Options.NE.ToString());

                    case '<':
                        // Two-character forms are checked before the single '<': "<>" gives
                        // NotEqual and "<=" gives LessThanOrEqual; otherwise '<' alone is
                        // LessThan.
                        if (_text[_i + 1] == '>')
                        {
                            _i += 2;
                            return new Token(TokenKind.NotEqual, Range.Options.NE.ToString());
                        }
                        if (_text[_i + 1] == '=')
                        {
                            _i += 2;
                            return new Token(TokenKind.LessThanOrEqual, Range.Options.LE.ToString());
                        }
                        _i += 1;
                        return new Token(TokenKind.LessThan, Range.Options.LT.ToString());

                    case '>':
                        // Mirrors '<': "><" is also NotEqual, ">=" is GreaterThanOrEqual, and
                        // otherwise '>' alone is GreaterThan.
                        if (_text[_i + 1] == '<')
                        {
                            _i += 2;
                            return new Token(TokenKind.NotEqual, Range.Options.NE.ToString());
                        }
                        if (_text[_i + 1] == '=')
                        {
                            _i += 2;
                            return new Token(TokenKind.GreaterThanOrEqual, Range.Options.GE.ToString());
                        }
                        _i += 1;
                        return new Token(TokenKind.GreaterThan, Range.Options.GT.ToString());

                    case '\'':
                        return ScanString('\'', TokenKind.String);
                    case '"':
                        return ScanString('"', TokenKind.String);

                    case '[':
                        // Bracketed pass-through text ends at ']', so "[a b]" yields
                        // StringPassThrough "a b"; '|' uses the same character at both ends.
                        return ScanString(']', TokenKind.StringPassThrough);
                    case '|':
                        return ScanString('|', TokenKind.StringPassThrough);

                    case '/':
                        if (_text[_i + 1] == '/')
                        {
                            // A comment; move past the '/' characters and then
                            // skip to the end of the line.
                            while (_text[++_i] != '\n') ;
                        }
                        else if (_text[_i + 1] == '*')
                        {
                            // A C-style comment; move past the '/' and '*'
                            // characters and then skip to the next '*/'.
                            _i += 2;
                            for (; ; )
                            {
                                if (_i >= _text.Length) Abort("Comments must end with '*/'.");
                                if (_text[_i] == '*' && _text[_i + 1] == '/') break;
                                _i += 1;
                            }
                            _i += 2;
                        }
                        else Abort("Comments must begin with '//' or '/*'.");
                        // After a comment the loop goes on to look for the next token.
                        break;

                    default:
                        Token t;

                        // Order matters: ScanInteger claims plain digit runs first, ScanNumber
                        // takes signed or fractional numbers, then words are tried, then '@'
                        // variables; each returns null when it does not apply.
                        if ((t = ScanInteger()) != null) return t;
                        if ((t = ScanNumber()) != null) return t;
                        if ((t = ScanIdentifier()) != null) return t;
                        if ((t = ScanVariable()) != null) return t;

                        // The int overload of Abort fills {0} with an extract around _i; a control
                        // character is not printed in the message itself.
                        if (Char.IsControl(_text[_i])) Abort("Unrecognized character found near \"{0}\".", _i);
                        else Abort("Unrecognized character (\"" + _text[_i].ToString() + "\") found near \"{0}\".", _i);
                        break;
                }
            }

            return new Token(TokenKind.EOT);
        }

        /// <summary>
        /// Starts on the opening delimiter and advances before reading each character. A doubled
        /// closing delimiter stands for one literal copy: 'it''s' gives "it's". On a single closing
        /// delimiter _i is left just past it. A line break inside aborts, so literals stay within
        /// one line.
        /// </summary>
        private Token ScanString(char limiter, TokenKind tokenKind)
        {
            StringBuilder s = new StringBuilder();

            do
            {
                _i += 1;
                if (_text[_i] == '\r' || _text[_i] == '\n') Abort("String or pass-through text must be ended within the same line.");
                if (_text[_i] == limiter)
                {
                    // The pre-increment moves to the character after the delimiter; if that is the
                    // delimiter again, the next line appends it and the loop continues.
                    if (_text[++_i] != limiter) return new Token(tokenKind, s.ToString());
                }
                s.Append(_text[_i]);
            }
            while (_i < _text.Length);

            Abort("String or pass-through text must be ended before end of text is reached.");
            return null;
        }

        /// <summary>
        /// Reads an unsigned digit run as Integer, e.g. "42". When the digits are followed by '.'
        /// and another digit, as in "4.5", it resets _i to start and returns null so that
        /// ScanNumber reads the whole value.
        /// </summary>
        private Token ScanInteger()
        {
            if (Char.IsDigit(_text[_i]))
            {
                int start = _i;
                StringBuilder num = new StringBuilder(_text[_i].ToString());
                _i += 1;

                while (_i < _text.Length && Char.IsDigit(_text[_i])) num.Append(_text[_i++]);

                // Digits with a fractional part are left to ScanNumber.
                if (_text[_i] == '.' && Char.IsDigit(_text[_i + 1]))
                {
                    _i = start;
                    return null;
                }

                return new Token(TokenKind.Integer, num.ToString());
            }
            else return null;
        }

        private Token ScanNumber()
        {
            // Accepts a leading '-' or '+' only when a digit follows, so "-3" becomes Number "-3"
            // rather than Integer. A '.' must be followed by at least one digit or the scan
            // aborts: "-3." fails, while "-3.25" gives Number "-3.25".
            if (Char.IsDigit(_text[_i]) || ((_text[_i] == '-' || _text[_i] == '+') && Char.IsDigit(_text[_i + 1])))
            {
                StringBuilder num = new StringBuilder(_text[_i++].ToString());

                while (_i < _text.Length && Char.IsDigit(_text[_i])) num.Append(_text[_i++]);

                if (_text[_i] == '.')
                {
                    num.Append(_text[_i++]);

                    if (!Char.IsDigit(_text[_i])) Abort("Number is not defined correctly near {0}.", _i);
                    while (_i < _text.Length && Char.IsDigit(_text[_i])) num.Append(_text[_i++]);
                }

                return new Token(TokenKind.Number, num.ToString());
            }
            else return null;
        }

        private Token ScanIdentifier()
        {
            if (Char.IsLetter(_text[_i]) || _text[_i] == '_')
            {
                StringBuilder id = new StringBuilder(_text[_i++].ToString());

                while (_i < _text.Length && (Char.IsLetterOrDigit(_text[_i]) || _text[_i] == '_' || _text[_i] == '-' || _text[_i] == '$')) id.Append(_text[_i++]);
                {
                    string mapID = id.ToString().ToUpper();
                    if (_mappings.ContainsKey(mapID))
                        return new Token((TokenKind)_mappings[mapID], id.ToString());
                    else
                        return new Token(TokenKind.Identifier, id.ToString());
                }
            }
            else return null;
        }
        private Token ScanVariable()
        {
            Token t;
            // An '@' followed by a word becomes a Variable whose Value is the word without the
            // '@'; the kind is forced even for keywords, so "@from" gives Variable "from".
            if (_text[_i] == '@')
            {
                _i += 1;
                if ((t = ScanIdentifier()) != null)
                {
                    t.Type = TokenKind.Variable;
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Throws an error, with format like those of String.Format()
        /// </summary>
        /// <param name="message">Message that explains failure</param>
        /// <param name="arg">Arguments used to format message</param>
        private void Abort(string message, params string[] arg)
        {
            // Calls String.Format() on the message to support {0}-style parameters
            throw new XQLException(string.Format(message, arg));
        }

        /// <summary>
        /// Throws an error, with an extract around a position and {0} as text
        /// </summary>
        /// <param name="message">Message that explains failure</param>
        /// <param name="position">Position in the text around which the extract is taken</param>
        private void Abort(string message, int position)
        {
            // The extract window starts 10 characters before position and is 20 long, clipped to
            // the text: for position 30 it covers 20 up to 40, and for position 4 it covers 0 up
            // to 20. The backward walk stops at line breaks or tabs and at a space more than three
            // characters back; the forward walk stops at line breaks or tabs.
            if (position < 0) position = 0;
            int extractStart = position - 10;
            int extractLength = 20;
            if (extractStart < 0) extractStart = 0;
            if (extractStart + extractLength > _text.Length) extractLength = _text.Length - extractStart;

            StringBuilder extract = new StringBuilder();
            for (int j = position; j >= extractStart; --j)
            {
                if (_text[j] == '\n' || _text[j] == '\r' || _text[j] == '\t' || (_text[j] == ' ' && position - j > 3)) break;
                extract.Insert(0, _text[j]);
            }
            for (int j = position; j < extractStart + extractLength; ++j)
            {
                if (_text[j] == '\n' || _text[j] == '\r' || _text[j] == '\t' || (_text[j] == ' ' && position - j > 3)) break;
                extract.Append(_text[j]);
            }
            throw new XQLException(string.Format(message, extract.ToString()));
        }
    }
}
