// Stand-in for the NGUI plug-in's label widget: it keeps its text and, like the engine's Text, traces a change that shows.
using UnityEngine;

public class UILabel : MonoBehaviour {
	private string mText;

	public string text {
		get { return mText; }
		set {
			if (mText == value) return;
			mText = value;
			if (gameObject.activeInHierarchy && EngineHost.frameStarted) EngineHost.Log("text " + EngineHost.PathOf(transform) + ": " + value);
		}
	}
}
