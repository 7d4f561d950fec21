/*
 * Represents one product license and converts it to and from a text form. ToString joins five
 * fields with "|" (the server list is joined with "#" inside the fifth field), and
 * ToEncryptedString runs that line through an ERPConnect transform and Base64 encodes it. The
 * string constructor reverses those steps. Both constructors go through Update, which rejects
 * empty name, serial and owner and a MinValue date. Equality compares the plain-text lines.
 */
using System;
using System.Text;
using ERPConnect;

namespace ERPConnectServices.Licensing
{
    internal sealed class License: IEquatable<License>
    {
	    public const string ProductNameERPConnectServices = "ERPConnect Services";

        public string ProductName { get; private set; }
		public string SerialNumber { get; private set; }
		public DateTime ExpirationDate { get; private set; }
		/// <summary>
		/// Produces the yyyy-MM-dd form used in the expiry message of LicenseProvider.
		/// </summary>
		public string ExpirationDateAsString { get { return this.ExpirationDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture); } }
		public string LicensedTo { get; private set; }
		public string[] LicensedServers { get; private set; }
		/// <summary>
		/// TrimStart drops leading '~' and ',' characters, e.g. servers ["~","G"] join to "~, G"
		/// and display as " G", keeping the leading space.
		/// </summary>
		public string LicensedServersAsString { get { return String.Join(", ", this.LicensedServers).TrimStart('~', ','); } }

        // properties
		public bool IsTrail
		{
			// Trial licenses skip all server checks in LicenseProvider.CheckLicense, and
			// LicenseList.AddOrReplace lets any license replace a trial one.
			get
			{
				return this.SerialNumber == "Demo";  // "Demo" currently is the serial number of trial licenses
			}
		}

		public bool IsValid
		{
			get
			{
				// Only product name, serial number and owner are tested; the expiry date and
				// server list are not.
				return !String.IsNullOrEmpty(this.ProductName) && !String.IsNullOrEmpty(this.SerialNumber) && !String.IsNullOrEmpty(this.LicensedTo);
			}
		}

		public bool IsExpired
		{
			get
			{
				// DateTime.Today is local midnight, so a license whose expiry day is today still
				// passes and fails from the next day on.
				return this.ExpirationDate < DateTime.Today;
			}
		}

        // constructors
		public License(string productName, string serialNumber, DateTime expirationDate, string licensedTo, string[] licensedServers)
		{
			this.Update(productName, serialNumber, expirationDate, licensedTo, licensedServers);
		}

		/// <summary>
		/// Reverses ToEncryptedString: Base64 decode, UTF-8 text, reverse transform, then split on
		/// "|".
		/// </summary>
		public License(string encryptedText)
		{
			try
			{
                // decrypt string
                string simpleText = ERPConnect.Obfuscation.DeobfuscateMore(Encoding.UTF8.GetString(Convert.FromBase64String(encryptedText)));

				// decrypt content and parse to license object
				string[] content = License.Split(simpleText);
				// The five fields are product, serial, expiry (yyyyMMdd), owner and server list,
				// in the order ToString writes them.
				if(content.Length != 5)
					throw new ArgumentException("License data length is not valid.");
				// An empty server field yields an empty array, because Split returns no elements
				// for empty text.
				this.Update(content[0], content[1], DateTime.ParseExact(content[2], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture), content[3], License.Split("#", "&hs;", content[4]));
			}
			catch(Exception exp)
			{
				// Every failure (bad Base64, wrong field count, unparsable date, rejection in
				// Update) is rethrown as OperationCanceledException with the cause as inner
				// exception.
				throw new OperationCanceledException("Encrypted license data are not valid.", exp);
			}
		}

		// public methods
        public bool Equals(License other)
        {
            // Two licenses are equal only when every field matches, including the order of
            // servers; other must not be null.
            return this.ToString() == other.ToString();
        }

        public override string ToString()
        {
			// Field order must match the indexes the string constructor reads, e.g.
			// "P|S|yyyyMMdd|T|A#B".
			return License.Join(new string[] {
				this.ProductName ?? String.Empty,
				this.SerialNumber,
				this.ExpirationDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),
				this.LicensedTo,
				License.Join("#", "&hs;", this.LicensedServers) });
        }

		public string ToEncryptedString()
		{
			// get simple text then encrypt it 
			string text = ERPConnect.Obfuscation.ObfuscateMore(this.ToString());
			// Base64 output contains only letters, digits, '+', '/' and '=', so ToEncryptedXml can
			// embed it without XML escaping.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		public string ToEncryptedXml()
		{
			return String.Format("<License>{0}</License>", this.ToEncryptedString());
		}

		// private helpers
        private void Update(string productName, string serialNumber, DateTime expirationDate, string licensedTo, string[] licensedServers)
        {
			// Empty strings and a MinValue date raise ArgumentNullException; a null server list
			// becomes an empty array, so LicensedServers is never null.
			if(String.IsNullOrEmpty(productName))
				throw new ArgumentNullException("productName");
			if(String.IsNullOrEmpty(serialNumber))
				throw new ArgumentNullException("serialNumber");
			if(expirationDate == DateTime.MinValue)
				throw new ArgumentNullException("expirationDate");
			if(String.IsNullOrEmpty(licensedTo))
				throw new ArgumentNullException("licensedTo");
			if(licensedServers == null)
				licensedServers = new string[0];

			this.ProductName = productName;
			this.SerialNumber = serialNumber;
			this.ExpirationDate = expirationDate;
			this.LicensedTo = licensedTo;
			this.LicensedServers = licensedServers;
        }

        // helpers
		public static string Join(string[] text)
		{
			return License.Join("|", "&ts;", text);
		}

        /// <summary>
        /// Each element's delimiter occurrences are replaced first so Split can restore them, e.g.
        /// Join("|","&amp;ts;",["a|b","c"]) gives "a&amp;ts;b|c"; null elements become empty.
        /// </summary>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            StringBuilder result = new StringBuilder();
            for(int i = 0; i < text.Length; i++)
            {
				result.Append((text[i] ?? String.Empty).Replace(delimiter, replacement));
                // The delimiter goes only between elements, never after the last.
                if(i + 1 < text.Length)
                    result.Append(delimiter);
            }
            return result.ToString();
        }

		public static string[] Split(string text)
		{
			return License.Split("|", "&ts;", text);
		}

        /// <summary>
        /// Splits and restores escaped delimiters; null or empty text gives an empty array, so a
        /// single empty element does not round-trip.
        /// </summary>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            if(String.IsNullOrEmpty(text))
                return new string[0];
            // StringSplitOptions.None keeps empty fields so the five positions of a license line
            // stay aligned.
            string[] splitted = text.Split(new string[] { delimiter }, StringSplitOptions.None);
            for(int i = 0; i < splitted.Length; i++)
            {
                splitted[i] = splitted[i].Replace(replacement, delimiter);
            }
            return splitted;
        }
	}
}
