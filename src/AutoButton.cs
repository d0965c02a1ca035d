/*
 * Shows the tuner's auto button as enabled or disabled when TunerHistory raises its events, and
 * forwards presses through the static OnPressed_AutoButton event.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoButton : MonoBehaviour
{
    public delegate void AutoButton_Callback();

    public Text text;
    public GameObject imageEnabled;
    public GameObject imageDisabled;

    public static event AutoButton_Callback OnPressed_AutoButton;

    private void Awake () {

        TunerHistory.OnDisableAutoButton += Disable;
        TunerHistory.OnEnableAutoButton += Enable;

    }

    private void OnDestroy () {

        TunerHistory.OnDisableAutoButton -= Disable;
        TunerHistory.OnEnableAutoButton -= Enable;

    }

    public void Pressed () {

        if (OnPressed_AutoButton != null) {
            OnPressed_AutoButton ();
        }

    }

    /// <summary>
    /// Swaps to the enabled image and turns the label green, while Disable does the reverse with a
    /// grey label.
    /// </summary>
    void Enable () {
        imageDisabled.SetActive (false);
        imageEnabled.SetActive (true);
        text.color = new Color32 (128, 201, 0, 255);
    }

    void Disable () {
        imageDisabled.SetActive (true);
        imageEnabled.SetActive (false);
        text.color = new Color32 (128, 128, 128, 255);
    }
}
