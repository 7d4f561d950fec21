using System;
using System.Collections.Generic;
using System.Data.Services;
using System.Data.Services.Common;
using System.Linq;
using System.Reflection;

namespace ERPConnectServices.OData
{
    /// <summary>
    /// The data source of a generated OData web service: the generated "&lt;Package&gt;Context"
    /// adds one IQueryable property per entity set, read through the entity type's repository.
    /// WCF Data Services writes through <see cref="IUpdatable"/>: a new entity comes from the
    /// resolver that the context's <see cref="ECSEntityResolverAttribute"/> names, and
    /// <see cref="SaveChanges"/> hands each created, changed or deleted entity to the repository
    /// that its type's <see cref="ECSEntityRepositoryAttribute"/> names.
    /// </summary>
    public abstract class ECSDataContext : IUpdatable
    {
        private enum Change
        {
            Create,
            Update,
            Delete
        }

        private readonly List<KeyValuePair<object, Change>> _changes = new List<KeyValuePair<object, Change>>();

        private void Track(object entity, Change change)
        {
            int index = _changes.FindIndex(c => c.Key == entity);
            if (index < 0)
            {
                // The entity came from GetAll, perhaps from the cache: a change to it must not stay
                // there if the write fails.
                ECSEntityCache.Remove(entity.GetType());
                _changes.Add(new KeyValuePair<object, Change>(entity, change));
            }
            else if (change == Change.Delete)
            {
                _changes[index] = new KeyValuePair<object, Change>(entity, change);
            }
        }

        public object CreateResource(string containerName, string fullTypeName)
        {
            var attribute = (ECSEntityResolverAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ECSEntityResolverAttribute));
            object entity = ((ECSEntityResolver)Activator.CreateInstance(attribute.ResolverType)).CreateEntity(containerName, fullTypeName);
            if (entity == null)
                throw new DataServiceException(400, "Entities cannot be created in '" + containerName + "'.");

            _changes.Add(new KeyValuePair<object, Change>(entity, Change.Create));
            return entity;
        }

        public object GetResource(IQueryable query, string fullTypeName)
        {
            object entity = query.Cast<object>().FirstOrDefault();
            if (entity == null)
                throw new DataServiceException(404, "Resource not found.");

            return entity;
        }

        /// <summary>
        /// Gives every property but the key its value of a new entity (a PUT replaces the entity).
        /// </summary>
        public object ResetResource(object resource)
        {
            object empty = Activator.CreateInstance(resource.GetType());
            var key = (DataServiceKeyAttribute)Attribute.GetCustomAttribute(resource.GetType(), typeof(DataServiceKeyAttribute));
            foreach (PropertyInfo property in resource.GetType().GetProperties())
                if (property.CanWrite && (key == null || !key.KeyNames.Contains(property.Name)))
                    property.SetValue(resource, property.GetValue(empty, null), null);

            Track(resource, Change.Update);
            return resource;
        }

        public void SetValue(object targetResource, string propertyName, object propertyValue)
        {
            targetResource.GetType().GetProperty(propertyName).SetValue(targetResource, propertyValue, null);
            Track(targetResource, Change.Update);
        }

        public object GetValue(object targetResource, string propertyName)
        {
            return targetResource.GetType().GetProperty(propertyName).GetValue(targetResource, null);
        }

        public void SetReference(object targetResource, string propertyName, object propertyValue)
        {
            throw new NotSupportedException();
        }

        public void AddReferenceToCollection(object targetResource, string propertyName, object resourceToBeAdded)
        {
            throw new NotSupportedException();
        }

        public void RemoveReferenceFromCollection(object targetResource, string propertyName, object resourceToBeRemoved)
        {
            throw new NotSupportedException();
        }

        public void DeleteResource(object targetResource)
        {
            Track(targetResource, Change.Delete);
        }

        public void SaveChanges()
        {
            try
            {
                foreach (KeyValuePair<object, Change> change in _changes)
                {
                    var attribute = (ECSEntityRepositoryAttribute)Attribute.GetCustomAttribute(change.Key.GetType(), typeof(ECSEntityRepositoryAttribute));
                    var repository = (IECSEntityRepository)Activator.CreateInstance(attribute.RepositoryType);
                    if (change.Value == Change.Create)
                        repository.Create(change.Key);
                    else if (change.Value == Change.Update)
                        repository.Update(change.Key);
                    else
                        repository.Delete(change.Key);
                }
            }
            finally
            {
                _changes.Clear();
            }
        }

        public object ResolveResource(object resource)
        {
            return resource;
        }

        public void ClearChanges()
        {
            _changes.Clear();
        }
    }
}
