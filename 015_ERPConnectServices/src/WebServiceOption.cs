using System;
using System.Text;

namespace ERPConnectServices
{
    /// <summary>
    /// Sypports in dentifiying of the web service API controller.
    /// </summary>
    internal sealed class WebServiceOption
    {
        #region Construction

        /// <summary>
        /// Entsprechend angegebenen Wert setzen.
        /// </summary>
        /// <param name="serviceName">Name, unter dem der Webdienst über die Client-API-Schnittstelle zugänglich ist.
        /// Der Name ist case-insensitive.</param>
        /// <param name="applicationProxy">Eine eindeutige Kennung (zB. e-mail Adresse im Firmennetz), die als Proxy für
        /// Authentifizierung eingesetzt und vom Aufrufer des Webdienstes übergeben wird.</param>
        public WebServiceOption(string serviceName, string applicationProxy)
        {
            // Both constructors go through Update, so ServiceName is never null or empty and
            // ApplicationProxy is never null.
            Update(serviceName, applicationProxy);
        }



        /// <summary>
        /// Einen gegebenen Wert auslesen.
        /// </summary>
        /// <param name="optionsText">Ursprünglicher Optionswert.</param>
        public WebServiceOption(string optionsText)
        {
            // Any failure while decoding becomes OperationCanceledException, with the cause kept
            // as the inner exception. Failures include null or non-Base64 text, a field count
            // other than two, and an empty name.
            try
            {
                // Undoes ToEncodedString in this order: Base64 to bytes, bytes to UTF-8 text,
                // entity unescaping, then a split at "|".
                var fields = Split(DecodeText(Encoding.UTF8.GetString(Convert.FromBase64String(optionsText))));
                // ToString always yields exactly one separator, because Join masks "|" inside the
                // values, so a stored value splits into two fields. Empty input splits into none
                // and fails here.
                if (fields.Length != 2)
                    throw new InvalidOperationException("Web service option data string is not valid");

                Update(fields[0], fields[1]);
            }
            catch (Exception e)
            {
                // Bei Nicht-Verarbeitungsfehlern den Aufrufer informieren
                throw new OperationCanceledException("Web service option data are not valid", e);
            }
        }



        #endregion
        #region Properties

        public string ServiceName { get; private set; }

        public string ApplicationProxy { get; private set; }

        #endregion
        #region ToString and Parsing

        public override string ToString()
        {
            // Example: name "a|b" and proxy "c" give "a&ts;b|c". Split turns this back into "a|b"
            // and "c".
            return Join(new[] {ServiceName ?? string.Empty, ApplicationProxy ?? string.Empty});
        }

        public string ToEncodedString()
        {
            return EncodeText(Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString())));
        }

        public string ToXml()
        {
            // Base64 text contains no '<', '>' or '&', so it can sit in the element as it is. The
            // list reads it back through InnerText.
            return string.Format("<WebServiceOption>{0}</WebServiceOption>", ToEncodedString());
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Den Namen mit korrektem Namen aktualisieren.
        /// </summary>
        private void Update(string serviceName, string applicationProxy)
        {
            // An empty name is rejected as well as null, and both throw ArgumentNullException.
            if (string.IsNullOrEmpty(serviceName))
                throw new ArgumentNullException("serviceName");

            ServiceName = serviceName;
            // A null proxy is stored as empty, so ToString still writes an empty second field.
            ApplicationProxy = string.IsNullOrEmpty(applicationProxy) ? string.Empty : applicationProxy;
        }

        /// <summary>
        /// Die gegebenen Texte mit einem Trennzeichen vereinigen.
        /// </summary>
        public static string Join(string[] text)
        {
            return Join("|", "&ts;", text);
        }

        /// <summary>
        /// Die gegebenen Texte mit einem Trennzeichen vereinigen.
        /// </summary>
        /// <param name="delimiter">Das Trennzeichen.</param>
        /// <param name="replacement">Das Ersatzzeichen, wenn der Text das eigentliche Trennzeichen enthält.</param>
        /// <param name="text">Der Text-Array, der vereinigt werden soll.</param>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                // Null entries become empty fields. A delimiter inside a value is replaced, so the
                // only delimiters left are the separators between values.
                builder.Append((text[i] ?? string.Empty).Replace(delimiter, replacement));
                if (i + 1 < text.Length)
                    builder.Append(delimiter);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Den gegebenen Optionstext in ein Array zerlegen.
        /// </summary>
        /// <param name="text">Der (üblicherweise vereinigte) Text, der gesplittet werden soll.</param>
        public static string[] Split(string text)
        {
            return Split("|", "&ts;", text);
        }

        /// <summary>
        /// Den gegebenen Optionstext in ein Array zerlegen.
        /// </summary>
        /// <param name="delimiter">Das Trennzeichen.</param>
        /// <param name="replacement">Das Ersatzzeichen, wenn der Text das eigentliche Trennzeichen enthält.</param>
        /// <param name="text">Der (üblicherweise vereinigte) Text, der gesplittet werden soll.</param>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            // Null or empty text yields an empty array, not an array with one empty field.
            if (string.IsNullOrEmpty(text))
                return new string[] {};

            var result = text.Split(new[] {delimiter}, StringSplitOptions.None);
            // The replacement is undone in each field after splitting. Undoing it before splitting
            // would let masked delimiters split too.
            for (var index = 0; index < result.Length; index++)
                result[index] = result[index].Replace(replacement, delimiter);
            return result;
        }


        private string EncodeText(string text)
        {
            return string.IsNullOrEmpty(text) ? text : System.Security.SecurityElement.Escape(text.Replace(Environment.NewLine, string.Empty));
        }
        private string DecodeText(string text)
        {
            return string.IsNullOrEmpty(text) ? text : text.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");
        }
        #endregion
    }
}
