/*
 * Shows the shop's settings panel and passes its restore action on to listeners. Awake caches the
 * CanvasGroup on the "Root" child and subscribes to the static back-button and settings-button
 * events, and OnDestroy removes both subscriptions. StartAnimation acts only while the shop is the
 * current main menu, and it marks settings as the current secondary screen until OnDisable resets
 * that to None. RestorePressed waits in a coroutine before it raises its events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopSettings : MonoBehaviour
{
    public Animation iOSAnimation;
    public Animation androidAnimation;

    private CanvasGroup rootCanvasGroup;

    public static event ShopSettings_Callback OnCloseSettings;
    public static event ShopSettings_Callback OnRestorePressed;
    public delegate void ShopSettings_Callback();

    void Awake()
    {
        // This needs a direct child named "Root" that has a CanvasGroup, or the later alpha
        // assignment fails.
        rootCanvasGroup = transform.FindChild("Root").GetComponent<CanvasGroup>();
        BackButton.OnPressed += iOSBackButtonPressed;
        SettingsButton.OnReady += StartAnimation;
    }

    void OnDestroy()
    {
        BackButton.OnPressed -= iOSBackButtonPressed;
        SettingsButton.OnReady -= StartAnimation;
    }

    void OnDisable()
    {
        GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.None;

    }

    void iOSBackButtonPressed()
    {
    }

    void StartAnimation()
    {
        // The settings button's ready event can fire outside the shop, so the panel is not opened
        // then.
        if (GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Shop)
            return;

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        GUIStarterAndLoader.currentSecondaryMenu = GlobalState.SecondaryScreens.Shop_Settings;

        // The alpha is restored to fully visible before the animation plays.
        rootCanvasGroup.alpha = 1;
        androidAnimation.Play("AnimateSettings_Android");
    }


    public void RestorePressed()
    {
        StartCoroutine(PressedCoroutine());
    }

    IEnumerator PressedCoroutine()
    {
        // Waits Constants.BUTTON_WAIT_TIME seconds before raising the events; restore always fires before close.
        yield return new WaitForSeconds(Constants.BUTTON_WAIT_TIME);
        if (OnRestorePressed != null) OnRestorePressed();
        if (OnCloseSettings != null) OnCloseSettings();
    }
}
