// Stand-in for the engine: the audio clock, on the simulated clock.
namespace UnityEngine
{
	public sealed partial class AudioSettings
	{
		public static double dspTime { get { return Time.time; } }
	}
}
