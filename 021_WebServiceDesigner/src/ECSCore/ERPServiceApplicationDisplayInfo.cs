/*
 * Extends the ERP connection service application info with an IsDefault flag for display.
 * Instances are built by copying fields from an existing info object, by copying only the name
 * from a core info object, or by passing field values to the base constructors.
 */
using System;

namespace WebServiceDesigner.ECSCore
{
    ///<summary>
    ///DataContract for exchanging service application information
    ///</summary>
    public class ERPServiceApplicationDisplayInfo : ERPConnectServices.ERPServiceApplicationInfo
    {
        /// <summary>
        /// The copy constructors set this to false explicitly, and only the five-argument
        /// constructor takes a caller value.
        /// </summary>
        public bool IsDefault { get; set; }

        public ERPServiceApplicationDisplayInfo() : base()
        {
        }

        public ERPServiceApplicationDisplayInfo(ERPConnectServices.ERPServiceApplicationInfo erpServiceApplicationInfo)
        {
            // The four fields are copied one at a time after the implicit base() call, and a null
            // argument throws NullReferenceException.
            this.Name = erpServiceApplicationInfo.Name;
            this.ConnectionString = erpServiceApplicationInfo.ConnectionString;
            this.SSOType = erpServiceApplicationInfo.SSOType;
            this.ErrorMessage = erpServiceApplicationInfo.ErrorMessage;
            this.IsDefault = false;
        }

        public ERPServiceApplicationDisplayInfo(ECSCoreServiceApplicationInfo erpServiceApplicationInfo)
        {
            // Only Name is copied, and the other inherited fields keep whatever base() gives them.
            this.Name = erpServiceApplicationInfo.Name;
            this.IsDefault = false;
        }

        public ERPServiceApplicationDisplayInfo(String name, String connectionString, String ssoType, String errorMessage, bool isDefault)
            : base(name, connectionString, ssoType, errorMessage)
        {
            this.IsDefault = isDefault;
        }

        /// <summary>
        /// IsDefault is left at its default of false here and in the four-argument overload.
        /// </summary>
        public ERPServiceApplicationDisplayInfo(String name, String connectionString)
            : base(name, connectionString)
        {
        }

        public ERPServiceApplicationDisplayInfo(String name, String connectionString, String ssoType, String errorMessage)
            : base(name, connectionString, ssoType, errorMessage)
        {
        }
    }
}
