/*
 * Holds one web service's name and application proxy name, and converts the pair to and from a
 * text form. The two values are joined with a pipe delimiter, UTF-8 encoded, Base64 encoded and
 * XML escaped. The string constructor reverses the Base64 step, unescapes the text and splits it
 * back into exactly two parts. Both constructors go through Update, so the service name is never
 * null or empty and the proxy is never null.
 */
using System;
using System.Linq;
using System.Text;
using System.Security;

namespace ERPConnectServices
{
    internal sealed class WebServiceOption
    {
        #region Properties

        public string ServiceName { get; private set; }

        public string ApplicationProxy { get; private set; }

        #endregion

        #region Constructors

        public WebServiceOption(string serviceName, string applicationProxy)
        {
            Update(serviceName, applicationProxy);
        }

        /// <summary>
        /// Any failure here reaches the caller as OperationCanceledException with the cause as
        /// inner exception, whether it is bad Base64, bad UTF-8, a part count other than two or an
        /// empty service name.
        /// </summary>
        public WebServiceOption(string optionsText)
        {
            try
            {
                string text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(optionsText));

                string[] parts = Split(DecodeText(text));
                // An empty decoded text gives zero parts from Split and is rejected here as well.
                if (parts.Length != 2) { throw new InvalidOperationException("Web service option data string is not valid"); }

                Update(parts[0], parts[1]);
            }
            catch (Exception error)
            {
                throw new OperationCanceledException("Web service option data are not valid", error);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Produces "name|proxy"; for example, service "Orders" with proxy "" gives "Orders|".
        /// </summary>
        public override string ToString()
        {
            return Join(new[]
            {
                ServiceName ?? string.Empty,
                ApplicationProxy ?? string.Empty
            });
        }

        public string ToEncodedString()
        {
            return EncodeText(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ToString())));
        }

        public string ToXml()
        {
            return string.Format("<WebServiceOption>{0}</WebServiceOption>", ToEncodedString());
        }

        #endregion

        #region Helpers

        private void Update(string serviceName, string applicationProxy)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException("serviceName");
            }

            ServiceName = serviceName;
            // A null proxy is stored as empty, so ToString and the encoders never see null.
            ApplicationProxy = string.IsNullOrEmpty(applicationProxy) ? string.Empty : applicationProxy;
        }

        public static string Join(string[] text)
        {
            return Join("|", "&ts;", text);
        }

        /// <summary>
        /// Each pipe inside a value is replaced by the marker before joining, so ["a|b", "c"]
        /// becomes "a&amp;ts;b|c"; null entries become empty strings.
        /// </summary>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < text.Length; i++)
            {
                builder.Append((text[i] ?? string.Empty).Replace(delimiter, replacement));
                if (i + 1 < text.Length) { builder.Append(delimiter); }
            }

            return builder.ToString();
        }

        public static string[] Split(string text)
        {
            return Split("|", "&ts;", text);
        }

        /// <summary>
        /// Reverses Join: "a&amp;ts;b|c" splits on the pipe into "a&amp;ts;b" and "c", and the
        /// marker is turned back into a pipe, giving ["a|b", "c"].
        /// </summary>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            if (string.IsNullOrEmpty(text)) { return new string[0]; }

            string[] parts = text.Split(new[] { delimiter }, StringSplitOptions.None);

            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Replace(replacement, delimiter);
            }

            return parts;
        }

        private string EncodeText(string text)
        {
            if (string.IsNullOrEmpty(text)) { return text; }

            return SecurityElement.Escape(text.Replace(Environment.NewLine, string.Empty));
        }

        private string DecodeText(string text)
        {
            if (string.IsNullOrEmpty(text)) { return text; }

            return text
                .Replace("&apos;", "'")
                .Replace("&quot;", "\"")
                .Replace("&gt;", ">")
                .Replace("&lt;", "<")
                .Replace("&amp;", "&");
        }

        #endregion
    }
}
