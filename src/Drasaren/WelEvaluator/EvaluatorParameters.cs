namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Weights and thresholds of the evaluation, indexed by parameter set, string and chord type.
	/// The trained tables are not in the repository; these are plain hand-set values, the same for
	/// every chord type: a note counts when it is the strongest in its frames, a chord when its
	/// strings sound on average. Onset minimums are in the evaluator's own units (a salience rise
	/// over the microphone level): a strum at 0.1 RMS rises by about 2e-4, at 0.01 RMS by 5e-5.
	/// </summary>
	public static class EvaluatorParameters
	{
		const int stringCount = 6;
		const int chordTypeCount = 16;

		public static int[] intervalSemitones = { 999 };
		public static int[] intervalChordTypes = { (int)ChordType.interval };

		/// <summary>
		/// Minimum onset strength, brightness ratio, note contrast and clarity of a muted strum.
		/// </summary>
		public static float[] mutedEventThresholds = { 0.001f, 2f, 0.5f, 0.02f };

		/// <summary>
		/// Per string: minimum score, onset, onset ratio and clarity.
		/// </summary>
		public static float[,] singleNoteThresholds = new float[1, 4 * stringCount];

		/// <summary>
		/// Per string and chord type (30 each): salience, average, bias and neighbour weights and
		/// the largest second-neighbour excess.
		/// </summary>
		public static float[] singleNoteWeights = new float[30 * chordTypeCount];

		public static int[] chordAlternativeFrets = new int[5 * stringCount * chordTypeCount];
		public static int[] chordEvaluationModes = new int[chordTypeCount];
		public static int[] negativeChordEvaluationModes = new int[chordTypeCount];

		/// <summary>
		/// Per chord type: minimum score, onset and clarity; negative = use the default ones.
		/// </summary>
		public static float[] chordThresholds = new float[3 * chordTypeCount];
		public static float[] defaultChordThresholds = { 70f, 2e-5f, 0.05f };

		public static float[,] chordWeights = new float[1, 13 * chordTypeCount];
		public static float[,] chordStringWeights = new float[1, 24 * chordTypeCount];
		public static float[,] chordPenaltyWeights = new float[1, 24 * chordTypeCount];
		public static float[,] negativeChordWeights = new float[1, 13 * chordTypeCount];
		public static float[,] negativeChordStringWeights = new float[1, 24 * chordTypeCount];
		public static float[,] negativeChordPenaltyWeights = new float[1, 24 * chordTypeCount];

		static EvaluatorParameters()
		{
			float[] noteThresholds = { 70f, 0f, 0.3f, 0.05f };
			float[] noteWeights = { 100f, -50f, 0f, -100f, 0.3f };
			float[] chordStringValues = { 150f, -75f, -10f };
			for (int s = 0; s < stringCount; s++)
			{
				for (int k = 0; k < noteThresholds.Length; k++)
				{
					singleNoteThresholds[0, s + stringCount * k] = noteThresholds[k];
				}
				for (int type = 0; type < chordTypeCount; type++)
				{
					for (int k = 0; k < noteWeights.Length; k++)
					{
						singleNoteWeights[s + stringCount * k + 30 * type] = noteWeights[k];
					}
					for (int q = 0; q < 5; q++)
					{
						// Far below any open string, so no alternative is taken from this table.
						chordAlternativeFrets[s + q * stringCount + 5 * stringCount * type] = -100;
					}
					// Every string weighs 1/6 of the chord score, or 1/n in a symbolic chord of n
					// strings (type -n): 150 * its relative salience, less 75 * the average
					// salience, less 10.
					chordWeights[0, s + 13 * type] = 1f / stringCount;
					negativeChordWeights[0, s + 13 * type] = type > 1 ? 1f / type : 1f / stringCount;
					for (int k = 0; k < chordStringValues.Length; k++)
					{
						chordStringWeights[0, s + stringCount * k + 24 * type] = chordStringValues[k];
						negativeChordStringWeights[0, s + stringCount * k + 24 * type] = chordStringValues[k];
					}
				}
			}
			for (int i = 0; i < chordThresholds.Length; i++)
			{
				chordThresholds[i] = -1f;
			}
		}
	}
}
