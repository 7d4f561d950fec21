using Newtonsoft.Json.Converters;
using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Custom converter for <see cref="ERPDataColumn"/> objects.
    /// </summary>
    internal class ERPDataColumnCreationConverter : CustomCreationConverter<ERPDataColumn>
    {
        public override ERPDataColumn Create(Type objectType)
        {
            // The placeholder name only satisfies the constructor; the real column name is filled
            // in from the JSON afterwards.
            return new ERPDataColumn("C");
        }
    }
}
