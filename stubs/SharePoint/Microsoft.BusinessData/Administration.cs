// Stand-in for the parts of Microsoft.BusinessData.dll that the BDC administration object model
// (Microsoft.SharePoint.BusinessData.Administration.Client) and its callers use: system types, type
// descriptor flags, cache usage, access control lists and the BDC error.
using System;

namespace Microsoft.BusinessData.MetadataModel
{
    /// <summary>The kind of external system a LobSystem connects to.</summary>
    public enum SystemType
    {
        Database,
        WebService,
        Wcf,
        DotNetAssembly,
        Custom
    }

    [Flags]
    public enum TypeDescriptorFlags
    {
        None = 0,
        IsCollection = 1,
        ReadOnly = 2,
        CreatorField = 4,
        UpdaterField = 8,
        PreUpdaterField = 16,
        UseInFilter = 32,
        UpdateOnlyIfNotNull = 64
    }
}

namespace Microsoft.BusinessData.Runtime
{
    public enum CacheUsage
    {
        Default,
        Fresh,
        Cached
    }
}

namespace Microsoft.BusinessData.Infrastructure
{
    /// <summary>The permissions of a securable BDC metadata object.</summary>
    public interface IAccessControlList
    {
        IAccessControlList Clone();
    }

    /// <summary>The state of the BDC server that a client-side BdcException carries.</summary>
    [Serializable]
    public class BdcExceptionState
    {
        public Exception ReconstructException { get; set; }
    }

    /// <summary>An error the BDC service reports.</summary>
    [Serializable]
    public class BdcException : Exception
    {
        public string ServerStackTrace { get; set; }

        public BdcExceptionState State { get; set; }
    }
}
