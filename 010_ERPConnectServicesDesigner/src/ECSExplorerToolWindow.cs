using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Modeling.Shell;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;


namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents tool window for the ECS model explorer.
	/// </summary>
	[Guid(Constants.ECSModelExplorerToolWindowId)]
	internal class ECSExplorerToolWindow : ECSExplorerToolWindowBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSExplorerToolWindow"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		public ECSExplorerToolWindow(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}
	}
}
