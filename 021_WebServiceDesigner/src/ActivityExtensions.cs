/*
 * Reads an activity's public Model property through reflection and returns it as an ActivityInfo,
 * or null when the activity is null.
 */
using WebServiceDesigner.Activities;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner
{
	internal static class ActivityExtensions
	{
		public static ActivityInfo GetModel(this Activity activity)
		{
			if (activity != null)
				return activity.GetType().GetProperty("Model").GetValue(activity, null) as ActivityInfo;

			return null;
		}
	}
}
