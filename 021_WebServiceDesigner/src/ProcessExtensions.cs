using System.Diagnostics;
using System.Threading.Tasks;

namespace WebServiceDesigner
{
	internal static class ProcessExtensions
	{
		/// <summary>
		/// The task completes when Exited fires. It never faults or cancels.
		/// </summary>
		public static Task WaitForExitAsync(this Process process)
		{
			process.ThrowIfNull("process");

			var tcs = new TaskCompletionSource<object>();
			// Exited is raised only when EnableRaisingEvents is true.
			process.EnableRaisingEvents = true;
			process.Exited += (sender, args) => tcs.SetResult(null);

			return tcs.Task;
		}
	}
}
