/*
 * Resolves a service application argument given to a cmdlet as an object, a GUID or a name into
 * the ERPConnectServiceApplication it refers to. The constructors fill either _id or _name, and
 * Read later chooses the lookup from whichever is set, checking the id first. An id is looked up
 * across the local farm; a name is looked up among the applications of the local ERPConnect
 * service.
 */
namespace ERPConnectServices.Cmdlet
{
    using System;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    internal sealed class ERPConnectServiceApplicationPipeBind : SPCmdletPipeBind<ERPConnectServiceApplication>
    {
        private Guid _id;
        private string _name;

        public ERPConnectServiceApplicationPipeBind(ERPConnectServiceApplication instance) : base(instance) { }

        public ERPConnectServiceApplicationPipeBind(Guid id)
        {
            this._id = id;
        }

        /// <summary>
        /// A string that parses as a GUID is kept as an id, and anything else is kept as a name; a
        /// null string leaves both fields unset, so Read returns null.
        /// </summary>
        public ERPConnectServiceApplicationPipeBind(string value)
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
            // The all-zero GUID text also ends up here, so it is treated as a name.
            if (this._id == Guid.Empty)
            {
                this._name = value;
            }
        }

        protected override void Discover(ERPConnectServiceApplication instance)
        {
            this._id = instance.Id;
        }

        public override ERPConnectServiceApplication Read()
        {
            ERPConnectServiceApplication aApp = null;

            if (this._id != Guid.Empty)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                aApp = SPFarm.Local.GetObject(this._id) as ERPConnectServiceApplication;
            }
            else if (this._name != null)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                ERPConnectService aService = ERPConnectService.Local;
                if (aService == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoServiceObjectAvailable);
                }
                aApp = aService.Applications.GetValue<ERPConnectServiceApplication>(this._name);
            }
            return aApp;
        }
    }
}
