using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Runs an action when disposed, so that a using block can end what a call began.
    /// </summary>
    public sealed class DisposableAction : IDisposable
    {
        private Action _action;

        public DisposableAction(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            _action = action;
        }

        /// <summary>
        /// Runs the action once; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            var action = _action;
            _action = null;
            if (action != null)
                action();
        }
    }
}
