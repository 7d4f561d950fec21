namespace BCSConnector.Objects
{
    /// <summary>
    /// Identifies the type of a method available on a concrete entity
    /// </summary>
    internal enum MethodTypes
    {
        /// <summary>
        /// Gets an entity collection
        /// </summary>
        Finder = 0,
        /// <summary>
        /// Gets a specified entity
        /// </summary>
        SpecificFinder = 1,
        /// <summary>
        /// Method for entity creation
        /// </summary>
        Creator = 2,
        /// <summary>
        /// Method for entity update
        /// </summary>
        Updater = 3,
        /// <summary>
        /// Method for entity deletion
        /// </summary>
        Deleter = 4,
        /// <summary>
        /// Unknown method type
        /// </summary>
        Unknown = 5
    }
}
