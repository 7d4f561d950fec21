// Stand-in for the SharePoint client object model runtime (Microsoft.SharePoint.Client.Runtime.dll):
// a context collects loads and changes and carries them out on ExecuteQuery, in the order given; a load
// reads all of an object's values (and of each object of a collection), whatever properties it names.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net;

namespace Microsoft.SharePoint.Client
{
    public class ClientRuntimeContext : IDisposable
    {
        private readonly List<Action> _queries = new List<Action>();

        public ClientRuntimeContext(string webFullUrl)
        {
            if (string.IsNullOrEmpty(webFullUrl))
            {
                throw new ArgumentNullException("webFullUrl");
            }
        }

        public ICredentials Credentials { get; set; }

        /// <summary>Reads the object's values from the server on the next ExecuteQuery.</summary>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            if (clientObject == null)
            {
                throw new ArgumentNullException("clientObject");
            }
            AddQuery(clientObject.Retrieve);
        }

        public void ExecuteQuery()
        {
            Action[] queries = _queries.ToArray();
            _queries.Clear();
            foreach (Action query in queries)
            {
                query();
            }
        }

        internal void AddQuery(Action query)
        {
            _queries.Add(query);
        }

        public void Dispose()
        {
        }
    }

    public abstract class ClientObject
    {
        protected ClientObject(ClientRuntimeContext context)
        {
            Context = context;
        }

        public ClientRuntimeContext Context { get; private set; }

        /// <summary>Copies the server's current values into this object.</summary>
        protected internal abstract void Retrieve();
    }

    /// <summary>A collection of client objects of one type.</summary>
    public abstract class ClientObjectCollection<T> : ClientObject where T : ClientObject
    {
        protected ClientObjectCollection(ClientRuntimeContext context)
            : base(context)
        {
        }
    }

    public static class ClientObjectQueryableExtension
    {
        /// <summary>Names the properties to load of each object of the collection; returns the collection.</summary>
        public static ClientObjectCollection<T> Include<T>(this ClientObjectCollection<T> clientObjects, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            if (clientObjects == null)
            {
                throw new ArgumentNullException("clientObjects");
            }
            return clientObjects;
        }
    }

    /// <summary>An error the server reports for a request of the batch.</summary>
    [Serializable]
    public class ServerException : Exception
    {
        public ServerException(string message)
            : base(message)
        {
        }
    }
}
