using System.Collections.Generic;

namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// Audio output routes of the device, listed by the iOS audio session; empty elsewhere.
	/// </summary>
	public class iosAudioManager : SingletonBehaviour<iosAudioManager>
	{
		public enum OutputPortType
		{
			Unknown = 0
		}

		public List<OutputPortType> Outputs = new List<OutputPortType>();

		void Awake()
		{
			RegisterSingleton();
		}

		void OnDestroy()
		{
			UnregisterSingleton();
		}
	}
}
