/*
 * The four strings are assembly-qualified type names that share one assembly identity: name,
 * version, culture and public key token. An assembly-qualified name resolves only when that whole
 * identity matches the loaded assembly.
 */
namespace BCSConnector.Core
{
    internal static class Constants
    {
        /// <summary>
        /// A new version or signing key for the assembly means editing the identity part of all
        /// four strings together.
        /// </summary>
        public readonly static string BCSConnectorAssemblyQualifiedName = "BCSConnector.Connector, BCSConnector, Version=1.0.0.0, Culture=neutral, PublicKeyToken=2f01343040abd943";
        public readonly static string ECSConnectorAssemblyQualifiedName = "BCSConnector.ConnectorECS, BCSConnector, Version=1.0.0.0, Culture=neutral, PublicKeyToken=2f01343040abd943";
        public readonly static string EntityObjectAssemblyQualifiedName = "BCSConnector.EntityObject, BCSConnector, Version=1.0.0.0, Culture=neutral, PublicKeyToken=2f01343040abd943";
        public readonly static string EntityObjectCollectionAssemblyQualifiedName = "BCSConnector.EntityObjectCollection, BCSConnector, Version=1.0.0.0, Culture=neutral, PublicKeyToken=2f01343040abd943";
    }
}
