using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ERPConnectServices.NintexWorkflowActions.Common.Features;

namespace ERPConnectServices.NintexWorkflowActions.Features.ECSNWA
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("2747b71f-59f4-4345-854c-1f164f209bf4")]
    public class ECSNWAEventReceiver : ECSNWAFeatureEventReceiver
    {
    }
}
