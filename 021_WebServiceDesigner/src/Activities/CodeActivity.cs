namespace WebServiceDesigner.Activities
{
    #region Using Directives

    using System.Windows;
    using WebServiceDesigner.Core;
    using WebServiceDesigner.DataModels;
    using WebServiceDesigner.Properties;

    #endregion

    /// <summary>
    /// Implementation of the code activity.
    /// </summary>
    internal class CodeActivity : Activity<CodeActivityInfo>
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor for code activity.
        /// </summary>
        /// <param name="model">Dialog which should give general information about this code activity.</param>
        public CodeActivity(CodeActivityInfo model)
            : base(model)
        {
            // The icon is set before the visuals are filled, so a new box is complete once
            // construction returns.
            this.ActivityBox.Icon = Properties.Resources.Code.ToBitmapSource();

            this.UpdateVisuals();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Gets called when this activity has been added to the model.
        /// </summary>
        protected override void OnAdded()
        {
            // Opening the dialog with true means a cancel right after adding removes this activity
            // again.
            this.Execute(() =>
            {
                this.ShowDialog(true);
            });
        }

        /// <summary>
        /// Gets called when the activity box got double clicked.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected override void OnActivityBoxDoubleClicked(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                this.ShowDialog(false);
            });
        }

        /// <summary>
        /// Shows the dialog to edit the data used in this activity.
        /// </summary>
        /// <param name="added">Flag indicates whether that activity has been added to the model.</param>
        protected virtual void ShowDialog(bool added)
        {
            // The current model is put into the shared context before the dialog is built from it.
            ObjectContext.Set(this.Model);

            var dialog = new CodeActivityDialog(this.Model) { Owner = this.DesignerDialog };
            if (dialog.ShowDialog() == true)
            {
                // ReplaceActivityModel puts the edited copy into the container's collection at the
                // old model's place and hands back the model to keep.
                this.Model = (CodeActivityInfo)this.ContainingContainer.ReplaceActivityModel(this.Model, dialog.ViewModel.Code);

                this.UpdateVisuals();
            }
            // if the activity was added and the dialog gets canceled we have to delete this activity
            else if (added)
            {
                // Only a newly added activity is deleted on cancel; editing an existing one leaves
                // it as it was.
                this.Delete(false);
            }
        }

        #endregion

        #region Internal Methods

        protected virtual void UpdateVisuals()
        {
            this.ActivityBox.Title = this.Model.Title;
            this.ActivityBox.Subtext = this.Model.Subtext;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates an activity type specific model to be used when adding a new activity on the drawing surface.
        /// </summary>
        /// <param name="owner">Owner window.</param>
        /// <returns>New created model for that activity.</returns>
        public static ActivityInfo CreateModel(Window owner)
        {
            return new CodeActivityInfo();
        }

        #endregion
    }
}
