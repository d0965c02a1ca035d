namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Chord recognition from frets alone, and fingerings that can be confused with a chord.
	/// </summary>
	public static class SymbolicChordProcessing
	{
		static readonly ChordType[] templateTypes = { ChordType.power, ChordType.major, ChordType.minor, ChordType.susFour, ChordType.diminished, ChordType.augmented,
			ChordType.sixth, ChordType.seventh, ChordType.majSeventh, ChordType.addTwo, ChordType.sevenAddEleventh };

		// Pitch classes above the root as bit masks: power {0,7}, major {0,4,7}, minor {0,3,7}, ...
		static readonly int[] templateMasks = { 0x81, 0x91, 0x89, 0xA1, 0x49, 0x111, 0x291, 0x491, 0x891, 0x95, 0x4B1 };

		static readonly int[] alternativeShifts = { -1, 1, -2, 2 };

		/// <summary>
		/// Fills altFrets (string + stringCount * alternative, -1 = unused) with the fingering moved
		/// down and up by one and two frets, and names the chord the frets make.
		/// </summary>
		public static void GetAlternativeFrets(sbyte[] frets, sbyte[] openStringNotes, int maxAlternatives, ref sbyte[] altFrets, out int alternativeCount, out ChordType detectedType, out ChordType baseType)
		{
			int stringCount = frets.Length;
			if (altFrets == null || altFrets.Length < stringCount * maxAlternatives)
			{
				altFrets = new sbyte[stringCount * maxAlternatives];
			}
			alternativeCount = 0;
			for (int q = 0; q < maxAlternatives; q++)
			{
				for (int s = 0; s < stringCount; s++)
				{
					int fret = -1;
					if (q < alternativeShifts.Length && frets[s] != -1)
					{
						fret = frets[s] + alternativeShifts[q];
					}
					altFrets[s + stringCount * q] = (sbyte)(fret < 0 ? -1 : fret);
				}
				if (q < alternativeShifts.Length)
				{
					alternativeCount++;
				}
			}

			detectedType = DetectChordType(frets, openStringNotes);
			baseType = detectedType;
			if (detectedType == ChordType.sixth || detectedType == ChordType.seventh || detectedType == ChordType.majSeventh
				|| detectedType == ChordType.addTwo || detectedType == ChordType.sevenAddEleventh)
			{
				baseType = ChordType.major;
			}
		}

		/// <summary>
		/// Names the chord that the played strings' pitch classes make.
		/// </summary>
		public static ChordType DetectChordType(sbyte[] frets, sbyte[] openStringNotes)
		{
			int pitchClasses = 0;
			int playedCount = 0;
			for (int s = 0; s < frets.Length; s++)
			{
				if (frets[s] != -1)
				{
					pitchClasses |= 1 << ((frets[s] + openStringNotes[s]) % 12);
					playedCount++;
				}
			}
			return DetectType(pitchClasses, playedCount);
		}

		static ChordType DetectType(int pitchClasses, int playedCount)
		{
			if (playedCount == 0)
			{
				return ChordType.none;
			}
			if (playedCount == 1)
			{
				return ChordType.singleNote;
			}
			int classCount = 0;
			for (int root = 0; root < 12; root++)
			{
				if ((pitchClasses & (1 << root)) == 0)
				{
					continue;
				}
				classCount++;
				// Pitch classes rotated so that this root is bit 0.
				int rotated = ((pitchClasses >> root) | (pitchClasses << (12 - root))) & 0xFFF;
				for (int t = 0; t < templateMasks.Length; t++)
				{
					if (rotated == templateMasks[t])
					{
						return templateTypes[t];
					}
				}
			}
			if (classCount == 1)
			{
				return ChordType.octave;
			}
			if (classCount == 2)
			{
				return ChordType.interval;
			}
			return ChordType.unknown;
		}

		/// <summary>
		/// Gives the string each alternative fret belongs to: an alternative is played on the
		/// string whose fret it replaces.
		/// </summary>
		public static void MapAlternativesToStrings(ChordType chordInfo, sbyte[] altFrets, sbyte[] openStringNotes, ref int[] map)
		{
			int stringCount = openStringNotes.Length;
			if (map == null || map.Length < altFrets.Length)
			{
				map = new int[altFrets.Length];
			}
			for (int i = 0; i < altFrets.Length; i++)
			{
				map[i] = i % stringCount;
			}
		}
	}
}
