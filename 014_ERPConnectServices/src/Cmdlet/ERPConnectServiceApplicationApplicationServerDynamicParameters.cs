namespace ERPConnectServices.Cmdlet
{
    using System.Management.Automation;

    /// <summary>
    /// Extra parameters that New-ERPConnectServiceApplication adds only when ConnectionType is "A".
    /// Both values are required once this set is active.
    /// </summary>
    internal sealed class ERPConnectServiceApplicationApplicationServerDynamicParameters
    {
        /// <summary>
        /// Gets or sets the <see cref="Host"/> used as the application server hostname of SAP.
        /// </summary>
        [Parameter(Mandatory = true)]
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="SystemNumber"/> used as the system number of SAP.
        /// </summary>
        [Parameter(Mandatory = true)]
        public string SystemNumber { get; set; }
    }
}
