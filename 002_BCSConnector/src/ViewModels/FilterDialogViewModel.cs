/*
 * Supports the dialog that adds or edits one filter descriptor of an entity method. The
 * constructor works on the object returned by Clone, subscribes to its PropertyChanged, and aligns
 * its MappingName with the supplied field and input parameter names. Every later MappingType
 * change repeats that alignment. Two mapping-name properties expose the same MappingName, and each
 * can be written only while its own mapping type is active. Validate runs an ordered chain of
 * rules and reports only the first one that fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;

namespace BCSConnector.ViewModels
{
    internal class FilterDialogViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// True when adding a new filter. Only in that case are duplicate filter names, duplicate
        /// parameter names and a second LIMIT filter rejected.
        /// </summary>
        public bool Add { get; private set; }
        /// <summary>
        /// Copied from the entity at construction; Validate uses it to forbid input-parameter
        /// mappings on Table entities.
        /// </summary>
        public ObjectTypes EntityObjectType { get; private set; }
        public EntityInfo EntityInfo { get; private set; }
        public MethodInfo MethodInfo { get; private set; }
        public FilterDescriptorInfo FilterDescriptorInfo { get; private set; }
        public List<string> FieldNames { get; private set; }
        /// <summary>
        /// Display texts of the filter types: each enum value's description when it has one,
        /// otherwise its name.
        /// </summary>
        public List<string> FilterTypeNames { get; private set; }
        public List<string> InputParameterNames { get; private set; }
        /// <summary>
        /// While mapping to a field, the getter shows MappingName; otherwise it shows the first
        /// field name, or empty. The setter writes only while MappingType is Field, so a choice
        /// made in the inactive list is dropped.
        /// </summary>
        public string MappingNameField
        {
            get
            {
                return (this.FilterDescriptorInfo.MappingType == MappingTypes.Field)
                    ? this.FilterDescriptorInfo.MappingName
                    : (this.FieldNames.Count > 0 ? this.FieldNames[0] : string.Empty);
            }

            set
            {
                if (this.FilterDescriptorInfo.MappingType == MappingTypes.Field)
                {
                    this.FilterDescriptorInfo.MappingName = value;
                }
            }
        }
        /// <summary>
        /// Follows the same pattern for input parameters. For example, with MappingType Field and
        /// parameters ["Id", "Max"], the getter returns "Id" and setting "Max" changes nothing.
        /// </summary>
        public string MappingNameInputParameter
        {
            get
            {
                return (this.FilterDescriptorInfo.MappingType == MappingTypes.InputParameter)
                    ? this.FilterDescriptorInfo.MappingName
                    : (this.InputParameterNames.Count > 0 ? this.InputParameterNames[0] : string.Empty);
            }

            set
            {
                if (this.FilterDescriptorInfo.MappingType == MappingTypes.InputParameter) 
                {
                    this.FilterDescriptorInfo.MappingName = value;
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FilterDialogViewModel(bool add, EntityInfo entityInfo, MethodInfo methodInfo, FilterDescriptorInfo filterDescriptorInfo, List<string> fieldNames, List<string> inputParameterNames)
        {
            this.Add = add;
            this.EntityObjectType = entityInfo.ObjectType;
            this.EntityInfo = entityInfo;
            this.MethodInfo = methodInfo;

            this.FilterTypeNames = new List<string>(GetFilterTypeValues());

            // Edits go to the object returned by Clone, and the handler below is attached to that
            // object, not to the argument.
            this.FilterDescriptorInfo = (FilterDescriptorInfo)filterDescriptorInfo.Clone();
            this.FilterDescriptorInfo.PropertyChanged += OnFilterDescriptorInfoPropertyChanged;

            this.FieldNames = fieldNames;
            this.InputParameterNames = inputParameterNames;

            // Runs once here because the starting MappingName may not be in the list for its
            // mapping type.
            this.CheckMappingName();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Tests the rules in order, puts the text of the first failure in message, and returns
        /// true only while message stays null. The order is: name, duplicate name, parameter name,
        /// duplicate parameter, default value and duplicate LIMIT first, then the LIMIT default,
        /// then the mapping, then the comparison-specific rules.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;
            int limit = 0;

            if (string.IsNullOrWhiteSpace(this.FilterDescriptorInfo.Name))
            {
                message = "Filter name must be defined.";
            }
            else if (this.Add && this.MethodInfo.FilterDescriptors.Any(fdi => fdi.Name == this.FilterDescriptorInfo.Name))
            {
                message = "Filter name already exists for current method.";
            }
            else if (string.IsNullOrWhiteSpace(this.FilterDescriptorInfo.ParameterName))
            {
                message = "Parameter name must be defined.";
            }
            else if (this.Add && this.MethodInfo.FilterDescriptors.Any(fdi => fdi.ParameterName == this.FilterDescriptorInfo.ParameterName))
            {
                message = "Parameter name already exists for current method.";
            }
            else if (string.IsNullOrWhiteSpace(this.FilterDescriptorInfo.DefaultValue))
            {
                message = "Default value must be defined.";
            }
            else if (this.Add && this.FilterDescriptorInfo.Type == FilterTypes.Limit && this.MethodInfo.FilterDescriptors.Any(fdi => fdi.Type == this.FilterDescriptorInfo.Type))
            {
                message = "Filter type (LIMIT) already exists for current method.";
            }
            else
            {
                // A LIMIT filter needs a positive integer default: "10" passes, while "0", "-5"
                // and "ten" fail.
                if (this.FilterDescriptorInfo.Type == FilterTypes.Limit)
                {
                    if (!int.TryParse(this.FilterDescriptorInfo.DefaultValue, out limit) || limit < 1)
                    {
                        message = "Default value must be an integer value for filter type 'Limit' and greater than zero.";
                        // message is set by now, so this returns false and skips the mapping
                        // checks.
                        return message == null;
                    }
                }

                // Only a LIMIT filter mapped to an input parameter gets the stricter checks below.
                bool limitOnInputParameter = this.FilterDescriptorInfo.Type == FilterTypes.Limit &&
                    this.FilterDescriptorInfo.MappingType == MappingTypes.InputParameter;

                // The mapping is checked first, so InputParameters is indexed by MappingName only
                // when the name is one of the input parameter names.
                if (string.IsNullOrWhiteSpace(this.FilterDescriptorInfo.MappingName) ||
                    (limitOnInputParameter && !this.InputParameterNames.Contains(this.FilterDescriptorInfo.MappingName)))
                {
                    message = "Field or input parameter mapping must be defined.";
                }
                else if (limitOnInputParameter &&
                    !TypeHelper.AreConvertable(this.MethodInfo.InputParameters[this.FilterDescriptorInfo.MappingName].TypeName, typeof(int).ToString()))
                {
                    message = "Filter data type of Integer for LIMIT type cannot be assigned to input parameter.";
                }
                else if (this.EntityObjectType == ObjectTypes.Table && this.FilterDescriptorInfo.MappingType == MappingTypes.InputParameter)
                {
                    message = "Filter can only map to fields for entities of type Table.";
                }
                else if (this.FilterDescriptorInfo.Type.ToString().StartsWith("Comparison"))
                {
                    // Results 1 to 5 map to the messages below. Any other result leaves message
                    // null, so the filter is accepted.
                    switch (ValidationHelper.ValidateComparisonFilter(this.FilterDescriptorInfo, this.EntityInfo))
                    {
                        case 1:
                            message = "Filter type (COMPARISON) can only be applied to fields of type System.Int32, System.Decimal, System.Double or System.String.";
                            break;
                        case 2:
                            message = "Filter type (COMPARISON) is not supported for input parameters. You may use this filter type in conjunction with the field collection.";
                            break;
                        case 3:
                            message = "Default value must be an integer value for filter type.";
                            break;
                        case 4:
                            message = "Default value must be a decimal value for filter type.";
                            break;
                        case 5:
                            message = "Default value must be a double value for filter type.";
                            break;
                    }
                }
            }
            return message == null;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// PropertyChanged event handler for FilterDescriptorInfo.
        /// </summary>
        private void OnFilterDescriptorInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only MappingType changes trigger the check; changes to MappingName itself are left
            // alone.
            if (e.PropertyName == "MappingType")
            {
                this.CheckMappingName();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Resets MappingName to the first name for the current mapping type when it is not in that
        /// list. With an empty list, the name is kept as it is. A MappingName notification raised
        /// by that assignment is ignored by the handler, so this does not recurse.
        /// </summary>
        private void CheckMappingName()
        {
            // Check whether the current mapping type is still valid. If not reset name.
            switch (this.FilterDescriptorInfo.MappingType)
            {
                case MappingTypes.Field:
                    if (this.FieldNames.Count > 0 && !this.FieldNames.Contains(this.FilterDescriptorInfo.MappingName))
                    {
                        this.FilterDescriptorInfo.MappingName = this.FieldNames[0];
                    }
                    break;
                case MappingTypes.InputParameter:
                    if (this.InputParameterNames.Count > 0 && !this.InputParameterNames.Contains(this.FilterDescriptorInfo.MappingName))
                    {
                        this.FilterDescriptorInfo.MappingName = this.InputParameterNames[0];
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the FilterTypes enum values.
        /// </summary>
        /// <returns>FilterType names including description annotation, if available.</returns>
        private IEnumerable<string> GetFilterTypeValues()
        {
            foreach (Enum value in Enum.GetValues(typeof(FilterTypes)))
            {
                // Looks up the enum field by name to read its attributes; a value with no matching
                // field is skipped.
                System.Reflection.FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
                if (fieldInfo != null)
                {
                    var descriptionAttributes = (LocalizableDescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(LocalizableDescriptionAttribute), false);
                    // Uses the first LocalizableDescriptionAttribute's text when it is non-empty
                    // and otherwise the enum name, so a member without the attribute appears under
                    // its plain name.
                    yield return descriptionAttributes.Length > 0 && !string.IsNullOrEmpty(descriptionAttributes[0].Description) ? descriptionAttributes[0].Description : value.ToString();
                }
            }
        }
        #endregion
    }
}
