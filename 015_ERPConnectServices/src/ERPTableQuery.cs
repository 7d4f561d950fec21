/*
 * Maps a class to an SAP table and reads its rows lazily. Each enumeration reflects over T's
 * writable public properties to build the field list, asks the context's client for a table query,
 * and turns every returned DataRow into a new T by setting its properties. Nothing is queried
 * until enumeration starts, and each new enumeration queries again.
 */
namespace ERPConnectServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// The rows of the SAP table that <typeparamref name="T"/> maps (<see cref="ERPTableAttribute"/>,
    /// <see cref="ERPColumnAttribute"/>), read through the context's client when enumerated.
    /// </summary>
    public class ERPTableQuery<T> : IEnumerable<T> where T : new()
    {
        private readonly ERPDataContext _context;

        public ERPTableQuery(ERPDataContext context)
        {
            _context = context;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Without a table name in the attribute the class name is the table name.
            ERPTableAttribute table = (ERPTableAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ERPTableAttribute));
            // Uses the attribute's custom function when it is present; otherwise CustomFunction is
            // null.
            ExecuteTableQuerySettings settings = new ExecuteTableQuerySettings();
            settings.CustomFunction = table == null ? null : table.CustomFunctionName;

            // Maps each SAP field name to the property that receives it; the same names go into
            // settings.Fields, in property order.
            Dictionary<string, PropertyInfo> columns = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skips read-only properties: they are neither requested nor set.
                if (!property.CanWrite)
                    continue;
                ERPColumnAttribute column = (ERPColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ERPColumnAttribute));
                string name = column == null ? property.Name : column.Name;
                // If two properties name the same field, the indexer keeps the last property,
                // while Fields.Add is still called once for each of them.
                columns[name] = property;
                settings.Fields.Add(name);
            }

            DataTable rows = _context.Client.ExecuteTableQuery(table == null || string.IsNullOrEmpty(table.Name) ? typeof(T).Name : table.Name, settings);
            // Because of yield, this query runs only on the first MoveNext.
            foreach (DataRow row in rows.Rows)
            {
                T item = new T();
                foreach (KeyValuePair<string, PropertyInfo> column in columns)
                {
                    object value = row[column.Key];
                    // A DBNull leaves the property at the value that new T gave it.
                    if (value == DBNull.Value)
                        continue;
                    Type type = Nullable.GetUnderlyingType(column.Value.PropertyType) ?? column.Value.PropertyType;
                    // Sets a value of the target type, or of its underlying type for Nullable<>,
                    // as it is. Any other value goes through Convert.ChangeType with the invariant
                    // culture; for example, the string "42" becomes 42 for an int property.
                    column.Value.SetValue(item, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture), null);
                }
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
