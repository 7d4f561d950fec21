using System.Diagnostics;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents a mapping binding informational object.
    /// </summary>
    [DebuggerDisplay("Name = {Name}, DataType = {DataType}, Value = {Value}")]
    internal class MappingBindingInfo : InfoObject
    {
        #region Private fields
        private string _value;
        private MappingItem _selectedSource;
        #endregion Private fields

        #region Properties

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// Gets or sets the direction.
        /// </summary>
        public MappingDirections Direction { get; set; }
        /// <summary>
        /// Gets or sets the mapping.
        /// </summary>
        public MappingInfo Mapping { get; set; }
        /// <summary>
        /// Gets or sets the BaseItem.
        /// </summary>
        public MappingItem BaseItem { get; set; }
        /// <summary>
        /// Gets or sets the Sources.
        /// </summary>
        public MappingItemCollection Sources { get; set; }
        /// <summary>
        /// Gets or sets if SourcesComboBoxEnabled.
        /// </summary>
        public bool SourcesComboBoxEnabled { get; set; }
        /// <summary>
        /// Gets or sets if SourceMappingExpressionBoxEnabled.
        /// </summary>
        public bool SourceMappingExpressionBoxEnabled { get; set; }
        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                // SelectedSource is derived from Value and Sources on every read.
                SetProperty(value, ref _value, "Value");
                SetProperty(SelectedSource, ref _selectedSource, "SelectedSource");
            }
        }
        /// <summary>
        /// Gets the SelectedSource.
        /// </summary>
        public MappingItem SelectedSource
        {
            get
            {
                // Blank Value or missing Sources gives null; otherwise the first source whose
                // Value matches exactly (case-sensitive), so among duplicates the first wins.
                if (!Value.IsNullOrWhiteSpace() && Sources != null)
                    return Sources.FirstOrDefault(i => i.Value == Value);

                return null;
            }
        }

        #endregion Properties
    }
}
