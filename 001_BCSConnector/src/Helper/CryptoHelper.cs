/*
 * Turns a string into a Base64 token of AES-encrypted UTF-8 bytes, marked with "#", and back
 * again. Encrypt writes a 4-byte IV length, the IV, then the ciphertext into one stream. Decrypt
 * reads the same layout through ReadByteArray, so both sides must derive the key identically and
 * keep that field order.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BCSConnector.Helper
{
    internal class CryptoHelper
    {
        /// <summary>
        /// Encrypts the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string Encrypt(string text)
        {
            MemoryStream ms = new MemoryStream();
            using (Aes alg = new AesManaged())
            {
                // The 16 derived bytes give a 128-bit key; Decrypt repeats this derivation with
                // the same inputs, so changing either side alone breaks every stored token.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes("PLACEHOLDER_PASSWORD", UTF8Encoding.UTF8.GetBytes("PLACEHOLDER_SALT"));
                alg.Key = pdb.GetBytes(16);
                // The length prefix comes from BitConverter, so its byte order is the machine's;
                // ReadByteArray decodes it with the same converter.
                ms.Write(BitConverter.GetBytes(alg.IV.Length), 0, 4);
                ms.Write(alg.IV, 0, alg.IV.Length);
                using (CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytesEncrypted = UTF8Encoding.UTF8.GetBytes(text);
                    cs.Write(bytesEncrypted, 0, bytesEncrypted.Length);
                    // Writes the final padded block into ms before ToArray reads the stream.
                    cs.FlushFinalBlock();
                }
            }
            // The leading '#' marks the value as encrypted; Decrypt checks for it.
            return "#" + Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Decrypts the specified encrypted text.
        /// </summary>
        /// <param name="encryptedText">The encrypted text.</param>
        /// <returns></returns>
        public static string Decrypt(string encryptedText)
        {
            // Values without the marker are returned unchanged, so plain text passes through; a
            // null argument throws here.
            if (!encryptedText.StartsWith("#"))
                return encryptedText;

            // Base64 decoding and the IV read sit outside the try, so a malformed token throws
            // instead of returning an empty string.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(encryptedText.Substring(1)));
            using (Aes alg = new AesManaged())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes("PLACEHOLDER_PASSWORD", UTF8Encoding.UTF8.GetBytes("PLACEHOLDER_SALT"));
                alg.Key = pdb.GetBytes(16);
                alg.IV = ReadByteArray(ms);
                CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Read);
                StreamReader sr = new StreamReader(cs, UTF8Encoding.UTF8);
                // A wrong key or corrupt ciphertext fails while the reader runs; that failure
                // yields an empty string.
                try
                {
                    string text = sr.ReadToEnd();
                    sr.Dispose();
                    cs.Dispose();
                    return text;
                }
                catch
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Reads the byte array from the given stream.
        /// </summary>
        /// <param name="s">The stream.</param>
        /// <returns>Returns the byte array.</returns>
        private static byte[] ReadByteArray(Stream s)
        {
            byte[] rawLength = new byte[4];
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new InvalidOperationException("Stream did not contain properly formatted byte array");
            }

            // Allocates the IV buffer at the stored length; for tokens made by Encrypt this is the
            // AES block size of 16 bytes.
            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new InvalidOperationException("Could not read byte array");
            }

            return buffer;
        }
    }
}
