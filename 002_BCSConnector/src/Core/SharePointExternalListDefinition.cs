namespace BCSConnector.Core
{
    /// <summary>
    /// An external list of a SharePoint web and the BDC entity it shows.
    /// </summary>
    internal class SharePointExternalListDefinition
    {
        public string Title { get; set; }

        public string Entity { get; set; }

        public string EntityNamespace { get; set; }

        public string LobSystemInstance { get; set; }

        public string SpecificFinder { get; set; }

        public string ListDefaultViewUrl { get; set; }
    }
}
