/*
 * Runs in-app billing through OpenIAB against the Google store and keeps, for each entry of sku, a
 * flag and the purchase of a product found owned or just bought. Awake takes Variables from the
 * same GameObject; when its gameOpenIAB is set, OnEnable and OnDisable add and remove the event
 * handlers and Start sizes both arrays to sku.Length. shopInit starts billing,
 * billingSupportedEvent sets shopStatus to 1 and queries the inventory, and the inventory and
 * purchase callbacks raise flags that shopCheckPurchase hands out one at a time.
 */
using UnityEngine;
using OnePF;

public class OpenIABShop : MonoBehaviour {
	private Variables variables;

	/// <summary>
	/// 0 until billing reports back, then 1 when supported or 2 when not; shopInit does nothing
	/// once it is 1.
	/// </summary>
	public int shopStatus;
	public string public_key;
	public string[] sku;
	
	private bool[] purchased;
	private OnePF.Purchase[] purchaseData;

	
	
	void Awake() {
		variables = GetComponent<Variables>();
	}
	
	public void shopInit() {
		if (shopStatus != 1) {
			var options = new Options();
			// Purchases are verified with public_key, the key registered here for the Google
			// store.
			options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		    options.storeKeys = new System.Collections.Generic.Dictionary<string, string> {
				{ OpenIAB_Android.STORE_GOOGLE, public_key }
			};
		    OpenIAB.init( options );
		}
	}

	public void shopPurchase(int product) {
		// product indexes sku; an index outside the array throws IndexOutOfRangeException before
		// the store is called.
		OpenIAB.purchaseProduct(sku[product], string.Empty);
	}

	/// <summary>
	/// Returns the lowest index whose flag is set, or -1 if none, and clears that flag; flags
	/// {false, true, true} give 1 now and 2 on the next call. Indices other than 0 and 5 are
	/// consumed, so those products can be bought again.
	/// </summary>
	public int shopCheckPurchase() {
		for (int i=0; i<purchased.Length; i++) {
			if (purchased[i]) {
				purchased[i] = false;
				
				if (i!=0 && i!=5) {
					OpenIAB.consumeProduct(purchaseData[i]);
				}
				return i;
			}
		}
		return -1;
	}
	
	
	
	void OnEnable() {
		if (variables.gameOpenIAB) {
			OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
	}

	void OnDisable() {
		if (variables.gameOpenIAB) {
			OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}
	}

	void Start() {
		if (variables.gameOpenIAB) {
			purchased = new bool[sku.Length];
			purchaseData = new OnePF.Purchase[sku.Length];
			
			for (int i=0; i<purchased.Length; i++) {
				purchased[i] = false;
			}
		}
	}

	private void billingSupportedEvent() {
		shopStatus = 1;
		OpenIAB.queryInventory();
		Debug.Log ("billingSupportedEvent");
	}

	private void billingNotSupportedEvent(string error) {
		shopStatus = 2;
		Debug.Log ("billingNotSupportedEvent: " + error);
	}

	private void queryInventorySucceededEvent(Inventory inventory) {
		// Only raises flags and never clears them, so an owned product stays flagged until
		// shopCheckPurchase takes it.
		for (int i=0; i<purchased.Length; i++) {
	    	if (inventory.HasPurchase(sku[i])) {
				purchaseData[i] = inventory.GetPurchase(sku[i]);
				purchased[i] = true;
			}
		}
		Debug.Log ("queryInventorySucceededEvent: " + inventory);
	}

	private void queryInventoryFailedEvent(string error) {
		Debug.Log ("queryInventoryFailedEvent: " + error);
	}

	private void purchaseSucceededEvent(Purchase purchase) {
		for (int i=0; i<purchased.Length; i++) {
			if (sku[i] == purchase.Sku) {
				purchaseData[i] = purchase;
				purchased[i] = true;
			}
		}
		Debug.Log ("purchaseSucceededEvent: " + purchase.Sku);
	}

	private void purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.Log ("purchaseFailedEvent: " + errorMessage);
	}

	private void consumePurchaseSucceededEvent(Purchase purchase) {
		Debug.Log ("consumePurchaseSucceededEvent: " + purchase);
	}

	private void consumePurchaseFailedEvent(string error) {
		Debug.Log ("consumePurchaseFailedEvent: " + error);
	}

}
