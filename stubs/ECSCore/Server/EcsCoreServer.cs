// Stands in for an ECS Core server on this machine: an HttpListener that answers the calls of the
// Web Service Designer's ECSCoreClient (POST <base>/ecs/<call>) and runs the web services of the
// extensions uploaded to it (POST <base>/wsd/<extension>/<operation>), or their OData entity sets
// (<base>/wsd/<extension>/<set>, see ODataService). Extensions (the assembly and its .espx metadata)
// are kept in a folder; every answer but OData's is an ERPExecutionInfo in camel-case JSON:
// {"result": ..., "error": null | {"typeName", "message", "stackTrace"}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Xml.Linq;
using ERPConnectServices.Controllers;
using ERPConnectServices.OData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace ECSCore.Server
{
    public sealed class EcsCoreServer : IDisposable
    {
        public const string Version = "1.0.0 (stand-in)";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Assembly> _loaded = new Dictionary<string, Assembly>();
        private readonly Dictionary<string, ODataService> _odata = new Dictionary<string, ODataService>();
        private readonly object _sync = new object();

        /// <param name="prefix">The base address to listen on, e.g. http://127.0.0.1:8080/.</param>
        /// <param name="extensionsFolder">Where uploaded extensions are kept.</param>
        public EcsCoreServer(string prefix, string extensionsFolder)
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            ExtensionsFolder = extensionsFolder;
            Directory.CreateDirectory(extensionsFolder);
            _listener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; private set; }

        public string ExtensionsFolder { get; private set; }

        /// <summary>
        /// When set, requests must bring these Basic credentials or "ApiKey" + ApiKey in the
        /// Authorization header.
        /// </summary>
        public string UserName { get; set; }

        public string Password { get; set; }

        public string ApiKey { get; set; }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                lock (_sync)
                    Handle(context);
            }
            catch (Exception e)
            {
                WriteJson(context.Response, HttpStatusCode.OK, Error(e));
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            if (!Authorized(request.Headers["Authorization"]))
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"ECS Core\"");
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                return;
            }
            string path = request.Url.AbsolutePath.Substring(new Uri(Prefix).AbsolutePath.Length).Trim('/');
            string[] segments = path.Split('/');
            ODataService odata = segments[0] == "wsd" && segments.Length >= 2 ? OData(segments[1]) : null;
            if (odata != null)
            {
                odata.Handle(context, Uri.UnescapeDataString(string.Join("/", segments.Skip(2))));
                return;
            }
            if (request.HttpMethod != "POST" || segments.Length < 2)
            {
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }
            if (segments[0] == "ecs" && segments.Length == 2)
            {
                WriteJson(context.Response, HttpStatusCode.OK, Api(segments[1], request));
                return;
            }
            if (segments[0] == "wsd" && segments.Length == 3)
            {
                object answer = RunOperation(segments[1], segments[2], request);
                if (answer == null)
                    context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                else
                    WriteJson(context.Response, HttpStatusCode.OK, answer);
                return;
            }
            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
        }

        private bool Authorized(string header)
        {
            if (string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(ApiKey))
                return true;
            if (string.IsNullOrEmpty(header))
                return false;
            if (!string.IsNullOrEmpty(ApiKey) && header == "ApiKey " + ApiKey)
                return true;
            if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(UserName))
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                return pair == UserName + ":" + Password;
            }
            return false;
        }

        private object Api(string call, HttpListenerRequest request)
        {
            switch (call)
            {
                case "Version":
                    return Result(Version);
                case "GetDefaultServiceApplication":
                    return Result(ECSClient.DefaultServiceApplication);
                case "Services":
                    // The service applications are those the server's settings give an SAP connection.
                    return Result(new
                    {
                        rows = ECSClient.ConnectionStrings.OrderBy(s => s.Key).Select(s => new
                        {
                            name = s.Key,
                            connectionType = s.Value.IndexOf("MSHOST=", StringComparison.OrdinalIgnoreCase) >= 0 ? "MessageServer" : "ApplicationServer",
                            credentialType = s.Value.IndexOf("USER=", StringComparison.OrdinalIgnoreCase) >= 0 ? "User" : "None"
                        }).ToList()
                    });
                case "Extensions":
                    return Result(Directory.GetFiles(ExtensionsFolder, "*.espx").OrderBy(f => f).Select(DescribeExtension).ToList());
                case "UploadExtension":
                    Upload(request);
                    return Result("OK");
                case "DeleteExtension":
                    string name = HttpUtility.ParseQueryString(ReadBody(request))["name"];
                    if (!Delete(name))
                        throw new InvalidOperationException("No extension named '" + name + "' is installed.");
                    return Result("OK");
                default:
                    throw new InvalidOperationException("Unknown call '" + call + "'.");
            }
        }

        /// <summary>
        /// Reads a multipart body of an assembly and its .espx file. The extension is named by the
        /// .espx Name property; the extension named by oldExtensionName is replaced.
        /// </summary>
        private void Upload(HttpListenerRequest request)
        {
            string boundary = "--" + request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim();
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            var parts = SplitMultipart(body, Encoding.UTF8.GetBytes(boundary));
            var assembly = parts.FirstOrDefault(p => p.Key.EndsWith(".dll", StringComparison.OrdinalIgnoreCase));
            var metadata = parts.FirstOrDefault(p => p.Key.EndsWith(".espx", StringComparison.OrdinalIgnoreCase));
            if (assembly.Value == null || metadata.Value == null)
                throw new InvalidOperationException("An extension needs an assembly and an .espx file.");
            var properties = ReadProperties(XDocument.Parse(Encoding.UTF8.GetString(metadata.Value)));
            string name;
            if (!properties.TryGetValue("Name", out name) || string.IsNullOrWhiteSpace(name))
                throw new InvalidOperationException("The .espx file names no extension.");
            string oldName = request.QueryString["oldExtensionName"];
            if (!string.IsNullOrEmpty(oldName))
                Delete(oldName);
            else if (File.Exists(Path.Combine(ExtensionsFolder, name + ".espx")))
                throw new InvalidOperationException("An extension named '" + name + "' is installed already.");
            File.WriteAllBytes(Path.Combine(ExtensionsFolder, name + ".dll"), assembly.Value);
            File.WriteAllBytes(Path.Combine(ExtensionsFolder, name + ".espx"), metadata.Value);
            Unload(name);
        }

        private bool Delete(string name)
        {
            string espx = Path.Combine(ExtensionsFolder, name + ".espx");
            if (string.IsNullOrEmpty(name) || !File.Exists(espx))
                return false;
            File.Delete(espx);
            File.Delete(Path.Combine(ExtensionsFolder, name + ".dll"));
            Unload(name);
            return true;
        }

        private void Unload(string name)
        {
            _loaded.Remove(name);
            ODataService odata;
            if (_odata.TryGetValue(name, out odata))
                odata.Dispose();
            _odata.Remove(name);
        }

        /// <summary>
        /// The OData service of an extension whose controllers are OData entity sets, or null.
        /// </summary>
        private ODataService OData(string extension)
        {
            ODataService odata;
            if (!_odata.TryGetValue(extension, out odata))
            {
                var controllers = Controllers(extension).Where(c => typeof(ECSODataV3ControllerBase).IsAssignableFrom(c)).ToList();
                if (controllers.Count == 0)
                    return null;
                odata = new ODataService(new Uri(Prefix).AbsolutePath + "wsd/" + extension, controllers);
                _odata[extension] = odata;
            }
            return odata;
        }

        private object DescribeExtension(string espxFile)
        {
            string name = Path.GetFileNameWithoutExtension(espxFile);
            var properties = ReadProperties(XDocument.Load(espxFile));
            var services = Controllers(name).Select(c => new
            {
                name = c.Name.Substring(0, c.Name.Length - "Controller".Length),
                title = c.Name,
                description = string.Empty,
                type = c.FullName,
                controllerTypeName = c.Name,
                actions = Actions(c).Select(a => new { name = a.Name }).ToList()
            }).ToList();
            return new
            {
                name = name,
                properties = properties.Select(p => new { name = p.Key, value = p.Value }).ToList(),
                services = services
            };
        }

        private object RunOperation(string extension, string operation, HttpListenerRequest request)
        {
            var controller = Controllers(extension).FirstOrDefault(c => c.Name == extension + "Controller");
            var action = controller == null ? null : Actions(controller).FirstOrDefault(a => a.Name == operation);
            if (action == null)
                return null;
            string body = ReadBody(request);
            JObject json = body.Trim().StartsWith("{") ? JObject.Parse(body) : new JObject();
            var arguments = action.GetParameters().Select(p => Argument(p, request, json)).ToArray();
            var instance = Activator.CreateInstance(controller);
            return action.Invoke(instance, arguments);
        }

        /// <summary>
        /// A simple input comes from the query string (or, failing that, from the body's property
        /// of that name); a [FromBody] input is the body.
        /// </summary>
        private static object Argument(ParameterInfo parameter, HttpListenerRequest request, JObject body)
        {
            if (parameter.IsDefined(typeof(FromBodyAttribute), false))
                return body.ToObject(parameter.ParameterType, JsonSerializer.Create(Settings));
            string text = request.QueryString[parameter.Name];
            JToken token = text != null ? new JValue(text) : body.Properties().FirstOrDefault(p => string.Equals(p.Name, parameter.Name, StringComparison.OrdinalIgnoreCase))?.Value;
            if (token == null || token.Type == JTokenType.Null)
                return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            return token.ToObject(parameter.ParameterType);
        }

        private IEnumerable<Type> Controllers(string extension)
        {
            Assembly assembly;
            if (!_loaded.TryGetValue(extension, out assembly))
            {
                string file = Path.Combine(ExtensionsFolder, extension + ".dll");
                if (!File.Exists(file))
                    return new Type[0];
                assembly = Assembly.Load(File.ReadAllBytes(file));
                _loaded[extension] = assembly;
            }
            return assembly.GetTypes().Where(t => !t.IsAbstract && typeof(ApiController).IsAssignableFrom(t) && t.Name.EndsWith("Controller"));
        }

        private static IEnumerable<MethodInfo> Actions(Type controller)
        {
            return controller.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(m => m.IsDefined(typeof(HttpPostAttribute), false));
        }

        private static Dictionary<string, string> ReadProperties(XDocument espx)
        {
            return espx.Descendants("Property").ToDictionary(p => (string)p.Attribute("Name"), p => (string)p.Attribute("Value"));
        }

        private static List<KeyValuePair<string, byte[]>> SplitMultipart(byte[] body, byte[] boundary)
        {
            var parts = new List<KeyValuePair<string, byte[]>>();
            int start = IndexOf(body, boundary, 0);
            while (start >= 0)
            {
                int headerStart = start + boundary.Length + 2;
                int next = IndexOf(body, boundary, headerStart);
                if (next < 0 || headerStart >= body.Length)
                    break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headerStart);
                string headers = Encoding.UTF8.GetString(body, headerStart, headerEnd - headerStart);
                string fileName = headers.Split(new[] { "filename=" }, StringSplitOptions.None).Skip(1).Select(f => f.Split('\r', '\n')[0].Trim('"', ' ')).FirstOrDefault() ?? string.Empty;
                int dataStart = headerEnd + 4;
                int dataEnd = next - 2;
                parts.Add(new KeyValuePair<string, byte[]>(fileName, body.Skip(dataStart).Take(dataEnd - dataStart).ToArray()));
                start = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        private static object Result(object result)
        {
            return new { result = result, error = (object)null };
        }

        private static object Error(Exception e)
        {
            e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            return new { result = (object)null, error = new { typeName = e.GetType().FullName, message = e.Message, stackTrace = e.StackTrace } };
        }

        private static void WriteJson(HttpListenerResponse response, HttpStatusCode status, object value)
        {
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, Settings));
            response.StatusCode = (int)status;
            response.ContentType = "application/json";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
