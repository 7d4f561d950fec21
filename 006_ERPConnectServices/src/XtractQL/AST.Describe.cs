/*
 * Holds the settings of one describe request as plain, unchecked get/set properties, grouped by
 * the kind of object being described. Type, taken from the nested Types enum, names the kind, and
 * only the fields of that group are expected to matter, though nothing here enforces that. Into is
 * shared by every kind. Because the class has no logic of its own, whatever builds or reads it
 * must decide which fields to fill and honour.
 */
using System;
using System.Linq.Expressions;

namespace ERPConnectServices.XtractQL
{
    class Describe
    {
        /// <summary>
        /// The constructor sets Unknown on purpose: without it, the field would default to Table,
        /// the enum's zero value, and an unassigned Describe would look like a table request.
        /// </summary>
        public enum Types
            {
                Table,
                TableCatalog,
                Query,
                QueryCatalog,
                QueryUserGroup,
                QueryBW,
                QueryBWCatalog,
                Function,
                FunctionCatalog,
                Structure,
                Unknown
            }
        // common between all
        Types _type;
            public Types Type { get { return _type; } set { _type = value; } }
        /// <summary>
        /// Into is shared by all kinds and has no initializer, so it stays null until it is
        /// assigned.
        /// </summary>
        string _into;
            public string Into { get { return _into; } set { _into = value; } }
        // table
        string _table;
            public string Table { get { return _table; } set { _table = value; } }
        // table
        string _tableWhereOp;
            public string TableWhereOp { get { return _tableWhereOp; } set { _tableWhereOp = value; } }
        string _tableWhereName;
            public string TableWhereName { get { return _tableWhereName; } set { _tableWhereName = value; } }
        // for query
        string _query;
            public string Query { get { return _query; } set { _query = value; } }
        string _queryGet;
            public string QueryGet { get { return _queryGet; } set { _queryGet = value; } }
        string _queryWorkSpace;
            public string QueryWorkSpace { get { return _queryWorkSpace; } set { _queryWorkSpace = value; } }
        string _queryUserGroupOp;
            public string QueryUserGroupOp { get { return _queryUserGroupOp; } set { _queryUserGroupOp = value; } }
        string _queryUserGroup;
            public string QueryUserGroup { get { return _queryUserGroup; } set { _queryUserGroup = value; } }
        string _queryNameOp;
            public string QueryNameOp { get { return _queryNameOp; } set { _queryNameOp = value; } }
        string _queryName;
            public string QueryName { get { return _queryName; } set { _queryName = value; } }
        string _queryBWNameOp;
            public string QueryBWNameOp { get { return _queryBWNameOp; } set { _queryBWNameOp = value; } }
        string _queryBWName;
            public string QueryBWName { get { return _queryBWName; } set { _queryBWName = value; } }
        /// <summary>
        /// Only the BW query group carries this extra dimension-property string.
        /// </summary>
        string _queryBWDimensionProperty;
            public string QueryBWDimensionProperty { get { return _queryBWDimensionProperty; } set { _queryBWDimensionProperty = value; } }
        // function
        string _function;
            public string Function { get { return _function; } set { _function = value; } }
        string _functionGet;
            public string FunctionGet { get { return _functionGet; } set { _functionGet = value; } }
        string _functionTable;
            public string FunctionTable { get { return _functionTable; } set { _functionTable = value; } }
        string _functionName;
            public string FunctionName { get { return _functionName; } set { _functionName = value; } }

        /// <summary>
        /// Structure sits outside the grouped comments but matches the Types.Structure kind.
        /// </summary>
        string _structure;
        public string Structure { get { return _structure; } set { _structure = value; } }
        /// <summary>
        /// Only Type gets a starting value; every string property stays null, unlike MDX and
        /// Function, which start with empty strings.
        /// </summary>
        public Describe()
        {
            Type = Types.Unknown;
        }
    }
}
