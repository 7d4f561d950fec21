/*
 * Reads, creates and deletes SharePoint external lists on one web through the client object model,
 * and uses a BDC administration catalog to decide which lists belong to the connector. The
 * constructor validates the connection and caches its ClientContext, which every method reuses.
 * Each method queues Load calls and sends them with ExecuteQuery before reading the loaded
 * properties. GetExternalLists crosses the web's lists with catalog entities, while
 * CreateExternalList and DeleteExternalList find lists by title. Progress is reported through
 * ProgressDialog.Current.ReportWithCancellationCheck before each step.
 */
using BCSConnector.Resources;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;

namespace BCSConnector.Core
{
    /// <summary>
    /// Class providing high-level methods for managing SharePoint BCS external lists.
    /// </summary>
    internal class SharePointClient
    {
        /// <summary>
        /// SharePoint connection.
        /// </summary>
        private SharePointConnection _sharePointConnection;

        /// <summary>
        /// Client Context for operating data with SharePoint client object model.
        /// </summary>
        private ClientContext _clientContext;

        /// <summary>
        /// Initializes an instance of <see cref="SharePointClient"/> class.
        /// </summary>
        /// <param name="sharePointConnection">Information for connecting with SharePoint service and BDC catalog.</param>
        public SharePointClient(SharePointConnection sharePointConnection)
        {
            // The null check comes first so that IsEmpty and Validate are never called on a null
            // reference.
            if (sharePointConnection == null)
                throw new ArgumentNullException("sharePointConnection");
            
            // An empty connection and one that fails Validate raise the same ArgumentException,
            // with its message taken from StringTable.
            if (sharePointConnection.IsEmpty() || sharePointConnection.Validate() == false)
                throw new ArgumentException(StringTable.SharePointConnectionIsNotValid);
            
            _sharePointConnection = sharePointConnection;
            // The context is created once and shared by all methods, so every query runs against
            // the site this connection named at construction.
            _clientContext = sharePointConnection.GetClientContext();
        }

        /// <summary>
        /// Gets the SharePoint web title.
        /// </summary>
        public string GetTitle()
        {
            // Load only queues the request; Title can be read only after ExecuteQuery has filled
            // it in.
            Web web = _clientContext.Web;
            _clientContext.Load(web);
            _clientContext.ExecuteQuery();
            return web.Title;
        }

