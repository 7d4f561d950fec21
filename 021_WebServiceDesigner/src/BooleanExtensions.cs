/*
 * Runs an action only when both the value and an extra condition are true, and returns the
 * original value either way.
 */
using System;

namespace WebServiceDesigner
{
	internal static class BooleanExtensions
	{
		public static bool RunIfTrue(this bool value, Action action)
		{
			return RunIfTrue(value, true, action);
		}

		public static bool RunIfTrue(this bool value, bool condition, Action action)
		{
			if (value && condition)
				action?.Invoke();

			return value;
		}
	}
}
