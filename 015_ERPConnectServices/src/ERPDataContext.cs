using System;
using System.Collections.Generic;
using System.IO;

namespace ERPConnectServices
{
    /// <summary>
    /// Define function call base object for ERPConnect framework
    /// </summary>
    public class ERPDataContext : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Guards _metadataCache in every method that touches it, because a Dictionary is not safe
        /// for concurrent reads and writes.
        /// </summary>
        private readonly object _syncLock = new object();
        /// <summary>
        /// Maps a function name to its serialized form. A string is stored rather than the object,
        /// so every cache hit yields a fresh ERPFunction that callers can change without affecting
        /// later hits.
        /// </summary>
        private readonly Dictionary<string, string> _metadataCache = new Dictionary<string, string>();
        private bool _disposed;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether to enable metadata caching for tables, structures, lists, fields, filters and tracetable list (2.4.13)
        /// </summary>
        /// <value>
        /// true if to cache; otherwise, false.
        /// </value>
        public bool UseMetadataCache { get; set; }

        /// <summary>
        /// Validate Client
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Client object is not available</exception>
        protected void EnsureClient()
        {
            // Every constructor assigns Client, so it can only be null here if a derived class
            // reset it through the protected setter.
            if (Client == null) throw new InvalidOperationException("Client object is not available");
        }

        /// <summary>
        /// Initialize Metadata Cache
        /// </summary>
        protected void InitializeMetadataCache()
        {
            // clear cache first
            ClearMetadataCache();

            // initialize metadata caching
            InitializeMetadataCacheInternal();
        }

        /// <summary>
        /// Override to initialize caching of metadata ex. tables and structures.
        /// </summary>
        protected virtual void InitializeMetadataCacheInternal() { }

        #region Metadata Cache

        /// <summary>
        /// Get Function from Metadata Cache or Create Function
        /// </summary>
        /// <param name="name">function name</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        protected ERPFunction GetFromMetadataCacheOrCreateFunction(string name)
        {
            // A null or empty name is rejected up front, whether or not caching is on.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");

            var function = default(ERPFunction);

            // Use Metadata Caching
            if (UseMetadataCache)
            {
                // Deserialization runs inside the lock, so concurrent hits on the cache are
                // handled one at a time.
                lock (_syncLock)
                {
                    // Try get From Cache
                    if (_metadataCache.ContainsKey(name))
                    {
                        string cached = _metadataCache[name];
                        // An empty entry counts as a miss and falls through to CreateFunction
                        // below.
                        if (!string.IsNullOrEmpty(cached))
                        {

                            function = DataContractSerializerHelper.DeserializeNamespaceOptimized<ERPFunction>(cached, null, int.MaxValue, false, false);

                            // The deserialized copy is bound to this context's Client before it is
                            // returned.
                            function.Client = Client;
                        }

                    }
                }
            }

            // Not in Metadata Cache create new Function
            if (function == null)
            {
                // Create new normal function
                function = Client.CreateFunction(name);
            }

            // The result is never null unless Client.CreateFunction returns null. Caching off, a
            // missing entry and an empty entry all take the CreateFunction path.
            return function;
        }

        /// <summary>
        /// Clear all metadata caching
        /// </summary>
        protected void ClearMetadataCache()
        {
            lock (_syncLock)
            {
                // Clearing an empty cache is skipped. The result is the same either way.
                if (_metadataCache.Count > 0)
                    _metadataCache.Clear();
            }
        }

        /// <summary>
        /// Add to metadata caching
        /// <para>
        /// If function name found in caching just replaced. To remove specified metadata, use RemoveFromMetadataCache(name)
        /// </para>
        /// </summary>
        /// <param name="name">function name</param>
        /// <param name="xml">serialized function object</param>
        /// <exception cref="System.ArgumentNullException">name;function</exception>
        protected void AddToMetadataCache(string name, string xml)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            if (string.IsNullOrEmpty(xml)) throw new ArgumentNullException("xml");

