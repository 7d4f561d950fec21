using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents a model explorer for an ECS file.
	/// </summary>
	internal class ECSExplorer : ECSExplorerBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSExplorer"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		public ECSExplorer(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}
	}
}
