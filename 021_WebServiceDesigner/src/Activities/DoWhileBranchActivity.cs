/*
 * Shows one loop branch as a panel holding an unlabeled branch box above a composite activity
 * built from the model's Activities list, and lets the parent swap in a new model or refresh the
 * contents.
 */
using System;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Designer;

namespace WebServiceDesigner.Activities {
    internal class DoWhileBranchActivity : Activity<BranchInfo>, IBranch {
        #region Fields

        private CompositeActivity _compositeActivity;
        
        #endregion

        #region Constructors
        
        public DoWhileBranchActivity(BranchInfo model)
            : base(model, false) {
            Children.Add(new BranchBox());
            Children.Add(_compositeActivity = new CompositeActivity(Model.Activities));
            AddLogicalChild(_compositeActivity);
        }
        
        #endregion

        #region Methods
        
        /// <summary>
        /// Looks the composite up among Children instead of using the field, so it reports false
        /// whenever that composite is not a child.
        /// </summary>
        public Boolean ContainsStopActivity() {
            CompositeActivity ca = Children.OfType<CompositeActivity>().FirstOrDefault();
            return ca != null && ca.ContainsSubActivityOfType<StopActivity>();
        }
        
        /// <summary>
        /// Repoints both this view and its composite at the new model.
        /// </summary>
        public void UpdateModelReference(BranchInfo model) {
            Model = model;
            _compositeActivity.UpdateModelReference(Model.Activities);
        }
        protected override void UpdateVisualsFromModelInternal() {
            _compositeActivity.UpdateVisualsFromModel(Model.Activities);
        }
        
        #endregion
    }
}
