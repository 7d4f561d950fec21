namespace ERPConnectServices
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a name-value pair for input parameters to a XtractQL statement or stored procedure.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPXtractQLParameter : ERPObject
    {
        /// <summary>
        /// Private member variable _name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Private member variable _value.
        /// </summary>
        private string _value;
        #region Properties

        /// <summary>
        /// Name of the parameter.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember(Order = 0)]
        public string Name
        {
            get 
            {
                return _name;
            }

            set 
            {
                _name = value;
            }
        }

        /// <summary>
        /// Value of the parameter.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember(Order = 1)]
        public string Value
        {
            get 
            {
                return _value;
            }

            set 
            { 
                _value = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// Creates a new <see cref="ERPXtractQLParameter"/> instance.
        /// </summary>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="value">Value of the parameter.</param>
        public ERPXtractQLParameter(string name, string value)
        {
            // Fields are set directly, and the name is kept exactly as given, because the
            // collection matches parameter names case-sensitively.
            _name = name;
            _value = value;
        }
    }
}
