/*
 * Loads the KeepAlive sample scene and counts the 200 status lines it writes to the console. It
 * then queries the local server with HttpClient to check its routes: plain text at the root, JSON
 * at /boo and 404 elsewhere. Console output is redirected into a StringWriter and restored in the
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class HttpSampleTests
{
    [Fact]
    public async System.Threading.Tasks.Task TheSampleSceneSendsItsRequestsToItsOwnServer()
    {
        TestEnv.Reset();
        // The port is 18000 plus the process id modulo 1000, so it lies between 18000 and 18999
        // and separate test processes rarely share one.
        string host = string.Format("http://127.0.0.1:{0}", 18000 + Environment.ProcessId % 1000);
        HTTP.Request.Host = host;
        var screen = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Scenes.Register();
            Application.LoadLevel("KeepAlive");
            TestEnv.Do("wait 4");
            Assert.Equal(3, log.ToString().Split('\n').Count(line => line.Trim() == "200"));
            TestEnv.Do("tap Restart", "wait 4");
            Assert.Equal(6, log.ToString().Split('\n').Count(line => line.Trim() == "200"));
        }
        finally
        {
            Console.SetOut(screen);
        }
        Assert.Empty(Engine.Exceptions);

        using (var client = new HttpClient())
        {
            Assert.Equal("Hello, World!", await client.GetStringAsync(host + "/"));
            var json = await client.GetAsync(host + "/boo");
            Assert.Equal("{\"boo\":\"ya!\"}", await json.Content.ReadAsStringAsync());
            Assert.Equal("application/json", json.Content.Headers.ContentType.MediaType);
            Assert.Equal(404, (int)(await client.GetAsync(host + "/other")).StatusCode);
        }
    }
}
