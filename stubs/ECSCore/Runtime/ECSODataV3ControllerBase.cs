// Stands in for the OData types of the ECS Core runtime: the controller base class that the OData
// entity sets generated for ECS Core derive from (a Web API OData v3 controller whose operations run
// in the SAP system of a service application as ECSControllerBase's do, with a cache of each entity
// type's entities that a write invalidates), and the attribute and base class of the metadata
// classes that add the entity sets to the service's model.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.OData;
using ERPConnectServices.Controllers;

namespace ERPConnectServices.OData
{
    public abstract class ECSODataV3ControllerBase : ODataController
    {
        private static readonly ConcurrentDictionary<Type, object> Cache = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// Runs an operation with a client of the service application (the server's default when
        /// none is named); an error stops the request.
        /// </summary>
        protected T Execute<T>(string operationName, string serviceApplication, Func<ECSClient, T> operation)
        {
            using (var client = new ECSClient(string.IsNullOrEmpty(serviceApplication) ? ECSClient.DefaultServiceApplication : serviceApplication))
            {
                try
                {
                    return operation(client);
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException(operationName + ": " + e.Message, e);
                }
            }
        }

        protected T Execute<T>(Func<T> action)
        {
            return action();
        }

        protected bool TryGetDataFromCache<T>(out IList<T> entities)
        {
            object cached;
            entities = Cache.TryGetValue(typeof(T), out cached) ? (IList<T>)cached : null;
            return entities != null;
        }

        protected void AddDataToCache<T>(IList<T> entities)
        {
            Cache[typeof(T)] = entities;
        }

        protected void InvalidateCache<T>()
        {
            object removed;
            Cache.TryRemove(typeof(T), out removed);
        }
    }

    public static class QueryableExtensions
    {
        /// <summary>The entities as a query; no entities (null) give an empty one.</summary>
        public static IQueryable<T> AsQueryableOrEmpty<T>(this IEnumerable<T> entities)
        {
            return (entities ?? Enumerable.Empty<T>()).AsQueryable();
        }
    }

    /// <summary>
    /// Names the metadata class that adds a controller's entity set to the service's model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ECSODataV3MetadataAttribute : Attribute
    {
        public ECSODataV3MetadataAttribute(Type metadataType)
        {
            MetadataType = metadataType;
        }

        public Type MetadataType { get; private set; }
    }

    public abstract class ECSODataV3MetadataBase
    {
        public abstract bool AddToBuilder(ECSODataV3ConventionModelBuilder builder);
    }
}
