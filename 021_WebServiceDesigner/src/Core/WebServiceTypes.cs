/*
 * Web service kinds: the default style or OData.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...


    #endregion

    #region WebServiceTypes

    internal enum WebServiceTypes
    {
        Default,
        OData
    }

    #endregion
}
