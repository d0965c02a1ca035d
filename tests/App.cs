using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The app as the example starts it, and what a person does and sees in it.
/// </summary>
public static class App
{
	/// <summary>
	/// A launch on the example's scene. A later launch has seen the intro before. A launch is a new
	/// process: no popup is open, although the popups' static flags outlive earlier tests' scenes.
	/// </summary>
	public static void Launch(string prefs = null, bool permission = true, bool later = true)
	{
		EngineHost.PrefsFile = prefs;
		NoodlePermissionGranter.Granted = NoodlePermissionGranter.HostAnswer = permission;
		EngineHost.Reset();
		PermissionPopup.permissionActive = WarningPopup.warningActive = RateWindow.rateWindowActive = PromodePopup.popupActive = PopupsWindow.popupActive = false;
		TutorialScript.tutorialState = TutorialScript.Tutorial.None;
		if (later)
		{
			PlayerPrefs.SetInt("showCarosel", 1);
		}
		MainScene.Build();
		EngineHost.Run(2f);
	}

	public static string NewPrefs()
	{
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		return prefs;
	}

	public static bool Shown(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy;
	}

	public static string TextOf(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	public static void Press(string path)
	{
		Assert.True(EngineHost.PressButton(path));
		EngineHost.Run(1f);
	}

	public static void Escape()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
	}
}
