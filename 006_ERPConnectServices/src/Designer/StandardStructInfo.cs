using System.Runtime.InteropServices;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Native assembly information structure.
	/// </summary>
	internal struct ASSEMBLY_INFO
	{
		/// <summary>
		/// Field order and types define the native layout: sequential for a struct, with a 64-bit
		/// size field and the path marshalled as a UTF-16 string pointer. Do not reorder or retype
		/// these fields.
		/// </summary>
		public int CBAssemblyInfo;
		public int AssemblyFlags;
		public long AssemblySizeInKB;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string CurrentAssemblyPath;
		public int CCHBuf;
	}

	/// <summary>
	/// Structure Connection Types Definition.
	/// </summary>
	/// <remarks>HERPConnect Services</remarks>
	internal enum ConnectionType
	{
		/// <summary>
		/// SingleApplicationServer
		/// </summary>
		SingleApplicationServer = 0, // direct access (single SAP application server)
		/// <summary>
		/// LoadBalancing
		/// </summary>
		LoadBalancing = 1, // load balancing
		/// <summary>
		/// HTTPUrl
		/// </summary>
		HTTPUrl = 2 // through HTTP-URL (Connect to SAP via the SAP Internet Connection Manager (ICM))
	}
}
