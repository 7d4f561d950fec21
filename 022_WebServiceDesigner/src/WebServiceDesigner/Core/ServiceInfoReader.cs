/*
 * Fetches a ServiceInfo description from a remote service, using either a hand-built SOAP call or
 * an OData context chosen by the Type string. Both clients authenticate with the default network
 * credentials of the running process, and each call sends a new request. The SOAP path reads the
 * response XML and copies the known child elements by local name. The OData path lets the data
 * service materializer build the object through a type resolver.
 */
using System;
using System.Data.Services.Client;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Microsoft.SharePoint;

namespace WebServiceDesigner.Core
{
    internal class ServiceInfoReader
    {
        public string ServiceRoot { get; private set; }
        public string Type { get; private set; }
        public string ContractName { get; private set; }

        public ServiceInfoReader(string serviceRoot, string type, string contractName)
        {
            ServiceRoot = serviceRoot;
            Type = type;
            ContractName = contractName;
        }

        public ServiceInfo GetData()
        {
            // Type names are compared case-sensitively; any value other than "Default" or "OData"
            // throws InvalidOperationException.
            if (Type == "Default")
            {
                return new SoapClient(new Uri(ServiceRoot), ContractName).GetData();
            }
            else if (Type == "OData")
            {
                return new ODataClient(new Uri(ServiceRoot)).GetData();
            }

            throw new System.InvalidOperationException("Web service type is not valid.");
        }

        private class SoapClient
        {
            public Uri ServiceRoot { get; private set; }
            public string ContractName { get; private set; }

            public SoapClient(Uri serviceRoot, string contractName)
            {
                ServiceRoot = serviceRoot;
                ContractName = contractName;
            }

            public ServiceInfo GetData()
            {
                // The request body is a fixed envelope with an empty GetServiceInfo element; only
                // the SOAPAction header varies, with the contract name.
                string soapRequest = @"<s:Envelope xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/""><s:Body><GetServiceInfo xmlns=""http://www.wellano-software.com/ERPConnectServices/WebServices""/></s:Body></s:Envelope>";

                HttpWebRequest request = WebRequest.Create(ServiceRoot) as HttpWebRequest;
                request.Headers.Add("SOAPAction", string.Format("http://www.wellano-software.com/ERPConnectServices/WebServices/{0}/GetServiceInfo", ContractName));
                request.Credentials = CredentialCache.DefaultNetworkCredentials;
                request.Method = "POST";
                request.Accept = "text/xml";
                request.ContentType = "text/xml; charset=utf-8";

                using (System.IO.Stream requestStream = request.GetRequestStream())
                {
                    using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(requestStream))
                    {
                        streamWriter.Write(soapRequest);
                    }
                }

                // Retrieve the message response.
                string streamResponse = string.Empty;

                // HTTP error statuses surface as WebException from GetResponse and are not caught
                // here.
                using (System.IO.Stream responseStream = request.GetResponse().GetResponseStream())
                {
                    using (System.IO.StreamReader streamReader = new System.IO.StreamReader(responseStream))
                    {
                        streamResponse = streamReader.ReadToEnd();
                    }
                }

                // The result element is found by local name alone, anywhere in the document, so
                // any namespace prefix the service uses is accepted.
                XElement result = XDocument.Parse(streamResponse).DescendantNodes().OfType<XElement>().Where(n => n.Name.LocalName == "GetServiceInfoResult").FirstOrDefault();

                if (result == null)
                {
                    throw new System.InvalidOperationException("Web service response is not valid.");
                }

                ServiceInfo serviceInfo = new ServiceInfo();

                // Every descendant is visited, not only direct children, and elements with other
                // names are ignored. A later element with the same name overwrites an earlier one,
                // and fields with no element stay null.
                foreach (XElement element in result.Descendants().OfType<XElement>())
                {
                    switch (element.Name.LocalName)
                    {
                        case "Name":
                            serviceInfo.Name = element.Value ?? string.Empty;
                            break;
                        case "Title":
                            serviceInfo.Title = element.Value ?? string.Empty;
                            break;
                        case "Description":
                            serviceInfo.Description = element.Value ?? string.Empty;
                            break;
                        case "ConnectionTestResult":
                            serviceInfo.ConnectionTestResult = element.Value ?? string.Empty;
                            break;
                    }
                }

                return serviceInfo;
            }
        }

        private class ODataClient : DataServiceContext
        {
            public ODataClient(System.Uri serviceRoot)
                : base(serviceRoot)
            {
                // Lets the materializer map any server type name ending in "ServiceInfo" to the
                // local ServiceInfo class, whatever its namespace.
                this.ResolveType = this.ResolveTypeFromName;
            }

            public ServiceInfo GetData()
            {
                this.Credentials = CredentialCache.DefaultNetworkCredentials;

                // The operation URI is the base URI text with "/GetServiceInfo" appended;
                // FirstOrDefault returns null when the service sends no entry.
                return this.Execute<ServiceInfo>(
                    new System.Uri(this.BaseUri.ToString() + "/GetServiceInfo")
                  ).FirstOrDefault();
            }

            protected System.Type ResolveTypeFromName(string typeName)
            {
                if (typeName.EndsWith("ServiceInfo")) { return typeof(ServiceInfo); }

                return null;
            }
        }
    }
}
