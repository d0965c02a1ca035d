/*
 * Drives the custom chord-pack screen through the app's UI helpers. Each test relaunches with
 * Open, which presses Games then Custom and caches the screen's CustomPackMenu. It then picks
 * chords with Pick and either presses Play or opens the saved sets with SavedSet. The first test
 * reuses one prefs file across launches to check three things: a pack is stored under
 * CMG_0_UserName, it comes back as the started game's levelChords, and deleting slot 0 frees it
 * for the next pack. The other tests read EngineHost.Trace for warning popups and toggle the
 * static SaveShop purchase flags.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CustomPackTests
{
	/// <summary>
	/// Path of the instantiated custom screen; Pick and the Play presses prepend it, and Open looks
	/// it up to find the menu component.
	/// </summary>
	const string Screen = "Canvas/Fullscreen/GamesCustomMain(Clone)";
	CustomPackMenu menu;

	// A later launch: Games, then Custom.
	void Open(string prefs = null)
	{
		App.Launch(prefs);
		App.Press("BottomMainMenu_Android(Clone)/Games");
		App.Press("GamesMain(Clone)/Custom");
		// Each Open rebinds menu to the screen built by that launch, so earlier references are not
		// reused.
		menu = GameObject.Find(Screen).GetComponent<CustomPackMenu>();
	}

	// The pack starts as the first game type.
	static Games StartPack()
	{
		App.Press("GamesCustomTypeSettings(Clone)/Game1");
		// The started game comes from GUIStarterAndLoader, so callers read levelChords from the
		// returned component after the press.
		return GUIStarterAndLoader.Instance.GetGamesGO().GetComponent<Games>();
	}

	static void SavedSet(string press)
	{
		App.Press("TopMainMenu_Android(Clone)/Gear");
		// press is "Set<n>" to load slot n or "Delete<n>" to clear it, under the load-settings
		// root opened from the top bar's Gear.
		App.Press("GamesCustomLoadSettings(Clone)/Root/" + press);
	}

	void Pick(params string[] chords)
	{
		foreach (string chord in chords)
		{
			// The press result is asserted, so a chord button that is missing or not pressable
			// fails the test at that pick.
			Assert.True(EngineHost.PressButton(Screen + "/" + chord));
		}
	}

	[Fact]
	public void PackIsSavedAndLoadsAfterRestartAndDeleteFreesItsSlot()
	{
		string prefs = App.NewPrefs();
		Open(prefs);
		Pick("Pack0/C", "Pack0/G", "Pack0/D", "Pack0/Em", "Pack0/Am");
		App.Press(Screen + "/Play");
		StartPack();
		// The stored name is each picked chord followed by one space, in pick order.
		Assert.Equal("C G D Em Am ", PlayerPrefs.GetString("CMG_0_UserName"));
		Assert.Equal(100, Games.packNumber);

		Open(prefs);
		SavedSet("Set0");
		Games games = StartPack();
		Assert.Equal(new[] { "C", "G", "D", "Em", "Am" }, games.levelChords.Select(c => c.name));
		// C (x32010 from the low string) is stored low string first, with -1 for the muted string.
		Assert.Equal(new[] { -1, 3, 2, 0, 1, 0 }, games.levelChords[0].strings);

		Open(prefs);
		SavedSet("Delete0");
		Open(prefs);
		// After Delete0 and a relaunch, slot 0 reads empty, so the next pack saved by Play lands
		// there and Set0 loads E C G D.
		Assert.Equal("", PlayerPrefs.GetString("CMG_0_UserName"));
		Pick("Pack0/E", "Pack0/C", "Pack0/G", "Pack0/D");
		App.Press(Screen + "/Play");
		StartPack();
		Open(prefs);
		SavedSet("Set0");
		Assert.Equal(new[] { "E", "C", "G", "D" }, StartPack().levelChords.Select(c => c.name));
	}

	[Fact]
	public void DeleteClosesTheSetsAndTheCustomScreenIsCurrentAgain()
	{
		Open();
		SavedSet("Delete0");
		Assert.False(App.Shown("Canvas/Fullscreen/GamesCustomLoadSettings(Clone)"));
		Assert.Equal(GlobalState.SecondaryScreens.Games_Custom, GUIStarterAndLoader.currentSecondaryMenu);
		Assert.Equal("Choose chords", App.TextOf("TopMainMenu_Android(Clone)/BackAndTitle/Title"));
	}

	[Fact]
	public void ThreeChordsShowTheTooFewWarning()
	{
		Open();
		Pick("Pack0/C", "Pack0/G", "Pack0/D");
		Assert.True(EngineHost.PressButton(Screen + "/Play"));
		// Play is still pressable with three picks; the warning shows up only as the popup title's
		// text line in the trace.
		Assert.Contains("text Canvas/Popup/Warning(Clone)/Title: Too few chords", EngineHost.Trace);
	}

	[Fact]
	public void NineSavedPacksShowTheNoSlotWarning()
	{
		Open();
		// Slots 0 to 8 all get a saved name, so no slot reads empty when Play tries to save.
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
		// With neither purchase flag set, the check over 10 packs fails.
		Assert.False(menu.CheckPacks(10));
		SaveShop.openChordsOpen = true;
		// finally resets both static SaveShop flags, so later tests do not start with chords
		// unlocked.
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
