using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// The answer of a REST operation: its result, or the error that stopped it.
    /// </summary>
    [DataContract(Name = "ERPExecutionInfoOf{0}", Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPExecutionInfo<T> : ERPObject
    {
        public ERPExecutionInfo()
        {
        }

        public ERPExecutionInfo(T result)
        {
            Result = result;
        }

        public ERPExecutionInfo(ERPErrorInfo error)
        {
            Error = error;
        }

        [DataMember]
        public T Result { get; set; }

        [DataMember]
        public ERPErrorInfo Error { get; set; }
    }
}
