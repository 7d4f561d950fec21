using System;
using ERPConnect;

namespace ERPConnectServices {
    /// <summary>
    /// Extension class that maps ERPConnect objects to ERPConnectServices objects.
    /// </summary>
    internal static class RFCFunctionExtensions {
        /// <summary>
        /// Converts ERPConnect RFCFunction into ERPFunction.
        /// </summary>
        /// <param name="f">RFC function object.</param>
        /// <returns>ERP function object.</returns>
        public static ERPFunction ToERPFunction(this RFCFunction f) {
            // A null function is rejected at the top level; the nested conversions below repeat
            // their own checks.
            if(f == null)
                throw new ArgumentNullException("f");

            // The collections are filled in RFC order, so parameter order in the ERPFunction
            // matches the metadata.
            var fn = new ERPFunction(f.Name);

            foreach(RFCParameter p in f.Imports)
                fn.Imports.Add(p.ToERPParameter());

            foreach(RFCParameter p in f.Exports)
                fn.Exports.Add(p.ToERPParameter());

            foreach(RFCParameter p in f.Changings)
                fn.Changings.Add(p.ToERPParameter());

            foreach(RFCTable t in f.Tables)
                fn.Tables.Add(t.ToERPTable());

            return fn;
        }

        /// <summary>
        /// Converts ERPConnect RFCParameter into ERPParameter.
        /// </summary>
        /// <param name="p">RFC function parameter.</param>
        /// <returns>ERP function parameter.</returns>
        public static ERPParameter ToERPParameter(this RFCParameter p) {
            if(p == null)
                throw new ArgumentNullException("p");

            object value = p.ParamValue;

            // Table and structure parameters are converted into ERP types so that no ERPConnect
            // object is stored as the parameter value; any other type keeps ParamValue as it is.
            if(p.Type == RFCTYPE.RFCTYPE_TABLE) {
                value = p.ToTable().ToERPTable();
            } else if(p.Type == RFCTYPE.RFCTYPE_STRUCTURE) {
                value = p.ToStructure().ToERPStructure();
            }

            // DDICFieldType is copied separately because the constructor does not take it.
            var param = new ERPParameter(p.Name, p.Type.ToERPType(), p.Length, p.Decimals, value) { DDICFieldType = p.DDICFieldType };
            return param;
        }

        /// <summary>
        /// Converts ERPConnect RFCTable into ERPTable.
        /// </summary>
        /// <param name="t">RFC function table.</param>
        /// <returns>ERP function table.</returns>
        public static ERPTable ToERPTable(this RFCTable t) {
            if(t == null)
                throw new ArgumentNullException("t");

            // The column collection is converted first, so every row below can share the same
            // ERPTableColumnCollection instance.
            var table = new ERPTable(t.Name, t.Columns.ToERPTableColumnCollection());

            // The rows the new ERPTable starts with are cleared only when the source has rows; an
            // empty source leaves whatever rows the constructor created.
            if(t.RowCount > 0) {
                table.Rows.Clear();
                foreach(RFCStructure r in t.Rows)
                    table.Rows.Add(r.ToERPStructure(table.Columns));
            }

            return table;
        }

        /// <summary>
        /// Converts ERPConnect RFCTableColumn into ERPTableColumn.
        /// </summary>
        /// <param name="c">RFC function table column.</param>
        /// <returns>ERP function table column.</returns>
        public static ERPTableColumn ToERPTableColumn(this RFCTableColumn c) {
            if(c == null)
                throw new ArgumentNullException("c");

            // Only structure and table columns carry nested columns, which are converted
            // recursively, so nesting depth follows the metadata.
            if((c.Type == RFCTYPE.RFCTYPE_STRUCTURE) || (c.Type == RFCTYPE.RFCTYPE_TABLE))
                return new ERPTableColumn(c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset, c.NestedColumns.ToERPTableColumnCollection());
            else
                return new ERPTableColumn(c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset);
        }

        /// <summary>
        /// Converts ERPConnect RFCTableColumnCollection into ERPTableColumnCollection.
        /// </summary>
        /// <param name="c">RFC function table column.</param>
        /// <returns>ERP function table column.</returns>
        public static ERPTableColumnCollection ToERPTableColumnCollection(this RFCTableColumnCollection c) {
            if(c == null)
                throw new ArgumentNullException("c");

            var collection = new ERPTableColumnCollection();
            // The ABAP structure name and the fixed length are copied before the columns are
            // added.
            collection.ABAPStructureName = c.ABAPStructureName;
            collection.FixedLength = c.FixedLength;

            foreach(RFCTableColumn col in c)
                collection.Add(col.ToERPTableColumn());

            return collection;
        }

        /// <summary>
        /// Converts ERPConnect RFCStructure into ERPStructure.
        /// </summary>
        /// <param name="s">RFC function structure.</param>
        /// <returns>ERP function structure.</returns>
        public static ERPStructure ToERPStructure(this RFCStructure s) {
            // s is used to read Columns before the null check in the overload, so a null structure
            // fails here with NullReferenceException, not ArgumentNullException.
            return ToERPStructure(s, s.Columns.ToERPTableColumnCollection());
        }

        /// <summary>
        /// Converts ERPConnect RFCStructure into ERPStructure.
        /// </summary>
        /// <param name="s">RFC function structure.</param>
        /// <param name="columns">RFC function colums.</param>
        /// <returns>ERP function structure.</returns>
        public static ERPStructure ToERPStructure(this RFCStructure s, ERPTableColumnCollection columns)  {
            if(s == null)
                throw new ArgumentNullException("s");

            var structure = new ERPStructure(columns);

            // Columns are enumerated from the ERP collection, so each name must also exist in the
            // RFC structure for the indexer lookup to work.
            foreach(ERPTableColumn column in columns) {
                object val = s[column.Name];

                if(column.Type == ERPType.RFCTYPE_STRUCTURE) {
                    // A nested structure is converted with its own columns, not with the parent's
                    // collection; a null value stays null.
                    structure[column.Name] = val != null ? ((RFCStructure)val).ToERPStructure() : null;
                } else if(column.Type == ERPType.RFCTYPE_TABLE) {
                    structure[column.Name] = val != null ? ((RFCTable)val).ToERPTable() : null;
                } else {
                    // Scalar values are read from the structure again instead of reusing val, and
                    // are stored without conversion.
                    structure[column.Name] = s[column.Name];
                }
            }

            return structure;
        }

        /// <summary>
        /// Converts ERPConnect RFCTYPE into ERPType.
        /// </summary>
        /// <param name="t">RFCTYPE type.</param>
        /// <returns>ERP function type.</returns>
        public static ERPType ToERPType(this RFCTYPE t) {
            // The conversion goes by enum member name, so ERPType must define a member with the
            // same name for each RFCTYPE value used, or Enum.Parse throws ArgumentException.
            return (ERPType)Enum.Parse(typeof(ERPType), t.ToString());
        }
    }
}
