/*
 * Edits one where-clause parameter on a clone, so the object passed in is not changed here. The
 * constructor strips a leading "@" from the name and UpdateWhereClauseParameter puts it back.
 * Validate checks the name, its identifier form and the expression, which must be a String
 * expression over the current parameters and variables. Only when those checks pass does it look
 * for a name clash in the TableWhereClauseParameterInfoCollection held in ObjectContext.
 */
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the EditWhereClauseParameterDialog window.
    /// </summary>
    internal class EditWhereClauseParameterDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the WhereClauseParameter
        /// </summary>
        public TableWhereClauseParameterInfo WhereClauseParameter { get; private set; }
        /// <summary>
        /// The caller's own instance, kept by reference so the duplicate check can skip it; it is
        /// null when no parameter was passed in.
        /// </summary>
        public TableWhereClauseParameterInfo WhereClauseParameterOriginal { get; private set; }


        /// <summary>
        /// This is the default constructor of the EditWhereClauseParameterDialogViewModel type to init the instance.
        /// </summary>
        public EditWhereClauseParameterDialogViewModel(TableWhereClauseParameterInfo whereClauseParameter)
        {
            // A null argument yields a fresh parameter, which is the new-parameter case; otherwise
            // all edits go to the clone.
            WhereClauseParameter = whereClauseParameter != null ? whereClauseParameter.Clone() as TableWhereClauseParameterInfo : new TableWhereClauseParameterInfo();
            WhereClauseParameterOriginal = whereClauseParameter;
            // Removes one leading "@", so "@id" becomes "id"; a lone "@" is left unchanged because
            // Length > 1 fails.
            if (!WhereClauseParameter.Name.IsNullOrWhiteSpace() && WhereClauseParameter.Name.StartsWith("@") && WhereClauseParameter.Name.Length > 1)
                WhereClauseParameter.Name = WhereClauseParameter.Name.Substring(1);
        }


        /// <summary>
        /// Validate the ViewModel instance.
        /// </summary>

        public bool Validate(out string message)
        {
            message = null;
            if (WhereClauseParameter.Name.IsNullOrWhiteSpace())
                message = "Where clause parameter name must be defined.";
            else if (!ConvertHelper.IsValidIdentifier(WhereClauseParameter.Name))
                message = "Where clause parameter name is not a valid identifier name.";
            else if (WhereClauseParameter.Expression.IsNullOrWhiteSpace())
                message = "Where clause parameter expression must be defined.";
            else
            {
                string expressionMessage;
                if (!ExpressionHelper.Validate("Parameter", WhereClauseParameter.Expression, "String",
                                               MappingItemHelper.GetItemCollectionForParametersAndVariables(), out expressionMessage))
                    message = expressionMessage;
            }
            // The clash check runs only after the field checks have passed, so it never overwrites
            // an earlier message.
            if (message == null)
            {
                TableWhereClauseParameterInfoCollection whereClauseParameters = ObjectContext.Get<TableWhereClauseParameterInfoCollection>();
                // Compares in prefixed form, e.g. "id" becomes "@id", which is the form
                // UpdateWhereClauseParameter writes back.
                string name = WhereClauseParameter.Name.StartsWith("@") ? WhereClauseParameter.Name : "@" + WhereClauseParameter.Name;
                // The match ignores case. Skipping the original object lets an edited parameter
                // keep its own name. When the original is null, any existing entry with that name
                // counts as a clash. A null or empty collection never clashes.
                if (whereClauseParameters != null && whereClauseParameters.Count > 0 && whereClauseParameters.Any(i => i.Name.ToLower() == name.ToLower() && !ReferenceEquals(i, WhereClauseParameterOriginal)))
                    message = "Where clause parameter name is already defined.";
            }

            return message == null;
        }
        public void UpdateWhereClauseParameter()
        {
            // Adds the "@" back unless it is already there; an empty name is left alone.
            if (!WhereClauseParameter.Name.IsNullOrWhiteSpace() && !WhereClauseParameter.Name.StartsWith("@"))
                WhereClauseParameter.Name = "@" + WhereClauseParameter.Name;
        }
    }
}
