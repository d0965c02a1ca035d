/*
 * Launches the app against prefs files, fake microphone audio and a local TestServer, then looks
 * for "log: " lines in EngineHost.Trace for analytics and Facebook events and checks the URLs the
 * app opens. The counter test runs an online start and an offline start on one prefs file, then
 * reads the stored Internet counters after a reset. The tuning test plays each open string in turn
 * and checks that TunedSuccess appears only after all six.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Session and internet counters, tuned-string events, install tracking.
public class MetricsTests {

	static bool Logged(string line) {
		return EngineHost.Trace.Contains("log: " + line);
	}

	[Fact]
	public void CountersAcrossAnOnlineAndAnOfflineStart() {
		string prefs = App.NewPrefs();
		// A prefs line is type, key and value separated by tabs; Internet starts as "0,8,1".
		File.WriteAllText(prefs, "string\tInternet\t0,8,1\n");

		SongsTests.Start(prefs, NetworkReachability.ReachableViaLocalAreaNetwork);
		Assert.True(Logged("analytics: Session start"));
		Assert.True(Logged("analytics: Internet_Sended Internet_10=90"));
		SongsTests.Close();

		SongsTests.Start(prefs, NetworkReachability.NotReachable);
		Assert.False(Logged("analytics: Session start"));
		SongsTests.Close();

		EngineHost.Reset();
		// From 0,8,1 the two starts left the first counter 10 higher and the other two 1 higher
		// each.
		Assert.Equal("10,9,2", PlayerPrefs.GetString("Internet"));
		File.Delete(prefs);
	}

	[Fact]
	public void TunedEventsGoToAnalyticsAndFacebook() {
		// Each open string of the guitar in turn, after 1.5 s of quiet.
		List<float> parts = new List<float>();
		// Each string adds 1.5 s of quiet then 2.5 s of its frequency, low E 82.41 Hz up to high E
		// 329.63 Hz, 24 s in all.
		foreach (float f in new[] { 82.4069f, 110f, 146.8324f, 195.9977f, 246.9417f, 329.6276f }) parts.AddRange(new[] { 0f, 1.5f, f, 2.5f });
		string wav = TestWav.Use(parts.ToArray());
		App.Launch();
		// Four seconds covers only the first string, so TunedSuccess must not be logged yet; 20
		// more seconds covers the rest.
		EngineHost.Run(4f);
		Assert.True(Logged("analytics: TunedOneString"));
		Assert.True(Logged("facebook: TunedOneString Instrument=Guitar Tuning=Standard"));
		Assert.False(Logged("analytics: TunedSuccess Instrument=Guitar"));
		EngineHost.Run(20f);
		Assert.True(Logged("analytics: TunedSuccess Instrument=Guitar"));
		Assert.True(Logged("facebook: TunedSuccess Instrument=Guitar Tuning=Standard"));
		// Clears the fake microphone source before deleting its file.
		EngineHost.MicrophoneWav = null;
		File.Delete(wav);
	}

	[Fact]
	public void InstallTrackingPostsToTheLocalServerThenOpensTheLink() {
		using (TestServer server = new TestServer()) {
			App.Launch();
			App.Press("BottomMainMenu_Android(Clone)/Songs");
			App.Press("SongsMain(Clone)/SongsApp");
			Assert.Contains("POST /guitartuna/install {\"identifier\":\"0000\", \"medium\":\"SONGS\"}", server.Seen);
			Assert.Equal(new[] { "market://details?id=com.example.songsapp" }, EngineHost.OpenedUrls);
		}
	}
}
