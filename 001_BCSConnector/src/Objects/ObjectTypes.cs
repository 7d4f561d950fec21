using System;

namespace BCSConnector.Objects
{
    /// <summary>
    /// Identifies the type of object
    /// </summary>
    internal enum ObjectTypes
    {
        /// <summary>
        /// ABAP table
        /// </summary>
        Table,
        /// <summary>
        /// RFC or BAPI function module
        /// </summary>
        Function,
        /// <summary>
        /// Type not defined or unknown
        /// </summary>
        Unknown
    }
}
