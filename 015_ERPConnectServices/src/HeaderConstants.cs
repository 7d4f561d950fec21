/*
 * Holds one internal string constant, ECSSSOTicket, whose value equals its own name.
 */
namespace ERPConnectServices
{
    internal static class HeaderConstants {

        #region Constants

        public const string ECSSSOTicket = "ECSSSOTicket";

        #endregion
    }
}
