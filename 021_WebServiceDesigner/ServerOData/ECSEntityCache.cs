using System;
using System.Collections.Generic;

namespace ERPConnectServices
{
    /// <summary>
    /// The entities that the repositories of the OData web services have read, per entity type,
    /// for the lifetime of the process (the data service reads an entity set again for each page
    /// and each write). A write to an entity set drops its entities.
    /// </summary>
    public static class ECSEntityCache
    {
        private static readonly Dictionary<string, object> s_entities = new Dictionary<string, object>();

        /// <summary>
        /// Set by the generated data context to an id drawn when its code was generated, so that a
        /// new build of a web service does not read the entities of an earlier one.
        /// </summary>
        public static string ID { get; set; }

        public static void Add<T>(IList<T> entities)
        {
            lock (s_entities)
                s_entities[Key(typeof(T))] = entities;
        }

        internal static bool TryGet<T>(out IList<T> entities)
        {
            object found;
            lock (s_entities)
                s_entities.TryGetValue(Key(typeof(T)), out found);
            entities = (IList<T>)found;
            return found != null;
        }

        internal static void Remove(Type entityType)
        {
            lock (s_entities)
                s_entities.Remove(Key(entityType));
        }

        private static string Key(Type entityType)
        {
            return ID + "/" + entityType.AssemblyQualifiedName;
        }
    }
}
