using WebServiceDesigner.Core;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Backs the OpenAPI options dialog; edits a copy and keeps the reference passed in.
    /// </summary>
    internal class OpenAPIOptionsDialogViewModel : ViewModelBase
    {
        #region Private fields
        private OpenAPIOptions _options;
        #endregion Private fields

        #region Properties

        /// <summary>
        /// Gets OpenAPIOptionsOriginal as OpenAPIOptions.
        /// </summary>
        public OpenAPIOptions OpenAPIOptionsOriginal { get; private set; }
        /// <summary>
        /// Gets or sets the OpenAPIOptions.
        /// </summary>
        public OpenAPIOptions OpenAPIOptions
        {
            get { return _options; }
            set
            {
                SetProperty(value, ref _options, "OpenAPIOptions");
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenAPIOptionsDialogViewModel"/> class.
        /// </summary>
        /// <param name="options">The OpenAPIOptions object.</param>
        public OpenAPIOptionsDialogViewModel(OpenAPIOptions options)
        {
            // Edits a clone, or fresh default options when none are given, so the passed object is
            // not changed here.
            OpenAPIOptions = options != null ? options.Clone() as OpenAPIOptions : new OpenAPIOptions();
            // Keeps the reference as passed, which may be null.
            OpenAPIOptionsOriginal = options;
        }

        #endregion Constructor
        
        /// <summary>
        /// Validates a value of the instance.
        /// </summary>
        /// <param name="message">The message to return to the caller.</param>
        public bool Validate(out string message)
        {
            // There are no checks, so this always returns true.
            message = null;
            return message == null;
        }
    }
}
