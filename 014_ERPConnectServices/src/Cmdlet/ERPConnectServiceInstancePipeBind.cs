/*
 * Resolves a service instance argument given as an object, a GUID or a name into an
 * ERPConnectServiceInstance. The string constructor sorts the text into an id or a name, Discover
 * reduces a supplied object to its Id, and Read looks the id up in the local farm or the name
 * among the instances of the local ERPConnect service. The id takes precedence, so a name is used
 * only when no id was set.
 */
namespace ERPConnectServices.Cmdlet
{
    using System;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    internal sealed class ERPConnectServiceInstancePipeBind : SPCmdletPipeBind<ERPConnectServiceInstance>
    {
        private Guid _id;
        private string _name;

        public ERPConnectServiceInstancePipeBind(ERPConnectServiceInstance instance) : base(instance) { }

        public ERPConnectServiceInstancePipeBind(Guid id)
        {
            this._id = id;
        }

        /// <summary>
        /// Null or non-GUID text fails to parse and leaves _id at Guid.Empty; the text is then kept
        /// as the name.
        /// </summary>
        public ERPConnectServiceInstancePipeBind(string value)
        {
            this._id = Guid.Empty;
            try
            {
                this._id = new Guid(value);
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            if (this._id == Guid.Empty)
            {
                this._name = value;
            }
        }

        protected override void Discover(ERPConnectServiceInstance instance)
        {
            this._id = instance.Id;
        }

        public override ERPConnectServiceInstance Read()
        {
            ERPConnectServiceInstance aInstance = null;

            if (this._id != Guid.Empty)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                // An id of a farm object that is not a service instance gives null through the as
                // cast.
                aInstance = SPFarm.Local.GetObject(this._id) as ERPConnectServiceInstance;
            }
            else if (this._name != null)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                // Name lookup goes through the instances of the ERPConnect service. A name that
                // matches nothing gives null.
                aInstance = ERPConnectService.Local.Instances.GetValue<ERPConnectServiceInstance>(this._name);
            }
            return aInstance;
        }
    }
}
