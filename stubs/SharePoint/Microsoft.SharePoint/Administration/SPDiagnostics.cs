// Stand-in for SharePoint's unified logging (ULS). A trace or event whose severity is within its
// category's level is written as one line "area<TAB>category<TAB>severity<TAB>message" to
// System.Diagnostics.Trace, so any trace listener (MONO_TRACE_LISTENER, a test's own) sees it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    /// <summary>
    /// Ordered from most to least severe; a category logs what is at or above its level.
    /// </summary>
    public enum TraceSeverity
    {
        /// <summary>
        /// SharePoint's TraceSeverity also has Monitorable, High and VerboseEx; this stub has only
        /// these four.
        /// </summary>
        None = 0,
        Unexpected = 10,
        Medium = 50,
        Verbose = 100
    }

    public enum EventSeverity
    {
        None = 0,
        Error = 40,
        Information = 80
    }

    public class SPDiagnosticsCategory
    {
        public SPDiagnosticsCategory(string name, TraceSeverity traceDefault, EventSeverity eventDefault)
        {
            Name = name;
            TraceSeverity = traceDefault;
            EventSeverity = eventDefault;
        }

        /// <summary>
        /// The localized name, ids and the hidden and enabled flags are dropped here, whereas
        /// SharePoint keeps them on the category.
        /// </summary>
        public SPDiagnosticsCategory(string name, string localizedName, TraceSeverity traceSeverity, EventSeverity eventSeverity, uint messageId, ulong categoryId, bool hidden, bool enabled)
            : this(name, traceSeverity, eventSeverity)
        {
        }

        public string Name { get; private set; }

        public TraceSeverity TraceSeverity { get; set; }

        public EventSeverity EventSeverity { get; set; }

        public SPDiagnosticsArea Area { get; internal set; }
    }

    public class SPDiagnosticsArea
    {
        private readonly List<SPDiagnosticsCategory> _categories;

        public SPDiagnosticsArea(string name, IEnumerable<SPDiagnosticsCategory> categories)
            : this(name, 0, 0, false, categories)
        {
        }

        /// <summary>
        /// The message id, area id and hidden flag are ignored here, unlike SharePoint, which keeps
        /// them on the area.
        /// </summary>
        public SPDiagnosticsArea(string name, uint messageId, uint areaId, bool hidden, IEnumerable<SPDiagnosticsCategory> categories)
        {
            Name = name;
            _categories = categories.ToList();
            foreach (var category in _categories)
                category.Area = this;
        }

        public string Name { get; private set; }

        public NamedList<SPDiagnosticsCategory> Categories
        {
            get { return new NamedList<SPDiagnosticsCategory>(_categories, c => c.Name); }
        }
    }

    /// <summary>
    /// A list looked up by name; an unknown name gives null.
    /// </summary>
    public sealed class NamedList<T> : List<T> where T : class
    {
        private readonly Func<T, string> _name;

        internal NamedList(IEnumerable<T> items, Func<T, string> name)
            : base(items)
        {
            _name = name;
        }

        public T this[string name]
        {
            get { return this.FirstOrDefault(item => string.Equals(_name(item), name, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public abstract class SPDiagnosticsServiceBase : SPService
    {
        protected SPDiagnosticsServiceBase()
        {
        }

        protected SPDiagnosticsServiceBase(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        protected abstract IEnumerable<SPDiagnosticsArea> ProvideAreas();

        public NamedList<SPDiagnosticsArea> Areas
        {
            get { return new NamedList<SPDiagnosticsArea>(ProvideAreas(), a => a.Name); }
        }

        public void WriteTrace(uint id, SPDiagnosticsCategory category, TraceSeverity severity, string output, params object[] data)
        {
            if (severity <= category.TraceSeverity)
                Write(category, severity.ToString(), output, data);
        }

        public void WriteEvent(ushort id, SPDiagnosticsCategory category, EventSeverity severity, string output, params object[] data)
        {
            if (severity <= category.EventSeverity)
                Write(category, severity.ToString(), output, data);
        }

        private static void Write(SPDiagnosticsCategory category, string severity, string output, object[] data)
        {
            string message = data != null && data.Length > 0 ? string.Format(CultureInfo.InvariantCulture, output, data) : output;
            Trace.WriteLine(string.Join("\t", category.Area == null ? string.Empty : category.Area.Name, category.Name, severity, message));
        }
    }

    public sealed class SPDiagnosticsService : SPDiagnosticsServiceBase
    {
        public SPDiagnosticsService()
        {
        }

        /// <summary>
        /// The farm's own diagnostics service, used for categories of no registered area.
        /// </summary>
        public static SPDiagnosticsService Local
        {
            get { return SPFarm.Local.Services.GetValue<SPDiagnosticsService>() ?? new SPDiagnosticsService(); }
        }

        protected override IEnumerable<SPDiagnosticsArea> ProvideAreas()
        {
            // SharePoint's farm diagnostics service lists its built-in areas; this stub gives
            // none, so Areas is always empty.
            return new SPDiagnosticsArea[0];
        }
    }
}
