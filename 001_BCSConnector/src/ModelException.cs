using System;

namespace BCSConnector
{
    /// <summary>
    /// The BDC model holds a value the connector cannot use, or the designer's model cannot be
    /// written to or read from the BDC catalog as it stands (the designer links this file).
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

        public ModelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
