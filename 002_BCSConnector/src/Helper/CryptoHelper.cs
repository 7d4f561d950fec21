/*
 * Encrypts and decrypts strings with AES, using a key derived through Rfc2898DeriveBytes from a
 * fixed password and salt, so both directions compute the same 16-byte key. Encrypt writes a
 * 4-byte IV length, the IV and then the ciphertext into one buffer, Base64-encodes it and prefixes
 * "#". Decrypt reverses these steps: it strips the marker, decodes, reads the IV back through
 * ReadByteArray and decrypts the rest.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BCSConnector.Helper
{
    /// <summary>
    /// Class <c>CryptoHelper</c> contains handy methods to simplify encrypt and decrypt methods. 
    /// </summary>
    internal class CryptoHelper
    {
        #region Class Methods

        /// <summary>
        /// Method encrypts a value.
        /// </summary>
        /// <param name="text">The value to encrypt</param>
        /// <returns>The encrypted value</returns>
        public static string Encrypt(string text)
        {
            var ms = new MemoryStream();

            using (Aes aes = new AesManaged())
            {
                var rfc = new Rfc2898DeriveBytes("PLACEHOLDER_PASSWORD", Encoding.UTF8.GetBytes("PLACEHOLDER_SALT"));
                // Taking 16 bytes selects AES-128; Decrypt must take the same count from an
                // identically built deriver or the keys will not match.
                aes.Key = rfc.GetBytes(16);

                // The IV is the one AesManaged generated on construction; its length is stored
                // first so ReadByteArray can size the buffer, e.g. a 16-byte IV gives a 20-byte
                // header.
                ms.Write(BitConverter.GetBytes(aes.IV.Length), 0, 4);
                ms.Write(aes.IV, 0, aes.IV.Length);

                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var buffer = Encoding.UTF8.GetBytes(text);
                    cs.Write(buffer, 0, buffer.Length);
                    // FlushFinalBlock writes the padded last block; ms.ToArray still works after
                    // the CryptoStream closes ms.
                    cs.FlushFinalBlock();
                }
            }

            return ("#" + Convert.ToBase64String(ms.ToArray()));
        }

        /// <summary>
        /// Method decrypts a value.
        /// </summary>
        /// <param name="encryptedText">The value to decrypt</param>
        /// <returns>The decrypted value</returns>
        public static string Decrypt(string encryptedText)
        {
            // Values without the marker are treated as plain text and returned unchanged.
            if (!encryptedText.StartsWith("#")) return encryptedText;

            var ms = new MemoryStream(Convert.FromBase64String(encryptedText.Substring(1)));

            using (Aes aes = new AesManaged())
            {
                var rfc = new Rfc2898DeriveBytes("PLACEHOLDER_PASSWORD", Encoding.UTF8.GetBytes("PLACEHOLDER_SALT"));

                aes.Key = rfc.GetBytes(16);

                // This must run before CreateDecryptor; it also moves ms past the header so the
                // CryptoStream reads only ciphertext.
                aes.IV = ReadByteArray(ms);

                var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read);
                var sr = new StreamReader(cs, Encoding.UTF8);

                try
                {
                    var decrypted = sr.ReadToEnd();

                    sr.Dispose();
                    cs.Dispose();

                    return decrypted;
                }
                catch
                {
                    // Any decryption failure, such as bad padding, yields an empty string instead
                    // of an exception.
                    return (string.Empty);
                }
            }
        }

        // This method is used for the decryption of the password  
        private static byte[] ReadByteArray(Stream s)
        {
            byte[] rawLength = new byte[sizeof(int)];

            // A short read here means the data is too short to hold the length prefix.
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new System.InvalidOperationException("Stream did not contain properly formatted byte array");
            }

            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];

            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new System.InvalidOperationException("Could not read byte array");
            }
            
            return buffer;
        }

        #endregion
    }
}
