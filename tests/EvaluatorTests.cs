/*
 * Builds synthetic guitar audio and streams it into WelEvaluator in 1024-sample chunks to check
 * per-event accuracy, mistake info, pitch deviation, timing and the playback-to-mic delay
 * estimate. Evaluate inserts one score event per second from 1 s and synthesises each played shape
 * at the same time plus a lateness. It then feeds the whole signal, and tests read exerciseEvents
 * afterwards. The delay test instead sends matched playback and microphone chunks, with the
 * microphone copy shifted 0.12 s later.
 */
using System;
using Drasaren.WelEvaluator;
using UnityEngine;
using Xunit;

public class EvaluatorTests
{
	const int rate = TestWav.Rate;
	/// <summary>
	/// MIDI notes of the open strings, high E (64) down to low E (40), in the same
	/// high-string-first order as Frets.
	/// </summary>
	static readonly int[] open = { 64, 59, 55, 50, 45, 40 };
	/// <summary>
	/// C, G, E minor and D, written from the low string.
	/// </summary>
	static readonly string[] chords = { "x32010", "320003", "022000", "xx0232" };

	/// Frets written from the low string ("x32010" = C), in the evaluator's order (high string first).
	static sbyte[] Frets(string shape)
	{
		sbyte[] frets = new sbyte[6];
		for (int s = 0; s < 6; s++)
		{
			// Index s reads character 5 - s; for "x32010", s = 0 reads '0' and s = 5 reads 'x',
			// giving {0, 1, 0, 2, 3, -1}.
			frets[s] = (sbyte)(shape[5 - s] == 'x' ? -1 : shape[5 - s] - '0');
		}
		return frets;
	}

	/// Score event i at 1 + i s; the recording strums played[i] (low string first, 10 ms apart)
	/// late seconds after it, each string six decaying harmonics.
	static WelEvaluator Evaluate(string[] score, string[] played, float late)
	{
		EngineHost.Reset();
		WelEvaluator evaluator = new WelEvaluator(rate, 0.1f, 0f, 1f);
		evaluator.SetDefaultPlaybackToMicDelay(0f);
		// Two spare seconds: one before the first event at 1 s and one after the last for the
		// notes to decay.
		float[] signal = new float[(score.Length + 2) * rate];
		ActionType[] strum = new ActionType[6];
		for (int i = 0; i < score.Length; i++)
		{
			// A shape with one sounding string after removing the x marks, such as "xxxxx3", is a
			// pick; any other is strumDown, set on all six strings.
			Array.Fill(strum, score[i].Replace("x", "").Length == 1 ? ActionType.pick : ActionType.strumDown);
			evaluator.InsertScoreEvent(1f + i, 1f, Frets(score[i]), strum);
			sbyte[] frets = Frets(played[i]);
			// Walking from s = 5 (low string) gives the low-to-high strum, each string 10 ms after
			// the one below it.
			for (int s = 5; s >= 0; s--)
			{
				if (frets[s] < 0)
				{
					continue;
				}
				// Equal temperament from A4 = 440 Hz at MIDI 69; C's third fret on the A string is
				// 45 + 3 = 48, about 130.8 Hz.
				double f = 440 * Math.Pow(2, (open[s] + frets[s] - 69) / 12.0);
				float start = 1f + i + late + 0.01f * (5 - s);
				for (int n = (int)(start * rate); n < signal.Length; n++)
				{
					double t = n / (double)rate - start;
					for (int h = 1; h <= 6; h++)
					{
						// Harmonic h has amplitude 0.05 / h, all decaying as e^(-2t); strings
						// overlap by summing into the same samples.
						signal[n] += (float)(0.05 * Math.Sin(2 * Math.PI * f * h * t) / h * Math.Exp(-2 * t));
					}
				}
			}
		}
		float[] chunk = new float[1024];
		// Only whole chunks are sent, so trailing samples short of 1024 are dropped; each chunk is
		// stamped with its end time.
		for (int c = 0; (c + 1) * chunk.Length <= signal.Length; c++)
		{
			Array.Copy(signal, c * chunk.Length, chunk, 0, chunk.Length);
			evaluator.AddMicSamples(chunk, chunk.Length, (c + 1) * chunk.Length / (float)rate, EvaluationMode.performingExercise, null, 1f);
		}
		return evaluator;
	}

