// Stand-in for the sample's HTTP library: requests sent for real with the framework's HTTP client
// (kept-alive connections are reused), a response with status, message, headers and text, a JSON
// encoder, and the request-handler base class of its server. The HTTP_HOST setting points every
// request at this machine (default http://127.0.0.1), never at the address a script names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace HTTP
{
    public class Headers
    {
        private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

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

        public static string Host = Environment.GetEnvironmentVariable("HTTP_HOST") ?? "http://127.0.0.1";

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
            while (!task.IsCompleted) yield return null;
            if (task.Exception != null) exception = task.Exception.GetBaseException();
            isDone = true;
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
}
