using System;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// ECS document support class
    /// </summary>
    [System.ComponentModel.ToolboxItemFilterAttribute("ECS.1.0", System.ComponentModel.ToolboxItemFilterType.Require)]
    internal class ECSDocView : ECSDocViewBase
    {
        #region Private members

        /// <summary>
        /// The WindowsFormsView.
        /// </summary>
        private ModelViewControl _windowsFormViewControl;

        /// <summary>
        /// Auxiliary member for preserving selection
        /// </summary>
        private CurrentSelectionPusher _selectionPusher;

        #endregion

        #region Constructors

        /// <summary>
        /// Basic constructor, creates a window and assigns it to the Window
        /// property.
        /// </summary>
        /// <param name="docData">The DocData for this view</param>
        /// <param name="serviceProvider">The owner</param>
        public ECSDocView(ModelingDocData docData, IServiceProvider serviceProvider)
            : base(docData, serviceProvider)
        {
        }

        #endregion

        #region specialization of ModelViewControl and WindowsForms hosting

        /// <summary>
        /// The template view, reused as needed.
        /// </summary>
        protected ModelViewControl WindowsFormViewControl
        {
            // The control is created once on first access and then reused for the life of the
            // view.
            get
            {
                if (_windowsFormViewControl == null)
                {
                    _windowsFormViewControl = new ModelViewControl(this.ServiceProvider);
                }
                return _windowsFormViewControl;
            }
        }

        /// <summary>
        /// Override of base Window property.
        /// </summary>
        public override IWin32Window Window
        {
            get
            {
                return this.WindowsFormViewControl;
            }
        }

        /// <summary>
        /// This is called in response to the WM_INITIALUPDATE message.
        /// 
        /// Overrides the ModelingDocView.LoadView() method. 
        /// </summary>
        protected override bool LoadView()
        {
            // The control is bound only when the base load found a root element.
            bool loadSucceeded = base.LoadView();
            
            //  Load and initialize the view.
            if (loadSucceeded)
            {
                this.WindowsFormViewControl.DataBind(this.DocData.RootElement);
                // Currency managers in the control's components report their current item as the
                // selection.
                this.SelectionPusher.AddCurrencyManagerProvidersFromContainer(this.WindowsFormViewControl.Components);
            }
            return loadSucceeded;
        }
        #endregion

        #region Selection preservation

        /// <summary>
        /// Getter and setter for SelectionPusher.
        /// </summary>
        protected CurrentSelectionPusher SelectionPusher
        {
            get
            {
                if (_selectionPusher == null)
                {
                    // Created lazily once and kept for the life of the view.
                    _selectionPusher = new CurrentSelectionPusher(this.ServiceProvider, this);
                }
                return _selectionPusher;
            }
        }

        #endregion

        #region Selection Updating

        /// <summary>
        /// Override of ModelingDocView.DoSelectObjects() to allow selection updating.
        /// </summary>
        protected override void DoSelectObjects(uint count, object[] objects, uint flags)
        {
            // Update the designer selection to match that requested by Visual Studio
            base.SelectedElements.Clear();
            if (count > 0 && objects != null && objects.Length > 0)
            {
                // Copies at most count items and never more than the array holds, so a count
                // larger than the array cannot overrun it.
                for (int i = 0; i < count && i < objects.Length; i++)
                {
                    base.SelectedElements.Add(objects[i]);
                }
            }
            // Raised after every call, including an empty selection, so help context and selection
            // listeners refresh.
            this.OnSelectionChanged(null);
        }

        #endregion

    }
}
