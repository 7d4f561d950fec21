/*
 * Holds the XML namespace strings used by the service's data contracts.
 */
namespace ERPConnectServices
{
    internal class ERPConnectServiceNamespaces
    {
        public const string Contract = "http://www.erpvendor.example/ERPConnectServices";
        public const string ContractApplication = "http://www.erpvendor.example/ERPConnectServices/IERPConnectServiceWS";
    }
}
