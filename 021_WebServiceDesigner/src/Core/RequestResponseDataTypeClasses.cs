/*
 * Marks whether a data type class belongs to the request or the response side.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...

    using ERPConnectServices;

    #endregion

    #region RequestResponseDataTypeClasses

    internal enum RequestResponseDataTypeClasses
    {
        Request,
        Response
    }

    #endregion
}
