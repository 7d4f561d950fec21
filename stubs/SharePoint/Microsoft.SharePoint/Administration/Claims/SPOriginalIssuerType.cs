// Stand-in for SharePoint's claims types.
namespace Microsoft.SharePoint.Administration.Claims
{
    public enum SPOriginalIssuerType
    {
        Windows
    }
}
