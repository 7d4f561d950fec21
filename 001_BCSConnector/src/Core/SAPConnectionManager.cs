/*
 * Hands out ERPConnect.R3Connection objects for SAPConnection parameters through one shared
 * instance. GetR3Connection builds the connection string, taking the logon from the Secure Store
 * when SecureStoreID is set. With pooling on, it keeps one connection per distinct string in a
 * dictionary guarded by a ReaderWriterLock. Once 15 minutes have passed, the next call has
 * FlushConnectionCache close, dispose and empty the whole cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace BCSConnector.Core
{
    internal class SAPConnectionManager
    {
        static object _syncRoot = new object();
        private static volatile SAPConnectionManager _instance;
        public static SAPConnectionManager Instance 
        { 
            get 
            { 
                // The outer test skips the lock once the instance exists. The inner test stops two
                // threads that both saw null from creating two managers. Volatile makes the
                // finished object visible to other threads.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new SAPConnectionManager();
                        }
                    }
                }
                return _instance; 
            } 
        }

        /// <summary>
        /// Period of time for connection cache reset
        /// </summary>
        private TimeoutHelper _timeout = new TimeoutHelper(TimeSpan.FromMinutes(15));
        /// <summary>
        /// Multithreading access lock
        /// </summary>
        private ReaderWriterLock _rwlock = new ReaderWriterLock();
        /// <summary>
        /// Dictionary of active connections hashed by string
        /// </summary>
        private Dictionary<string, global::ERPConnect.R3Connection> _connections = new Dictionary<string, ERPConnect.R3Connection>();

        protected SAPConnectionManager()
        {
            this.UseConnectionPooling = true;
        }

        public bool UseConnectionPooling { get; set; }
        public ERPConnect.R3Connection GetR3Connection(SAPConnection sapConnection)
        {
            if (sapConnection == null)
            {
                throw new ArgumentNullException("sapConnection");
            }
            string connectionString = null;
            if (string.IsNullOrEmpty(sapConnection.SecureStoreID))
            {
                connectionString = sapConnection.ToR3ConnectionString();
            }
            else
            {
                var secureStore = new SecureStore(sapConnection.SecureStoreID);
                var securedCredentials = secureStore.GetCredentials();
                // The clone keeps every field but gets the store's user name and password. This
                // leaves the caller's object unchanged and lets Validate inside
                // ToR3ConnectionString see the stored credentials.
                var connectionWithStoreCredentials = sapConnection.Clone() as SAPConnection;
                connectionWithStoreCredentials.Username = securedCredentials.UserName;
                connectionWithStoreCredentials.Password = securedCredentials.Password;
                connectionString = connectionWithStoreCredentials.ToR3ConnectionString();
            }
            // The key is the connection string in Base64, so objects with identical parameters,
            // password included, share one cached connection.
            var hashKey = Convert.ToBase64String(
                Encoding.UTF8.GetBytes(connectionString));
            var connection = new ERPConnect.R3Connection(connectionString);
            connection.MultithreadingEnvironment = true;
            if (!this.UseConnectionPooling)
            {
                // Without pooling, the new connection is returned without being opened here.
                return connection;
            }
            if (_timeout.IsExpired)
            {
                _timeout.Reset();
                this.FlushConnectionCache();
            }
            _rwlock.AcquireReaderLock(100000);
            try
            {
                if (!_connections.ContainsKey(hashKey))
                {
                    // UpgradeToWriterLock can let another writer in before it returns, so the key
                    // is checked again before storing.
                    var lockCookie = _rwlock.UpgradeToWriterLock(100000);
                    try
                    {
                        if (!_connections.ContainsKey(hashKey))
                        {
                            _connections[hashKey] = connection;
                        }
                    }
                    finally
                    {
                        _rwlock.DowngradeFromWriterLock(ref lockCookie);
                    }
                }
                // The cached object is returned even when it is not the one built above. If its
                // Ping fails, it is opened here, still under the reader lock.
                connection = _connections[hashKey];
                if (!connection.Ping())
                {
                    connection.Open();
                }
            }
            finally
            {
                _rwlock.ReleaseReaderLock();
            }
            return connection;
        }
        public void FlushConnectionCache()
        {
            // The writer lock keeps callers from reading or adding entries while connections are
            // shut down. Only connections that answer Ping are closed, but every one is disposed.
            _rwlock.AcquireWriterLock(100000);
            try
            {
                foreach (var item in _connections)
                {
                    if (item.Value.Ping())
                    {
                        item.Value.Close();
                    }
                    item.Value.Dispose();
                }
                this._connections.Clear();
            }
            finally
            {
                _rwlock.ReleaseWriterLock();
            }
        }
    }
}
