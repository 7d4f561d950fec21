using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for a mapping expression dialog.
    /// </summary>
    internal class MappingExpressionDialogViewModel : ViewModelBase
    {
        #region Public Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the datatype.
        /// </summary>
        public string DataType { get; private set; }

        /// <summary>
        /// Gets the collection of parameters.
        /// </summary>
        public MappingItemCollection Parameters { get; private set; }

        /// <summary>
        /// Gets the collection of variables.
        /// </summary>
        public MappingItemCollection Variables { get; private set; }

        /// <summary>
        /// Gets the collection of fields.
        /// </summary>
        public MappingItemCollection Fields { get; private set; }

        /// <summary>
        /// Gets the collection of properties.
        /// </summary>
        public MappingItemCollection Properties { get; private set; }

        /// <summary>
        /// Gets the collection of function parameters.
        /// </summary>
        public MappingItemCollection FunctionParameters { get; private set; }

        /// <summary>
        /// Gets the collection of table parameters.
        /// </summary>
        public MappingItemCollection TableParameters { get; private set; }

        /// <summary>
        /// Gets the collection of loop variables.
        /// </summary>
        public MappingItemCollection LoopVariables { get; private set; }

        /// <summary>
        /// Gets the expression.
        /// </summary>
        private string _expression;
        public string Expression
        {
            get { return _expression; }
            set { SetProperty(value, ref _expression, "Expression"); }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingExpressionDialogViewModel"/> class with the specified name, datatype and expression.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="dataType">The datatype.</param>
        /// <param name="expression">The expression.</param>
        public MappingExpressionDialogViewModel(string name, string dataType, string expression)
            : this(name, dataType, expression, null, null, null, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingExpressionDialogViewModel"/> class with the specified name, datatype, expression and additional mapping items.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="dataType">The datatype.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="fields">The collection of fields.</param>
        /// <param name="properties">The collection of properties.</param>
        /// <param name="functionParameters">The collection of function parameters.</param>
        /// <param name="tableParameters">The collection of table parameters.</param>
        /// <param name="loopVariables">The collection of loop variables.</param>
        public MappingExpressionDialogViewModel(string name, string dataType, string expression, MappingItemCollection fields, MappingItemCollection properties, MappingItemCollection functionParameters, MappingItemCollection tableParameters, MappingItemCollection loopVariables)
        {
            // Set initial properties
            Name = name;
            DataType = dataType;
            // Null is turned into an empty string so bindings and IsNullOrWhiteSpace work;
            // UpdateExpression turns blanks back into null.
            Expression = expression ?? string.Empty;

            // Create available mapping item collections
            Parameters = MappingItemHelper.GetItemCollectionForParameters();
            Variables = MappingItemHelper.GetItemCollectionForVariables();
            // Missing collections become empty ones, so the Union chain in Validate never receives
            // null.
            Fields = fields ?? new MappingItemCollection();
            Properties = properties ?? new MappingItemCollection();
            FunctionParameters = functionParameters ?? new MappingItemCollection();
            TableParameters = tableParameters ?? new MappingItemCollection();
            LoopVariables = loopVariables ?? new MappingItemCollection();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Validates the form.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        /// 	<c>True</c> if the form is valid, otherwise <c>False</c>.
        /// </returns>
        public bool Validate(out string message)
        {
            message = null;

            // A blank expression is accepted as "no mapping" and skips validation.
            if (!Expression.IsNullOrWhiteSpace())
            {
                // Validate the expression
                string resultMessage = string.Empty; ;
                // Union drops duplicate items by equality, so an item in several sources is passed
                // once; order follows parameters, variables, fields, properties, function
                // parameters, table parameters, loop variables.
                if (!ExpressionHelper.Validate(Name, Expression, DataType, Parameters.Union(Variables).Union(Fields).Union(Properties).Union(FunctionParameters).Union(TableParameters).Union(LoopVariables), out resultMessage))
                    message = resultMessage;
            }

            return message == null;
        }

        /// <summary>
        /// Updates the expression.
        /// </summary>
        public void UpdateExpression()
        {
            // Whitespace-only input is stored as null so callers see one value for "no
            // expression".
            if (Expression.IsNullOrWhiteSpace())
                Expression = null;
        }

        #endregion
    }
}
