using UnityEngine;
using Dalvolia;

namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Spectral front end: windowed FFT of a frame and harmonic salience at given frequencies.
	/// Its playback suppression is hand-set; no trained value is in the repository.
	/// </summary>
	public class Salience
	{
		/// <summary>
		/// Frame level: sqrt of the half-spectrum energy over the frame length, about RMS / (2 sqrt(frameSize)).
		/// </summary>
		public float frameEnergy;

		/// <summary>
		/// Largest salience of the last frame, on the scale of frameEnergy.
		/// </summary>
		public float peakSalience;

		const int harmonicCount = 5;
		const float harmonicDecay = 0.8f;
		const int zeroPadding = 4;
		const float lowestBandFrequency = 62.5f;

		private float sampleRate;
		private int frameSize;
		private float[] window;
		private float threshold = 0f;
		/// <summary>
		/// Share of the playback's spectrum taken off the microphone's (playbackMode 0). Not a
		/// trained value: the speaker is taken to reach the microphone at about half its level.
		/// </summary>
		private float playbackSuppression = 0.5f;
		private float[] playbackSpectrum;
		private DalvoliaFFT fft = new DalvoliaFFT();
		private float[] spectrum;
		private float[] magnitudes;
		private float[] bandEnergies;
		/// <summary>
		/// Octave band of each magnitude bin; negative below the lowest band.
		/// </summary>
		private int[] binBands;
		private float brightness;

		public Salience(float micSampleRate, int size)
		{
			sampleRate = micSampleRate;
			frameSize = size;
			window = new float[frameSize];
			for (int i = 0; i < frameSize; i++)
			{
				window[i] = 0.54f - 0.46f * Mathf.Cos(2f * Mathf.PI * i / (frameSize - 1));
			}
			spectrum = new float[zeroPadding * frameSize];
			magnitudes = new float[spectrum.Length / 2];
			int bandCount = 0;
			// Octave bands from 62.5 Hz up to the Nyquist frequency.
			for (float f = lowestBandFrequency; f < sampleRate / 2f; f *= 2f)
			{
				bandCount++;
			}
			bandEnergies = new float[bandCount];
			binBands = new int[magnitudes.Length];
			float binWidth = sampleRate / spectrum.Length;
			for (int k = 1; k < magnitudes.Length; k++)
			{
				binBands[k] = Mathf.FloorToInt(Mathf.Log(k * binWidth / lowestBandFrequency) * Tuner.LOG_TWO_COEFF);
			}
		}

		public void SetWindow(float[] newWindow)
		{
			window = newWindow;
		}

		public float[] GetWindow()
		{
			return window;
		}

		public void SetThreshold(float value)
		{
			threshold = value;
		}

		public int GetFeatureCount()
		{
			return bandEnergies.Length;
		}

		public float GetPlaybackSuppression()
		{
			return playbackSuppression;
		}

		/// <summary>
		/// Spectral centroid of the last frame in Hz.
		/// </summary>
		public float GetBrightness()
		{
			return brightness;
		}

		public void GetBandEnergies(ref float[] bands)
		{
			if (bands == null || bands.Length != bandEnergies.Length)
			{
				bands = new float[bandEnergies.Length];
			}
			for (int i = 0; i < bands.Length; i++)
			{
				bands[i] = bandEnergies[i];
			}
		}

		/// <summary>
		/// Takes playbackSuppression times the magnitudes of the playback frame off the
		/// microphone's, so that what the speaker plays does not count as played.
		/// </summary>
		void SuppressPlayback(float[] playbackFrame, int size, float scale)
		{
			if (playbackSpectrum == null)
			{
				playbackSpectrum = new float[spectrum.Length];
			}
			for (int i = 0; i < playbackSpectrum.Length; i++)
			{
				playbackSpectrum[i] = i < size ? playbackFrame[i] * window[i] : 0f;
			}
			fft.FFTFloatRealPositive(playbackSpectrum, true);
			for (int k = 1; k < magnitudes.Length; k++)
			{
				float re = playbackSpectrum[2 * k];
				float im = playbackSpectrum[2 * k + 1];
				magnitudes[k] = Mathf.Max(0f, magnitudes[k] - playbackSuppression * Mathf.Sqrt(re * re + im * im) * scale);
			}
		}

		/// <summary>
		/// Fills output[i] with the harmonic salience at frequencies[i]: the weighted sum of the
		/// spectral magnitudes at its first harmonics, each read between FFT bins.
		/// </summary>
		public void Compute(float[] output, float[] frame, int size, float[] playbackFrame, float[] frequencies, int salienceMode, int playbackMode, int unused)
		{
			for (int i = 0; i < spectrum.Length; i++)
			{
				spectrum[i] = i < size ? frame[i] * window[i] : 0f;
			}
			fft.FFTFloatRealPositive(spectrum, true);
			// Orthonormal FFT of the padded frame; magnitudes are divided by the frame length.
			float scale = 1f / size;
			float energy = 0f;
			float weightedSum = 0f;
			float sum = 0f;
			float binWidth = sampleRate / spectrum.Length;
			for (int b = 0; b < bandEnergies.Length; b++)
			{
				bandEnergies[b] = 0f;
			}
			magnitudes[0] = Mathf.Abs(spectrum[0]) * scale;
			for (int k = 1; k < magnitudes.Length; k++)
			{
				float re = spectrum[2 * k];
				float im = spectrum[2 * k + 1];
				float power = re * re + im * im;
				magnitudes[k] = Mathf.Sqrt(power) * scale;
				energy += power;
				weightedSum += k * binWidth * magnitudes[k];
				sum += magnitudes[k];
				int band = binBands[k];
				if (band >= 0 && band < bandEnergies.Length)
				{
					bandEnergies[band] += power * scale * scale;
				}
			}
			for (int b = 0; b < bandEnergies.Length; b++)
			{
				bandEnergies[b] = Mathf.Sqrt(bandEnergies[b]);
			}
			frameEnergy = Mathf.Sqrt(energy) / size;
			brightness = sum > 0f ? weightedSum / sum : 0f;
			if (playbackMode == 0 && playbackFrame != null && playbackSuppression > 0f)
			{
				SuppressPlayback(playbackFrame, size, scale);
			}
			for (int k = 0; k < magnitudes.Length; k++)
			{
				if (magnitudes[k] < threshold)
				{
					magnitudes[k] = 0f;
				}
			}

			peakSalience = 0f;
			for (int i = 0; i < frequencies.Length; i++)
			{
				float value = 0f;
				float weight = 1f;
				for (int h = 1; h <= harmonicCount; h++)
				{
					float position = h * frequencies[i] / binWidth;
					int bin = Mathf.RoundToInt(position);
					if (bin < 1 || bin >= magnitudes.Length - 1)
					{
						break;
					}
					// Parabola through the three bins around the harmonic, read at its position.
					float offset = position - bin;
					float left = magnitudes[bin - 1];
					float centre = magnitudes[bin];
					float right = magnitudes[bin + 1];
					float magnitude = centre + 0.5f * offset * (right - left) + 0.5f * offset * offset * (right + left - 2f * centre);
					if (magnitude > 0f)
					{
						value += weight * magnitude;
					}
					weight *= harmonicDecay;
				}
				output[i] = value;
				if (peakSalience < value)
				{
					peakSalience = value;
				}
			}
		}
	}
}
