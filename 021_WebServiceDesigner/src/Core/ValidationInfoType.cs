/*
 * Severity of a validation message: error or warning.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...


    #endregion

    #region ValidationInfoType

    internal enum ValidationInfoType
    {
        Error,
        Warning
    }

    #endregion
}
