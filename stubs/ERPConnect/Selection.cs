// Stands in for an SAP system: how it selects rows. A dynamic WHERE clause of Open SQL (as
// RFC_READ_TABLE takes it) and the selection ranges of SAP Queries and BW variables, both compared
// in the field's own type: a literal is converted to the field first (a CHAR literal is cut to the
// field's length, a NUMC literal filled with leading zeros).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ERPConnect.Queries;

namespace ERPConnect
{
    internal static class Selection
    {
        public const string UnknownColumn = "A dynamically specified column name is unknown.";
        public const string BadCondition = "A condition specified dynamically has an unexpected format.";

        public static int Compare(SapField field, object value, string literal)
        {
            switch (field.RfcType)
            {
                case RFCTYPE.INT:
                case RFCTYPE.INT1:
                case RFCTYPE.INT2:
                case RFCTYPE.BCD:
                case RFCTYPE.FLOAT:
                    decimal number;
                    if (!decimal.TryParse(literal.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        throw new ERPException(BadCondition);
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture).CompareTo(number);
                default:
                    return string.CompareOrdinal(AbapValue.ToText(value).TrimEnd(), ToFieldText(field, literal));
            }
        }

        private static string ToFieldText(SapField field, string literal)
        {
            if (field.RfcType == RFCTYPE.NUM && literal.Length < field.Length)
                literal = literal.PadLeft(field.Length, '0');
            if (field.RfcType != RFCTYPE.STRING && field.Length > 0 && literal.Length > field.Length)
                literal = literal.Substring(0, field.Length);
            return literal.TrimEnd();
        }

        /// <summary>A pattern match: any and one are the wildcards for any text and one character.</summary>
        public static bool Matches(object value, string pattern, char any, char one)
        {
            string regex = "^" + string.Concat(pattern.TrimEnd().Select(c => c == any ? ".*" : c == one ? "." : Regex.Escape(c.ToString()))) + "$";
            return Regex.IsMatch(AbapValue.ToText(value).TrimEnd(), regex, RegexOptions.Singleline);
        }

        /// <summary>Whether a value lies in a set of ranges: in one of the including ranges (or there
        /// are none) and in none of the excluding ones.</summary>
        public static bool InRanges(SapField field, object value, ICollection<Range> ranges)
        {
            bool included = !ranges.Any(r => r.Sign == Sign.Include);
            foreach (Range range in ranges)
            {
                if (!InRange(field, value, range))
                    continue;
                if (range.Sign == Sign.Exclude)
                    return false;
                included = true;
            }
            return included;
        }

        private static bool InRange(SapField field, object value, Range range)
        {
            string low = range.LowValue ?? string.Empty;
            switch (range.Option)
            {
                case RangeOption.Equal: return Compare(field, value, low) == 0;
                case RangeOption.NotEqual: return Compare(field, value, low) != 0;
                case RangeOption.GreaterThan: return Compare(field, value, low) > 0;
                case RangeOption.GreaterEqual: return Compare(field, value, low) >= 0;
                case RangeOption.LessThan: return Compare(field, value, low) < 0;
                case RangeOption.LessEqual: return Compare(field, value, low) <= 0;
                case RangeOption.Between: return Compare(field, value, low) >= 0 && Compare(field, value, range.HighValue ?? string.Empty) <= 0;
                // Any option not listed above is treated as a pattern with '*' and '+' as
                // wildcards. SAP also uses '#' as an escape in such patterns, but this stub gives
                // '#' no special meaning, so it matches only itself.
                default: return Matches(value, low, '*', '+');
            }
        }

        /// <summary>Parses a WHERE clause over the fields of a table into a test of a row.</summary>
        public static Func<object[], bool> Where(string clause, SapStructure table)
        {
            if (string.IsNullOrWhiteSpace(clause))
                return row => true;
            WhereParser parser = new WhereParser(clause, table);
            Func<object[], bool> test = parser.Or();
            if (!parser.AtEnd)
                throw new ERPException(BadCondition);
            return test;
        }

        private class WhereParser
        {
            private static readonly Regex TokenPattern = new Regex(@"\s*('(?:[^']|'')*'|<>|<=|>=|[=<>(),]|[^\s'=<>(),]+)");
            private readonly List<string> tokens = new List<string>();
            private readonly SapStructure table;
            private int position;

            public WhereParser(string clause, SapStructure table)
            {
                this.table = table;
                int index = 0;
                while (index < clause.Length)
                {
                    Match match = TokenPattern.Match(clause, index);
                    if (!match.Success || match.Index != index)
                    {
                        if (clause.Substring(index).Trim().Length == 0)
                            break;
                        throw new ERPException(BadCondition);
                    }
                    tokens.Add(match.Groups[1].Value);
                    index += match.Length;
                }
            }

            public bool AtEnd
            {
                get { return position == tokens.Count; }
            }

            private string Peek()
            {
                return position < tokens.Count ? tokens[position].ToUpperInvariant() : string.Empty;
            }

            private string Next()
            {
                if (AtEnd)
                    throw new ERPException(BadCondition);
                return tokens[position++];
            }

            private void Expect(string token)
            {
                if (!string.Equals(Next(), token, StringComparison.OrdinalIgnoreCase))
                    throw new ERPException(BadCondition);
            }

            public Func<object[], bool> Or()
            {
                Func<object[], bool> left = And();
                while (Peek() == "OR")
                {
                    position++;
                    Func<object[], bool> first = left, second = And();
                    left = row => first(row) || second(row);
                }
                return left;
            }

            private Func<object[], bool> And()
            {
                Func<object[], bool> left = Not();
                while (Peek() == "AND")
                {
                    position++;
                    Func<object[], bool> first = left, second = Not();
                    left = row => first(row) && second(row);
                }
                return left;
            }

            private Func<object[], bool> Not()
            {
                if (Peek() == "NOT")
                {
                    position++;
                    Func<object[], bool> inner = Not();
                    return row => !inner(row);
                }
                if (Peek() == "(")
                {
                    position++;
                    Func<object[], bool> inner = Or();
                    Expect(")");
                    return inner;
                }
                return Comparison();
            }

            /// <summary>
            /// The right-hand side must be a quoted or numeric literal. So comparing with another
            /// column, IS NULL, or LIKE with ESCAPE all end in BadCondition here, although Open SQL
            /// accepts all three.
            /// </summary>
            private Func<object[], bool> Comparison()
            {
                int index = table.IndexOf(Next());
                if (index < 0)
                    throw new ERPException(UnknownColumn);
                SapField field = table.Fields[index];
                bool negate = false;
                if (Peek() == "NOT")
                {
                    position++;
                    negate = true;
                }
                string op = Next().ToUpperInvariant();
                Func<object[], bool> test;
                switch (op)
                {
                    case "LIKE":
                        string pattern = Literal();
                        test = row => Matches(row[index], pattern, '%', '_');
                        break;
                    case "BETWEEN":
                        string low = Literal();
                        Expect("AND");
                        string high = Literal();
                        test = row => Compare(field, row[index], low) >= 0 && Compare(field, row[index], high) <= 0;
                        break;
                    case "IN":
                        Expect("(");
                        List<string> values = new List<string> { Literal() };
                        while (Peek() == ",")
                        {
                            position++;
                            values.Add(Literal());
                        }
                        Expect(")");
                        test = row => values.Any(v => Compare(field, row[index], v) == 0);
                        break;
                    default:
                        if (negate)
                            throw new ERPException(BadCondition);
                        string value = Literal();
                        Func<int, bool> holds = Operator(op);
                        test = row => holds(Compare(field, row[index], value));
                        break;
                }
                return negate ? (row => !test(row)) : test;
            }

            private static Func<int, bool> Operator(string op)
            {
                switch (op)
                {
                    case "=": case "EQ": return c => c == 0;
                    case "<>": case "NE": return c => c != 0;
                    case "<": case "LT": return c => c < 0;
                    case ">": case "GT": return c => c > 0;
                    case "<=": case "LE": return c => c <= 0;
                    case ">=": case "GE": return c => c >= 0;
                    default: throw new ERPException(BadCondition);
                }
            }

            private string Literal()
            {
                string token = Next();
                if (token.StartsWith("'", StringComparison.Ordinal))
                    return token.Substring(1, token.Length - 2).Replace("''", "'");
                decimal number;
                if (decimal.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return token;
                throw new ERPException(BadCondition);
            }
        }
    }
}
