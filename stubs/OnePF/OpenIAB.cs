// Stand-in for the OpenIAB billing plug-in (OnePF) and its event manager: billing is supported,
// the inventory is empty, every purchase fails as unpaid and consuming succeeds. Only a test's own
// call (AddPurchase, checked at run time to come from Game.Tests) may add a purchase. Written for
// this project.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace OnePF {
	public enum OptionsVerifyMode { VERIFY_EVERYTHING }
	public class Options {
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}
	public static class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}
	public class Purchase {
		public string Sku;
		public override string ToString() { return "Purchase: " + Sku; }
	}
	public class Inventory {
		internal readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
		public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }
		public Purchase GetPurchase(string sku) { return purchases.TryGetValue(sku, out Purchase p) ? p : null; }
		public override string ToString() { return "Inventory: " + purchases.Count + " purchases"; }
	}

	public static class OpenIAB {
		static readonly Inventory inventory = new Inventory();

		/// <summary>Tests only: the store reports a paid purchase of this SKU (it is then in the
		/// inventory until consumed). The host can see the stand-ins' internals too, so the caller is checked.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddPurchase(string sku) {
			if (Assembly.GetCallingAssembly().GetName().Name != "Game.Tests") throw new InvalidOperationException("Only a test may add a purchase.");
			Purchase p = new Purchase { Sku = sku };
			inventory.purchases[sku] = p;
			OpenIABEventManager.purchaseSucceededEvent?.Invoke(p);
		}

		/// <summary>A new player process (Engine.Reset): an empty inventory and no listeners.</summary>
		internal static void Reset() {
			inventory.purchases.Clear();
			OpenIABEventManager.Clear();
		}

		public static void init(Options options) { OpenIABEventManager.billingSupportedEvent?.Invoke(); }
		public static void queryInventory() { OpenIABEventManager.queryInventorySucceededEvent?.Invoke(inventory); }
		public static void purchaseProduct(string sku, string developerPayload) {
			OpenIABEventManager.purchaseFailedEvent?.Invoke(6, "Purchase of " + sku + " not paid");
		}
		public static void consumeProduct(Purchase purchase) {
			inventory.purchases.Remove(purchase.Sku);
			OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
		}
	}
}

/// <summary>Stand-in for the plug-in's event manager object: the events the billing calls raise.</summary>
public class OpenIABEventManager : MonoBehaviour {
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<OnePF.Purchase> purchaseSucceededEvent;
	public static Action<int, string> purchaseFailedEvent;
	public static Action<OnePF.Purchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;

	internal static void Clear() {
		billingSupportedEvent = null; billingNotSupportedEvent = null;
		queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
		purchaseSucceededEvent = null; purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
	}
}
