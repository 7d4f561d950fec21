using System;

namespace BCSConnector.Core
{
    /// <summary>
    /// Tells when a period, counted from creation or the last reset, has passed.
    /// </summary>
    internal class TimeoutHelper
    {
        private readonly TimeSpan _timeout;
        private DateTime _start;

        public TimeoutHelper(TimeSpan timeout)
        {
            _timeout = timeout;
            Reset();
        }

        public bool IsExpired
        {
            get { return DateTime.UtcNow - _start >= _timeout; }
        }

        public void Reset()
        {
            _start = DateTime.UtcNow;
        }
    }
}
