namespace ERPConnectServices.XtractQL
{
    using System.Collections;

    /// <summary>
    /// Holds SAP function call informations
    /// </summary>
    internal class Function
    {
        /// <summary>
        /// Gets or sets SAP ABAP Functiona name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets exporting parameters of SAP ABAP function
        /// </summary>
        public Hashtable Exports { get; set; }
        
        /// <summary>
        /// Gets or sets imporing parameters of SAP ABAP function
        /// </summary>
        public Hashtable Imports { get; set; }
        
        /// <summary>
        /// Gets or sets table parameters of SAP ABAP function
        /// </summary>
        public Hashtable Tables { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Function" /> class.
        /// </summary>
        public Function()
        {
            // Name starts empty rather than null. Exports, Imports and Tables stay null until the
            // parser assigns them, so readers must check them before enumerating.
            this.Name = string.Empty;
        }
    }
}
