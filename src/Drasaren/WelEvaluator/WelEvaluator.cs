/*
 * Scores a guitar player live against a time-ordered list of expected notes and chords, using
 * microphone audio and, optionally, the audio the game plays back. Microphone samples enter a
 * circular buffer through AddMicSamples, or AddTunerSamples for the tuner. Each completed frame
 * goes to AnalyzeFrame, which computes salience on a grid of seven bins per semitone and stores
 * per-note features in the frameDatas ring. Once the time scope marks events ready, AnalyzeFrame
 * hands them to the single-note, bend, chord or muted-event evaluators. When playback suppression
 * is active, audio from AddPlaybackSamples is resampled to the microphone rate and its envelope is
 * correlated with the microphone envelope to estimate the playback-to-microphone delay, which
 * shifts frame times. Events must be added with InsertScoreEvent, which keeps them sorted, and
 * evaluated events are summarised through FillReport.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Evaluates the player's performance live from microphone input.
	/// </summary>
	public class WelEvaluator
	{
		/// <summary>
		/// Highest note accuracy value.
		/// </summary>
		public const float MaxPercentage = 100.0f;

		/// <summary>
		/// Accuracy at or above which a note counts as played accurately.
		/// </summary>
		public const float noteAccuratePercentageThreshold = 70.0f;

		/// <summary>
		/// Lowest note of the fixed analysis range.
		/// </summary>
		const int lowestGuitarNote = 39;

		/// <summary>
		/// Number of notes in the fixed analysis range.
		/// </summary>
		const int noteRange = 40;

		/// <summary>
		/// Maximum number of strings a player can play on their guitar.
		/// </summary>
		public const int maxStringCount = 7;

		const int songLenSawtoothPattern = 15;

		const float accuracyRelaxForUnisons = 0.99f;

		/// <summary>
		/// Events closer than this (seconds) are treated as played together.
		/// </summary>
		public const float maxSimultaneousTimeDifference = 0.02f;

		/// <summary>
		/// Minimum buffer length for checking whether the input is constant.
		/// </summary>
		const int minSamplesForConstantCheck = 200;

		const float volAdjustEps = 0.99f;

		/// <summary>
		/// Minimum buffer length for checking whether the input is clipping.
		/// </summary>
		const int minSamplesForClippingCheck = 500;

		const float volApplyEps = 0.1f;

		const float volHitEps = 0.05f;

		/// <summary>
		/// Seconds an onset may lie before or after its event. It caps the search window of every
		/// evaluator and, together with the history allowance, sizes the frameDatas ring in the
		/// constructor.
		/// </summary>
		public float maxTimingDeviation;
		/// <summary>
		/// Added to every frame time in AnalyzeFrame; ResetTimeOffset sets it back to zero.
		/// </summary>
		public float timeOffset;
		public int exerciseEventCount;
		/// <summary>
		/// Preallocated pool. Only the first exerciseEventCount entries are live, and they stay
		/// sorted by time. The slot at exerciseEventCount is the spare object that InsertScoreEvent
		/// recycles.
		/// </summary>
		public ExerciseEvent[] exerciseEvents;
		private EvaluatorTimeScope timeScope;
		/// <summary>
		/// One counter per histogram bin, eleven for the ten bounds. AnalyzeFrame fills it, and
		/// FillReport, ResetReport and ClearExerciseEvents clear it.
		/// </summary>
		public int[] timingDeviationHistogram;
		/// <summary>
		/// First event not yet reported. FillReport advances it past the run of evaluated events it
		/// wrote.
		/// </summary>
		private int reportStartIndex;
		public float sampleRate;
		/// <summary>
		/// Power-of-two analysis frame length in samples, chosen in the constructor. hopSize is a
		/// quarter of it, so consecutive frames overlap by three quarters.
		/// </summary>
		private int frameSize;
		public int hopSize;
		private int tunerFrameSize;
		public int tunerHopSize;
		/// <summary>
		/// Centre frequencies of the salience bins, seven per semitone starting at minMidiNote, so
		/// note c of the range sits at about bin 7c.
		/// </summary>
		public float[] salienceFrequencies;
		public float[] salience;
		/// <summary>
		/// Salience of recent frames, diffStep frames of history. The per-bin increase in
		/// AnalyzeFrame compares against it.
		/// </summary>
		public float[] previousSalience;
		private float[] tunerFrequencies;
		private float[] tunerSalience;
		private float tunerPitch;
		private float tunerPeakiness;
		public int salienceBinCount;
		private float[] noteFrequencies;
		public Salience salienceAnalyzer;
		private Salience tunerSalienceAnalyzer;
		private float playbackOffset;
		/// <summary>
		/// Slot of frameDatas that the next frame is written to. AnalyzeFrame and RunTuner both
		/// advance it, and the slot after it holds the oldest frame.
		/// </summary>
		public int currentFrameIndex;
		/// <summary>
		/// Ring of per-frame features. A time below zero marks a slot not filled since the last
		/// ResetFrameData.
		/// </summary>
		public FrameData[] frameDatas;
		private float[] tunerLevels;
		private int tunerLevelIndex;
		public StringTuningEstimator stringTuningEstimator;
		/// <summary>
		/// Half-second circular buffer shared by AddMicSamples and AddTunerSamples. Both move
		/// micBufferWriteIndex and micFrameStart, so alternating between them shifts each other's
		/// frame boundaries.
		/// </summary>
		private float[] micBuffer;
		private int micBufferWriteIndex;
		private int micFrameStart;
		private float[] frameBuffer;
		private float[] tunerFrameBuffer;
		public float micPowerAverage;
		public float micLevel;
		public float salienceLevelAverage;
		public float salienceLevel;
		private float elapsedTime;
		private float[] playbackFrameBuffer;
		/// <summary>
		/// Circular buffer of played-back audio at the microphone rate. It is one second plus one
		/// frame long, so AnalyzeFrame can reach back by the delay.
		/// </summary>
		private float[] playbackBuffer;
		private int playbackBufferWriteIndex;
		private float playbackClock;
		/// <summary>
		/// Latest delay estimate in seconds. While the estimate is unreliable or unstable, it holds
		/// the default plus playbackToMicDelayOffset instead.
		/// </summary>
		public float playbackToMicDelay;
		/// <summary>
		/// Best correlation divided by its norm. It is made negative whenever the default delay is
		/// used, and GetDelayReport and UpdateInputLevelState read it.
		/// </summary>
		private float delayReliability;
		/// <summary>
		/// Frame time of the last unreliable estimate or large jump. A measured delay is used only
		/// after delayStabilizationTime has passed since this time.
		/// </summary>
		private float delayChangeTime;
		public int delayLagCount;
		public int delayCorrelationLength;
		/// <summary>
		/// Correlation of the two envelopes per lag, one lag per envelope hop, averaged
		/// exponentially across calls.
		/// </summary>
		public float[] delayCorrelation;
		public float delayCorrelationNorm;
		private int envelopeWindowSize;
		public int envelopeHopSize;
		private float[] envelopeWindow;
		/// <summary>
		/// Sliding envelope arrays with the newest value at the end; UpdateEnvelope appends to
		/// them.
		/// </summary>
		private float[] micEnvelope;
		private int micEnvelopeReadIndex;
		private float[] playbackEnvelope;
		private int playbackEnvelopeReadIndex;
		private bool useSymbolicChordAlternatives;
		private float weightScale;
		private float weightOffset;
		private string microphoneName;
		private float[] downsampledBuffer;
		private float previousDelayEstimate;
		public float playbackToMicDelayOffset;
		private bool isInputConstant;
		private bool inputLevelOk;
		private bool isInputClipping;
		private bool acceptWithoutOnset;
		private bool useCustomChordOnsetThreshold;
		private float customChordOnsetThreshold;
		private int playbackUnderflowCount;
		private int playbackFutureCount;
		/// <summary>
		/// Scratch arrays reused by ComputeFrameFeatures and SmoothSpectrum, reallocated only when
		/// their length changes.
		/// </summary>
		private float[] summedNoteSalience;
		private float[] smoothingValues;
		private float[] smoothingWeights;
		private float[] smoothingSums;
		private float[] smoothedNoteSalience;
		/// <summary>
		/// Pool of bend evaluators, paired by position with bendEvaluatorKeys. A key of -1 marks a
		/// free evaluator; any other key is eventIndex + 0.1 * stringIndex.
		/// </summary>
		private List<BendEvaluator> bendEvaluators;
		private List<float> bendEvaluatorKeys;
		/// <summary>
		/// Salience bin nearest each note's frequency. UpdateNoteSalience rebuilds it when
		/// noteBinsDirty is set or noteCount changes.
		/// </summary>
		private int[] noteSalienceBins;
		private bool noteBinsDirty;
		/// <summary>
		/// Per-note boost factors from ApplyLowNoteBoost. UpdateChordChips uses them to compare
		/// alternative notes against salience that was already boosted.
		/// </summary>
		private float[] lowNoteBoost;
		private float playbackSpeed = 1f;
		/// <summary>
		/// Size of the event pool; InsertScoreEvent grows it by 1000 when it is full.
		/// </summary>
		public int maxExerciseEventCount = 1000;
		/// <summary>
		/// Window in seconds within which an earlier event with the same chord key can lift a
		/// string's score in EvaluateChordEvent.
		/// </summary>
		private float chordRepeatWindow = 0.5f;

		/// <summary>
		/// Upper bounds (seconds) of the timing deviation histogram bins.
		/// </summary>
		public float[] timingDeviationBinBounds = new float[] { -0.09f, -0.07f, -0.05f, -0.03f, -0.01f, 0.01f, 0.03f, 0.05f, 0.07f, 0.09f };

		/// <summary>
		/// Frames since the last accepted hit; the large start value keeps the first onset from
		/// being rejected. In waitForNote mode, a hit within minFramesBetweenHits frames of the
		/// previous one is rejected. At 44100 Hz with a 1024-sample hop, 12 frames are about 0.28
		/// s.
		/// </summary>
		private int framesSinceHit = 9999;
		private int minFramesBetweenHits = 12;
		/// <summary>
		/// Target frame and tuner frame durations in seconds; the constructor picks the
		/// power-of-two length closest to each.
		/// </summary>
		private float targetFrameDuration = 0.09f;
		private float targetTunerFrameDuration = 0.09f;

		/// <summary>
		/// Lowest note that is evaluated.
		/// </summary>
		public int minMidiNote = lowestGuitarNote;

		/// <summary>
		/// Number of evaluated notes from minMidiNote; 45 covers notes 39 to 83 until SetNoteRange
		/// changes it. The tuner range starts at tunerMinNote and spans tunerNoteCount notes.
		/// </summary>
		private int noteCount = 45;
		private int tunerMinNote = 36;
		private int tunerNoteCount = 35;

		/// <summary>
		/// Open string notes of the tuning in use.
		/// </summary>
		private sbyte[] openStringNotes = new sbyte[] { 64, 59, 55, 50, 45, 40 };

		/// <summary>
		/// Open string notes of standard tuning.
		/// </summary>
		private sbyte[] standardOpenStringNotes = new sbyte[] { 64, 59, 55, 50, 45, 40 };

		/// <summary>
		/// Salience bins searched on each side when taking a note's or a bin's peak, in
		/// UpdateNoteSalience and in the increase computation of AnalyzeFrame.
		/// </summary>
		public int peakSearchRadius = 1;
		/// <summary>
		/// Number of frames between the two note salience values that noteSalienceDiff compares.
		/// </summary>
		public int diffStep = 1;
		/// <summary>
		/// Rows per frame for chords tracked at the same time. Each row holds six string values,
		/// plus five alternative values per string.
		/// </summary>
		public int maxChordChips = 16;
		/// <summary>
		/// Half-life in seconds of the microphone power average and the salience level average in
		/// AnalyzeFrame.
		/// </summary>
		private float levelAveragingTime = 0.2f;
		private float defaultPlaybackToMicDelay = 0.093f;
		/// <summary>
		/// Conditions for accepting a measured delay: reliability of at least 0.3, no jump over 25
		/// ms between estimates, 3 s without such a change, and a value between
		/// minPlaybackToMicDelay and maxPlaybackToMicDelay.
		/// </summary>
		private float minDelayReliability = 0.3f;
		private float delayStabilizationTime = 3f;
		private float maxDelayJump = 0.025f;
		public float maxPlaybackToMicDelay = 0.4f;
		public float minPlaybackToMicDelay = 0.05f;
		/// <summary>
		/// UpdateEnvelope multiplies this by the sample two positions back and adds the product,
		/// giving x[n] - 0.97 x[n-2] inside each envelope window.
		/// </summary>
		private float preEmphasis = -0.97f;
		/// <summary>
		/// Scratch buffers sized from stringCount. The alternative fret arrays hold five
		/// alternatives, each a run of six strings at offset string + 6 * alternative.
		/// </summary>
		private int[] chordMidiNotes = new int[stringCount];
		private sbyte[] alternativeFrets = new sbyte[stringCount * 5];
		private sbyte[] symbolicAlternativeFrets = new sbyte[stringCount * 5];
		/// <summary>
		/// Small positive term added to energy denominators, so a silent frame does not divide by
		/// zero.
		/// </summary>
		private readonly float eps = 0.1f * Mathf.Sqrt(1.4e-43f);
		/// <summary>
		/// Scales peak and tuner levels. The constructor sets it to the square root of four frame
		/// lengths, which gives 128 for a 4096-sample frame.
		/// </summary>
		private float tunerMicRmsValueNormalizer = -1f;
		/// <summary>
		/// Filter tails of DownsampleHalfBand that cross block boundaries. Entries 0 to 3 hold
		/// contributions to the first outputs of the next block; entries 4 to 7 hold contributions
		/// to samples before the current block.
		/// </summary>
		private float[] filterOverlap = new float[8];
		/// <summary>
		/// Computed on first use in GetTunerLevel; a negative value means it has not been computed
		/// yet.
		/// </summary>
		private float tunerToMainWindowRatio = -1f;
		/// <summary>
		/// Frequencies below this limit get the low-note boost.
		/// </summary>
		private float lowFrequencyBoostLimit = 200f;
		/// <summary>
		/// When above zero, RunTuner and AnalyzeFrame boost low-frequency salience.
		/// </summary>
		private int lowNoteBoostMode = 1;
		private float[] stringAccuracyBuffer = new float[stringCount];
		private float[] stringPenalties = new float[stringCount];
		private float[] penaltyWeights = new float[stringCount];
		private float[] alternativeAmounts = new float[5];
		private int[] alternativeStringMap = new int[stringCount * 5];
		/// <summary>
		/// Boost mode used for the last lowNoteBoost table. Its start value differs from the
		/// default mode, so the first UpdateNoteSalience call builds the table.
		/// </summary>
		private int appliedBoostMode = -2;

		/// <summary>
		/// Static so that the instance field initialisers above can size their arrays from it. The
		/// tuning arrays hold six entries to match.
		/// </summary>
		public static int stringCount = 6;

		/// <summary>
		/// Builds every buffer from the microphone rate. The order matters: the salience grid, hop
		/// size and analyzer feature count feed the frameDatas ring, and the envelope sizes feed
		/// the delay correlation. With tunerOnly, no bend evaluators are created and the frame
		/// history is shorter.
		/// </summary>
		public WelEvaluator(float micSampleRate, float timingDeviation, float scoreWeightOffset, float scoreWeightScale, bool tunerOnly = false)
		{
			weightOffset = scoreWeightOffset;
			weightScale = scoreWeightScale;
			sampleRate = micSampleRate;
			maxTimingDeviation = timingDeviation;
			ConfigureDefaultPlaybackToMicDelay();
			ResetTimeOffset(false);

			// Doubles frameSize while the next power of two is closer to the target duration. At
			// 44100 Hz the target is 3969 samples: 4096 is 2.9 ms off and 8192 would be 95.8 ms
			// off, so frameSize ends at 4096 and hopSize at 1024. At 22050 Hz it ends at 2048.
			frameSize = 1;
			float bestDifference = 9999f;
			while (Mathf.Abs(frameSize * 2f / sampleRate - targetFrameDuration) < bestDifference)
			{
				frameSize *= 2;
				bestDifference = Mathf.Abs(frameSize / sampleRate - targetFrameDuration);
			}
			hopSize = frameSize / 4;
			tunerMicRmsValueNormalizer = Mathf.Sqrt((float)(4 * frameSize));
			if (targetTunerFrameDuration != targetFrameDuration)
			{
				Debug.LogError("Current calculation of tunerMicRmsValueNormalizer assumes that tunerFrameSz == frameSz. Fix that if the two must differ.");
			}

			// Same search for the tuner frame, whose hop is half a frame instead of a quarter.
			tunerFrameSize = 1;
			bestDifference = 9999f;
			while (Mathf.Abs(tunerFrameSize * 2f / sampleRate - targetTunerFrameDuration) < bestDifference)
			{
				tunerFrameSize *= 2;
				bestDifference = Mathf.Abs(tunerFrameSize / sampleRate - targetTunerFrameDuration);
			}
			tunerHopSize = tunerFrameSize / 2;

			timingDeviationHistogram = new int[timingDeviationBinBounds.Length + 1];
			for (int i = 0; i < timingDeviationHistogram.Length; i++)
			{
				timingDeviationHistogram[i] = 0;
			}

			// Notes are MIDI numbers with 69 at 440 Hz, so note 39 is about 77.8 Hz. Salience bins
			// step by 1/84 octave, which is seven per semitone.
			float lowestFrequency = 440f * Mathf.Pow(2f, (minMidiNote - 69) / 12f);
			salienceFrequencies = new float[noteCount * 7];
			for (int i = 0; i != noteCount * 7; i++)
			{
				salienceFrequencies[i] = lowestFrequency * Mathf.Pow(2f, i / 84f);
			}
			salienceBinCount = salienceFrequencies.Length;
			salience = new float[salienceBinCount];
			previousSalience = new float[diffStep * salienceBinCount];

			// The tuner grid is finer, with 15 bins per semitone starting at tunerMinNote.
			lowestFrequency = 440f * Mathf.Pow(2f, (tunerMinNote - 69) / 12f);
			tunerFrequencies = new float[tunerNoteCount * 15];
			for (int i = 0; i != tunerNoteCount * 15; i++)
			{
				tunerFrequencies[i] = lowestFrequency * Mathf.Pow(2f, i / 180f);
			}
			tunerSalience = new float[tunerNoteCount * 15];
			tunerPitch = lowestFrequency;
			tunerPeakiness = 0f;

			tunerSalienceAnalyzer = new Salience(sampleRate, tunerFrameSize);
			salienceAnalyzer = new Salience(sampleRate, frameSize);
			// Hamming window for the main analyzer only. The tuner analyzer keeps its own window,
			// which GetTunerLevel compares against this one.
			float[] window = new float[frameSize];
			for (int i = 0; i < frameSize; i++)
			{
				window[i] = 0.54f - 0.46f * Mathf.Cos(2f * Mathf.PI * i / (frameSize - 1));
			}
			salienceAnalyzer.SetWindow(window);

			// One frequency per evaluated note; UpdateNoteSalience uses them to find each note's
			// salience bin.
			noteFrequencies = new float[noteCount];
			for (int i = 0; i != noteCount; i++)
			{
				noteFrequencies[i] = 440f * Mathf.Pow(2f, (minMidiNote + i - 69) / 12f);
			}

			// Events are allocated once here, so InsertScoreEvent only rearranges references.
			exerciseEvents = new ExerciseEvent[maxExerciseEventCount];
			for (int i = 0; i < maxExerciseEventCount; i++)
			{
				exerciseEvents[i] = new ExerciseEvent(stringCount);
			}
			exerciseEventCount = 0;
			timeScope = new EvaluatorTimeScope();

			if (!tunerOnly)
			{
				bendEvaluators = new List<BendEvaluator>();
				bendEvaluatorKeys = new List<float>();
				// Two evaluators are prepared up front. GetBendEvaluator adds more if more bends
				// are in scope at once.
				for (int i = 0; i < 2; i++)
				{
					bendEvaluators.Add(new BendEvaluator(7, hopSize / sampleRate, 2f, BendEvaluationMode.performingExercise));
					bendEvaluatorKeys.Add(-1f);
				}
			}

			float historyExtra;
			if (tunerOnly)
			{
				historyExtra = 0.2f;
			}
			else
			{
				historyExtra = 2f;
			}
			// History must cover the timing window on both sides plus the extra seconds, counted
			// in hops, plus five frames. Example: maxTimingDeviation 0.1 s with a 1024-sample hop
			// at 44100 Hz (23.2 ms) gives ceil(5 + 2.2 / 0.0232) = 100 frames.
			int frameDataCount = Mathf.CeilToInt(5f + (2f * maxTimingDeviation + historyExtra) / (hopSize / sampleRate));
			frameDatas = new FrameData[frameDataCount];
			int featureCount = salienceAnalyzer.GetFeatureCount();
			for (int i = 0; i < frameDataCount; i++)
			{
				frameDatas[i] = new FrameData(stringCount, noteCount, maxChordChips, 5, salienceBinCount, featureCount);
			}
			// Marks every slot empty with time -1, so the backward walks over history stop at
			// unfilled frames.
			ResetFrameData();

			// Tuner energies for the last three seconds of tuner hops. GetTunerLevel reads their
			// maximum.
			tunerLevels = new float[Mathf.CeilToInt(3f / (tunerHopSize / sampleRate))];
			stringTuningEstimator = new StringTuningEstimator(7, stringCount);
			micBufferWriteIndex = 0;
			micFrameStart = 0;
			micEnvelopeReadIndex = 0;

			int micBufferLength = Mathf.RoundToInt(0.5f * sampleRate);
			// The extra frame lets AnalyzeFrame copy a whole frame ending up to one second before
			// the newest playback sample.
			int playbackBufferLength = frameSize + Mathf.RoundToInt(1f * sampleRate);
			micBuffer = new float[micBufferLength];
			for (int i = 0; i < micBuffer.Length; i++)
			{
				micBuffer[i] = 0f;
			}
			frameBuffer = new float[frameSize];
			tunerFrameBuffer = new float[tunerFrameSize];
			playbackBufferWriteIndex = 0;
			playbackEnvelopeReadIndex = 0;
			playbackBuffer = new float[playbackBufferLength];
			for (int i = 0; i < playbackBuffer.Length; i++)
			{
				playbackBuffer[i] = 0f;
			}
			// Receives DownsampleHalfBand output; AddPlaybackSamples caps its input at twice this
			// length.
			downsampledBuffer = new float[playbackBuffer.Length];
			playbackFrameBuffer = new float[frameSize];

			// Envelope windows are sampleRate/150 samples long with 50% overlap: 294 samples and a
			// 147-sample hop (3.3 ms) at 44100 Hz. delayLagCount spans maxPlaybackToMicDelay plus
			// 50 ms in hops, which is 135 lags. delayCorrelationLength spans 0.1 s, which is 30
			// values.
			envelopeWindowSize = Mathf.RoundToInt(sampleRate / 150f);
			envelopeHopSize = Mathf.FloorToInt(envelopeWindowSize / 2f);
			delayLagCount = Mathf.RoundToInt((maxPlaybackToMicDelay + 0.05f) / (envelopeHopSize / sampleRate));
			delayCorrelationLength = Mathf.RoundToInt(0.1f / (envelopeHopSize / sampleRate));
			delayCorrelation = new float[delayLagCount];
			for (int i = 0; i < delayLagCount; i++)
			{
				delayCorrelation[i] = 0f;
			}
			// Each envelope array holds one value per hop of its source buffer: 328 for the
			// playback buffer and 150 for the microphone buffer at 44100 Hz.
			int playbackEnvelopeLength = Mathf.CeilToInt((float)playbackBuffer.Length / envelopeHopSize);
			int micEnvelopeLength = Mathf.CeilToInt((float)micBuffer.Length / envelopeHopSize);
			playbackEnvelope = new float[playbackEnvelopeLength];
			for (int i = 0; i < playbackEnvelope.Length; i++)
			{
				playbackEnvelope[i] = 0f;
			}
			micEnvelope = new float[micEnvelopeLength];
			for (int i = 0; i < micEnvelope.Length; i++)
			{
				micEnvelope[i] = 0f;
			}
			envelopeWindow = new float[envelopeWindowSize];
			for (int i = 0; i < envelopeWindowSize; i++)
			{
				envelopeWindow[i] = 0.54f - 0.46f * Mathf.Cos(2f * Mathf.PI * i / (envelopeWindowSize - 1));
			}
			reportStartIndex = 0;
		}

		/// <summary>
		/// Returns the size of the fixed analysis range, not the current noteCount.
		/// </summary>
		public int GetNoteRange()
		{
			return noteRange;
		}

		/// <summary>
		/// Applies to the whole pool; an evaluator built with tunerOnly has no pool.
		/// </summary>
		public void SetBendEvaluationMode(BendEvaluationMode mode)
		{
			if (bendEvaluators != null)
			{
				for (int i = 0; i < bendEvaluators.Count; i++)
				{
					bendEvaluators[i].SetMode(mode);
				}
			}
		}

		/// <summary>
		/// Sets the tuning and updates the note range when it changes.
		/// </summary>
		public void SetOpenStringNotes(sbyte[] notes)
		{
			// Copies only the entries that differ. notes must have at least as many entries as
			// openStringNotes.
			bool modifiedSinceLastInit = false;
			for (int i = 0; i < openStringNotes.Length; i++)
			{
				if (openStringNotes[i] != notes[i])
				{
					modifiedSinceLastInit = true;
					openStringNotes[i] = notes[i];
				}
			}

			if (!modifiedSinceLastInit)
			{
				return;
			}

			// A new tuning changes every event's pitches, so chord keys, chord types and interval
			// types are recomputed. The highest expected note is tracked so the new range still
			// covers it.
			int highestEventNote = 0;
			for (int a = 0; a < exerciseEventCount; a++)
			{
				exerciseEvents[a].UpdateChordKey(openStringNotes, standardOpenStringNotes);
				exerciseEvents[a].UpdateChordType(openStringNotes, standardOpenStringNotes);
				UpdateIntervalType(a);
				for (int x = 0; x < stringCount; x++)
				{
					if (highestEventNote < exerciseEvents[a].frets[x] + openStringNotes[x])
					{
						highestEventNote = exerciseEvents[a].frets[x] + openStringNotes[x];
					}
				}
			}

			// New range: one note below the lowest open string but never above note 39, and at
			// least 20 notes above the highest open string, note 78 and the highest event note
			// plus one. Standard tuning (40 to 64) gives notes 39 to 84. These bounds keep notes
			// 39 to 78 inside the range, which ComputeFrameFeatures requires.
			int min = 999;
			int max = -999;
			for (int h = 0; h < notes.Length; h++)
			{
				if (min > notes[h])
				{
					min = notes[h];
				}
				if (max < notes[h])
				{
					max = notes[h];
				}
			}
			int lowestNote = min - 1;
			int highestNote = max + 20;

			if (lowestNote > lowestGuitarNote)
			{
				lowestNote = lowestGuitarNote;
			}

			if (highestNote < 78)
			{
				highestNote = 78;
			}

			if (highestNote < highestEventNote + 1)
			{
				highestNote = highestEventNote + 1;
			}

			SetNoteRange(lowestNote, highestNote);
		}

		public sbyte[] GetOpenStringNotes()
		{
			return openStringNotes;
		}

		public sbyte[] GetStandardOpenStringNotes()
		{
			return standardOpenStringNotes;
		}

		public void ResetStringTuning()
		{
			stringTuningEstimator.Reset();
		}

		/// <summary>
		/// Reports whether the earliest event has been scored; returns false when there are no
		/// events.
		/// </summary>
		public bool IsFirstEventEvaluated()
		{
			if (exerciseEventCount > 0)
			{
				return exerciseEvents[0].evaluated;
			}
			return false;
		}

		/// <summary>
		/// The default delay depends on the microphone name, so it is recomputed here.
		/// </summary>
		public void SetMicrophoneName(string name)
		{
			microphoneName = name;
			ConfigureDefaultPlaybackToMicDelay();
		}

		public void ResetTimeOffset(bool keep = false)
		{
			timeOffset = 0f;
		}

		/// <summary>
		/// Sets the default playback-to-microphone delay for common devices.
		/// </summary>
		public void ConfigureDefaultPlaybackToMicDelay()
		{
			// Picks a fixed default delay from the output sample rate, the microphone rate, the
			// device model and operating system name and, on one 48000 Hz branch, substrings of
			// the microphone name. The first matching rule wins, and any case not listed keeps
			// 0.15 s.
			int outputSampleRate = AudioSettings.outputSampleRate;
			string deviceModel = SystemInfo.deviceModel;
			string operatingSystem = SystemInfo.operatingSystem;
			SetDefaultPlaybackToMicDelay(0.15f);
			// A 24000 Hz output uses 0.073 s regardless of the microphone rate.
			if (outputSampleRate == 24000)
			{
				SetDefaultPlaybackToMicDelay(0.073f);
			}
			else if (outputSampleRate == 44100 && sampleRate == 22050f)
			{
				// More specific model prefixes are tested before the shorter prefix they begin
				// with, because StartsWith would match both.
				if (deviceModel.StartsWith("MacBookPro") || deviceModel.StartsWith("MacBookAir") || deviceModel.StartsWith("MacMini"))
				{
					SetDefaultPlaybackToMicDelay(0.095f);
				}
				else if (deviceModel.StartsWith("MacBook") || deviceModel.StartsWith("iMac"))
				{
					SetDefaultPlaybackToMicDelay(0.1f);
				}
				else if (operatingSystem.StartsWith("Mac"))
				{
					SetDefaultPlaybackToMicDelay(0.1f);
				}
				else if (operatingSystem.StartsWith("Win"))
				{
					SetDefaultPlaybackToMicDelay(0.16f);
				}
				else
				{
					SetDefaultPlaybackToMicDelay(0.16f);
				}
			}
			else if (outputSampleRate == 44100 && sampleRate == 44100f)
			{
				if (operatingSystem.StartsWith("Mac"))
				{
					SetDefaultPlaybackToMicDelay(0.075f);
				}
				else if (operatingSystem.StartsWith("Win"))
				{
					SetDefaultPlaybackToMicDelay(0.16f);
				}
				else
				{
					SetDefaultPlaybackToMicDelay(0.16f);
				}
			}
			else if (outputSampleRate == 48000)
			{
				if (operatingSystem.StartsWith("Mac"))
				{
					if (sampleRate == 24000f)
					{
						SetDefaultPlaybackToMicDelay(0.09f);
					}
					else
					{
						SetDefaultPlaybackToMicDelay(0.08f);
					}
				}
				else if (operatingSystem.StartsWith("Win"))
				{
					// Microphone-name groups are checked in order, and a null name falls through
					// to 0.15 s.
					if (microphoneName != null && (microphoneName.Contains("IDT") || microphoneName.Contains("SoundMAX") || microphoneName.Contains("Creative") ||
						microphoneName.Contains("Scarlett") || microphoneName.Contains("Live!")))
					{
						SetDefaultPlaybackToMicDelay(0.16f);
					}
					else if (microphoneName != null && (microphoneName.Contains("Realtek") || microphoneName.Contains("Conexant") || microphoneName.Contains("Logitech") ||
						microphoneName.Contains("Microsoft LifeCam") || microphoneName.Contains("C-Media") || microphoneName.Contains("Rocksmith") ||
						microphoneName.Contains("Plantronics") || microphoneName.Contains("SigmaTel") || microphoneName.Contains("SoundBla") ||
						microphoneName.Contains("Sound Bla") || microphoneName.Contains("SB ") || microphoneName.Contains("M-Audio")))
					{
						SetDefaultPlaybackToMicDelay(0.155f);
					}
					else if (microphoneName != null && (microphoneName.Contains("VIA ") || microphoneName.Contains("Cirrus Logic") || microphoneName.Contains("Turtle Beach")))
					{
						SetDefaultPlaybackToMicDelay(0.15f);
					}
					else if (microphoneName != null && (microphoneName.Contains("Headset") || microphoneName.Contains("FREETALK") || microphoneName.Contains("Handsfree") ||
						microphoneName.Contains("Headphone") || microphoneName.Contains("Kuulokkeet") || microphoneName.Contains("AirPhones") ||
						microphoneName.Contains("AirPhones") || microphoneName.Contains("LifeChat") || microphoneName.Contains("camera") ||
						microphoneName.Contains("CamSuite") || microphoneName.Contains("Camera") || microphoneName.Contains("FaceCam") ||
						microphoneName.Contains("LifeCam") || microphoneName.Contains("ManyCam") || microphoneName.Contains("Webcam") ||
						microphoneName.Contains("webcam") || microphoneName.Contains("webCAM") || microphoneName.Contains("QuickCam") ||
						microphoneName.Contains("SplitCam")))
					{
						SetDefaultPlaybackToMicDelay(0.165f);
					}
					else
					{
						SetDefaultPlaybackToMicDelay(0.15f);
					}
				}
				else
				{
					SetDefaultPlaybackToMicDelay(0.16f);
				}
			}
			if (Debug.isDebugBuild)
			{
				Debug.Log("Set defaultPlaybackToMicDelaySec to " + defaultPlaybackToMicDelay);
			}
		}

		/// <summary>
		/// Clears every slot and restarts writing at slot 0. The time of -1 is what stops the
		/// backward walks in AnalyzeFrame, FindEarliestFrameAfter and UpdateChordChips.
		/// </summary>
		private void ResetFrameData()
		{
			currentFrameIndex = 0;
			for (int a = 0; a < frameDatas.Length; a++)
			{
				frameDatas[a].time = -1f;
				for (int b = 0; b < frameDatas[a].noteSalience.Length; b++)
				{
					frameDatas[a].noteSalience[b] = 0f;
					frameDatas[a].noteSalienceDiff[b] = 0f;
				}
				frameDatas[a].averageSalience = 0f;
				frameDatas[a].maxSalience = 0f;
				frameDatas[a].maxSalienceBin = 0;
				frameDatas[a].maxSalienceIncrease = 0f;
				for (int c = 0; c < frameDatas[a].chordStringSalience.Length; c++)
				{
					frameDatas[a].chordStringSalience[c] = 0f;
					for (int d = 0; d < 5; d++)
					{
						frameDatas[a].chordAlternativeSalience[d][c] = 0f;
					}
				}
				for (int e = 0; e < frameDatas[a].chordOnset.Length; e++)
				{
					frameDatas[a].chordOnset[e] = 0f;
					frameDatas[a].chordKeys[e] = string.Empty;
				}
				frameDatas[a].energy = 0f;
				frameDatas[a].peak = 0f;
			}
		}

		public void SetMaxTimingDeviation(float deviation)
		{
			maxTimingDeviation = deviation;
		}

		/// <summary>
		/// Walks back over the ten frames before currentFrameIndex, which is the next slot to
		/// write, wrapping at the start of the ring. Their largest peak is scaled by
		/// tunerMicRmsValueNormalizer.
		/// </summary>
		public float GetRecentMicLevel()
		{
			float maxPeak = -1f;
			int index = currentFrameIndex;
			for (int c = 0; c < 10; c++)
			{
				index--;
				if (index < 0)
				{
					index = frameDatas.Length - 1;
				}
				if (maxPeak < frameDatas[index].peak)
				{
					maxPeak = frameDatas[index].peak;
				}
			}
			return maxPeak * tunerMicRmsValueNormalizer;
		}

		public void SetSalienceThreshold(float threshold)
		{
			salienceAnalyzer.SetThreshold(threshold);
		}

		/// <summary>
		/// Adds played-back audio to the playback buffer, resampled to the
		/// microphone sample rate.
		/// </summary>
		public void AddPlaybackSamples(float[] samples, int sampleCount, float inputSampleRate, float outputClock)
		{
			// outputClock is the playback time at the end of this block.
			// EstimatePlaybackToMicDelay and AnalyzeFrame measure back from it.
			playbackClock = outputClock;

			// Rates within 1 Hz of each other count as equal, and the samples are copied
			// unchanged.
			if (Mathf.Abs(inputSampleRate - sampleRate) < 1f)
			{
				for (int k = 0; k < sampleCount; k++)
				{
					playbackBuffer[playbackBufferWriteIndex] = samples[k];
					playbackBufferWriteIndex++;
					if (playbackBufferWriteIndex == playbackBuffer.Length)
					{
						playbackBufferWriteIndex = 0;
					}
				}
			}
			else
			{
				int savedSampleCount = sampleCount;
				// A half-band step comes first when half the input rate lies above the microphone
				// rate or less than 6000 Hz below it. 44100 into 22050 becomes an exact copy;
				// 48000 into 22050 is halved to 24000 and then interpolated; 48000 into 44100 is
				// interpolated directly.
				if (sampleRate - inputSampleRate / 2f < 6000f)
				{
					// downsampledBuffer is only playbackBuffer.Length long, so at most twice that
					// many input samples are filtered.
					if (sampleCount > 2 * playbackBuffer.Length)
					{
						sampleCount = 2 * playbackBuffer.Length;
					}

					// Adds the backward filter tails stored in entries 4 to 7 by the previous
					// DownsampleHalfBand call to the four samples just before the write position.
					for (int i = 0; i < filterOverlap.Length / 2; i++)
					{
						int j = (playbackBufferWriteIndex - 1 - i + playbackBuffer.Length) % playbackBuffer.Length;
						playbackBuffer[j] += filterOverlap[filterOverlap.Length - 1 - i];
					}

					DownsampleHalfBand(samples, sampleCount, downsampledBuffer);
					inputSampleRate /= 2f;
					sampleCount = (sampleCount + 1) / 2;

					// The halved samples overwrite the caller's samples array, and the code below
					// reads from that array.
					for (int i = 0; i < sampleCount; i++)
					{
						samples[i] = downsampledBuffer[i];
					}
				}

				if (Mathf.Abs(inputSampleRate - sampleRate) < 1f)
				{
					for (int i = 0; i < sampleCount; i++)
					{
						playbackBuffer[playbackBufferWriteIndex] = samples[i];
						playbackBufferWriteIndex++;
						if (playbackBufferWriteIndex == playbackBuffer.Length)
						{
							playbackBufferWriteIndex = 0;
						}
					}
				}
				else
				{
					// resample using linear interpolation
					float samplerateRatio = inputSampleRate / sampleRate;

					// Output count at the new rate. It drops by one when the last interpolation
					// position would reach the final input sample, because each output reads
					// samples[i] and samples[i + 1]. Example: 480 samples from 48000 to 44100 Hz
					// give a ratio of 1.0884 and 441 outputs, the last reading positions 478 and
					// 479.
					sampleCount = Mathf.FloorToInt(sampleCount / samplerateRatio);
					if ((sampleCount - 1) * samplerateRatio >= savedSampleCount - 1.001f)
					{
						sampleCount--;
					}

					float timeIndex = 0f;
					for (int i = 0; i < sampleCount; i++)
					{
						int timeIndexInt = (int)timeIndex;
						float residualWithinSample = timeIndex - timeIndexInt;
						playbackBuffer[playbackBufferWriteIndex] = (1f - residualWithinSample) * samples[timeIndexInt]
							+ residualWithinSample * samples[timeIndexInt + 1];
						playbackBufferWriteIndex++;
						if (playbackBufferWriteIndex == playbackBuffer.Length)
						{
							playbackBufferWriteIndex = 0;
						}
						timeIndex += samplerateRatio;
					}
				}
			}
			// Appends an envelope value for every complete window of new playback samples.
			playbackEnvelopeReadIndex = UpdateEnvelope(playbackBuffer, playbackBufferWriteIndex, playbackEnvelopeReadIndex, playbackEnvelope);
		}

		/// <summary>
		/// Appends new envelope values computed from a circular buffer and
		/// returns the new read position.
		/// </summary>
		private int UpdateEnvelope(float[] buffer, int writeIndex, int readIndex, float[] envelope)
		{
			// Counts complete windows in the unread part of the ring as 1 + floor((unread -
			// window) / hop), so fewer unread samples than one window give no values. Example at
			// 44100 Hz: 1024 unread samples give 1 + floor(730 / 147) = 5 values. Reading advances
			// 735 samples, leaving 289 for the next call.
			int newValueCount = 1 + Mathf.FloorToInt((float)((writeIndex - readIndex + buffer.Length) % buffer.Length - envelopeWindowSize) / envelopeHopSize);
			if (newValueCount > 0)
			{
				// Shifts the envelope left by the number of new values, so the newest value is
				// always last.
				int keptCount = envelope.Length - newValueCount;
				for (int e = 0; e < keptCount; e++)
				{
					envelope[e] = envelope[e + newValueCount];
				}
				for (int g = 0; g < newValueCount; g++)
				{
					float energy = 0f;
					// The history starts at zero in every window, so each window's energy depends
					// only on its own samples.
					float previous = 0f;
					float beforePrevious = 0f;
					int index = readIndex;
					for (int n = 0; n < envelopeWindowSize; n++)
					{
						// beforePrevious is the sample two positions back, so the windowed value
						// is x[n] + preEmphasis * x[n - 2].
						float value = (buffer[index] + preEmphasis * beforePrevious) * envelopeWindow[n];
						energy += value * value;
						beforePrevious = previous;
						previous = buffer[index];
						index++;
						if (index == buffer.Length)
						{
							index = 0;
						}
					}
					envelope[g + keptCount] = Mathf.Sqrt(energy);
					// Consecutive windows start one hop apart. The returned read index is where
					// the next window will start.
					readIndex = (readIndex + envelopeHopSize) % buffer.Length;
				}
			}
			return readIndex;
		}

		/// <summary>
		/// Halves the sample rate with a half-band low pass filter. Filter
		/// tails crossing the buffer boundaries are kept in filterOverlap.
		/// </summary>
		private void DownsampleHalfBand(float[] input, int inputLength, float[] output)
		{
			float tap0, tap1, tap2, tap3, sample;
			// Output k gets half of input 2k directly. Each odd input 2k+1 is spread with four
			// symmetric taps over outputs k-3 to k+4. An odd input count gives one extra output
			// from the last even sample.
			int outputLength = Mathf.CeilToInt(inputLength / 2f);

			for (int i = 0; i < outputLength; i++)
			{
				output[i] = 0f;
			}

			// Starts the block with the forward tails the previous block left in entries 0 to 3,
			// then clears all eight entries before new tails are gathered. This needs at least
			// four outputs, since it writes output[0] to output[3].
			for (int i = 0; i < filterOverlap.Length / 2; i++)
			{
				output[i] = filterOverlap[i];
				filterOverlap[i] = 0f;
				filterOverlap[filterOverlap.Length - 1 - i] = 0f;
			}

			int tmpIdx = 0;
			for (int j = 0; j < inputLength; j += 2)
			{
				output[tmpIdx] += 0.5f * input[j];
				if (j < inputLength - 1)
				{
					sample = input[j + 1];
					tap0 = 0.31140098f * sample;
					output[tmpIdx] += tap0;
					tap1 = -0.08669348f * sample;
					tap2 = 0.035276122f * sample;
					tap3 = -0.013738983f * sample;

					// Near the start of the block, taps that fall before output 0 go to entries 4
					// to 7 of filterOverlap: index -1 maps to entry 7, -2 to entry 6 and -3 to
					// entry 5.
					if (tmpIdx > 2)
					{
						output[tmpIdx - 1] += tap1;
						output[tmpIdx - 2] += tap2;
						output[tmpIdx - 3] += tap3;
					}
					else
					{
						if (tmpIdx - 1 >= 0)
						{
							output[tmpIdx - 1] += tap1;
						}
						else
						{
							filterOverlap[tmpIdx - 1 + filterOverlap.Length] += tap1;
						}
						if (tmpIdx - 2 >= 0)
						{
							output[tmpIdx - 2] += tap2;
						}
						else
						{
							filterOverlap[tmpIdx - 2 + filterOverlap.Length] += tap2;
						}
						if (tmpIdx - 3 >= 0)
						{
							output[tmpIdx - 3] += tap3;
						}
						else
						{
							filterOverlap[tmpIdx - 3 + filterOverlap.Length] += tap3;
						}
					}

					// Near the end of the block, taps past the last output go to entries 0 to 3,
					// which the next call adds to its first outputs. For example, with 10 outputs
					// a tap for output 11 lands in entry 1.
					if (tmpIdx < outputLength - 4)
					{
						output[tmpIdx + 1] += tap0;
						output[tmpIdx + 2] += tap1;
						output[tmpIdx + 3] += tap2;
						output[tmpIdx + 4] += tap3;
					}
					else
					{
						if (tmpIdx + 1 < outputLength)
						{
							output[tmpIdx + 1] += tap0;
						}
						else
						{
							filterOverlap[tmpIdx + 1 - outputLength] += tap0;
						}
						if (tmpIdx + 2 < outputLength)
						{
							output[tmpIdx + 2] += tap1;
						}
						else
						{
							filterOverlap[tmpIdx + 2 - outputLength] += tap1;
						}
						if (tmpIdx + 3 < outputLength)
						{
							output[tmpIdx + 3] += tap2;
						}
						else
						{
							filterOverlap[tmpIdx + 3 - outputLength] += tap2;
						}
						if (tmpIdx + 4 < outputLength)
						{
							output[tmpIdx + 4] += tap3;
						}
						else
						{
							filterOverlap[tmpIdx + 4 - outputLength] += tap3;
						}
					}
				}
				tmpIdx++;
			}
		}

		/// <summary>
		/// Estimates the delay between playback and microphone input by
		/// correlating their envelopes.
		/// </summary>
		private void EstimatePlaybackToMicDelay(float time)
		{
			// Times of the newest envelope values: the frame time, or the playback clock, minus
			// the samples UpdateEnvelope has not yet read, scaled by playback speed.
			float micTime = time - (micBufferWriteIndex - micEnvelopeReadIndex + micBuffer.Length) % micBuffer.Length / sampleRate * playbackSpeed;
			float playbackTime = playbackClock - (playbackBufferWriteIndex - playbackEnvelopeReadIndex + playbackBuffer.Length) % playbackBuffer.Length / sampleRate * playbackSpeed;
			// A lag of L pairs the newest microphone envelope value with the playback value L hops
			// earlier in clock time, because the playback index is shifted by lagOffset. Lags
			// below lagOffset would need playback not yet received, so they are skipped.
			int lagOffset = Mathf.RoundToInt((micTime - playbackTime) / (envelopeHopSize / sampleRate));
			// start is the earliest playback value any lag can reach, clamped into the array. The
			// playback mean and energy are taken from start to the end.
			int start = playbackEnvelope.Length - 1 - (delayLagCount - 1) + lagOffset - (delayCorrelationLength - 1);
			if (start < 0)
			{
				start = 0;
			}
			else if (start > playbackEnvelope.Length - 1)
			{
				start = playbackEnvelope.Length - 1;
			}

			float playbackMean = 0f;
			for (int g = start; g < playbackEnvelope.Length; g++)
			{
				playbackMean += playbackEnvelope[g];
			}
			playbackMean /= playbackEnvelope.Length - start;

			float micMean = 0f;
			for (int i = micEnvelope.Length - delayCorrelationLength; i < micEnvelope.Length; i++)
			{
				micMean += micEnvelope[i];
			}
			micMean /= delayCorrelationLength;

			// Playback quieter than this leaves the correlation unchanged, so silence does not
			// wear down a good estimate.
			if (playbackMean >= 0.001f)
			{
				// The envelopes are made zero-mean in place for the correlation. Adding the same
				// means back afterwards restores them, because UpdateEnvelope keeps appending to
				// these arrays.
				Drasaren.VectorToolsAPI.VectorAPI.AddScalar(playbackEnvelope, -playbackMean, playbackEnvelope.Length);
				Drasaren.VectorToolsAPI.VectorAPI.AddScalar(micEnvelope, -micMean, micEnvelope.Length);
				// Each lag decays by 0.99 per call and gains a small share of the new windowed
				// product sum, giving an exponential average over recent frames.
				Drasaren.VectorToolsAPI.VectorAPI.MultiplyScalar(delayCorrelation, 0.99f, delayLagCount);
				int last = micEnvelope.Length - 1;
				for (int lag = 0; lag < delayLagCount; lag++)
				{
					if (lag >= lagOffset && playbackEnvelope.Length - lag + lagOffset - delayCorrelationLength >= 0)
					{
						float sum = 0f;
						int playbackIndex = playbackEnvelope.Length - 1 - lag + lagOffset;
						for (int r = 0; r < delayCorrelationLength; r++)
						{
							sum += micEnvelope[last - r] * playbackEnvelope[playbackIndex - r];
						}
						delayCorrelation[lag] += 0.00999999f * sum;
					}
				}
				float micEnergy = 0f;
				for (int t = 0; t < delayCorrelationLength; t++)
				{
					micEnergy += micEnvelope[last - t] * micEnvelope[last - t];
				}
				float playbackEnergy = 0f;
				for (int v = start; v < playbackEnvelope.Length; v++)
				{
					playbackEnergy += playbackEnvelope[v] * playbackEnvelope[v];
				}
				// Playback energy is rescaled to the length of the microphone window, so the norm
				// compares equal lengths.
				playbackEnergy *= (float)delayCorrelationLength / (playbackEnvelope.Length - start);
				delayCorrelationNorm = 0.99f * delayCorrelationNorm + 0.00999999f * Mathf.Sqrt(micEnergy * playbackEnergy);
				Drasaren.VectorToolsAPI.VectorAPI.AddScalar(playbackEnvelope, playbackMean, playbackEnvelope.Length);
				Drasaren.VectorToolsAPI.VectorAPI.AddScalar(micEnvelope, micMean, micEnvelope.Length);
			}

			float bestCorrelation = -999f;
			int bestLag = 0;
			for (int y = 0; y < delayLagCount; y++)
			{
				if (bestCorrelation < delayCorrelation[y])
				{
					bestCorrelation = delayCorrelation[y];
					bestLag = y;
				}
			}
			// Example at 44100 Hz: a best lag of 30 gives 30 * 147 / 44100 = 0.1 s.
			playbackToMicDelay = bestLag * envelopeHopSize / sampleRate;
			delayReliability = bestCorrelation / delayCorrelationNorm;
			// Low reliability, or a jump larger than maxDelayJump, restarts the stabilization
			// period.
			if (delayReliability < minDelayReliability || Mathf.Abs(playbackToMicDelay - previousDelayEstimate) > maxDelayJump)
			{
				delayChangeTime = time;
			}
			previousDelayEstimate = playbackToMicDelay;
			// The default plus offset is used until the estimate has held for
			// delayStabilizationTime, or whenever the estimate lies outside the allowed range. The
			// reliability is then made negative to mark the fallback.
			if (time - delayChangeTime < delayStabilizationTime || playbackToMicDelay < minPlaybackToMicDelay || playbackToMicDelay > maxPlaybackToMicDelay)
			{
				playbackToMicDelay = defaultPlaybackToMicDelay + playbackToMicDelayOffset;
				if (delayReliability > 0f)
				{
					delayReliability *= -1f;
				}
			}
		}

		public void SetDefaultPlaybackToMicDelay(float delay)
		{
			defaultPlaybackToMicDelay = delay;
		}

		/// <summary>
		/// Encodes the delay estimate, its reliability and the audio output
		/// route into three bytes.
		/// </summary>
		public byte[] GetDelayReport()
		{
			byte[] report = new byte[3];
			// Byte 0 is the delay in 2 ms steps, capped at 255: 0.1 s gives 50.
			int delay = Mathf.RoundToInt(500f * playbackToMicDelay);
			if (delay > 255)
			{
				delay = 255;
			}
			report[0] = (byte)delay;
			// Byte 1 is the reliability in tenths of minDelayReliability, clamped to plus or minus
			// 127 and stored as a two's complement byte. A reliability of 0.6 gives 20; -0.6 gives
			// -20, stored as 236.
			int reliability = Mathf.RoundToInt(10f * delayReliability / minDelayReliability);
			if (delayReliability >= 0f)
			{
				if (reliability > 127)
				{
					reliability = 127;
				}
				report[1] = (byte)reliability;
			}
			else
			{
				if (reliability < -127)
				{
					reliability = -127;
				}
				report[1] = (byte)(256 + reliability);
			}
			// Byte 2 packs the number of audio outputs into the high four bits and the type of the
			// first output into the low four bits. It stays 0 when no audio manager instance
			// exists.
			iosAudioManager audioManager = SingletonBehaviour<iosAudioManager>.Instance;
			if (audioManager != null)
			{
				byte outputCount = (byte)audioManager.Outputs.Count;
				iosAudioManager.OutputPortType outputType;
				if (outputCount > 0)
				{
					outputType = audioManager.Outputs[0];
				}
				else
				{
					outputType = iosAudioManager.OutputPortType.Unknown;
				}
				byte outputTypeCode = (byte)outputType;
				report[2] = (byte)(outputCount << 4 | outputTypeCode);
			}
			return report;
		}

		/// <summary>
		/// Gathers device and audio settings as strings.
		/// </summary>
		public Dictionary<string, string> GetDeviceInfo(string mic)
		{
			Dictionary<string, string> info = new Dictionary<string, string>();
			info["deviceType"] = string.Empty + SystemInfo.deviceType;
			info["operatingSystem"] = string.Empty + SystemInfo.operatingSystem;
			info["mic"] = mic;
			info["outputSampleRate"] = string.Empty + AudioSettings.outputSampleRate;
			info["micSampleRate"] = string.Empty + sampleRate;
			int bufferLength, bufferCount;
			AudioSettings.GetDSPBufferSize(out bufferLength, out bufferCount);
			info["DSPBufferLength"] = string.Empty + bufferLength;
			info["DSPNumBuffers"] = string.Empty + bufferCount;
			return info;
		}

		/// <summary>
		/// Fills in the performance report for events evaluated since the
		/// previous report, and the device information.
		/// </summary>
		public void FillReport(string package, string part, string score, string bundleVersion, string mics, ref Dictionary<string, string> report, ref Dictionary<string, string> deviceInfo)
		{
			report["part"] = part;
			report["package"] = package;
			report["bundleVer"] = bundleVersion;
			report["score"] = score;
			report["startEvent"] = string.Empty + reportStartIndex;

			// Reports the unbroken run of evaluated events starting at reportStartIndex. The first
			// unevaluated event ends the run and becomes the next start.
			int index = reportStartIndex;
			string fretConfigs = string.Empty;
			string metricsChips = string.Empty;
			string totalLevels = string.Empty;
			string micLevels = string.Empty;
			for (; index < exerciseEventCount && exerciseEvents[index].evaluated; index++)
			{
				// Event code -999 stays for an event with no active string.
				int fretConfig = -999;
				if (exerciseEvents[index].activeStringCount == 1)
				{
					for (int j = 0; j < stringCount; j++)
					{
						if (exerciseEvents[index].frets[j] != -1 && exerciseEvents[index].actionTypes[j] != ActionType.none)
						{
							// A single note is coded as its fret shifted to standard tuning, plus
							// 16 per string index, plus one. Fret 3 on string 5 in standard tuning
							// gives 1 + 3 + 80 = 84. A used string that would need a negative fret
							// in standard tuning gives 999.
							int stringStep = 16;
							fretConfig = 1 + exerciseEvents[index].frets[j] + openStringNotes[j] - standardOpenStringNotes[j] + j * stringStep;
						}
						if (exerciseEvents[index].frets[j] != -1 && exerciseEvents[index].frets[j] + openStringNotes[j] - standardOpenStringNotes[j] < 0)
						{
							fretConfig = 999;
						}
					}
				}
				else if (exerciseEvents[index].activeStringCount > 1)
				{
					// Chords code their type: non-negative types become 0, -1, -2 and so on, and
					// negative types are moved below -70, so type -3 gives -73.
					int chordType = exerciseEvents[index].chordTypeId;
					if (chordType >= 0)
					{
						fretConfig = -chordType;
					}
					else
					{
						fretConfig = chordType - 70;
					}
				}
				fretConfigs = fretConfigs + fretConfig + ",";
				metricsChips = metricsChips + exerciseEvents[index].mistakeInfo + ",";

				// Accuracy and clarity are each reported as one decile digit from 0 to 9, appended
				// without separators. Accuracy 85 adds 8 and clarity 0.42 adds 4; values at or
				// above the top are written as 9.
				float accuracy = exerciseEvents[index].accuracy;
				if (accuracy < 0f)
				{
					accuracy = 0f;
				}
				else if (accuracy >= MaxPercentage)
				{
					accuracy = 99f;
				}
				totalLevels += Mathf.FloorToInt(accuracy / 10f);

				float clarity = 100f * exerciseEvents[index].signalClarity;
				if (clarity < 0f)
				{
					clarity = 0f;
				}
				else if (clarity >= 100f)
				{
					clarity = 99f;
				}
				micLevels += Mathf.FloorToInt(clarity / 10f);
			}

			report["fretConfigs"] = fretConfigs;
			report["metricsChips"] = metricsChips;
			report["totalLevels"] = totalLevels;
			report["micLevelsACT"] = micLevels;
			reportStartIndex = index;

			// The histogram is written as comma-separated counts and then cleared, so each report
			// covers only the deviations since the previous one.
			string timingDeviations = string.Empty;
			for (int k = 0; k < timingDeviationHistogram.Length; k++)
			{
				timingDeviations = timingDeviations + timingDeviationHistogram[k] + ",";
			}
			report["timingDeviations"] = timingDeviations;
			for (int k = 0; k < timingDeviationHistogram.Length; k++)
			{
				timingDeviationHistogram[k] = 0;
			}

			deviceInfo["deviceType"] = string.Empty + SystemInfo.deviceType;
			deviceInfo["mics"] = mics;
			deviceInfo["outputSampleRate"] = string.Empty + AudioSettings.outputSampleRate;
			deviceInfo["micSampleRate"] = string.Empty + sampleRate;
			int bufferLength, bufferCount;
			AudioSettings.GetDSPBufferSize(out bufferLength, out bufferCount);
			deviceInfo["DSPBufferLength"] = string.Empty + bufferLength;
			deviceInfo["DSPNumBuffers"] = string.Empty + bufferCount;
			deviceInfo["playToMicDelay"] = string.Empty + playbackToMicDelay;
			deviceInfo["delayReliability"] = string.Empty + delayReliability;
		}

		/// <summary>
		/// Also clears the frame history, so onsets from before the reset can no longer be found.
		/// </summary>
		public void ResetReport()
		{
			reportStartIndex = 0;
			for (int i = 0; i < timingDeviationHistogram.Length; i++)
			{
				timingDeviationHistogram[i] = 0;
			}
			ResetFrameData();
		}

		public void SetMaxExerciseEventCount(int count)
		{
			// Array.Resize keeps the existing events. New slots get fresh events, so the spare
			// slot that InsertScoreEvent takes is always allocated.
			Array.Resize(ref exerciseEvents, count);

			if (count > maxExerciseEventCount)
			{
				for (int i = maxExerciseEventCount; i < count; ++i)
				{
					exerciseEvents[i] = new ExerciseEvent(stringCount);
				}
			}

			maxExerciseEventCount = count;
			Debug.Log("Changed maxExerciseEventCount to new value " + maxExerciseEventCount);
		}

		/// <summary>
		/// Clears the exercise events and timing history.
		/// </summary>
		public void ClearExerciseEvents()
		{
			// Events stay allocated for reuse; only the count drops to zero.
			exerciseEventCount = 0;
			reportStartIndex = 0;
			for (int i = 0; i < timingDeviationHistogram.Length; i++)
			{
				timingDeviationHistogram[i] = 0;
			}
			ResetFrameData();
		}

		/// <summary>
		/// Marks an event as evaluated with the given accuracy.
		/// </summary>
		public void SetEventAccuracy(int eventIndex, float accuracy)
		{
			// Scores an event without audio. Hit times equal the expected time, so the event's
			// timing deviation is zero.
			exerciseEvents[eventIndex].evaluated = true;
			exerciseEvents[eventIndex].accuracy = accuracy;
			exerciseEvents[eventIndex].hitTime = exerciseEvents[eventIndex].time;
			for (int i = 0; i < stringCount; i++)
			{
				exerciseEvents[eventIndex].stringAccuracies[i] = accuracy;
				exerciseEvents[eventIndex].stringHitTimes[i] = exerciseEvents[eventIndex].time;
			}
		}

		/// <summary>
		/// Sets all events to unevaluated.
		/// </summary>
		public void ResetEvaluations()
		{
			if (exerciseEvents == null || exerciseEventCount <= 0)
			{
				return;
			}
			for (int i = 0; i < exerciseEventCount; i++)
			{
				exerciseEvents[i].ResetEvaluation();
			}
		}

		/// <summary>
		/// Inserts a score event, keeping the events ordered by time.
		/// </summary>
		public void InsertScoreEvent(float time, float duration, sbyte[] frets, ActionType[] actionTypes, sbyte[] fingers = null, string chordName = null, string chordLabel = null, Expression[] expressions = null, bool copyExpressions = false)
		{
			// Keeps one spare slot free at exerciseEventCount before inserting.
			if (exerciseEventCount == maxExerciseEventCount)
			{
				SetMaxExerciseEventCount(maxExerciseEventCount + 1000);
			}

			// Inserts after every event with an equal or earlier time, so events with the same
			// time keep their insertion order.
			int iIndex = 0;
			while (iIndex < exerciseEventCount && exerciseEvents[iIndex].time <= time)
			{
				++iIndex;
			}

			// The spare event object at the end is rotated into the insertion slot while the later
			// events shift up one place, so nothing is allocated.
			ExerciseEvent tempEvent = exerciseEvents[exerciseEventCount];
			for (int i = exerciseEventCount - 1; i >= iIndex; --i)
			{
				exerciseEvents[i + 1] = exerciseEvents[i];
			}
			exerciseEvents[iIndex] = tempEvent;

			exerciseEvents[iIndex].time = time;
			exerciseEvents[iIndex].duration = duration;
			exerciseEvents[iIndex].chordName = chordName;
			exerciseEvents[iIndex].chordLabel = chordLabel;
			// With copyExpressions, each non-null expression is copied; otherwise the event shares
			// the caller's array.
			if (copyExpressions && expressions != null)
			{
				exerciseEvents[iIndex].expressions = new Expression[expressions.Length];
				for (int i = 0; i < expressions.Length; ++i)
				{
					if (expressions[i] != null)
					{
						exerciseEvents[iIndex].expressions[i] = new Expression(expressions[i]);
					}
					else
					{
						exerciseEvents[iIndex].expressions[i] = null;
					}
				}
			}
			else
			{
				exerciseEvents[iIndex].expressions = expressions;
			}

			// If any string strums, that strum type is applied to all six strings, including
			// strings with another action. With conflicting strum types, the last one found wins.
			ActionType strumType = ActionType.none;
			for (int j = 0; j < stringCount; ++j)
			{
				if (actionTypes[j] == ActionType.strum || actionTypes[j] == ActionType.strumUp || actionTypes[j] == ActionType.strumDown ||
					actionTypes[j] == ActionType.mutedStrumDown || actionTypes[j] == ActionType.mutedStrumUp)
				{
					if (strumType != ActionType.none && strumType != actionTypes[j])
					{
						Debug.LogWarning("Cannot have different types of strums simultaneously.");
					}
					strumType = actionTypes[j];
				}
			}

			for (int j = 0; j < stringCount; ++j)
			{
				exerciseEvents[iIndex].frets[j] = frets[j];
				if (fingers != null)
				{
					exerciseEvents[iIndex].fingers[j] = fingers[j];
				}
				if (strumType != ActionType.none)
				{
					exerciseEvents[iIndex].actionTypes[j] = strumType;
				}
				else
				{
					exerciseEvents[iIndex].actionTypes[j] = actionTypes[j];
				}
			}
			// Clears any evaluation left on the recycled object and derives the chord key and type
			// for the current tuning.
			exerciseEvents[iIndex].ResetEvaluation();
			exerciseEvents[iIndex].UpdateChordKey(openStringNotes, standardOpenStringNotes);
			exerciseEvents[iIndex].UpdateChordType(openStringNotes, standardOpenStringNotes);
			exerciseEvents[iIndex].mistakeInfo = 0;

			// The count must grow before UpdateIntervalType runs, since it ignores indices at or
			// beyond exerciseEventCount.
			++exerciseEventCount;

			// The new event and its neighbours may now form simultaneous pairs, so interval types
			// are updated around it.
			UpdateIntervalType(iIndex);
			// Extends the evaluated range upward when the event's highest note plus one lies above
			// the top note. The lower bound is kept.
			int highestNote = 0;
			for (int x = 0; x < stringCount; ++x)
			{
				if (highestNote < exerciseEvents[iIndex].frets[x] + openStringNotes[x])
				{
					highestNote = exerciseEvents[iIndex].frets[x] + openStringNotes[x];
				}
			}
			if (highestNote + 1 > minMidiNote + noteCount - 1)
			{
				SetNoteRange(minMidiNote, highestNote + 1);
			}
		}

		/// <summary>
		/// Assigns an interval type to single notes played together with a neighbouring single note.
		/// </summary>
		public void UpdateIntervalType(int eventIndex)
		{
			if (eventIndex < 0)
			{
				return;
			}

			// Examines the event and both of its neighbours, pairing each with its own neighbours.
			// Inserting or retuning one event can change the pairing of the events next to it.
			for (int i = eventIndex - 1; i <= eventIndex + 1; i++)
			{
				for (int j = i - 1; j <= i + 1; j += 2)
				{
					if (i >= 0 && i < exerciseEventCount && j >= 0 && j < exerciseEventCount
						&& Mathf.Abs(exerciseEvents[j].time - exerciseEvents[i].time) <= maxSimultaneousTimeDifference
						&& exerciseEvents[i].activeStringCount == 1 && exerciseEvents[j].activeStringCount == 1)
					{
						// Interval from event i to its neighbour j in semitones. A table entry of
						// 999 is taken only if no earlier entry matched, and any later exact match
						// replaces it. With no match at all, index 1 is used.
						int interval = exerciseEvents[j].GetMidiNote(openStringNotes) - exerciseEvents[i].GetMidiNote(openStringNotes);
						int intervalIndex = -1;
						for (int k = 0; k < EvaluatorParameters.intervalSemitones.Length; k++)
						{
							if (EvaluatorParameters.intervalSemitones[k] == interval || (EvaluatorParameters.intervalSemitones[k] == 999 && intervalIndex == -1))
							{
								intervalIndex = k;
							}
						}
						if (intervalIndex == -1)
						{
							intervalIndex = 1;
						}
						// When i has partners on both sides, the later one (j = i + 1) sets the
						// final type.
						exerciseEvents[i].chordTypeId = EvaluatorParameters.intervalChordTypes[intervalIndex];
					}
				}
			}
		}

		public void WriteDataToFile(string fileName, float[] data, int valuesPerLine, int valueCount)
		{
			int[] intData = null;
			WriteDataToFile(fileName, data, intData, valuesPerLine, valueCount);
		}

		public void WriteDataToFile(string fileName, int[] data, int valuesPerLine, int valueCount)
		{
			float[] floatData = null;
			WriteDataToFile(fileName, floatData, data, valuesPerLine, valueCount);
		}

		/// <summary>
		/// Writes either the float or the integer values to a text file,
		/// valuesPerLine values per line.
		/// </summary>
		private void WriteDataToFile(string fileName, float[] floatData, int[] intData, int valuesPerLine, int valueCount)
		{
			// Each line holds up to valuesPerLine values, each followed by a comma and a space.
			// The integer array is used only when floatData is null.
			System.IO.TextWriter file = new System.IO.StreamWriter(fileName);
			int v = 0;
			while (v < valueCount)
			{
				int lineValueCount = 0;
				string line = string.Empty;
				for (; lineValueCount < valuesPerLine && v < valueCount; ++lineValueCount, ++v)
				{
					if (floatData != null)
					{
						line = line + floatData[v] + ", ";
					}
					else
					{
						line = line + intData[v] + ", ";
					}
				}
				file.WriteLine(line);
			}
			file.Close();
		}

		/// <summary>
		/// Adds microphone samples for the tuner and runs the tuner when a
		/// new frame is available.
		/// </summary>
		public void AddTunerSamples(float[] samples, int sampleCount, out bool tunerUpdated, out float pitch, out float peakiness)
		{
			// The end of the next tuner frame is fixed before writing, so each call produces at
			// most one tuner frame, however many samples arrive.
			int frameEnd = (micFrameStart + tunerFrameSize) % micBuffer.Length;
			if (sampleCount >= minSamplesForConstantCheck)
			{
				isInputConstant = CheckConstantSignal(samples, sampleCount);
			}

			if (sampleCount > 0)
			{
				isInputClipping = CheckClipping(samples, sampleCount);
			}

			bool bufferFilled = false;
			for (int i = 0; i < sampleCount; i++)
			{
				micBuffer[micBufferWriteIndex] = samples[i];
				micBufferWriteIndex++;
				if (micBufferWriteIndex == micBuffer.Length)
				{
					micBufferWriteIndex = 0;
				}
				if (micBufferWriteIndex == frameEnd)
				{
					bufferFilled = true;
				}
			}

			if (bufferFilled)
			{
				// The frame taken is the newest tunerFrameSize samples, not the ones ending at
				// frameEnd, and the next frame starts one hop after it. A backlog is therefore
				// skipped rather than analysed.
				int pos = (micBufferWriteIndex - tunerFrameSize + micBuffer.Length) % micBuffer.Length;
				micFrameStart = (pos + tunerHopSize) % micBuffer.Length;
				for (int i = 0; i < tunerFrameSize; i++)
				{
					tunerFrameBuffer[i] = micBuffer[pos];
					pos++;
					if (pos == micBuffer.Length)
					{
						pos = 0;
					}
				}
				// RunTuner also advances currentFrameIndex, the same ring position that
				// AnalyzeFrame uses.
				RunTuner(out tunerPitch, out tunerPeakiness);
			}
			tunerUpdated = bufferFilled;
			pitch = tunerPitch;
			peakiness = tunerPeakiness;
		}

		/// <summary>
		/// Sets the range of evaluated notes.
		/// </summary>
		public void SetNoteRange(int lowestNote, int highestNote)
		{
			// Nothing is rebuilt when the range is unchanged.
			if (minMidiNote == lowestNote && noteCount == highestNote - lowestNote + 1)
			{
				return;
			}
			minMidiNote = lowestNote;
			noteCount = highestNote - lowestNote + 1;
			salienceBinCount = noteCount * 7;
			float lowestFrequency = 440f * Mathf.Pow(2f, (minMidiNote - 69) / 12f);
			// Buffers are reallocated only when the bin count changes; otherwise the frequencies
			// are rewritten in place.
			if (salienceFrequencies.Length != salienceBinCount)
			{
				salienceFrequencies = new float[salienceBinCount];
				salience = new float[salienceBinCount];
				previousSalience = new float[diffStep * salienceBinCount];
			}
			for (int b = 0; b != noteCount * 7; b++)
			{
				salienceFrequencies[b] = lowestFrequency * Mathf.Pow(2f, b / 84f);
			}
			// UpdateNoteSalience recomputes the note-to-bin map on its next call.
			noteBinsDirty = true;
			if (noteFrequencies.Length != noteCount)
			{
				noteFrequencies = new float[noteCount];
			}
			for (int c = 0; c != noteCount; c++)
			{
				noteFrequencies[c] = 440f * Mathf.Pow(2f, (minMidiNote + c - 69) / 12f);
			}
			// A changed note count reallocates every frame slot and clears the history, so onsets
			// from before the change are lost.
			if (frameDatas[0].noteSalience.Length != noteCount)
			{
				int featureCount = salienceAnalyzer.GetFeatureCount();
				for (int e = 0; e < frameDatas.Length; e++)
				{
					frameDatas[e] = new FrameData(stringCount, noteCount, maxChordChips, 5, salienceBinCount, featureCount);
				}
				ResetFrameData();
			}
		}

		/// <summary>
		/// Sets the range of notes the tuner analyses.
		/// </summary>
		public void SetTunerNoteRange(int lowestNote, int highestNote)
		{
			// The tuner starts at note 36 or four notes below lowestNote, whichever is lower, and
			// ends at note 70 or six notes above highestNote, whichever is higher. Standard
			// tuning, with lowestNote 40 and highestNote 64, gives notes 36 to 70, which is 35
			// notes. A lowest string at note 36 moves the start to 32.
			tunerMinNote = 36;
			if (tunerMinNote > lowestNote - 4)
			{
				tunerMinNote = lowestNote - 4;
			}
			tunerNoteCount = 70 - tunerMinNote + 1;
			if (tunerNoteCount < highestNote + 6 - tunerMinNote + 1)
			{
				tunerNoteCount = highestNote + 6 - tunerMinNote + 1;
			}
			float lowestFrequency = 440f * Mathf.Pow(2f, (tunerMinNote - 69) / 12f);
			if (tunerFrequencies.Length != tunerNoteCount * 15)
			{
				tunerFrequencies = new float[tunerNoteCount * 15];
			}
			for (int c = 0; c != tunerNoteCount * 15; c++)
			{
				tunerFrequencies[c] = lowestFrequency * Mathf.Pow(2f, c / 180f);
			}
			if (tunerSalience.Length != tunerNoteCount * 15)
			{
				tunerSalience = new float[tunerNoteCount * 15];
			}
			// Resets the reported pitch to the new lowest grid frequency, with zero peakiness.
			tunerPitch = lowestFrequency;
			tunerPeakiness = 0f;
		}

		public float GetTunerLevel()
		{
			// The ratio of window sums converts tuner frame energies to the scale of the main
			// frames. It is computed once, on first use.
			if (tunerToMainWindowRatio < 0f)
			{
				float mainSum = 0f;
				float[] window = salienceAnalyzer.GetWindow();
				for (int c = 0; c < window.Length; c++)
				{
					mainSum += window[c];
				}
				float tunerSum = 0f;
				window = tunerSalienceAnalyzer.GetWindow();
				for (int e = 0; e < window.Length; e++)
				{
					tunerSum += window[e];
				}
				tunerToMainWindowRatio = mainSum / tunerSum;
			}
			// Loudest tuner energy over the last three seconds of tuner frames.
			float maxLevel = 0f;
			for (int g = 0; g < tunerLevels.Length; g++)
			{
				if (maxLevel < tunerLevels[g])
				{
					maxLevel = tunerLevels[g];
				}
			}
			return tunerMicRmsValueNormalizer * tunerToMainWindowRatio * maxLevel;
		}

		/// <summary>
		/// Estimates the pitch of the latest tuner frame and how clearly it
		/// stands out from the rest of the salience.
		/// </summary>
		public void RunTuner(out float pitch, out float peakiness)
		{
			int salienceMode = 1;
			int playbackMode = -1;
			// Mode 1 with no playback frame. The energy and peak go into the shared frame ring,
			// and the energy also goes into the three-second level ring.
			tunerSalienceAnalyzer.Compute(tunerSalience, tunerFrameBuffer, tunerFrameSize, null, tunerFrequencies, salienceMode, playbackMode, 0);
			frameDatas[currentFrameIndex].energy = tunerSalienceAnalyzer.frameEnergy;
			frameDatas[currentFrameIndex].peak = tunerSalienceAnalyzer.peakSalience;
			tunerLevels[tunerLevelIndex] = tunerSalienceAnalyzer.frameEnergy;
			// Mean and RMS are taken before the low-note boost; the peak search happens after it.
			float mean = 0f;
			float rms = 0f;
			for (int e = 0; e < tunerSalience.Length; e++)
			{
				mean += tunerSalience[e];
				rms += tunerSalience[e] * tunerSalience[e];
			}
			mean /= tunerSalience.Length;
			rms = Mathf.Sqrt(rms / tunerSalience.Length);
			if (lowNoteBoostMode > 0)
			{
				ApplyLowNoteBoost(tunerSalience, tunerFrequencies);
			}
			float maxValue = 0f;
			int maxIndex = 0;
			for (int h = 0; h < tunerFrequencies.Length; h++)
			{
				if (maxValue < tunerSalience[h])
				{
					maxValue = tunerSalience[h];
					maxIndex = h;
				}
			}
			// Peakiness is the peak's distance above the mean in units of RMS. A silent frame has
			// no salience, so no peakiness and no pitch (NaN, which the tuner never takes as steady).
			pitch = rms > 0f ? tunerFrequencies[maxIndex] : float.NaN;
			peakiness = rms > 0f ? (tunerSalience[maxIndex] - mean) / rms : 0f;
			// Interpolation needs a bin on each side, so a peak at either end of the grid keeps
			// the bin frequency.
			if (maxIndex > 0 && maxIndex < tunerFrequencies.Length - 1)
			{
				// parabolic interpolation of the peak
				float slope = (tunerSalience[maxIndex + 1] - tunerSalience[maxIndex - 1]) / 2f;
				float curvature = (tunerSalience[maxIndex + 1] + tunerSalience[maxIndex - 1]) / 2f - tunerSalience[maxIndex];
				// Vertex of the parabola through the three bins. Example: values 0.5, 1.0 and 0.7
				// give slope 0.1, curvature -0.4 and a shift of 0.125 bins upward. A NaN shift
				// from an all-zero frame fails the 0.9 test, so the pitch stays NaN.
				float shift = -slope / (2f * curvature);
				if (Mathf.Abs(shift) < 0.9f)
				{
					pitch = tunerFrequencies[maxIndex] + shift * (tunerFrequencies[maxIndex + 1] - tunerFrequencies[maxIndex]);
				}
			}
			currentFrameIndex = (currentFrameIndex + 1) % frameDatas.Length;
			tunerLevelIndex = (tunerLevelIndex + 1) % tunerLevels.Length;
		}

		/// <summary>
		/// YIN's aperiodicity of the tuner frame at the period of the pitch: the difference
		/// function over the energy of both windows, least at the lags next to the period.
		/// Returned as periodicity (1 less it): 1 for a clean note, 0 for noise or silence.
		/// </summary>
		private float ComputeTunerPeriodicity(float pitch)
		{
			if (float.IsNaN(pitch))
			{
				return 0f;
			}
			// Period in samples: at 44100 Hz a pitch of 110 Hz gives 401, so lags 400 to 402 are
			// tried.
			int period = Mathf.RoundToInt(sampleRate / pitch);
			// This length keeps i + lag inside the frame for the largest lag, period + 1.
			int length = tunerFrameSize - period - 1;
			// Starting at 1 means that a lag whose ratio exceeds 1, or windows that are all
			// silent, leave the result at periodicity 0.
			float aperiodicity = 1f;
			for (int lag = period - 1; lag <= period + 1; lag++)
			{
				float difference = 0f;
				float energy = 0f;
				for (int i = 0; i < length; i++)
				{
					float d = tunerFrameBuffer[i] - tunerFrameBuffer[i + lag];
					difference += d * d;
					energy += tunerFrameBuffer[i] * tunerFrameBuffer[i] + tunerFrameBuffer[i + lag] * tunerFrameBuffer[i + lag];
				}
				if (energy > 0f && aperiodicity > difference / energy)
				{
					aperiodicity = difference / energy;
				}
			}
			return 1f - aperiodicity;
		}

		/// <summary>
		/// The tuner reads this as how clearly its last frame holds a note (larger = clearer), so
		/// it gives the periodicity of that frame, at its pitch.
		/// </summary>
		public float getCurrentPureYinAperiodicity()
		{
			return ComputeTunerPeriodicity(tunerPitch);
		}

		/// <summary>
		/// Scales values below lowFrequencyBoostLimit by a factor that rises as frequency falls,
		/// clamped between 1 and 1.28. Examples: 150 Hz gives 1.078, 82.4 Hz gives 1.24, and 65 Hz
		/// reaches the 1.28 cap. Above about 182 Hz the factor is clamped to 1, so between there
		/// and the 200 Hz limit nothing changes.
		/// </summary>
		private void ApplyLowNoteBoost(float[] values, float[] frequencies)
		{
			for (int c = 0; c < values.Length; c++)
			{
				if (frequencies[c] < lowFrequencyBoostLimit)
				{
					float boost = 1.24f + 0.0024f * (82.4f - frequencies[c]);
					if (boost > 1.28f)
					{
						boost = 1.28f;
					}
					if (boost < 1f)
					{
						boost = 1f;
					}
					values[c] *= boost;
				}
			}
		}

		public bool IsInputConstant()
		{
			return isInputConstant;
		}

		/// <summary>
		/// Returns true when every sample equals the first, such as a stream of zeros. Buffers
		/// shorter than minSamplesForConstantCheck are never judged constant.
		/// </summary>
		private bool CheckConstantSignal(float[] samples, int sampleCount)
		{
			if (samples == null || sampleCount < minSamplesForConstantCheck)
			{
				return false;
			}
			bool constant = true;
			float first = samples[0];
			for (int d = 1; d < sampleCount; d++)
			{
				if (samples[d] != first)
				{
					constant = false;
					break;
				}
			}
			return constant;
		}

		/// <summary>
		/// Trusts inputLevelOk only once events 0 to 6 are all evaluated; any unevaluated event
		/// among them gives false.
		/// </summary>
		public bool IsInputLevelOk()
		{
			int requiredEvents = 7;
			int index = 0;
			while (index < exerciseEvents.Length && exerciseEvents[index].evaluated && index < requiredEvents)
			{
				index++;
			}
			if (index == requiredEvents)
			{
				return inputLevelOk;
			}
			return false;
		}

		/// <summary>
		/// Checks the event and the two before it. Clarity outside 0.1 to 0.7, or a fallback delay
		/// with reliability at or below zero, marks the level as not OK. The index is decremented
		/// after every check, including the third, so an event index below 3 always gives false.
		/// </summary>
		private void UpdateInputLevelState(int eventIndex)
		{
			bool levelOk = true;
			for (int count = 0; count < 3; count++)
			{
				if (exerciseEvents[eventIndex].signalClarity > 0.7f || exerciseEvents[eventIndex].signalClarity < 0.1f || delayReliability <= 0f)
				{
					levelOk = false;
				}
				eventIndex--;
				if (eventIndex < 0)
				{
					levelOk = false;
					count = 3;
				}
			}
			inputLevelOk = levelOk;
		}

		public bool IsInputClipping()
		{
			return isInputClipping;
		}

		/// <summary>
		/// Counts only samples above 0.99, not those below -0.99. More than 5% marks clipping, for
		/// example 52 of 1024 samples.
		/// </summary>
		private bool CheckClipping(float[] samples, int sampleCount)
		{
			if (samples == null || sampleCount < minSamplesForClippingCheck)
			{
				return false;
			}
			int clippedCount = 0;
			for (int c = 0; c < sampleCount; c++)
			{
				if (samples[c] > 0.99f)
				{
					clippedCount++;
				}
			}
			if (clippedCount > 0.05f * sampleCount)
			{
				return true;
			}
			return false;
		}

		public void SetLowNoteBoostMode(int mode)
		{
			lowNoteBoostMode = mode;
		}

		/// <summary>
		/// When set, single-note and chord evaluation accept hits without the onset test.
		/// </summary>
		public void SetAcceptWithoutOnset(bool accept)
		{
			acceptWithoutOnset = accept;
		}

		/// <summary>
		/// Replaces the table onset threshold for all chord types until ClearChordOnsetThreshold is
		/// called.
		/// </summary>
		public void SetChordOnsetThreshold(float threshold)
		{
			customChordOnsetThreshold = threshold;
			useCustomChordOnsetThreshold = true;
		}

		public void ClearChordOnsetThreshold()
		{
			useCustomChordOnsetThreshold = false;
		}

		/// <summary>
		/// Adds microphone samples and analyses every complete frame.
		/// </summary>
		/// <param name="samples">Audio data from the microphone.</param>
		/// <param name="sampleCount">Number of samples in the buffer.</param>
		/// <param name="outputClock">Playback time at the end of the buffer.</param>
		/// <param name="mode">Evaluation mode.</param>
		/// <param name="eventsToEvaluate">Events to evaluate when waiting for a note.</param>
		/// <param name="speed">Playback speed.</param>
		public void AddMicSamples(float[] samples, int sampleCount, float outputClock, EvaluationMode mode, int[] eventsToEvaluate, float speed)
		{
			// Speed scales every conversion from sample counts to playback time during the
			// analysis.
			playbackSpeed = speed;
			// A mismatch drops the whole block, so nothing is buffered.
			if ((eventsToEvaluate != null && mode != EvaluationMode.waitForNote) || (eventsToEvaluate == null && mode == EvaluationMode.waitForNote))
			{
				Debug.LogWarning("Non-null eventsToEvaluate has to go hand-in-hand with EvaluationMode.waitForNote.");
				return;
			}

			if (sampleCount >= minSamplesForConstantCheck)
			{
				isInputConstant = CheckConstantSignal(samples, sampleCount);
			}

			if (sampleCount > 0)
			{
				isInputClipping = CheckClipping(samples, sampleCount);
			}

			// Each time the write position reaches the end of the pending frame, that frame is
			// analysed and the next one starts one hop later. One block can complete several
			// frames: with a 1024-sample hop, a block of 2048 samples completes two.
			int frameEnd = (micFrameStart + frameSize) % micBuffer.Length;
			for (int f = 0; f < sampleCount; f++)
			{
				micBuffer[micBufferWriteIndex] = samples[f];
				micBufferWriteIndex++;
				if (micBufferWriteIndex == micBuffer.Length)
				{
					micBufferWriteIndex = 0;
				}

				if (micBufferWriteIndex == frameEnd)
				{
					int pos = micFrameStart;
					for (int h = 0; h < frameSize; h++)
					{
						frameBuffer[h] = micBuffer[pos];
						pos++;
						if (pos == micBuffer.Length)
						{
							pos = 0;
						}
					}
					// Playback time of this point in the block, counted back from outputClock. At
					// 44100 Hz, completing a frame at f = 511 of 1024 samples places it 513
					// samples, or 11.6 ms, before outputClock at speed 1.
					float frameTime = outputClock - (sampleCount - f) / sampleRate * playbackSpeed;
					AnalyzeFrame(frameTime, mode, eventsToEvaluate);
					micFrameStart = (micFrameStart + hopSize) % micBuffer.Length;
					frameEnd = (micFrameStart + frameSize) % micBuffer.Length;
					framesSinceHit++;
				}
			}
		}

		/// <summary>
		/// Analyses the latest microphone frame and evaluates the events
		/// that are ready for evaluation.
		/// </summary>
		public void AnalyzeFrame(float frameTime, EvaluationMode mode, int[] eventsToEvaluate)
		{
			int eventIndex;
			// Power is the vector helper's sum over the newest hop, starting hopSize before the
			// write position, divided by the hop length.
			int hopStart = (micBufferWriteIndex - hopSize + micBuffer.Length) % micBuffer.Length;
			float power = Drasaren.VectorToolsAPI.VectorAPI.vDSP_sve_Drasaren(micBuffer, micBuffer.Length, hopStart, hopSize);
			power /= hopSize;
			elapsedTime += hopSize / sampleRate;
			float decay;
			// The averaging half-life is levelAveragingTime, but during the first 0.2 s it equals
			// the elapsed time, so the average settles quickly. At 44100 Hz with a 1024-sample
			// hop, the first frame uses a decay of 0.5 and later frames 0.5^(0.0232/0.2), about
			// 0.923.
			if (elapsedTime > levelAveragingTime)
			{
				decay = Mathf.Pow(0.5f, hopSize / sampleRate / levelAveragingTime);
			}
			else
			{
				decay = Mathf.Pow(0.5f, hopSize / sampleRate / elapsedTime);
			}
			micPowerAverage = (1f - decay) * power + decay * micPowerAverage;
			// The power raised to 0.1667. This level divides the onset values in
			// EvaluateSingleNote, UpdateChordChips and the bend evaluators.
			micLevel = Mathf.Pow(micPowerAverage, 0.1667f);

			// The delay estimate and the playback frame are updated only while playback
			// suppression is on; otherwise playbackToMicDelay keeps its last value.
			if (salienceAnalyzer.GetPlaybackSuppression() > 0f)
			{
				micEnvelopeReadIndex = UpdateEnvelope(micBuffer, micBufferWriteIndex, micEnvelopeReadIndex, micEnvelope);
				EstimatePlaybackToMicDelay(frameTime);
				// A negative offset selects playback older than the newest sample. It is clamped
				// to what the ring holds (counted as underflow) and to zero (counted as future
				// data), so the copied frame always exists.
				float playbackTimeOffset = frameTime - playbackClock - playbackToMicDelay + playbackOffset;
				if (-playbackTimeOffset > (playbackBuffer.Length - frameSize - 1) / sampleRate)
				{
					playbackTimeOffset = -(playbackBuffer.Length - frameSize - 1) / sampleRate;
					playbackUnderflowCount++;
				}
				if (playbackTimeOffset > 0f)
				{
					playbackTimeOffset = 0f;
					playbackFutureCount++;
				}
				// The copied frame ends at the newest playback sample shifted by the offset in
				// samples.
				int pos = (playbackBufferWriteIndex - frameSize + Mathf.RoundToInt(sampleRate * playbackTimeOffset) + playbackBuffer.Length) % playbackBuffer.Length;
				for (int g = 0; g < frameSize; g++)
				{
					playbackFrameBuffer[g] = playbackBuffer[pos];
					pos++;
					if (pos == playbackBuffer.Length)
					{
						pos = 0;
					}
				}
				// The counters restart after 1000 occurrences and log only in debug builds.
				if (playbackUnderflowCount > 1000)
				{
					if (Debug.isDebugBuild)
					{
						Debug.Log("Warning: playback buffer underflow. Happened 1000 times.");
					}
					playbackUnderflowCount = 0;
				}
				if (playbackFutureCount > 1000)
				{
					if (Debug.isDebugBuild)
					{
						Debug.Log("Warning: future playback buffer data not available. Happened 1000 times.");
					}
					playbackFutureCount = 0;
				}
			}

			// Frame times refer to the frame centre, shifted back by the delay and then offset by
			// timeOffset.
			frameDatas[currentFrameIndex].time = frameTime - 0.5f * frameSize / sampleRate * playbackSpeed - playbackToMicDelay * playbackSpeed + timeOffset;
			// Restamps the history backward from the newest frame in exact hop steps, so a delay
			// change moves all past frames together. The walk stops at the oldest slot or an
			// unfilled one, and firstFrameTime ends as the earliest valid time.
			int oldestFrame = (currentFrameIndex + 1) % frameDatas.Length;
			float firstFrameTime = -1f;
			float time = frameDatas[currentFrameIndex].time;
			int n = currentFrameIndex;
			while (n != oldestFrame && frameDatas[n].time >= 0f)
			{
				frameDatas[n].time = time;
				firstFrameTime = time;
				time -= hopSize / sampleRate * playbackSpeed;
				n--;
				if (n == -1)
				{
					n = frameDatas.Length - 1;
				}
			}

			int salienceMode = 2;
			int playbackMode = 0;
			// Mode 2 with the playback frame. If suppression is off, playbackFrameBuffer still
			// holds whatever was copied last.
			salienceAnalyzer.Compute(salience, frameBuffer, frameSize, playbackFrameBuffer, salienceFrequencies, salienceMode, playbackMode, 0);
			float peakPower = salienceAnalyzer.peakSalience * salienceAnalyzer.peakSalience;
			salienceLevelAverage = (1f - decay) * peakPower + decay * salienceLevelAverage;
			salienceLevel = Mathf.Pow(salienceLevelAverage, 0.1667f);
			frameDatas[currentFrameIndex].energy = salienceAnalyzer.frameEnergy;
			frameDatas[currentFrameIndex].peak = salienceAnalyzer.peakSalience;
			frameDatas[currentFrameIndex].brightness = salienceAnalyzer.GetBrightness();
			salienceAnalyzer.GetBandEnergies(ref frameDatas[currentFrameIndex].bandEnergies);

			frameDatas[currentFrameIndex].onsetStrength = 0f;
			// Compares band energies with the frame half a frame length back, which is frameSize /
			// hopSize / 2 = 2 frames with the quarter-frame hop. Only increases are summed, and
			// the sum is divided by the salience level.
			int compareFrame = (currentFrameIndex + frameDatas.Length - frameSize / hopSize / 2) % frameDatas.Length;
			for (int t = 0; t < frameDatas[currentFrameIndex].bandEnergies.Length; t++)
			{
				float increase = frameDatas[currentFrameIndex].bandEnergies[t] - frameDatas[compareFrame].bandEnergies[t];
				if (increase < 0f)
				{
					increase = 0f;
				}
				frameDatas[currentFrameIndex].onsetStrength += increase;
			}
			frameDatas[currentFrameIndex].onsetStrength /= salienceLevel;

			// The 280 bins are the fixed 40-note range from note 39, seven bins per note; their
			// start moves when minMidiNote is below 39. The overall peak bin is searched across
			// all bins, but average and maximum salience use only this range.
			int guitarBinCount = 280;
			int guitarBinStart = (lowestGuitarNote - minMidiNote) * 7;
			int maxBin = 0;
			float maxValue = 0f;
			for (int bin = 0; bin < guitarBinStart; bin++)
			{
				if (maxValue < salience[bin])
				{
					maxValue = salience[bin];
					maxBin = bin;
				}
				frameDatas[currentFrameIndex].salience[bin] = salience[bin];
			}
			float guitarSum = 0f;
			float guitarMax = 0f;
			int guitarMaxBin = 0;
			for (int bin = guitarBinStart; bin < guitarBinCount + guitarBinStart; bin++)
			{
				guitarSum += salience[bin];
				if (guitarMax < salience[bin])
				{
					guitarMax = salience[bin];
					guitarMaxBin = bin;
				}
				frameDatas[currentFrameIndex].salience[bin] = salience[bin];
			}
			if (maxValue < guitarMax)
			{
				maxValue = guitarMax;
				maxBin = guitarMaxBin;
			}
			for (int bin = guitarBinCount + guitarBinStart; bin < salienceBinCount; bin++)
			{
				if (maxValue < salience[bin])
				{
					maxValue = salience[bin];
					maxBin = bin;
				}
				frameDatas[currentFrameIndex].salience[bin] = salience[bin];
			}
			guitarSum /= guitarBinCount;
			// A floor of 0.1 keeps later divisions by maxSalience finite on silent frames.
			if (guitarMax == 0f)
			{
				guitarMax = 0.1f;
			}
			frameDatas[currentFrameIndex].averageSalience = guitarSum;
			frameDatas[currentFrameIndex].maxSalience = guitarMax;
			frameDatas[currentFrameIndex].maxSalienceBin = maxBin;

			int lowBin, highBin;
			float maxIncrease = 0f;
			// The increase per bin is the neighbourhood maximum now minus the neighbourhood
			// maximum in the previous frame. Only the largest positive increase is kept as the
			// frame maximum.
			for (int bin = 0; bin < salienceBinCount; bin++)
			{
				lowBin = bin - peakSearchRadius;
				if (lowBin < 0)
				{
					lowBin = 0;
				}
				highBin = bin + peakSearchRadius;
				if (highBin > salienceBinCount - 1)
				{
					highBin = salienceBinCount - 1;
				}
				float currentMax = 0f;
				float previousMax = 0f;
				for (int neighborBin = lowBin; neighborBin <= highBin; neighborBin++)
				{
					if (currentMax < salience[neighborBin])
					{
						currentMax = salience[neighborBin];
					}
					if (previousMax < previousSalience[neighborBin])
					{
						previousMax = previousSalience[neighborBin];
					}
				}
				frameDatas[currentFrameIndex].salienceIncrease[bin] = currentMax - previousMax;
				if (maxIncrease < currentMax - previousMax)
				{
					maxIncrease = currentMax - previousMax;
				}
			}
			frameDatas[currentFrameIndex].maxSalienceIncrease = maxIncrease;

			// The boost comes after the increase computation, so previousSalience and the note
			// salience hold boosted values.
			if (lowNoteBoostMode > 0)
			{
				ApplyLowNoteBoost(salience, salienceFrequencies);
			}

			int historyOffset;
			// With diffStep 1 this loop does not run; larger values shift the older history slots
			// down by one frame.
			for (int slot = 0; slot < diffStep - 1; slot++)
			{
				Debug.Log("should not be here when using diffStep=1");
				historyOffset = slot * salienceBinCount;
				for (int bin = 0; bin != salienceBinCount; bin++)
				{
					previousSalience[bin + historyOffset] = previousSalience[bin + historyOffset + salienceBinCount];
				}
			}
			historyOffset = (diffStep - 1) * salienceBinCount;
			for (int i = 0; i != salienceBinCount; i++)
			{
				previousSalience[i + historyOffset] = salience[i];
			}

			// Note salience is computed first, then its change against the frame diffStep slots
			// back.
			UpdateNoteSalience(salience);
			int diffFrame = (currentFrameIndex - diffStep + frameDatas.Length) % frameDatas.Length;
			for (int i = 0; i != noteCount; i++)
			{
				frameDatas[currentFrameIndex].noteSalienceDiff[i] = frameDatas[currentFrameIndex].noteSalience[i] - frameDatas[diffFrame].noteSalience[i];
			}

			// The time scope decides which events the current history affects and which are ready.
			// Chord chips and bends are updated for all affected events before any ready event is
			// scored.
			timeScope.UpdateEventsAffectedAndEventsReadyToEvaluate(maxTimingDeviation, exerciseEvents, exerciseEventCount, frameDatas, currentFrameIndex, firstFrameTime, hopSize, sampleRate, playbackSpeed, mode, eventsToEvaluate, maxChordChips);
			UpdateChordChips(oldestFrame, timeScope, mode);
			EvaluateBends(currentFrameIndex, oldestFrame, timeScope, mode);
			timeScope.ResetIterator();
			while (true)
			{
				eventIndex = timeScope.NextEventToEvaluate(mode);
				if (eventIndex == -1)
				{
					break;
				}
				// Dispatch by active string count: several strings make a chord, one makes a
				// single note with or without a bend, and none makes a muted event.
				if (exerciseEvents[eventIndex].activeStringCount > 1)
				{
					EvaluateChordEvent(eventIndex, currentFrameIndex, oldestFrame, mode);
				}
				else if (exerciseEvents[eventIndex].activeStringCount == 1)
				{
					for (int s = 0; s < stringCount; s++)
					{
						if (exerciseEvents[eventIndex].frets[s] != -1 && exerciseEvents[eventIndex].actionTypes[s] != ActionType.none)
						{
							// Loops over all six strings and evaluates each active one.
							if (exerciseEvents[eventIndex].expressions == null || exerciseEvents[eventIndex].expressions[s] == null)
							{
								EvaluateSingleNote(eventIndex, s, currentFrameIndex, oldestFrame, mode);
							}
							else if (exerciseEvents[eventIndex].expressions[s].IsBend())
							{
								EvaluateSingleNoteWithBend(eventIndex, s, currentFrameIndex, oldestFrame, mode);
							}
							else
							{
								Debug.LogError("Unknown expression type " + exerciseEvents[eventIndex].expressions[s].type + ". Not evaluating at all.");
								exerciseEvents[eventIndex].ResetEvaluation();
							}
						}
					}
				}
				else if (exerciseEvents[eventIndex].activeStringCount == 0)
				{
					EvaluateMutedEvent(eventIndex, currentFrameIndex, oldestFrame, mode);
				}

				// Events are marked evaluated whatever the outcome.
				if (mode == EvaluationMode.waitForNote)
				{
					exerciseEvents[eventIndex].evaluated = true;
				}
				if (mode == EvaluationMode.performingExercise)
				{
					UpdateInputLevelState(eventIndex);
					exerciseEvents[eventIndex].evaluated = true;
					// The histogram bin is the first bound above the deviation, and the last bin
					// holds everything at or above 0.09 s. A deviation of 0.02 s lands in bin 6.
					float deviation = exerciseEvents[eventIndex].hitTime - exerciseEvents[eventIndex].time;
					int bin = 0;
					bool counted = false;
					while (!counted)
					{
						if (bin == timingDeviationHistogram.Length - 1 || deviation < timingDeviationBinBounds[bin])
						{
							timingDeviationHistogram[bin]++;
							counted = true;
						}
						bin++;
					}
					// Pitch deviation feeds the tuning estimate only for plain single notes whose
					// predecessor also has no expressions. A flag tells it whether the same note
					// repeats.
					if (exerciseEvents[eventIndex].activeStringCount == 1 && exerciseEvents[eventIndex].expressions == null)
					{
						if (eventIndex == 0 || exerciseEvents[eventIndex - 1].expressions == null)
						{
							int activeString = exerciseEvents[eventIndex].GetActiveString();
							int note = exerciseEvents[eventIndex].frets[activeString] + openStringNotes[activeString];
							bool sameAsPrevious = eventIndex > 0 && note == exerciseEvents[eventIndex - 1].frets[activeString] + openStringNotes[activeString];
							bool accurate = exerciseEvents[eventIndex].accuracy >= noteAccuratePercentageThreshold;
							stringTuningEstimator.StorePitchDeviationForSingleNote(activeString, accurate, exerciseEvents[eventIndex].pitchDeviation, sameAsPrevious);
						}
					}
				}
			}
			currentFrameIndex = (currentFrameIndex + 1) % frameDatas.Length;
		}

		/// <summary>
		/// Walks back from startFrame and returns the earliest frame at or
		/// after the given time.
		/// </summary>
		private int FindEarliestFrameAfter(int startFrame, int stopFrame, float time)
		{
			// Returns startFrame itself when it is already earlier than time. The walk also stops
			// at stopFrame and at unfilled slots.
			int index = startFrame;
			int result = startFrame;
			while (frameDatas[index].time >= time && index != stopFrame && frameDatas[index].time >= 0f)
			{
				result = index;
				index--;
				if (index == -1)
				{
					index = frameDatas.Length - 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Finds the onset frame of an event and computes brightness,
		/// note contrast and clarity features after it.
		/// </summary>
		private void ComputeFrameFeatures(int eventIndex, int currentFrame, int oldestFrame, EvaluationMode mode, out int onsetFrame, out float onsetStrength, out float brightnessRatio, out float noteContrast, out float clarity, out bool rejectOnset)
		{
			onsetFrame = currentFrame;
			onsetStrength = 0f;
			rejectOnset = false;
			int index = currentFrame;
			if (mode == EvaluationMode.performingExercise)
			{
				// Search window: up to maxTimingDeviation on each side, narrowed to half the gap
				// to the neighbouring event, except that a zero gap (a simultaneous event) keeps
				// the full width. With 0.1 s allowed and the previous event 0.12 s earlier, the
				// window before is 0.06 s.
				float halfGap;
				if (eventIndex == 0)
				{
					halfGap = maxTimingDeviation;
				}
				else
				{
					halfGap = 0.5f * (exerciseEvents[eventIndex].time - exerciseEvents[eventIndex - 1].time);
				}
				float windowBefore;
				if (maxTimingDeviation < halfGap || halfGap == 0f)
				{
					windowBefore = maxTimingDeviation;
				}
				else
				{
					windowBefore = halfGap;
				}
				int firstFrame = FindEarliestFrameAfter(currentFrame, oldestFrame, exerciseEvents[eventIndex].time - windowBefore);
				onsetFrame = firstFrame;
				if (eventIndex == exerciseEventCount - 1)
				{
					halfGap = maxTimingDeviation;
				}
				else
				{
					halfGap = 0.5f * (exerciseEvents[eventIndex + 1].time - exerciseEvents[eventIndex].time);
				}
				float windowAfter;
				if (maxTimingDeviation < halfGap || halfGap == 0f)
				{
					windowAfter = maxTimingDeviation;
				}
				else
				{
					windowAfter = halfGap;
				}
				index = firstFrame;
				// The onset is the frame with the largest onset strength in the window; if none is
				// positive, the window's first frame is kept.
				while (frameDatas[index].time <= exerciseEvents[eventIndex].time + windowAfter && index != oldestFrame)
				{
					if (onsetStrength < frameDatas[index].onsetStrength)
					{
						onsetStrength = frameDatas[index].onsetStrength;
						onsetFrame = index;
					}
					index++;
					if (index == frameDatas.Length)
					{
						index = 0;
					}
				}
			}
			else if (mode == EvaluationMode.waitForNote)
			{
				// In waitForNote mode the onset is the earliest frame of the last 0.2 s. It is
				// rejected if a hit was accepted within minFramesBetweenHits frames.
				onsetFrame = FindEarliestFrameAfter(currentFrame, oldestFrame, frameDatas[currentFrame].time - 0.2f);
				onsetStrength = frameDatas[onsetFrame].onsetStrength;
				rejectOnset = mode == EvaluationMode.waitForNote && framesSinceHit < minFramesBetweenHits;
			}
			else
			{
				Debug.LogWarning("Unknown evaluation mode");
			}

			// Over up to eight frames within 0.2 s after the onset: maxBrightness is the largest
			// of the first four, laterBrightness the smallest of steps 4 to 7, and clarity the
			// mean peak-to-energy ratio of the first four. With fewer than five frames,
			// laterBrightness stays -1.
			float maxBrightness = frameDatas[onsetFrame].brightness;
			float laterBrightness = -1f;
			clarity = 0f;
			int clarityCount = 0;
			index = onsetFrame;
			int step = 0;
			while (frameDatas[index].time <= frameDatas[onsetFrame].time + 0.2f && index != oldestFrame && step < 8)
			{
				if (maxBrightness < frameDatas[index].brightness && step < 4)
				{
					maxBrightness = frameDatas[index].brightness;
				}
				if (laterBrightness > frameDatas[index].brightness || step == 4)
				{
					if (step >= 4)
					{
						laterBrightness = frameDatas[index].brightness;
					}
				}
				if (step < 4)
				{
					clarity = clarity + frameDatas[index].peak / (frameDatas[index].energy + eps);
					clarityCount++;
				}
				step++;
				index++;
				if (index == frameDatas.Length)
				{
					index = 0;
				}
			}
			brightnessRatio = maxBrightness / (laterBrightness + eps);
			clarity = clarity / clarityCount;

			// Contrast is measured over the fixed 40-note range, offset into the current note
			// range, so that range must start at or below note 39 and reach note 78.
			int noteOffset = lowestGuitarNote - minMidiNote;
			if (minMidiNote > lowestGuitarNote || minMidiNote + noteCount < 79)
			{
				Debug.LogError("Illegal minNote or noteCount.");
			}
			if (summedNoteSalience == null || summedNoteSalience.Length != noteRange)
			{
				summedNoteSalience = new float[noteRange];
			}
			for (int s = 0; s < noteRange; s++)
			{
				summedNoteSalience[s] = 0f;
			}
			index = onsetFrame;
			while (frameDatas[index].time <= frameDatas[onsetFrame].time + 0.2f && index != oldestFrame)
			{
				for (int t = 0; t < noteRange; t++)
				{
					summedNoteSalience[t] += frameDatas[index].noteSalience[t + noteOffset];
				}
				index++;
				if (index == frameDatas.Length)
				{
					index = 0;
				}
			}
			int smoothingLength = 5;
			int smoothingPasses = 3;
			// Contrast compares the summed note salience with its smoothed version. A single note
			// standing out makes the largest excess a big share of the largest value, so the
			// contrast is low. A flat or smooth spectrum gives a contrast near 1.
			SmoothSpectrum(summedNoteSalience, 0, summedNoteSalience.Length - 1, ref smoothedNoteSalience, smoothingLength, smoothingPasses);
			float maxExcess = 0f;
			float maxNoteValue = 0f;
			for (int y = 0; y < summedNoteSalience.Length; y++)
			{
				float excess = summedNoteSalience[y] - smoothedNoteSalience[y];
				maxExcess = Mathf.Max(maxExcess, excess);
				maxNoteValue = Mathf.Max(maxNoteValue, summedNoteSalience[y]);
			}
			noteContrast = 1f - maxExcess / maxNoteValue;
		}

		/// <summary>
		/// Evaluates an event in which no string is fretted or picked.
		/// </summary>
		private void EvaluateMutedEvent(int eventIndex, int currentFrame, int oldestFrame, EvaluationMode mode)
		{
			exerciseEvents[eventIndex].ResetEvaluation();
			int onsetFrame = 0;
			float onsetStrength = 0f;
			float brightnessRatio = 0f;
			float clarity = 0f;
			float noteContrast = 0f;
			bool rejectOnset = false;
			ComputeFrameFeatures(eventIndex, currentFrame, oldestFrame, mode, out onsetFrame, out onsetStrength, out brightnessRatio, out noteContrast, out clarity, out rejectOnset);
			// All four table thresholds must pass: onset strength, brightness ratio and note
			// contrast at or above their minimums, and clarity strictly above its minimum.
			float minOnsetStrength = EvaluatorParameters.mutedEventThresholds[0];
			float minBrightnessRatio = EvaluatorParameters.mutedEventThresholds[1];
			float minNoteContrast = EvaluatorParameters.mutedEventThresholds[2];
			float minClarity = EvaluatorParameters.mutedEventThresholds[3];
			exerciseEvents[eventIndex].signalClarity = clarity;
			if (onsetStrength >= minOnsetStrength && brightnessRatio >= minBrightnessRatio && noteContrast >= minNoteContrast && clarity > minClarity && !rejectOnset)
			{
				// A hit gets full accuracy, timed at the onset frame.
				exerciseEvents[eventIndex].hitTime = frameDatas[onsetFrame].time;
				exerciseEvents[eventIndex].accuracy = MaxPercentage;
				exerciseEvents[eventIndex].onsetStrength = onsetStrength;
				framesSinceHit = 0;
				exerciseEvents[eventIndex].mistakeInfo = 0;
			}
			else
			{
				exerciseEvents[eventIndex].mistakeInfo = ExerciseEvent.unknownMistake;
			}
		}

		/// <summary>
		/// Smooths input[begIndex..endIndex] with repeated moving averages
		/// of odd length convLen.
		/// </summary>
		private void SmoothSpectrum(float[] input, int begIndex, int endIndex, ref float[] output, int convLen, int passes)
		{
			if (convLen % 2 != 1)
			{
				Debug.LogError("Use odd convLen");
			}
			if (endIndex >= input.Length || begIndex < 0 || begIndex > endIndex)
			{
				Debug.LogError("begIndex or endIndex is illegal.");
			}
			// Values and weights are padded with zeros on both sides, enough for all passes, and
			// smoothed with the same box sums. Dividing values by weights at the end averages only
			// over real entries, so the edges are not pulled toward zero. Example: 40 values,
			// length 5 and 3 passes give padding 6 and arrays of 52.
			int length = endIndex - begIndex + 1;
			int halfLength = (convLen - 1) / 2;
			int padding = halfLength * passes;
			if (smoothingValues == null || smoothingValues.Length != 2 * padding + length)
			{
				smoothingValues = new float[2 * padding + length];
				smoothingWeights = new float[2 * padding + length];
				smoothingSums = new float[2 * padding + length];
			}
			for (int g = 0; g < length; g++)
			{
				smoothingValues[padding + g] = input[begIndex + g];
				smoothingWeights[padding + g] = 1f;
			}
			for (int h = 0; h < padding; h++)
			{
				smoothingValues[h] = 0f;
				smoothingWeights[h] = 0f;
				smoothingValues[padding + length + h] = 0f;
				smoothingWeights[padding + length + h] = 0f;
			}
			for (int i = 0; i < passes; i++)
			{
				// Prefix sums turn each box sum into the difference of two sums: for length 5,
				// entry n becomes the sum of entries n-2 to n+2. Three such passes combine into a
				// 13-wide kernel.
				smoothingSums[0] = smoothingValues[0];
				for (int k = 1; k < smoothingValues.Length; k++)
				{
					smoothingSums[k] = smoothingSums[k - 1] + smoothingValues[k];
				}
				for (int n = 1 + halfLength; n < smoothingValues.Length - halfLength; n++)
				{
					smoothingValues[n] = smoothingSums[n + halfLength] - smoothingSums[n - halfLength - 1];
				}
				smoothingSums[0] = smoothingWeights[0];
				for (int p = 1; p < smoothingWeights.Length; p++)
				{
					smoothingSums[p] = smoothingSums[p - 1] + smoothingWeights[p];
				}
				for (int q = 1 + halfLength; q < smoothingWeights.Length - halfLength; q++)
				{
					smoothingWeights[q] = smoothingSums[q + halfLength] - smoothingSums[q - halfLength - 1];
				}
			}
			// output is replaced when it is missing or the wrong size, which is why it is passed
			// by ref.
			if (output == null || output.Length != length)
			{
				output = new float[length];
			}
			for (int r = 0; r < output.Length; r++)
			{
				output[r] = smoothingValues[r + padding] / smoothingWeights[r + padding];
			}
		}

		private void EvaluateSingleNoteWithBend(int eventIndex, int stringIndex, int currentFrame, int oldestFrame, EvaluationMode mode)
		{
			// The bend evaluator must already have scored this expression in EvaluateBends during
			// the same frame.
			if (exerciseEvents[eventIndex].expressions == null || exerciseEvents[eventIndex].expressions[stringIndex] == null || !exerciseEvents[eventIndex].expressions[stringIndex].evaluated)
			{
				Debug.LogError("evaluateSingleNoteWithBend: expression should have been evaluated by now.");
				return;
			}
			// Only the bend accuracy counts. At or above the accurate threshold the event gets
			// full accuracy; otherwise the string accuracy is zeroed, and a mistake is recorded
			// unless one is already set.
			bool rejectOnset = mode == EvaluationMode.waitForNote && framesSinceHit < minFramesBetweenHits;
			if (exerciseEvents[eventIndex].expressions[stringIndex].accuracy >= noteAccuratePercentageThreshold && !rejectOnset)
			{
				exerciseEvents[eventIndex].accuracy = MaxPercentage;
				framesSinceHit = 0;
				exerciseEvents[eventIndex].mistakeInfo = 0;
			}
			else
			{
				exerciseEvents[eventIndex].stringAccuracies[stringIndex] = 0f;
				if (exerciseEvents[eventIndex].mistakeInfo == 0)
				{
					exerciseEvents[eventIndex].mistakeInfo = ExerciseEvent.unknownMistake;
				}
			}
		}

		/// <summary>
		/// Evaluates a single note played on the given string.
		/// </summary>
		private void EvaluateSingleNote(int eventIndex, int stringIndex, int currentFrame, int oldestFrame, EvaluationMode mode)
		{
			// Clears any previous result, so the accuracy keeps its reset value unless a hit is
			// accepted below.
			exerciseEvents[eventIndex].ResetEvaluation();
			sbyte note = (sbyte)(exerciseEvents[eventIndex].frets[stringIndex] + openStringNotes[stringIndex]);
			int parameterSet = 0;
			// Thresholds come from four blocks of six per-string values: minimum score, onset,
			// onset ratio and clarity.
			float minScore = EvaluatorParameters.singleNoteThresholds[parameterSet, stringIndex + stringCount * 0];
			float minOnset = EvaluatorParameters.singleNoteThresholds[parameterSet, stringIndex + stringCount * 1];
			float minOnsetRatio = EvaluatorParameters.singleNoteThresholds[parameterSet, stringIndex + stringCount * 2];
			float minClarity = EvaluatorParameters.singleNoteThresholds[parameterSet, stringIndex + stringCount * 3];
			float halfGap;
			if (eventIndex == 0)
			{
				halfGap = maxTimingDeviation;
			}
			else
			{
				halfGap = 0.5f * (exerciseEvents[eventIndex].time - exerciseEvents[eventIndex - 1].time);
			}
			float windowBefore;
			if (maxTimingDeviation < halfGap || halfGap == 0f)
			{
				windowBefore = maxTimingDeviation;
			}
			else
			{
				windowBefore = halfGap;
			}
			// Same window rule as ComputeFrameFeatures: at most maxTimingDeviation, narrowed to
			// half the gap to the previous event unless that gap is zero.
			int firstFrame = FindEarliestFrameAfter(currentFrame, oldestFrame, exerciseEvents[eventIndex].time - windowBefore);
			int index = 0;
			int onsetFrame = firstFrame;
			bool rejectOnset = false;
			if (mode == EvaluationMode.performingExercise)
			{
				if (eventIndex == exerciseEventCount - 1)
				{
					halfGap = maxTimingDeviation;
				}
				else
				{
					halfGap = 0.5f * (exerciseEvents[eventIndex + 1].time - exerciseEvents[eventIndex].time);
				}
				float windowAfter;
				if (maxTimingDeviation < halfGap || halfGap == 0f)
				{
					windowAfter = maxTimingDeviation;
				}
				else
				{
					windowAfter = halfGap;
				}
				float bestOnset = 0f;
				index = firstFrame;
				// The onset frame is the one where this note's salience rises most relative to
				// micLevel, counting only frames where that rise is at least minOnsetRatio of the
				// frame's largest bin increase. If no frame qualifies, the window's first frame is
				// kept.
				while (frameDatas[index].time <= exerciseEvents[eventIndex].time + windowAfter && index != oldestFrame)
				{
					float onset = frameDatas[index].noteSalienceDiff[note - minMidiNote] / micLevel;
					float onsetRatio = frameDatas[index].noteSalienceDiff[note - minMidiNote] / frameDatas[index].maxSalienceIncrease;
					if (bestOnset < onset && onsetRatio >= minOnsetRatio)
					{
						bestOnset = onset;
						onsetFrame = index;
					}
					index++;
					if (index == frameDatas.Length)
					{
						index = 0;
					}
				}
			}
			else if (mode == EvaluationMode.waitForNote)
			{
				// In waitForNote mode the onset is the earliest frame of the last 0.08 s.
				onsetFrame = FindEarliestFrameAfter(currentFrame, oldestFrame, frameDatas[currentFrame].time - 0.08f);
				rejectOnset = mode == EvaluationMode.waitForNote && framesSinceHit < minFramesBetweenHits;
			}
			else
			{
				Debug.LogWarning("Unknown evaluation mode");
			}

			int chordType = exerciseEvents[eventIndex].chordTypeId;
			// Weights take 30 entries per chord type, as five blocks of six strings: note salience
			// (scaled by weightScale plus weightOffset), average salience, bias, neighbour excess
			// and the allowed second-neighbour excess.
			float salienceWeight = weightOffset + weightScale * EvaluatorParameters.singleNoteWeights[stringIndex + 30 * chordType];
			float averageWeight = EvaluatorParameters.singleNoteWeights[stringIndex + 1 * stringCount + 30 * chordType];
			float biasWeight = EvaluatorParameters.singleNoteWeights[stringIndex + 2 * stringCount + 30 * chordType];
			float neighborWeight = EvaluatorParameters.singleNoteWeights[stringIndex + 3 * stringCount + 30 * chordType];
			float maxSecondNeighborExcess = EvaluatorParameters.singleNoteWeights[stringIndex + 4 * stringCount + 30 * chordType];
			int tuningBufferLength = stringTuningEstimator.inputBuffer.Length;
			stringTuningEstimator.ClearInputBuffer();
			float maxSalienceSum = 0f;
			// Tuning data is gathered only in performingExercise mode, for notes strictly inside
			// the range, with no expressions on this or the previous event. For each frame it sums
			// the salience bins centred on the note's bin.
			bool collectTuning = note > minMidiNote && note < minMidiNote + noteCount - 1 && mode == EvaluationMode.performingExercise
				&& exerciseEvents[eventIndex].expressions == null && (eventIndex == 0 || exerciseEvents[eventIndex - 1].expressions == null);
			float noteSalience = 0f;
			float averageSalience = 0f;
			float neighborBelow = 0f;
			float neighborAbove = 0f;
			float secondNeighborBelow = 0f;
			float secondNeighborAbove = 0f;
			float clarity = 0f;
			float peakSum = 0f;
			int frameCount = 0;
			index = onsetFrame;
			// Features are averaged over the frames within 0.08 s from the onset, each divided by
			// that frame's maximum salience in the guitar range.
			while (frameDatas[index].time <= frameDatas[onsetFrame].time + 0.08f && index != oldestFrame)
			{
				if (collectTuning)
				{
					int start = noteSalienceBins[note - minMidiNote] - (tuningBufferLength - 1) / 2;
					for (int i = 0; i < tuningBufferLength; i++)
					{
						stringTuningEstimator.inputBuffer[i] += frameDatas[index].salience[start + i];
					}
					maxSalienceSum += frameDatas[index].maxSalience;
				}
				noteSalience += frameDatas[index].noteSalience[note - minMidiNote] / frameDatas[index].maxSalience;
				averageSalience += frameDatas[index].averageSalience / frameDatas[index].maxSalience;
				if (note - 1 - minMidiNote >= 0)
				{
					neighborBelow += frameDatas[index].noteSalience[note - 1 - minMidiNote] / frameDatas[index].maxSalience;
				}
				if (note + 1 - minMidiNote < noteCount)
				{
					neighborAbove += frameDatas[index].noteSalience[note + 1 - minMidiNote] / frameDatas[index].maxSalience;
				}
				if (note - 2 - minMidiNote >= 0)
				{
					secondNeighborBelow += frameDatas[index].noteSalience[note - 2 - minMidiNote] / frameDatas[index].maxSalience;
				}
				if (note + 2 - minMidiNote < noteCount)
				{
					secondNeighborAbove += frameDatas[index].noteSalience[note + 2 - minMidiNote] / frameDatas[index].maxSalience;
				}
				clarity += frameDatas[index].peak / (frameDatas[index].energy + eps);
				peakSum += frameDatas[index].peak;
				frameCount++;
				index++;
				if (index == frameDatas.Length)
				{
					index = 0;
				}
			}
			noteSalience /= frameCount;
			averageSalience /= frameCount;
			float neighbor = Mathf.Max(neighborBelow, neighborAbove);
			neighbor /= frameCount;
			float secondNeighbor = Mathf.Max(secondNeighborBelow, secondNeighborAbove);
			secondNeighbor /= frameCount;
			clarity /= frameCount;
			peakSum /= frameCount;
			// The neighbour term is how far the stronger adjacent semitone exceeds the note, never
			// negative. The second-neighbour difference may be negative and is only compared with
			// its limit.
			neighbor -= noteSalience;
			if (neighbor < 0f)
			{
				neighbor = 0f;
			}
			secondNeighbor -= noteSalience;
			// Linear score clamped to 0..100. For instance, weights 80, -20, 10 and -50 with note
			// salience 0.9, average 0.2 and neighbour excess 0.1 give 72 - 4 + 10 - 5 = 73.
			float score = salienceWeight * noteSalience + averageWeight * averageSalience + biasWeight * 1f + neighborWeight * neighbor;
			if (score < 0f)
			{
				score = 0f;
			}
			if (score > MaxPercentage)
			{
				score = MaxPercentage;
			}
			float onsetValue = frameDatas[onsetFrame].noteSalienceDiff[note - minMidiNote] / micLevel;
			float onsetRatioValue = frameDatas[onsetFrame].noteSalienceDiff[note - minMidiNote] / frameDatas[onsetFrame].maxSalienceIncrease;
			exerciseEvents[eventIndex].pitchDeviation = 0f;
			exerciseEvents[eventIndex].signalClarity = clarity;
			// Accepted when the score passes the per-string minimum in performingExercise mode or
			// 70 in any mode, the onset test passes or is waived, clarity exceeds its minimum, and
			// the second neighbour stays within its limit.
			if (((mode == EvaluationMode.performingExercise && score >= minScore) || score >= noteAccuratePercentageThreshold)
				&& (acceptWithoutOnset || (!rejectOnset && onsetValue > minOnset && onsetRatioValue > minOnsetRatio))
				&& clarity > minClarity && secondNeighbor <= maxSecondNeighborExcess)
			{
				exerciseEvents[eventIndex].hitTime = frameDatas[onsetFrame].time;
				exerciseEvents[eventIndex].stringHitTimes[stringIndex] = frameDatas[onsetFrame].time;
				exerciseEvents[eventIndex].accuracy = score;
				exerciseEvents[eventIndex].stringAccuracies[stringIndex] = score;
				exerciseEvents[eventIndex].mistakeInfo = 0;
				exerciseEvents[eventIndex].onsetStrength = onsetRatioValue;
				exerciseEvents[eventIndex].stringOnsetStrengths[stringIndex] = onsetRatioValue;
				framesSinceHit = 0;
				if (collectTuning)
				{
					bool isHit = true;
					stringTuningEstimator.AggregateInputBufferIntoFineTuningData(stringIndex, maxSalienceSum, isHit, exerciseEvents[eventIndex].signalClarity);
				}
			}

			// For a result below the accurate threshold, the played note is estimated. The frame
			// with the largest salience increase within min(windowAfter, 0.1 s) of the expected
			// time is found, moved one frame later, and its strongest note is taken.
			if (mode == EvaluationMode.performingExercise && exerciseEvents[eventIndex].accuracy < noteAccuratePercentageThreshold)
			{
				if (eventIndex == exerciseEventCount - 1)
				{
					halfGap = maxTimingDeviation;
				}
				else
				{
					halfGap = 0.5f * (exerciseEvents[eventIndex + 1].time - exerciseEvents[eventIndex].time);
				}
				float windowAfter;
				if (maxTimingDeviation < halfGap || halfGap == 0f)
				{
					windowAfter = maxTimingDeviation;
				}
				else
				{
					windowAfter = halfGap;
				}
				float searchWindow;
				if (windowAfter > 0.1f)
				{
					searchWindow = 0.1f;
				}
				else
				{
					searchWindow = windowAfter;
				}
				onsetFrame = firstFrame;
				float maxValue = 0f;
				index = firstFrame;
				while (frameDatas[index].time <= exerciseEvents[eventIndex].time + searchWindow && index != oldestFrame)
				{
					if (maxValue < frameDatas[index].maxSalienceIncrease)
					{
						maxValue = frameDatas[index].maxSalienceIncrease;
						onsetFrame = index;
					}
					index++;
					if (index == frameDatas.Length)
					{
						index = 0;
					}
				}
				int skipped = 0;
				index = onsetFrame;
				// The loop runs at most twice: the first pass keeps the peak frame and the second
				// moves to the next frame, unless the oldest slot is reached.
				while (index != oldestFrame && skipped < 2)
				{
					onsetFrame = index;
					skipped++;
					index++;
					if (index == frameDatas.Length)
					{
						index = 0;
					}
				}
				int detectedNote = 0;
				maxValue = 0f;
				for (int i = 0; i < noteCount; i++)
				{
					if (maxValue < frameDatas[onsetFrame].noteSalience[i])
					{
						maxValue = frameDatas[onsetFrame].noteSalience[i];
						detectedNote = i;
					}
				}
				// mistakeInfo holds the semitone difference from the expected note, e.g. +2 when
				// the note two semitones above sounded strongest. A difference of 0 is turned into
				// unknownMistake below.
				exerciseEvents[eventIndex].mistakeInfo = (sbyte)(detectedNote + minMidiNote - note);
				if (exerciseEvents[eventIndex].expressions == null)
				{
					if (eventIndex == 0 || exerciseEvents[eventIndex - 1].expressions == null)
					{
						// Pitch deviation in semitones, from the difference between the frame's
						// overall peak bin and the note's bin: three bins give about 0.43.
						exerciseEvents[eventIndex].pitchDeviation = (frameDatas[onsetFrame].maxSalienceBin - noteSalienceBins[note - minMidiNote]) / 7f;
					}
				}
			}
			if (mode == EvaluationMode.performingExercise && exerciseEvents[eventIndex].accuracy < noteAccuratePercentageThreshold && exerciseEvents[eventIndex].mistakeInfo == 0)
			{
				exerciseEvents[eventIndex].mistakeInfo = ExerciseEvent.unknownMistake;
			}
		}

		/// <summary>
		/// Evaluates a chord event played on several strings.
		/// </summary>
		private void EvaluateChordEvent(int eventIndex, int currentFrame, int oldestFrame, EvaluationMode mode)
		{
			exerciseEvents[eventIndex].ResetEvaluation();
			FretsToMidi(exerciseEvents[eventIndex].frets, openStringNotes, chordMidiNotes);
			string chordKey = exerciseEvents[eventIndex].chordKey;
			// Finds the chip row that UpdateChordChips assigned to this chord key in the current
			// frame. If the key is absent, the last row is used and a warning is logged.
			int chipRow = 0;
			while (chipRow != maxChordChips && !frameDatas[currentFrame].chordKeys[chipRow].Equals(chordKey, StringComparison.Ordinal))
			{
				chipRow++;
			}
			if (chipRow == maxChordChips)
			{
				Debug.LogWarning("Error (evaluateChordEvent): did not find chordChip!");
				chipRow = maxChordChips - 1;
			}
			int chordType = exerciseEvents[eventIndex].chordTypeId;
			int parameterSet = 0;
			if (chordType < 0 || useSymbolicChordAlternatives)
			{
				int alternativeCount;
				ChordType detectedType, baseType;
				SymbolicChordProcessing.GetAlternativeFrets(exerciseEvents[eventIndex].frets, openStringNotes, 5, ref symbolicAlternativeFrets, out alternativeCount, out detectedType, out baseType);
			}
			// GetChordParameters overwrites this for each string, and the value from the last
			// string is used.
			float globalPenalty = 0f;
			for (int p = 0; p != stringCount; p++)
			{
				for (int q = 0; q < 5; q++)
				{
					if (chordType < 0 || useSymbolicChordAlternatives)
					{
						alternativeFrets[p + stringCount * q] = symbolicAlternativeFrets[p + stringCount * q];
					}
					else
					{
						// Table alternatives are frets for standard tuning, shifted to the current
						// tuning. A table fret of 3 on a string tuned two semitones lower becomes
						// 5. Negative results mean the note is unplayable and become -1.
						alternativeFrets[p + stringCount * q] = (sbyte)(EvaluatorParameters.chordAlternativeFrets[p + q * stringCount + 5 * stringCount * chordType] - openStringNotes[p] + standardOpenStringNotes[p]);
						if (alternativeFrets[p + stringCount * q] < 0)
						{
							alternativeFrets[p + stringCount * q] = -1;
						}
					}
				}
			}

			float halfGap;
			if (eventIndex == 0)
			{
				halfGap = maxTimingDeviation;
			}
			else
			{
				halfGap = 0.5f * (exerciseEvents[eventIndex].time - exerciseEvents[eventIndex - 1].time);
			}
			float windowBefore;
			if (maxTimingDeviation < halfGap || halfGap == 0f)
			{
				windowBefore = maxTimingDeviation;
			}
			else
			{
				windowBefore = halfGap;
			}
			if (eventIndex == exerciseEventCount - 1)
			{
				halfGap = maxTimingDeviation;
			}
			else
			{
				halfGap = 0.5f * (exerciseEvents[eventIndex + 1].time - exerciseEvents[eventIndex].time);
			}
			float windowAfter;
			if (maxTimingDeviation < halfGap || halfGap == 0f)
			{
				windowAfter = maxTimingDeviation;
			}
			else
			{
				windowAfter = halfGap;
			}

			int onsetFrame = currentFrame;
			float onset = 0f;
			bool rejectOnset = false;
			if (mode == EvaluationMode.performingExercise)
			{
				// The onset is the frame with the largest chord onset of this row inside the
				// event's window.
				int firstFrame = FindEarliestFrameAfter(currentFrame, oldestFrame, exerciseEvents[eventIndex].time - windowBefore);
				int index = firstFrame;
				while (frameDatas[index].time <= exerciseEvents[eventIndex].time + windowAfter && index != oldestFrame)
				{
					if (onset < frameDatas[index].chordOnset[chipRow])
					{
						onset = frameDatas[index].chordOnset[chipRow];
						onsetFrame = index;
					}
					index++;
					if (index == frameDatas.Length)
					{
						index = 0;
					}
				}
			}
			else if (mode == EvaluationMode.waitForNote)
			{
				// In waitForNote mode the candidate is the earliest frame within the last 0.2 s
				// plus windowAfter. It is rejected if any frame within windowBefore before it or
				// windowAfter after it has a larger chord onset, or if a hit was accepted too
				// recently.
				onsetFrame = FindEarliestFrameAfter(currentFrame, oldestFrame, frameDatas[currentFrame].time - 0.2f - windowAfter);
				onset = frameDatas[onsetFrame].chordOnset[chipRow];
				int index = onsetFrame;
				while (frameDatas[index].time >= frameDatas[onsetFrame].time - windowBefore && index != oldestFrame && frameDatas[index].time >= 0f)
				{
					if (onset < frameDatas[index].chordOnset[chipRow])
					{
						rejectOnset = true;
					}
					index--;
					if (index == -1)
					{
						index = frameDatas.Length - 1;
					}
				}
				index = onsetFrame;
				while (frameDatas[index].time <= frameDatas[onsetFrame].time + windowAfter && index != oldestFrame)
				{
					if (onset < frameDatas[index].chordOnset[chipRow])
					{
						rejectOnset = true;
					}
					index++;
					if (index == frameDatas.Length)
					{
						index = 0;
					}
				}
				if (mode == EvaluationMode.waitForNote && framesSinceHit < minFramesBetweenHits)
				{
					rejectOnset = true;
				}
			}
			else
			{
				Debug.LogWarning("Unknown evaluation mode");
			}

			// Chord evaluation mode comes from the tables for the type, and is 0 when the type
			// lies outside them.
			int evaluationMode = 0;
			if (chordType >= 0 && chordType < EvaluatorParameters.chordEvaluationModes.Length)
			{
				evaluationMode = EvaluatorParameters.chordEvaluationModes[chordType];
			}
			if (chordType < 0 && -chordType < EvaluatorParameters.negativeChordEvaluationModes.Length)
			{
				evaluationMode = EvaluatorParameters.negativeChordEvaluationModes[-chordType];
			}
			// Mode 3 maps each alternative to the string it would sound on, then collects the
			// lowest penalty per mapped string.
			if (evaluationMode == 3)
			{
				SymbolicChordProcessing.MapAlternativesToStrings(exerciseEvents[eventIndex].chordInfo, alternativeFrets, openStringNotes, ref alternativeStringMap);
				for (int i = 0; i < stringCount; i++)
				{
					stringPenalties[i] = 0f;
				}
			}

			float totalScore = 0f;
			float averageSalience = 0f;
			float clarity = 0f;
			float peakSum = 0f;
			sbyte stringBit = 1;
			sbyte failedStrings = 0;
			// For each string: its weights, its salience in the chip row when fretted, and each
			// alternative's salience, all averaged over frames within 0.2 s of the onset.
			// Frame-wide averages are taken once, on string 0.
			for (int s = 0; s < stringCount; s++)
			{
				float stringWeight, penaltyWeight, noteWeight, averageWeight, bias, alternativeWeight, penaltyNoteWeight, penaltyAverageWeight, penaltyBias, penaltyAlternativeWeight;
				GetChordParameters(parameterSet, chordType, s, out stringWeight, out penaltyWeight, out globalPenalty, out noteWeight, out averageWeight, out bias, out alternativeWeight, out penaltyNoteWeight, out penaltyAverageWeight, out penaltyBias, out penaltyAlternativeWeight);
				penaltyWeights[s] = penaltyWeight;
				float stringSalience = 0f;
				for (int i = 0; i < 5; i++)
				{
					alternativeAmounts[i] = 0f;
				}
				int frameCount = 0;
				int index = onsetFrame;
				while (frameDatas[index].time <= frameDatas[onsetFrame].time + 0.2f && index != oldestFrame)
				{
					float relativeAverage = frameDatas[index].averageSalience / frameDatas[index].maxSalience;
					if (s == 0)
					{
						averageSalience += relativeAverage;
						clarity += frameDatas[index].peak / (frameDatas[index].energy + eps);
						peakSum += frameDatas[index].peak;
					}
					if (exerciseEvents[eventIndex].frets[s] != -1)
					{
						stringSalience += frameDatas[index].chordStringSalience[s + stringCount * chipRow];
					}
					for (int i = 0; i < 5; i++)
					{
						alternativeAmounts[i] += frameDatas[index].chordAlternativeSalience[i][s + stringCount * chipRow];
					}
					frameCount++;
					index++;
					if (index == frameDatas.Length)
					{
						index = 0;
					}
				}
				stringSalience /= frameCount;
				if (s == 0)
				{
					averageSalience /= frameCount;
					clarity /= frameCount;
					peakSum /= frameCount;
				}
				float maxAlternative = 0f;
				for (int i = 0; i < 5; i++)
				{
					if (maxAlternative < alternativeAmounts[i])
					{
						maxAlternative = alternativeAmounts[i];
					}
				}
				maxAlternative /= frameCount;

				float penalty = penaltyNoteWeight * stringSalience + penaltyAverageWeight * averageSalience + penaltyBias + penaltyAlternativeWeight * maxAlternative;
				// Modes 0, 1 and 4 clamp the penalty to -100..0.
				if (evaluationMode <= 1 || evaluationMode == 4)
				{
					if (penalty < -100f)
					{
						penalty = -100f;
					}
					if (penalty > 0f)
					{
						penalty = 0f;
					}
					stringPenalties[s] = penalty;
				}
				else if (evaluationMode == 2)
				{
					// Mode 2 maps the penalty through tanh, (e^2x - 1)/(e^2x + 1). stringPenalties
					// keeps the tanh value, while the local penalty becomes 100 times its negative
					// part.
					penalty = Mathf.Exp(2f * penalty);
					penalty = (penalty - 1f) / (penalty + 1f);
					stringPenalties[s] = penalty;
					if (penalty < 0f)
					{
						penalty = 100f * penalty;
					}
					else
					{
						penalty = 0f;
					}
				}
				else if (evaluationMode == 3)
				{
					float basePenalty = penaltyNoteWeight * stringSalience + penaltyAverageWeight * averageSalience + penaltyBias;
					for (int i = 0; i < 5; i++)
					{
						int alternative = s + stringCount * i;
						if (alternativeFrets[alternative] != -1)
						{
							float alternativePenalty = basePenalty + penaltyAlternativeWeight * alternativeAmounts[i] / frameCount;
							if (stringPenalties[alternativeStringMap[alternative]] > alternativePenalty)
							{
								stringPenalties[alternativeStringMap[alternative]] = alternativePenalty;
							}
						}
					}
				}

				// Mode 0 uses the penalty as the alternative term; the other modes use the
				// strongest alternative's salience.
				float alternativeTerm = penalty;
				if (evaluationMode > 0)
				{
					alternativeTerm = maxAlternative;
				}
				float stringScore = noteWeight * stringSalience + averageWeight * averageSalience + bias + alternativeWeight * alternativeTerm;
				// Mode 2 maps tanh of the score onto 0..100, with the accurate threshold at zero:
				// -0.5 gives 35 and 0.5 gives 85.
				if (evaluationMode == 2)
				{
					stringScore = Mathf.Exp(2f * stringScore);
					stringScore = (stringScore - 1f) / (stringScore + 1f);
					if (stringScore < 0f)
					{
						stringAccuracyBuffer[s] = noteAccuratePercentageThreshold * (1f + stringScore);
					}
					else
					{
						stringAccuracyBuffer[s] = noteAccuratePercentageThreshold + 30f * stringScore;
					}
				}
				else
				{
					if (stringScore < 0f)
					{
						stringScore = 0f;
					}
					if (stringScore > MaxPercentage)
					{
						stringScore = MaxPercentage;
					}
					stringAccuracyBuffer[s] = stringScore;
				}
				// Bit s of failedStrings marks a fretted string scoring below the threshold, so
				// failures on strings 0 and 2 give 5.
				if (stringAccuracyBuffer[s] < noteAccuratePercentageThreshold && exerciseEvents[eventIndex].frets[s] != -1 && s < 7)
				{
					failedStrings += stringBit;
				}
				stringBit *= 2;
				// Stored before the repeat adjustment below.
				exerciseEvents[eventIndex].stringScores[s] = stringScore;
				if (mode == EvaluationMode.performingExercise)
				{
					// Walks back over earlier events with the same chord key inside
					// chordRepeatWindow. A better earlier string score replaces this one when that
					// event scored above zero and the penalty is above -70.
					for (int previous = eventIndex - 1; previous >= 0 && exerciseEvents[previous].chordKey.Equals(exerciseEvents[eventIndex].chordKey, StringComparison.Ordinal)
						&& exerciseEvents[previous].time > exerciseEvents[eventIndex].time - chordRepeatWindow; previous--)
					{
						if (exerciseEvents[previous].stringScores[s] > stringScore && exerciseEvents[previous].accuracy > 0f && penalty > -70f)
						{
							stringScore = exerciseEvents[previous].stringScores[s];
						}
					}
				}
				totalScore += stringWeight * stringScore;
			}

			// Total: the weighted string scores, minus 100 times the global penalty, plus the
			// weighted clamped per-string penalties.
			totalScore -= 100f * globalPenalty;
			for (int s = 0; s < stringCount; s++)
			{
				float penalty = stringPenalties[s];
				if (penalty < -100f)
				{
					penalty = -100f;
				}
				if (penalty > 0f)
				{
					penalty = 0f;
				}
				totalScore += penaltyWeights[s] * penalty;
			}
			// Modes 1 to 3 map the total through the same tanh curve as the mode 2 string scores;
			// the other modes clamp it to 0..100.
			if (evaluationMode > 0 && evaluationMode < 4)
			{
				totalScore = Mathf.Exp(2f * totalScore);
				totalScore = (totalScore - 1f) / (totalScore + 1f);
				if (totalScore < 0f)
				{
					totalScore = noteAccuratePercentageThreshold * (1f + totalScore);
				}
				else
				{
					totalScore = noteAccuratePercentageThreshold + 30f * totalScore;
				}
			}
			else
			{
				if (totalScore < 0f)
				{
					totalScore = 0f;
				}
				if (totalScore > MaxPercentage)
				{
					totalScore = MaxPercentage;
				}
			}

			float minScore, minOnset, minClarity;
			// Thresholds come three per chord type. Negative types, or a negative table entry,
			// fall back to the defaults, with a lower onset minimum for types -9 to -7.
			if (chordType < 0 || EvaluatorParameters.chordThresholds[3 * chordType] < 0f)
			{
				minScore = EvaluatorParameters.defaultChordThresholds[0];
				minOnset = EvaluatorParameters.defaultChordThresholds[1];
				minClarity = EvaluatorParameters.defaultChordThresholds[2];
				if (chordType >= -9 && chordType <= -7)
				{
					minOnset = 0.05f;
				}
			}
			else
			{
				minScore = EvaluatorParameters.chordThresholds[0 + 3 * chordType];
				minOnset = EvaluatorParameters.chordThresholds[1 + 3 * chordType];
				minClarity = EvaluatorParameters.chordThresholds[2 + 3 * chordType];
			}
			if (useCustomChordOnsetThreshold)
			{
				minOnset = customChordOnsetThreshold;
			}

			bool soundsLikeChord = true;
			// For this chord key only, the event is also rejected when the brightness ratio after
			// its onset exceeds 1.35.
			if (exerciseEvents[eventIndex].chordKey.Equals("000000", StringComparison.Ordinal))
			{
				float brightnessRatio = 0f;
				int featureOnsetFrame = 0;
				float featureOnsetStrength = 0f;
				float featureClarity = 0f;
				float noteContrast = 0f;
				bool featureRejectOnset = false;
				ComputeFrameFeatures(eventIndex, currentFrame, oldestFrame, mode, out featureOnsetFrame, out featureOnsetStrength, out brightnessRatio, out noteContrast, out featureClarity, out featureRejectOnset);
				if (brightnessRatio > 1.35f)
				{
					soundsLikeChord = false;
				}
			}

			for (int s = 0; s < stringCount; s++)
			{
				exerciseEvents[eventIndex].stringAccuracies[s] = stringAccuracyBuffer[s];
			}
			exerciseEvents[eventIndex].mistakeInfo = failedStrings;
			exerciseEvents[eventIndex].signalClarity = clarity;
			// A hit requires an onset above the minimum unless waived, the brightness check, a
			// score above minScore in performingExercise mode or at least 70 in any mode, and
			// clarity above its minimum.
			if ((acceptWithoutOnset || (!rejectOnset && onset > minOnset)) && soundsLikeChord
				&& ((mode == EvaluationMode.performingExercise && totalScore > minScore) || totalScore >= noteAccuratePercentageThreshold)
				&& clarity > minClarity)
			{
				exerciseEvents[eventIndex].hitTime = frameDatas[onsetFrame].time;
				exerciseEvents[eventIndex].accuracy = totalScore;
				exerciseEvents[eventIndex].onsetStrength = onset;
				for (int s = 0; s < stringCount; s++)
				{
					exerciseEvents[eventIndex].stringHitTimes[s] = frameDatas[onsetFrame].time;
				}
				framesSinceHit = 0;
			}
			// An accurate result clears the failed-string mask.
			if (exerciseEvents[eventIndex].accuracy >= noteAccuratePercentageThreshold)
			{
				exerciseEvents[eventIndex].mistakeInfo = 0;
			}
			if (mode == EvaluationMode.performingExercise && exerciseEvents[eventIndex].accuracy < noteAccuratePercentageThreshold && exerciseEvents[eventIndex].mistakeInfo == 0)
			{
				exerciseEvents[eventIndex].mistakeInfo = ExerciseEvent.unknownMistake;
			}
		}

		private void FretsToMidi(sbyte[] frets, sbyte[] openNotes, int[] midiNotes)
		{
			// All three arrays must have the same length; unused strings (-1) stay -1.
			if (frets.Length != openNotes.Length || frets.Length != midiNotes.Length)
			{
				Debug.LogError("Violating the requirement frets.Length == openStringNotes.Length == MIDI.Length");
			}
			for (int b = 0; b < frets.Length; b++)
			{
				if (frets[b] != -1)
				{
					midiNotes[b] = frets[b] + openNotes[b];
				}
				else
				{
					midiNotes[b] = -1;
				}
			}
		}

		private void GetChordParameters(int parameterSet, int chordType, int stringIndex, out float stringWeight, out float penaltyWeight, out float globalPenalty, out float noteWeight, out float averageWeight, out float bias, out float alternativeWeight, out float penaltyNoteWeight, out float penaltyAverageWeight, out float penaltyBias, out float penaltyAlternativeWeight)
		{
			// chordWeights holds 13 values per type: six string weights, six penalty weights and
			// one global penalty. The string-weight and penalty-weight tables hold 24 values per
			// type, as four blocks of six. Negative types index separate tables by their absolute
			// value.
			if (chordType >= 0)
			{
				stringWeight = EvaluatorParameters.chordWeights[parameterSet, stringIndex + 13 * chordType];
				penaltyWeight = EvaluatorParameters.chordWeights[parameterSet, stringIndex + stringCount + 13 * chordType];
				globalPenalty = EvaluatorParameters.chordWeights[parameterSet, 2 * stringCount + 13 * chordType];
				noteWeight = weightOffset + weightScale * EvaluatorParameters.chordStringWeights[parameterSet, stringIndex + 24 * chordType];
				averageWeight = EvaluatorParameters.chordStringWeights[parameterSet, stringIndex + 1 * stringCount + 24 * chordType];
				bias = EvaluatorParameters.chordStringWeights[parameterSet, stringIndex + 2 * stringCount + 24 * chordType];
				alternativeWeight = EvaluatorParameters.chordStringWeights[parameterSet, stringIndex + 3 * stringCount + 24 * chordType];
				penaltyNoteWeight = EvaluatorParameters.chordPenaltyWeights[parameterSet, stringIndex + 24 * chordType];
				penaltyAverageWeight = EvaluatorParameters.chordPenaltyWeights[parameterSet, stringIndex + 1 * stringCount + 24 * chordType];
				penaltyBias = EvaluatorParameters.chordPenaltyWeights[parameterSet, stringIndex + 2 * stringCount + 24 * chordType];
				penaltyAlternativeWeight = EvaluatorParameters.chordPenaltyWeights[parameterSet, stringIndex + 3 * stringCount + 24 * chordType];
			}
			else
			{
				int negativeType = -chordType;
				stringWeight = EvaluatorParameters.negativeChordWeights[parameterSet, stringIndex + 13 * negativeType];
				penaltyWeight = EvaluatorParameters.negativeChordWeights[parameterSet, stringIndex + stringCount + 13 * negativeType];
				globalPenalty = EvaluatorParameters.negativeChordWeights[parameterSet, 2 * stringCount + 13 * negativeType];
				noteWeight = weightOffset + weightScale * EvaluatorParameters.negativeChordStringWeights[parameterSet, stringIndex + 24 * negativeType];
				averageWeight = EvaluatorParameters.negativeChordStringWeights[parameterSet, stringIndex + 1 * stringCount + 24 * negativeType];
				bias = EvaluatorParameters.negativeChordStringWeights[parameterSet, stringIndex + 2 * stringCount + 24 * negativeType];
				alternativeWeight = EvaluatorParameters.negativeChordStringWeights[parameterSet, stringIndex + 3 * stringCount + 24 * negativeType];
				penaltyNoteWeight = EvaluatorParameters.negativeChordPenaltyWeights[parameterSet, stringIndex + 24 * negativeType];
				penaltyAverageWeight = EvaluatorParameters.negativeChordPenaltyWeights[parameterSet, stringIndex + 1 * stringCount + 24 * negativeType];
				penaltyBias = EvaluatorParameters.negativeChordPenaltyWeights[parameterSet, stringIndex + 2 * stringCount + 24 * negativeType];
				penaltyAlternativeWeight = EvaluatorParameters.negativeChordPenaltyWeights[parameterSet, stringIndex + 3 * stringCount + 24 * negativeType];
			}
		}

		private void EvaluateBends(int currentFrame, int oldestFrame, EvaluatorTimeScope scope, EvaluationMode mode)
		{
			// Frees the evaluators of events that have left the scope before handing out new ones.
			ReleaseBendEvaluators(scope);
			scope.ResetIterator();
			while (true)
			{
				int eventIndex = scope.NextAffectedEvent(mode);
				if (eventIndex == -1)
				{
					break;
				}
				if (exerciseEvents[eventIndex].expressions == null)
				{
					continue;
				}
				for (int s = 0; s < stringCount; s++)
				{
					if (exerciseEvents[eventIndex].expressions[s] == null || exerciseEvents[eventIndex].expressions[s].evaluated)
					{
						continue;
					}
					// Unevaluated bends on single-note events are fed every frame while they are
					// affected, and are told whether the event is ready to evaluate.
					if (exerciseEvents[eventIndex].expressions[s].IsBend() && exerciseEvents[eventIndex].activeStringCount == 1)
					{
						BendEvaluator bendEvaluator = GetBendEvaluator(eventIndex, s);
						if (bendEvaluator != null)
						{
							bool readyToEvaluate = scope.IsReadyToEvaluate(eventIndex);
							int note = exerciseEvents[eventIndex].frets[s] + openStringNotes[s];
							bendEvaluator.EvaluateBend(exerciseEvents, exerciseEventCount, eventIndex, s, currentFrame, oldestFrame, readyToEvaluate, maxTimingDeviation, 1f, mode, frameDatas, salienceFrequencies, noteSalienceBins[note - minMidiNote], 7, micLevel, weightOffset, weightScale);
						}
					}
					else
					{
						Debug.LogWarning("Unknown expression type " + exerciseEvents[eventIndex].expressions[s].type + " (isBend==" + exerciseEvents[eventIndex].expressions[s].IsBend() + ") or activeStringCount=" + exerciseEvents[eventIndex].activeStringCount + " > 1. Not evaluating at all.");
					}
				}
			}
		}

		private void ReleaseBendEvaluators(EvaluatorTimeScope scope)
		{
			for (int a = 0; a < bendEvaluators.Count; a++)
			{
				// Truncating the key recovers the event index, e.g. 12.3 gives 12.
				int eventIndex = (int)bendEvaluatorKeys[a];
				if (eventIndex != -1 && !scope.IsAffected(eventIndex))
				{
					bendEvaluatorKeys[a] = -1f;
				}
			}
		}

		private BendEvaluator GetBendEvaluator(int eventIndex, int stringIndex)
		{
			// The key packs event and string, e.g. event 12 with string 3 gives 12.3; the same
			// arithmetic on each call lets exact comparison find it again. Reuses a matching
			// evaluator, otherwise a free one after Reset, otherwise adds a new one to the pool.
			float key = eventIndex + 0.1f * stringIndex;
			for (int b = 0; b < bendEvaluatorKeys.Count; b++)
			{
				if (bendEvaluatorKeys[b] == key)
				{
					return bendEvaluators[b];
				}
			}
			for (int c = 0; c < bendEvaluatorKeys.Count; c++)
			{
				if (bendEvaluatorKeys[c] == -1f)
				{
					bendEvaluatorKeys[c] = key;
					bendEvaluators[c].Reset();
					return bendEvaluators[c];
				}
			}
			BendEvaluator bendEvaluator = new BendEvaluator(7, hopSize / sampleRate, 2f, BendEvaluationMode.performingExercise);
			bendEvaluators.Add(bendEvaluator);
			bendEvaluatorKeys.Add(key);
			bendEvaluator.Reset();
			return bendEvaluator;
		}

		/// <summary>
		/// Updates the per-chord salience rows of the current frame and the
		/// chord onset values of recent frames.
		/// </summary>
		private void UpdateChordChips(int oldestFrame, EvaluatorTimeScope scope, EvaluationMode mode)
		{
			// Clears every row of the current frame before refilling it from the events in scope.
			for (int c = 0; c < maxChordChips; c++)
			{
				frameDatas[currentFrameIndex].chordKeys[c] = string.Empty;
				int rowStart = stringCount * c;
				for (int e = 0; e < stringCount; e++)
				{
					int f = e + rowStart;
					frameDatas[currentFrameIndex].chordStringSalience[f] = 0f;
					for (int g = 0; g < 5; g++)
					{
						frameDatas[currentFrameIndex].chordAlternativeSalience[g][f] = 0f;
					}
				}
				frameDatas[currentFrameIndex].chordOnset[c] = 0f;
			}
			scope.ResetIterator();
			while (true)
			{
				int eventIndex = scope.NextAffectedEvent(mode);
				if (eventIndex == -1)
				{
					break;
				}
				if (exerciseEvents[eventIndex].activeStringCount > 1)
				{
					FretsToMidi(exerciseEvents[eventIndex].frets, openStringNotes, chordMidiNotes);
					string chordKey = exerciseEvents[eventIndex].chordKey;
					// Looks for the row the same chord used in the previous frame, so a chord
					// keeps its row across frames and the onset search over history reads one row.
					int referenceFrame = (currentFrameIndex - 1 + frameDatas.Length) % frameDatas.Length;
					int row = 0;
					while (row != maxChordChips && !frameDatas[referenceFrame].chordKeys[row].Equals(chordKey, StringComparison.Ordinal))
					{
						row++;
					}
					// Otherwise takes the first row whose key is empty in both the previous and
					// the current frame.
					if (row == maxChordChips)
					{
						row = 0;
						while (row != maxChordChips && (frameDatas[referenceFrame].chordKeys[row].Length != 0 || frameDatas[currentFrameIndex].chordKeys[row].Length != 0))
						{
							row++;
						}
						if (row == maxChordChips)
						{
							Debug.LogWarning("Could not find free row for chord chip!");
							row = maxChordChips - 1;
						}
					}
					frameDatas[currentFrameIndex].chordKeys[row] = chordKey;
					int chordType = exerciseEvents[eventIndex].chordTypeId;
					if (chordType < 0 || useSymbolicChordAlternatives)
					{
						int alternativeCount;
						ChordType detectedType, baseType;
						SymbolicChordProcessing.GetAlternativeFrets(exerciseEvents[eventIndex].frets, openStringNotes, 5, ref symbolicAlternativeFrets, out alternativeCount, out detectedType, out baseType);
					}
					for (int t = 0; t != stringCount; t++)
					{
						for (int u = 0; u < 5; u++)
						{
							if (chordType >= 0 && !useSymbolicChordAlternatives)
							{
								alternativeFrets[t + stringCount * u] = (sbyte)(EvaluatorParameters.chordAlternativeFrets[t + u * stringCount + 5 * stringCount * chordType] - openStringNotes[t] + standardOpenStringNotes[t]);
								if (alternativeFrets[t + stringCount * u] < 0)
								{
									alternativeFrets[t + stringCount * u] = -1;
								}
							}
							else
							{
								alternativeFrets[t + stringCount * u] = symbolicAlternativeFrets[t + stringCount * u];
							}
						}
					}
					// Fretted strings get their note's salience relative to the frame maximum,
					// capped at 1.
					for (int v = 0; v != stringCount; v++)
					{
						if (exerciseEvents[eventIndex].frets[v] != -1)
						{
							float relativeSalience = frameDatas[currentFrameIndex].noteSalience[chordMidiNotes[v] - minMidiNote] / frameDatas[currentFrameIndex].maxSalience;
							if (relativeSalience > 1f)
							{
								relativeSalience = 1f;
							}
							frameDatas[currentFrameIndex].chordStringSalience[v + stringCount * row] = relativeSalience;
						}
						for (int x = 0; x < 5; x++)
						{
							float alternativeSalience = 0f;
							if (alternativeFrets[v + stringCount * x] != -1)
							{
								int noteIndex = alternativeFrets[v + stringCount * x] + openStringNotes[v] - minMidiNote;
								// Low alternatives are compared without their boost advantage. On
								// an unfretted string the boost is removed; an alternative below
								// the played note is scaled by the ratio of the two boosts.
								float boost = 1f;
								if (noteFrequencies[noteIndex] < lowFrequencyBoostLimit)
								{
									if (exerciseEvents[eventIndex].frets[v] == -1)
									{
										boost = 1f / lowNoteBoost[noteIndex];
									}
									else if (noteIndex < chordMidiNotes[v] - minMidiNote)
									{
										boost = lowNoteBoost[chordMidiNotes[v] - minMidiNote] / lowNoteBoost[noteIndex];
									}
								}
								alternativeSalience = boost * frameDatas[currentFrameIndex].noteSalience[noteIndex] / frameDatas[currentFrameIndex].maxSalience;
								if (alternativeSalience > 1f)
								{
									alternativeSalience = 1f;
								}
							}
							frameDatas[currentFrameIndex].chordAlternativeSalience[x][v + stringCount * row] = alternativeSalience;
						}
					}

					// Chord onsets are recomputed for frames from up to 0.05 s back, but not
					// before the event window, through the current frame. Each of those frames
					// uses neighbours up to 0.05 s later, which have only now arrived.
					float halfGap;
					if (eventIndex == 0)
					{
						halfGap = maxTimingDeviation;
					}
					else
					{
						halfGap = 0.5f * (exerciseEvents[eventIndex].time - exerciseEvents[eventIndex - 1].time);
					}
					float windowBefore;
					if (maxTimingDeviation < halfGap || halfGap == 0f)
					{
						windowBefore = maxTimingDeviation;
					}
					else
					{
						windowBefore = halfGap;
					}
					int frame = currentFrameIndex;
					while (frameDatas[frame].time >= frameDatas[currentFrameIndex].time - 0.05f && frameDatas[frame].time > exerciseEvents[eventIndex].time - windowBefore
						&& frame != oldestFrame && frameDatas[frame].time >= 0f)
					{
						referenceFrame = frame;
						frame--;
						if (frame == -1)
						{
							frame = frameDatas.Length - 1;
						}
					}
					frame = referenceFrame;
					while (frame != oldestFrame)
					{
						// referenceFrame becomes the earliest frame within 0.05 s before this one.
						int neighborFrame = frame;
						while (frameDatas[neighborFrame].time >= frameDatas[frame].time - 0.05f && neighborFrame != oldestFrame)
						{
							referenceFrame = neighborFrame;
							neighborFrame--;
							if (neighborFrame == -1)
							{
								neighborFrame = frameDatas.Length - 1;
							}
						}
						frameDatas[frame].chordOnset[row] = 0f;
						for (int s = 0; s < stringCount; s++)
						{
							if (exerciseEvents[eventIndex].frets[s] != -1)
							{
								neighborFrame = referenceFrame;
								float maxWeighted = 0f;
								// For each fretted string, takes the largest note salience rise
								// within plus or minus 0.05 s, weighted by 0.01 - dt^2 so nearer
								// frames count more: 0.01 at dt 0 and 0.0075 at 0.05 s.
								while (frameDatas[neighborFrame].time <= frameDatas[frame].time + 0.05f && neighborFrame != oldestFrame)
								{
									float timeDifference = frameDatas[neighborFrame].time - frameDatas[frame].time;
									timeDifference = 0.01f - timeDifference * timeDifference;
									float weighted = timeDifference * frameDatas[neighborFrame].noteSalienceDiff[chordMidiNotes[s] - minMidiNote];
									if (maxWeighted < weighted)
									{
										maxWeighted = weighted;
									}
									neighborFrame++;
									if (neighborFrame == frameDatas.Length)
									{
										neighborFrame = 0;
									}
								}
								frameDatas[frame].chordOnset[row] += maxWeighted;
							}
						}
						// Normalises by 0.01 times the string count and micLevel. Four strings
						// each rising by half of micLevel in the same frame give 0.5.
						frameDatas[frame].chordOnset[row] /= 0.01f * exerciseEvents[eventIndex].activeStringCount * micLevel;
						frame++;
						if (frame == frameDatas.Length)
						{
							frame = 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// Computes the salience of each note in the current frame.
		/// </summary>
		private void UpdateNoteSalience(float[] currentSalience)
		{
			// Rebuilds the note-to-bin map when the range changed. Each note's bin is the nearest
			// grid frequency, searched upward from the previous note's bin since both lists rise.
			if (noteSalienceBins == null || noteSalienceBins.Length != noteCount || noteBinsDirty)
			{
				if (noteSalienceBins == null || noteSalienceBins.Length != noteCount)
				{
					noteSalienceBins = new int[noteCount];
				}
				int searchStart = 0;
				for (int c = 0; c != noteCount; c++)
				{
					float bestDifference = Mathf.Abs(noteFrequencies[c] - salienceFrequencies[searchStart]);
					float frequency = noteFrequencies[c];
					int bin = searchStart;
					while (bin + 1 < salienceBinCount && Mathf.Abs(frequency - salienceFrequencies[bin + 1]) < bestDifference)
					{
						bin++;
						bestDifference = Mathf.Abs(frequency - salienceFrequencies[bin]);
					}
					searchStart = bin;
					noteSalienceBins[c] = bin;
				}
				noteBinsDirty = false;
			}
			// lowNoteBoost holds the boost curve whatever the mode, and is rebuilt when the mode
			// or the note count changes.
			if (lowNoteBoost == null || lowNoteBoost.Length != noteCount || lowNoteBoostMode != appliedBoostMode)
			{
				appliedBoostMode = lowNoteBoostMode;
				if (lowNoteBoost == null || lowNoteBoost.Length != noteCount)
				{
					lowNoteBoost = new float[noteCount];
				}
				for (int g = 0; g < noteCount; g++)
				{
					lowNoteBoost[g] = 1f;
				}
				ApplyLowNoteBoost(lowNoteBoost, noteFrequencies);
			}
			// A note's salience is the largest bin within peakSearchRadius of the note's bin,
			// taken from the salience passed in.
			for (int h = 0; h != noteCount; h++)
			{
				int bin = noteSalienceBins[h];
				int lowBin = bin - peakSearchRadius;
				if (lowBin < 0)
				{
					lowBin = 0;
				}
				int highBin = bin + peakSearchRadius;
				if (highBin > salienceBinCount - 1)
				{
					highBin = salienceBinCount - 1;
				}
				float maxValue = -8888f;
				for (bin = lowBin; bin <= highBin; bin++)
				{
					if (maxValue < currentSalience[bin])
					{
						maxValue = currentSalience[bin];
					}
				}
				frameDatas[currentFrameIndex].noteSalience[h] = maxValue;
			}
		}
	}
}
