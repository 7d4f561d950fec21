// Web host: the part of IIS that serves SharePoint's pages (Central Administration, _layouts), and no more. Debian's
// xsp4 4.2 stops at start under Mono 6.8 (its TLS types are gone from Mono.Security), so this host
// does what xsp4 does for plain HTTP: it runs the ASP.NET application of a folder (pages, user
// controls, static files; the assemblies in its bin folder) in an application domain of its own and
// hands it every request that arrives at http://127.0.0.1:<port>/. Start: ERPConnectServices.WebHost.exe
// <folder> [port]; this program must lie in <folder>/bin as well. Ctrl+C stops it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace ERPConnectServices.WebHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(Path.Combine(args[0], "bin")))
            {
                Console.Error.WriteLine("Usage: ERPConnectServices.WebHost.exe <folder with bin/> [port]");
                return 2;
            }
            string root = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8013;
            var application = (Application)ApplicationHost.CreateApplicationHost(typeof(Application), "/", root);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + root + " at http://127.0.0.1:" + port + "/; Ctrl+C stops.");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(state => Serve(application, context));
            }
        }

        private static void Serve(Application application, HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                string[] headers = request.Headers.AllKeys.SelectMany(k => new[] { k, request.Headers[k] }).ToArray();
                Response response = application.Process(request.HttpMethod, request.Url.AbsolutePath, request.Url.Query.TrimStart('?'), headers, body);
                context.Response.StatusCode = response.Status;
                for (int i = 0; i < response.Headers.Length; i += 2)
                {
                    if (string.Equals(response.Headers[i], "Content-Length", StringComparison.OrdinalIgnoreCase))
                        continue;
                    context.Response.Headers[response.Headers[i]] = response.Headers[i + 1];
                }
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                Console.WriteLine(request.HttpMethod + " " + request.RawUrl + " " + response.Status);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(request.RawUrl + ": " + exception);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    [Serializable]
    public sealed class Response
    {
        public int Status;
        public string[] Headers;
        public byte[] Body;
    }

    /// <summary>
    /// The ASP.NET application, in its own application domain.
    /// </summary>
    public sealed class Application : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Response Process(string verb, string path, string query, string[] headers, byte[] body)
        {
            var request = new WorkerRequest(verb, path, query, headers, body);
            // Response.End aborts the thread that runs the request, and under Mono that abort now and
            // then stays pending after ProcessRequest: a thread of its own keeps it from the caller's.
            new Thread(() => HttpRuntime.ProcessRequest(request)).Start();
            request.Done.WaitOne();
            return new Response { Status = request.Status, Headers = request.ResponseHeaders.ToArray(), Body = request.Output.ToArray() };
        }
    }

    /// <summary>
    /// One request as ASP.NET sees it: verb, path, query, headers and the posted body in; status,
    /// headers and body out.
    /// </summary>
    internal sealed class WorkerRequest : SimpleWorkerRequest
    {
        private readonly string _verb;
        private readonly string _path;
        private readonly string _query;
        private readonly string[] _headers;
        private readonly byte[] _body;

        public readonly MemoryStream Output = new MemoryStream();
        public readonly List<string> ResponseHeaders = new List<string>();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        public int Status = 200;

        public WorkerRequest(string verb, string path, string query, string[] headers, byte[] body)
            : base(path.TrimStart('/'), query, TextWriter.Null)
        {
            _verb = verb;
            _path = path;
            _query = query;
            _headers = headers;
            _body = body;
        }

        private string Header(string name)
        {
            for (int i = 0; i < _headers.Length; i += 2)
                if (string.Equals(_headers[i], name, StringComparison.OrdinalIgnoreCase))
                    return _headers[i + 1];
            return null;
        }

        public override string GetHttpVerbName() { return _verb; }
        public override string GetUriPath() { return _path; }
        public override string GetFilePath() { return _path; }
        public override string GetPathInfo() { return string.Empty; }
        public override string GetFilePathTranslated() { return MapPath(_path); }
        public override string GetRawUrl() { return _query.Length == 0 ? _path : _path + "?" + _query; }
        public override string GetKnownRequestHeader(int index) { return Header(GetKnownRequestHeaderName(index)); }
        public override string GetUnknownRequestHeader(string name) { return Header(name); }

        public override string[][] GetUnknownRequestHeaders()
        {
            var unknown = new List<string[]>();
            for (int i = 0; i < _headers.Length; i += 2)
                if (GetKnownRequestHeaderIndex(_headers[i]) < 0)
                    unknown.Add(new[] { _headers[i], _headers[i + 1] });
            return unknown.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return _body; }
        public override int GetPreloadedEntityBodyLength() { return _body.Length; }
        public override int GetTotalEntityBodyLength() { return _body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { ResponseHeaders.Add(GetKnownResponseHeaderName(index)); ResponseHeaders.Add(value); }
        public override void SendUnknownResponseHeader(string name, string value) { ResponseHeaders.Add(name); ResponseHeaders.Add(value); }
        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(buffer, 0, buffer.Length);
                Output.Write(buffer, 0, read);
            }
        }

        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { Done.Set(); }
    }
}
