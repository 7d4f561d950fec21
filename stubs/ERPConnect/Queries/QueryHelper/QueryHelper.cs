// Stands in for the SAP RFC library (ERPConnect45): the catalogue search over the SAP Queries,
// user groups and variants of the SAP system held in memory.
using System.Data;

namespace ERPConnect.Queries.QueryHelper
{
    public class QueryHelper
    {
        private readonly R3Connection connection;

        public QueryHelper(R3Connection connection)
        {
            this.connection = connection;
        }

        /// <summary>Columns UserGroup, DescriptionText; the pattern takes * as wildcard.</summary>
        public DataTable SearchForUserGroups(WorkSpace workSpace, string userGroupPattern)
        {
            return connection.RequireOpen().Queries.SearchForUserGroups(workSpace, userGroupPattern);
        }

        /// <summary>Columns QueryName, DescriptionText, UserGroup; the patterns take * as wildcard.</summary>
        public DataTable SearchForQueries(WorkSpace workSpace, string userGroupPattern, string queryPattern, string descriptionPattern)
        {
            return connection.RequireOpen().Queries.SearchForQueries(workSpace, userGroupPattern, queryPattern, descriptionPattern);
        }

        /// <summary>Columns VariantName, DescriptionText.</summary>
        public DataTable SearchForVariants(WorkSpace workSpace, string userGroup, string queryName)
        {
            return connection.RequireOpen().Queries.SearchForVariants(workSpace, userGroup, queryName);
        }
    }
}
