/*
 * Tests pitch detection at two levels. One is the app's MicrophoneHandler fed from a WAV
 * microphone; the other is a bare Tuner whose WelEvaluator gets generated chunks from Feed. The
 * cases cover string and cents, silence, locking and releasing a string, fixed-string mode, a bass
 * range, the in-tune ratio and the Salience peak.
 */
using System;
using Drasaren.WelEvaluator;
using UnityEngine;
using Xunit;

public class TunerTests
{
	const int rate = TestWav.Rate;

	static Tuner NewTuner()
	{
		EngineHost.Reset();
		Tuner tuner = new Tuner();
		tuner.welObject = new WelEvaluator(rate, 0.1f, 0f, 1f, true);
		return tuner;
	}

	static void Feed(Tuner tuner, float frequency, float seconds)
	{
		// 1470 samples per chunk and 30 chunks a second make 44100 samples, one second at the WAV
		// rate.
		float[] chunk = new float[1470];
		for (int c = 0; c < seconds * 30; c++)
		{
			for (int i = 0; i < chunk.Length; i++)
			{
				// The sample index runs on across chunks, so the tone has no phase jump at chunk
				// edges; a frequency of 0 or below gives silence.
				chunk[i] = frequency > 0f ? TestWav.Tone(frequency, c * chunk.Length + i) : 0f;
			}
			tuner.handleTunerInputAudio(chunk, chunk.Length, 1, 0);
		}
	}

	/// <summary>
	/// 116 Hz against the 110 Hz string is 1200 × log2(116/110), about 92 cents; each case allows 3
	/// cents either way.
	/// </summary>
	[Theory]
	[InlineData(110f, 1, 0f)]
	[InlineData(116f, 1, 92f)]
	[InlineData(329.6f, 5, 0f)]
	public void MicrophoneHandlerReportsStringAndCentsOfTheMicrophoneTone(float frequency, int stringId, float cents)
	{
		TestWav.Use(frequency, 3f);
		App.Launch();

		MicrophoneHandler handler = MicrophoneHandler.Instance;
		Assert.True(handler.NotePresent());
		Assert.Equal(stringId, handler.CurrentNote());
		Assert.InRange(handler.FrequencyDifference(), cents - 3f, cents + 3f);
	}

	[Fact]
	public void SilenceGivesNoNote()
	{
		Tuner tuner = NewTuner();
		Feed(tuner, 0f, 1f);
		Assert.False(tuner.isInNote());
		// An active mode id of -1 means no string is active.
		Assert.Equal(-1, tuner.getActiveModeId());
	}

	[Fact]
	public void LockedStringIsReleasedForAnotherSteadyString()
	{
		Tuner tuner = NewTuner();
		Feed(tuner, 110f, 1f);
		Assert.Equal(1, tuner.getActiveModeId());
		// After a second locked on string 1, a second and a half of 196 Hz moves the lock to
		// string 3.
		Feed(tuner, 196f, 1.5f);
		Assert.Equal(3, tuner.getActiveModeId());
	}

	[Fact]
	public void FixedStringModeNamesTheWrongString()
	{
		Tuner tuner = NewTuner();
		// Fixed on string 1, a 196 Hz tone is nearest to string 3, so it is not in note.
		tuner.setModeFollowNormalChromatic(1);
		Feed(tuner, 196f, 1f);
		Assert.Equal(3, tuner.getClosestNoteIndex());
		Assert.False(tuner.isInNote());
	}

	[Fact]
	public void BassLowStringReadsOnItsStringWithinTheTuningsNoteRange()
	{
		// E1 lies below the tuner's default range: the bass tuning's range (E1 28 to G2 43) lets it read.
		Tuner tuner = NewTuner();
		tuner.setTuning(new float[] { 41.2f, 55f, 73.42f, 98f }, new string[] { "E", "A", "D", "G" }, new int[] { 1, 1, 2, 2 });
		tuner.welObject.SetTunerNoteRange(28, 43);
		Feed(tuner, 41.2f, 2f);
		Assert.Equal(0, tuner.getActiveModeId());
		Assert.InRange(tuner.getSmoothedCents(), -5f, 5f);
	}

	[Fact]
	public void UnsupportedModeLogsTheTunerWarning()
	{
		NewTuner().setModeFollowNormalChromatic(6);
		Assert.Contains("warning: TUNER MODE 6 NOT SUPPORTED", EngineHost.Trace);
	}

	[Fact]
	public void InTuneRatioFillsOnlyWithinSevenCents()
	{
		Tuner tuner = NewTuner();
		// 112 Hz is about 31 cents above 110 Hz, outside the seven cents, so the ratio stays 0.
		Feed(tuner, 112f, 1.5f);
		Assert.Equal(0f, tuner.getSensitivityRatio());
		Feed(tuner, 110f, 1.5f);
		Assert.Equal(1f, tuner.getSensitivityRatio());
	}

	[Fact]
	public void SaliencePeaksAtTheFundamentalOfAHarmonicTone()
	{
		EngineHost.Reset();
		Salience salience = new Salience(rate, 4096);
		float[] frame = new float[4096];
		for (int n = 0; n < frame.Length; n++)
		{
			frame[n] = TestWav.Tone(147f, n);
		}
		// 525 bins at 180 per octave, about 6.7 cents apart, so 65.406 Hz times 2^(i/180) spans
		// just under three octaves.
		float[] frequencies = new float[35 * 15];
		for (int i = 0; i < frequencies.Length; i++)
		{
			frequencies[i] = 65.406f * Mathf.Pow(2f, i / 180f);
		}
		float[] output = new float[frequencies.Length];
		salience.Compute(output, frame, frame.Length, null, frequencies, 1, -1, 0);

		// IndexOf finds the bin whose output equals the reported peak value.
		int peak = Array.IndexOf(output, salience.peakSalience);
		// Near 147 Hz the bins are about 0.57 Hz apart, so the one-hertz window admits only the
		// bins closest to the tone.
		Assert.InRange(frequencies[peak], 146.5f, 147.5f);
		Assert.True(salience.frameEnergy > 0f);
	}
}
