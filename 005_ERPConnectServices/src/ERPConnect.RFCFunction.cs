/*
 * Converts RFC function metadata and data into ERP counterparts by walking the object tree
 * recursively. ToERPFunction passes imports, exports and changings through ToERPParameter and
 * tables through ToERPTable. Parameters holding a table or structure are converted into the
 * matching ERP object, and column collections convert their nested columns the same way. Type
 * enums map across by member name.
 */
using System;
using ERPConnect;

namespace ERPConnectServices
{
    static class RFCFunctionExtensions
    {
        public static ERPFunction ToERPFunction(this RFCFunction f)
        {
            if (f == null) throw new ArgumentNullException("f");

            var erpfun = new ERPFunction(f.Name);

            foreach (RFCParameter param in f.Imports)
                erpfun.Imports.Add(param.ToERPParameter());

            foreach (RFCParameter param in f.Exports)
                erpfun.Exports.Add(param.ToERPParameter());

            foreach (RFCParameter param in f.Changings)
                erpfun.Changings.Add(param.ToERPParameter());

            foreach (RFCTable table in f.Tables)
                erpfun.Tables.Add(table.ToERPTable());

            return erpfun;
        }

        public static ERPParameter ToERPParameter(this RFCParameter p)
        {
            if (p == null) throw new ArgumentNullException("p");

            object value = p.ParamValue;
            // For ITAB and STRUCTURE, the raw ParamValue is replaced by a converted table or
            // structure; other types keep ParamValue unchanged.
            if (p.Type == RFCTYPE.ITAB)
                value = p.ToTable().ToERPTable();
            else if (p.Type == RFCTYPE.STRUCTURE)
                value = p.ToStructure().ToERPStructure();

            return new ERPParameter(p.Name, p.Type.ToERPType(), p.Length, p.Decimals, value) { DDICFieldType = p.DDICFieldType };
        }

        public static ERPTable ToERPTable(this RFCTable t)
        {
            if (t == null) throw new ArgumentNullException("t");

            var table = new ERPTable(t.Name, t.Columns.ToERPTableColumnCollection());

            // Rows are cleared and refilled only when the source has rows. Each row is built
            // against the table's own column collection, so all rows share one converted set of
            // columns.
            if (t.RowCount > 0)
            {
                table.Rows.Clear();
                foreach (RFCStructure row in t.Rows)
                    table.Rows.Add(row.ToERPStructure(table.Columns));
            }

            return table;
        }

        public static ERPTableColumn ToERPTableColumn(this RFCTableColumn c)
        {
            if (c == null) throw new ArgumentNullException("c");

            // Only structure and table columns carry nested columns, which are converted
            // recursively; other types use the constructor without them.
            if (c.Type == RFCTYPE.STRUCTURE || c.Type == RFCTYPE.ITAB)
                return new ERPTableColumn(
                    c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset, c.NestedColumns.ToERPTableColumnCollection());

            return new ERPTableColumn(
                c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset);
        }

        public static ERPTableColumnCollection ToERPTableColumnCollection(this RFCTableColumnCollection c)
        {
            if (c == null) throw new ArgumentNullException("c");

            var cols = new ERPTableColumnCollection();
            cols.ABAPStructureName = c.ABAPStructureName;
            cols.FixedLength = c.FixedLength;

            foreach (RFCTableColumn col in c)
                cols.Add(col.ToERPTableColumn());

            return cols;
        }

        public static ERPStructure ToERPStructure(this RFCStructure s)
        {
            // Converts the structure's own columns first, whereas table rows arrive through the
            // other overload with shared columns.
            return s.ToERPStructure(s.Columns.ToERPTableColumnCollection());
        }

        public static ERPStructure ToERPStructure(this RFCStructure s, ERPTableColumnCollection columns)
        {
            if (s == null) throw new ArgumentNullException("s");

            var str = new ERPStructure(columns);
            object val;
            // Values are read by column name. Nested structure and table values are cast and
            // converted, and a null nested value stays null; for example, an ITAB column holding
            // an RFCTable becomes an ERPTable.
            foreach (ERPTableColumn col in columns)
            {
                val = s[col.Name];
                if (col.Type == ERPType.STRUCTURE)
                    str[col.Name] = val != null ? ((RFCStructure)val).ToERPStructure() : null;
                else if (col.Type == ERPType.ITAB)
                    str[col.Name] = val != null ? ((RFCTable)val).ToERPTable() : null;
                else
                    str[col.Name] = s[col.Name];
            }

            return str;
        }

        public static ERPType ToERPType(this RFCTYPE t)
        {
            // Mapping is by member name, so Enum.Parse throws ArgumentException for any RFCTYPE
            // name that ERPType lacks.
            return (ERPType)Enum.Parse(typeof(ERPType), t.ToString());
        }
    }
}
