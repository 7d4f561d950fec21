using System;
using System.Diagnostics;
using System.Threading;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// A time span that starts when created and tells when it has run out.
	/// </summary>
	internal class Timeout
	{
		private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
		private readonly TimeSpan _duration;

		public Timeout(TimeSpan duration)
		{
			_duration = duration;
		}

		public bool IsExpired
		{
			get { return _stopwatch.Elapsed >= _duration; }
		}

		/// <summary>
		/// Makes the block it wraps last at least the given milliseconds (the rest is waited for on
		/// dispose), so that a progress display does not flicker.
		/// </summary>
		public static IDisposable Wait(int milliseconds)
		{
			var timeout = new Timeout(TimeSpan.FromMilliseconds(milliseconds));
			return new DisposableAction(() =>
			{
				var rest = timeout._duration - timeout._stopwatch.Elapsed;
				if (rest > TimeSpan.Zero) Thread.Sleep(rest);
			});
		}
	}
}
