/*
 * Holds one frame's analysis values. The constructor allocates every array once from the counts it
 * is given, and the scalar fields start at zero.
 */
namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Analysis results of one microphone frame, kept in the evaluator's frame ring.
	/// </summary>
	public class FrameData
	{
		public float time;
		public float energy;
		public float peak;
		public float brightness;
		public float onsetStrength;
		public float averageSalience;
		public float maxSalience;
		public int maxSalienceBin;
		public float maxSalienceIncrease;
		public float[] noteSalience;
		public float[] noteSalienceDiff;
		public float[] salience;
		public float[] salienceIncrease;
		public float[] bandEnergies;
		public float[] chordStringSalience;
		public float[][] chordAlternativeSalience;
		public float[] chordOnset;
		public string[] chordKeys;

		public FrameData(int stringCount, int noteCount, int maxChordChips, int alternativeCount, int salienceBinCount, int featureCount)
		{
			noteSalience = new float[noteCount];
			noteSalienceDiff = new float[noteCount];
			salience = new float[salienceBinCount];
			salienceIncrease = new float[salienceBinCount];
			// Sized by featureCount, one value per feature band.
			bandEnergies = new float[featureCount];
			// One value per string for each chord chip: 6 strings and 4 chips give 24 entries.
			chordStringSalience = new float[stringCount * maxChordChips];
			// One array per alternative, each the same stringCount * maxChordChips length as
			// chordStringSalience.
			chordAlternativeSalience = new float[alternativeCount][];
			for (int i = 0; i < alternativeCount; i++)
			{
				chordAlternativeSalience[i] = new float[stringCount * maxChordChips];
			}
			chordOnset = new float[maxChordChips];
			chordKeys = new string[maxChordChips];
			// Keys start as empty strings rather than null.
			for (int i = 0; i < maxChordChips; i++)
			{
				chordKeys[i] = string.Empty;
			}
		}
	}
}
