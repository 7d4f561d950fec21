/*
 * Converts WCF operation calls to and from raw JSON message bodies, serving the client side
 * (SerializeRequest, DeserializeReply) and the service side (DeserializeRequest, SerializeReply).
 * Each instance is bound to one operation description: request part names and types come from its
 * first message, the reply type and action from its second. Bodies are written with a Json.NET
 * serializer built from the shared ERP settings and wrapped as Raw-format messages with an
 * application/json content type. Incoming messages must already carry the Raw body format
 * property. A single parameter travels as a bare JSON value, while several travel as one object
 * keyed by part name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using Newtonsoft.Json;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ERPConnectServices
{
    internal class JsonOperationFormatter : IClientMessageFormatter, IDispatchMessageFormatter
    {
        /// <summary>
        /// Target address stamped as the To header on outgoing requests; set only by the
        /// client-side constructor.
        /// </summary>
        private Uri _operationUri;
        /// <summary>
        /// Maps each request part name to its position in the parameter array; filled only for
        /// requests with more than one part, and null otherwise.
        /// </summary>
        private Dictionary<string, int> _parameterNames;
        private OperationDescription _operationDescription;

        /// <summary>
        /// Client-side constructor: the request address is the endpoint URI passed through AddSlash
        /// with the operation name appended.
        /// </summary>
        public JsonOperationFormatter(OperationDescription operationDescription, ServiceEndpoint serviceEndpoint)
        {
            _operationDescription = operationDescription;
            _operationUri = new Uri(serviceEndpoint.Address.Uri.ToString().AddSlash() + operationDescription.Name);
        }

        /// <summary>
        /// Service-side constructor; with isRequest true and, for example, request parts (id,
        /// name), the map becomes id to 0 and name to 1.
        /// </summary>
        public JsonOperationFormatter(OperationDescription operationDescription, bool isRequest)
        {
            _operationDescription = operationDescription;
            if (isRequest)
            {
                int paramCount = operationDescription.Messages[0].Body.Parts.Count;
                // A single part is read unwrapped, so it needs no name lookup.
                if (paramCount > 1)
                {
                    _parameterNames = new Dictionary<string, int>();
                    for (int i = 0; i < paramCount; i++)
                        _parameterNames.Add(operationDescription.Messages[0].Body.Parts[i].Name, i);
                }
            }
        }

        public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
        {
            JsonSerializer serializer = JsonSerializer.Create(ERPJsonSerializerConfiguration.CreateSettings(null));

            byte[] messageBody;
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(ms, System.Text.Encoding.UTF8))
                {
                    using (JsonWriter w = new JsonTextWriter(sw))
                    {
                        w.Formatting = serializer.Formatting;

                        // With exactly one parameter the serializer writes directly to the stream
                        // writer rather than through the JSON writer.
                        if (parameters.Length == 1)
                        {
                            // this is a special case when there is only one parameter; then it is not wrapped and the 
                            // anonymous type Json does it.
                            serializer.Serialize(sw, parameters[0]);
                        }
                        else
                        {
                            // Several parameters become one object whose properties follow the
                            // order of the request parts, e.g. {"id":5,"name":"x"}; parameters[i]
                            // must line up with part i.
                            w.WriteStartObject();
                            for (int i = 0; i < _operationDescription.Messages[0].Body.Parts.Count; i++)
                            {
                                w.WritePropertyName(_operationDescription.Messages[0].Body.Parts[i].Name);
                                serializer.Serialize(w, parameters[i]);
                            }
                            w.WriteEndObject();
                        }
                        // Both writers are flushed before ToArray so the buffered JSON reaches the
                        // memory stream.
                        w.Flush();
                        sw.Flush();
                        messageBody = ms.ToArray();
                    }
                }
            }
            var webHttpReqMsgProperty = new HttpRequestMessageProperty();
            webHttpReqMsgProperty.Headers[HttpRequestHeader.ContentType] = "application/json";

            // The bytes are wrapped with the request action, the operation URI as To header, the
            // Raw body format so the web encoder passes them through unchanged, and an
            // application/json content type.
            Message returnMessage = Message.CreateMessage(messageVersion, _operationDescription.Messages[0].Action,
                new JsonOperationFormatterBodyWriter(messageBody));
            returnMessage.Headers.To = _operationUri;
            returnMessage.Properties.Add("WebBodyFormatMessageProperty", new WebBodyFormatMessageProperty(WebContentFormat.Raw));
            returnMessage.Properties.Add(HttpRequestMessageProperty.Name, webHttpReqMsgProperty);
            return returnMessage;
        }

        public object DeserializeReply(Message message, object[] parameters)
        {
            object bodyFormatProperty;
            // Only Raw-format bodies can be read as bytes; a missing property or any other format
            // fails before anything is read.
            if (!message.Properties.TryGetValue("WebBodyFormatMessageProperty", out bodyFormatProperty) ||
                (bodyFormatProperty as WebBodyFormatMessageProperty).Format != WebContentFormat.Raw)
            {
                throw new InvalidOperationException("Incoming messages must have a body format of Raw (may check if a ContentTypeMapper is set on the WebHttpBinding)");
            }

            JsonSerializer serializer = JsonSerializer.Create(ERPJsonSerializerConfiguration.CreateSettings(null));

            // A Raw body appears to the XML reader as one Binary element whose content is the
            // base64-encoded payload.
            XmlDictionaryReader bodyReader = message.GetReaderAtBodyContents();
            bodyReader.ReadStartElement("Binary");

            byte[] rawBody = bodyReader.ReadContentAsBase64();
            using (MemoryStream ms = new MemoryStream(rawBody))
            {
                using (StreamReader sr = new StreamReader(ms))
                {
                    // The whole body is deserialized into the return type declared on the reply
                    // message.
                    return serializer.Deserialize(sr, _operationDescription.Messages[1].Body.ReturnValue.Type);
                }
            }
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            // Delegates to the static writer using the reply action of this operation.
            return SerializeReply(messageVersion, _operationDescription.Messages[1].Action, result);
        }

        /// <summary>
        /// Writes a result as a raw JSON reply; also the reply of an error that no operation
        /// answered (see ServiceFaultBehaviorAttribute).
        /// </summary>
        internal static Message SerializeReply(MessageVersion messageVersion, string action, object result)
        {
            JsonSerializer serializer = JsonSerializer.Create(ERPJsonSerializerConfiguration.CreateSettings(null));

            byte[] messageBody;
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(ms, System.Text.Encoding.UTF8))
                {
                    using (JsonWriter w = new JsonTextWriter(sw))
                    {
                        w.Formatting = serializer.Formatting;
                        serializer.Serialize(w, result);
                        sw.Flush();
                        messageBody = ms.ToArray();
                    }
                }
            }
            // The reply gets its application/json content type through the HTTP response property,
            // as the request side does with the request property.
            var webHttpRespMsgProperty = new HttpResponseMessageProperty();
            webHttpRespMsgProperty.Headers[HttpResponseHeader.ContentType] = "application/json";

            Message replyMessage = Message.CreateMessage(messageVersion, action,
                new JsonOperationFormatterBodyWriter(messageBody));
            replyMessage.Properties.Add("WebBodyFormatMessageProperty", new WebBodyFormatMessageProperty(WebContentFormat.Raw));
            replyMessage.Properties.Add(HttpResponseMessageProperty.Name, webHttpRespMsgProperty);
            return replyMessage;
        }

        public void DeserializeRequest(Message message, object[] parameters)
        {
            object bodyFormatProperty;
            if (!message.Properties.TryGetValue("WebBodyFormatMessageProperty", out bodyFormatProperty) ||
                (bodyFormatProperty as WebBodyFormatMessageProperty).Format != WebContentFormat.Raw)
            {
                throw new InvalidOperationException("Incoming messages must have a body format of Raw (may check if a ContentTypeMapper is set on the WebHttpBinding)");
            }

            XmlDictionaryReader bodyReader = message.GetReaderAtBodyContents();
            bodyReader.ReadStartElement("Binary");

            byte[] rawBody = bodyReader.ReadContentAsBase64();
            using (MemoryStream ms = new MemoryStream(rawBody))
            {
                using (StreamReader sr = new StreamReader(ms))
                {
                    JsonSerializer serializer = JsonSerializer.Create(ERPJsonSerializerConfiguration.CreateSettings(null));

                    // One parameter: the body is the bare value, typed from the only request part.
                    if (parameters.Length == 1)
                    {
                        // this is a special case when there is only one parameter; then it is not wrapped and the 
                        // anonymous type Json does it.
                        parameters[0] = serializer.Deserialize(sr, _operationDescription.Messages[0].Body.Parts[0].Type);
                        return;
                    }

                    // Several parameters: the body must be a JSON object whose properties are
                    // matched by name to parameter slots.
                    using (JsonTextReader reader = new JsonTextReader(sr))
                    {
                        reader.Read();
                        if (reader.TokenType != JsonToken.StartObject)
                        {
                            throw new InvalidOperationException("Input needs to be wrapped in an object");
                        }

                        // Advances to the first property; the loop runs while the reader sits on a
                        // property name and stops at the closing brace.
                        reader.Read();
                        while (reader.TokenType == JsonToken.PropertyName)
                        {
                            string parameterName = reader.Value as string;
                            reader.Read();
                            // Unknown names are skipped along with their whole value, so extra
                            // fields are ignored; parameters with no matching property keep
                            // whatever value they had.
                            if (!_parameterNames.ContainsKey(parameterName))
                            {
                                reader.Skip();
                            }
                            else
                            {
                                int parameterIndex = _parameterNames[parameterName];
                                // Deserialize consumes the value and leaves the reader on its last
                                // token.
                                parameters[parameterIndex] = serializer.Deserialize(reader,
                                    _operationDescription.Messages[0].Body.Parts[parameterIndex].Type);
                            }
                            // Moves past the value onto the next property name or the end of the
                            // object.
                            reader.Read();
                        }
                    }
                }
            }
        }
    }
}
