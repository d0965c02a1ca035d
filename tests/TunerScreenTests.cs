using System;
using UnityEngine;
using Xunit;

public class TunerScreenTests : IDisposable
{
	static readonly float[] OpenStrings = { 82.4069f, 110f, 146.8324f, 195.9977f, 246.9417f, 329.6276f };
	int allTuned, notBusy;

	void AllTuned() { allTuned++; }
	void NotBusy() { notBusy++; }

	public TunerScreenTests()
	{
		TunerHistory.OnAllStringsTuned += AllTuned;
		TunerHistory.OnTunerIsNotBusyToShowPopup += NotBusy;
	}

	public void Dispose()
	{
		TunerHistory.OnAllStringsTuned -= AllTuned;
		TunerHistory.OnTunerIsNotBusyToShowPopup -= NotBusy;
		EngineHost.Reset();
		EngineHost.MicrophoneWav = null;
	}

	// A later launch: the menus open on the tuner screen.
	static TunerGUI OpenTunerScreen()
	{
		App.Launch();
		return GameObject.Find("Canvas/Fullscreen/TunerMain(Clone)").GetComponent<TunerGUI>();
	}

	[Fact]
	public void ScreenFollowsATone()
	{
		// A string 20 cents sharp: the letter, the cents and the needle show it, not yet in tune.
		TestWav.Use(110f * Mathf.Pow(2f, 20f / 1200f), 6f);
		TunerGUI gui = OpenTunerScreen();
		EngineHost.Run(3f);

		Assert.Equal("A", gui.letterDisplay.text);
		Assert.StartsWith("+", gui.needleCents.text);
		Assert.True(gui.needleTransform.localPosition.x > 0f);
		Assert.True(gui.barLeft.value < 0.95f);
		Assert.Equal(0, allTuned);
	}

	[Fact]
	public void SilenceAfterANoteClearsTheDisplay()
	{
		TestWav.Use(110f, 3f, -1f, 5f);
		TunerGUI gui = OpenTunerScreen();
		EngineHost.Run(1f);
		Assert.Equal("A", gui.letterDisplay.text);
		EngineHost.Run(3f);

		Assert.Equal(string.Empty, gui.letterDisplay.text);
		Assert.Equal(" ", gui.needleCents.text);
		Assert.Equal(0f, gui.needleTransform.localPosition.x, 1);
	}

	[Fact]
	public void PressingAStringFixesTheTunerOnIt()
	{
		// String4 is the G string: a G is in tune on it, and an A played then is a wrong string.
		TestWav.Use(0f, 2f, 195.9977f, 3f, 110f, 3f);
		TunerGUI gui = OpenTunerScreen();
		App.Press("TunerMain(Clone)/Strings/String4");
		Assert.True(GameObject.Find("TunerMain(Clone)/AutoButton/Off").activeSelf);
		EngineHost.Run(2f);
		Assert.True(App.Shown("TunerMain(Clone)/Strings/String4/Tuned"));
		EngineHost.Run(3f);

		Assert.Equal(-290f, gui.needleTransform.localPosition.x, 1);
		App.Press("TunerMain(Clone)/AutoButton");
		Assert.True(gui.autoMode);
	}

	[Fact]
	public void WrongStringPinsTheNeedleOnItsSide()
	{
		// Auto off fixes the tuner on the low E string; a G played instead is a wrong string,
		// higher, so the needle goes to the right edge and the letter stays empty.
		TestWav.Use(0f, 3f, 195.9977f, 3f);
		TunerGUI gui = OpenTunerScreen();
		EngineHost.Run(0.5f);
		Assert.True(gui.autoMode);
		EngineHost.PressButton("TunerMain(Clone)/AutoButton");
		Assert.False(gui.autoMode);
		Assert.True(GameObject.Find("TunerMain(Clone)/AutoButton/Off").activeSelf);
		EngineHost.Run(3f);

		Assert.Equal(290f, gui.needleTransform.localPosition.x, 1);
		Assert.Equal(string.Empty, gui.letterDisplay.text);
	}

	[Fact]
	public void AllStringsTunedOnceEverySixAreInTuneThenTheTunedPopup()
	{
		var parts = new System.Collections.Generic.List<float> { 0f, 2f };
		foreach (float f in OpenStrings) parts.AddRange(new[] { f, 2.5f, 0f, 1.5f });
		TestWav.Use(parts.ToArray());
		OpenTunerScreen();
		// A third session with pro accuracy: the shell's rule lets the tuned popup open.
		GuitarTunaSettings.Instance.sessionCount = 3;
		GuitarTunaSettings.Instance.proAccuracy = true;

		EngineHost.Run(5 * 4f);
		Assert.Equal(0, allTuned);
		EngineHost.Run(4f);
		Assert.Equal(1, allTuned);
		Assert.Equal(1, notBusy);
		EngineHost.Run(2f);
		Assert.NotNull(GameObject.Find("Canvas/Fullscreen/YSTuned(Clone)"));
	}

}
