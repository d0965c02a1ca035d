/// <summary>
/// Chord kinds that the chord packs name.
/// </summary>
public class ChordLibrary
{
	public enum ChordType
	{
		None,
		Major
	}
}
