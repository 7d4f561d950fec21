namespace ERPConnectServices
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes the results of a <see cref="ERPCommand"/> of type <see cref="ERPCommandType.XtractQL"/> that is an
    /// observable collection of <see cref="ERPXtractQLResult"/> items.
    /// </summary>
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPXtractQLResultCollection : ERPObservableCollection<ERPXtractQLResult>
    {
        #region Index

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="name">Name of the result parameter.</param>
        public ERPXtractQLResult this[string name]
        {
            get
            {
                int index = IndexOf(name);

                // Result cannot be found.
                if (index == -1)
                {
                    // Unlike the other collections, a missing name raises
                    // ERPConnectServiceException rather than ArgumentOutOfRangeException.
                    throw new ERPConnectServiceException(Messages.CouldnotfindElement_0, name);
                }

                return Items[index];
            }

            set
            {
                int index = IndexOf(name);

                // Result cannot be found.
                if (index == -1)
                {
                    throw new ERPConnectServiceException(Messages.CouldnotfindElement_0, name);
                }

                Items[index] = value;
            }
        }
        #endregion Index

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="ERPXtractQLResultCollection"/> instance.
        /// </summary>
        public ERPXtractQLResultCollection()
        {
        }
        #endregion Initialization

        #region Public Methods

        /// <summary>
        /// Retrieves the index of a element with a certain name wihtin the collection.
        /// </summary>
        /// <param name="name">Name of unnamed parameter whose index is to be determined.</param>
        /// <returns>Index of unnamed parameter.</returns>
        public int IndexOf(string name)
        {
            // Check against null.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            for (int i = 0; i < Items.Count; i++)
            {
                // Matching is exact and case-sensitive, and the first match wins if names repeat.
                if (Items[i].Name == name)
                {
                    return i;
                }
            }

            // Item cannot be found.
            return -1;
        }

        /// <summary>
        /// Adds a new <see cref="ERPXtractQLResult"/> item to the collection.
        /// </summary>
        /// <param name="name">Name of the result parameter.</param>
        /// <param name="value">Value of the result parameter.</param>
        /// <returns>Newly created <see cref="ERPXtractQLResult"/> instance that was added to the collection.</returns>
        public virtual ERPXtractQLResult Add(string name, object value)
        {
            ERPXtractQLResult result = new ERPXtractQLResult(name, value);
            this.Add(result);
            return result;
        }
        #endregion Public Methods
    }
}
