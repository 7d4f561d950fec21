using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Base of the service-compatible ERPConnect types; the JSON contract resolver treats every
    /// ERPObject with camel-case names and ERPType values as names.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public abstract class ERPObject
    {
    }
}
