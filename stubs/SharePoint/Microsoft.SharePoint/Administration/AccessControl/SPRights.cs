// Stand-in for the rights a service application names: its own and those of Central
// Administration. The farm keeps no access control lists (see SPServiceApplication.cs).
using System;

namespace Microsoft.SharePoint.Administration.AccessControl
{
    [Flags]
    public enum SPIisWebServiceApplicationRights
    {
        None = 0,
        Custom1 = 1,
        Custom2 = 2,
        Custom3 = 4,
        Read = 8,
        FullControl = 0xFF
    }

    [Flags]
    public enum SPCentralAdministrationRights
    {
        None = 0,
        Custom1 = 1,
        Custom2 = 2,
        Read = 8,
        ManageFarm = 16,
        ManageWebApplications = 32,
        ManageApplicationServices = 64,
        FullControl = 0xFF
    }

    public sealed class SPNamedIisWebServiceApplicationRights
    {
        public static readonly SPNamedIisWebServiceApplicationRights FullControl = new SPNamedIisWebServiceApplicationRights("Full Control", SPIisWebServiceApplicationRights.FullControl);

        public SPNamedIisWebServiceApplicationRights(string name, SPIisWebServiceApplicationRights rights)
        {
            Name = name;
            Rights = rights;
        }

        public string Name { get; private set; }

        public SPIisWebServiceApplicationRights Rights { get; private set; }
    }

    public sealed class SPNamedCentralAdministrationRights
    {
        public static readonly SPNamedCentralAdministrationRights FullControl = new SPNamedCentralAdministrationRights("Full Control", SPCentralAdministrationRights.FullControl);

        public static readonly SPNamedCentralAdministrationRights Read = new SPNamedCentralAdministrationRights("Read", SPCentralAdministrationRights.Read);

        public SPNamedCentralAdministrationRights(string name, SPCentralAdministrationRights rights)
        {
            Name = name;
            Rights = rights;
        }

        public string Name { get; private set; }

        public SPCentralAdministrationRights Rights { get; private set; }
    }
}
