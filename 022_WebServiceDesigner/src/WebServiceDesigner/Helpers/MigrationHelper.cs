using System;

namespace WebServiceDesigner.Helpers
{
    internal class MigrationHelper
    {
        #region Public Methods

        /// <summary>
        /// 2017-07: Migration support for old 4.0 stuff - the data type "Float" can be "Double" or "Single" now...
        /// </summary>
        public static string MigrateFloatToSingle(string dataType)
        {
            // Matching ignores case; any other value, including null, passes through unchanged.
            if (dataType != null && dataType.Equals("Float", StringComparison.OrdinalIgnoreCase))
            {
                return "Single";
            }

            return dataType;
        }

        #endregion
    }
}
