using System;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// Runs an action once when disposed.
	/// </summary>
	internal class DisposableAction : IDisposable
	{
		private Action _action;

		public DisposableAction(Action action)
		{
			_action = action;
		}

		public void Dispose()
		{
			var action = _action;
			_action = null;
			if (action != null) action();
		}
	}
}
