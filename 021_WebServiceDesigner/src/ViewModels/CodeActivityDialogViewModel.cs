using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Backs the custom code dialog; edits a clone, so the original CodeActivityInfo stays
    /// untouched until the caller copies the result back.
    /// </summary>
    internal class CodeActivityDialogViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gets the Code.
        /// </summary>
        public CodeActivityInfo Code { get; private set; }
        /// <summary>
        /// Gets the Parameters.
        /// </summary>
        public MappingItemCollection Parameters { get; private set; }
        /// <summary>
        /// Gets the Variables.
        /// </summary>
        public MappingItemCollection Variables { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeActivityDialogViewModel"/> class.
        /// </summary>
        /// <param name="code">The CodeActivityInfo that represents custom code.</param>
        public CodeActivityDialogViewModel(CodeActivityInfo code)
        {
            // A Clone result of another type would leave Code null.
            Code = code.Clone() as CodeActivityInfo;
            Parameters = MappingItemHelper.GetItemCollectionForParameters();
            Variables = MappingItemHelper.GetItemCollectionForVariables();
        }

        #endregion Constructor

        /// <summary>
        /// Validates a value of the instance.
        /// </summary>
        /// <param name="message">The message to return to the caller.</param>
        public bool Validate(out string message)
        {
            message = null;

            // Checks run in order and only the first failure is reported: title, then text, then
            // the code check.
            if (Code.Title.IsNullOrWhiteSpace())
            {
                message = "Custom code title must be defined.";
            }
            else if (Code.Text.IsNullOrWhiteSpace())
            {
                message = "Custom code text must be defined.";
            }
            else
            {
                // The code is checked as a String expression with a fixed first line put in front;
                // Code.Text itself is not changed.
                string expressionValue = "string.Empty;\r\n" + Code.Text;
                string validationMessage = string.Empty;

                if (!ExpressionHelper.Validate("Custom code", expressionValue, "String", MappingItemHelper.GetItemCollectionForParametersAndVariables(), out validationMessage))
                    message = "There is at least one error within the defined custom code text:\n\n{0}".ReplaceWith(validationMessage);
            }

            // True only when no check set a message.
            return message == null;
        }
    }
}
