#region Using ...

using System;
using System.Linq;
using System.Runtime.Serialization;

#endregion

namespace ERPConnectServices
{
    /// <summary>
    /// Specifies SAP data types.
    /// </summary>
    [Serializable]
    [DataContract(Namespace="http://www.vendor.example/ERPConnectServices")]
    public enum ERPType
    {
        /// <summary>
        /// SAP CHAR data type. Character (length n).
        /// </summary>
        [EnumMember]
        CHAR = 0,
        /// <summary>
        /// SAP DATE data type. Date (YYYYMMDD).
        /// </summary>
        [EnumMember]
        DATE = 1,
        /// <summary>
        /// SAP BCD data type. BCD (Packed Number). Value may contains the sign.
        /// </summary>
        [EnumMember]
        BCD = 2,
        /// <summary>
        /// SAP TIME data type. Time (HHMMDD).
        /// </summary>
        [EnumMember]
        TIME = 3,
        /// <summary>
        /// SAP BYTE data type. Byte (raw, length n).
        /// </summary>
        [EnumMember]
        BYTE = 4,
        /// <summary>
        /// SAP ITAB data type. may only occur as return type from a function module.
        /// </summary>
        [EnumMember]
        ITAB = 5,
        /// <summary>
        /// SAP NUM data type. Character with optional sign.
        /// </summary>
        [EnumMember]
        NUM = 6,
        /// <summary>
        /// SAP FLOAT data type. Floating point number (8 Bytes). A float is always a float and never contains a sign.
        /// </summary>
        [EnumMember]
        FLOAT = 7,
        /// <summary>
        /// SAP INT data type. Integer (4 Bytes).
        /// </summary>
        [EnumMember]
        INT = 8,
        /// <summary>
        /// SAP INT2 data type. Integer (2 Bytes).
        /// </summary>
        [EnumMember]
        INT2 = 9,
        /// <summary>
        /// SAP INT1 data type. Integer (1 Byte).
        /// </summary>
        [EnumMember]
        INT1 = 10,
        /// <summary>
        /// SAP STRUCTURE data type. Structure of character fields.
        /// </summary>
        [EnumMember]
        STRUCTURE = 17,
        /// <summary>
        /// SAP XMLDATA data type. XML cluster data (E-Recruiting, HR to enterprise portal).
        /// </summary>
        [EnumMember]
        XMLDATA = 28,
        /// <summary>
        /// SAP STRING data type. Zero-terminated string.
        /// </summary>
        [EnumMember]
        STRING = 29,
        /// <summary>
        /// SAP XSTRING data type. Binary string (direction SAP ABAP to Java / C++ / .Net object / COM).
        /// </summary>
        [EnumMember]
        XSTRING = 30
    }
}
