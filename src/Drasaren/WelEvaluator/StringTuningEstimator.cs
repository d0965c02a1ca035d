using UnityEngine;

namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Estimates how far each string is out of tune from the salience around the notes played
	/// on it.
	/// </summary>
	public class StringTuningEstimator
	{
		/// <summary>
		/// Salience bins centred on the played note, summed over its frames by the caller.
		/// </summary>
		public float[] inputBuffer;

		private int binsPerSemitone;
		private float[] deviationSums;
		private float[] weightSums;

		public StringTuningEstimator(int bins, int stringCount)
		{
			binsPerSemitone = bins;
			inputBuffer = new float[2 * bins + 1];
			deviationSums = new float[stringCount];
			weightSums = new float[stringCount];
		}

		public void Reset()
		{
			ClearInputBuffer();
			for (int s = 0; s < deviationSums.Length; s++)
			{
				deviationSums[s] = 0f;
				weightSums[s] = 0f;
			}
		}

		public void ClearInputBuffer()
		{
			for (int i = 0; i < inputBuffer.Length; i++)
			{
				inputBuffer[i] = 0f;
			}
		}

		/// <summary>
		/// Adds the offset of the buffer's salience peak from its centre, in semitones, weighted
		/// by the note's clarity and relative strength.
		/// </summary>
		public void AggregateInputBufferIntoFineTuningData(int stringIndex, float maxSalienceSum, bool isHit, float clarity)
		{
			if (!isHit || maxSalienceSum <= 0f)
			{
				return;
			}
			int peak = 0;
			for (int i = 1; i < inputBuffer.Length; i++)
			{
				if (inputBuffer[peak] < inputBuffer[i])
				{
					peak = i;
				}
			}
			float weight = clarity * inputBuffer[peak] / maxSalienceSum;
			deviationSums[stringIndex] += weight * (peak - (inputBuffer.Length - 1) / 2) / (float)binsPerSemitone;
			weightSums[stringIndex] += weight;
		}

		public void StorePitchDeviationForSingleNote(int stringIndex, bool accurate, float deviationSemitones, bool sameAsPrevious)
		{
			// Only misses carry a measured deviation; a repeat of the same note is not counted twice,
			// and a semitone or more is a wrong note rather than a detuned string.
			if (accurate || sameAsPrevious || Mathf.Abs(deviationSemitones) >= 1f)
			{
				return;
			}
			deviationSums[stringIndex] += deviationSemitones;
			weightSums[stringIndex] += 1f;
		}
	}
}
