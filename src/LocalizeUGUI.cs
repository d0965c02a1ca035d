using UnityEngine;
using UnityEngine.UI;

public class LocalizeUGUI : MonoBehaviour 
{
    /// <summary>
    /// Localization key.
    /// </summary>
    public string key;

    /// <summary>
    /// Keeps OnEnable from localizing before Start has run once.
    /// </summary>
    bool mStarted = false;

    /// <summary>
    /// Force-localize the widget.
    /// </summary>

    public string value { set { if (!string.IsNullOrEmpty(value)) { Text lbl = GetComponent<Text>(); if (lbl != null) lbl.text = value; } } }

    /// <summary>
    /// Localize the widget on enable, but only if it has been started already.
    /// </summary>

    void OnEnable()
    {
        if (mStarted)
        {
            OnLocalize();
        }
    }

    /// <summary>
    /// Localize the widget on start.
    /// </summary>

    void Start() 
    { 
        mStarted = true;

        OnLocalize();
    }

    /// <summary>
    /// Localize the widget.
    /// </summary>

    void OnLocalize()
    {
        // If no localization key has been specified, use the label's text as the key
        if (string.IsNullOrEmpty(key))
        {
            Text lbl = GetComponent<Text>();

            if (lbl != null)
            {
                // The label text becomes the key only once; later calls reuse it even after the
                // text is replaced by the translation.
                key = lbl.text;
            }
        }
        // If we still don't have a key, leave the value as blank
        if (!string.IsNullOrEmpty(key))
        {
            
            value = Localization.Get(key);
        }
    }
}
