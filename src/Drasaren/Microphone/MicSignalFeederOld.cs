/*
 * Drains the shared microphone capture each frame in pieces of at most MicSignalFeeder.BlockSize
 * samples and hands each mono piece to every sink in a name-keyed map. InitializeMicSignalFeeder
 * must be called first: the other methods use the capture it creates, and Update does nothing
 * until then.
 */
using System.Collections.Generic;
using UnityEngine;
using Drasaren.Microphone;

namespace Drasaren.MicrophoneOld
{
	/// <summary>
	/// The feeder for older devices: the same capture, with sinks registered under a name.
	/// </summary>
	public class MicSignalFeederOld : MonoBehaviour
	{
		public delegate void AudioSignalSink( float[] samples, int sampleCount, int channels, double dspTime );

		MicSignalCapture capture;
		Dictionary<string, AudioSignalSink> sinks = new Dictionary<string, AudioSignalSink>();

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

		public void AddAudioSignalSink( AudioSignalSink sink, string sinkName )
		{
			// A second sink under an existing name replaces the first one.
			sinks[ sinkName ] = sink;
		}

		void Update()
		{
			if ( capture == null )
				return;
			int count;
			// Read returns 0 when nothing new is recorded or the device is not recording, which
			// ends the loop.
			while ( ( count = capture.Read( MicSignalFeeder.BlockSize ) ) > 0 )
				foreach ( AudioSignalSink sink in sinks.Values )
					sink( capture.mono, count, 1, AudioSettings.dspTime );
		}
	}
}
