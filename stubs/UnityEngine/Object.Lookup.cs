// Stand-in for the engine: finding a component in the scene and the microphone's rate range.
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		public static T FindObjectOfType<T>() where T : Object
		{
			return EngineHost.SceneObjects(false).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public static partial class Microphone
	{
		public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
	}
}
