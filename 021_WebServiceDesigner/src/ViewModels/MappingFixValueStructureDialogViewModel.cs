using System.Collections.Generic;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for a mapping fix value structure dialog.
    /// </summary>
    internal class MappingFixValueStructureDialogViewModel : ViewModelBase
    {
        #region Public Properties

        /// <summary>
        /// Gets the collection of used fields.
        /// </summary>
        /// <value>
        /// The collection of used fields.
        /// </value>
        public FieldInfoCollection Fields { get; private set; }

        /// <summary>
        /// Gets the fix value structure.
        /// </summary>
        /// <value>
        /// The fix value structure.
        /// </value>
        public MappingFixValueStructure FixValueStructure { get; private set; }

        /// <summary>
        /// Gets the collection of used setters.
        /// </summary>
        /// <value>
        /// The collection of used setters.
        /// </value>
        public MappingSetterInfoCollection Setters { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingFixValueStructureDialogViewModel"/> class with the specified field collection and fix value structure.
        /// </summary>
        /// <param name="fields">The collection of used fields.</param>
        /// <param name="fixValueStructure">The fix value structure.</param>
        public MappingFixValueStructureDialogViewModel(FieldInfoCollection fields, MappingFixValueStructure fixValueStructure)
        {
            // Set initial properties
            Fields = fields;
            // Held by reference, so UpdateFixValueStructure rewrites the caller's row setters
            // directly rather than a copy.
            FixValueStructure = fixValueStructure;

            // Create corresponding mapping setters
            CreateFixValueSetters();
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
            message = null;

            // Create an expression item collection
            List<ExpressionItem> expressionItems = new List<ExpressionItem>();

            // Get all available mapping item collections
            FunctionActivityInfo function = Core.ObjectContext.Get<FunctionActivityInfo>();
            // Fields of the structure are made available as mapping items so one setter's
            // expression may refer to another field.
            MappingItemCollection fieldItems = MappingItemHelper.GetItemCollectionForFields(Fields, true);
            // Union removes duplicates using MappingItem equality, so an item present in both
            // sources is offered once.
            IEnumerable<MappingItem> availableItems = MappingItemHelper.GetItemCollectionForParametersAndVariablesAndFunctionParameters(function).Union(fieldItems);

            // Validate setter values
            foreach (MappingSetterInfo setter in Setters)
            {
                // Blank setters mean "no value" and are skipped, so an all-empty form is valid.
                if (!setter.Value.IsNullOrWhiteSpace())
                {
                    expressionItems.Add(new ExpressionItem()
                            {
                                Name = setter.Name,
                                Text = setter.Value,
                                TypeName = setter.DataType,
                            });
                }
            }

            // Validate the expression
            string resultMessage = string.Empty;
            // The helper is not called when no setter has a value, leaving the message null.
            if (expressionItems.Count > 0)
            {
                if (!ExpressionHelper.Validate(expressionItems, availableItems, out resultMessage))
                    message = "There is at least one error within the defined expression values:\n\n{0}".ReplaceWith(resultMessage);
            }

            return message == null;
        }

        /// <summary>
        /// Clears all setter values.
        /// </summary>
        public void Clear()
        {
            // Assigning null rather than an empty string keeps blank setters consistent with the
            // skip rule in Validate and UpdateFixValueStructure.
            foreach (MappingSetterInfo setter in Setters.Where(s => !s.Value.IsNullOrWhiteSpace()))
                setter.Value = null;
        }

        /// <summary>
        /// Updates the row value of the fix value structure.
        /// </summary>
        public void UpdateFixValueStructure()
        {
            // Get all stored mapping setters
            MappingSetterInfoCollection setters = FixValueStructure.Row.Setters;
            // The stored setters are replaced wholesale; setters with empty values are dropped,
            // not kept as blanks.
            setters.Clear();

            // Add all corresponding clone setters
            foreach (MappingSetterInfo setter in Setters)
            {
                if (!setter.Value.IsNullOrWhiteSpace())
                {
                    // New instances are stored so later edits in the dialog do not change the
                    // row's setters until this method runs again.
                    setters.Add(new MappingSetterInfo()
                        {
                            Name = setter.Name,
                            DataType = setter.DataType,
                            Value = setter.Value,
                        });
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates all corresponding fix value setters.
        /// </summary>
        private void CreateFixValueSetters()
        {
            // Get all stored mapping setters
            MappingSetterInfoCollection setters = FixValueStructure.Row.Setters;

            // One setter per field in field order; stored setters for names no longer in Fields
            // are left out of this list.
            MappingSetterInfoCollection newSetters = new MappingSetterInfoCollection();

            // Create corresponding setters
            foreach (FieldInfo field in Fields)
                newSetters.Add(setters.GetOrCreate(field.Name, field.DataType));

            // Assigned only after every field has a setter, so Setters is never seen partly built.
            Setters = newSetters;
        }

        #endregion
    }
}
