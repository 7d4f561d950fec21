using System.Data.Common;

namespace ERPConnectServices
{
    /// <summary>
    /// Builds and reads XQLConnection connection strings as key/value pairs.
    /// </summary>
    public sealed class XQLConnectionStringBuilder : DbConnectionStringBuilder
    {
    }
}
