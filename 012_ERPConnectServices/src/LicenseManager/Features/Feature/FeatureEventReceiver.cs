/*
 * On feature activation, copies the bundled 32-bit and 64-bit librfc32.dll files from the
 * SharePoint LAYOUTS folder into the Windows system folders of the machine running the receiver.
 * Errors are traced with Unexpected severity and rethrown, so activation fails rather than
 * continuing without the files.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using System;
using System.IO;

namespace ERPConnectServices.LicenseManager.Features.Feature
{
    [System.Runtime.InteropServices.GuidAttribute("53ab114d-13a6-4cdc-b253-f78301c308e7")]
    public class FeatureEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            try
            {
                DistributeLIBRFC32Files();
            }
            catch (Exception ex)
            {
                LoggingService.WriteTrace(TraceSeverity.Unexpected, ex.Message);
                throw;
            }
        }

        private void DistributeLIBRFC32Files()
        {
            LoggingService.WriteTrace(TraceSeverity.Medium, "Distributing LIBRFC32 files");

            // Source file path
            string pathSource = SPUtility.GetGenericSetupPath("TEMPLATE\\LAYOUTS");
            string pathLIBRFC32_war32_src = Path.Combine(pathSource, @"ERPConnectServices.LicenseManager\32Bit\librfc32.dll");
            string pathLIBRFC32_war64_src = Path.Combine(pathSource, @"ERPConnectServices.LicenseManager\64Bit\librfc32.dll");
            // On 64-bit Windows, SysWOW64 holds 32-bit binaries and System32 holds 64-bit ones, so
            // each build goes to the folder that matches its bitness. Both destinations are built
            // from the root of the system directory's drive plus a Windows folder.
            string pathLIBRFC32_war32_dst = Path.GetPathRoot(Environment.SystemDirectory) + @"Windows\SysWOW64\librfc32.dll";
            string pathLIBRFC32_war64_dst = Path.GetPathRoot(Environment.SystemDirectory) + @"Windows\System32\librfc32.dll";

            // A missing source is skipped and an existing destination is never overwritten, so
            // activating again leaves copies that are already installed as they are.
            if (File.Exists(pathLIBRFC32_war32_src) && !File.Exists(pathLIBRFC32_war32_dst))
            {
                File.Copy(pathLIBRFC32_war32_src, pathLIBRFC32_war32_dst);
                LoggingService.WriteTrace(TraceSeverity.Medium, "Copied LIBRFC32 (32-bit) DLL");
            }
            if (File.Exists(pathLIBRFC32_war64_src) && !File.Exists(pathLIBRFC32_war64_dst))
            {
                File.Copy(pathLIBRFC32_war64_src, pathLIBRFC32_war64_dst);
                LoggingService.WriteTrace(TraceSeverity.Medium, "Copied LIBRFC32 (64-bit) DLL");
            }

            LoggingService.WriteTrace(TraceSeverity.Medium, "Distributing LIBRFC32 files finished");

        }
    }
}
