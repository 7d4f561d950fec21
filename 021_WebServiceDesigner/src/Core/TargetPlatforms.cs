/*
 * Display names of the two target platforms, held as string constants.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...


    #endregion

    internal static class TargetPlatforms
    {
        public const string ERPConnectServicesCore = "ERPConnect Services Core";
        public const string ERPConnectServicesSharePoint = "ERPConnect Services SharePoint";
    }
}
