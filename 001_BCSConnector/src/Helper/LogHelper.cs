using BCSConnector.Resources;
using System;
using System.Diagnostics;

namespace BCSConnector.Helper
{
    internal class LogHelper
    {
        /// <summary>
        /// Writes an exception as an error to the event log.
        /// </summary>
        /// <param name="error">The error.</param>
        public static void Error(Exception error)
        {
            if (error != null)
                WriteToLog(error.ToString(), EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes a string as an error to the event log.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Error(string message)
        {
            WriteToLog(message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes a string as an warning to the event log.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="arg">The arguments.</param>
        public static void Warning(string format, params string[] arg)
        {
            Warning(String.Format(format, arg));
        }

        /// <summary>
        /// Writes a string as an warning to the event log.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Warning(string message)
        {
            WriteToLog(message, EventLogEntryType.Warning);
        }

        /// <summary>
        /// Writes an event to the event log.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="eventType">The event log type.</param>
        private static void WriteToLog(string message, EventLogEntryType eventType)
        {
            try
            {
                if (!String.IsNullOrEmpty(message))
                {
                    string source = StringTable.EventSource;
                    if (!EventLog.SourceExists(source))
                    {
                        EventLog.CreateEventSource(source, "Application");
                    }
                    EventLog.WriteEntry(source, message, eventType);
                }
            }
            catch
            {
            }
        }
    }
}
