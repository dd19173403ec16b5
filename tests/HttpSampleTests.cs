using System.Net;
using System.Threading;
using HTTP;
using UnityEngine;
using Xunit;

public class HttpSampleTests
{
    [Fact]
    public void TheHandlersFillTheirResponses()
    {
        var request = new Request("GET", "http://localhost/hello");
        new HelloWorldHandler().GET(request);
        Assert.Equal((200, "OK", "Hello, World!"), (request.response.status, request.response.message, request.response.Text));

        new AnotherHelloWorldHandler().GET(request);
        Assert.Equal("{\"boo\":\"ya!\"}", request.response.Text);
        Assert.Equal("application/json", request.response.headers.Get("Content-Type"));
    }

    [Fact]
    public void KeepAliveSendsThreeRequestsToThisMachine()
    {
        TestEnv.Reset();
        int port = 18000 + System.Environment.ProcessId % 1000;
        int received = 0;
        using (var listener = new HttpListener())
        {
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        Interlocked.Increment(ref received);
                        context.Response.StatusCode = 200;
                        context.Response.Close();
                    }
                    catch (HttpListenerException) { return; }
                }
            }) { IsBackground = true }.Start();

            Request.Host = string.Format("http://127.0.0.1:{0}", port);
            new GameObject("Sample").AddComponent<KeepAliveExample>();
            for (int frame = 0; frame < 2000 && received < 3; frame++)
            {
                Engine.Step();
                Thread.Sleep(2);
            }
            listener.Stop();
        }
        Assert.Equal(3, received);
        Assert.Empty(Engine.Exceptions);
    }
}
