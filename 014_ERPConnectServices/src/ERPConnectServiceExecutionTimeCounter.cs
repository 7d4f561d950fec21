using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.SharePoint.Utilities;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a diagnostic counter that measures the execution time of an operation.
    /// </summary>
    public sealed class ERPConnectServiceExecutionTimeCounter : Microsoft.SharePoint.Utilities.ISPScopedPerformanceMonitor
    {
        /// <summary>
        /// The private value maximum counter for the class instance.
        /// </summary>
        private uint _maximumValue;
        /// <summary>
        /// The private value start date and time value for the class instance.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// The private value of the <see cref="System.Diagnostics.Stopwatch"/> for the class instance.
        /// </summary>
        private Stopwatch _stopwatch;

        /// <summary>
        /// Gets the name of the current ERPConnectServiceExecutionTimeCounter instance.
        /// </summary>
        public string Name
        {
            get
            {
                return ServerMessages.ERPConnectServiceExecutionTimeCounter_Name;
            }
        }

        /// <summary>
        /// Gets the description of the current ERPConnectServiceExecutionTimeCounter instance.
        /// </summary>
        public string Description
        {
            get
            {
                return ServerMessages.ERPConnectServiceExecutionTimeCounter_Description;
            }
        }

        /// <summary>
        /// Gets the internal start time of the current ERPConnectServiceExecutionTimeCounter instance.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return this._startTime;
            }
        }

        /// <summary>
        /// Gets the internal end time of the current ERPConnectServiceExecutionTimeCounter instance.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return this._startTime + this.ElapsedTime;
            }
        }

        /// <summary>
        /// Gets the time elapsed between operations.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get
            {
                return this._stopwatch.Elapsed;
            }
        }

        /// <summary>
        /// Gets or sets the maximum allowable opertion time, in milliseconds.
        /// </summary>
        public uint MaximumValue
        {
            get
            {
                return this._maximumValue;
            }
            set
            {
                this._maximumValue = value;
            }
        }

        /// <summary>
        /// Gets the current elapsed time of the counter, in milliseconds.
        /// </summary>
        public object Value
        {
            get
            {
                return this._stopwatch.ElapsedTicks / TicksPerMillisecond;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the current instance considers the 
        /// timer value excessive.
        /// </summary>
        public bool ValueIsExcessive
        {
            get
            {
                return this._stopwatch.ElapsedMilliseconds > this._maximumValue;
            }
        }

        /// <summary>
        /// The internal value of ticks per millisecond.
        /// </summary>
        internal static double TicksPerMillisecond = (double)Stopwatch.Frequency / 1000;

        /// <summary>
        /// Initializes a new instance of this class with a maximum value of 50 milliseconds.
        /// </summary>
        public ERPConnectServiceExecutionTimeCounter() : this(50)
        {
        }

        /// <summary>
        /// Initializes a new instance of this class with the specified information.
        /// </summary>
        /// <param name="maxValue">The max value to use for the execution time counter.</param>
        /// <remarks>
        /// The value for the <paramref name="maxValue"/> parameter is in milliseconds.
        /// </remarks>
        public ERPConnectServiceExecutionTimeCounter(uint maxValue)
        {
            this._maximumValue = maxValue;
            this._startTime = DateTime.Now;
            this._stopwatch = new Stopwatch();
            this._stopwatch.Start();
        }

        /// <summary>
        /// Releases all resources used by the current instance of the <see cref="ERPConnectServices.ERPConnectServiceExecutionTimeCounter"/> class.
        /// </summary>
        public void Dispose()
        {
            this._stopwatch.Stop();
        }

        /// <summary>
        /// Renders the current value of the performance indicator as a string that has 
        /// been scrubbed to allow inclusion in the log files.
        /// </summary>
        /// <returns>
        /// The current internal value as a string value.
        /// </returns>
        public string RenderValueForLog()
        {
            return String.Format(CultureInfo.InvariantCulture, "{0:0.00} ms", this.Value);
        }

        /// <summary>
        /// Renders the current value of the performance indicator as a web friendly string.
        /// </summary>
        /// <returns>
        /// A web friendly version of the internal counter instance value.
        /// </returns>
        public string RenderValueForWeb()
        {
            return SPEncode.ScriptEncode(SPEncode.HtmlEncode(this.RenderValueForLog()));
        }
    }
}
