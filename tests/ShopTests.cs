/*
 * Exercises the shop screen and the purchase signature check. OpenShop launches the app off
 * Android with a chosen reachability and walks to the shop. It then puts the platform and
 * reachability back to Android and LAN for the rest of the test. A purchase signed with a fresh
 * RSA key shows that restore refuses it, and a separate test checks AndroidDecrypt against a key
 * it is given.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Billing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests {

	const string Shop = "Canvas/Fullscreen/ShopMainScroll(Clone)/";
	const string Receipt = "{\"productId\":\"com.drasaren.guitartuna.proversion\",\"purchaseState\":0}";

	// Off Android the bottom menu shows Shop; the app is opened at Tools, then the shop.
	static void OpenShop(NetworkReachability internet) {
		EngineHost.Platform = RuntimePlatform.WindowsPlayer;
		EngineHost.InternetReachable = internet;
		App.Launch();
		App.Press("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)/Tools");
		EngineHost.PressButton("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)/Shop");
		EngineHost.Run(2f);
		// Restored after the shop opens, so later steps and later tests run as Android with a
		// network.
		EngineHost.Platform = RuntimePlatform.Android;
		EngineHost.InternetReachable = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	static string Sign(RSA rsa, string data) {
		// SHA1 with PKCS#1 v1.5 padding, returned as Base64, the form VerifyPublicPrivateBase64
		// takes.
		return Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(data), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
	}

	[Fact]
	public void ShopListsPricesBuysUnpaidRestoresNothingAndGoesBack() {
		OpenShop(NetworkReachability.ReachableViaLocalAreaNetwork);
		Assert.Equal("$4.99", App.TextOf(Shop + "Content/com.drasaren.guitartuna.proversion/Price"));
		Assert.Equal("Power tunings", App.TextOf(Shop + "Content/com.drasaren.guitartuna.bundle1/Title"));
		// The banjo product gets no entry in the list.
		Assert.Null(GameObject.Find(Shop + "Content/com.drasaren.guitartuna.banjo"));
		// An empty loading text means the product list has loaded.
		Assert.Equal("", App.TextOf(Shop + "LoadingText"));

		EngineHost.PressButton(Shop + "Content/com.drasaren.guitartuna.proversion");
		// Pressing a product with no completed payment reports the failure in the loading text.
		Assert.Equal("Payment not completed", App.TextOf(Shop + "LoadingText"));

		// Bought at the store, but signed with a key other than the app's: the check refuses it.
		using (RSA rsa = RSA.Create(2048)) BillingService.SetBought("com.drasaren.guitartuna.proversion", Receipt, Sign(rsa, Receipt));
		App.Press(Shop + "Settings");
		App.Press("Canvas/Fullscreen/ShopSettings(Clone)/Root/Restore");
		Assert.Equal("No purchases to restore", App.TextOf(Shop + "LoadingText"));
		Assert.False(SaveShop.proVersion);
		// Restore also closes the settings screen.
		Assert.False(GameObject.Find("Canvas/Fullscreen/ShopSettings(Clone)").activeSelf);

		App.Escape();
		// Escape from the shop returns to the Tools screen it was opened from.
		Assert.True(GameObject.Find("Canvas/Fullscreen/ToolsMain(Clone)").activeInHierarchy);
		Assert.False(GameObject.Find(Shop.TrimEnd('/')).activeInHierarchy);
	}

	[Fact]
	public void OfflineShopShowsTheNoInternetTitle() {
		OpenShop(NetworkReachability.NotReachable);
		Assert.Equal("No internet connection", App.TextOf(Shop + "LoadingText"));
		// Offline, no product entries are created.
		Assert.Equal(0, GameObject.Find(Shop + "Content").transform.childCount);
	}

	[Fact]
	public void SignatureCheckAcceptsItsKeysSignatureAndRefusesATamperedOne() {
		EngineHost.Reset();
		using (RSA rsa = RSA.Create(2048)) {
			// The public key is passed as Base64 of its SubjectPublicKeyInfo encoding.
			string key = Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
			byte[] signature = Convert.FromBase64String(Sign(rsa, Receipt));

			Assert.True(new AndroidDecrypt().VerifyPublicPrivateBase64(Receipt, Convert.ToBase64String(signature), key));
			// Flipping one bit in the middle byte of the signature must make the same receipt
			// fail.
			signature[signature.Length / 2] ^= 1;
			Assert.False(new AndroidDecrypt().VerifyPublicPrivateBase64(Receipt, Convert.ToBase64String(signature), key));
		}
	}
}
