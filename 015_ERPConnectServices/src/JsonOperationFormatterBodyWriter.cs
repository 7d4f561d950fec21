using System;
using System.ServiceModel.Channels;
using System.Xml;

namespace ERPConnectServices
{
    /// <summary>
    /// Writes a raw message body: the bytes as Base64 in one Binary element, which the raw
    /// encoder sends unchanged.
    /// </summary>
    internal class JsonOperationFormatterBodyWriter : BodyWriter
    {
        private readonly byte[] _content;

        public JsonOperationFormatterBodyWriter(byte[] content)
            : base(true)
        {
            if (content == null)
                throw new ArgumentNullException("content");

            _content = content;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            writer.WriteStartElement("Binary");
            writer.WriteBase64(_content, 0, _content.Length);
            writer.WriteEndElement();
        }
    }
}
