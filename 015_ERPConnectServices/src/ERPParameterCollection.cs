using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a collection of ERPParameter objects
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPParameterCollection : ERPObservableCollection<ERPParameter>
    {
        /// <summary>
        /// Gets the ERPParameter at the specified name.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public ERPParameter this[string parameterName]
        {
            get
            {
                // The setter below replaces the whole parameter found at the position of the
                // given name.
                int index = IndexOf(parameterName);

                // A name that is not found gives null, so callers can test for a parameter.
                if (index == -1)
                    return null;

                return Items[index];
            }
            set
            {
                int index = IndexOf(parameterName);

                if (index == -1)
                    throw new ArgumentOutOfRangeException("parameterName");

                this[index] = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPParameterCollection"/> class
        /// that is empty and has default initial capacity.
        /// </summary>
        public ERPParameterCollection() : base()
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

            // The search name is normalised the same way as stored names, so "matnr " matches
            // "MATNR".
            name = name.ToUpper().Trim();

            // The search is linear and returns the first match, so with duplicate names the later
            // parameters cannot be reached by name.
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].Name == name)
                    return i;

            return -1;
        }

        /// <summary>
        /// Adds a new structure ERPParameter to the collection.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ERPConnectServiceException">Column collection has zero rowLength.</exception>
        public virtual ERPParameter Add(string name, ERPTableColumnCollection columns)
        {
            var parameter = new ERPParameter(name, columns);
            base.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Adds a new simple ERPParameter to the collection.
        /// </summary>
        public virtual ERPParameter Add(string name, ERPType type)
        {
            var parameter = new ERPParameter(name, type);
            base.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Adds a new simple ERPParameter to the collection.
        /// </summary>
        public virtual ERPParameter Add(string name, ERPType type, int length)
        {
            var parameter = new ERPParameter(name, type, length);
            base.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Adds a new simple ERPParameter to the collection.
        /// </summary>
        public virtual ERPParameter Add(string name, int length, int decimals, ERPType type)
        {
            var parameter = new ERPParameter(name, type, length, decimals);
            base.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Adds a new simple ERPParameter to the collection.
        /// </summary>
        public virtual ERPParameter Add(string name, int length, int decimals, ERPType type, object paramValue)
        {
            var parameter = new ERPParameter(name, type, length, decimals, paramValue);
            base.Add(parameter);
            return parameter;
        }
    }
}
