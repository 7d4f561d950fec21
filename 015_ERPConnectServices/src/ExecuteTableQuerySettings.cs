namespace ERPConnectServices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Settings for executing a query against an SAP function or table.
    /// </summary>
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ExecuteTableQuerySettings
    {
        /// <summary>
        /// How many rows to skip at the beginning of the result set returned by RFC_READ_TABLE.
        /// </summary>
        [DataMember]
        public int RowSkip { get; set; }

        /// <summary>
        /// How many rows to retrieve with RFC_READ_TABLE. 
        /// </summary>
        [DataMember]
        public int RowCount { get; set; }

        /// <summary>
        /// SQL WHERE clause with which to satisfy the select parameterization of RFC_READ_TABLE.
        /// </summary>
        [DataMember]
        public string WhereClause { get; set; }

        /// <summary>
        /// Sorting condition.
        /// </summary>
        [DataMember]
        public string OrderClause { get; set; }

        /// <summary>
        /// A function name that should be called with field values of the returned record - but this currently
        /// requires a special configuration of the server application.
        /// </summary>
        [DataMember]
        public string CustomFunction { get; set; }

        /// <summary>
        /// The fields that should be retrieved with RFC_READ_TABLE.
        /// </summary>
        [DataMember]
        public ERPCollection<string> Fields { get; set; }

        /// <summary>
        /// Creates a new <see cref="ExecuteTableQuerySettings"/> instance.
        /// </summary>
        public ExecuteTableQuerySettings()
        {
            // Set default values.
            RowCount = 1000;
            // Fields starts empty rather than null. Along with RowCount 1000, these are the
            // defaults a caller gets when nothing is set.
            Fields = new ERPCollection<string>();
        }
    }
}
