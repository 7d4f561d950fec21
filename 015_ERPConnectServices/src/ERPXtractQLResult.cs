namespace ERPConnectServices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes the result of a <see cref="ERPCommand"/> of type <see cref="ERPCommandType.XtractQL"/> which consists of unoamed
    /// parameters ordered by the OP code.
    /// </summary>
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    [KnownType(typeof(System.Data.DataTable))]
    public class ERPXtractQLResult : ERPObject
    {
        private string _name;
        private object _value;

        #region Properties
        
        /// <summary>
        /// Name of the result parameter as given by the developer.
        /// </summary>
        [DataMember(Order = 0)]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // The name is stored as given, and lookups in ERPXtractQLResultCollection compare
                // it exactly.
                _name = value;
            }
        }

        /// <summary>
        /// Value of the result parameter which can be a <see cref="ERPTable"/>, a <see cref="ERPStructure"/>,
        /// or a simple object value.
        /// </summary>
        [DataMember(Order = 1)]
        public object Value
        {
            get
            {
                return _value;
            }

            set
            {
                // Value is typed as object, so any runtime type outside the contract, apart from
                // the DataTable declared as known, must be supplied as a known type when
                // serializing.
                _value = value;
            }
        }
        #endregion Properties

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="ERPXtractQLResult"/> instance.
        /// </summary>
        /// <param name="name">Name of the result parameter.</param>
        /// <param name="value">Value of the result parameter.</param>
        public ERPXtractQLResult(string name, object value)
        {
            _name = name;
            _value = value;
        }
        #endregion Initialization
    }
}
