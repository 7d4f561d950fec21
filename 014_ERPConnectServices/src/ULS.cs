/*
 * Registers a ULS diagnostics service with one area holding one category, and writes error
 * messages to it. The service object is created on first use of Current and bound to the local
 * farm. WriteError looks up the category by the two public names and traces at Unexpected severity
 * under elevated privileges.
 */
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace ERPConnectServices
{
    /// <summary>
    /// ERPConnect Services ULS Logging
    /// </summary>
    internal class ULS : SPDiagnosticsServiceBase
    {
        /// <summary>
        /// The same fields name the area and category in ProvideAreas and in the lookup in
        /// WriteError.
        /// </summary>
        public static string ERPConnectServicesAreaName = "ERPConnect Services";
        public static string ERPConnectServicesCategory = "ERPConnect Services";

        private static ULS _current;

        public static ULS Current
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_current == null)
                {
                    _current = new ULS();
                }
                return _current;
            }
        }

        private ULS()
            : base("ERPConnect Services Logging Service", SPFarm.Local)
        {
        }

        /// <summary>
        /// Provides the areas.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<SPDiagnosticsArea> ProvideAreas()
        {
            // The single category defaults to Unexpected trace severity and Error event severity.
            List<SPDiagnosticsArea> areas = new List<SPDiagnosticsArea>
            {
                new SPDiagnosticsArea(ERPConnectServicesAreaName, new List<SPDiagnosticsCategory>
                {
                    new SPDiagnosticsCategory(ERPConnectServicesCategory, TraceSeverity.Unexpected, EventSeverity.Error),
                })
            };
            return areas;
        }

        /// <summary>
        /// Writes an error.
        /// </summary>
        /// <param name="error">The error.</param>
        public static void WriteError(Exception error)
        {
            // ToString includes the exception type, message and stack trace.
            WriteError(error.ToString());
        }

        /// <summary>
        /// Writes an error.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public static void WriteError(string errorMessage)
        {
            // The trace is written under elevated privileges.
            SPSecurity.RunWithElevatedPrivileges(
                delegate()
                {
                    SPDiagnosticsCategory category = Current.Areas[ERPConnectServicesAreaName].Categories[ERPConnectServicesCategory];
                    // Event id 0 is used for every message.
                    Current.WriteTrace(0, category, TraceSeverity.Unexpected, errorMessage);
                }
            );
        }
    }
}
