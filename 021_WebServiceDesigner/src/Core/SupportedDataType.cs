/*
 * Data types the designer handles: scalars from Boolean to String, a List form of each scalar
 * except Byte, and user-defined types in single and list form.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...

    using ERPConnectServices;
    using System;

    #endregion

    #region SupportedDataType

    internal enum SupportedDataType
    {
        /// <summary>
        /// Setting Unsupported to -1 makes Boolean the zero value, so default(SupportedDataType) is
        /// Boolean, not Unsupported.
        /// </summary>
        Unsupported = -1,
        Boolean = 0,
        Byte,
        DateTime,
        Decimal,
        Double,
        Int32,
        Int64,
        Single,
        String,
        ListBoolean,
        ListDateTime,
        ListDecimal,
        ListDouble,
        ListInt32,
        ListInt64,
        ListSingle,
        ListString,
        UserDefined,
        ListUsedDefined
    }

    #endregion
}
