/*
 * Exception type for XQL failures; the format overload builds its message with string.Format and
 * passes it to the message constructor.
 */
using System;

namespace ERPConnectServices.XtractQL
{
    /// <summary>
    /// XQL Exception
    /// </summary>
    [Serializable]
    sealed class XQLException : Exception
    {
        public XQLException()
        {
        }

        public XQLException(string message) : base(message)
        {
        }

        public XQLException(string format, params object[] arg) : this(string.Format(format, arg))
        {
        }

        public XQLException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
