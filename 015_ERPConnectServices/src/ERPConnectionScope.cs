/*
 * Holds an ID and an endpoint address as a WCF data contract, which the Serializable attribute
 * also marks for runtime serialization.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    [Serializable]
    public class ERPConnectionScope : ERPObject
    {
        private string _id;
        private string _endpointAddress;

        [DataMember]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember]
        public string EndpointAddress
        {
            get { return _endpointAddress; }
            set { _endpointAddress = value; }
        }

        public ERPConnectionScope()
        {

        }

        /// <summary>
        /// Chains to the empty constructor, then stores both arguments without checks, so null or
        /// empty values are kept as given.
        /// </summary>
        public ERPConnectionScope(string id, string endpointAddress) : this()
        {
            ID = id; EndpointAddress = endpointAddress;
        }
    }
}
