using System;
using System.Diagnostics;

namespace BCSConnector.Helper
{
    /// <summary>
    /// Class <c>LogHelper</c> contains handy methods to simplify windows OS event and logging methods. 
    /// </summary>
    internal class LogHelper
    {
        #region Class Methods

        /// <summary>
        /// Method logs an error string into the windows application log and exceptions were swallowed.
        /// </summary>
        /// <param name="error">Error message exception</param>
        public static void Error(Exception error)
        {
            if (error != null)
            {
                WriteToLog(error.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Method logs an error string into the windows application log and exceptions were swallowed.
        /// </summary>
        /// <param name="message">Error message string</param>
        public static void Error(string message)
        {
            WriteToLog(message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Method logs a warning string into the windows application log and exceptions were swallowed.
        /// </summary>
        /// <param name="format">String message format</param>
        /// <param name="arg">String parameters</param>
        public static void Warning(string format, params string[] arg)
        {
            Warning(string.Format(format, arg));            
        }

        /// <summary>
        /// Method logs a warning string into the windows application log and exceptions were swallowed.
        /// </summary>
        /// <param name="message">Warning message string</param>
        public static void Warning(string message)
        {
            WriteToLog(message, EventLogEntryType.Warning);
        }

        private static void WriteToLog(string message, EventLogEntryType eventType)
        {
            try
            {
                if (!string.IsNullOrEmpty(message))
                {
                    string eventSourceName = BCSConnector.Resources.StringTable.EventSource;
                    
                    if (!EventLog.SourceExists(eventSourceName))
                    {
                        EventLog.CreateEventSource(eventSourceName, "Application");
                    }

                    EventLog.WriteEntry(eventSourceName, message, eventType);
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
