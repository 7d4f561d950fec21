using System;
using System.Windows.Forms;

using Microsoft.VisualStudio.Modeling.Shell;
using System.ComponentModel.Design;
using EnvDTE;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents the command set that defines Status and Event-Handler for Cut, Copy and Paste menu commands.
	/// </summary>
	internal class ECSClipboardCommandSet : ECSClipboardCommandSetBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSClipboardCommandSet"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		public ECSClipboardCommandSet(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}
	}
}
