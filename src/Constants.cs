
public static class Constants {
	/// <summary>
	/// Delay after a button press before its action runs, so the press feedback can show.
	/// </summary>
	public const float BUTTON_WAIT_TIME = 0.1f;
}
