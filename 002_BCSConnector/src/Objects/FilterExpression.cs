/*
 * Builds a WHERE-style filter string one condition at a time, joining them with AND. Each value is
 * wrapped in single quotes with embedded quotes doubled. Calls with an empty column or value add
 * nothing.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace BCSConnector.Objects
{
    [DebuggerDisplay("Value = {Value}")]
    internal class FilterExpression
    {
        private StringBuilder _filterExpression;

        public string Value
        {
            get { return _filterExpression.ToString(); }
        }

        public bool IsEmpty
        {
            get { return _filterExpression.Length == 0; }
        }

        public FilterExpression()
        {
            _filterExpression = new StringBuilder(); ;
        }

        public void AddWildcardFilter(string column, string value)
        {
            if (string.IsNullOrEmpty(column) || string.IsNullOrEmpty(value))
            {
                return;
            }

            // A separator goes in only when a condition already exists, so the first condition has
            // no leading AND.
            if (_filterExpression.Length > 0)
            {
                _filterExpression.Append(" AND ");
            }

            // Escaping runs before the length check, so doubled quotes count: "O'Brien" becomes
            // "O''Brien", 8 characters.
            value = value.Replace("'", "''");

            // LIKE values are limited to 20 characters after escaping; a longer value throws.
            if (value.Length > 20)
            {
                throw new InvalidOperationException("Value for LIKE condition is longer than 20 characters.");
            }

            _filterExpression.AppendFormat("{0} LIKE '{1}'", column.Trim(), value);
        }

        public void AddComparisonFilter(string column, string value, string comparisonOperator)
        {
            if (string.IsNullOrEmpty(column) || string.IsNullOrEmpty(value) || string.IsNullOrEmpty(comparisonOperator))
            {
                return;
            }

            if (_filterExpression.Length > 0)
            {
                _filterExpression.Append(" AND ");
            }

            // The operator is inserted as given between column and quoted value, e.g. column
            // "MATNR ", operator ">=" and value "100" give "MATNR >= '100'".
            _filterExpression.AppendFormat("{0} {1} '{2}'", column.Trim(), comparisonOperator, value.Replace("'", "''"));
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
