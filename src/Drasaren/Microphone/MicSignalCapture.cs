using UnityEngine;

namespace Drasaren.Microphone
{
	/// <summary>
	/// The one capture path from the microphone: records the default device into a looping clip
	/// and reads, as mono, what has been recorded since the last read. Captures started while the
	/// device records share its clip, each with its own read position.
	/// </summary>
	public class MicSignalCapture
	{
		public int sampleRate = 44100;
		public float[] mono = new float[ 0 ];

		static AudioClip sharedClip;
		static int openCaptures;

		AudioClip clip;
		int readPosition;
		float[] clipSamples = new float[ 0 ];

		public MicSignalCapture()
		{
			int minFrequency;
			int maxFrequency;
			UnityEngine.Microphone.GetDeviceCaps( null, out minFrequency, out maxFrequency );
			// 0 and 0 mean the device takes any rate.
			if ( maxFrequency > 0 )
				sampleRate = Mathf.Clamp( sampleRate, minFrequency, maxFrequency );
		}

		public bool IsRecording()
		{
			return clip != null && clip == sharedClip && UnityEngine.Microphone.IsRecording( null );
		}

		public void Start()
		{
			if ( IsRecording() )
				return;
			if ( sharedClip != null && UnityEngine.Microphone.IsRecording( null ) )
			{
				clip = sharedClip;
				readPosition = UnityEngine.Microphone.GetPosition( null );
			}
			else
			{
				sharedClip = clip = UnityEngine.Microphone.Start( null, true, 1, sampleRate );
				readPosition = 0;
				openCaptures = 0;
			}
			openCaptures++;
		}

		// The device stops when the last capture on it ends.
		public void End()
		{
			if ( clip == null )
				return;
			clip = null;
			openCaptures--;
			if ( openCaptures <= 0 )
			{
				UnityEngine.Microphone.End( null );
				sharedClip = null;
			}
		}

		/// <summary>
		/// Reads at most maxCount of the samples recorded since the last read into mono and
		/// returns how many it read; the rest waits for the next read.
		/// </summary>
		public int Read( int maxCount = int.MaxValue )
		{
			if ( !IsRecording() )
				return 0;
			int count = UnityEngine.Microphone.GetPosition( null ) - readPosition;
			// The clip loops, so the write position can be behind the read position.
			if ( count < 0 )
				count += clip.samples;
			count = Mathf.Min( count, maxCount );
			if ( count == 0 )
				return 0;

			int channels = clip.channels;
			if ( clipSamples.Length != count * channels )
				clipSamples = new float[ count * channels ];
			clip.GetData( clipSamples, readPosition );
			readPosition = ( readPosition + count ) % clip.samples;

			if ( mono.Length < count )
				mono = new float[ count ];
			for ( int i = 0; i < count; i++ )
			{
				float sum = 0f;
				for ( int c = 0; c < channels; c++ )
					sum += clipSamples[ i * channels + c ];
				mono[ i ] = sum / channels;
			}
			return count;
		}
	}
}
