using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Specifies client proxy configuration.
    /// </summary>
    public class ERPConnectServiceClientSettings
    {
        /// <summary>
        /// Gets the maximum size, in bytes, that can be handled and buffered by a transport manager which buffers messages.
        /// </summary>
        public int MaxBufferSize { get; set; }

        /// <summary>
        /// Gets the maximum buffer pool size for this binding.
        /// </summary>
        /// <remarks>
        /// The buffer pool is used to buffer messages that are not being processed. 
        /// This quota must be at least as big as the maximum buffer size if HttpTransferMode is set to Buffered; otherwise, it can be zero.
        /// </remarks>
        public long MaxBufferPoolSize { get; set; }

        /// <summary>
        /// Gets the maximum message size, in bytes, including headers, that can be received on a channel configured with this binding.
        /// </summary>
        public long MaxReceivedMessageSize { get; set; }

        /// <summary>
        /// Gets the XmlDictionaryReaderQuotas that are used to control the complexity of incoming messages.
        /// </summary>
        public System.Xml.XmlDictionaryReaderQuotas ReaderQuotas { get; set; }

        /// <summary>
        /// Gets the period of time to finish processed messages while closing the proxy.
        /// </summary>
        public TimeSpan CloseTimeout { get; set; }

        /// <summary>
        /// Gets the period of time to complete the send operation.
        /// </summary>
        public TimeSpan SendTimeout { get; set; }

        /// <summary>
        /// Gets the period of time to complete the receive operation.
        /// </summary>
        public TimeSpan ReceiveTimeout { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPConnectServiceClientSettings"/> class with default settings.
        /// </summary>
        public ERPConnectServiceClientSettings() : this(5, 5, 5) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPConnectServiceClientSettings"/> class.
        /// </summary>
        /// <param name="timeoutInMinutes">The value specifying the period of time to close, send and receive operations.</param>
        /// <remarks>
        /// This constructor is used to reduce code size when it is required 
        /// to initialize all timeouts to the same value.
        /// </remarks>
        public ERPConnectServiceClientSettings(double timeoutInMinutes) : this(timeoutInMinutes, timeoutInMinutes, timeoutInMinutes) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPConnectServiceClientSettings"/> class.
        /// </summary>
        /// <param name="closeTimeoutInMinutes">The value specifying the period of time to complete the close operation.</param>
        /// <param name="sendTimeoutInMinutes">The value specifying the period of time to complete the send operation.</param>
        /// <param name="receiveTimeoutInMinutes">The value specifying the period of time to complete the receive operation.</param>
        public ERPConnectServiceClientSettings(double closeTimeoutInMinutes, double sendTimeoutInMinutes, double receiveTimeoutInMinutes)
        {
            // Zero or negative timeouts are rejected, so each one is always at least a positive
            // fraction of a minute.
            if (closeTimeoutInMinutes <= 0)
                throw new ArgumentOutOfRangeException("closeTimeoutInMinutes");
            if (sendTimeoutInMinutes <= 0)
                throw new ArgumentOutOfRangeException("sendTimeoutInMinutes");
            if (receiveTimeoutInMinutes <= 0)
                throw new ArgumentOutOfRangeException("receiveTimeoutInMinutes");

            // Every size quota is set to its maximum so large data tables are not cut off by WCF
            // defaults; callers can lower them after construction.
            this.MaxBufferSize = Int32.MaxValue;
            // The pool size is kept at Int32.MaxValue, which is at least MaxBufferSize, as
            // buffered transfer requires.
            this.MaxBufferPoolSize = Int32.MaxValue;
            this.MaxReceivedMessageSize = Int32.MaxValue;
            this.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            
            // Timeouts
            CloseTimeout = TimeSpan.FromMinutes(closeTimeoutInMinutes);
            // Minutes are converted here, so 0.5 becomes 30 seconds.
            SendTimeout = TimeSpan.FromMinutes(sendTimeoutInMinutes);
            ReceiveTimeout = TimeSpan.FromMinutes(receiveTimeoutInMinutes);
        }
    }
}
