using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ERPConnectServices")]
[assembly: InternalsVisibleTo("BCSConnector")]
[assembly: InternalsVisibleTo("BCSConnector.Runtime")]
[assembly: InternalsVisibleTo("ERPConnectServices.Server.Common.Tests")]
