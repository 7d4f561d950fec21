/*
 * Shows a switch activity as a panel. The activity box is centered at the top, and each model
 * branch gets a view placed side by side below it, 40 apart. Each branch has its own green path
 * joining it to the box and, unless the branch holds a stop activity, to the bottom center. Each
 * branch view, its path and its model ID are kept together in a SwitchBranch, and _branches is the
 * list that the layout, collapse and update code iterate. An accepted edit dialog replaces the
 * model. UpdateModelReferencesForBranches then reconciles _branches with the new branch set by ID,
 * and UpdateVisuals copies the labels across.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Designer;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Activities {
    internal class SwitchActivity : BranchingActivity<SwitchActivityInfo> {
        #region Fields
        
        private Rectangle _selectionRubberband;
        /// <summary>
        /// Each entry pairs a branch view with its path and the ID of the model branch it shows, in
        /// left-to-right order.
        /// </summary>
        private SwitchBranchCollection _branches;

        #endregion

        #region Constructors
        
        public SwitchActivity(SwitchActivityInfo model)
            : base(model) {
            _selectionRubberband = new Rectangle {
                RadiusX = 7,
                RadiusY = 7,
                StrokeDashArray = new DoubleCollection { 1.2, 2.4 },
                StrokeThickness = 1,
                Stroke = new SolidColorBrush(Colors.DarkGray)
            };
            Children.Add(_selectionRubberband);

            ActivityBox.Icon = Properties.Resources.Switch.ToBitmapSource();
            ActivityBox.ShowExpander = Model.IsActivated;

            _branches = new SwitchBranchCollection();
            foreach (var b in Model.Branches) {
                SwitchBranchActivity ba = new SwitchBranchActivity(b);
                Path p = CreateBranchPath();
                Children.Add(p);
                Children.Add(ba);
                AddLogicalChild(ba);
                // The model branch ID is stored so that later model replacements can match views
                // to branches.
                _branches.Add(new SwitchBranch { ID = b.ID, Path = p, Activity = ba });
            }

            UpdateVisuals();
        }
        
        #endregion

        #region Methods
        
        /// <summary>
        /// True unless every branch already holds a stop activity. With no branches both counts are
        /// 0, so it returns false.
        /// </summary>
        public override Boolean CanAddStopActivity() {
            return !(_branches.Count == _branches.Count(b => b.Activity.ContainsStopActivity()));
        }
        /// <summary>
        /// A collapsed switch takes only the box's size. Otherwise branches sit side by side. For
        /// example, widths 100, 150 and 120 with the tallest at 200, under a box 50 high, give 370
        /// + 2*40 = 450 wide and 200 + 50 + 40 = 290 high.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) {
            ActivityBox.Measure(availableSize);
            if (IsCollapsed) return ActivityBox.DesiredSize;

            Size activitySize = new Size();
            _selectionRubberband.Measure(availableSize);
            foreach (var b in _branches) {
                b.Path.Measure(availableSize);
                b.Activity.Measure(availableSize);
                Size branchSize = b.Activity.DesiredSize;
                activitySize.Width += branchSize.Width;
                activitySize.Height = Math.Max(activitySize.Height, branchSize.Height);
            }

            // Gaps go only between branches, so one branch or none adds no extra width.
            activitySize.Width += 40 * Math.Max(0, _branches.Count - 1);
            activitySize.Height += ActivityBox.DesiredSize.Height + 40;

            return activitySize;
        }
        protected override Size ArrangeOverride(Size finalSize) {
            ActivityBox.Arrange(new Rect(
                new Point(finalSize.Width / 2 - ActivityBox.DesiredSize.Width / 2, 0),
                ActivityBox.DesiredSize)
            );

            if (!IsCollapsed) {
                if (IsSelected) {
                    _selectionRubberband.Width = finalSize.Width + 30;
                    _selectionRubberband.Height = finalSize.Height + 40;
                    _selectionRubberband.Arrange(new Rect(new Point(-15, -30), new Size(finalSize.Width + 30, finalSize.Height + 40)));
                }
                else {
                    _selectionRubberband.Arrange(new Rect(new Point(0, 0), new Size(0, 0)));
                }

                // x is the panel's horizontal center, y is the top of every branch (20 below the
                // box), and hal and har are the box's left and right edges.
                Double x = finalSize.Width / 2;
                Double y = ActivityBox.DesiredSize.Height + 20;
                Size ha = new Size(ActivityBox.DesiredSize.Width / 2, ActivityBox.DesiredSize.Height / 2);
                Double hal = x - ha.Width;
                Double har = x + ha.Width;

                Double curx = 0;
                Int32 index = 1;

                // Take the 450 width above and a 100x50 box: x is 225 and the box spans 175 to
                // 275. The branches center at 50, 215 and 390. The first and last lines rise to y
                // 25 and get connectors to 175 and 275, while the middle line stops at y 50.
                foreach (var b in _branches) {
                    Double bx = curx + b.Activity.DesiredSize.Width / 2;
                    GeometryGroup g = new GeometryGroup();
                    // A branch centered beyond the box's edges is reached by a line up to the
                    // box's vertical middle, where the horizontal connectors run; a branch under
                    // the box stops at the box's bottom.
                    if (bx < hal || bx > har) {
                        g.Children.Add(new LineGeometry(new Point(bx, y), new Point(bx, ha.Height)));
                    }
                    else {
                        g.Children.Add(new LineGeometry(new Point(bx, y), new Point(bx, ActivityBox.DesiredSize.Height)));
                    }

                    // Only the outermost branches get a horizontal connector from their center to
                    // the nearer box edge at mid-height. Inner branches lie between them, so their
                    // vertical lines meet those runs.
                    if (_branches.Count > 1) {
                        if (index == 1) {
                            g.Children.Add(new LineGeometry(new Point(bx - 1, ha.Height), new Point(x - ha.Width, ha.Height)));
                        }
                        if (index == _branches.Count) {
                            g.Children.Add(new LineGeometry(new Point(bx + 1, ha.Height), new Point(x + ha.Width, ha.Height)));
                        }
                    }

                    // Branches holding a stop activity get no line downward. The rest drop to the
                    // panel's bottom edge and run horizontally to its center.
                    if (!b.Activity.ContainsStopActivity()) {
                        g.Children.Add(new LineGeometry(new Point(bx, y + b.Activity.DesiredSize.Height - 1), new Point(bx, finalSize.Height - 1)));
                        g.Children.Add(new LineGeometry(new Point(bx - 1, finalSize.Height - 1), new Point(x + 1, finalSize.Height - 1)));
                    }

                    b.Path.Data = g;
                    b.Path.Arrange(new Rect(new Point(0, 0), finalSize));
                    b.Activity.Arrange(new Rect(new Point(curx, y), b.Activity.DesiredSize));

                    // Advances by this branch's width plus the same 40 gap counted in
                    // MeasureOverride.
                    curx += b.Activity.DesiredSize.Width + 40;

                    index++;
                }
            }

            return finalSize;
        }
        
        protected override void OnAdded() {
            this.Execute(() => {
                ShowDialog(true);
            });
        }
        protected override void OnActivityBoxDoubleClicked(Object sender, RoutedEventArgs e) {
            this.Execute(() => {
                ShowDialog(false);
            });
        }
        /// <summary>
        /// Collapsing detaches the rubberband and every branch view and path, both visually and
        /// logically; expanding appends them back, so Children holds them only while expanded.
        /// </summary>
        protected override void OnActivityBoxIsCollapsedChanged(Object sender, RoutedEventArgs e) {
            this.Execute(() => {
                IsCollapsed = ActivityBox.IsCollapsed;
                if (IsCollapsed) {
                    Children.Remove(_selectionRubberband);
                    foreach (var b in _branches) {
                        Children.Remove(b.Activity);
                        Children.Remove(b.Path);
                        RemoveLogicalChild(b.Activity);
                    }
                }
                else {
                    Children.Add(_selectionRubberband);
                    foreach (var b in _branches) {
                        Children.Add(b.Activity);
                        Children.Add(b.Path);
                        AddLogicalChild(b.Activity);
                    }
                }
            });
        }
        /// <summary>
        /// An accepted dialog replaces the model before the branches are reconciled against it.
        /// Cancelling right after adding deletes the activity.
        /// </summary>
        protected virtual void ShowDialog(Boolean added) {
            SwitchActivityDialog dlg = new SwitchActivityDialog(Model) { Owner = DesignerDialog };
            if (dlg.ShowDialog().GetValueOrDefault()) {
                Model = (SwitchActivityInfo)ContainingContainer.ReplaceActivityModel(Model, dlg.ViewModel.Switch);
                UpdateModelReferencesForBranches();
                UpdateVisuals();
            }
            else if (added) {
                Delete(false);
            }
        }
        /// <summary>
        /// Reconciles the branch views with the replaced model by ID in three passes. First it
        /// drops views whose ID the model no longer returns, then it rewires the survivors, then it
        /// creates views for new IDs.
        /// </summary>
        public override void UpdateModelReferencesForBranches() {
            // Removals are collected first because removing from _branches while enumerating it
            // would throw.
            SwitchBranchCollection branchesToRemove = new SwitchBranchCollection();
            foreach (var ba in _branches) {
                var b = Model.Branches[ba.ID];
                if (b == null) {
                    branchesToRemove.Add(ba);
                }
            }

            foreach (var branchToRemove in branchesToRemove) {
                Children.Remove(branchToRemove.Activity);
                Children.Remove(branchToRemove.Path);
                RemoveLogicalChild(branchToRemove.Activity);
                _branches.Remove(branchToRemove);
            }

            foreach (var mb in Model.Branches) {
                SwitchBranch b = _branches[mb.ID];
                if (b != null) {
                    b.Activity.UpdateModelReference(mb);
                }
                else {
                    SwitchBranchActivity ba = new SwitchBranchActivity(mb);
                    Path p = CreateBranchPath();
                    // While collapsed, the new view is only recorded in _branches. Expanding adds
                    // every entry, so adding it now would put it into Children twice.
                    if (!IsCollapsed) {
                        Children.Add(p);
                        Children.Add(ba);
                        AddLogicalChild(ba);
                    }
                    _branches.Add(new SwitchBranch { ID = mb.ID, Path = p, Activity = ba });
                }
            }

            // The branch count or sizes may have changed, so layout is redone.
            InvalidateMeasure();
        }
        protected virtual void UpdateVisuals() {
            ActivityBox.Title = Model.Title;
            ActivityBox.Subtext = Model.Subtext;

            // Pairs _branches[i] with Model.Branches[i] by position, not by ID.
            for (Int32 i = 0; i < _branches.Count; i++) {
                _branches[i].Activity.Label = Model.Branches[i].Label;
            }
        }
        protected override void UpdateVisualsFromModelInternal() {
            for (Int32 i = 0; i < _branches.Count; i++) {
                _branches[i].Activity.UpdateVisualsFromModel(Model.Branches[i]);
            }
        }

        public static ActivityInfo CreateModel(Window owner) {
            return new SwitchActivityInfo();
        }
        private Path CreateBranchPath() {
            return new Path { Stroke = new SolidColorBrush(Colors.Green), StrokeThickness = 2 };
        }
        
        #endregion

        #region SwitchBranch
        
        private class SwitchBranch {
            #region Properties
            
            public String ID { get; set; }
            public Path Path { get; set; }
            public SwitchBranchActivity Activity { get; set; }
            
            #endregion
        }

        #endregion

        #region SwitchBranchCollection
        
        private class SwitchBranchCollection : Collection<SwitchBranch> {
            #region Indexers
            
            /// <summary>
            /// Linear search returning the first entry with a matching ID, or null when none
            /// matches; UpdateModelReferencesForBranches relies on that null to spot new model
            /// branches.
            /// </summary>
            public SwitchBranch this[String id] {
                get {
                    foreach (SwitchBranch b in this) {
                        if (b.ID == id) return b;
                    }
                    return null;
                }
            }
            
            #endregion
        }

        #endregion
    }
}
