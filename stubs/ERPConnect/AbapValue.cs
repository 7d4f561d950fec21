// Stands in for the SAP RFC library (ERPConnect45): how ABAP values appear in .NET. CHAR, NUM,
// DATE (yyyyMMdd), TIME (HHmmss) and STRING are strings; INT, INT1 and INT2 are int; FLOAT is
// double; BCD is decimal; BYTE and XSTRING are byte arrays.
using System;
using System.Globalization;

namespace ERPConnect
{
    internal static class AbapValue
    {
        public static Type ClrType(RFCTYPE type)
        {
            switch (type)
            {
                case RFCTYPE.INT:
                case RFCTYPE.INT1:
                case RFCTYPE.INT2:
                    return typeof(int);
                case RFCTYPE.FLOAT:
                    return typeof(double);
                case RFCTYPE.BCD:
                    return typeof(decimal);
                case RFCTYPE.BYTE:
                case RFCTYPE.XSTRING:
                    return typeof(byte[]);
                default:
                    return typeof(string);
            }
        }

        public static object Initial(RFCTYPE type, int length)
        {
            switch (type)
            {
                case RFCTYPE.NUM: return new string('0', length);
                case RFCTYPE.DATE: return "00000000";
                case RFCTYPE.TIME: return "000000";
                case RFCTYPE.INT:
                case RFCTYPE.INT1:
                case RFCTYPE.INT2: return 0;
                case RFCTYPE.FLOAT: return 0d;
                case RFCTYPE.BCD: return 0m;
                case RFCTYPE.BYTE:
                case RFCTYPE.XSTRING: return new byte[0];
                default: return string.Empty;
            }
        }

        /// <summary>Converts a value to the .NET form of the ABAP type; a value that does not fit throws.</summary>
        public static object Convert(string name, RFCTYPE type, int length, int decimals, object value)
        {
            if (value == null || value is DBNull)
                return Initial(type, length);
            CultureInfo invariant = CultureInfo.InvariantCulture;
            try
            {
                switch (type)
                {
                    case RFCTYPE.INT:
                    case RFCTYPE.INT1:
                    case RFCTYPE.INT2:
                        // INT, INT1 and INT2 all accept any value that fits an Int32 here, while
                        // in ABAP an INT1 field holds only 0 to 255 and an INT2 field only -32768
                        // to 32767.
                        return value is string && ((string)value).Trim().Length == 0 ? 0 : System.Convert.ToInt32(value, invariant);
                    case RFCTYPE.FLOAT:
                        return value is string && ((string)value).Trim().Length == 0 ? 0d : System.Convert.ToDouble(value, invariant);
                    case RFCTYPE.BCD:
                        return value is string && ((string)value).Trim().Length == 0 ? 0m : Math.Round(System.Convert.ToDecimal(value, invariant), decimals);
                    case RFCTYPE.BYTE:
                    case RFCTYPE.XSTRING:
                        return value is byte[] ? value : System.Convert.FromBase64String(value.ToString());
                    case RFCTYPE.DATE:
                        return value is DateTime ? ((DateTime)value).ToString("yyyyMMdd", invariant) : value.ToString();
                    case RFCTYPE.TIME:
                        return value is DateTime ? ((DateTime)value).ToString("HHmmss", invariant) : value.ToString();
                    case RFCTYPE.NUM:
                        string digits = System.Convert.ToString(value, invariant).Trim();
                        // A value with more digits than the length is kept whole, and characters
                        // other than digits are not removed, whereas ABAP's conversion to NUMC
                        // keeps only the digits, right-aligned, and cuts off leading digits that
                        // do not fit.
                        return digits.Length < length ? digits.PadLeft(length, '0') : digits;
                    default:
                        return System.Convert.ToString(value, invariant);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                throw new ERPException("Value '" + value + "' does not fit field " + name + " of type " + type + ".", ex);
            }
        }

        /// <summary>The value as RFC_READ_TABLE writes it into a line: text, numbers in invariant form.</summary>
        public static string ToText(object value)
        {
            if (value is byte[])
                return System.Convert.ToBase64String((byte[])value);
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
