using System;

namespace ERPConnectServices.NintexWorkflowActions.AppSettings
{
    /// <summary>
    /// What an SAP lookup of a setting returns: nothing special, the table's field signature, or
    /// the custom read function flag.
    /// </summary>
    public enum SAPLookupType
    {
        None,
        Signature,
        CustomFunction
    }

    /// <summary>
    /// Names a setting of an action for lookups of workflow context data, and what SAP lookup it
    /// offers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NWWorkflowContextLookupAttribute : Attribute
    {
        public NWWorkflowContextLookupAttribute(string displayName)
            : this(displayName, SAPLookupType.None)
        {
        }

        public NWWorkflowContextLookupAttribute(string displayName, SAPLookupType lookupType)
        {
            DisplayName = displayName;
            LookupType = lookupType;
        }

        public string DisplayName { get; private set; }

        public SAPLookupType LookupType { get; private set; }
    }
}
