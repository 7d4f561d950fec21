using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents an SAP function module with its parameters and tables, as the service creates
    /// it; <see cref="Execute"/> runs it through the client that created it.
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPFunction : ERPObject
    {
        public ERPFunction()
        {
            Imports = new ERPParameterCollection();
            Exports = new ERPParameterCollection();
            Changings = new ERPParameterCollection();
            Tables = new ERPTableCollection();
        }

        public ERPFunction(string name)
            : this()
        {
            Name = name;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ERPParameterCollection Imports { get; set; }

        [DataMember]
        public ERPParameterCollection Exports { get; set; }

        [DataMember]
        public ERPParameterCollection Changings { get; set; }

        [DataMember]
        public ERPTableCollection Tables { get; set; }

        /// <summary>
        /// The client that runs this function; it is not sent.
        /// </summary>
        [IgnoreDataMember]
        public ERPConnectServiceClient Client { get; set; }

        /// <summary>
        /// Runs the function in SAP and takes over the parameters and tables it returns.
        /// </summary>
        public void Execute()
        {
            if (Client == null)
                throw new ERPConnectServiceException(Messages.ERPFunction_ClientInstanceNotSet);
            if (string.IsNullOrEmpty(Name))
                throw new ERPConnectServiceException(Messages.ERPFunction_NameNotDefined);

            ERPFunction result = Client.ExecuteFunction(this);
            Imports = result.Imports;
            Exports = result.Exports;
            Changings = result.Changings;
            Tables = result.Tables;
        }
    }
}
