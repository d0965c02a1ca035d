namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// One score event (note, chord or muted strum) and its evaluation result.
	/// </summary>
	public class ExerciseEvent
	{
		/// <summary>
		/// mistakeInfo of a miss with no more precise cause.
		/// </summary>
		public const sbyte unknownMistake = sbyte.MinValue;

		public float time;
		public float duration;
		public float hitTime;
		public float accuracy;
		public float signalClarity;
		public float onsetStrength;
		public float pitchDeviation;
		public bool evaluated;
		public sbyte[] frets;
		public sbyte[] fingers;
		public ActionType[] actionTypes;
		public Expression[] expressions;
		public string chordName;
		public string chordLabel;
		public string chordKey = string.Empty;
		public int chordTypeId = (int)ChordType.unknown;
		public ChordType chordInfo = ChordType.unknown;
		public int activeStringCount;
		public sbyte mistakeInfo;
		public float[] stringAccuracies;
		public float[] stringHitTimes;
		public float[] stringOnsetStrengths;
		public float[] stringScores;

		public ExerciseEvent(int stringCount)
		{
			frets = new sbyte[stringCount];
			fingers = new sbyte[stringCount];
			actionTypes = new ActionType[stringCount];
			for (int i = 0; i < stringCount; i++)
			{
				frets[i] = -1;
				fingers[i] = -1;
				actionTypes[i] = ActionType.none;
			}
			stringAccuracies = new float[stringCount];
			stringHitTimes = new float[stringCount];
			stringOnsetStrengths = new float[stringCount];
			stringScores = new float[stringCount];
		}

		public void ResetEvaluation()
		{
			evaluated = false;
			accuracy = 0f;
			hitTime = -1f;
			signalClarity = 0f;
			onsetStrength = 0f;
			for (int i = 0; i < frets.Length; i++)
			{
				stringAccuracies[i] = 0f;
				stringHitTimes[i] = -1f;
				stringOnsetStrengths[i] = 0f;
				stringScores[i] = 0f;
			}
		}

		bool IsActive(int stringIndex)
		{
			return frets[stringIndex] != -1 && actionTypes[stringIndex] != ActionType.none;
		}

		/// <summary>
		/// Key of the fingering in standard tuning, one character per string ('x' = not played),
		/// so "000000" is all six open strings.
		/// </summary>
		public void UpdateChordKey(sbyte[] openStringNotes, sbyte[] standardOpenStringNotes)
		{
			char[] key = new char[frets.Length];
			activeStringCount = 0;
			for (int i = 0; i < frets.Length; i++)
			{
				if (IsActive(i))
				{
					key[i] = (char)('0' + frets[i] + openStringNotes[i] - standardOpenStringNotes[i]);
					activeStringCount++;
				}
				else
				{
					key[i] = 'x';
				}
			}
			chordKey = new string(key);
		}

		/// <summary>
		/// Single notes take the single-note parameter type; chords are handled symbolically
		/// (negative type) with the detected chord kept in chordInfo.
		/// </summary>
		public void UpdateChordType(sbyte[] openStringNotes, sbyte[] standardOpenStringNotes)
		{
			chordInfo = ChordType.none;
			if (activeStringCount == 1)
			{
				chordTypeId = (int)ChordType.singleNote;
				chordInfo = ChordType.singleNote;
			}
			else if (activeStringCount > 1)
			{
				// Chords are symbolic: their parameter type is minus their string count.
				chordTypeId = -activeStringCount;
				chordInfo = SymbolicChordProcessing.DetectChordType(frets, openStringNotes);
			}
			else
			{
				chordTypeId = (int)ChordType.unknown;
			}
		}

		public int GetActiveString()
		{
			for (int i = 0; i < frets.Length; i++)
			{
				if (IsActive(i))
				{
					return i;
				}
			}
			return -1;
		}

		public int GetMidiNote(sbyte[] openStringNotes)
		{
			int s = GetActiveString();
			if (s < 0)
			{
				return -1;
			}
			return frets[s] + openStringNotes[s];
		}
	}
}
