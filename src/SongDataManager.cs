using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the syllabus song list. Slots 0 to 2 are the lesson songs, slot 3 the skill test.
/// </summary>
public class SongDataManager : SingletonBehaviour<SongDataManager> {

	public List<Song> SyllabusSongs = new List<Song>();
	public bool RefreshingSongsFromServer;

	void Awake() {
		RegisterSingleton();
	}

	void OnDestroy() {
		UnregisterSingleton();
	}

	public void RefreshSongListFromServer() {
	}
}
