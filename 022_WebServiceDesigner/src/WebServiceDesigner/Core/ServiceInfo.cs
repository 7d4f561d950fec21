namespace WebServiceDesigner.Core
{
    /// <summary>
    /// Data returned by a service's GetServiceInfo operation; any field can be null when the
    /// service omits it.
    /// </summary>
    internal class ServiceInfo
    {
        /// <summary>
        /// The internal name of the web service
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The displayname of the web service 
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// The technical description of the web service
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The last result of a connection test.
        /// </summary>
        public string ConnectionTestResult { get; set; }

    }
}
