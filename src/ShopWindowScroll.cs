/*
 * Builds the shop's scrollable product list once from an array of product IDs and later hides
 * prices for owned items. Set adds a header object, then up to three featured items in a fixed
 * order, then a second header, then the remaining IDs that are not filtered out. Every item goes
 * through SetupItem and Instantiator and is recorded in shopItemList, which DisablePriceForItem
 * scans. The shadow overlay is hidden a quarter second after building, or on enable if the content
 * already has children. Restore presses raised by ShopSettings are forwarded to shopScript on the
 * GUIStarterAndLoader singleton.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Contains list of items and manages it
/// </summary>
public class ShopWindowScroll : MonoBehaviour
{
	public GameObject scrollContent;
    public GameObject shopItem_MostPopular;
    public GameObject shopItem_Other;
    public GameObject shopItem;            // items prefab

    public Text loadingText;
    public GameObject shadow;

    private bool shopInited;

    GameObject child;
    ShopItem item;
    List<ShopItem> shopItemList = new List<ShopItem>();

    void Start()
    {
        ShopSettings.OnRestorePressed += RestoreButtonPressed;
    }

    void OnDestroy()
    {
        ShopSettings.OnRestorePressed -= RestoreButtonPressed;
    }

    void OnEnable()
    {
        if (scrollContent != null && scrollContent.transform != null && scrollContent.transform.childCount > 0)
        {
            if (shadow != null)
                shadow.SetActive(false);
        }
    }

    /// <summary>
    /// The clone is parented first, then the prefab's anchored position and offsets are copied onto
    /// it and its scale is reset to one, because SetParent keeps the world position by default.
    /// Both casts require a RectTransform on the prefab.
    /// </summary>
    GameObject Instantiator(GameObject prefab, Transform parent)
    {
        GameObject newObject = Instantiate(prefab);
        newObject.transform.SetParent(parent);

        RectTransform r_newObj = (RectTransform)newObject.transform;
        RectTransform r_item = (RectTransform)prefab.transform;

        r_newObj.anchoredPosition3D = r_item.anchoredPosition3D;
        r_newObj.offsetMax = r_item.offsetMax;
        r_newObj.offsetMin = r_item.offsetMin;

        r_newObj.localScale = Vector3.one;

        return newObject;
    }

    void SetupItem(string productId)
    {
        // The child and item fields are overwritten on every call. An item is listed only when the
        // clone carries a ShopItem component.
        child = Instantiator(shopItem, scrollContent.transform);

        if (child != null)
        {
            item = child.GetComponent<ShopItem>();

            if (item != null)
            {
                item.Set(productId);
                shopItemList.Add(item);
            }
        }
    }


    public void Set(string[] productIds)
    {
        // Because of this flag, later calls add nothing. The flag is set only after the whole list
        // has been built.
        if (!shopInited)
        {
            Instantiator(shopItem_MostPopular, scrollContent.transform);

            // Each featured loop stops at its first match, so a duplicated ID adds one item, and
            // an ID that is absent adds none while the header still appears.
            for (int i = 0; i < productIds.Length; i++)
            {
                if (productIds[i] == "com.drasaren.guitartuna.proversion")
                {
                    SetupItem(productIds[i]);
                    break;
                }
            }

            for (int i = 0; i < productIds.Length; i++)
            {
                if (productIds[i] == "com.drasaren.guitartuna.custombundle")
                {
                    SetupItem(productIds[i]);
                    break;
                }
            }

            for (int i = 0; i < productIds.Length; i++)
            {
                if (productIds[i] == "com.drasaren.guitartuna.chordsall")
                {
                    SetupItem(productIds[i]);
                    break;
                }
            }

            Instantiator(shopItem_Other, scrollContent.transform);

            // In array order, this loop skips the three featured IDs, every ID that contains
            // "chords" and five fixed IDs, and adds the rest. A duplicate here is added twice. For
            // example, {A, "...chordsopen", B} adds A and then B.
            for (int i = 0; i < productIds.Length; i++)
            {
                if (productIds[i] == "com.drasaren.guitartuna.chordsopen" || productIds[i] == "com.drasaren.guitartuna.chordspower")
                    continue;

                if (productIds[i] == "com.drasaren.guitartuna.chordsall" || productIds[i] == "com.drasaren.guitartuna.custombundle" || productIds[i] == "com.drasaren.guitartuna.proversion")
                    continue;

                if (productIds[i].Contains("chords"))
                    continue;

                if (productIds[i] == "com.drasaren.guitartuna.balalaika" || productIds[i] == "com.drasaren.guitartuna.banjo" || productIds[i] == "com.drasaren.guitartuna.mandolin" || productIds[i] == "com.drasaren.guitartuna.guitar7" || productIds[i] == "com.drasaren.guitartuna.guitar12")
                    continue;

                SetupItem(productIds[i]);
            }

            shopInited = true;

            // A coroutine cannot start on an inactive object. In that case OnEnable hides the
            // shadow once content exists.
            if (gameObject.activeSelf)
                StartCoroutine(DisableShadow());
        }
    }

    IEnumerator DisableShadow()
    {
        yield return new WaitForSeconds(.25f);
        shadow.SetActive(false);
    }

    //  Disabling purchase price for item by product ID
    public void DisablePriceForItem(string productId)
    {
        // Matching uses each item's transform name, not the ID passed to Set. The proversion ID
        // hides every price. The chordsall ID hides items whose name contains "chords", and
        // custombundle hides those whose name lacks it, with both skipping the item named
        // proversion. Any other ID hides only an exact name match. For example, chordsall with
        // items named "...chordsall" and "...banjo" hides only the first price.
        for (int i = 0; i < shopItemList.Count; i++)
        {
            if (productId == "com.drasaren.guitartuna.proversion")
            {
                shopItemList[i].DisablePrice();
            }
            else if (productId == "com.drasaren.guitartuna.chordsall")
            {
                if (shopItemList[i].transform.name.Contains("chords") && shopItemList[i].transform.name != "com.drasaren.guitartuna.proversion")
                {
                    shopItemList[i].DisablePrice();
                }
            }
            else if (productId == "com.drasaren.guitartuna.custombundle")
            {
                if (!shopItemList[i].transform.name.Contains("chords") && shopItemList[i].transform.name != "com.drasaren.guitartuna.proversion")
                {
                    shopItemList[i].DisablePrice();
                }
            }
            else
            {
                if (shopItemList[i].transform.name == productId)
                {
                    shopItemList[i].DisablePrice();
                }
            }
        }
    }

    /// <summary>
    /// With show true the message shows no internet when offline, otherwise ShopWindow.shopText or the
    /// default loading text; false clears it.
    /// </summary>
    public void LoadingText(bool show)
    {
        if (show)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (String.IsNullOrEmpty(ShopWindow.shopText))
                {
                    loadingText.text = Localization.Get("loadingText");
                }
                else
                {
                    loadingText.text = ShopWindow.shopText;
                }
            }
            else
            {
                loadingText.text = Localization.Get("NoInternetTitle");
            }
        }
        else
        {
            loadingText.text = string.Empty;
        }
    }

    void RestoreButtonPressed()
    {
        // This needs the singleton instance and its shopScript to be set when ShopSettings raises
        // the restore event.
        SingletonBehaviour<GUIStarterAndLoader>.Instance.shopScript.RestorePressed();
    }
}
