using System;
using System.Diagnostics;

namespace BCSConnector.Core
{
    [DebuggerDisplay("Type = {Type}, Length = {Length}, Decimals = {Decimals}")]
    internal class ABAPType
    {
        public ERPConnect.RFCTYPE Type { get; internal set; }

        public int Length { get; internal set; }

        public int Decimals { get; internal set; }

        public ABAPType(ERPConnect.RFCTYPE type, int length, int decimals)
        {
            Type = type;
            Length = length < 1 ? -1 : length;
            Decimals = decimals < 1 ? 0 : decimals;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ABAPType"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public ABAPType(string value)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");

            var parts = value.Split(',');
            if (parts.Length == 1)
            {
                this.Type = (ERPConnect.RFCTYPE)Enum.Parse(typeof(ERPConnect.RFCTYPE), parts[0]);
                this.Length = -1;
            }
            else if (parts.Length == 3)
            {
                this.Type = (ERPConnect.RFCTYPE)Enum.Parse(typeof(ERPConnect.RFCTYPE), parts[0]);
                this.Length = Convert.ToInt32(parts[1]);
                this.Decimals = Convert.ToInt32(parts[2]);
                if (this.Length < 1)
                    this.Length = -1;
            }
            else
            {
                throw new InvalidOperationException("Format for ABAP type is not valid");
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            if (this.Length == -1)
                return this.Type.ToString();
            else
                return String.Format("{0},{1},{2}", this.Type.ToString(), this.Length, this.Decimals);
        }

        /// <summary>
        /// Creates from ERP type string.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="length">The length.</param>
        /// <param name="decimals">The decimals.</param>
        /// <returns></returns>
        public static ABAPType CreateFromERPType(ERPConnectServices.ERPType type, int length, int decimals)
        {
            return new ABAPType((ERPConnect.RFCTYPE)Enum.Parse(typeof(ERPConnect.RFCTYPE), type.ToString()), length, decimals);
        }
    }
}
