using System;

namespace ERPConnectServices.OData
{
    /// <summary>
    /// Names the <see cref="ECSEntityResolver"/> of a data context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ECSEntityResolverAttribute : Attribute
    {
        public ECSEntityResolverAttribute(Type resolverType)
        {
            ResolverType = resolverType;
        }

        public Type ResolverType { get; private set; }
    }
}
