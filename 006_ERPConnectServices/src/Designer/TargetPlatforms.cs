using System;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// ERPConnect Studio Type Platform
	/// </summary>
	internal static class TargetPlatforms
	{
		/// <summary>
		/// ERPConnect Services Core Type
		/// </summary>
		public const string ERPConnectServicesCore = "ERPConnect Services Core";

		/// <summary>
		/// ERPConnect Services SharePoint Type
		/// </summary>
		public const string ERPConnectServicesSharePoint = "ERPConnect Services SharePoint";
	}
}
