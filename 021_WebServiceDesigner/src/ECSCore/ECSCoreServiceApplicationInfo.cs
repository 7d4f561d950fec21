using Newtonsoft.Json;

namespace WebServiceDesigner.ECSCore
{
    /// <summary>
    /// Represents a service application information.
    /// </summary>
    public class ECSCoreServiceApplicationInfo
    {
        /// <summary>
        /// Gets or sets service application name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets connection type.
        /// </summary>
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets credential type.
        /// </summary>
        public string CredentialType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECSCoreServiceApplicationInfo"/> class.
        /// </summary>
        /// <param name="name">Service application name.</param>
        /// <param name="connectionType">Connection type.</param>
        /// <param name="credentialType">Credential type.</param>
        public ECSCoreServiceApplicationInfo(string name, string connectionType, string credentialType)
        {
            // Values are stored as given, with no null or empty checks.
            this.Name = name;
            this.ConnectionType = connectionType;
            this.CredentialType = credentialType;
        }
    }
}
