using System.Collections.Generic;

namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Per frame, the events whose timing window lies in the frame history ("affected") and the
	/// ones whose evaluation can be done now ("ready").
	/// </summary>
	public class EvaluatorTimeScope
	{
		/// <summary>
		/// Audio after the timing window that evaluation reads (onset features span 0.2 s).
		/// </summary>
		const float evaluationTail = 0.2f;

		private List<int> affectedEvents = new List<int>();
		private List<int> readyEvents = new List<int>();
		private int iterator;

		public void UpdateEventsAffectedAndEventsReadyToEvaluate(float maxTimingDeviation, ExerciseEvent[] events, int eventCount, FrameData[] frames, int currentFrame, float firstFrameTime, int hopSize, float sampleRate, float speed, EvaluationMode mode, int[] eventsToEvaluate, int maxChordChips)
		{
			affectedEvents.Clear();
			readyEvents.Clear();
			float currentTime = frames[currentFrame].time;
			for (int i = 0; i < eventCount; i++)
			{
				ExerciseEvent e = events[i];
				// A listed event is tried again on every frame while the caller waits for it.
				if (mode == EvaluationMode.waitForNote)
				{
					if (eventsToEvaluate != null && System.Array.IndexOf(eventsToEvaluate, i) >= 0)
					{
						affectedEvents.Add(i);
						readyEvents.Add(i);
					}
					continue;
				}
				if (e.evaluated)
				{
					continue;
				}
				if (e.time + maxTimingDeviation + evaluationTail < firstFrameTime || e.time - maxTimingDeviation > currentTime)
				{
					continue;
				}
				affectedEvents.Add(i);
				if (currentTime >= e.time + maxTimingDeviation + evaluationTail)
				{
					readyEvents.Add(i);
				}
			}
			iterator = 0;
		}

		public void ResetIterator()
		{
			iterator = 0;
		}

		public int NextEventToEvaluate(EvaluationMode mode)
		{
			if (iterator < readyEvents.Count)
			{
				return readyEvents[iterator++];
			}
			return -1;
		}

		public int NextAffectedEvent(EvaluationMode mode)
		{
			if (iterator < affectedEvents.Count)
			{
				return affectedEvents[iterator++];
			}
			return -1;
		}

		public bool IsReadyToEvaluate(int eventIndex)
		{
			return readyEvents.Contains(eventIndex);
		}

		public bool IsAffected(int eventIndex)
		{
			return affectedEvents.Contains(eventIndex);
		}
	}
}
