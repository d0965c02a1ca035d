
/// <summary>
/// Holds scanForNewSongs, whose body is empty, so calling it changes nothing.
/// </summary>
public static class SongScanner {
	public static void scanForNewSongs() {
	}
}
