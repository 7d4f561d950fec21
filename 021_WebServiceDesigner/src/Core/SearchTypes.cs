/*
 * Chooses whether a search looks for functions or for tables.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...


    #endregion

    #region SearchTypes

    internal enum SearchTypes
    {
        Function,
        Table
    }

    #endregion
}