	[Fact]
	public void ChordsPlayedAsScoredScoreHighAndWrongOrNoChordsLow()
	{
		// C and G as scored, E minor a fret too high, then nothing.
		WelEvaluator evaluator = Evaluate(chords, new[] { "x32010", "320003", "133111", "xxxxxx" }, 0f);
		ExerciseEvent[] events = evaluator.exerciseEvents;
		Assert.All(new[] { events[0], events[1] }, e => Assert.True(e.accuracy >= 70f && e.mistakeInfo == 0));
		// Every string of 133111 sounds one semitone above 022000.
		Assert.True(events[2].accuracy < 70f);
		// Bits of the strings that missed their note.
		Assert.True(events[2].mistakeInfo > 0);
		// An all-muted shape adds no sound, yet the event is still evaluated.
		Assert.True(events[3].evaluated && events[3].accuracy < 70f);

		evaluator = Evaluate(chords, new[] { "xxxxxx", "xxxxxx", "xxxxxx", "xxxxxx" }, 0f);
		for (int i = 0; i < chords.Length; i++)
		{
			Assert.True(evaluator.exerciseEvents[i].evaluated);
			Assert.Equal(0f, evaluator.exerciseEvents[i].accuracy);
		}
	}

	[Fact]
	public void SingleNoteTwoFretsHighIsAMistakeOfTwoSemitones()
	{
		WelEvaluator evaluator = Evaluate(new[] { "xxxxx3", "x3xxxx" }, new[] { "xxxxx3", "x5xxxx" }, 0f);
		Assert.True(evaluator.exerciseEvents[0].accuracy >= 70f);
		Assert.True(evaluator.exerciseEvents[1].accuracy < 70f);
		// For this single note both fields equal the fret difference, 5 - 3 = 2.
		Assert.Equal(2, evaluator.exerciseEvents[1].mistakeInfo);
		Assert.Equal(2f, evaluator.exerciseEvents[1].pitchDeviation);
	}

	[Fact]
	public void ChordsPlayedOutsideTheTimingWindowAreMissed()
	{
		WelEvaluator evaluator = Evaluate(chords, chords, 0.05f);
		for (int i = 0; i < chords.Length; i++)
		{
			ExerciseEvent e = evaluator.exerciseEvents[i];
			Assert.True(e.accuracy >= 70f);
			// At 50 ms late the hit lands at least 20 ms after the event but inside
			// maxTimingDeviation; at 0.3 s it falls outside and scores low.
			Assert.InRange(e.hitTime - e.time, 0.02f, evaluator.maxTimingDeviation);
		}
		evaluator = Evaluate(chords, chords, 0.3f);
		for (int i = 0; i < chords.Length; i++)
		{
			Assert.True(evaluator.exerciseEvents[i].accuracy < 70f);
		}
	}

	[Fact]
	public void PlaybackHeardLaterGivesThatDelay()
	{
		EngineHost.Reset();
		WelEvaluator evaluator = new WelEvaluator(rate, 0.1f, 0f, 1f);
		// Noise bursts of 20-200 ms at random gaps; the microphone hears them 0.12 s later.
		System.Random random = new System.Random(1);
		float[] playback = new float[7 * rate];
		// Gaps are 0.1 to 0.5 s, and bursts start at least a second before the end, so a burst of
		// up to 0.2 s never overruns the array; seed 1 repeats the pattern.
		for (int start = 0; start < playback.Length - rate; start += random.Next(rate / 10, rate / 2))
		{
			int length = random.Next(rate / 50, rate / 5);
			for (int n = 0; n < length; n++)
			{
				playback[start + n] = 0.3f * (float)(random.NextDouble() - 0.5);
			}
		}
		float[] later = new float[playback.Length];
		// The delayed copy starts with 0.12 s of zeros and drops the last 0.12 s of playback.
		Array.Copy(playback, 0, later, (int)(0.12f * rate), playback.Length - (int)(0.12f * rate));
		float[] played = new float[1024];
		float[] heard = new float[1024];
		for (int c = 0; (c + 1) * 1024 <= playback.Length; c++)
		{
			Array.Copy(playback, c * 1024, played, 0, 1024);
			Array.Copy(later, c * 1024, heard, 0, 1024);
			float time = (c + 1) * 1024 / (float)rate;
			evaluator.AddPlaybackSamples(played, 1024, rate, time);
			evaluator.AddMicSamples(heard, 1024, time, EvaluationMode.performingExercise, null, 1f);
			// About 2 s in (integer chunk index 2 * rate / 1024).
			if (c == 2 * rate / 1024)
			{
				// Not yet stable: the default delay, reliability reported negative.
				Assert.True(evaluator.GetDelayReport()[1] > 127);
			}
		}
		// The estimate must come within 4 ms of the 0.12 s shift.
		Assert.Equal(0.12f, evaluator.playbackToMicDelay, 0.004f);
		byte[] report = evaluator.GetDelayReport();
		Assert.Equal(60, report[0]);
		// Values above 127 stand for negative reliability, so this range means a positive
		// reliability of at least 10.
		Assert.InRange(report[1], 10, 127);
	}
}
