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
    /// Implementation of the add item activity.
    /// </summary>
    internal class AddItemActivity : Activity<AddItemActivityInfo>
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor for add item activity.
        /// </summary>
        /// <param name="model">Dialog which should give general information about this add item activity.</param>
        public AddItemActivity(AddItemActivityInfo model)
            : base(model)
        {
            // The title and subtext are filled from the model straight away, so a loaded activity
            // shows its data before any dialog opens.
            this.ActivityBox.Icon = Properties.Resources.AddItem.ToBitmapSource();

            this.UpdateVisuals();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Gets called when this activity has been added to the model.
        /// </summary>
        protected override void OnAdded()
        {
            // A freshly added activity opens its dialog at once; passing true makes a cancel
            // delete it again.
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
            // The model is published in the shared context before the dialog is built, which
            // presumably lets the dialog see the object being edited.
            ObjectContext.Set(this.Model);

            var dialog = new AddItemActivityDialog(this.Model) { Owner = this.DesignerDialog };
            if (dialog.ShowDialog() == true)
            {
                // The container swaps the old model for the dialog's edited copy inside its
                // collection, and the returned model becomes this activity's model.
                this.Model = (AddItemActivityInfo)this.ContainingContainer.ReplaceActivityModel(this.Model, dialog.ViewModel.AddItem);

                this.UpdateVisuals();
            }
            // if the activity was added and the dialog gets canceled we have to delete this activity
            else if (added)
            {
                // Cancelling only removes the activity on first add; cancelling an edit of an
                // existing activity keeps it unchanged.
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
            return new AddItemActivityInfo();
        }

        #endregion
    }
}
