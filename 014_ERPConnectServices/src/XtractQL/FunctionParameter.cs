namespace ERPConnectServices.XtractQL
{
    using System.Diagnostics;

    /// <summary>
    /// Holds the information of SAP function parameters
    /// </summary>
    [DebuggerDisplay("Key = {Key}, Name = {Name}, Element = {Element}, Into = {Into}, Scalar = {Scalar}, Table = {Table}, Variable = {Variable}")]
    internal class FunctionParameter
    {
        /// <summary>
        /// Gets or sets the hash table index key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the name of parameter
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the element of parameter structure if available
        /// </summary>
        public string Element { get; set; }
        
        /// <summary>
        /// Gets or sets the variable which the SAP function call is stored to
        /// </summary>
        public string Into { get; set; }

        /// <summary>
        /// Gets or sets the scalar argument to the caller
        /// </summary>
        public string Scalar { get; set; }

        /// <summary>
        /// Gets or sets the table argument of SAP function call parameter
        /// </summary>
        public object Table { get; set; }

        /// <summary>
        /// Gets or sets the SAP function call parameter variable
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// Set up the combination based on given name and identified divider
        /// </summary>
        /// <param name="identifier">The combination Key to be setup</param>
        /// <returns>A boolean value indicates success of assessment</returns>
        public bool SetNameElementCombination(string identifier)
        {
            // A null or empty identifier leaves Key, Name and Element unchanged and still returns
            // true.
            if (!string.IsNullOrEmpty(identifier))
            {
                this.Key = identifier;
                // The identifier splits on '-' into a name and an optional structure element. For
                // example, "IMPORT-FIELD" gives Name "IMPORT" and Element "FIELD".
                string[] parts = this.Key.Split('-');
                if (parts.Length == 1)
                {
                    this.Name = parts[0];
                    this.Element = null;
                }
                else if (parts.Length == 2)
                {
                    this.Name = parts[0];
                    this.Element = parts[1];
                }
                else
                {
                    // Three or more parts, as in "A-B-C", fail. Key has already been overwritten
                    // at that point, while Name and Element keep their previous values.
                    return false;
                }
            }

            return true;
        }
    }
}
