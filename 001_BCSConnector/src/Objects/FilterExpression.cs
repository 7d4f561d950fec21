using System;
using System.Diagnostics;
using System.Text;

namespace BCSConnector.Objects
{
    /// <summary>
    /// Builds conditions joined with " AND " for a table query; empty inputs add nothing.
    /// </summary>
    [DebuggerDisplay("Value = {Value}")]
    internal class FilterExpression
    {
        private StringBuilder _filterExpression;

        /// <summary>
        /// Get the filter expression.
        /// </summary>
        public String Value
        {
            get
            {
                return _filterExpression.ToString();
            }
        }

        /// <summary>
        /// Checks whether the filter expression is empty.
        /// </summary>
        public Boolean IsEmpty
        {
            get
            {
                return _filterExpression.Length == 0;
            }
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="FilterExpression"/> class.
        /// </summary>
        public FilterExpression()
        {
            _filterExpression = new StringBuilder();
        }

        /// <summary>
        /// Add a filter with wildcard the filter expression.
        /// </summary>
        public void AddWildcardFilter(String column, String value)
        {
            // Checks for missing or empty column and value
            if (String.IsNullOrEmpty(column) || String.IsNullOrEmpty(value))
            {
                return;
            }

            if (_filterExpression.Length > 0)
            {
                _filterExpression.Append(" AND ");
            }

            // Single quotes are doubled so the value stays inside its quoted literal.
            value = value.Replace("'", "''");

            // The limit applies after escaping, so each quote counts twice: "ab'cd" is 6
            // characters here.
            if (value.Length > 20)
            {
                throw new InvalidOperationException("Value for LIKE condition is longer than 20 characters.");
            }

            // The value is used as given, so any wildcard characters must come from the caller;
            // the column is only trimmed.
            _filterExpression.AppendFormat("{0} LIKE '{1}'", column.Trim(), value);
        }

        /// <summary>
        /// Add a filter with a specified filter operator
        /// </summary>
        public void AddComparisonFilter(String column, String value, String comparisonOperator)
        {
            // Checks for missing or empty column value and comparisonOperator
            if (String.IsNullOrEmpty(column) || String.IsNullOrEmpty(value) || String.IsNullOrEmpty(comparisonOperator))
            {
                return;
            }

            if (_filterExpression.Length > 0)
            {
                _filterExpression.Append(" AND ");
            }

            // The operator is inserted as passed: column "MATNR", value "A1" and operator "=" give
            // MATNR = 'A1'.
            _filterExpression.AppendFormat("{0} {1} '{2}'", column.Trim(), comparisonOperator, value.Replace("'", "''"));
        }

        /// <summary>
        /// Return the filter expression.
        /// </summary>
        public override String ToString()
        {
            return Value;
        }
    }
}
