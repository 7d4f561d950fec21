namespace WebServiceDesigner.Activities
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using WebServiceDesigner.Activities;
    using WebServiceDesigner.Core;
    using WebServiceDesigner.DataModels;
    using WebServiceDesigner.Designer;
    using WebServiceDesigner.Properties;

    #endregion

    /// <summary>
    /// Implementation of a composite activity.
    /// </summary>
    internal class CompositeActivity : Activity<ActivityInfoCollection>
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor assigns default activity model.
        /// </summary>
        public CompositeActivity()
            : this(new ActivityInfoCollection())
        {
        }

        /// <summary>
        /// Constructor for composite activity.
        /// </summary>
        /// <param name="model">Dialog which should give general information about this composite activity.</param>
        public CompositeActivity(ActivityInfoCollection model)
            : base(model, false)
        {
            // Children alternate as ConnectionPoint, Activity, ConnectionPoint, and so on,
            // starting with a single point. Add and delete rely on this pattern to compute
            // positions.
            this.SubActivities = new ActivityCollection();

            // this is needed for the first connection point index
            this.Children.Add(new ConnectionPoint());
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the collection of child activities.
        /// </summary>
        public ActivityCollection SubActivities { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an activity to the last connection point.
        /// </summary>
        /// <param name="activity">Activity to add.</param>
        public void AddActivity(Activity activity)
        {
            this.AddActivity(activity, true);
        }

        /// <summary>
        /// Adds an activity to the last connection point.
        /// </summary>
        /// <param name="activity">Activity to add.</param>
        /// <param name="addToModel">Flag indicates whether the activity should added to the model</param>
        public void AddActivity(Activity activity, bool addToModel)
        {
            // With no explicit point given, the activity is appended at the last connection point,
            // which is the end of the chain.
            var connectionPoints = this.Children.OfType<ConnectionPoint>().ToList();
            if (connectionPoints.Count > 0)
            {
                this.AddActivity(connectionPoints[connectionPoints.Count - 1], activity, addToModel);
            }
        }

        /// <summary>
        /// Adds an activity to the specified connection point.
        /// </summary>
        /// <param name="connectionPoint">Connection point to use.</param>
        /// <param name="activity">Activity to add.</param>
        public void AddActivity(ConnectionPoint connectionPoint, Activity activity)
        {
            this.AddActivity(connectionPoint, activity, true);
        }

        /// <summary>
        /// Adds an activity to the specified connection point.
        /// </summary>
        /// <param name="connectionPoint">Connection point to use.</param>
        /// <param name="activity">Activity to add.</param>
        /// <param name="addToModel">Flag indicates whether the activity should added to the model</param>
        public void AddActivity(ConnectionPoint connectionPoint, Activity activity, bool addToModel)
        {
            // A connection point that does not belong to this composite is silently ignored.
            var index = this.Children.IndexOf(connectionPoint);
            if (index > -1)
            {
                // A stop activity always goes at the very end, whatever point was chosen, and no
                // new connection point follows it, so nothing can be added after it.
                if (activity is StopActivity)
                {
                    // The stop activity is placed at the last connection point, so the slot
                    // computed below matches its position at the end.
                    index = this.Children.Count - 1;

                    // Below the drawing surface a termination point closes the chain; at the top
                    // level it is left out.
                    if (Parent is DrawingSurface)
                    {
                        this.Children.Add(activity);
                        this.Children.Add(new Separator());
                    }
                    else
                    {
                        this.Children.Add(activity);
                        this.Children.Add(new Separator());
                        this.Children.Add(new TerminationPoint());
                    }
                }
                else
                {
                    // Inserting the activity and then a new point at the same index gives [new
                    // point, activity, old point], which keeps the alternating pattern.
                    this.Children.Insert(index, activity);
                    this.Children.Insert(index, new ConnectionPoint());
                }

                this.AddLogicalChild(activity);

                // Because children alternate point and activity, an even child index maps to an
                // activity slot: point index 4 means two activities come before it, so the slot is
                // 2.
                var subActivityIndex = index / 2;
                // Appending at the end is handled apart from Insert so the count equal to the
                // index also works for an empty collection.
                if (this.SubActivities.Count == subActivityIndex)
                {
                    this.SubActivities.Add(activity);
                }
                else
                {
                    this.SubActivities.Insert(subActivityIndex, activity);
                }

                this.InvalidateMeasure();

                if (addToModel)
                {
                    if (this.Model == null)
                    {
                        throw new InvalidOperationException("Model (activities) are not defined for CompositeActivity type.");
                    }

                    // Models are inserted at the same slot as the visuals, which keeps
                    // SubActivities and Model index-aligned; activities without an ActivityInfo
                    // model add nothing.
                    var model = (activity as IActivityModel).ModelBase;
                    if (model != null)
                    {
                        if (this.Model.Count == subActivityIndex)
                        {
                            this.Model.Add(model);
                        }
                        else
                        {
                            this.Model.Insert(subActivityIndex, model);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an activity to the drawing surface next to an activity.
        /// </summary>
        /// <param name="activity">Activity to add new activity next to.</param>
        /// <param name="model">Model data of new activity.</param>
        /// <param name="addBeforeCurrent">Determines the direction where to add.</param>
        public void AddActivity(Activity activity, ActivityInfo model, bool addBeforeCurrent)
        {
            // The activity sits between two connection points, so the point just before or after
            // it is the place to insert.
            var index = this.Children.IndexOf(activity);

            // index has to be greater than 0 and activity has to be
            // different to last one
            //
            // next to a start activity and directly behind an end
            // activity there is no empty connector.
            if (index > 0 && index < this.Children.Count - 1)
            {
                // get connector point from where the activity will be added
                var connectionPoint = this.Children[addBeforeCurrent ? index - 1 : index + 1] as ConnectionPoint;
                if (connectionPoint != null)
                {
                    // create instance of visual element from model data
                    var visualAttribute = model.GetType().GetCustomAttributes(true).OfType<ActivityVisualElementAttribute>().FirstOrDefault();
                    // The model type must carry an attribute naming an Activity subclass, which is
                    // built with the model as its only constructor argument.
                    if (visualAttribute == null || visualAttribute.VisualElementType == null || !visualAttribute.VisualElementType.InheritsOrImplements(typeof(Activity)))
                    {
                        throw new InvalidOperationException("Visual element type does is not defined correctly.");
                    }

                    var newActivity = (Activity)Activator.CreateInstance(visualAttribute.VisualElementType, model);

                    // add visual activity to the drawing surface
                    this.AddActivity(connectionPoint, newActivity);

                    // update the activity based on that model information
                    newActivity.UpdateVisualsFromModel(model);

                    // select that activity
                    newActivity.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Removes an activity from this composite activity.
        /// </summary>
        /// <param name="activity">Activity to remove.</param>
        public void DeleteActivity(Activity activity)
        {
            // Removing at the same index twice drops the activity and the point after it; a stop
            // activity also takes its separator with it, and below the drawing surface the
            // termination point it added.
            var index = this.Children.IndexOf(activity);
            if (index > -1)
            {
                this.Children.RemoveAt(index);
                this.Children.RemoveAt(index);
                if (activity is StopActivity && !(Parent is DrawingSurface))
                {
                    this.Children.RemoveAt(index);
                }

                this.RemoveLogicalChild(activity);
                this.SubActivities.Remove(activity);

                this.InvalidateMeasure();

                // remove the visual activity from the model
                var model = (activity as IActivityModel).ModelBase;
                if (model != null)
                {
                    // The model is removed by reference, so this relies on the visual and the
                    // collection still sharing the same instance.
                    this.Model.Remove(model);
                }
            }
        }

        /// <summary>
        /// Replaces the model of an activity.
        /// </summary>
        /// <param name="currentModel">Model data to be replaced.</param>
        /// <param name="newModel">Model data to replace with.</param>
        /// <returns>Source model that has been replaced.</returns>
        public ActivityInfo ReplaceActivityModel(ActivityInfo currentModel, ActivityInfo newModel)
        {
            // The result is cast by callers to their own model type, so it must be the model that
            // is now stored in the collection.
            return this.Model.Replace(currentModel, newModel);
        }

        /// <summary>
        /// Updating the activity model reference.
        /// </summary>
        /// <param name="model">Model data to be updated.</param>
        public void UpdateModelReference(ActivityInfoCollection model)
        {
            // Only the reference is swapped; existing child visuals are not rebuilt here.
            this.Model = model;
        }

        /// <summary>
        /// Intenal implementation for updating composition of this activity.
        /// </summary>
        protected override void UpdateVisualsFromModelInternal()
        {
            // add the new and updated children model data
            foreach (var model in this.Model)
            {
                // create instance of visual element from model data
                var visualAttribute = model.GetType().GetCustomAttributes(true).OfType<ActivityVisualElementAttribute>().FirstOrDefault();
                // Visuals are added with addToModel false because the models are already in
                // this.Model; adding them again would duplicate them.
                if (visualAttribute == null || visualAttribute.VisualElementType == null || !visualAttribute.VisualElementType.InheritsOrImplements(typeof(Activity)))
                {
                    throw new InvalidOperationException("Visual element type does is not defined correctly.");
                }

                var newActivity = (Activity)Activator.CreateInstance(visualAttribute.VisualElementType, model);

                // add visual activity to the drawing surface
                this.AddActivity(newActivity, false);

                // update the activity based on that model information
                newActivity.UpdateVisualsFromModel(model);
            }
        }

        #endregion
    }
}
