namespace WebServiceDesigner.Activities
{
    #region Using Directives

    using System.Windows;
    using WebServiceDesigner.DataModels;

    #endregion

    /// <summary>
    /// Generic base class for all activities that are branchig the program flow.
    /// </summary>
    /// <typeparam name="TModel">Type of the model, this activity uses.</typeparam>
    internal abstract class BranchingActivity<TModel> : Activity<TModel>, IBranchingActivity, IStopActivityHandling
    {
        #region Field declarations

        /// <summary>
        /// Dependency property for property "IsCollapsed".
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed",
            typeof(bool),
            typeof(BranchingActivity<TModel>),
            new PropertyMetadata(false, OnIsCollapsedPropertyChanged));

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Constructor assigns model.
        /// </summary>
        /// <param name="model">Model of this activity.</param>
        public BranchingActivity(TModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Constructor assigns model.
        /// </summary>
        /// <param name="model">Model of this activity.</param>
        /// <param name="createActivityBox">Flag indicates whether an activity box is added.</param>
        public BranchingActivity(TModel model, bool createActivityBox)
            : base(model, createActivityBox, true)
        {
        }

        /// <summary>
        /// Constructor assigns model.
        /// </summary>
        /// <param name="model">Model of this activity.</param>
        /// <param name="createActivityBox">Flag indicates whether an activity box is added.</param>
        /// <param name="addToChildCollection">Flag indicates whether this activity gets added to sizing the wrapping children collection.</param>
        public BranchingActivity(TModel model, bool createActivityBox, bool addToChildCollection)
            : base(model, createActivityBox, addToChildCollection)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets wheter this activity is collapsed or not.
        /// </summary>
        public bool IsCollapsed
        {
            get
            {
                return (bool)this.GetValue(IsCollapsedProperty);
            }

            set
            {
                this.SetValue(IsCollapsedProperty, value);
            }
        }

        #endregion

     
        #region Public Methods

        /// <summary>
        /// Updates the model references for all branches.
        /// </summary>
        public abstract void UpdateModelReferencesForBranches();

        #endregion

        #region Event Handling

        /// <summary>
        /// Gets called when the dependency property "IsCollapsed" has been changed.
        /// </summary>
        /// <param name="d">Source of the event.</param>
        /// <param name="e">Event args.</param>
        private static void OnIsCollapsedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BranchingActivity<TModel>).OnIsCollapsedChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        #endregion

        #region Internal Events Handling

        /// <summary>
        /// Raised when "IsCollapsed" property has changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        protected virtual void OnIsCollapsedChanged(bool oldValue, bool newValue)
        {
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Gets called when an activity box changes its state to (in-)activated.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        protected override void OnActivityBoxIsActivatedChanged(object sender, RoutedEventArgs e)
        {
            // The base call runs first so the model and IsActivated already hold the new state
            // before the expander and collapse state are derived from them.
            this.Execute(() =>
            {
                base.OnActivityBoxIsActivatedChanged(sender, e);

                // An inactive branch hides its expander and is forced collapsed, so its branches
                // are not drawn; activating it expands it again.
                this.ActivityBox.ShowExpander = this.ActivityBox.IsActivated;
                this.ActivityBox.IsCollapsed = !this.IsActivated;
            });
        }

        #endregion

        #region IStopActivityHandling Members

        /// <summary>
        /// Checks whether the container can have another stop activity.
        /// </summary>
        /// <returns><c>True</c> if the container can have another stop activity, <c>false</c> if not.</returns>
        public virtual bool CanAddStopActivity()
        {
            // By default a branching activity refuses stop activities; subclasses allow them under
            // their own rules.
            return false;
        }

        #endregion
    }
}
