namespace ERPConnectServices.XtractQL {
	#region using directives

	using System.Collections.Generic;

	#endregion

	/// <summary>Class to hold describe statements</summary>
	internal class Describe {
		/// <summary>The type of describe</summary>
		public Types Type { get; set; }

		/// <summary>List of result sets</summary>
		public string Into { get; set; }

		/// <summary>The table name</summary>
		public string Table { get; set; }

		/// <summary>The where statement for catalogs</summary>
		public string TableWhereOp { get; set; }

		/// <summary>The name, that should be described</summary>
		public string TableWhereName { get; set; }

		/// <summary>The query name</summary>
		public string Query { get; set; }

		/// <summary>This is a result set, containing information about the kind of query</summary>
		public string QueryGet { get; set; }

		/// <summary>This is an optional result set, containing information about workspace objects for a user group element</summary>
		public string QueryWorkSpace { get; set; }

		///<summary>The where statement for user group containings</summary>
		public string QueryUserGroupOp { get; set; }

		/// <summary>The user group, that shoudl be described</summary>
		public string QueryUserGroup { get; set; }

		/// <summary>The where statement for name like operators</summary>
		public string QueryNameOp { get; set; }

		/// <summary>The query name, that should be described</summary>
		public string QueryName { get; set; }

		///<summary>The where statment for BW named query</summary>
		public string QueryBWNameOp { get; set; }

		/// <summary>The BW query name, that should be described</summary>
		public string QueryBWName { get; set; }

		/// <summary>The BW query dimension property</summary>
		public string QueryBWDimensionProperty { get; set; }

		/// <summary>The function name</summary>
		public string Function { get; set; }

		/// <summary>This is a result set, containing the properties of the function module</summary>
		public string FunctionGet { get; set; }

		/// <summary>This is a result set, containing the tables, used as dependencies, within the function model</summary>
		public string FunctionTable { get; set; }

		/// <summary>The function name, that should be described</summary>
		public string FunctionName { get; set; }

		/// <summary>The structure name</summary>
		public string Structure { get; set; }

		/// <summary>C'Tor</summary>
		public Describe() {
			// Set to unknown
			Type = Types.Unknown;
		}

		/// <summary>Enum for describing query types</summary>
		public enum Types {
			/// <summary>A describe for a single table</summary>
			Table,
			/// <summary>Catalog query for tables</summary>
			TableCatalog,
			/// <summary>A describe for a query</summary>
			Query,
			/// <summary>Catalog query for queries</summary>
			QueryCatalog,
			/// <summary>Query list for user group containings</summary>
			QueryUserGroup,
			/// <summary>The BW Query describe</summary>
			QueryBW,
			/// <summary>The BW Query describe catalog</summary>
			QueryBWCatalog,
			/// <summary>Describes a single function module</summary>
			Function,
			/// <summary>Catalog query for fuinction modules</summary>
			FunctionCatalog,
			/// <summary>Describes a single structure</summary>
			Structure,
			/// <summary>Undetermined query type</summary>
			Unknown
		}

	}
}
