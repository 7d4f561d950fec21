/*
 * Activates the connector at runtime by first checking the farm license for ERPConnect Services
 * and only then setting the ERPConnect license code.
 */
using ERPConnect;

//************************************************************************************************************
// RUNTIME CODE
//************************************************************************************************************
namespace BCSConnector
{
    public static class Runtime
    {
        /// <summary>
        /// If CheckLicense throws its SPException, SetLic is never reached, so the code is set only
        /// for a licensed farm.
        /// </summary>
        public static void Activate()
        {
            // check license for SharePoint Farm
            ERPConnectServices.Licensing.LicenseProvider.CheckLicense("ERPConnect Services");

            // set license code
            LIC.SetLic("YOUR-LICENSE-CODE");
        }
    }
}
