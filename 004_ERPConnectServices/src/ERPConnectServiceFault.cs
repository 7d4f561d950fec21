/*
 * Carries an error's message, source and full text as three serialized members under the contract
 * namespace, built either from an exception or from three given strings.
 */
using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    [DataContract(Namespace=ERPConnectServiceNamespaces.Contract)]
    public class ERPConnectServiceFault 
    {
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string Source { get; set; }
        [DataMember]
        public string Exception { get; set; }

        public ERPConnectServiceFault(Exception exception)
        {
            // An exception with a null or empty message is rejected with the same
            // ArgumentNullException as a null one.
            if (exception == null || String.IsNullOrEmpty(exception.Message))
                throw new ArgumentNullException("exception");

            Message = exception.Message;
            Source = exception.Source;
            // Exception.ToString adds the type and stack trace to the message.
            Exception = exception.ToString();
        }

        public ERPConnectServiceFault(string message, string source, string exception)
        {
            Message = message;
            Source = source;
            Exception = exception;                
        }
    }
}
