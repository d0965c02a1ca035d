/*
 * Links settings widgets to the shared TunerGUI. Change handlers forward a slider's value, and
 * press handlers flip a slider between 0 and 1. The calibration buttons step the shared
 * GUIChooser.calibrateHz within 415 to 466, save it in PlayerPrefs under CalibrateHz, and refresh
 * its label and reset button.
 */
using UnityEngine;

public class SliderChanger : MonoBehaviour
{
    TunerGUI mainGUI;

    public UISlider slider;
    public UISlider sliderMute;
    public UISlider sliderNotification;
    public UISlider sliderPro;
    public UILabel settingTuningName;
    public UILabel calibrateText;
    public GameObject calibrateResetButton;


    void Awake()
    {
        // Runs before mainGUI is assigned. SetCalibrateText does not use mainGUI, but
        // calibrateResetButton must be assigned or this call throws.
        SetCalibrateText();
        mainGUI = SingletonBehaviour<GUIChooser>.Instance.root;
    }

    public void OnChangeLeft()
    {
        mainGUI.OnSliderChangeLeft(slider.value);
    }

    public void OnPressLeft()
    {
        // Any value other than exactly 1 becomes 1, so a slider left partway is switched on.
        slider.value = (slider.value == 1) ? 0 : 1;
    }

    public void OnChangeMute()
    {
        mainGUI.OnSliderChangeMute(sliderMute.value);
    }

    public void OnPressMute()
    {
        sliderMute.value = (sliderMute.value == 1) ? 0 : 1;
    }

    public void OnChangeNotification()
    {
        mainGUI.OnSliderChangeNotification(sliderNotification.value);
    }

    public void OnPressNotigfication()
    {
        sliderNotification.value = (sliderNotification.value == 1) ? 0 : 1;
    }

    public void OnChangePro()
    {
        mainGUI.OnSliderChangePro (sliderPro.value);
    }

    public void OnPressPro()
    {
        if (sliderPro != null)
        {
            sliderPro.value = (sliderPro.value == 1) ? 0 : 1;
        }
        else
        {
            // With no slider assigned, the setting is toggled from mainGUI.proAccuracy, and any
            // slider tagged SliderPro is then set from proAccuracy as read after the call.
            mainGUI.OnSliderChangePro(mainGUI.proAccuracy ? 0 : 1);
            GameObject slider = GameObject.FindGameObjectWithTag("SliderPro");
            if (slider != null)
            {
                UISlider uiSlider = slider.GetComponent<UISlider>();
                if (uiSlider != null)
                {
                    if (mainGUI.proAccuracy)
                    {
                        uiSlider.value = 1;
                    }
                    else
                    {
                        uiSlider.value = 0;
                    }
                }
            }
        }
    }

    public void ChangeTuning(string name)
    {
        settingTuningName.text = Localization.Get("tuningText") + " " + Localization.Get(name);
    }

    public void CalibrateIncrease()
    {
        GUIChooser.calibrateHz++;
        // The value is clamped after the step, so presses at the top leave it at 466; each press
        // is saved.
        if (GUIChooser.calibrateHz > 466)
        {
            GUIChooser.calibrateHz = 466;
        }
        SetCalibrateText();
        PlayerPrefs.SetInt("CalibrateHz", GUIChooser.calibrateHz);
    }

    public void CalibrateDecrease()
    {
        GUIChooser.calibrateHz--;
        if (GUIChooser.calibrateHz < 415)
        {
            GUIChooser.calibrateHz = 415;
        }
        SetCalibrateText();
        PlayerPrefs.SetInt("CalibrateHz", GUIChooser.calibrateHz);
    }

    private void SetCalibrateText()
    {
        if (calibrateText != null)
        {
            calibrateText.text = "" + GUIChooser.calibrateHz + " " + Localization.Get("Hz");
        }
        // The reset button shows only while the value differs from 440, the value CalibrateReset
        // restores.
        if (GUIChooser.calibrateHz != 440)
        {
            calibrateResetButton.SetActive(true);
        }
        else
        {
            calibrateResetButton.SetActive(false);
        }
    }

    public void CalibrateReset()
    {
        GUIChooser.calibrateHz = 440;
        SetCalibrateText();
        PlayerPrefs.SetInt("CalibrateHz", GUIChooser.calibrateHz);
    }
}
