using System;
using System.Linq;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Administration.Claims;
using Microsoft.Win32;
using System.Globalization;
using System.Security.Claims;

namespace ERPConnectServices
{
    /// <summary>
    /// Utility class for <c>ERPConnectServices.Server.Common.dll</c>.
    /// </summary>
    public static partial class ECSUtility
    {
        #region Utility methods

        /// <summary>
        /// Configures WCF web service <paramref name="webServiceName"/> quotas settings.
        /// </summary>
        /// <param name="webServiceName">The name of the web service.</param>
        public static void ConfigureWebServiceQuotas(string webServiceName)
        {
            // WCF web service settings
            SPWcfServiceSettings settings = new SPWcfServiceSettings()
            {
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,

                OpenTimeout = TimeSpan.FromMinutes(5),
                CloseTimeout = TimeSpan.FromMinutes(5),
                ReceiveTimeout = TimeSpan.FromMinutes(5),

                ReaderQuotasMaxDepth = Int32.MaxValue,
                ReaderQuotasMaxStringContentLength = Int32.MaxValue,
                ReaderQuotasMaxArrayLength = Int32.MaxValue,
                ReaderQuotasMaxBytesPerRead = Int32.MaxValue,
                ReaderQuotasMaxNameTableCharCount = Int32.MaxValue
            };

            // Content service
            SPWebService contentService = SPWebService.ContentService;
            // apply service settings
            contentService.WcfServiceSettings[webServiceName] = settings;
            // persist all changes
            contentService.Update();
        }

        /// <summary>
        /// Gets the application proxy for the specified <paramref name="serviceName"/> from farm WCF option if any with a public URL set for the service.
        /// </summary>
        /// <param name="serviceName">The name of the service.</param>
        /// <returns>The <c>Application HTTP Proxy</c>, an empty string if none is set, or <see langword="null"/> if no option exists for the service.</returns>
        public static string GetApplicationProxy(string serviceName)
        {
            // A null, empty or blank name skips the lookup and returns null, the same as when no
            // option matches.
            if (!serviceName.IsNullOrWhiteSpace())
            {
                // A null option list from the farm is treated as empty; when several options share
                // the name, the first one wins.
                WebServiceOption optionForService = (WebServiceOptionProvider.GetOptionsFromSharePointFarm() ?? new WebServiceOptionList())
                                                        .Where(o => o.ServiceName == serviceName)
                                                        .FirstOrDefault();
                if (optionForService != null)
                {
                    // An option with no proxy set returns an empty string, so callers can tell
                    // "option exists, no proxy" apart from null.
                    if (!String.IsNullOrEmpty(optionForService.ApplicationProxy))
                        return optionForService.ApplicationProxy;
                    return String.Empty;
                }
            }
            return null;
        }

        #endregion // Utility methods
    }
}
