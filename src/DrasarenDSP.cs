using UnityEngine;
using Drasaren.Microphone;
using Drasaren.WelEvaluator;

/// <summary>
/// Microphone front end of the tuner: feeds what the microphone records, as mono, to a Tuner
/// every frame.
/// </summary>
public class DrasarenDSP : MonoBehaviour
{
	static DrasarenDSP instance;

	MicSignalCapture capture;
	Tuner tuner;

	/// <summary>
	/// The one front end, made on its own object on first use.
	/// </summary>
	public static DrasarenDSP Instance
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
	public void StartTuner()
	{
		if (tuner != null)
		{
			return;
		}
		capture = new MicSignalCapture();
		capture.Start();
		tuner = new Tuner();
		tuner.welObject = new WelEvaluator(capture.sampleRate, 0.1f, 0f, 1f, true);
	}

	/// <summary>
	/// The audio processor that holds the tuner.
	/// </summary>
	public DrasarenDSP GetAudioProcessor()
	{
		return this;
	}

	/// <summary>
	/// The tuner, null until StartTuner() has run.
	/// </summary>
	public Tuner GetTuner()
	{
		return tuner;
	}

	void Update()
	{
		if (tuner == null)
		{
			return;
		}
		int count;
		// Pieces of at most one tuner hop, so that every hop gets its tuner frame.
		while ((count = capture.Read(tuner.welObject.tunerHopSize)) > 0)
		{
			tuner.handleTunerInputAudio(capture.mono, count, 1, AudioSettings.dspTime);
		}
	}
}
