using System.Collections;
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
		RefreshingSongsFromServer = true;
		StartCoroutine(RefreshSongList());
	}

	/// <summary>
	/// The server answers on a later frame.
	/// </summary>
	private IEnumerator RefreshSongList() {
		yield return null;
		List<Song> songs = new List<Song>();
		foreach (string line in SongServer.SongList().Split('\n')) {
			string[] parts = line.Trim().Split('|');
			if (parts.Length == 3) {
				Song song = new Song();
				song.SongId = parts[0];
				song.Title = parts[1];
				song.Level = int.Parse(parts[2]);
				songs.Add(song);
			}
		}
		SyllabusSongs = songs;
		RefreshingSongsFromServer = false;
	}
}
