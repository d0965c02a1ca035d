using UnityEngine;
using System;
using System.Collections.Generic;
using Billing;

/// <summary>
/// The shop's purchase side, made from Prefabs/ShopChecker.
/// It asks the store for the products and their prices, fills the shop list, buys and restores.
/// A purchase counts only once its signature passes AndroidDecrypt with the app's key from
/// AndroidPK; then its SaveShop flag is set.
/// </summary>
public class ShopWindow : MonoBehaviour {

	public delegate void ShopWindow_Callback();

	public static event ShopWindow_Callback OnDestroyTuningList;

	public static string shopText;

	// Product IDs in the order of the SaveShop flags they open.
	static readonly string[] productIds = {
		"com.drasaren.guitartuna.proversion", "com.drasaren.guitartuna.chordsall", "com.drasaren.guitartuna.chordsopen",
		"com.drasaren.guitartuna.chordspower", "com.drasaren.guitartuna.chordsseventh", "com.drasaren.guitartuna.chordsashape",
		"com.drasaren.guitartuna.chordseshape", "com.drasaren.guitartuna.custombundle", "com.drasaren.guitartuna.bundle1",
		"com.drasaren.guitartuna.bundle2", "com.drasaren.guitartuna.ukulele", "com.drasaren.guitartuna.bass4",
		"com.drasaren.guitartuna.banjo", "com.drasaren.guitartuna.guitar7", "com.drasaren.guitartuna.guitar12",
		"com.drasaren.guitartuna.balalaika", "com.drasaren.guitartuna.violin", "com.drasaren.guitartuna.guitars",
		"com.drasaren.guitartuna.otherinstruments", "com.drasaren.guitartuna.mandolin" };

	Dictionary<string, Product> products;
	string[] listed;
	ShopWindowScroll scroll;

	void Start() {
		BillingService.QueryProducts(productIds, ProductsListed, ProductsFailed);
	}

	/// <summary>
	/// The tuner settings are destroyed here, so their tuning list is built again after the shop.
	/// </summary>
	public void ShowShopWindow(int tab) {
		if (OnDestroyTuningList != null) OnDestroyTuningList();

		scroll = FindObjectOfType<ShopWindowScroll>();
		scroll.LoadingText(true);
		if (products == null)
			BillingService.QueryProducts(productIds, ProductsListed, ProductsFailed);
		else
			ShowProducts();
	}

	void ProductsListed(Product[] listedProducts) {
		products = new Dictionary<string, Product>();
		listed = new string[listedProducts.Length];
		for (int i = 0; i < listedProducts.Length; i++) {
			products[listedProducts[i].productId] = listedProducts[i];
			listed[i] = listedProducts[i].productId;
		}
		if (scroll != null && scroll.gameObject.activeInHierarchy) ShowProducts();
	}

	void ProductsFailed(string error) {
		Debug.Log("Shop: " + error);
	}

	void ShowProducts() {
		scroll.Set(listed);
		scroll.LoadingText(false);
	}

	public Product GetProduct(string productId) {
		return products[productId];
	}

	public void Buy(string productId) {
		shopText = null;
		BillingService.Purchase(productId, Purchased, PurchaseFailed);
	}

	void PurchaseFailed(string error) {
		shopText = error;
		scroll.LoadingText(true);
	}

	public void RestorePressed() {
		shopText = null;
		BillingService.Restore(Restored, PurchaseFailed);
	}

	void Restored(Purchase[] A) {
		int opened = 0;
		foreach (Purchase p in A) {
			if (Verified(p)) {
				Open(p.productId);
				opened++;
			}
		}
		if (opened == 0) {
			shopText = Localization.Get("restoreNothing");
			scroll.LoadingText(true);
		}
	}

	void Purchased(Purchase A) {
		if (!Verified(A)) {
			Debug.LogWarning("Shop: purchase not verified");
			return;
		}
		Open(A.productId);
		Product p = products[A.productId];
		SingletonBehaviour<FacebookStuff>.Instance.PublishPurchase(p.priceValue, p.currencyCode, "product", A.productId);
	}

	// A key or signature that cannot be read fails the check like a wrong signature.
	bool Verified(Purchase A) {
		try {
			return new AndroidDecrypt().VerifyPublicPrivateBase64(A.receipt, A.signature, new AndroidPK().GetPK());
		} catch (Exception) {
			return false;
		}
	}

	void Open(string productId) {
		switch (Array.IndexOf(productIds, productId)) {
		case 0: SaveShop.proVersion = true; break;
		case 1: SaveShop.chordsAllOpen = true; break;
		case 2: SaveShop.openChordsOpen = true; break;
		case 3: SaveShop.powerChordsOpen = true; break;
		case 4: SaveShop.seventhChordsOpen = true; break;
		case 5: SaveShop.aShapeChordsOpen = true; break;
		case 6: SaveShop.eShapeChordsOpen = true; break;
		case 7: SaveShop.guitarCustomOpen = true; break;
		case 8: SaveShop.bundle1Open = true; break;
		case 9: SaveShop.bundle2Open = true; break;
		case 10: SaveShop.ukulele1Open = true; break;
		case 11: SaveShop.bass41Open = true; break;
		case 12: SaveShop.banjo41Open = true; break;
		case 13: SaveShop.guitar71Open = true; break;
		case 14: SaveShop.guitar121Open = true; break;
		case 15: SaveShop.balalaika1Open = true; break;
		case 16: SaveShop.violin1Open = true; break;
		case 17: SaveShop.guitars1Open = true; break;
		case 18: SaveShop.otherInstr1Open = true; break;
		case 19: SaveShop.mandolin1Open = true; break;
		}
		if (scroll != null) scroll.DisablePriceForItem(productId);
	}
}
