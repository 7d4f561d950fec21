// Stands in for the SAP RFC library (ERPConnect45): the small types around the connection.
// LIC records the key and checks nothing; Obfuscation is a reversible encoding of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ERPConnect
{
    /// <summary>The base of the library's collections: the library fills them, callers enumerate them.</summary>
    public abstract class ItemCollection<T> : IEnumerable<T>
    {
        internal readonly List<T> Items = new List<T>();

        internal void Add(T item)
        {
            Items.Add(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>An error reported by the SAP system or by the RFC layer.</summary>
    public class ERPException : Exception
    {
        public ERPException(string message) : base(message) { }

        public ERPException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>The library's licence: the key is only recorded.</summary>
    public static class LIC
    {
        internal static string Key { get; private set; }

        public static void SetLic(string key)
        {
            Key = key;
        }
    }

    /// <summary>
    /// Hides stored passwords from a casual reader: the text's UTF-8 bytes are XOR-ed with a running
    /// key and written as hexadecimal digits after a marker, so that the result holds no character that
    /// a connection string treats as a separator. Text without the marker is returned unchanged by
    /// DeobfuscateMore, and text that already carries it is returned unchanged by ObfuscateMore.
    /// </summary>
    public static class Obfuscation
    {
        private const string Marker = "~ob~";

        public static string ObfuscateMore(string text)
        {
            if (string.IsNullOrEmpty(text) || text.StartsWith(Marker, StringComparison.Ordinal))
                return text;
            return Marker + BitConverter.ToString(Mix(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
        }

        public static string DeobfuscateMore(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.StartsWith(Marker, StringComparison.Ordinal))
                return text;
            try
            {
                string hex = text.Substring(Marker.Length);
                byte[] bytes = new byte[hex.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
                return Encoding.UTF8.GetString(Mix(bytes));
            }
            catch (FormatException)
            {
                return text;
            }
        }

        private static byte[] Mix(byte[] bytes)
        {
            byte key = 0x5A;
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= key;
                key = (byte)(key * 31 + 17);
            }
            return bytes;
        }
    }

    /// <summary>Date conversions between .NET and the ABAP formats.</summary>
    public static class ConversionUtils
    {
        public static string NetDate2SAPDate(DateTime date)
        {
            return date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public enum ClientProtocol
    {
        NWRFC
    }

    public enum SNCMechanism
    {
        GSS_API
    }

    public enum SNCQualityOfProtection
    {
        Authentication_Confidentiality_Integrity_Max
    }

    /// <summary>Secure Network Communication settings of a connection.</summary>
    public class SNCSettings
    {
        public bool Enabled { get; set; }

        public SNCMechanism Mechanism { get; set; }

        public string PartnerName { get; set; }

        public SNCQualityOfProtection QualityOfProtection { get; set; }
    }
}
