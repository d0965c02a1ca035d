using UnityEngine;

/// <summary>
/// The metronome screen. It keeps the key last chosen in the metronome settings.
/// </summary>
public class MainMetronome : SingletonBehaviour<MainMetronome>
{
	public int currentKey;

	void Awake()
	{
		RegisterSingleton();
		MetronomeSettings.OnMetronomeSettingsPressed += ChangeKey;
	}

	void OnDestroy()
	{
		MetronomeSettings.OnMetronomeSettingsPressed -= ChangeKey;
		UnregisterSingleton();
	}

	void ChangeKey(int key)
	{
		currentKey = key;
	}
}
