using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace ERPConnectServices
{
    /// <summary>
    /// When an instance of this object is available in a operation context it implies that an CORS preflight check has
    /// been detected for the current request. The requested headers are those of the
    /// 'Access-Control-Request-Headers' header parameter.
    /// 
    /// Requirements for the header 'Access-Control-Request-Headers':
    ///       https://fetch.spec.whatwg.org/#cors-preflight-request    
    ///       The parameter has a case-insensitive comma-separated list with one valid value per header in the request.
    ///       It is allowed to have whitespace in the parameter.
    /// </summary>
    public class CorsPreflightDetected : IExtension<OperationContext>
    {
        /// <summary>
        /// The getter never returns null; a missing header value reads as empty.
        /// </summary>
        private string _requestedHeaders;
        public string RequestedHeaders
        {
            get { return _requestedHeaders ?? string.Empty; }
            set { _requestedHeaders = value; }
        }

        /// <summary>
        /// Create the extension with the requested headers of the preflight request.
        /// </summary>
        /// <param name="requestedHeaders">The 'Access-Control-Request-Headers' header parameter </param>
        public CorsPreflightDetected(string requestedHeaders)
        {
            // Null is accepted and stored; the getter maps it to empty.
            RequestedHeaders = requestedHeaders;
        }

        // *************
        // Interface definitions - boilerplate, no added functionality
        // *************

        public void Attach(OperationContext owner)
        {
        }

        /// <summary>
        /// Attach and Detach keep nothing, so the extension holds no reference to its operation
        /// context and only carries the header value.
        /// </summary>
        public void Detach(OperationContext owner)
        {
        }
    }
}