        /// <summary>
        /// Gets external lists that were defined using a standard BCSConnector .NET connector.
        /// External lists which use a custom .NET connector derived from a standard connector are also returned.
        /// </summary>
        public List<SharePointExternalListDefinition> GetExternalLists()
        {
            ProgressDialog.Current.ReportWithCancellationCheck("Connecting with SharePoint BCS catalog...");
            // The catalog is fetched first because each external list's entity is resolved against
            // it inside the loop.
            AdministrationMetadataCatalog catalog = _sharePointConnection.GetCatalog();

            List<SharePointExternalListDefinition> result = new List<SharePointExternalListDefinition>();

            ProgressDialog.Current.ReportWithCancellationCheck("Connecting with SharePoint service...");
            Web web = _clientContext.Web;
            _clientContext.Load(web);
            // One round trip loads the web and its list collection; the loop then reads Title and
            // HasExternalDataSource from this result.
            _clientContext.Load(web.Lists);
            _clientContext.ExecuteQuery();

            foreach (List list in web.Lists)
            {
                ProgressDialog.Current.ReportWithCancellationCheck("Checking list '{0}' for web '{1}'...", list.Title, web.Title);

                if (list.HasExternalDataSource)
                {
                    ProgressDialog.Current.ReportWithCancellationCheck("Analyzing datasource of external list '{0}'...", list.Title);
                    // DataSource and DefaultViewUrl are requested separately, so each external
                    // list costs one extra ExecuteQuery.
                    _clientContext.Load(list, l => l.DataSource, l => l.DefaultViewUrl);
                    _clientContext.ExecuteQuery();

                    // These three data source properties identify the BDC entity and LOB system
                    // instance, and they are copied into the result.
                    string entity = list.DataSource.Properties["Entity"];
                    string entityNamespace = list.DataSource.Properties["EntityNamespace"];
                    string lobSystemInstance = list.DataSource.Properties["LobSystemInstance"];
                    // DefaultViewUrl is a path starting with "/", so combining it with SiteURL
                    // keeps only the site's scheme and host and replaces the base path.
                    string defaultViewUrl = new Uri(new Uri(_sharePointConnection.SiteURL), list.DefaultViewUrl).ToString();
                    try
                    {
                        ProgressDialog.Current.ReportWithCancellationCheck("Loading associated entity with external list '{0}'...", list.Title);
                        Entity bcsEntity = catalog.GetEntity(entityNamespace, entity);

                        // Entities whose LOB system is not Custom are skipped and add no entry at
                        // all.
                        if (bcsEntity.LobSystem.SystemType == Microsoft.BusinessData.MetadataModel.SystemType.Custom)
                        {
                            ProgressDialog.Current.ReportWithCancellationCheck("Checking properties for entity '{0}' with external list '{1}'...", entity, list.Title);
                            foreach (Microsoft.SharePoint.BusinessData.Administration.Client.Property bcsProperty in bcsEntity.LobSystem.Properties)
                            {
                                string value;
                                // Only the SystemUtilityTypeName property is examined; its value
                                // is looked up under the property's own name.
                                if (bcsProperty.Name == "SystemUtilityTypeName" && bcsProperty.TryGetValue(bcsProperty.Name, out value))
                                {
                                    // An exact string match against either connector's
                                    // assembly-qualified name marks the list as one of ours.
                                    if (value == Constants.BCSConnectorAssemblyQualifiedName || value == Constants.ECSConnectorAssemblyQualifiedName)
                                    {
                                        result.Add(new SharePointExternalListDefinition()
                                        {
                                            Title = list.Title,
                                            Entity = entity,
                                            EntityNamespace = entityNamespace,
                                            LobSystemInstance = lobSystemInstance,
                                            ListDefaultViewUrl = defaultViewUrl
                                        });
                                        // Stopping here means the same list is added at most once,
                                        // even if further properties follow.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception inside the try block, such as a failed GetEntity, still
                        // lists the external list but with "n/a" placeholders, so the scan
                        // continues with the remaining lists.
                        result.Add(new SharePointExternalListDefinition()
                        {
                            Title = list.Title,
                            Entity = "n/a",
                            EntityNamespace = "n/a",
                            LobSystemInstance = "n/a",
                            ListDefaultViewUrl = "n/a"
                        });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new external list.
        /// </summary>
        /// <param name="externalList">External list definition.</param>
        public void CreateExternalList(SharePointExternalListDefinition externalList)
        {
            if (externalList == null)
                throw new ArgumentNullException("externalList");

            ProgressDialog.Current.ReportWithCancellationCheck("Connecting with SharePoint service...");
            Web web = _clientContext.Web;
            _clientContext.Load(web);
            _clientContext.Load(web.Lists);
            _clientContext.ExecuteQuery();

            ProgressDialog.Current.ReportWithCancellationCheck("Creating external list '{0}'...", externalList.Title);
            // These four keys become the new list's data source; Dictionary.Add throws if a key is
            // repeated, but each key is added once here.
            Dictionary<string, string> props = new Dictionary<string, string>();
            props.Add("Entity", externalList.Entity);
            props.Add("EntityNamespace", externalList.EntityNamespace);
            props.Add("LobSystemInstance", externalList.LobSystemInstance);
            props.Add("SpecificFinder", externalList.SpecificFinder);

            ListCreationInformation newListInformation = new ListCreationInformation()
            {
                Title = externalList.Title,
                DataSourceProperties = props,
                QuickLaunchOption = QuickLaunchOptions.On
            };
            // Add is only queued; the following ExecuteQuery creates the list, and any failure
            // there reaches the caller, unlike the lookup below.
            web.Lists.Add(newListInformation);
            _clientContext.ExecuteQuery();

            // Finding the view URL is best effort: any exception is swallowed and
            // ListDefaultViewUrl keeps its previous value.
            try
            {
                // The collection is reloaded so that the new list is included, and Include limits
                // each list to Title and DefaultViewUrl.
                _clientContext.Load(web.Lists, lists => lists.Include(l => l.Title, l => l.DefaultViewUrl));
                _clientContext.ExecuteQuery();

                List exportedList = null;
                foreach (var item in web.Lists)
                {
                    // If several lists share the title, the first one in collection order is used.
                    if (item.Title == externalList.Title)
                    {
                        exportedList = item;
                        break;
                    }
                }

                // If no list matches, the definition is left unchanged.
                if (exportedList != null)
                {
                    externalList.ListDefaultViewUrl = new Uri(new Uri(_sharePointConnection.SiteURL), exportedList.DefaultViewUrl).ToString();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Deletes an external list.
        /// </summary>
        /// <param name="externalList">External list definition.</param>
        public void DeleteExternalList(SharePointExternalListDefinition externalList)
        {
            if (externalList == null)
                throw new ArgumentNullException("externalList");

            ProgressDialog.Current.ReportWithCancellationCheck("Connecting with SharePoint service...");
            Web web = _clientContext.Web;
            _clientContext.Load(web);
            _clientContext.Load(web.Lists);
            _clientContext.ExecuteQuery();

            ProgressDialog.Current.ReportWithCancellationCheck("Checking external lists...");
            // The match is by title alone and does not check HasExternalDataSource, so the first
            // list with that title is deleted whatever its kind.
            foreach (List existingExternalList in web.Lists)
            {
                if (existingExternalList.Title == externalList.Title)
                {
                    ProgressDialog.Current.ReportWithCancellationCheck("Deleting external list '{0}'...", existingExternalList.Title);
                    existingExternalList.DeleteObject();
                    break;
                }
            }
            // DeleteObject only queues the deletion; this call sends it. When no title matched,
            // nothing is queued and nothing is deleted.
            _clientContext.ExecuteQuery();
        }
    }
}
