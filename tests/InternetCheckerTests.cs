/*
 * Tests InternetChecker's static isConnection flag. Each test sets the engine's reachability, adds
 * the component to a new GameObject and runs 3.5 s, past the checker's three-second wait. A
 * TestServer records requests, so tests can assert a single GET / or none.
 */
using UnityEngine;
using Xunit;

// The connectivity check (InternetChecker asks a web page three seconds after it starts).
public class InternetCheckerTests
{
	static void RunChecker(NetworkReachability reachability, bool before = false)
	{
		EngineHost.InternetReachable = reachability;
		// before seeds the flag, so the failing-request test can see the checker clear a true
		// value.
		InternetChecker.isConnection = before;
		new GameObject("Checker").AddComponent<InternetChecker>();
		EngineHost.Run(3.5f);
		// Reachability goes back to LAN for the tests that follow.
		EngineHost.InternetReachable = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	[Fact]
	public void ConnectedWhenThePageAnswers()
	{
		EngineHost.Reset();
		using (TestServer server = new TestServer())
		{
			RunChecker(NetworkReachability.ReachableViaLocalAreaNetwork);
			Assert.True(InternetChecker.isConnection);
			Assert.Equal(new[] { "GET /" }, server.Seen);
		}
	}

	[Fact]
	public void NotConnectedWhenTheRequestFails()
	{
		EngineHost.Reset();
		EngineHost.HttpRedirect = null;
		RunChecker(NetworkReachability.ReachableViaLocalAreaNetwork, true);
		Assert.False(InternetChecker.isConnection);
	}

	[Fact]
	public void NoRequestWithoutReachableNetwork()
	{
		EngineHost.Reset();
		using (TestServer server = new TestServer())
		{
			RunChecker(NetworkReachability.NotReachable);
			Assert.False(InternetChecker.isConnection);
			Assert.Empty(server.Seen);
		}
	}
}
