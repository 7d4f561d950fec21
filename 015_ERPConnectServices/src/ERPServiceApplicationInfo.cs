using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Configuration information for the SAP RFC destination.
    /// <para/>
    /// This is a partial copy of ERPConnectServices.ERPServiceApplicationInfo that can be
    /// transferred through the Web Services interface.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Name = {Name}, ConnectionString = {ConnectionString}")]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPServiceApplicationInfo : ERPObject
    {
        private string _name;
        private string _connectionString;
        private string _ssoType;
        private string _errorMessage;

        /// <summary>
        /// Gets or sets the server name.
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            // All four properties turn null into an empty string, so they never return null after
            // assignment.
            set { _name = (value == null) ? string.Empty : value; }
        }

        /// <summary>
        /// Gets or sets the ERPConnect connection string.
        /// </summary>
        [DataMember(Name = "ConnectionString")]
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = (value == null) ? string.Empty : value; }
        }

        /// <summary>
        /// Gets or sets the ERPConnect SSO type.
        /// </summary>
        [DataMember(Name = "SSOType")]
        public string SSOType
        {
            get { return _ssoType; }
            set { _ssoType = (value == null) ? string.Empty : value; }
        }

        /// <summary>
        /// Gets or sets the error message when an unexpected connection error is encountered during service import.
        /// </summary>
        [DataMember(Name = "ErrorMessage")]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = (value == null) ? string.Empty : value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPServiceApplicationInfo"/> class.
        /// </summary>
        public ERPServiceApplicationInfo()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPServiceApplicationInfo"/> class.
        /// </summary>
        public ERPServiceApplicationInfo(string name, string connectionString)
        {
            // The assignments go through the setters so null arguments become empty strings.
            Name = name;
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPServiceApplicationInfo"/> class.
        /// </summary>
        public ERPServiceApplicationInfo(string name, string connectionString, string ssoType, string errorMessage)
            : this(name, connectionString)
        {
            SSOType = ssoType;
            ErrorMessage = errorMessage;
        }
    }
}
