// Stand-in for the Claims to Windows Token Service (C2WTS) client: it turns a user principal
// name into a Windows identity. There is no such service here, so every logon is refused.
using System.Security.Principal;
using System.ServiceModel;

namespace Microsoft.IdentityModel.WindowsTokenService
{
    public static class S4UClient
    {
        public static WindowsIdentity UpnLogon(string upn)
        {
            throw new EndpointNotFoundException("The Claims to Windows Token Service is not available; '" + upn + "' cannot be logged on.");
        }
    }
}
