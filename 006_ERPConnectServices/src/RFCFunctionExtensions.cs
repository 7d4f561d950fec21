/*
 * Copies ERPConnect RFC objects into the matching ERP types, converting a function's imports,
 * exports, changings and tables. It recurses through structure and table values at any depth.
 * Column collections are converted first and then used to build rows, so every row of a table
 * shares the table's converted columns. Most methods reject a null source with
 * ArgumentNullException.
 */
using System;

using ERPConnect;

namespace ERPConnectServices
{
  internal static class RFCFunctionExtensions
  {
    public static ERPFunction ToERPFunction(this RFCFunction f)
    {
      if( f == null ) throw new ArgumentNullException("f");

      var erpf = new ERPFunction(f.Name);
      foreach( RFCParameter p in f.Imports ) erpf.Imports.Add(p.ToERPParameter());
      foreach( RFCParameter p in f.Exports ) erpf.Exports.Add(p.ToERPParameter());
      foreach( RFCParameter p in f.Changings ) erpf.Changings.Add(p.ToERPParameter());
      foreach( RFCTable t in f.Tables ) erpf.Tables.Add(t.ToERPTable());

      return erpf;
    }

    public static ERPParameter ToERPParameter(this RFCParameter p)
    {
      if( p == null ) throw new ArgumentNullException("p");

      object value = p.ParamValue;
      // Table and structure parameters get converted copies as their value; other types keep
      // ParamValue.
      if( p.Type == RFCTYPE.TABLE ) value = p.ToTable().ToERPTable();
      else if( p.Type == RFCTYPE.STRUCTURE ) value = p.ToStructure().ToERPStructure();

      return new ERPParameter(p.Name, p.Type.ToERPType(), p.Length, p.Decimals, value) {
        DDICFieldType = p.DDICFieldType
      };
    }

    public static ERPTable ToERPTable(this RFCTable t)
    {
      if( t == null ) throw new ArgumentNullException("t");

      var erpt = new ERPTable(t.Name, t.Columns.ToERPTableColumnCollection());
      // Rows are replaced only when the source has some, and each row is built against
      // erpt.Columns.
      if( t.RowCount > 0 ) {
        erpt.Rows.Clear();
        foreach( RFCStructure s in t.Rows ) erpt.Rows.Add(s.ToERPStructure(erpt.Columns));
      }

      return erpt;
    }

    public static ERPTableColumn ToERPTableColumn(this RFCTableColumn c)
    {
      if( c == null ) throw new ArgumentNullException("c");

      // Structure and table columns carry their nested column layouts along.
      if( c.Type == RFCTYPE.STRUCTURE || c.Type == RFCTYPE.TABLE )
        return new ERPTableColumn(c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset, c.NestedColumns.ToERPTableColumnCollection());
      else
        return new ERPTableColumn(c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset);
    }

    public static ERPTableColumnCollection ToERPTableColumnCollection(this RFCTableColumnCollection c)
    {
      if( c == null ) throw new ArgumentNullException("c");

      var erpc = new ERPTableColumnCollection();
      erpc.ABAPStructureName = c.ABAPStructureName;
      erpc.FixedLength = c.FixedLength;
      foreach( RFCTableColumn tc in c ) erpc.Add(tc.ToERPTableColumn());

      return erpc;
    }

    public static ERPStructure ToERPStructure(this RFCStructure s)
    {
      return s.ToERPStructure(s.Columns.ToERPTableColumnCollection());
    }

    public static ERPStructure ToERPStructure(this RFCStructure s, ERPTableColumnCollection columns)
    {
      if( s == null ) throw new ArgumentNullException("s");

      var erps = new ERPStructure(columns);
      foreach( ERPTableColumn c in columns ) {
        object v = s[c.Name];
        // Nested structures and tables are converted recursively, and a null nested value stays
        // null.
        if( c.Type == ERPType.STRUCTURE )
          erps[c.Name] = v == null ? null : ((RFCStructure)v).ToERPStructure();
        else if( c.Type == ERPType.TABLE )
          erps[c.Name] = v == null ? null : ((RFCTable)v).ToERPTable();
        else
          erps[c.Name] = s[c.Name];
      }

      return erps;
    }

    public static ERPType ToERPType(this RFCTYPE t)
    {
      // Maps by member name, so Enum.Parse throws ArgumentException for any RFCTYPE name that
      // ERPType lacks.
      return (ERPType)Enum.Parse(typeof(ERPType), t.ToString());
    }
  }
}
