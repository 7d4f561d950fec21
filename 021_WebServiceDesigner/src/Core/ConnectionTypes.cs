/*
 * Ways of addressing a server: application server, message server, HTTP URL, or none.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...


    #endregion

    #region ConnectionTypes

    internal enum ConnectionTypes
    {
        ApplicationServer,
        MessageServer,
        HttpUrl,
        None
    }

    #endregion
}
