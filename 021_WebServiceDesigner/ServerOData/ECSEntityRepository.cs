using System;
using System.Collections.Generic;
using System.Data.Services;

namespace ERPConnectServices
{
    /// <summary>
    /// Reads and saves the entities of one entity set: the generated "&lt;Type&gt;Repository"
    /// implements GetAll, Create, Update and Delete with the resource type's operations, inside
    /// <see cref="Execute(Action)"/>, and keeps what GetAll reads in the <see cref="ECSEntityCache"/>
    /// until a write.
    /// </summary>
    public abstract class ECSEntityRepository<T> : IECSEntityRepository
    {
        public abstract IList<T> GetAll();

        public abstract void Create(T entity);

        public abstract void Update(T entity);

        public abstract void Delete(T entity);

        /// <summary>
        /// Runs a read or write; its error reaches the data service's caller with its message, as a
        /// <see cref="DataServiceException"/> (status 400, as the generated service's
        /// HandleException gives the errors of its operations).
        /// </summary>
        protected TResult Execute<TResult>(Func<TResult> job)
        {
            try
            {
                return job();
            }
            catch (DataServiceException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DataServiceException(400, null, e.Message, null, e);
            }
        }

        protected void Execute(Action job)
        {
            Execute<object>(() =>
            {
                job();
                return null;
            });
        }

        protected bool TryGetDataFromCache(out IList<T> entities)
        {
            return ECSEntityCache.TryGet(out entities);
        }

        protected void InvalidateCache()
        {
            ECSEntityCache.Remove(typeof(T));
        }

        void IECSEntityRepository.Create(object entity)
        {
            Create((T)entity);
        }

        void IECSEntityRepository.Update(object entity)
        {
            Update((T)entity);
        }

        void IECSEntityRepository.Delete(object entity)
        {
            Delete((T)entity);
        }
    }

    /// <summary>
    /// The writes of a repository for a data context that knows the entity only as an object.
    /// </summary>
    internal interface IECSEntityRepository
    {
        void Create(object entity);

        void Update(object entity);

        void Delete(object entity);
    }
}
