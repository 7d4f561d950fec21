using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.IO;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a common inspector of messages.
    /// </summary>
    public class MessageContentTracer : IClientMessageInspector, IDispatchMessageInspector
    {
        protected System.IO.TextWriter Writer
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public MessageContentTracer()
            : this(System.Console.Out) { }
        
        /// <summary>
        /// Constructs inspector with specified writer. 
        /// </summary>
        /// <param name="writer">TextWriter to be used to write diag information.</param>
        public MessageContentTracer(System.IO.TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            this.Writer = writer;
        }

        #region IClientMessageInspector Members
        public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel)
        {
            request = this.Trace(request);
            return null;
        }

        public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            reply = Trace(reply);
        }
        #endregion

        #region IDispatchMessageInspector Members
        public object AfterReceiveRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            request = Trace(request);
            return null;
        }

        public void BeforeSendReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            reply = Trace(reply);
        }
        #endregion

        #region Private members
        /// <summary>
        /// Reads the text from the message content and writes it down and replaces the message.
        /// </summary>
        /// <param name="message">The message to be inspected.</param>
        /// <returns>The message as it was passed as argument.</returns>
        protected virtual System.ServiceModel.Channels.Message Trace(System.ServiceModel.Channels.Message message) 
        {
            // A message can be read only once, so it is buffered, traced from one copy, and a
            // fresh copy is returned in its place.
            MessageBuffer buffer = message.CreateBufferedCopy(Int32.MaxValue);

            if (Writer != null)
            {
                //Require reading the first node to have proper behavior. (.net 4.0 changes the behavior of message.ToString())
                string body = buffer.CreateMessage().GetReaderAtBodyContents().ReadOuterXml();
                var displayMessage = buffer.CreateMessage();
                // The SSO ticket header is removed from the displayed copy only, so it never
                // reaches the log but is still sent.
                int ticketHeaderIndex = displayMessage.Headers.FindHeader("ECSSSOTicket", "http://www.wellano-software.com/ERPConnectServices");
                if (ticketHeaderIndex >= 0)
                    displayMessage.Headers.RemoveAt(ticketHeaderIndex);
                string bufferedMessageWithoutStreams = displayMessage.ToString();
                bufferedMessageWithoutStreams = bufferedMessageWithoutStreams.Replace("... stream ...", body);
                Writer.WriteLine("\n{0}\n", bufferedMessageWithoutStreams);
                Writer.Flush();
            }

            return buffer.CreateMessage();
        } 
        #endregion
    }
}
