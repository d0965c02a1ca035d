using UnityEngine;

/// <summary>
/// Starts the older feeder's capture again when the app comes back from a pause.
/// </summary>
public class MicrophoneRecordingKickerOld : MonoBehaviour
{
	public Drasaren.MicrophoneOld.MicSignalFeederOld mic;

	void OnApplicationPause( bool paused )
	{
		if ( !paused && mic != null && !mic.IsMicrophoneActiveAndRecording() )
			mic.StartAudioSignalCapture();
	}
}
