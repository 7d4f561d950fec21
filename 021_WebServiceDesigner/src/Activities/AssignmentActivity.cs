namespace WebServiceDesigner.Activities
{
    #region Using Directives

    using System.Windows;
    using WebServiceDesigner.Activities;
    using WebServiceDesigner.Core;
    using WebServiceDesigner.DataModels;
    using WebServiceDesigner.Properties;

    #endregion

    /// <summary>
    /// Implementation of the assignment activity.
    /// </summary>
    internal class AssignmentActivity : Activity<AssignmentActivityInfo>
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor for assignment activity.
        /// </summary>
        /// <param name="model">Dialog which should give general information about this assignment activity.</param>
        public AssignmentActivity(AssignmentActivityInfo model)
            : base(model)
        {
            // The icon and the text from the model are set during construction so the box is fully
            // drawn before it is added.
            this.ActivityBox.Icon = Properties.Resources.Assignment.ToBitmapSource();

            this.UpdateVisuals();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Gets called when this activity has been added to the model.
        /// </summary>
        protected override void OnAdded()
        {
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
            // The model is placed in the shared context before the dialog is created from it.
            ObjectContext.Set(this.Model);

            var dialog = new AssignmentActivityDialog(this.Model) { Owner = this.DesignerDialog };
            if (dialog.ShowDialog() == true)
            {
                // The edited copy replaces the old model in the container, and the model that
                // comes back becomes this activity's model.
                this.Model = (AssignmentActivityInfo)this.ContainingContainer.ReplaceActivityModel(this.Model, dialog.ViewModel.Assignment);

                this.UpdateVisuals();
            }
            // if the activity was added and the dialog gets canceled we have to delete this activity
            else if (added)
            {
                // Cancelling removes the activity only when it was just added; an existing
                // assignment is kept.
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
            return new AssignmentActivityInfo();
        }

        #endregion
    }
}
