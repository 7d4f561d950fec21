using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    /// <summary>
    /// This feature provide the service instance object.
    /// </summary>
    /// <remarks>
    /// If this service instance is removed from the farm, the ERP Connect Service will no 
    /// longer be available to requesting clients.
    /// </remarks>
    [Guid("C1132475-CA50-45b2-8077-79066250C336")]
    public sealed class ERPConnectServiceInstance : SPIisWebServiceInstance
    {
        /// <summary>
        /// Gets the default name of the ERP Connect Service instance.
        /// </summary>
        /// <returns>
        /// The default name <see cref="System.String"/> value.
        /// </returns>
        public static string DefaultName
        {
            get
            {
                return ServerMessages.ERPConnectServiceInstance_DefaultName;
            }
        }

        /// <summary>
        /// Get the displayable name of the ERP Connect Service instance.
        /// </summary>
        /// <value>
        /// The ERP Connect Service instance default name.
        /// </value>
        public override string DisplayName
        {
            get
            {
                return ERPConnectServiceInstance.DefaultName;
            }
        }

        /// <summary>
        /// Gets the basic type name of the current ERP Connect Service instance.
        /// </summary>
        /// <value>
        /// The ERP Connect Service type name.
        /// </value>
        public override string TypeName
        {
            get
            {
                return ServerMessages.ERPConnectServiceInstance_TypeName;
            }
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public ERPConnectServiceInstance()
        {
        }

        /// <summary>
        /// Initializes a new instance of this class with the specified parameters.
        /// </summary>
        /// <param name="server">The server on which the current service instance is assigned residence.</param>
        /// <param name="service">The source service.</param>
        public ERPConnectServiceInstance(SPServer server, ERPConnectService service) : 
            this(ERPConnectServiceInstance.DefaultName, server, service)
        {
        }

        /// <summary>
        /// Initializes a new instance of this class with the specified parameters.
        /// </summary>
        /// <param name="name">The display name of the ERP Connect Service instance.</param>
        /// <param name="server">The server on which the current service instance is assigned residence.</param>
        /// <param name="service">The source service.</param>
        public ERPConnectServiceInstance(string name, SPServer server, ERPConnectService service) : 
            base(server, service)
        {
            this.Name = name;
        }
    }
}
