using System;
using System.Globalization;
using System.Text;
using ERPConnect;

namespace ERPConnectServices.Licensing
{
    internal sealed class License : IEquatable<License>
    {
        #region Constants
        public const string ProductNameERPConnectServices = "ERPConnect Services";
        #endregion Constants

        #region Properties
        /// <summary>
        /// Gets the licensed product name.
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Gets te expiration date.
        /// </summary>
        public DateTime ExpirationDate { get; private set; }
        
        /// <summary>
        /// Gets te expiration date as string (yyyy-MM-dd).
        /// </summary>
        public string ExpirationDateAsString
        {
            get
            {
                return this.ExpirationDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the licensed person or company name.
        /// </summary>
        public string LicensedTo { get; private set; }

        /// <summary>
        /// Gets the licensed servers.
        /// </summary>
        public string[] LicensedServers { get; private set; }

        /// <summary>
        /// Gets the licensed servers joined by semicolon.
        /// </summary>
        public string LicensedServersAsString
        {
            get
            {
                return string.Join(", ", this.LicensedServers).TrimStart(new[] { '~', ',' });
            }
        }
        #endregion Properties

        #region Public Methods

                /// <summary>
        /// Gets a value indicating whether the current license is trail.
        /// </summary>
        public bool IsTrail
        {
            get
            {
                return this.SerialNumber == "Demo";
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current license is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Check if product name, serial number and license to text is set
                return !string.IsNullOrEmpty(this.ProductName)
                    && !string.IsNullOrEmpty(this.SerialNumber)
                    && !string.IsNullOrEmpty(this.LicensedTo);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current license is expired.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                return this.ExpirationDate < DateTime.Today;
            }
        }
        #endregion Public Methods

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the License class.
        /// </summary>
        /// <param name="productName">ProductName.</param>
        /// <param name="serialNumber">Serial number.</param>
        /// <param name="expirationDate">Expiration date.</param>
        /// <param name="licensedTo">Licensed value.</param>
        /// <param name="licensedServers">Licensed server value.</param>
        public License(string productName, string serialNumber, DateTime expirationDate, string licensedTo, string[] licensedServers)
        {
            this.Update(productName, serialNumber, expirationDate, licensedTo, licensedServers);
        }

        /// <summary>
        /// Initializes a new instance of the License class.
        /// </summary>
        /// <param name="encryptedText">Encrypted license text.</param>
        public License(string encryptedText)
        {
            try
            {
                // Decrypt license text
                byte[] bytes = Convert.FromBase64String(encryptedText);
                string[] parts = Split(Obfuscation.DeobfuscateMore(Encoding.UTF8.GetString(bytes)));

                // Set license data
                if (parts.Length != 5)
                {
                    throw new ArgumentException("License data length is not valid.");
                }
                this.Update(
                    parts[0],
                    parts[1],
                    DateTime.ParseExact(parts[2], "yyyyMMdd", CultureInfo.InvariantCulture),
                    parts[3],
                    Split("#", "&hs;", parts[4]));
            }
            catch (Exception ex)
            {
                throw new OperationCanceledException("Encrypted license data are not valid.", ex);
            }
        }
        #endregion Constructors

        #region Equality Implementation
        /// <summary>
        /// Returns a value indicating whether current instance is equal to the specified object.
        /// </summary>
        /// <param name="other">Other object.</param>
        /// <returns>Value indicating weather both objects are equal.</returns>
        public bool Equals(License other)
        {
            return this.ToString() == other.ToString();
        }

        /// <summary>
        /// Gets license data as string.
        /// </summary>
        /// <returns>License data as string value.</returns>
        public override string ToString()
        {
            return License.Join(
                new[]
                    {
                        this.ProductName ?? string.Empty,
                        this.SerialNumber,
                        this.ExpirationDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
                        this.LicensedTo,
                        License.Join("#", "&hs;", this.LicensedServers)
                    });
        }
        #endregion Equality Implementation

        public string ToEncryptedString()
        {
            string plainString = Obfuscation.ObfuscateMore(this.ToString());
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainString));
        }

        public string ToEncryptedXml()
        {
            return string.Format("<License>{0}</License>", this.ToEncryptedString());
        }

        #region Private Methods
        /// <summary>
        /// Update(Set) property values
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="serialNumber">Serial number.</param>
        /// <param name="expirationDate">Expiration Date.</param>
        /// <param name="licensedTo">Licensed TO person or comapny.</param>
        /// <param name="licensedServers">Licensed server values.</param>
        private void Update(string productName, string serialNumber, DateTime expirationDate, string licensedTo, string[] licensedServers)
        {
            if (string.IsNullOrEmpty(productName))
            {
                throw new ArgumentNullException("productName");
            }
            if (string.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentNullException("serialNumber");
            }
            if (expirationDate == DateTime.MinValue)
            {
                throw new ArgumentNullException("expirationDate");
            }
            if (string.IsNullOrEmpty(licensedTo))
            {
                throw new ArgumentNullException("licensedTo");
            }
            if (licensedServers == null)
            {
                licensedServers = new string[] { };
            }
            this.ProductName = productName;
            this.SerialNumber = serialNumber;
            this.ExpirationDate = expirationDate;
            this.LicensedTo = licensedTo;
            this.LicensedServers = licensedServers;
        }
        #endregion Private Methods

        #region Allgemein
        public static string Join(string[] text)
        {
            return Join("|", "&ts;", text);
        }

        public static string Join(string delimiter, string replacement, params string[] text)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                result.Append((text[i] ?? string.Empty).Replace(delimiter, replacement));
                if (i + 1 < text.Length)
                {
                    result.Append(delimiter);
                }
            }
            return result.ToString();
        }

        public static string[] Split(string text)
        {
            return Split("|", "&ts;", text);
        }

        public static string[] Split(string delimiter, string replacement, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[] { };
            }
            string[] result = text.Split(new[] { delimiter }, StringSplitOptions.None);
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = result[i].Replace(replacement, delimiter);
            }
            return result;
        }
        #endregion Allgemein
    }
}
