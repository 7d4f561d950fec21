using System;

namespace BCSConnector
{
    /// <summary>
    /// The BDC model holds a value the connector cannot use.
    /// </summary>
    internal class ModelException : Exception
    {
        public ModelException(string message)
            : base(message)
        {
        }

        public ModelException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }
    }
}
