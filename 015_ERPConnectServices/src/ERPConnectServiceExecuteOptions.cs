/*
 * Defines two execution options, AsProcess being 0 and AsLoggedOnUser 1.
 */
namespace ERPConnectServices
{
    public enum ERPConnectServiceExecuteOptions
    {
        AsProcess,
        AsLoggedOnUser,
    }
}
