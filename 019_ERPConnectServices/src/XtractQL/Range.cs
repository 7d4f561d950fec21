/*
 * Holds one selection criterion as a sign, a comparison option, and a low and a high value. The
 * Options names match the Value strings the lexer gives comparison symbols, e.g. "EQ" or "NE". The
 * parameterless constructor marks both enums Unknown and sets both values to empty strings.
 */
using System;

namespace ERPConnectServices.XtractQL
{
    [System.Diagnostics.DebuggerDisplay("Sign = {Sign}, Option {Option}, LowValue = {LowValue}, HighValue = {HighValue}")]
    class Range
    {
        public enum Signs { Include, Exclude, Unknown};
        public enum Options { EQ, NE, GT, LT, GE, LE, BT, MP, Unknown };

        public Signs Sign;
        public Options Option;
        public string LowValue;
        public string HighValue;

        public Range()
        {
            this.Sign = Signs.Unknown;
            this.Option = Options.Unknown;
            this.LowValue = string.Empty;
            this.HighValue = string.Empty;
        }

        public Range(Signs sign, Options option, string lowValue, string highValue)
        {
            this.Sign = sign;
            this.Option = option;
            this.LowValue = lowValue;
            this.HighValue = highValue;
        }
    }
}
