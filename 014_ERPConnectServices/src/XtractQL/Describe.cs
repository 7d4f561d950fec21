namespace ERPConnectServices.XtractQL
{
    using System;

    /// <summary>
    /// Holds the information related to describe
    /// </summary>
    internal class Describe
    {    
        /// <summary>
        /// Different supported types of describe
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// Table describe type
            /// </summary>
            Table,

            /// <summary>
            /// Table catalog describe type
            /// </summary>
            TableCatalog,
            
            /// <summary>
            /// Query describe type
            /// </summary>
            Query,
            
            /// <summary>
            /// Query catalog describe type
            /// </summary>
            QueryCatalog,
            
            /// <summary>
            /// Query user group describe type
            /// </summary>
            QueryUserGroup,
            
            /// <summary>
            /// Query BW Describe type
            /// </summary>
            QueryBW,

            /// <summary>
            /// Query BW catalog describe type
            /// </summary>
            QueryBWCatalog,

            /// <summary>
            /// Function describe type
            /// </summary>
            Function,
            
            /// <summary>
            /// Function catalog describe type
            /// </summary>
            FunctionCatalog,

            /// <summary>
            /// Structure describe type
            /// </summary>
            Structure,
            
            /// <summary>
            /// Unknown describe types
            /// </summary>
            Unknown
        }

        /// <summary>
        /// Gets or sets the type of describe
        /// </summary>
        public Types Type { get; set; }

        /// <summary>
        /// Gets or sets the name of variable to which AS is set
        /// </summary>
        public string Into { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP Table
        /// </summary>
        public string Table { get; set; }

        /// <summary>
        /// Gets or sets the logical operator of WHERE condition
        /// </summary>
        public string TableWhereOp { get; set; }

        /// <summary>
        /// Gets or sets the name of field in WHERE condition
        /// </summary>
        public string TableWhereName { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP Query
        /// </summary>
        public string Query { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP Query Describe Get property
        /// </summary>
        public string QueryGet { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP Query Describe Workspace property
        /// </summary>
        public string QueryWorkSpace { get; set; }

        /// <summary>
        /// Gets or sets the logical operator of Query User Group WHERE condition
        /// </summary>
        public string QueryUserGroupOp { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP Query user group
        /// </summary>
        public string QueryUserGroup { get; set; }

        /// <summary>
        /// Gets or sets the logical operator of SAP ABAP Query name
        /// </summary>
        public string QueryNameOp { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP Query name
        /// </summary>
        public string QueryName { get; set; }

        /// <summary>
        /// Gets or sets the logical operator of SAP BW Query name
        /// </summary>
        public string QueryBWNameOp { get; set; }
        
        /// <summary>
        /// Gets or sets the SAP BW Query name
        /// </summary>
        public string QueryBWName { get; set; }

        /// <summary>
        /// Gets or sets the SAP BW Query Dimension
        /// </summary>
        public string QueryBWDimensionProperty { get; set; }

        /// <summary>
        /// Gets or sets the SAP Function type
        /// </summary>
        public string Function { get; set; }

        /// <summary>
        /// Gets or sets the SAP RFC or BAPI function leve describe param
        /// </summary>
        public string FunctionGet { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP table in parameter FUNCTION.TABLE-NAME
        /// </summary>
        public string FunctionTable { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP function name
        /// </summary>
        public string FunctionName { get; set; }

        /// <summary>
        /// Gets or sets the SAP ABAP structure
        /// </summary>
        public string Structure { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Describe" /> class.
        /// </summary>
        public Describe()
        {
            // A new describe starts as Unknown until the parser sets a concrete type, so an
            // unparsed statement never looks like a table describe. The string properties stay
            // null until they are assigned, and only the fields for the chosen Type are expected
            // to be filled.
            this.Type = Describe.Types.Unknown;
        }
    }
}
