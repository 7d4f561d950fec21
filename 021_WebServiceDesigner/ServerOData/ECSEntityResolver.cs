namespace ERPConnectServices.OData
{
    /// <summary>
    /// Creates the entity that an insert into an entity set writes to: the generated
    /// "&lt;Package&gt;EntityResolver" maps each entity set to a new instance of its type.
    /// </summary>
    public abstract class ECSEntityResolver
    {
        /// <returns>The new entity, or <see langword="null"/> for an unknown entity set.</returns>
        public abstract object CreateEntity(string containerName, string fullTypeName);
    }
}
