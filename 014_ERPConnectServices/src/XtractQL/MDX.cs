namespace ERPConnectServices.XtractQL
{
    /// <summary>
    /// Holds the information about MDX statement
    /// </summary>
    internal class MDX
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MDX" /> class.
        /// </summary>
        public MDX()
        {
            // Both properties default to empty strings so that callers can test their length
            // without a null check.
            this.Query = string.Empty;
            this.Into = string.Empty;
        }

        /// <summary>
        /// Gets or sets the MDX select query
        /// </summary>
        public string Query { get; set; }

        /// <summary>
        /// Gets or sets the variable to set the query result to
        /// </summary>
        public string Into { get; set; }
    }
}
