// Part of the ECS Core stand-in server: serves the OData entity sets of an uploaded extension (the
// Web API OData v3 controllers that derive from ECSODataV3ControllerBase) at <base>/wsd/<extension>/:
// the service document, $metadata (from the controllers' metadata classes through the runtime's
// model builder), and GET, POST, PUT, PATCH or MERGE and DELETE on <set> and <set>('key'), which
// Web API's own pipeline routes, binds, filters and answers. Entities go out in OData v3's JSON
// format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Xml;
using ERPConnectServices.OData;
using Newtonsoft.Json.Linq;

namespace ECSCore.Server
{
    internal sealed class ODataService : IDisposable
    {
        private readonly ECSODataV3ConventionModelBuilder _model = new ECSODataV3ConventionModelBuilder();
        private readonly string _root;
        private readonly HttpServer _server;
        private readonly HttpMessageInvoker _invoker;

        /// <param name="root">The path of the service root, e.g. /wsd/Airlines.</param>
        public ODataService(string root, IList<Type> controllers)
        {
            _root = root;
            var configuration = new HttpConfiguration(new HttpRouteCollection(root));
            configuration.Services.Replace(typeof(IAssembliesResolver), new ExtensionAssemblies(controllers.Select(c => c.Assembly).Distinct().ToList()));
            configuration.Routes.MapHttpRoute("Entity", "{controller}({key})");
            configuration.Routes.MapHttpRoute("EntitySet", "{controller}");
            configuration.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            foreach (Type controller in controllers)
            {
                var metadata = controller.GetCustomAttribute<ECSODataV3MetadataAttribute>();
                if (metadata != null)
                    ((ECSODataV3MetadataBase)Activator.CreateInstance(metadata.MetadataType)).AddToBuilder(_model);
            }
            _server = new HttpServer(configuration);
            _invoker = new HttpMessageInvoker(_server);
        }

        /// <param name="path">The path below the service root.</param>
        public void Handle(HttpListenerContext context, string path)
        {
            string serviceRoot = new Uri(context.Request.Url, _root + "/").ToString();
            if (path.Length == 0)
            {
                var sets = _model.EntitySets.Keys.Select(name => new JObject(new JProperty("name", name), new JProperty("url", name)));
                Write(context.Response, HttpStatusCode.OK, new JObject(new JProperty("odata.metadata", serviceRoot + "$metadata"), new JProperty("value", new JArray(sets))));
                return;
            }
            if (path == "$metadata")
            {
                var metadata = new MemoryStream();
                using (var writer = XmlWriter.Create(metadata, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                    _model.WriteMetadata(writer);
                WriteBody(context.Response, HttpStatusCode.OK, "application/xml;charset=utf-8", metadata.ToArray());
                return;
            }
            using (HttpResponseMessage response = _invoker.SendAsync(ToMessage(context.Request), CancellationToken.None).Result)
            {
                var content = response.Content as ObjectContent;
                if (content != null && !(content.Value is HttpError) && content.Value != null)
                {
                    // A collection of entities, or one entity, of the set the path names.
                    string metadata = serviceRoot + "$metadata#" + path.Split('(')[0];
                    var entities = content.Value as IEnumerable;
                    JObject body = entities != null
                        ? new JObject(new JProperty("value", JArray.FromObject(entities)))
                        : JObject.FromObject(content.Value);
                    body.AddFirst(new JProperty("odata.metadata", entities != null ? metadata : metadata + "/@Element"));
                    Write(context.Response, response.StatusCode, body);
                    return;
                }
                context.Response.StatusCode = (int)response.StatusCode;
                if (response.Content != null)
                    WriteBody(context.Response, response.StatusCode, response.Content.Headers.ContentType?.ToString(), response.Content.ReadAsByteArrayAsync().Result);
            }
        }

        private static HttpRequestMessage ToMessage(HttpListenerRequest request)
        {
            var message = new HttpRequestMessage(new HttpMethod(request.HttpMethod), request.Url);
            if (request.HasEntityBody)
            {
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                body.Position = 0;
                message.Content = new StreamContent(body);
            }
            foreach (string name in request.Headers)
            {
                if (!message.Headers.TryAddWithoutValidation(name, request.Headers.GetValues(name)) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(name, request.Headers.GetValues(name));
            }
            return message;
        }

        private static void Write(HttpListenerResponse response, HttpStatusCode status, JObject body)
        {
            WriteBody(response, status, "application/json;odata=minimalmetadata;charset=utf-8", Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None)));
        }

        private static void WriteBody(HttpListenerResponse response, HttpStatusCode status, string contentType, byte[] data)
        {
            response.StatusCode = (int)status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            _invoker.Dispose();
        }

        /// <summary>Web API looks for the controllers in the extension's assembly only.</summary>
        private sealed class ExtensionAssemblies : IAssembliesResolver
        {
            private readonly ICollection<Assembly> _assemblies;

            public ExtensionAssemblies(ICollection<Assembly> assemblies)
            {
                _assemblies = assemblies;
            }

            public ICollection<Assembly> GetAssemblies()
            {
                return _assemblies;
            }
        }
    }
}
