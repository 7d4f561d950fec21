using System.Collections.Generic;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Backs the condition dialog; edits a clone of the ConditionActivityInfo.
    /// </summary>
    internal class ConditionActivityDialogViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gets the Condition.
        /// </summary>
        public ConditionActivityInfo Condition { get; private set; }
        /// <summary>
        /// Gets the Branches.
        /// </summary>
        public List<string> Branches { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionActivityDialogViewModel"/> class.
        /// </summary>
        /// <param name="condition">The ConditionActivityInfo that represents the condition.</param>
        public ConditionActivityDialogViewModel(ConditionActivityInfo condition)
        {
            Condition = condition.Clone() as ConditionActivityInfo;
            // Fixed branch choices, in this order.
            Branches = new List<string>() { "Left", "Right" };
        }

        #endregion Constructor

        /// <summary>
        /// Validates a value of the instance.
        /// </summary>
        /// <param name="message">The message to return to the caller.</param>
        public bool Validate(out string message)
        {
            message = null;

            if (Condition.Title.IsNullOrWhiteSpace())
                message = "Activity title must be defined.";
            else if (Condition.Expression.IsNullOrWhiteSpace())
                message = "Condition expression must be defined.";
            else
            {
                string validationMessage = string.Empty;
                // The expression must yield Boolean; the validator's message is shown as is,
                // without a prefix.
                if (!ExpressionHelper.Validate("Condition", Condition.Expression, "Boolean", MappingItemHelper.GetItemCollectionForParametersAndVariables(), out validationMessage))
                    message = validationMessage;
            }

            return message == null;
        }
    }
}
