using System;

namespace BCSConnector
{
    /// <summary>
    /// An SAP function cannot serve the method or entity that the designer builds from it.
    /// </summary>
    internal class FunctionException : Exception
    {
        public FunctionException(string message)
            : base(message)
        {
        }

        public FunctionException(string format, object[] args)
            : base(string.Format(format, args))
        {
        }
    }
}
