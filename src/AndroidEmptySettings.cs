/// <summary>
/// Drives the settings backdrop's animations from SettingsButton's static events, subscribing in
/// Awake and unsubscribing in OnDestroy so a destroyed instance is not called. A press plays the
/// show clip, using the small variant only while GUIStarterAndLoader.currentMenu is Metronome; a
/// close press plays the clip that makes the backdrop opaque again. MakeItTransparent,
/// ReadyForDisabling and StartScaleDownSettings are public and are not called within this class.
/// The first two raise OnEveryThingReady and OnReadyForDisabling, and MakeItTransparent raises its
/// event before starting its clip.
/// </summary>
public class AndroidEmptySettings : UnityEngine.MonoBehaviour
{
    public UnityEngine.Animation mainAnimation;
    
    public delegate void AndroidEmptySettings_Callback();
    
    public static event AndroidEmptySettings_Callback OnEveryThingReady;
    
    public static event AndroidEmptySettings_Callback OnReadyForDisabling;
    
    private void Awake()
    {
        SettingsButton.OnPressed += StartScaleUpSettings;
        SettingsButton.OnClosePressed += StartClosing;
    }
    
    private void OnDestroy()
    {
        SettingsButton.OnPressed -= StartScaleUpSettings;
        SettingsButton.OnClosePressed -= StartClosing;
    }
    
    private void StartScaleUpSettings()
    {
        if (GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Metronome)
            mainAnimation.Play("EmptyAndroidMenu_Show");
        else
            mainAnimation.Play("EmptyAndroidMenu_Show_Small");
    }
    
    public void MakeItTransparent()
    {
        if (OnEveryThingReady != null)
            OnEveryThingReady();
        
        mainAnimation.Play("EmptyAndroidMenu_MakeTransparent");
    }
    
    private void StartClosing()
    {
        mainAnimation.Play("EmptyAndroidMenu_MakeNonTransparent");
    }
    
    public void ReadyForDisabling()
    {
        if (OnReadyForDisabling != null)
            OnReadyForDisabling();
    }
    
    public void StartScaleDownSettings()
    {
        if (GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Metronome)
            mainAnimation.Play("EmptyAndroidMenu_Hide");
        else
            mainAnimation.Play("EmptyAndroidMenu_Hide_Small");
    }
}
