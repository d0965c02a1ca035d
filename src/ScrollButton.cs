/*
 * Forwards clicks from a list item to the shared TunerGUI reached through the GUIChooser
 * singleton. For tuning-related buttons it passes the parent object's name, and it flips a
 * show/hide arrow between its two states.
 */
using UnityEngine;

public class ScrollButton : MonoBehaviour
{

    public ButtonScript.Button id;

    TunerGUI mainGUI;
    UISprite sprite;
    Transform mTransform;

    private void Awake()
    {
        mTransform = transform;
    }
    void Start()
    {
        mainGUI = SingletonBehaviour<GUIChooser>.Instance.root;
        sprite = mTransform.parent.Find ("Button").GetComponent<UISprite>();
        mTransform.GetComponent<UIButtonMessage>().target = gameObject;
    }

    void ClickItem()
    {
        if (id != ButtonScript.Button.ChooseOtherTuning && id != ButtonScript.Button.TuningStoreButton && id != ButtonScript.Button.HideTuningSubLevel && id != ButtonScript.Button.ShowTuningSubLevel)
        {
            mainGUI.ButtonClicked(id);
        }
        else
        {
            mainGUI.ButtonClickedWithParameter(id, mTransform.parent.name);
            // After each click a Show button becomes Hide with the down arrow, and back again, so
            // the next click toggles the sub-level.
            if(id == ButtonScript.Button.ShowTuningSubLevel)
           {
               id = ButtonScript.Button.HideTuningSubLevel;
               sprite.spriteName = "arrowdown";
           }
           else if(id == ButtonScript.Button.HideTuningSubLevel)
           {
               id = ButtonScript.Button.ShowTuningSubLevel;
               sprite.spriteName = "arrowup";
           }
        }
     
    }

    public void SpecialCustomButton()
    {
        // This can be called before Start has run, so the GUI reference is looked up when needed.
        if (mainGUI == null)
        {
            mainGUI = SingletonBehaviour<GUIChooser>.Instance.root;
        }
        mainGUI.ButtonClicked(ButtonScript.Button.ShowCustomeTuningList);
    }
}
