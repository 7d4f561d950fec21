using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the DoWhileActivityDialog window.
    /// </summary>
    internal class DoWhileActivityDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the DoWhile
        /// </summary>
        public DoWhileActivityInfo DoWhile { get; private set; }


        /// <summary>
        /// This is the default constructor of the DoWhileActivityDialogViewModel type to init the instance.
        /// </summary>
        public DoWhileActivityDialogViewModel(DoWhileActivityInfo doWhile)
        {
            // The loop is edited as a clone; Validate checks the title first, then that the
            // condition is a Boolean expression.
            DoWhile = doWhile.Clone() as DoWhileActivityInfo;
        }


        /// <summary>
        /// Validate the ViewModel instance.
        /// </summary>

        public bool Validate(out string message)
        {
            message = null;
            if (DoWhile.Title.IsNullOrWhiteSpace())
                message = "DoWhile title must be defined.";
            else if (DoWhile.Expression.IsNullOrWhiteSpace())
                message = "DoWhile expression must be defined.";
            else
            {
                string expressionMessage;
                if (!ExpressionHelper.Validate("Condition", DoWhile.Expression, "Boolean", MappingItemHelper.GetItemCollectionForParametersAndVariables(),
                                               out expressionMessage))
                    message = expressionMessage;
            }
            return message == null;
        }
    }
}
