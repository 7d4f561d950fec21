namespace ERPConnectServices
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents an observable collection of <see cref="ERPXtractQLParameter"/> instances.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPXtractQLParameterCollection : ERPObservableCollection<ERPXtractQLParameter>
    {
        #region Index

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="parameterName">Name of the <see cref="ERPXtractQLParameter"/> instance within the collection.</param>
        public ERPXtractQLParameter this[string parameterName]
        {
            get
            {
                int index = IndexOf(parameterName);

                // Parameter cannot be found.
                if (index == -1)
                {
                    throw new ArgumentOutOfRangeException("parameterName");
                }

                return this.Items[index];
            }

            set
            {
                int index = IndexOf(parameterName);

                // Parameter cannot be found.
                if (index == -1)
                {
                    throw new ArgumentOutOfRangeException("parameterName");
                }

                Items[index] = value;
            }
        }
        #endregion Index

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="ERPXtractQLParameterCollection"/> instance.
        /// </summary>
        public ERPXtractQLParameterCollection()
        {
        }
        #endregion Initialization

        #region Public Methods

        public int IndexOf(string name)
        {
            // Check against null.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            for (int i = 0; i < Items.Count; i++)
            {
                // Matching is exact and case-sensitive. This differs from the table and column
                // collections, which upper-case the search value.
                if (Items[i].Name == name)
                {
                    return i;
                }
            }

            // Item cannot be found.
            return -1;
        }

        /// <summary>
        /// Adds a new input parameter to the collection.
        /// </summary>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="value">Value of the parameter within the collection.</param>
        /// <returns>Newly created <see cref="ERPXtractQLParameter"/> instance that was added to the collection.</returns>
        public virtual ERPXtractQLParameter Add(string name, string value)
        {
            ERPXtractQLParameter parameter = new ERPXtractQLParameter(name, value);
            // Duplicate names are accepted. The name indexer and IndexOf only ever reach the first
            // one.
            this.Add(parameter);
            return parameter;
        }
        #endregion Public Methods
    }
}
