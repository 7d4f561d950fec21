using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Names the repository (an <see cref="ECSEntityRepository{T}"/>) that saves an entity type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ECSEntityRepositoryAttribute : Attribute
    {
        public ECSEntityRepositoryAttribute(Type repositoryType)
        {
            RepositoryType = repositoryType;
        }

        public Type RepositoryType { get; private set; }
    }
}
