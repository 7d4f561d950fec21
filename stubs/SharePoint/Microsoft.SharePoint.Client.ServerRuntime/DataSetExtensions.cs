// The sources the Web Service Designer generates import the namespace System.Data.DataSetExtensions,
// which .NET's System.Data.DataSetExtensions assembly holds and Mono's does not; this assembly,
// which every SharePoint web service is compiled against, declares it so that they compile.
namespace System.Data.DataSetExtensions
{
    internal static class NamespaceMarker
    {
    }
}
