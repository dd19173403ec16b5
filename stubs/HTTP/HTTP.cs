// Stand-in for the sample's HTTP library: requests sent for real with the framework's HTTP client
// (kept-alive connections are reused; the frame that sends one waits for its answer), a response
// with status, message, headers and text, a JSON encoder, and its server: request handlers served by
// path over the framework's HttpListener. The HTTP_HOST setting points every request, and the
// server, at this machine (default http://127.0.0.1:8080), never at the address a script names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace HTTP
{
    public class Headers
    {
        internal readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public void Set(string name, string value) { values[name] = new List<string> { value }; }
        public void Add(string name, string value) { if (!values.ContainsKey(name)) values[name] = new List<string>(); values[name].Add(value); }
        public string Get(string name) { return values.TryGetValue(name, out var v) ? string.Join(", ", v) : null; }
    }

    public class Response
    {
        public int status = 200;
        public string message = "OK";
        public Headers headers = new Headers();
        public byte[] bytes = new byte[0];

        public string Text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
            set { bytes = System.Text.Encoding.UTF8.GetBytes(value ?? ""); }
        }
    }

    public class Request
    {
        private static readonly HttpClient client = new HttpClient();

        public static string Host = Environment.GetEnvironmentVariable("HTTP_HOST") ?? "http://127.0.0.1:8080";

        public string method;
        public Uri uri;
        public Headers headers = new Headers();
        public Response response = new Response();
        public Exception exception;
        public bool isDone;

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = new Uri(uri);
        }

        /// <summary>Sends the request; the enumerator ends when the answer (or the failure) is in.</summary>
        public IEnumerator Send()
        {
            var target = new Uri(new Uri(Host), uri.PathAndQuery);
            var task = Task.Run(async () =>
            {
                using (var answer = await client.SendAsync(new HttpRequestMessage(new System.Net.Http.HttpMethod(method), target)))
                {
                    response.status = (int)answer.StatusCode;
                    response.message = answer.ReasonPhrase;
                    foreach (var h in answer.Headers.Concat(answer.Content.Headers))
                        foreach (var v in h.Value) response.headers.Add(h.Key, v);
                    response.bytes = await answer.Content.ReadAsByteArrayAsync();
                }
            });
            try { task.Wait(); }
            catch (AggregateException e) { exception = e.GetBaseException(); }
            isDone = true;
            yield break;
        }
    }

    public static class JsonSerializer
    {
        public static string Encode(object obj) { return MiniJSON.Json.Serialize(obj); }
    }
}

namespace HTTP.Server
{
    public abstract class HttpRequestHandler
    {
        public virtual void GET(Request request) { request.response.status = 405; request.response.message = "Method Not Allowed"; }
    }

    /// <summary>Answers each request at the address through the handler registered for its path, 404 for any other path.</summary>
    public class HttpServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, HttpRequestHandler> handlers = new Dictionary<string, HttpRequestHandler>();

        public HttpServer(string address) { listener.Prefixes.Add(address.TrimEnd('/') + "/"); }

        public void Register(string path, HttpRequestHandler handler) { handlers[path] = handler; }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var request = new Request(context.Request.HttpMethod, context.Request.Url.ToString());
                    if (handlers.TryGetValue(context.Request.Url.AbsolutePath, out var handler)) handler.GET(request);
                    else { request.response.status = 404; request.response.message = "Not Found"; }
                    var answer = context.Response;
                    answer.StatusCode = request.response.status;
                    answer.StatusDescription = request.response.message;
                    foreach (var header in request.response.headers.values) answer.Headers[header.Key] = string.Join(", ", header.Value);
                    answer.ContentLength64 = request.response.bytes.Length;
                    answer.OutputStream.Write(request.response.bytes);
                    answer.Close();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
