/*
 * Shows one switch branch as a panel with a labeled branch box above a composite activity built
 * from the model's Activities. Its Label dependency property drives the box text. Setting it, as
 * SwitchActivity.UpdateVisuals does, triggers OnLabelPropertyChanged, which forwards the new value
 * to _branchBox. The parent can also swap in a new model or refresh the composite from it.
 */
using System;
using System.Linq;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Designer;

namespace WebServiceDesigner.Activities {
    internal class SwitchBranchActivity : Activity<BranchInfo>, IBranch {
        #region Properties

        public String Label {
            get { return (String)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        
        #endregion

        #region Events

        /// <summary>
        /// Static callback registered with LabelProperty; it routes each change to the instance
        /// whose value changed.
        /// </summary>
        private static void OnLabelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((SwitchBranchActivity)d).OnLabelChanged((String)e.OldValue, (String)e.NewValue);
        }
        protected virtual void OnLabelChanged(String oldValue, String newValue) {
            _branchBox.Label = newValue;
        }
        
        #endregion

        #region Fields
        
        private BranchBox _branchBox;
        private CompositeActivity _compositeActivity;
        
        #endregion

        #region Constructors
        
        public SwitchBranchActivity(BranchInfo model)
            : base(model, false) {
            // The box starts from Model.Label, not from the Label property, which keeps its empty
            // default until it is set.
            Children.Add(_branchBox = new BranchBox(Model.Label));
            Children.Add(_compositeActivity = new CompositeActivity(Model.Activities));
            AddLogicalChild(_compositeActivity);
        }
        
        #endregion

        #region Methods
        
        /// <summary>
        /// Searches Children rather than using the field, so it returns false whenever the
        /// composite is not a child.
        /// </summary>
        public Boolean ContainsStopActivity() {
            CompositeActivity ca = Children.OfType<CompositeActivity>().FirstOrDefault();
            return ca != null && ca.ContainsSubActivityOfType<StopActivity>();
        }
        
        public void UpdateModelReference(BranchInfo model) {
            Model = model;
            _compositeActivity.UpdateModelReference(Model.Activities);
        }
        protected override void UpdateVisualsFromModelInternal() {
            _compositeActivity.UpdateVisualsFromModel(Model.Activities);
        }
        
        #endregion

        #region Dependency properties

        /// <summary>
        /// The default value is an empty string, and the callback runs only when a set actually
        /// changes the value.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(String), typeof(SwitchBranchActivity), new PropertyMetadata(String.Empty, OnLabelPropertyChanged));
        
        #endregion
    }
}
