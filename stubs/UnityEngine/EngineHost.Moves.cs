// Stand-in for the engine: with TraceMoves on, the trace also shows an object moved to another
// whole position ("move <path>: x, y"), like a needle following the input.
namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static bool TraceMoves;

		internal static void Moved(Transform t, Vector3 from, Vector3 to)
		{
			if (!TraceMoves) return;
			if (Mathf.RoundToInt(from.x) == Mathf.RoundToInt(to.x) && Mathf.RoundToInt(from.y) == Mathf.RoundToInt(to.y)) return;
			LogChange(t, "move", Mathf.RoundToInt(to.x) + ", " + Mathf.RoundToInt(to.y));
		}
	}
}
