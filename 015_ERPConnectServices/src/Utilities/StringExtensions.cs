namespace ERPConnectServices.Utilities
{
}
