/*
 * Captures how a BackgroundWorker run ended as exactly one of cancelled, failed or succeeded, plus
 * an optional list of protocol lines; callers check Cancelled and OperationFailed, then read a
 * typed value through TryGetResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BCSConnector.Core
{
    internal class ProgressDialogResult
    {
        public object Result
        {
            get;
            private set;
        }
        public bool Cancelled
        {
            get;
            private set;
        }
        public Exception Error
        {
            get;
            private set;
        }
        public List<string> Protocol
        {
            get;
            private set;
        }
        public bool OperationFailed
        {
            get { return Error != null; }
        }

        public ProgressDialogResult(RunWorkerCompletedEventArgs e)
        {
            // Cancellation is checked first, and the early returns leave e.Result unread unless
            // the run finished normally, because RunWorkerCompletedEventArgs.Result throws when
            // Cancelled is set or Error is non-null.
            if (e.Cancelled)
            {
                Cancelled = true;
                return;
            }

            if (e.Error != null)
            {
                Error = e.Error;
                return;
            }

            Result = e.Result;
        }

        public ProgressDialogResult(RunWorkerCompletedEventArgs e, List<string> protocol)
            : this(e)
        {
            // With the one-argument constructor Protocol stays null; here a null list becomes an
            // empty one.
            Protocol = protocol ?? new List<string>();
        }

        public bool TryGetResult<T>(out T typedResult)
        {
            // A null Result fails the is-test, so it yields false and default(T).
            if (Result is T)
            {
                typedResult = ((T)Result);
                return true;
            }

            typedResult = default(T);
            return false;
        }
    }
}
