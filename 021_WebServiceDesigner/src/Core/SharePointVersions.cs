/*
 * SharePoint releases from 2010 through 2019, with Unknown for any release not listed.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...

    using Microsoft.SharePoint.Administration;

    #endregion

    #region SharePointVersions

    internal enum SharePointVersions
    {
        SP2010,
        SP2013,
        SP2016,
        SP2019,
        Unknown
    }

    #endregion
}
