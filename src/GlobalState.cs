using System;

/// <summary>
/// Screen state of the uGUI shell. The enum values are serialized in prefabs, so None stays 0.
/// </summary>
public class GlobalState {

	public enum MainScreens { None, Tuner, Games, Metronome, Library, Privaren, Songs, Shop, Tools, Gameplay, Intro }

	public enum SecondaryScreens { None, Games_Levels, Games_Custom, Games_InGame, Games_Settings_CustomLoad, Games_Settings_CustomType,
		Songs_Loading, Songs_Pause, Songs_EndScreen, Tuner_Settings_FirstScreen, Tuner_Settings_Top3AndInstruments, Tuner_Settings_Headstock,
		Tuner_Settings_Convention, Tuner_Settings_License, Tuner_Settings_SelectedInstruments, Tuner_Settings_CustomTunings,
		Metronome_Settings, Library_Settings, Shop_Settings }

	[Flags]
	public enum AndroidTopBarIcon { None = 0, Gear = 1, ThreeDots = 2, FlatSharp = 4 }

	public static int progress;
}
