
/// <summary>
/// Transition delays of the settings screens, in seconds.
/// </summary>
public static class SettingsDelays {
	public const float TransitionDelay = 0.2f;
	public const float waitForClosingAndroidSettings = 0.3f;
}
