// Stand-in for the game engine's uGUI InputField, with only what typing needs: the typed text, shown
// by its textComponent as the engine shows it; the host types into the field at a path.
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public partial class InputField : Selectable
	{
		public Text textComponent;
		[SerializeField] string m_Text = "";
		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; if (textComponent != null) textComponent.text = m_Text; }
		}
	}
}

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static bool TypeText(string path, string text)
		{
			var f = Interactable<InputField>("type", path, "field");
			if (f == null) return false;
			f.text = text;
			return true;
		}
	}
}
