/*
 * Resolves an ERPConnect service argument given as an object, a GUID or a name into the
 * ERPConnectService it refers to. An id is looked up in the local farm and a name among the farm's
 * services; Read returns null when nothing matches or when neither was set.
 */
namespace ERPConnectServices.Cmdlet
{
    using System;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.PowerShell;

    internal sealed class ERPConnectServicePipeBind : SPCmdletPipeBind<ERPConnectService>
    {
        private Guid _id;
        private string _name;

        public ERPConnectServicePipeBind(ERPConnectService instance) : base(instance) { }

        public ERPConnectServicePipeBind(Guid id)
        {
            this._id = id;
        }

        /// <summary>
        /// Parse failures are swallowed, so any text that is not a GUID, null included, falls
        /// through to the name branch.
        /// </summary>
        public ERPConnectServicePipeBind(string value)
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

        /// <summary>
        /// Only the Id is stored, so Read fetches the object from the farm again rather than
        /// returning the instance that was passed in.
        /// </summary>
        protected override void Discover(ERPConnectService instance)
        {
            this._id = instance.Id;
        }

        public override ERPConnectService Read()
        {
            ERPConnectService aService = null;

            if (this._id != Guid.Empty)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                aService = SPFarm.Local.GetObject(this._id) as ERPConnectService;
            }
            else if (this._name != null)
            {
                if (SPFarm.Local == null)
                {
                    throw new InvalidOperationException(ServerMessages.NoFarmObjectAvailable);
                }
                aService = SPFarm.Local.Services.GetValue<ERPConnectService>(this._name);
            }
            return aService;
        }
    }
}
