namespace WebServiceDesigner.Activities
{
    #region Using Directives

    using System;
    using System.Windows;
    using WebServiceDesigner.DataModels;
    using WebServiceDesigner.Designer;

    #endregion

    /// <summary>
    /// Generic base class for activity elements.
    /// </summary>
    /// <typeparam name="TModel">Type of the model, this activity uses.</typeparam>
    internal abstract class Activity<TModel> : Activity, IActivityModel
    {
        #region Field declarations

        /// <summary>
        /// Dependency property for property "IsActivated".
        /// </summary>
        public static readonly DependencyProperty IsActivatedProperty = DependencyProperty.Register("IsActivated",
            typeof(bool),
            typeof(Activity<TModel>),
            new PropertyMetadata(true, OnIsActivatedPropertyChanged));

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Constructor assigns model.
        /// </summary>
        /// <param name="model">Model of this activity.</param>
        public Activity(TModel model)
            : this(model, true)
        {
        }

        /// <summary>
        /// Constructor assigns model.
        /// </summary>
        /// <param name="model">Model of this activity.</param>
        /// <param name="createActivityBox">Flag indicates whether an activity box is added.</param>
        public Activity(TModel model, bool createActivityBox)
            : this(model, createActivityBox, true)
        {
        }

        /// <summary>
        /// Constructor assigns model.
        /// </summary>
        /// <param name="model">Model of this activity.</param>
        /// <param name="addActivityBox">Flag indicates whether an activity box is added.</param>
        /// <param name="addToChildCollection">Flag indicates whether this activity gets added to sizing the wrapping children collection.</param>
        public Activity(TModel model, bool addActivityBox, bool addToChildCollection)
            : base(addActivityBox, addToChildCollection)
        {
            // A null model is allowed; a fresh instance is created instead, so TModel needs a
            // public parameterless constructor or Activator throws here.
            if (model != null)
            {
                this.Model = model;
            }
            else
            {
                this.Model = (TModel)Activator.CreateInstance(typeof(TModel));
            }

            // if the model is of type ActivityInfo copy IsActivated flag to this activity
            if (this.Model is ActivityInfo)
            {
                // The box and the dependency property both start from the model's flag, so a model
                // saved as inactive is drawn inactive from the start. This runs after base
                // construction; the activity box is absent when the base was told not to add one.
                this.IsActivated = (this.Model as ActivityInfo).IsActivated;
                if (this.ActivityBox != null)
                {
                    this.ActivityBox.IsActivated = this.IsActivated;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the model that defines this activity.
        /// </summary>
        public TModel Model { get; protected set; }

        /// <summary>
        /// Gets the base model.
        /// </summary>
        public ActivityInfo ModelBase
        {
            // Null when TModel does not derive from ActivityInfo, as with the collection model of
            // a composite activity; callers must check for null.
            get
            {
                return this.Model as ActivityInfo;
            }
        }

        /// <summary>
        /// Gets or sets wheter this activity is activated or not.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return (bool)this.GetValue(IsActivatedProperty);
            }

            set
            {
                this.SetValue(IsActivatedProperty, value);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Gets called when the dependency property "IsActivated" has changed.
        /// </summary>
        /// <param name="d">Source of the event.</param>
        /// <param name="e">Event args.</param>
        private static void OnIsActivatedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Activity<TModel>).OnIsActivatedChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        #endregion

        #region Internal Events Handling

        /// <summary>
        /// Raised when "IsActivated" property has changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        protected virtual void OnIsActivatedChanged(bool oldValue, bool newValue)
        {
            // Layout depends on the activated state, so a change has to trigger a new measure
            // pass.
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Gets called when an activity box changes its state to (in-)activated.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        protected override void OnActivityBoxIsActivatedChanged(object sender, RoutedEventArgs e)
        {
            // The model is written first so it already holds the new state when setting
            // IsActivated raises its change callback.
            if (this.Model is ActivityInfo)
            {
                (this.Model as ActivityInfo).IsActivated = this.ActivityBox.IsActivated;
            }

            this.IsActivated = this.ActivityBox.IsActivated;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updating composition of this activity from a model that gets passed.
        /// </summary>
        /// <param name="model">Model data.</param>
        /// <remarks>
        /// This virtual method is used to update the visual element to a replaced model that has a defferent type.
        /// </remarks>
        public override void UpdateVisualsFromModel(object model)
        {
            // The check is on the exact type, so a subclass of TModel is rejected even though the
            // cast would succeed.
            if (model == null || model.GetType() != typeof(TModel))
            {
                throw new InvalidOperationException("Model is not of type '{0}'.".ReplaceWith(typeof(TModel)));
            }

            // The model is swapped before the internal update runs, because overrides read
            // this.Model to rebuild their visuals.
            this.Model = (TModel)model;
            this.UpdateVisualsFromModelInternal();
        }

        /// <summary>
        /// Intenal implementation for updating composition of this activity.
        /// </summary>
        protected virtual void UpdateVisualsFromModelInternal()
        {
        }

        #endregion
    }
}
