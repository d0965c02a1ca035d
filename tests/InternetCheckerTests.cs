using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Job 15: the connectivity check (InternetChecker asks a web page three seconds after it starts).
public class InternetCheckerTests
{
	static List<string> StartServer(out string baseUrl)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0); probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
		baseUrl = "http://127.0.0.1:" + port;
		var listener = new HttpListener(); listener.Prefixes.Add(baseUrl + "/"); listener.Start();
		var seen = new List<string>();
		Task.Run(() => { for (int i = 0; i < 5; i++) { var c = listener.GetContext(); lock (seen) seen.Add(c.Request.HttpMethod + " " + c.Request.RawUrl); c.Response.StatusCode = 200; c.Response.Close(); } });
		return seen;
	}

	static void RunChecker(NetworkReachability reachability)
	{
		EngineHost.InternetReachable = reachability;
		InternetChecker.isConnection = false;
		new GameObject("Checker").AddComponent<InternetChecker>();
		EngineHost.Run(3.5f);
		EngineHost.InternetReachable = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	[Fact]
	public void ConnectedWhenThePageAnswers()
	{
		EngineHost.Reset();
		string url;
		var seen = StartServer(out url);
		EngineHost.HttpRedirect = url;
		RunChecker(NetworkReachability.ReachableViaLocalAreaNetwork);
		Assert.True(InternetChecker.isConnection);
		Assert.Equal(new[] { "GET /" }, seen);
	}

	[Fact]
	public void NotConnectedWhenTheRequestFails()
	{
		EngineHost.Reset();
		EngineHost.HttpRedirect = null;
		InternetChecker.isConnection = true;
		new GameObject("Checker").AddComponent<InternetChecker>();
		EngineHost.Run(3.5f);
		Assert.False(InternetChecker.isConnection);
	}

	[Fact]
	public void NoRequestWithoutReachableNetwork()
	{
		EngineHost.Reset();
		string url;
		var seen = StartServer(out url);
		EngineHost.HttpRedirect = url;
		RunChecker(NetworkReachability.NotReachable);
		Assert.False(InternetChecker.isConnection);
		Assert.Empty(seen);
	}
}
