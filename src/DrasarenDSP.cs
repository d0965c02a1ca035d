using UnityEngine;
using Drasaren.WelEvaluator;

/// <summary>
/// Microphone front end of the tuner: records from the default microphone and feeds its samples,
/// as mono, to a Tuner every frame.
/// </summary>
public class DrasarenDSP : MonoBehaviour
{
	const int micSampleRate = 44100;
	const int micClipSeconds = 1;

	static DrasarenDSP instance;

	AudioClip micClip;
	int readPosition;
	float[] clipData = new float[0];
	float[] monoSamples;
	Tuner tuner;

	/// <summary>
	/// The one front end, made on its own object on first use.
	/// </summary>
	public static DrasarenDSP q
	{
		get
		{
			if (instance == null)
			{
				GameObject owner = new GameObject("DrasarenDSP");
				DontDestroyOnLoad(owner);
				instance = owner.AddComponent<DrasarenDSP>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Starts recording and builds the tuner, the first time only.
	/// </summary>
	public void A()
	{
		if (tuner != null)
		{
			return;
		}
		micClip = Microphone.Start(null, true, micClipSeconds, micSampleRate);
		readPosition = 0;
		WelEvaluator welObject = new WelEvaluator(micClip.frequency, 0.1f, 0f, 1f, true);
		monoSamples = new float[welObject.tunerHopSize];
		tuner = new Tuner();
		tuner.welObject = welObject;
	}

	/// <summary>
	/// The audio processor that holds the tuner.
	/// </summary>
	public DrasarenDSP D()
	{
		return this;
	}

	/// <summary>
	/// The tuner, null until A() has run.
	/// </summary>
	public Tuner E()
	{
		return tuner;
	}

	void Update()
	{
		if (tuner == null)
		{
			return;
		}
		int available = (Microphone.GetPosition(null) - readPosition + micClip.samples) % micClip.samples;
		// Pieces of at most one tuner hop, so that every hop gets its tuner frame; a piece also
		// stops at the end of the looping clip.
		while (available > 0)
		{
			int count = Mathf.Min(available, Mathf.Min(monoSamples.Length, micClip.samples - readPosition));
			if (clipData.Length != count * micClip.channels)
			{
				clipData = new float[count * micClip.channels];
			}
			micClip.GetData(clipData, readPosition);
			for (int i = 0; i < count; i++)
			{
				float sum = 0f;
				for (int c = 0; c < micClip.channels; c++)
				{
					sum += clipData[i * micClip.channels + c];
				}
				monoSamples[i] = sum / micClip.channels;
			}
			tuner.handleTunerInputAudio(monoSamples, count, 1, AudioSettings.dspTime);
			readPosition = (readPosition + count) % micClip.samples;
			available -= count;
		}
	}
}
