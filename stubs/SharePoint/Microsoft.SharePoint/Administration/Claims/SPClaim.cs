// Stand-in for SharePoint's claims: a user claim is encoded as "i:0#.w|DOMAIN\user" (Windows) or
// "i:0#.f|provider|user" (forms), as SharePoint writes user logins.
using System;

namespace Microsoft.SharePoint.Administration.Claims
{
    public class SPClaim
    {
        internal SPClaim(string value, string originalIssuer)
        {
            Value = value;
            OriginalIssuer = originalIssuer;
        }

        public string Value { get; private set; }

        public string OriginalIssuer { get; private set; }

        public string ToEncodedString()
        {
            return "i:0#." + (OriginalIssuer == "Windows" ? "w|" : "f|" + OriginalIssuer.Substring(OriginalIssuer.IndexOf(':') + 1) + "|") + Value;
        }

        public override string ToString()
        {
            return ToEncodedString();
        }
    }

    public sealed class SPClaimProviderManager
    {
        public static SPClaimProviderManager Local { get; } = new SPClaimProviderManager();

        public static SPClaim CreateUserClaim(string userName, SPOriginalIssuerType issuerType)
        {
            return new SPClaim(userName, issuerType.ToString());
        }

        public SPClaim DecodeClaim(string encodedClaim)
        {
            // Only user claims starting "i:0#." decode in this stub; SharePoint's DecodeClaim also
            // decodes other encoded claims, such as "c:0(.s|true" for all authenticated users,
            // which throws here.
            if (encodedClaim == null || !encodedClaim.StartsWith("i:0#.", StringComparison.OrdinalIgnoreCase) || encodedClaim.Length < 8 || encodedClaim[6] != '|')
                throw new ArgumentException("The claim '" + encodedClaim + "' is not an encoded user claim.", "encodedClaim");
            string rest = encodedClaim.Substring(7);
            if (char.ToLowerInvariant(encodedClaim[5]) == 'w')
                return CreateUserClaim(rest, SPOriginalIssuerType.Windows);
            int bar = rest.IndexOf('|');
            return new SPClaim(rest.Substring(bar + 1), "Forms:" + rest.Substring(0, bar));
        }

        public SPClaim ConvertSPUserToClaim(SPUser user)
        {
            return CreateUserClaim(user.LoginName, SPOriginalIssuerType.Windows);
        }
    }
}
