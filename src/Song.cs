
/// <summary>
/// One song of the syllabus list.
/// </summary>
public class Song {
	public string SongId;
	public string Title;
	public int Level;
}
