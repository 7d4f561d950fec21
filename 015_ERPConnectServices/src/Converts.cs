/*
 * Maps ERPType values to the CLR types that carry them, and turns hex text into bytes.
 * HexEncodingGetBytes keeps only the characters HexEncodingIsHexDigit accepts, drops a trailing
 * unpaired digit, then parses each digit pair through HexEncodingHexToByte, counting every dropped
 * character in discarded.
 */
namespace ERPConnectServices
{
    using System;
    using System.Globalization;

    internal static class Converts
    {
        public static Type ERPTypeToSystemType(ERPType type)
        {
            // Character-like types, DATE, TIME and NUM included, come back as string; any value
            // not listed throws.
            switch (type)
            {
                case ERPType.CHAR:
                case ERPType.DATE:
                case ERPType.TIME:
                case ERPType.BYTE:
                case ERPType.NUM:
                    return typeof(string);
                case ERPType.INT:
                case ERPType.INT2:
                    return typeof(int);
                case ERPType.INT1:
                    return typeof(byte);
                case ERPType.BCD:
                    return typeof(decimal);
                case ERPType.FLOAT:
                    return typeof(double);
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

		public static byte[] HexEncodingGetBytes(string hexString, out int discarded)
		{
			discarded = 0;
			string newString = String.Empty;
			char c;
			for (int i = 0; i < hexString.Length; i++)
			{
			c = hexString[i];
				if (HexEncodingIsHexDigit(c))
					newString += c.ToString();
				else
					discarded++;
			}

			// An odd digit has no partner, so it is dropped. Example: "a1-b" keeps "a1b"
			// (discarded 1), then trims to "a1" (discarded 2) and returns one byte, 0xA1.
			if (newString.Length % 2 != 0)
			{
				discarded++;
				newString = newString.Substring(0, newString.Length - 1);
			}

			byte[] bytes = new byte[newString.Length / 2];
			int newStringIndex = 0;
			for (int i = 0; i < bytes.Length; i++)
			{
				string hex = new String(new Char[] { newString[newStringIndex], newString[newStringIndex + 1] });
				bytes[i] = HexEncodingHexToByte(hex);
				newStringIndex += 2;
			}
			return bytes;
		}

		public static bool HexEncodingIsHexDigit(char c)
		{
			int numChar;
			int numA = Convert.ToInt32('A');
			int num0 = Convert.ToInt32('0');
			// Uppercasing first lets 'a' to 'f' pass the 'A' to 'F' range test.
			c = Char.ToUpper(c);
			numChar = Convert.ToInt32(c);
			if (numChar >= numA && numChar < (numA + 6))
				return true;
			if (numChar >= num0 && numChar < (num0 + 10))
				return true;
			return false;
		}

		private static byte HexEncodingHexToByte(string hex)
		{
			if (hex.Length > 2 || hex.Length <= 0)
				throw new ArgumentException("hex must be 1 or 2 characters in length");
			byte newByte = byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
			return newByte;
		}
    }
}
