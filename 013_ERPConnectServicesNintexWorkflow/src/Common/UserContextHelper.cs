/*
 * Resolves the Windows identity of a Nintex workflow initiator so a query can run impersonated.
 * GetInitiatorWindowsIdentity trims the login name to its claims part, takes the domain from it
 * with GetDomain and gets the logon name from IdentityHelper. It then asks GetUpn for a user
 * principal name and builds the WindowsIdentity from that. The caller owns the returned identity
 * and must dispose it.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;

using System.Security.Principal;

using System.Text.RegularExpressions;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.AccountManagement;
using ERPConnectServices.Utilities;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices.NintexWorkflowActions.Common
{
    static class UserContextHelper
    {

        public static string GetDomain(string claimsName)
        {
            if (string.IsNullOrEmpty(claimsName))
            {
                throw new ArgumentException("cannot be null or empty", "claimsName");
            }

            Match match = Regex.Match(claimsName, "^0#\\.w\\|([^\\\\]+)\\\\([^\\\\]+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ERPConnectServiceException("Failed to extract logon name");
            }


            return match.Groups[1].Value;
        }
        private static string GetUpn(string netbiosDomain, string samAccountName)
        {
            // Looks the account up in the given domain. When its UPN attribute is empty, a UPN is
            // built from the SAM account name, an @ and the Name of the domain resolved from the
            // NetBIOS name.
            using (PrincipalContext principals = new PrincipalContext(ContextType.Domain, netbiosDomain))
            {
                using (UserPrincipal user = UserPrincipal.FindByIdentity(principals, samAccountName))
                {
                    if (user == null)
                    {
                        throw new ERPConnectServiceException("user '" + samAccountName + "' not found");
                    }

                    string upn = user.UserPrincipalName;
                    if (string.IsNullOrEmpty(upn))
                    {
                        using (Domain dom = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, netbiosDomain)))
                        {
                            return user.SamAccountName + "@" + dom.Name;
                        }
                    }
                    else
                    {
                        return upn;
                    }
                }
            }
        }

        internal static WindowsIdentity GetInitiatorWindowsIdentity(Nintex.Workflow.NWWorkflowContext nwWorkflowContext)
        {
            LoggingService.WriteTrace(TraceSeverity.Verbose, "Nintex Worflow - Current Windows identity:");
            IdentityHelper.LogWindowsIdentity(WindowsIdentity.GetCurrent());

            string initiatorWFUser = nwWorkflowContext.WorkflowInitiator.LoginName;

            LoggingService.WriteTrace(TraceSeverity.Verbose, "WorkflowInitiator.LoginName {0}", initiatorWFUser);

            // At least three characters are required so that dropping the first two still leaves
            // text to parse; a shorter name would make Substring(2) return empty or throw.
            if (string.IsNullOrEmpty(initiatorWFUser) || initiatorWFUser.Length < 3)
            {
                throw new ERPConnectServiceException("Workflow initiator name is too short");
            }

            string claimSignature = initiatorWFUser.Substring(2);
            string domain = UserContextHelper.GetDomain(claimSignature);
            LoggingService.WriteTrace(TraceSeverity.Verbose, "domain {0}", domain);

            string logonname = IdentityHelper.GetLogonName(claimSignature);
            LoggingService.WriteTrace(TraceSeverity.Verbose, "logonName {0}", logonname);

            WindowsIdentity wi = new WindowsIdentity(UserContextHelper.GetUpn(domain, logonname));
            // If logging the new identity throws, the identity is disposed before the exception
            // propagates. On success, ownership passes to the caller, which disposes it in a using
            // block.
            try
            {
                LoggingService.WriteTrace(TraceSeverity.Verbose, "Got Windows identity for impersonation:");
                IdentityHelper.LogWindowsIdentity(wi);
            }
            catch
            {
                wi.Dispose();
                throw;
            }
            return wi;
        }



      
    }
}
