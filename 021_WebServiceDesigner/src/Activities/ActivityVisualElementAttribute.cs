using System;
using System.Linq;

namespace WebServiceDesigner.Activities
{
	/// <summary>
	/// Names the designer activity (a WPF element of the program, class
	/// WebServiceDesigner.Activities.&lt;name&gt;) that shows an activity info. The data models
	/// live in a library without WPF, so the class is named and found when the designer asks.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	internal sealed class ActivityVisualElementAttribute : Attribute
	{
		public string VisualElementTypeName { get; private set; }

		public ActivityVisualElementAttribute(string visualElementTypeName)
		{
			VisualElementTypeName = visualElementTypeName;
		}

		/// <summary>
		/// The activity class from the loaded assemblies, or null when none is loaded.
		/// </summary>
		public Type VisualElementType
		{
			get
			{
				string fullName = typeof(ActivityVisualElementAttribute).Namespace + "." + VisualElementTypeName;
				return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
			}
		}
	}
}
