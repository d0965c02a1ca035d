using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CustomPackTests
{
	const string Screen = "Canvas/Fullscreen/GamesCustomMain(Clone)";
	CustomPackMenu menu;
	Games games;

	void Open()
	{
		EngineHost.Reset();
		var canvas = new GameObject("Canvas");
		var popup = new GameObject("Popup");
		popup.transform.SetParent(canvas.transform);
		var fullscreen = new GameObject("Fullscreen");
		fullscreen.transform.SetParent(canvas.transform);
		var warning = (GameObject)Object.Instantiate(Resources.Load("PrefabsUGUI/Popup/Warning"));
		warning.transform.SetParent(popup.transform);
		var screen = (GameObject)Object.Instantiate(Resources.Load("PrefabsUGUI/Main/2Parts_Bottom/GamesCustomMain"));
		screen.transform.SetParent(fullscreen.transform);
		games = new GameObject("InMiniGameScreen").AddComponent<Games>();
		menu = screen.GetComponent<CustomPackMenu>();
		menu.SetGamesScript(games);
		EngineHost.Step();
	}

	void Pick(params string[] chords)
	{
		foreach (string chord in chords)
		{
			Assert.True(EngineHost.PressButton(Screen + "/" + chord));
		}
	}

	[Fact]
	public void PackIsSavedAndLoadsAfterRestartAndDeleteFreesItsSlot()
	{
		EngineHost.PrefsFile = Path.GetTempFileName();
		try
		{
			Open();
			Pick("Pack0/C", "Pack0/G", "Pack0/D", "Pack0/Em", "Pack0/Am");
			Assert.True(EngineHost.PressButton(Screen + "/Play"));
			menu.SaveAndStart();
			Assert.Equal("C G D Em Am ", PlayerPrefs.GetString("CMG_0_UserName"));
			Assert.Equal(100, Games.packNumber);

			Open();
			menu.OnChangeSet(0);
			menu.SaveAndStart();
			Assert.Equal(new[] { "C", "G", "D", "Em", "Am" }, games.levelChords.Select(c => c.name));
			Assert.Equal(new[] { -1, 3, 2, 0, 1, 0 }, games.levelChords[0].strings);

			menu.OnDeleteSet(0);
			Open();
			Assert.Equal("", PlayerPrefs.GetString("CMG_0_UserName"));
			Pick("Pack0/E", "Pack0/C", "Pack0/G", "Pack0/D");
			Assert.True(EngineHost.PressButton(Screen + "/Play"));
			menu.SaveAndStart();
			menu.OnChangeSet(0);
			menu.SaveAndStart();
			Assert.Equal(new[] { "E", "C", "G", "D" }, games.levelChords.Select(c => c.name));
		}
		finally
		{
			File.Delete(EngineHost.PrefsFile);
			EngineHost.PrefsFile = null;
		}
	}

	[Fact]
	public void ThreeChordsShowTheTooFewWarning()
	{
		Open();
		Pick("Pack0/C", "Pack0/G", "Pack0/D");
		Assert.True(EngineHost.PressButton(Screen + "/Play"));
		Assert.Contains("text Canvas/Popup/Warning(Clone)/Title: Too few chords", EngineHost.Trace);
	}

	[Fact]
	public void NineSavedPacksShowTheNoSlotWarning()
	{
		Open();
		for (int i = 0; i < 9; i++)
		{
			PlayerPrefs.SetString("CMG_" + i + "_UserName", "C G D Em ");
		}
		Pick("Pack0/C", "Pack0/G", "Pack0/D", "Pack0/Em");
		Assert.True(EngineHost.PressButton(Screen + "/Play"));
		Assert.Contains("text Canvas/Popup/Warning(Clone)/Title: No free slot", EngineHost.Trace);
	}

	[Fact]
	public void PackChordsOpenOnlyWithTheirPurchase()
	{
		Open();
		Pick("Pack1/A");
		Assert.Contains("show " + Screen + "/Unlock", EngineHost.Trace);
		Assert.DoesNotContain("show " + Screen + "/Pack1/A/Selected", EngineHost.Trace);
		Assert.False(menu.CheckPacks(10));
		SaveShop.openChordsOpen = true;
		try
		{
			Pick("Pack1/A");
			Assert.Contains("show " + Screen + "/Pack1/A/Selected", EngineHost.Trace);
			SaveShop.openChordsOpen = false;
			SaveShop.chordsAllOpen = true;
			Assert.True(menu.CheckPacks(10));
		}
		finally
		{
			SaveShop.openChordsOpen = false;
			SaveShop.chordsAllOpen = false;
		}
	}
}
