/*
 * Exception type that carries only a message, passed on to the base Exception.
 */
using System;

namespace ERPConnectServices.NintexWorkflowActions.Common
{
    class ECSNintexException : Exception
    {
        public ECSNintexException(string message)
            : base (message) {}
    }
}
