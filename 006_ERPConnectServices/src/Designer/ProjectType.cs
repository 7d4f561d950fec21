#pragma warning disable 436
using ERPConnectServices.Designer;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
	#region ProjectType enum
	/// <summary>
	/// Enumerated type ProjectType.
	/// </summary>
	public enum ProjectType
	{
		/// <summary>
		/// Project is a Client Project.
		/// </summary>
		Client,
		/// <summary>
		/// Project is a Sharepoint Project.
		/// </summary>
		SharePoint,
		/// <summary>
		/// Project is a Silverlight Project.
		/// </summary>
		Silverlight

	}
	#endregion
}
