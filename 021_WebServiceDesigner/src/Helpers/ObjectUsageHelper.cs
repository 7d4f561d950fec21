using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Helpers
{
    /// <summary>
    /// Tells whether a parameter or variable of the operation being designed may be changed or
    /// deleted: not while an activity uses it in an expression or mapping.
    /// </summary>
    internal static class ObjectUsageHelper
    {
        /// <summary>
        /// Returns true when the parameter is unused; otherwise shows the message (the name as
        /// {0}) and returns false.
        /// </summary>
        public static bool CheckForParameter(Window owner, string name, string messageFormat)
        {
            return Check("${{Parameter:{0}}}".ReplaceWith(name), name, messageFormat);
        }

        public static bool CheckForVariable(Window owner, string name, string messageFormat)
        {
            return Check("${{Variable:{0}}}".ReplaceWith(name), name, messageFormat);
        }

        private static bool Check(string expressionObject, string name, string messageFormat)
        {
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>(false);
            if (operation != null && operation.IsExpressionObjectUsed(expressionObject))
            {
                MessageBoxHelper.ShowError(messageFormat, name);
                return false;
            }

            return true;
        }
    }
}
