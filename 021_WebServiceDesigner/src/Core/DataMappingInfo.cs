/*
 * Two enums for a data mapping: its direction (input or output), and whether it concerns a
 * function or a table.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...

    using ERPConnectServices;

    #endregion

    #region MappingDirections

    internal enum MappingDirections
    {
        Input,
        Output
    }

    #endregion

    #region MappingObjectTypes

    internal enum MappingObjectTypes
    {
        Function,
        Table
    }

    #endregion
}
