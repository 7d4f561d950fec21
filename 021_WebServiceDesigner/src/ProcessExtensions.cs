using System.Diagnostics;
using System.Threading.Tasks;

namespace WebServiceDesigner
{
	internal static class ProcessExtensions
	{
		/// <summary>
		/// The task completes when the process exits. It never faults or cancels.
		/// </summary>
		public static Task WaitForExitAsync(this Process process)
		{
			process.ThrowIfNull("process");

			var tcs = new TaskCompletionSource<object>();
			// Exited is raised only when EnableRaisingEvents is true.
			process.Exited += (sender, args) => tcs.TrySetResult(null);
			process.EnableRaisingEvents = true;
			if (process.HasExited)
				tcs.TrySetResult(null);

			return tcs.Task;
		}
	}
}
