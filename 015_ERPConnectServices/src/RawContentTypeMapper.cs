using System.ServiceModel.Channels;

namespace ERPConnectServices
{
    /// <summary>
    /// Hands every incoming body to the operation formatter as raw bytes, whatever its content type.
    /// </summary>
    public class RawContentTypeMapper : WebContentTypeMapper
    {
        public static readonly RawContentTypeMapper Instance = new RawContentTypeMapper();

        public override WebContentFormat GetMessageFormatForContentType(string contentType)
        {
            return WebContentFormat.Raw;
        }
    }
}
