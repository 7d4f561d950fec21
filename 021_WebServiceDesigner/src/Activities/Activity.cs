/*
 * Activity is the abstract layout element behind each node on the designer surface. It can create
 * an ActivityBox and route that box's delete, select, double-click, activation and collapse events
 * to virtual handlers that subclasses override. The IsSelected dependency property pushes
 * selection into the box and into the enclosing DrawingSurfaceBox. Parent lookups for the owning
 * dialog and container are cached on first use. Inserting and deleting neighbours is handed to the
 * nearest CompositeActivity.
 */
using System.Linq;
using System.Windows;
using WebServiceDesigner.Designer;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Activities
{
    abstract class Activity : DrawingSurfaceLayoutElement
    {
        public static readonly DependencyProperty
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(Activity),
                new PropertyMetadata(false, OnIsSelectedPropertyChanged));

        public abstract void UpdateVisualsFromModel(object model);

        private DesignerDialog _designerDialog;

        protected DesignerDialog DesignerDialog
        {
            get
            {
                // The lookup walks up with GetParent and caches the result; because ?? keeps only
                // non-null values, a null result is looked up again on the next access.
                this._designerDialog = this._designerDialog ?? this.GetParent<DesignerDialog>();
                return this._designerDialog;
            }
        }

        private CompositeActivity _containingContainer;

        public CompositeActivity ContainingContainer
        {
            get
            {
                // Once a non-null container is found it is kept, so later reads return that
                // container without walking the tree again.
                this._containingContainer = this._containingContainer ?? this.GetParent<CompositeActivity>();
                return this._containingContainer;
            }
        }

        /// <summary>
        /// Stays null when the constructor is called with createActivityBox set to false.
        /// </summary>
        protected ActivityBox ActivityBox { get; set; }

        /// <summary>
        /// Whether this activity is currently selected
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Activity)d).OnIsSelectedChanged((bool)e.OldValue, (bool)e.NewValue);
        }
        /// <summary>
        /// This method is called when the IsSelected property changes.
        /// </summary>
        /// <param name="oldValue">The old value</param>
        /// <param name="newValue">The new value</param>
        protected virtual void OnIsSelectedChanged(bool oldValue, bool newValue)
        {
            // The box is updated first, then the surface is told of the selection. Only a true
            // value registers this activity there; false does not clear the surface's
            // SelectedActivity. InvalidateMeasure re-runs layout so overrides that draw
            // differently when selected are refreshed.
            this.ActivityBox.IsSelected = newValue;

            if (newValue)
            {
                this.GetParent<DrawingSurfaceBox>().SelectedActivity = this;
            }

            InvalidateMeasure();
        }

        /// <summary>
        /// The default chain creates the box, wires its events and adds it to Children.
        /// </summary>
        public Activity()
            : this(true)
        {
        }
        public Activity(bool createActivityBox)
            : this(createActivityBox, true)
        {
        }
        public Activity(bool createActivityBox, bool addToChildCollection)
        {
            // Handlers are attached here, before any subclass constructor body runs. With
            // addToChildCollection false, the box is created and wired but not placed in Children.
            if (createActivityBox)
            {
                this.ActivityBox = new ActivityBox();
                this.ActivityBox.Deleted += OnActivityBoxDeleted;
                this.ActivityBox.Selected += OnActivityBoxSelected;
                this.ActivityBox.DoubleClicked += OnActivityBoxDoubleClicked;
                this.ActivityBox.IsActivatedChanged += OnActivityBoxIsActivatedChanged;
                this.ActivityBox.IsCollapsedChanged += OnActivityBoxIsCollapsedChanged;

                if (addToChildCollection) Children.Add(this.ActivityBox);
            }
        }

        /// <summary>
        /// Raise 'added' event (if subscribed)
        /// </summary>
        public void RaiseAddedEvent()
        {
            OnAdded();
        }

        /// <summary>
        /// Add another activity
        /// </summary>
        /// <param name="model">The model with the activity information</param>
        /// <param name="addBeforeCurrent">Whether to add the activity before or after this activity</param>
        public void AddActivity(DataModels.ActivityInfo model, bool addBeforeCurrent)
        {
            this.ContainingContainer.AddActivity(this, model, addBeforeCurrent);
        }

        /// <summary>
        /// Delete (with confirmation dialog)
        /// </summary>
        public void Delete()
        {
            Delete(true);
        }
        /// <summary>
        /// Delete (with or without confirmation dialog)
        /// </summary>
        /// <param name="confirmDeletion">Whether or not to show a confirmation dialog</param>
        public void Delete(bool confirmDeletion)
        {
            bool delete = true;

            if (confirmDeletion)
            {
                // Declining the confirmation leaves the activity, its selection and its model
                // untouched.
                if (!MessageBoxHelper.Confirm("Do you really want to delete the activity?"))
                {
                    delete = false;
                }
            }

            if (delete)
            {
                // Selection on the surface is cleared first, then the nearest CompositeActivity
                // removes this activity from its children and its model.
                this.GetParent<DrawingSurfaceBox>().SelectedActivity = null;
                this.GetParent<CompositeActivity>().DeleteActivity(this);
            }
        }

        public bool ContainsSubActivityOfType<T>() where T : Activity
        {
            return this.Children.OfType<T>().Any();
        }

        public bool IsLastConnectionPoint(ConnectionPoint connectionPoint)
        {
            // Finds the position of the given point among ConnectionPoint children only. Example:
            // with three points, passing the third gives index 2, and 2 + 1 == 3 returns true. An
            // absent point ends the loop at index == count, so the result is false. With no
            // points, 0 + 1 != 0 also gives false.
            var connectionPoints = this.Children.OfType<ConnectionPoint>();
            int numberOfConnectionPoints = connectionPoints.Count();
            int connectionPointIndex = 0;

            foreach (ConnectionPoint cp in connectionPoints)
            {
                if (cp == connectionPoint) break;
                connectionPointIndex++;
            }

            return (connectionPointIndex + 1) == numberOfConnectionPoints;
        }

        public Activity GetFirstActivity()
        {
            // Returns the first Activity in Children order, or null when there is none.
            return this.Children.OfType<Activity>().FirstOrDefault();
        }
        protected virtual void OnAdded()
        {
        }
        protected virtual void OnActivityBoxDeleted(object sender, RoutedEventArgs e)
        {
            // Deleting from the box goes through the confirming overload, so the user is asked
            // first.
            Delete();
        }
        protected virtual void OnActivityBoxSelected(object sender, RoutedEventArgs e)
        {
            // Setting IsSelected triggers OnIsSelectedChanged, which writes the state back to the
            // box and registers this activity with the surface.
            this.IsSelected = true;
        }
        protected virtual void OnActivityBoxDoubleClicked(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void OnActivityBoxIsActivatedChanged(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void OnActivityBoxIsCollapsedChanged(object sender, RoutedEventArgs e)
        {
        }
    }
}