            // Last writer wins. Adding an existing name replaces its XML instead of throwing.
            lock (_syncLock)
            {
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
        /// Add to metadata caching
        /// <para>
        /// If function name found in caching just replaced. To remove specified metadata, use RemoveFromMetadataCache(name)
        /// </para>
        /// </summary>
        /// <param name="name">function name</param>
        /// <param name="function">function object</param>
        /// <exception cref="System.ArgumentNullException">name</exception>
        /// <exception cref="System.ArgumentNullException">function</exception>
        /// <exception cref="System.InvalidProgramException">Function name is not valid.</exception>
        protected void AddToMetadataCache(string name, ERPFunction function)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            if (function == null) throw new ArgumentNullException("function");
            // The entry is stored under function.Name. The name argument is only checked for being
            // non-empty, so later lookups must use the function's own name.
            if (string.IsNullOrEmpty(function.Name)) throw new InvalidProgramException("Function name is not valid.");

            // The same serializer settings as the read path in
            // GetFromMetadataCacheOrCreateFunction, so entries written here can be read back
            // there.
            string xml = DataContractSerializerHelper.SerializeNamespaceOptimized(function, null, int.MaxValue, false, false, false);

            // add to cache
            AddToMetadataCache(function.Name, xml);
        }

        /// <summary>
        /// Remove from metadata caching
        /// </summary>
        /// <param name="name">function name</param>
        /// <exception cref="System.ArgumentNullException">name</exception>
        protected void RemoveFromMetadataCache(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");

            lock (_syncLock)
            {
                // Removing a name that is not cached does nothing.
                if (_metadataCache.ContainsKey(name))
                {
                    _metadataCache.Remove(name);
                }
            }
        }

        #endregion



        /// <summary>
        /// Gets or sets connect client.
        /// </summary>
        /// <value>
        /// The client.
        /// </value>
        public ERPConnectServiceClient Client { get; protected set; }

        /// <summary>
        /// Gets or sets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        public TextWriter Log { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPDataContext"/> class.
        /// </summary>
        public ERPDataContext()
            : this(new ERPConnectServiceClient())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPDataContext"/> class.
        /// </summary>
        /// <param name="applicationName">Application name e.g. Application-UseSSO1</param>
        /// <exception cref="ArgumentNullException">applicationName</exception>
        public ERPDataContext(string applicationName)
        {
            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException("applicationName");

            // UseMetadataCache is still false after construction. Entries filled by
            // InitializeMetadataCacheInternal are not read until a caller sets it to true.
            Client = new ERPConnectServiceClient(applicationName);
            // This calls the virtual InitializeMetadataCacheInternal from the constructor, so an
            // override runs before the derived class's constructor body has assigned its own
            // fields.
            InitializeMetadataCache();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPDataContext"/> class.
        /// </summary>
        /// <param name="applicationName">Application name e.g. Application-UseSSO1</param>
        /// <param name="ssoTicket">The sso ticket.</param>
        /// <exception cref="System.ArgumentNullException">
        /// applicationName
        /// or
        /// ssoTicket
        /// </exception>
        public ERPDataContext(string applicationName, string ssoTicket)
        {
            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException("applicationName");
            if (string.IsNullOrEmpty(ssoTicket)) throw new ArgumentNullException("ssoTicket");

            Client = new ERPConnectServiceClient(applicationName, ssoTicket);
            InitializeMetadataCache();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPDataContext"/> class.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <exception cref="System.ArgumentNullException">client</exception>
        public ERPDataContext(ERPConnectServiceClient client)
        {
            if (client == null) throw new ArgumentNullException("client");

            Client = client;
            InitializeMetadataCache();
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Dispose ERPDataContext class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Standard dispose pattern. Derived classes that add a finalizer are not finalized
            // again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call with disposing true releases Client. Later calls, and calls with
            // disposing false, release nothing.
            if (!_disposed & disposing)
            {
                if (Client != null)
                    Client.Dispose();

                _disposed = true;
            }
        }

        #endregion
    }
}
