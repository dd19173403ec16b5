// Stand-in for the game's backend web-request library and its server: a request names a host and
// a path; the answer comes from the local folder that the BACKEND_DIR setting names (default
// stubs/Backend/Server), where the path is a file. A found file is parsed as JSON and handed to the
// success callback on the next frame; a missing one reaches the failure callback.
using System;
using System.IO;
using UnityEngine;

public enum HttpMethod { Get, Delete }

public enum ServiceReturnError { NotFound, InvalidResponse }

public class JSONServiceRequest
{
    public JSONServiceRequest(string host, string path, HttpMethod method, bool authenticated, object[] parameters)
    {
        Host = host;
        Path = path;
        Method = method;
        Authenticated = authenticated;
        Parameters = parameters;
    }

    public string Host { get; private set; }
    public string Path { get; private set; }
    public HttpMethod Method { get; private set; }
    public bool Authenticated { get; private set; }
    public object[] Parameters { get; private set; }
    public string ContentType { get; set; }
    public Action<object> SuccessCallback { get; set; }
    public Action<ServiceReturnError, SchizoWeb.Response> FailureCallback { get; set; }
}

public class BackendRequestManager : MonoBehaviour
{
    public static string ServerFolder = Environment.GetEnvironmentVariable("BACKEND_DIR") ?? "stubs/Backend/Server";

    public void FireGetRequest(JSONServiceRequest request, bool highPriority)
    {
        string file = System.IO.Path.Combine(ServerFolder, request.Path);
        Engine.Later(() =>
        {
            if (!File.Exists(file))
            {
                request.FailureCallback?.Invoke(ServiceReturnError.NotFound, new SchizoWeb.Response(404, "Not Found: " + request.Path));
                return;
            }
            string body = File.ReadAllText(file);
            object parsed = MiniJSON.Json.Deserialize(body);
            if (parsed == null) request.FailureCallback?.Invoke(ServiceReturnError.InvalidResponse, new SchizoWeb.Response(200, body));
            else request.SuccessCallback?.Invoke(parsed);
        });
    }
}

namespace SchizoWeb
{
    public class Response
    {
        public Response(int statusCode, string body)
        {
            StatusCode = statusCode;
            Body = body;
        }

        public int StatusCode { get; private set; }
        public string Body { get; private set; }
    }
}
