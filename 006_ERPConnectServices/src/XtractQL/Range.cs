/*
 * Holds one selection condition: an include or exclude sign, a comparison option from the listed
 * operator codes, and low and high values kept as strings.
 */
using System;
using System.Diagnostics;

namespace ERPConnectServices.XtractQL
{
	[DebuggerDisplay("Sign = {Sign}, Option {Option}, LowValue = {LowValue}, HighValue = {HighValue}")]
	internal class Range
	{
		public enum Signs { Include, Exclude, Unknown }
		public enum Options { EQ, NE, GT, LT, GE, LE, BT, MP, Unknown }
		
		public Range.Signs Sign;
		public Range.Options Option;
		public string LowValue;
		public string HighValue;

		/// <summary>
		/// Starts with Unknown sign and option and with empty, not null, values.
		/// </summary>
		public Range()
		{
			Sign = Range.Signs.Unknown;
			Option = Range.Options.Unknown;
			LowValue = string.Empty;
			HighValue = string.Empty;
		}

		public Range(Range.Signs sign, Range.Options option, string lowValue, string highValue)
		{
			Sign = sign;
			Option = option;
			LowValue = lowValue;
			HighValue = highValue;
		}
	}
}
