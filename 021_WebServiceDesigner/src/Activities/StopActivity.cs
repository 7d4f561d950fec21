/*
 * Shows a stop step whose box carries the function icon and the model's title and subtext.
 * CreateModel returns a fresh stop model without showing any dialog.
 */
using System.Windows;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Activities
{
	internal class StopActivity : Activity<StopActivityInfo>
	{
		public StopActivity(StopActivityInfo model) : base(model)
		{
			// Initialize Visuals
			ActivityBox.Icon = Properties.Resources.Function.ToBitmapSource();
			UpdateVisuals();
		}
		protected virtual void UpdateVisuals()
		{
			ActivityBox.Title = Model.Title;
			ActivityBox.Subtext = Model.Subtext;
		}

		public static ActivityInfo CreateModel(Window owner)
		{
			return new StopActivityInfo();
		}
	}
}
