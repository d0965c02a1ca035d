using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chord packs of the games, read from Resources/ChordPacks.txt: one chord a line,
/// "pack name s1 s2 s3 s4 s5 s6 fret". s1 is the low E string; -1 is a muted string, 0 an open one,
/// n the n-th fret counted from fret (0 = from the nut).
/// </summary>
public class Diagrams : MonoBehaviour
{
	public class Chords
	{
		public string name;
		public int[] strings;
		public int fret;

		public Chords(int root, ChordLibrary.ChordType type, string name, int string1, int string2,
			int string3, int string4, int string5, int string6, int fret, int secondRoot,
			ChordLibrary.ChordType secondType)
		{
			this.name = name;
			strings = new int[] { string1, string2, string3, string4, string5, string6 };
			this.fret = fret;
		}
	}

	private static List<List<Chords>> packs;

	public Chords GetChord(int pack, int chord)
	{
		if (packs == null)
		{
			packs = new List<List<Chords>>();
			TextAsset data = Resources.Load<TextAsset>("ChordPacks");
			foreach (string line in data.text.Split('\n'))
			{
				string[] parts = line.Trim().Split(' ');
				if (parts.Length < 9)
				{
					continue;
				}
				int packIndex = int.Parse(parts[0]);
				while (packs.Count <= packIndex)
				{
					packs.Add(new List<Chords>());
				}
				packs[packIndex].Add(new Chords(0, ChordLibrary.ChordType.Major, parts[1],
					int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]),
					int.Parse(parts[6]), int.Parse(parts[7]), int.Parse(parts[8]), 0,
					ChordLibrary.ChordType.None));
			}
		}
		return packs[pack][chord];
	}
}
