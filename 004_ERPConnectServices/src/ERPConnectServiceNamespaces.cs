/*
 * Defines two namespace constants; the fault contract uses the first, and the second adds one path
 * segment.
 */
namespace ERPConnectServices
{
    internal class ERPConnectServiceNamespaces
    {
        public const string Contract = "http://www.vendor-services.example/ERPConnectServices";
        public const string ContractApplication =
            "http://www.vendor-services.example/ERPConnectServices/IERPConnectServiceWS";
    }
}
