// Stand-in for the WIF claims identity: the identity of a caller as SharePoint's claims layer
// hands it on, here built over the identity it was issued for.
using System;
using System.Security.Principal;

namespace Microsoft.IdentityModel.Claims
{
    public class ClaimsIdentity : IIdentity
    {
        private readonly IIdentity _identity;

        public ClaimsIdentity(IIdentity identity)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");
            _identity = identity;
        }

        public string AuthenticationType
        {
            get { return _identity.AuthenticationType; }
        }

        public bool IsAuthenticated
        {
            get { return _identity.IsAuthenticated; }
        }

        public string Name
        {
            get { return _identity.Name; }
        }
    }
}
