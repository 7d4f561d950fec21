/*
 * Turns identity information into trace output and short user names. The two logging methods write
 * one Verbose trace per identity property through LoggingService, and each throws
 * ArgumentNullException on null input. GetLogonName, a string extension, parses an encoded Windows
 * claim name shaped like 0#.w|domain\name. GetUserName splits a plain domain\name. Both return
 * only the part after the backslash and throw ERPConnectServiceException when the shape does not
 * match. The methods share no state and can be called in any order.
 */
namespace ERPConnectServices.Utilities
{
    using System;
    using System.Security.Principal;
    using System.Text.RegularExpressions;

    using Microsoft.IdentityModel.Claims;
    using Microsoft.SharePoint.Administration;

    /// <summary>
    /// The identity helper.
    /// </summary>
    public static class IdentityHelper
    {
        #region Methods

        /// <summary>
        /// The log claims identity.
        /// </summary>
        /// <param name="claimsIdentity">
        /// The claims identity.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static void LogClaimsIdentity(ClaimsIdentity claimsIdentity) {
            // A null identity is rejected before any trace is written, so no partial log appears.
            if (null == claimsIdentity) {
                throw new ArgumentNullException("claimsIdentity");
            }

            // Each property goes out as its own Verbose trace, with the value quoted inside the
            // format string.
            LoggingService.WriteTrace(TraceSeverity.Verbose, "claimsIdentity.AuthenticationType '{0}'", claimsIdentity.AuthenticationType);
            LoggingService.WriteTrace(TraceSeverity.Verbose, "claimsIdentity.IsAuthenticated '{0}'", claimsIdentity.IsAuthenticated.ToString());
            LoggingService.WriteTrace(TraceSeverity.Verbose, "claimsIdentity.Name '{0}'", claimsIdentity.Name);
        }

        /// <summary>
        /// The log windows identity.
        /// </summary>
        /// <param name="windowsIdentity">
        /// The windows identity.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static void LogWindowsIdentity(WindowsIdentity windowsIdentity) {
            if (null == windowsIdentity) {
                throw new ArgumentNullException("windowsIdentity");
            }

            string authType;
            // If reading AuthenticationType throws, the exception message is logged in its place,
            // so the remaining traces are still written.
            try {
                authType = windowsIdentity.AuthenticationType;
            } catch (Exception ex) {
                authType = ex.Message;
            }

            LoggingService.WriteTrace(TraceSeverity.Verbose, "windowsIdentity.AuthenticationType '{0}'", authType);
            LoggingService.WriteTrace(TraceSeverity.Verbose, "windowsIdentity.ImpersonationLevel '{0}'", windowsIdentity.ImpersonationLevel.ToString());
            LoggingService.WriteTrace(TraceSeverity.Verbose, "windowsIdentity.IsAnonymous '{0}'", windowsIdentity.IsAnonymous.ToString());
            LoggingService.WriteTrace(TraceSeverity.Verbose, "windowsIdentity.IsAuthenticated '{0}'", windowsIdentity.IsAuthenticated.ToString());
            LoggingService.WriteTrace(TraceSeverity.Verbose, "windowsIdentity.IsGuest '{0}'", windowsIdentity.IsGuest.ToString());
            LoggingService.WriteTrace(TraceSeverity.Verbose, "windowsIdentity.IsSystem '{0}'", windowsIdentity.IsSystem.ToString());
            LoggingService.WriteTrace(TraceSeverity.Verbose, "windowsIdentity.Name '{0}'", windowsIdentity.Name);
        }

        /// <summary>
        /// The get logon name.
        /// </summary>
        /// <param name="claimsName">
        /// The claims name.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// </exception>
        /// <exception cref="ERPConnectServiceException">
        /// </exception>
        public static string GetLogonName(this string claimsName) 
        {
            // Null or empty input throws ArgumentException rather than a parse failure.
            if (string.IsNullOrEmpty(claimsName)) 
            {
                throw new ArgumentException("cannot be null or empty", "claimsName");
            }

            // The pattern requires the literal prefix 0#.w| with a case-insensitive w, then a
            // domain, one backslash and a name, and no further backslashes; for example
            // 0#.w|dom\abc matches.
            var match = Regex.Match(claimsName, @"^0#\.w\|([^\\]+)\\([^\\]+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            if (!match.Success) 
            {
                // Any other claim encoding, or a name holding a second backslash, ends here.
                throw new ERPConnectServiceException("Failed to extract logon name");
            }

            // Group 2 is the part after the backslash, so 0#.w|dom\abc gives abc and the domain in
            // group 1 is dropped.
            return match.Groups[2].Value;
        }

        /// <summary>
        /// The get user name.
        /// </summary>
        /// <param name="identityName">
        /// The identity name.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// </exception>
        /// <exception cref="ERPConnectServiceException">
        /// </exception>
        public static string GetUserName(string identityName) {
            if (StringExtensions.IsNullOrWhiteSpace(identityName)) {
                throw new ArgumentException("no identity name supplied", "identityName");
            }

            var indexOfBackslash = identityName.IndexOf('\\');
            // IndexOf gives -1 when there is no backslash and 0 when the name starts with one, and
            // both cases are rejected.
            if ((0 >= indexOfBackslash) || (identityName.Length <= indexOfBackslash)) {
                throw new ERPConnectServiceException("Windows identity name '{0}' seems to be invalid", identityName);
            }

            // The pre-increment skips the backslash itself. DOM\abc has index 3, so Substring(4)
            // gives abc. Only the first backslash splits, so A\B\C gives B\C. A trailing backslash
            // gives an empty string.
            var result = identityName.Substring(++indexOfBackslash);
            return result;
        }

        #endregion
    }
}
