using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents a collection of mapping binding informational objects.
    /// </summary>
    internal class MappingBindingInfoCollection : InfoObjectCollection<MappingBindingInfo>
    {
        /// <summary>
        /// Gets the object at the specified name.
        /// </summary>
        /// <param name="name">The object name.</param>
        public new MappingBindingInfo this[string name]
        {
            // Hides the base indexer and looks items up by Name.
            get { return GetItemByStringSelector(name, i => i.Name); }
        }
    }
}
