using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a collection of ERPServiceApplicationInfo objects, to store information about SAP RFC destinations.
    /// Used by the Metadata Module.
    /// <para/>
    /// This is a partial copy of ERPConnectServices.ERPServiceApplicationInfoCollection that can be
    /// transferred through the Web Services interface.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPServiceApplicationInfoCollection : ERPObservableCollection<ERPServiceApplicationInfo>
    {
        /// <summary>
        /// Gets the ERPServiceApplicationInfo at the specified name.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public ERPServiceApplicationInfo this[string name]
        {
            get
            {
                // The null check is done here even though IndexOf checks too, so an empty name is
                // left for IndexOf to reject.
                if (name == null)
                    throw new ArgumentNullException("name");

                int index = IndexOf(name);

                if (index == -1)
                    throw new ArgumentOutOfRangeException("name");

                return this[index];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPServiceApplicationInfoCollection"/> class
        /// that is empty and has default initial capacity.
        /// </summary>
        public ERPServiceApplicationInfoCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPServiceApplicationInfoCollection"/> class
        /// that contains elements copied from the specified collection and has sufficient
        /// capacity to accommodate the number of elements copied.
        /// </summary>
        public ERPServiceApplicationInfoCollection(IEnumerable<ERPServiceApplicationInfo> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Returns the index of an element within the collection.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        public int IndexOf(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            // Unlike parameter names, destination names are compared exactly, with case and spaces
            // taken into account.
            for (int i = 0; i < Items.Count; i++)
                if (this[i].Name == name)
                    return i;

            return -1;
        }

        /// <summary>
        /// Adds a new ERPServiceApplicationInfo to the end of the collection.
        /// </summary>
        public void Add(string name, string connectionString)
        {
            Add(new ERPServiceApplicationInfo(name, connectionString));
        }
    }
}
