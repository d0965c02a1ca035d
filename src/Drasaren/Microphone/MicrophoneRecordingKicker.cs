using UnityEngine;

/// <summary>
/// Starts the feeder's capture again when the app comes back from a pause.
/// </summary>
public class MicrophoneRecordingKicker : MonoBehaviour
{
	public Drasaren.Microphone.MicSignalFeeder mic;

	void OnApplicationPause( bool paused )
	{
		if ( !paused && mic != null && !mic.IsMicrophoneActiveAndRecording() )
			mic.StartAudioSignalCapture();
	}
}
