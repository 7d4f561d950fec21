namespace ERPConnectServices
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// This class represents an observable collection of <see cref="ERPTable"/> objects.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPTableCollection : ERPObservableCollection<ERPTable>
    {
        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="name">Name of element to be returned.</param>
        /// <filterpriority>1</filterpriority>
        public ERPTable this[string name]
        {
            get
            {
                // A null or empty name finds no table.
                int index = String.IsNullOrEmpty(name) ? -1 : IndexOf(name);

                // Table cannot be found: null, so callers can test for a table.
                if (index == -1)
                {
                    return null;
                }

                return Items[index];
            }

            set
            {
                int index = IndexOf(name);

                // Table cannot be found.
                if (index == -1)
                {
                    throw new ArgumentOutOfRangeException("name");
                }

                // The replacement is stored without checking that its Name matches the key, so
                // later lookups under the old name can miss.
                Items[index] = value;
            }
        }

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="ERPTableCollection"/> instance.
        /// </summary>
        public ERPTableCollection()
        {
        }

        #endregion Initialization

        #region Public Methods

        /// <summary>
        /// Determines the index of a table with a certain name in the collection.
        /// </summary>
        /// <param name="name">Name of requested table.</param>
        /// <filterpriority>1</filterpriority>
        /// <returns>Index of table.</returns>
        public int IndexOf(string name)
        {
            // Check against null.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            //Make always with upper case because <see cref="ERPTable.Name"/> are always with upper case
            string searchValue = name.ToUpper().Trim();

            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i].Name == searchValue)
                {
                    return i;
                }
            }

            // Item cannot be found.
            return -1;
        }

        /// <summary>
        /// Adds a new table to the collection and returns it.
        /// </summary>
        /// <param name="name">Name of the table to be added.</param>
        /// <filterpriority>1</filterpriority>
        /// <returns>Newly added <see cref="ERPTable"/> element.</returns>
        public virtual ERPTable Add(string name)
        {
            // The name is upper-cased by ERPTable. A duplicate is not rejected, and IndexOf
            // returns the first match.
            ERPTable newTable = new ERPTable(name);
            this.Add(newTable);
            return newTable;
        }

        #endregion Public Methods
    }
}
