// Stand-in for SharePoint's exception type.
using System;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// Unlike SharePoint's, this stub has no parameterless constructor.
    /// </summary>
    [Serializable]
    public class SPException : Exception
    {
        public SPException(string message)
            : base(message)
        {
        }

        public SPException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
