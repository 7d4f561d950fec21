using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ERPConnectServices
{
    /// <summary>
    /// Provide the start point to all services functionality and handle ERPConnectServices object identity and concurrency check.
    /// </summary>
    public class ERPDataContext : IDisposable
    {
        #region Constructor
        
        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        /// <param name="client">The instance of <see cref="ERPConnectServiceClient"/> used for communications with the ERPConnectServices services.</param>
        public ERPDataContext(ERPConnectServiceClient client)
        {
            if (client == null)
                throw new ArgumentNullException("client");

            // Supplied clients are not copied, so disposing this context also disposes the
            // caller's client.
            this.Client = client;

            InitializeMetadataCache();
        }

        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        /// <param name="siteUrl">Specifies the URL for the site or site collection including protocol, hostname, address properties.</param>
        public ERPDataContext(string siteUrl)
        {
            if (String.IsNullOrEmpty(siteUrl))
                throw new ArgumentNullException("siteUrl");

            this.Client = new ERPConnectServiceClient(siteUrl);

            InitializeMetadataCache();
        }

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or site collection including protocol, hostname, address properties.</param>
		/// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
		public ERPDataContext(string siteUrl, string applicationName)
        {
            if (String.IsNullOrEmpty(siteUrl))
                throw new ArgumentNullException("siteUrl");

			if (String.IsNullOrEmpty(applicationName))
				throw new ArgumentNullException("applicationName");

			this.Client = new ERPConnectServiceClient(siteUrl, applicationName);

            InitializeMetadataCache();
        }

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or site collection including protocol, hostname, address properties.</param>
		/// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
		/// <param name="ssoTicket">Specifies the SSO ticket for the client</param>
		public ERPDataContext(string siteUrl, string applicationName, string ssoTicket)
		{
			if (String.IsNullOrEmpty(siteUrl))
				throw new ArgumentNullException("siteUrl");

			if (String.IsNullOrEmpty(applicationName))
				throw new ArgumentNullException("applicationName");

			if (String.IsNullOrEmpty(ssoTicket))
				throw new ArgumentNullException("ssoTicket");

			this.Client = new ERPConnectServiceClient(siteUrl, applicationName, ssoTicket);

			InitializeMetadataCache();
		}

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or site collection including protocol, hostname, address properties.</param>
		/// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
		/// <param name="authenticationProvider">Instance of <see cref="IAuthenticationProvider"/> object used to authenticate requests performed through the provided <see cref="ERPConnectServiceClient"/> object.</param>
		public ERPDataContext(string siteUrl, string applicationName, IAuthenticationProvider authenticationProvider)
        {
            if (String.IsNullOrEmpty(siteUrl))
                throw new ArgumentNullException("siteUrl");

			if (String.IsNullOrEmpty(applicationName))
				throw new ArgumentNullException("applicationName");

			if (authenticationProvider == null)
                throw new ArgumentNullException("authenticationProvider");

			this.Client = new ERPConnectServiceClient(siteUrl, applicationName, authenticationProvider);

            InitializeMetadataCache();
        }
        #endregion

        #region Public Fields
        /// <summary>
        /// Gets the <see cref="ERPConnectServiceClient"/> instance used for communications with the ERPConnectServices web service.
        /// </summary>
        public virtual ERPConnectServiceClient Client
        {
            get;  
            protected set;
        }

        /// <summary>
        /// Gets or sets log place to diag web service calls. Default is null.
        /// </summary>
        public virtual TextWriter Log
        {
            get;  
            set;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (this.Client != null)
            {
                Client.Dispose();
            }
        }
        #endregion

        #region Additional members

        /// <summary>
        /// Guards the cache dictionary; the lock never covers a network call, only dictionary
        /// access and deserialization.
        /// </summary>
        private readonly object _syncLock = new object();

        /// <summary>
        /// Maps a function name to its serialized XML, so each cache hit produces a fresh instance
        /// that callers can modify safely.
        /// </summary>
        private readonly Dictionary<string, string> _metadataCache = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets a value indicating whether to use function metadata cache or not.
        /// </summary>
        /// <value><c>true</c> if function metadata cache should be used; otherwise, <c>false</c>.</value>
        public bool UseMetadataCache
        {
            get;
            set;
        }

        /// <summary>
        /// Ensures the client is initialized.
        /// </summary>
        protected void EnsureClient()
        {
            if (this.Client == null)
                throw new InvalidOperationException("Client object is not available");
        }

        /// <summary>
        /// Initializes the entity list.
        /// </summary>
        protected void InitializeMetadataCache()
        {
            ClearMetadataCache();
            InitializeMetadataCacheInternal();
        }

        /// <summary>
        /// Initializes the entity list.
        /// </summary>
        protected virtual void InitializeMetadataCacheInternal()
        {
            
        }

        /// <summary>
        /// Gets the entity by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Entity by name</returns>
        protected ERPFunction GetFromMetadataCacheOrCreateFunction(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            ERPFunction result = null;

            // When caching is off, or the entry is missing or empty, the function is created
            // through the service.
            if (UseMetadataCache)
            {
                lock (_syncLock)
                {
                    if (_metadataCache.ContainsKey(name))
                    {
                        var xml = _metadataCache[name];
                        if (!String.IsNullOrEmpty(xml))
                        {
                            // Must use the same namespace-optimized settings as the serializer in
                            // AddToMetadataCache, or cached entries will not round-trip.
                            result = DataContractSerializerHelper.DeserializeNamespaceOptimized<ERPFunction>(xml, null, Int32.MaxValue, false, false);
                            // Deserialized functions lose their client link, so it is set again
                            // before they are returned.
                            result.Client = this.Client;
                        }
                    }
                }
            }

            if (result == null)
                result = Client.CreateFunction(name);

            return result;
        }

        /// <summary>
        /// Clears the function metadata cache.
        /// </summary>
        protected void ClearMetadataCache()
        {
            lock (_syncLock)
            {
                // Clearing when empty does no harm; the count check only skips a needless call.
                if (_metadataCache.Count > 0)
                {
                    _metadataCache.Clear();
                }
            }
        }

        /// <summary>
        /// Adds a function to the metadata cache.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="xml">The XML.</param>
        protected void AddToMetadataCache(string name, string xml)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (String.IsNullOrEmpty(xml))
                throw new ArgumentNullException("xml");

            lock (_syncLock)
            {
                // Duplicate names overwrite, so the latest metadata always wins.
                if (_metadataCache.ContainsKey(name))
                {
                    _metadataCache[name] = xml;
                }
                else
                {
                    _metadataCache.Add(name, xml);
                }
            }
        }

        /// <summary>
        /// Adds an entity to the entity list or indexer.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="entity">The entity.</param>
        protected void AddToMetadataCache(string name, ERPFunction function)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (function == null)
                throw new ArgumentNullException("function");

            if (String.IsNullOrEmpty(function.Name))
                throw new InvalidProgramException("Function name is not valid.");

            // Stored under function.Name, not the name argument, so a mismatched argument is
            // validated but never used as the key.
            var xml = DataContractSerializerHelper.SerializeNamespaceOptimized(function, null, Int32.MaxValue, false, false, false);

            AddToMetadataCache(function.Name, xml);
        }

        /// <summary>
        /// Removes a function from the metadata cache.
        /// </summary>
        /// <param name="path">The function name.</param>
        protected void RemoveFromMetadataCache(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            lock (_syncLock)
            {
                if (_metadataCache.ContainsKey(name))
                {
                    _metadataCache.Remove(name);
                }
            }
        }
        #endregion
    }
}
