namespace BCSConnector.Objects
{
    /// <summary>
    /// Indicates the type of mapping that occurred between a SAP class property and a SharePoint external content type property.
    /// </summary>
    internal enum MappingTypes
    {
        /// <summary>
        /// Field
        /// </summary>
        Field = 0,
        /// <summary>
        /// Input parameter
        /// </summary>
        InputParameter = 1
    }
}
