using ERPConnectServices;
using ERPConnect;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.PowerShell;
using System;
using System.Management.Automation;

namespace ERPConnectServices.Cmdlet
{
    /// <summary>
    /// The Test-ERPConnectServiceConnection cmdlet.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.SharePointDiagnostics", "SP2013:FlagObsoleteCode", Justification = "This API is provided only for managed code interoperability with clients that may already be calling obsolete APIs.  As a best practice, these clients should be updated to call the non-obsolete version.")]
    [Cmdlet(VerbsDiagnostic.Test, "ERPConnectServiceConnection")]
    internal sealed class TestERPConnectServiceConnection : SPCmdlet
    {
        #region Parameters

        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true)]
        public ERPConnectServiceApplicationPipeBind Identity { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Password { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Performs the execution of this command against the database.
        /// </summary>
        protected sealed override void InternalProcessRecord()
        {
            ERPConnectServiceApplication dataObject = Identity.Read();
            if (dataObject == null)
            {
                // A missing service application ends the command with an exception; only
                // connection failures below are turned into output.
                throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
            }
            try
            {
                // The connection string, with the password masked, is written to the
                // pipeline before the connection is tried.
                string connectionString = dataObject.CreateConnectionString(new Credential(UserName ?? string.Empty, Password ?? string.Empty));
                WriteObject(dataObject.CreateConnectionString(new Credential(UserName ?? string.Empty, "*****")));
                // Opening and closing once is enough to prove host, credentials and settings work;
                // any failure becomes an "ERROR:" line instead of a thrown error.
                R3Connection connection = new R3Connection(connectionString);
				connection.Open();
				connection.Close();
                WriteObject("Ok.");
            }
            catch (Exception ex)
            {
                WriteObject("ERROR: " + ex.Message);
            }
        }
        #endregion
    }
}
