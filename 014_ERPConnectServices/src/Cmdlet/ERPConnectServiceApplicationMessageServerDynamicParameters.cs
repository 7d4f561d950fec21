namespace ERPConnectServices.Cmdlet
{
    using System.Management.Automation;

    /// <summary>
    /// Extra parameters added only when ConnectionType is "M". The message server, group and SID
    /// are all required once this set is active.
    /// </summary>
    internal sealed class ERPConnectServiceApplicationMessageServerDynamicParameters
    {
        /// <summary>
        /// Gets or sets the <see cref="MessageServer"/> used as the hostname of the message server of SAP.
        /// </summary>
        [Parameter(Mandatory = true)]
        public string MessageServer { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Group"/> used as the login group of SAP.
        /// </summary>
        [Parameter(Mandatory = true)]
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="SID"/> used as the system id of SAP.
        /// </summary>
        [Parameter(Mandatory = true)]
        public string SID { get; set; }
    }
}
