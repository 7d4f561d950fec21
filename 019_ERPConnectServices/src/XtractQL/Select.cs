/*
 * Holds the settings of one parsed select statement: source type and name, target, row limits,
 * variant, where clause, field lists, ranges and with-options. The constructor sets Type to
 * Unknown, the strings to empty, and Top and Skip to zero. It also creates every collection, so a
 * new instance has no null members for callers to check.
 */
using System;
using System.Collections;

using System.Collections.Specialized;

namespace ERPConnectServices.XtractQL
{
    class Select
    {
        public enum Types {Query, QueryBW, Table, Unknown};

        public Types Type { get; set; }
        public string Name { get; set; }
        public string Into { get; set; }
        public int Top { get; set; }
        public int Skip { get; set; }
        public string Variant{ get; set; }
        public string WhereClause { get; set; }
        public StringCollection WhereClauseVariables { get; set; }
        public StringCollection Fields { get; set; }
        public StringCollection FieldsAs { get; set; }
        public Hashtable Ranges { get; set; }
        public StringDictionary WithOptions { get; set; }

        public Select()
        {
            this.Type = Types.Unknown;
            this.Name = string.Empty;
            this.Into = string.Empty;
            this.Top = 0;
            this.Skip = 0;
            this.Variant = string.Empty;
            this.WhereClause = string.Empty;
            this.WhereClauseVariables = new StringCollection();
            this.Fields = new StringCollection();
            this.FieldsAs = new StringCollection();
            this.Ranges = new Hashtable();
            this.WithOptions = new StringDictionary();
        }
    }
}
