// Stand-in for the NGUI plug-in's label widget: it keeps its text and pixel width, and traces a text change that shows, like the engine's Text.
using UnityEngine;

public class UILabel : MonoBehaviour {
	private string mText;
	public int width;

	public string text {
		get { return mText; }
		set {
			if (mText == value) return;
			mText = value;
			EngineHost.LogChange(this, "text", value);
		}
	}
}
