// Stand-in for SharePoint's users, elevated code and feature receivers. Code "run with elevated
// privileges" runs as it is: the farm keeps no access control lists.
using System;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();

        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode)
        {
            // SharePoint runs this delegate under the application pool account's identity; this
            // stub just calls it under the caller's own identity.
            secureCode();
        }
    }

    public abstract class SPPrincipal
    {
        protected SPPrincipal(string loginName)
        {
            LoginName = loginName;
        }

        public string LoginName { get; private set; }
    }

    public class SPUser : SPPrincipal
    {
        internal SPUser(string loginName)
            : base(loginName)
        {
        }
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
        }
    }

    public sealed class SPFeatureReceiverProperties
    {
        public SPFeatureReceiverProperties(SPFeatureDefinition definition, SPFeature feature)
        {
            Definition = definition;
            Feature = feature;
        }

        public SPFeatureDefinition Definition { get; private set; }

        public SPFeature Feature { get; private set; }
    }
}
