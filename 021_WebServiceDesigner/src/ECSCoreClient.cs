/*
 * Client for an ERPConnect Services HTTP API whose root is the connection's base address. Every
 * call builds a POST through PreparePostRequest. That method resolves the API path against
 * BaseAddressUri and picks authentication from the connection's user name, password and API key.
 * Most calls then pass through HandleResponse, which deserializes the JSON body as an
 * ERPExecutionInfo envelope and either returns its Result or throws with the server's error
 * message. GetServices instead returns the raw body text. UploadExtension sends the assembly, plus
 * an optional generated package file, as multipart form data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

using ERPConnectServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner
{
	internal class ECSCoreClient
	{
		
		private ECSCoreConnection EcsCoreConnection { get; set; }

		public Uri BaseAddressUri { get; private set; }

		/// <summary>
		/// Requires a non-blank absolute base address, because every relative API path is later
		/// resolved against BaseAddressUri.
		/// </summary>
		public ECSCoreClient(ECSCoreConnection ecsCoreConnection)
		{
			EcsCoreConnection = ecsCoreConnection;

			ecsCoreConnection.BaseAddress.ThrowIfNullOrWhiteSpace("baseAddress");
			ecsCoreConnection.BaseAddress.ThrowIf(!Uri.TryCreate(ecsCoreConnection.BaseAddress, UriKind.Absolute, out var url), "The base address must be absolute.");
			BaseAddressUri = url;
		}

		public string GetVersion()
		{
			var request = PreparePostRequest(EcsCoreConnection.CurrentPathToAPIs + "Version", false);
			return HandleResponse<string>(request);
		}

		public string GetDefaultServiceApplication()
		{
			var request = PreparePostRequest(EcsCoreConnection.CurrentPathToAPIs + "GetDefaultServiceApplication", false);
			return HandleResponse<string>(request);
		}

		public string GetServices()
		{
			var request = PreparePostRequest(EcsCoreConnection.CurrentPathToAPIs + "Services", false);
			// Unlike the other calls, the body is returned as plain text, without unwrapping the
			// ERPExecutionInfo envelope or checking its Error.
			var response = (HttpWebResponse)request.GetResponse();
			string result = null;

			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				result = reader.ReadToEnd();
			}

			return result;
		}
		
		public ERPExtensionInfoCollection GetExtensions()
		{
			var request = PreparePostRequest(EcsCoreConnection.CurrentPathToAPIs + "Extensions", false);
			return HandleResponse<ERPExtensionInfoCollection>(request);
		}

		public void UploadExtension(string assemblyPath, string oldExtensionName, PackageInfo package)
		{
			package.ThrowIfNull("package");
			UploadExtension(assemblyPath, oldExtensionName, package.Name, package.Title, package.Version, package.ServiceApplication, package.Description, package.UnicodeSystem, package.WebServiceData);
		}

		public void UploadExtension(string assemblyPath, string oldExtensionName, string name, string title, string version, string serviceApplication, string description, bool unicodeSystem, string webServiceData)
        {
            var properties = new Dictionary<string, string>
                   {
                       {"Type", "WSD"},
                       {"Name", name.GetOrThrowIfNullOrEmpty("name")},
                       {"Title", title ?? string.Empty},
                       {"Version", version ?? "1.0.0.0"},
                       {"ServiceApplication", serviceApplication ?? string.Empty},
                       {"Description", description ?? string.Empty},
                       {"UnicodeSystem", unicodeSystem.ToString()},
                       {"WebServiceData", webServiceData.GetOrThrowIfNullOrEmpty("webServiceData")}
                   };

			UploadExtension(assemblyPath, oldExtensionName, properties);
		}

		public void UploadExtension(string assemblyPath, string oldExtensionName, IDictionary<string, string> properties)
        {
            // A new GUID for each upload serves as the multipart boundary that separates the parts
            // of the body.
            string boundary = Guid.NewGuid().ToString();
			var request = PreparePostRequest(EcsCoreConnection.CurrentPathToAPIs + "UploadExtension?oldExtensionName=" + oldExtensionName, true, "multipart/form-data; boundary=" + boundary);

            using (Stream requestStream = request.GetRequestStream())
            {
                // The first part is the assembly file itself, sent with an octet-stream content
                // type. Both parts use the form field name file.
                WriteBoundary(requestStream, boundary, Path.GetFileName(assemblyPath), "application/octet-stream");
                WriteFileData(requestStream, new FileStream(assemblyPath, FileMode.Open, FileAccess.Read));

                if (properties != null)
                {
                    var info = new ERPExtensionInfo();
                    foreach (var kvp in properties)
                        info.Properties.Add(kvp.Key, kvp.Value);

                    // The optional second part is a package built from the properties through
                    // ERPExtensionInfo. It is named after the assembly with an .espx extension and
                    // has no Content-Type header.
                    WriteBoundary(requestStream, boundary, Path.GetFileNameWithoutExtension(assemblyPath) + ".espx");
                    WriteFileData(requestStream, info.ToECSPackageStream());
                }
                
                // The closing delimiter, two dashes after the boundary, marks the end of the last
                // part of the multipart body.
                byte[] endBytes = Encoding.UTF8.GetBytes("--" + boundary + "--");
                requestStream.Write(endBytes, 0, endBytes.Length);
            }

            // The response is read only after the request stream has been disposed. The returned
            // string is discarded, but server errors still throw.
            HandleResponse<string>(request);
        }

		public void DeleteExtension(string name)
        {
            // The body is a form-encoded name field with the value URL-encoded. The same array is
            // passed to PreparePostRequest, so the declared ContentLength equals the number of
            // bytes written below.
            var data = Encoding.UTF8.GetBytes("name=" + HttpUtility.UrlEncode(name.GetOrThrowIfNullOrWhiteSpace("name")));
			var request = PreparePostRequest(EcsCoreConnection.CurrentPathToAPIs + "DeleteExtension", false, null, data);

			using (var requestStream = request.GetRequestStream())
				requestStream.Write(data, 0, data.Length);

			HandleResponse<string>(request);
		}

		public HttpWebRequest PrepareSimplePostRequest(string fullUrl)
		{
			var result = (HttpWebRequest)WebRequest.Create(new Uri(fullUrl));

			result.Method = "Post";
			result.Accept = "application/json";
			result.KeepAlive = true;

			// Authentication depends on the connection. With no user name and no API key, the
			// current Windows credentials are used. With a user name and a password, a Basic
			// credential is registered for the base address and sent pre-emptively. Any other
			// combination sends ApiKeyHeaderString as the Authorization header; for example, a
			// user name with a blank password falls through to the API key branch.
			if (EcsCoreConnection.UserName.IsNullOrWhiteSpace() && EcsCoreConnection.ApiKey.IsNullOrWhiteSpace())
				result.Credentials = CredentialCache.DefaultNetworkCredentials;
			else if (!EcsCoreConnection.UserName.IsNullOrWhiteSpace() && !EcsCoreConnection.Password.IsNullOrWhiteSpace())
			{
				var credentialCache = new CredentialCache { { BaseAddressUri, "Basic", new NetworkCredential(EcsCoreConnection.UserName, EcsCoreConnection.Password) } };
				result.Credentials = credentialCache;
				result.PreAuthenticate = true;
			}
			else
				result.Headers.Add("Authorization", EcsCoreConnection.ApiKeyHeaderString);

			return result;
		}

		public HttpWebRequest PreparePostRequest(string relativeUri, bool isMultipartFormData, string contentType = null, byte[] data = null)
		{
            HttpWebRequest result;
            result = PrepareSimplePostRequest(new Uri(BaseAddressUri, relativeUri).ToString());

            // A multipart request needs an explicit content type that carries the boundary.
            // Otherwise, form data sets the form-urlencoded type and its byte length, and a
            // request without data declares a zero-length body.
            if (isMultipartFormData)
                result.ContentType = contentType.GetOrThrowIfNullOrWhiteSpace("contentType");
            else
                if (data != null)
                {
                    result.ContentType = "application/x-www-form-urlencoded";
                    result.ContentLength = data.Length;
                }
                else
                    result.ContentLength = 0;

			return result;
		}

		/// <summary>
		/// Writes the part header: the boundary line, then Content-Disposition with the file name,
		/// then either a blank line alone or a Content-Type line followed by a blank line.
		/// </summary>
		private void WriteBoundary(Stream requestStream, string boundary, string fileName, string contentType = null)
        {
            string headerTemplate = "--" + boundary + "\r\nContent-Disposition: form-data; name=file; filename=" + fileName + "\r\n";
            
            if (contentType == null)
                headerTemplate += "\r\n";
            else
                headerTemplate += "Content-Type: " + contentType + "\r\n\r\n";

            var header = headerTemplate;
            byte[] boundaryBytes = Encoding.UTF8.GetBytes(header);
            requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
        }

		/// <summary>
		/// Copies the source in 1024-byte chunks and disposes it afterwards, including the
		/// FileStream that UploadExtension opens. It then writes CRLF so that the next boundary
		/// starts on its own line.
		/// </summary>
		private void WriteFileData(Stream requestStream, Stream fileStream)
        {
            using (fileStream)
            {
                byte[] buffer = new byte[1024];

                int bytesRead;
                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                    requestStream.Write(buffer, 0, bytesRead);
            }

            requestStream.Write(Encoding.UTF8.GetBytes("\r\n"), 0, 2);
        }

		private T HandleResponse<T>(HttpWebRequest request) where T : class
		{
			using (var response = (HttpWebResponse)request.GetOrThrowIfNull("request").GetResponse())
			{
				if (response.StatusCode == HttpStatusCode.OK)
				{
					// Only a 200 response with a positive or unknown (-1) content length is
					// unwrapped. For example, a 200 with a zero length falls through to the
					// WebException below, which reports the status and length.
					if ((response.ContentLength == -1) || (response.ContentLength > 0))
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{
							var content = reader.ReadToEnd();
							var result = DeserializeObject<ERPExecutionInfo<T>>(content);

							// An error reported inside the envelope is raised as
							// ERPConnectServiceException with the server's message.
							if (result.Error != null)
								throw new ERPConnectServiceException(result.Error.Message);

							return result.Result;
						}
					}
				}

				throw new WebException("Request failed to proceed (status code = {0}, content length = {1}).".ReplaceWith(response.StatusCode.ToString(), response.ContentLength));
			}
		}

		/// <summary>
		/// Each access creates a new settings object that uses ERPJsonContractResolver and
		/// unindented formatting.
		/// </summary>
		private JsonSerializerSettings JsonSerializerSettings => new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, ContractResolver = new ERPJsonContractResolver() };
        
		private T DeserializeObject<T>(string json) where T : ERPObject => JsonConvert.DeserializeObject<T>(json, JsonSerializerSettings);
	}
}
