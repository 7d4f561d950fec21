/*
 * Registers a farm-level diagnostics service with one area and one category, and offers static
 * helpers that write trace and event log entries under them. The helpers find the registered
 * instance through Local. When it is not registered, they fall back to the built-in
 * SPDiagnosticsService with a category built on the spot. Any error while writing is swallowed, so
 * logging does not throw into callers. The format overloads call string.Format before that guard,
 * so a malformed format string does throw.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    [System.Runtime.InteropServices.GuidAttribute("4EAB6D7C-2500-4198-8567-5BB83CEE3EDD")]
    public class LoggingService : SPDiagnosticsServiceBase
    {
        #region Statics
        /// <summary>
        /// Looks the instance up by DefaultName among the local farm's services; it is null until
        /// the service has been registered in the farm.
        /// </summary>
        public static LoggingService Local
        {
            get
            {
                return SPFarm.Local.Services.GetValue<LoggingService>(DefaultName);
            }
        }

        public static string DefaultName
        {
            get
            {
                return "ERPConnect Services Logging Service";
            }
        }

        public static string AreaName
        {
            get
            {
                return "ERPConnect Services";
            }
        }

        public static class Categories
        {
            public static string ERPConnectServices = "Service Application";
        }
        #endregion Statics

        #region Constructors
        /// <summary>
        /// Registers under DefaultName, the same name Local looks up, so the two must stay
        /// identical.
        /// </summary>
        public LoggingService() 
            : base(DefaultName, SPFarm.Local) { }
        #endregion Constructors

        #region Overrides
        /// <summary>
        /// Supplies the single area named AreaName with its one category. The write methods that
        /// take a category name look that name up in this area.
        /// </summary>
        protected override IEnumerable<SPDiagnosticsArea> ProvideAreas()
        {
            List<SPDiagnosticsArea> areas = new List<SPDiagnosticsArea>
            {
                new SPDiagnosticsArea(
                    AreaName,
                    0,
                    0,
                    false,
                    new List<SPDiagnosticsCategory>
                    {
                        new SPDiagnosticsCategory(
                            Categories.ERPConnectServices,
                            null,
                            TraceSeverity.Medium,
                            EventSeverity.Information,
                            0,
                            0,
                            false,
                            true)
                    })
            };

            return areas;
        }
        #endregion Overrides

        /// <summary>
        /// Formats first and then writes under the default category. For example, format 'Copied
        /// {0}' with arg 'x' logs 'Copied x'.
        /// </summary>
        public static void WriteTrace(TraceSeverity traceSeverity, string format, params string[] arg)
        {
            WriteTrace(Categories.ERPConnectServices, traceSeverity, string.Format(format, arg));
        }

        public static void WriteTrace(string categoryName, TraceSeverity traceSeverity, string format, params string[] arg)
        {
            WriteTrace(categoryName, traceSeverity, string.Format(format, arg));
        }

        public static void WriteTrace(TraceSeverity traceSeverity, string message)
        {
            WriteTrace(Categories.ERPConnectServices, traceSeverity, message);
        }

        /// <summary>
        /// Null or empty messages are dropped. The registered service writes with id 1 under the
        /// named category of AreaName. Without it, the message goes to SPDiagnosticsService.Local
        /// with id 0 under the default category name, and categoryName is ignored.
        /// </summary>
        public static void WriteTrace(string categoryName, TraceSeverity traceSeverity, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            try
            {
                LoggingService _current = LoggingService.Local;
                if (_current != null)
                {
                    SPDiagnosticsArea area = _current.Areas[LoggingService.AreaName];
                    SPDiagnosticsCategory cat = area.Categories[categoryName];
                    _current.WriteTrace(1, cat, traceSeverity, message);
                }
                else 
                {
                    SPDiagnosticsCategory cat = new SPDiagnosticsCategory(Categories.ERPConnectServices, TraceSeverity.Medium, EventSeverity.Information);
                    SPDiagnosticsService.Local.WriteTrace(0, cat, traceSeverity, message);                    
                }
            }
            catch { }
        }

        public static void WriteEvent(EventSeverity eventSeverity, string format, params string[] arg)
        {
            WriteEvent(Categories.ERPConnectServices, eventSeverity, string.Format(format, arg));
        }

        public static void WriteEvent(string categoryName, EventSeverity eventSeverity, string format, params string[] arg)
        {
            WriteEvent(categoryName, eventSeverity, string.Format(format, arg));
        }
        
        public static void WriteEvent(EventSeverity eventSeverity, string message)
        {
            WriteEvent(Categories.ERPConnectServices, eventSeverity, message);
        }

        /// <summary>
        /// Same flow as the category WriteTrace overload, but writes an event log entry with an
        /// EventSeverity.
        /// </summary>
        public static void WriteEvent(string categoryName, EventSeverity eventSeverity, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            try
            {
                LoggingService _current = LoggingService.Local;
                if (_current != null)
                {
                    SPDiagnosticsArea area = _current.Areas[LoggingService.AreaName];
                    SPDiagnosticsCategory cat = area.Categories[categoryName];
                    _current.WriteEvent(1, cat, eventSeverity, message);
                }
                else 
                {
                    SPDiagnosticsCategory cat = new SPDiagnosticsCategory(Categories.ERPConnectServices, TraceSeverity.Medium, EventSeverity.Information);
                    SPDiagnosticsService.Local.WriteEvent(0, cat, eventSeverity, message);                    
                }
            }
            catch { }
        }
    }
}
