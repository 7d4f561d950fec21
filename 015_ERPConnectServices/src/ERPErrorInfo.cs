/*
 * Carries an exception's type name, message and stack trace as a data contract, so that a REST
 * operation's answer can report a failure in place of a result.
 */
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// An exception as a REST operation reports it.
    /// </summary>
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPErrorInfo
    {
        /// <summary>
        /// Stores all three values exactly as given; none of them is checked for null.
        /// </summary>
        public ERPErrorInfo(string typeName, string message, string stackTrace)
        {
            TypeName = typeName;
            Message = message;
            StackTrace = stackTrace;
        }

        [DataMember]
        public string TypeName { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string StackTrace { get; set; }
    }
}
