/*
 * Carries the details of a caught exception as a data contract, so the message, source and full
 * exception text can cross a service boundary as a fault. It can be built from an exception or
 * from three strings.
 */
namespace ERPConnectServices
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = ERPConnectServiceNamespaces.Contract)]
    public class ERPConnectServiceFault
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string Source { get; set; }

        [DataMember]
        public string Exception { get; set; }

        /// <summary>
        /// Copies the message and source, and stores ToString(), which includes the exception type
        /// and stack trace. Rejects a null exception, and also one whose message is empty, with
        /// ArgumentNullException.
        /// </summary>
        public ERPConnectServiceFault(Exception exception)
        {
            if (exception == null || string.IsNullOrEmpty(exception.Message))
            {
                throw new ArgumentNullException("exception");
            }
            this.Message = exception.Message;
            this.Source = exception.Source;
            this.Exception = exception.ToString();
        }

        /// <summary>
        /// Takes the values as given, with no checks, so any of them may be null.
        /// </summary>
        public ERPConnectServiceFault(string message, string source, string exception)
	{
            this.Message = message;
            this.Source = source;
            this.Exception = exception;
	}
    }
}
