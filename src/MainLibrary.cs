using UnityEngine;

/// <summary>
/// The chord library screen. The top bar's sharp/flat button switches how its chords are named;
/// the names start sharp.
/// </summary>
public class MainLibrary : MonoBehaviour
{
	public static bool sharp = true;
}
