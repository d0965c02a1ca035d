// Stand-in for the songs server, which cannot be had here: it answers the song-list request with
// the plain list file Resources/Songs/SongList.txt (one song a line: id|title|level).
using UnityEngine;

public static class SongServer {
	public static string SongList() {
		return Resources.Load<TextAsset>("Songs/SongList").text;
	}
}
