namespace BCSConnector.ViewModels
{
    using Microsoft.SharePoint.BusinessData.Administration.Client;
    using System.Collections.Generic;
    using BCSConnector.Core;
    using BCSConnector.Helper;

    /// <summary>
    /// Provides properties and methods for the OpenModelDialog
    /// </summary>
    internal class OpenModelDialogViewModel : ViewModelBase
    {
        Model _selectedModel;

        /// <summary>
        /// Gets the SharePoint models
        /// </summary>
        public List<Model> Models { get; private set; }

        /// <summary>
        /// Gets or sets the selected model
        /// </summary>
        public Model SelectedModel
        {
            get { return _selectedModel; }
            set { SetProperty(value, ref _selectedModel); }
        }

        /// <summary>
        /// Constructor for design time
        /// </summary>
        public OpenModelDialogViewModel()
        {
            // Models starts out as an empty list so that bindings at design time never see null.
            this.Models = new List<Model>();            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="models">List of SharePoint models</param>
        public OpenModelDialogViewModel(List<Model> models) : this()
        {
            // A null models argument is treated like an empty list, leaving SelectedModel null.
            if (models != null)
                this.Models = models;
            else
                this.Models = new List<Model>();

            // The first model is preselected so the dialog opens with a choice already made.
            if (this.Models.Count > 0)
                this.SelectedModel = this.Models[0];
        }
    }
}
