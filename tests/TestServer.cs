using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// A server on this machine that the engine's WWW requests go to while it runs: it answers every
/// request and keeps "METHOD path body" of each.
/// </summary>
public sealed class TestServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly List<string> seen = new List<string>();

	public TestServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add(url + "/");
		listener.Start();
		Task.Run(() => {
			while (listener.IsListening)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (HttpListenerException) { return; }
				string line = c.Request.HttpMethod + " " + c.Request.RawUrl + " " + new StreamReader(c.Request.InputStream).ReadToEnd();
				lock (seen) seen.Add(line.TrimEnd());
				c.Response.Close();
			}
		});
		EngineHost.HttpRedirect = url;
	}

	public string[] Seen
	{
		get { lock (seen) return seen.ToArray(); }
	}

	/// <summary>
	/// Runs the player loop until a request whose line starts with the prefix arrives (at most
	/// ten seconds of simulated time); returns its line, or null.
	/// </summary>
	public string WaitFor(string prefix)
	{
		for (int i = 0; i < 100; i++)
		{
			foreach (string line in Seen)
			{
				if (line.StartsWith(prefix)) return line;
			}
			EngineHost.Run(0.1f);
		}
		return null;
	}

	public void Dispose()
	{
		EngineHost.HttpRedirect = null;
		listener.Close();
	}
}
