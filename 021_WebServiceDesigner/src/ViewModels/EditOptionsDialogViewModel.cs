using WebServiceDesigner.Core;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for an edit options dialog.
    /// </summary>
    internal class EditOptionsDialogViewModel : ViewModelBase
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value that indicates whether the EGOV or the UNICODE is used.
        /// </summary>
        public bool UnicodeSystem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include error details or not.
        /// </summary>
        public bool IncludeErrorDetails { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether default string input parameters and variables are set to 'EmptyString' instead of 'NULL'.
        /// </summary>
        public bool UseEmptyStringAsDefaultValueForInputParametersAndVariables { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether default structure input parameters and variables are set to an 'EmptyStructure' instead of 'NULL'.
        /// </summary>
        public bool UseEmptyStructureAsDefaultValueForInputParametersAndVariables { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="EditOptionsDialogViewModel"/> class with the specified options.
        /// </summary>
        /// <param name="unicodeSystem">If set to <c>true</c>, UNICODE is used instead of EGOV.</param>
        /// <param name="includeErrorDetails">If set to <c>true</c> error details are included.</param>
        /// <param name="useEmptyStringAsDefaultValueForInputParametersAndVariables">If set to <c>true</c> default string input parameters and variables are set to 'EmptyString' instead of 'NULL'.</param>
        /// <param name="useEmptyStructureAsDefaultValueForInputParametersAndVariables">If set to <c>true</c> default structure input parameters and variables are set to an 'EmptyStructure' instead of 'NULL'.</param>
        public EditOptionsDialogViewModel(
            bool unicodeSystem,
            bool includeErrorDetails,
            bool useEmptyStringAsDefaultValueForInputParametersAndVariables,
            bool useEmptyStructureAsDefaultValueForInputParametersAndVariables)
        {
            // Values are stored as given; the caller reads them back from the properties after the
            // dialog closes.
            UnicodeSystem = unicodeSystem;
            IncludeErrorDetails = includeErrorDetails;
            UseEmptyStringAsDefaultValueForInputParametersAndVariables = useEmptyStringAsDefaultValueForInputParametersAndVariables;
            UseEmptyStructureAsDefaultValueForInputParametersAndVariables = useEmptyStructureAsDefaultValueForInputParametersAndVariables;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Validates the form.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>True</c> if the form is valid, otherwise <c>False</c>.
        /// </returns>
        public bool Validate(out string message)
        {
            // These options are independent flags with no invalid combination, so validation
            // always succeeds and the message stays null.
            message = null;
            return message == null;
        }

        #endregion
    }
}
