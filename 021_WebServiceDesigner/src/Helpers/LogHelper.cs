using System;
using System.Diagnostics;
using WebServiceDesigner.Resources;

namespace WebServiceDesigner.Helpers
{
	/// <summary>
	/// Writes errors to the application event log; failures to log are swallowed.
	/// </summary>
	internal static class LogHelper
	{
		public static void Error(Exception error)
		{
			if (error == null)
				return;
			try
			{
				string source = StringTable.ApplicationTitle;
				if (!EventLog.SourceExists(source))
					EventLog.CreateEventSource(source, "Application");
				EventLog.WriteEntry(source, error.ToString(), EventLogEntryType.Error);
			}
			catch
			{
			}
		}
	}
}
