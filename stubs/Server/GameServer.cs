// Stand-in for the game's server (UserTransport's backend), on http://127.0.0.1:<free port>/ (HttpListener).
// A save `?data=<base64 profile JSON>&hash=<sha256>` keeps the profile under its accessToken and answers success;
// a get `?accessToken=<token>` answers the kept profile, or an empty one for a token it hasn't seen.
// A refused token (Refuse, a test's own call) is answered {"success":false,"reason":"invalid access token"}.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public class GameServer : IDisposable
{
	HttpListener _listener;
	readonly Dictionary<string, JsonObject> _profiles = new Dictionary<string, JsonObject>();
	readonly HashSet<string> _refused = new HashSet<string>();

	public string Url { get; private set; }

	public void Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		_listener = new HttpListener();
		_listener.Prefixes.Add(Url);
		_listener.Start();
		Task.Run(Serve);
	}

	public void Refuse(string accessToken) { lock (_refused) _refused.Add(accessToken); }

	async Task Serve()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext c;
			try { c = await _listener.GetContextAsync(); } catch (Exception) { return; }
			byte[] body = Encoding.UTF8.GetBytes(Answer(c.Request.Url.Query).ToJsonString());
			c.Response.ContentType = "application/json";
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}
	}

	JsonObject Answer(string query)
	{
		// Decoded as a web server decodes a query: '+' is a space, %XX the byte XX.
		Dictionary<string, string> q = new Dictionary<string, string>();
		foreach (string part in query.TrimStart('?').Split('&'))
		{
			int i = part.IndexOf('=');
			if (i > 0) q[part.Substring(0, i)] = Uri.UnescapeDataString(part.Substring(i + 1).Replace('+', ' '));
		}
		JsonObject profile = null;
		string token;
		if (q.ContainsKey("data"))
		{
			try { profile = (JsonObject)JsonNode.Parse(Convert.FromBase64String(q["data"])); token = (string)profile["accessToken"]; }
			catch (Exception) { profile = null; token = null; }
		}
		else q.TryGetValue("accessToken", out token);
		if (string.IsNullOrEmpty(token)) return Fail("bad request");
		lock (_refused) if (_refused.Contains(token)) return Fail("invalid access token");
		lock (_profiles)
		{
			if (profile != null)
			{
				_profiles[token] = profile;
				return new JsonObject { ["success"] = true };
			}
			JsonObject answer = _profiles.ContainsKey(token) ? (JsonObject)_profiles[token].DeepClone() : new JsonObject { ["accessToken"] = token };
			answer["success"] = true;
			return answer;
		}
	}

	static JsonObject Fail(string reason) { return new JsonObject { ["success"] = false, ["reason"] = reason }; }

	public void Dispose() { if (_listener != null) _listener.Close(); }
}
