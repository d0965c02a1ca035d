// Stand-in for the game engine: the events of animation clips. The clips are not written, so the events
// they carry are set on the Animation as "Clip@seconds:Function"; playing Clip calls Function on the
// object's scripts that many seconds later, unless another clip was played first or the object went
// inactive.
using System.Collections;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class Animation
	{
		public string[] clipEvents;
		int played;

		void PlayEvents(string animation)
		{
			played++;
			if (clipEvents == null || go == null || !go.activeInHierarchy) return;
			var runner = GetComponent<MonoBehaviour>();
			if (runner == null) return;
			foreach (var e in clipEvents)
			{
				int at = e.IndexOf('@'), colon = e.IndexOf(':');
				if (e.Substring(0, at) == animation)
					runner.StartCoroutine(CallLater(played, float.Parse(e.Substring(at + 1, colon - at - 1), CultureInfo.InvariantCulture), e.Substring(colon + 1)));
			}
		}

		IEnumerator CallLater(int play, float seconds, string function)
		{
			yield return new WaitForSeconds(seconds);
			if (play == played) foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) Lifecycle.Call(b, function);
		}
	}
}
