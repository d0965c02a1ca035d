// Stand-in for the app-store billing service: it lists its products with their titles and prices, and
// answers every purchase and restore as unpaid. Only a test's own call to SetBought makes a product
// bought; the store then answers with the receipt and signature that the test gave.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public class Product
	{
		public string productId, title, price, currencyCode;
		public float priceValue;
	}

	public class Purchase
	{
		public string productId, receipt, signature;
	}

	public static class BillingService
	{
		static readonly Product[] catalog = {
			Item("com.drasaren.guitartuna.proversion", "Pro version", 4.99f),
			Item("com.drasaren.guitartuna.custombundle", "All tunings", 2.99f),
			Item("com.drasaren.guitartuna.chordsall", "All chords", 2.99f),
			Item("com.drasaren.guitartuna.chordsopen", "Open chords", 0.99f),
			Item("com.drasaren.guitartuna.chordspower", "Power chords", 0.99f),
			Item("com.drasaren.guitartuna.chordsseventh", "7th chords", 0.99f),
			Item("com.drasaren.guitartuna.chordsashape", "A shape chords", 0.99f),
			Item("com.drasaren.guitartuna.chordseshape", "E shape chords", 0.99f),
			Item("com.drasaren.guitartuna.bundle1", "Power tunings", 0.99f),
			Item("com.drasaren.guitartuna.bundle2", "Open tunings", 0.99f),
			Item("com.drasaren.guitartuna.ukulele", "Ukulele and cavaquinho tunings", 0.99f),
			Item("com.drasaren.guitartuna.bass4", "Bass tunings", 0.99f),
			Item("com.drasaren.guitartuna.banjo", "Banjo tunings", 0.99f),
			Item("com.drasaren.guitartuna.guitar7", "7-string guitar tunings", 0.99f),
			Item("com.drasaren.guitartuna.guitar12", "12-string guitar tunings", 0.99f),
			Item("com.drasaren.guitartuna.balalaika", "Balalaika tunings", 0.99f),
			Item("com.drasaren.guitartuna.violin", "Violin tunings", 0.99f),
			Item("com.drasaren.guitartuna.guitars", "Guitars tunings", 0.99f),
			Item("com.drasaren.guitartuna.otherinstruments", "Other tunings", 0.99f),
			Item("com.drasaren.guitartuna.mandolin", "Mandolin tunings", 0.99f),
		};
		static readonly Dictionary<string, Purchase> bought = new Dictionary<string, Purchase>();

		static BillingService() { EngineHost.OnReset(bought.Clear); }

		static Product Item(string id, string title, float value)
		{
			return new Product { productId = id, title = title, priceValue = value, currencyCode = "USD", price = "$" + value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) };
		}

		static bool Offline() { return Application.internetReachability == NetworkReachability.NotReachable; }

		// The store's answer: the asked products it sells, in the order asked; none while offline.
		public static void QueryProducts(string[] productIds, Action<Product[]> onListed, Action<string> onFailed)
		{
			if (Offline()) { onFailed("Store unreachable"); return; }
			List<Product> listed = new List<Product>();
			foreach (string id in productIds)
				foreach (Product p in catalog) if (p.productId == id) listed.Add(p);
			onListed(listed.ToArray());
		}

		public static void Purchase(string productId, Action<Purchase> onPurchased, Action<string> onFailed)
		{
			Purchase p;
			if (Offline()) onFailed("Store unreachable");
			else if (bought.TryGetValue(productId, out p)) onPurchased(p);
			else onFailed("Payment not completed");
		}

		public static void Restore(Action<Purchase[]> onRestored, Action<string> onFailed)
		{
			if (Offline()) { onFailed("Store unreachable"); return; }
			onRestored(new List<Purchase>(bought.Values).ToArray());
		}

		// For tests only: the store now holds this product as bought with this receipt and signature.
		public static void SetBought(string productId, string receipt, string signature)
		{
			bought[productId] = new Purchase { productId = productId, receipt = receipt, signature = signature };
		}
	}
}
