//////////////////////////////////////////////////////////////////////

namespace BCSConnector.Core
{
	/// <summary>
	/// Defines the kind of connection to the SAP system.
	/// </summary>
	internal enum ConnectionTypes
	{
		ApplicationServer,
		MessageServer,
		HttpUrl,
		/// <summary>
		/// None is the last member, so its numeric value shifts if a kind is added before it.
		/// </summary>
		None
	}
}
///////////////////////////////////////////////////////////////////////

// EOF "Helpers.cs"
