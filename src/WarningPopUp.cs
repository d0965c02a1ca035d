/*
 * Shows or hides one shared warning popup under a fixed UI anchor. The public method passes the
 * call to the default routine. That routine finds the anchor by its scene path and builds the
 * prefab once, then reuses it. It fills the title and text from localization keys and sets the
 * button to close the warning.
 */
using UnityEngine;

public class WarningPopUp : MonoBehaviour {

    /// <summary>
    /// Set to the show value only when the anchor exists, and left unchanged otherwise.
    /// </summary>
    public static bool warningActive = false;
    private static Transform warningRoot;
    private static Transform warningTransform;

    public static void ShowWarningWindow(bool show, string title = "", string text = "")
    {
        ShowWarningWindow_Default(show, title, text);
    }

    private static void ShowWarningWindow_Default(bool show, string title = "", string text = "")
    {
        // The anchor is only searched for on a show request, so hiding before any show does
        // nothing.
        if (warningRoot == null && show)
        {
            GameObject warningRootGO = GameObject.Find("UI Root (2D)/Camera/Anchor/Warnings");
            if (warningRootGO != null) warningRoot = warningRootGO.transform;
        }

        if (warningRoot != null)
        {
            warningActive = show;

            if (warningTransform == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/Popups/Warning"), Vector3.zero, Quaternion.identity) as GameObject;
                warningTransform = go.transform;
                warningTransform.parent = warningRoot;
                warningTransform.localScale = Vector3.one;
                warningTransform.localPosition = new Vector3(0f, 0f, -150f);
            }
            else
            {
                warningTransform.gameObject.SetActive(show);
            }

            if (show)
            {
                Transform t = null;
                
                // Title and text are localization keys, and the title is wrapped in a colour
                // markup tag pair.
                t = warningTransform.Find("Title");
                UILabel label = t.GetComponent<UILabel>();
                label.text = "[80C900]" + Localization.Get(title) + "[-]";

                t = warningTransform.Find("Text");
                label = t.GetComponent<UILabel>();
                label.text = Localization.Get(text);

                t = warningTransform.Find("Button");
                if (t != null)
                {
                    ButtonScript bs = t.GetComponent<ButtonScript>();
                    if (bs != null)
                    {
                        bs.id = ButtonScript.Button.CloseWarningWindow;
                    }
                }
            }
        }
    }

    private static void ShowWarningWindow_Android(bool show, string title = "", string text = "")
    {
    }

    private static void ShowWarningWindow_iOS(bool show, string title = "", string text = "")
    {
    }

    private static void ShowWarningWindow_WP8(bool show, string title = "", string text = "")
    {
    }

}
