/*
 * Enumerates ERP data types as a data contract, so contract serializers exchange each member by
 * name; Serializable also permits binary serialization.
 */
namespace ERPConnectServices
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    [Serializable]
    public enum ERPType
    {
        [EnumMember]
        CHAR,

        [EnumMember]
        DATE,

        [EnumMember]
        BCD,

        [EnumMember]
        TIME,

        [EnumMember]
        BYTE,

        [EnumMember]
        ITAB,

        [EnumMember]
        NUM,

        [EnumMember]
        FLOAT,

        [EnumMember]
        INT,

        [EnumMember]
        INT2,

        [EnumMember]
        INT1,

        /// <summary>
        /// An explicit value breaks the sequence: CHAR through INT1 are 0 to 10, STRUCTURE is 17.
        /// </summary>
        [EnumMember]
        STRUCTURE = 17,

        /// <summary>
        /// XMLDATA is 28, so STRING and XSTRING follow implicitly as 29 and 30.
        /// </summary>
        [EnumMember]
        XMLDATA = 28,

        [EnumMember]
        STRING,
        
        [EnumMember]
        XSTRING
    }
}
