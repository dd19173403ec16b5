using System.Collections;
using UnityEngine;
using HTTP;
using HTTP.Server;
using System.Collections.Generic;


public class KeepAliveExample : MonoBehaviour {

	void Start() { StartCoroutine(TestKeepAlive()); }

	/// <summary>
	/// Restart starts another coroutine without stopping the running one, so runs can overlap.
	/// </summary>
	void OnGUI() { if (GUILayout.Button("Restart")) Start(); }

	static IEnumerator TestKeepAlive()
	{
		// Issue a simple GET request
		int requestCount = 3;
		// Three GET requests in sequence, one second apart.
		for (int i = 0; i < requestCount; i++)
		{
			// Perform the request
			var req = new Request("GET", "http://google.com/");
			yield return req.Send();

			// Failures arrive on req.exception rather than being thrown.
			if (req.exception == null) { Debug.Log(req.response.status); }
			else { Debug.LogError(req.exception); }

			// Wait some time before the next request
			yield return new WaitForSeconds(1f);
		}
	}
}

public class AnotherHelloWorldHandler : HttpRequestHandler
{
	public override void GET(Request request)
	{
		Response response = request.response; 
		
		var js = new Hashtable();
		js["boo"] = "ya!";

		// Encodes to {"boo":"ya!"}.
		response.Text = HTTP.JsonSerializer.Encode(js);
		// Below sets the correct content type for this json data. 
		response.headers.Set ("Content-Type", "application/json");
	}
}

public class HelloWorldHandler : HttpRequestHandler
{
	public override void GET(Request request)
	{
		Response response = request.response;
		// Status and message are set explicitly, but no Content-Type is set in this handler.
		response.status = 200;
		response.message = "OK";
		response.Text = "Hello, World!";
	}
}
