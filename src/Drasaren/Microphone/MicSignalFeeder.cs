using System.Collections.Generic;
using UnityEngine;

namespace Drasaren.Microphone
{
	/// <summary>
	/// Feeds each frame's new microphone samples to the registered sinks.
	/// </summary>
	public class MicSignalFeeder : MonoBehaviour
	{
		public delegate void AudioSignalSink( float[] samples, int sampleCount, int channels, double dspTime );

		public const int BlockSize = 1024;

		MicSignalCapture capture;
		List<AudioSignalSink> sinks = new List<AudioSignalSink>();

		public void InitializeMicSignalFeeder()
		{
			capture = new MicSignalCapture();
		}

		public float GetSampleRate()
		{
			return capture.sampleRate;
		}

		public bool IsMicrophoneActiveAndRecording()
		{
			return capture.IsRecording();
		}

		public void StartAudioSignalCapture()
		{
			capture.Start();
		}

		public void Close()
		{
			capture.End();
		}

		public void AddAudioSignalSink( AudioSignalSink sink )
		{
			sinks.Add( sink );
		}

		// A new delegate over the same method matches the registered one.
		public void RemoveAudioSignalSink( AudioSignalSink sink )
		{
			sinks.Remove( sink );
		}

		public int GetAudioSignalSinkCount()
		{
			return sinks.Count;
		}

		void Update()
		{
			if ( capture == null )
				return;
			int count;
			// Pieces of at most one block, so that an analysis hop is never skipped.
			while ( ( count = capture.Read( BlockSize ) ) > 0 )
				for ( int i = 0; i < sinks.Count; i++ )
					sinks[ i ]( capture.mono, count, 1, AudioSettings.dspTime );
		}
	}
}
