using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// The error of an ERPConnect Services call; the service sends it to clients as an
    /// <see cref="ERPConnectServiceFault"/>, and clients raise it again from the fault.
    /// </summary>
    [Serializable]
    public class ERPConnectServiceException : Exception
    {
        [NonSerialized]
        private ERPConnectServiceFault _fault;

        public ERPConnectServiceException(string message)
            : base(message)
        {
        }

        public ERPConnectServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ERPConnectServiceException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public ERPConnectServiceException(ERPConnectServiceFault fault)
            : base(fault == null ? null : fault.Message)
        {
            if (fault == null)
                throw new ArgumentNullException("fault");

            _fault = fault;
        }

        protected ERPConnectServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The fault received, or one made from this exception.
        /// </summary>
        public ERPConnectServiceFault Fault
        {
            get { return _fault ?? (_fault = new ERPConnectServiceFault(this)); }
        }
    }
}
