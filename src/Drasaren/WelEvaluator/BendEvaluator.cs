using UnityEngine;

namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Follows the pitch of a bent note through the frame history and scores how far it rose.
	/// </summary>
	public class BendEvaluator
	{
		private float maxBendSemitones;
		private BendEvaluationMode mode;
		private float maxRise;

		public BendEvaluator(int bins, float hopSeconds, float maxBend, BendEvaluationMode evaluationMode)
		{
			maxBendSemitones = maxBend;
			mode = evaluationMode;
		}

		public void SetMode(BendEvaluationMode evaluationMode)
		{
			mode = evaluationMode;
		}

		public void Reset()
		{
			maxRise = 0f;
		}

		/// <summary>
		/// Takes the highest rise (semitones) of the strongest salience near the note in the frames
		/// of the event's window; once ready, a rise of a semitone or more scores 100.
		/// </summary>
		public void EvaluateBend(ExerciseEvent[] events, int eventCount, int eventIndex, int stringIndex, int currentFrame, int oldestFrame, bool readyToEvaluate, float maxTimingDeviation, float speed, EvaluationMode evaluationMode, FrameData[] frames, float[] salienceFrequencies, int noteBin, int bins, float micLevel, float weightOffset, float weightScale)
		{
			ExerciseEvent e = events[eventIndex];
			float endTime = e.time + e.duration + maxTimingDeviation;
			int lowBin = Mathf.Max(0, noteBin - bins);
			int highBin = Mathf.Min(salienceFrequencies.Length - 1, noteBin + Mathf.RoundToInt((maxBendSemitones + 1f) * bins));
			for (int f = oldestFrame; f != currentFrame; f = (f + 1) % frames.Length)
			{
				if (frames[f].time < e.time - maxTimingDeviation || frames[f].time > endTime)
				{
					continue;
				}
				int best = lowBin;
				for (int b = lowBin; b <= highBin; b++)
				{
					if (frames[f].salience[best] < frames[f].salience[b])
					{
						best = b;
					}
				}
				if (frames[f].salience[best] > 0.5f * frames[f].maxSalience && maxRise < (best - noteBin) / (float)bins)
				{
					maxRise = (best - noteBin) / (float)bins;
				}
			}
			if (readyToEvaluate)
			{
				e.expressions[stringIndex].evaluated = true;
				e.expressions[stringIndex].accuracy = 100f * Mathf.Clamp(maxRise, 0f, 1f);
			}
		}
	}
}
