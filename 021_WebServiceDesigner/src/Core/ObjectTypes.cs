/*
 * Object kinds, table or function, with Undefined as the default zero value.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...

    using ERPConnectServices;

    #endregion

    #region ObjectTypes

    internal enum ObjectTypes
    {
        Undefined,
        Table,
        Function
    }

    #endregion
}
