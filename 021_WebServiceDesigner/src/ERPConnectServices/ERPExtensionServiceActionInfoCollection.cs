#region Using ...

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace ERPConnectServices
{
    /// <summary>
    /// Represents an obervable collection of ERPExtensionServiceActionInfo objects.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    public class ERPExtensionServiceActionInfoCollection : ERPObservableCollection<ERPExtensionServiceActionInfo>
    {

        /// <summary>
        /// Initializes a instance.
        /// </summary>
        public ERPExtensionServiceActionInfoCollection()
        {
        }

        /// <summary>
        /// Initializes a instance.
        /// </summary>
        /// <param name="collection">Collection.</param>
        public ERPExtensionServiceActionInfoCollection(IEnumerable<ERPExtensionServiceActionInfo> collection)
            : base(collection)
        {
        }

        #region Indexed Data Access

        /// <summary>
        /// Provides access to contained ERPExtensionServiceActionInfo objects by their name.
        /// </summary>
        /// <param name="name">ERPExtensionServiceActionInfo name.</param>
        /// <returns>First ERPExtensionServiceActionInfo object matching name. Throws ArgumentException, if no results are found.</returns>
        public ERPExtensionServiceActionInfo this[string name]
        {

            // A null name fails here. An empty name fails in IndexOf with ArgumentNullException. A
            // missing name throws ArgumentException rather than returning null.
            get
            {

                // Validate.

                if (name == null)
                    throw new ArgumentNullException("name");

                // Get index. Throw, if not found.

                int index = IndexOf(name);

                // The names are matched with ordinal, case-sensitive equality. "start" does not
                // find "Start".
                if (index == -1)
                    throw new ArgumentException("Name is not valid.");

                // Return info.

                return this[index];

            }
        }

        /// <summary>
        /// Looks up zero-based index an contained ERPExtensionServiceActionInfo object by its name.
        /// </summary>
        /// <param name="name">ERPExtensionServiceActionInfo name.</param>
        /// <returns>Zero-based element index. Returns -1 if not found.</returns>
        public int IndexOf(string name)
        {

            // Validate.

            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            // Lookup.

            for (int elementIndex = 0; elementIndex < Items.Count; elementIndex++)
                if (this[elementIndex].Name == name)
                    return elementIndex;

            // Not found.

            return -1;
        }

        #endregion

    }
}
