/*
 * Defines the exception type the XQL reader throws for bad SELECT names, unknown fields, missing
 * RETVAL data and wrapped execution failures.
 */
using System;

namespace ERPConnectServices
{
    /// <summary>
    /// XQLException is the exception that is thrown 
    /// when a database error occurs
    /// </summary>
    [Serializable]
    public sealed class XQLException : Exception
    {
        public XQLException()
        {
        }
        
        public XQLException(String message) : base(message)
        {
        }

        /// <summary>
        /// Formats with string.Format, so ("Field {0}", "X") gives "Field X"; a call with a string
        /// and an Exception binds to the inner-exception constructor instead.
        /// </summary>
        public XQLException(String format, params object[] arg) : this(string.Format(format, arg))
        {
        }

        public XQLException(String message, Exception innerException) : base(message, innerException)
        {
        }

        internal static XQLException CreateNotSupportedException()
        {
            return new XQLException("The method or operation is not supported");
        }
    }
}
