/*
 * Shows the shop as a product carousel and runs the order flow. With in-app billing enabled,
 * selecting a product starts a purchase through openIAB, and completed purchases are polled every
 * frame. Otherwise the order screens start online coroutines. They react each frame when
 * downloadStatusShop differs from shopOrderStatus, so every status change is handled exactly once.
 * shopOrderStartbutton records whether the shop was opened with a negative preselection, which
 * changes the exit button.
 */
using UnityEngine;

public partial class MainMenu : MonoBehaviour {

	void MenuShopAuswahl() {
		bool shopOut = true;
		string animatedChoice = string.Empty;
		Rect[] zn = new Rect[3];

		if (variables.gameOpenIAB) {
			// The store status is passed to the drawing calls as shopOut, which stays true unless
			// billing is active and the status differs from 1.
			if (openIAB.shopStatus != 1) shopOut = false;

			// A non-negative result is a purchased product index. Products 0 and 5 are ignored
			// when a license already exists; any other purchase opens menu 30 with preselection 1.
			shopOrderProduct = openIAB.shopCheckPurchase();
			if (shopOrderProduct >= 0) {
				// ordered
				if ((shopOrderProduct == 0 || shopOrderProduct == 5) && variables.gameLicense != 0) {
					// do nothing, product already ordered
				}
				else {
					// order done successful
					menu = MenuInit(30, 1);
				}
			}
		}

		if (animationStatus[0] > 0) { // animation running
			if (animationStatus[0] == 2) { 
			// animation complete
				for (int i = 0; i < 3; i++) {
					animationStatus[i] = 0;
				}
			}
			zn[0] = animationRectAkt[0];
			zn[1] = animationRectAkt[1];
			zn[2] = animationRectAkt[2];
		}
		else {
			zn[0] = zFrame[0];
			zn[1] = zFrame[1];
			zn[2] = zFrame[2];
		}

		// auswahl is 1-based, while product indices are 0-based. At auswahl 1 the centre shows
		// product 0 and the right card shows product 1.
		if (auswahl > 1) {
			GrafikShopAuswahl(zn[0], auswahl - 2, false, shopOut);
			if (GuiClickcheck(zn[0])) animatedChoice = "left";
		}

		// detect button click
		if (GrafikShopAuswahl(zn[1], auswahl - 1, true, shopOut)) animatedChoice = "select";

		if (auswahl < auswahlAnz) {
			GrafikShopAuswahl(zn[2], auswahl, false, shopOut);
			if (GuiClickcheck(zn[2])) animatedChoice = "right";
		}
		else if (animationStatus[0] == 0 && GrafikMenuExtrabutton(iconId, 2)) {
			// The extra button appears only on the last carousel entry while idle.
			this.menu = MenuInit(31, 0);
		}

		// detect touch swipe
		float swipe = TouchAreaHorizontal(zn[1]);
		if (swipe > z16) animatedChoice = "left";
		if (swipe < -z16) animatedChoice = "right";

		// animation "selection" and keyboard movement
		if (animationStatus[0] == 0) {
			if (animatedChoice == string.Empty) animatedChoice = GuiKeycheck();

			// animation for new "selection" on the right side
			if (animatedChoice == "right" && auswahl < auswahlAnz) {
				Debug.Log("Key Right");
				auswahl++;
				InitAnimation(0, 0.25f,
					zn[1], zn[0], 
					0f, 1f);
				InitAnimation(1, 0.25f, 
					zn[2], zn[1], 
					0f, 1f);
				InitAnimation(2, 0.25f, 
					new Rect(zn[2].x + zn[2].x - zn[1].x, zn[0].y, zn[0].width, zn[0].height), zn[2], 
					0f, 1f);
			}

			// animation for new "selection" on the left side
			if (animatedChoice == "left" && auswahl > 1) {
				Debug.Log("Key Left");
				auswahl--;
				InitAnimation(0, 0.25f, 
					new Rect(zn[0].x + zn[0].x - zn[1].x, zn[0].y, zn[0].width, zn[0].height), zn[0], 
					0f, 1f);
				InitAnimation(1, 0.25f, 
					zn[0], zn[1],
					0f, 1f);
				InitAnimation(2, 0.25f, 
					zn[1], zn[2], 
					0f, 1f);
			}

			// selection pressed
			if (animatedChoice == "select") {
				// The centre card's product index is stored before either purchase path runs.
				shopOrderProduct = auswahl - 1;
				if (variables.gameOpenIAB) {
					openIAB.shopPurchase(shopOrderProduct);
				}
				else {
					this.menu = MenuInit(30, 0);
				}
			}

			if (animatedChoice == "escape") {
				this.menu = MenuInit(0, 0);
			}
		}

		// When the shop was opened with a negative preselection, the exit button reads Back and
		// leads to menu 6 instead of Home.
		if (shopOrderStartbutton > 0) {
			if (GrafikMenuExit("Back")) {
				this.menu = MenuInit(6, 0);
			}
		}
		else 
		if (GrafikMenuExit("Home")) {
			this.menu = MenuInit(0, 0);
		}
	}

	void MenuShopAuswahlInit(int vorauswahl) {
		guiObjectDefaultScroll = true;
		if (variables.gameOpenIAB) openIAB.shopInit();
		menuTitle = "Shop";
		// The last title is not in the carousel, so auswahlAnz counts one less than shopTitel.
		auswahlAnz = shopTitel.Length - 1;
		auswahl = 1;
		if (vorauswahl > 0) {
			// The preselection is clamped to the carousel range, and shopOrderStartbutton is left
			// unchanged on this path.
			auswahl = Mathf.Clamp(vorauswahl, 1, auswahlAnz);
		}
		else
		if (vorauswahl < 0) {
			shopOrderStartbutton = 1;
		}
		else {
			shopOrderStartbutton = 0;
		}
	}

	void MenuShopOrder() {

		// ShopOrder runs only on a change to status 2. When it returns true and the shop was
		// opened with a negative preselection, the flag becomes 2, which enables the start button
		// flag passed to GrafikShopOrder.
		if (shopOrderStatus != downloadStatusShop) {
			if (downloadStatusShop == 2 && ShopOrder(shopOrderProduct)) {
				if (shopOrderStartbutton == 1) shopOrderStartbutton = 2;
			}
			shopOrderStatus = downloadStatusShop;
		}

		switch (GrafikShopOrder(zFrame[1], shopOrderProduct, shopOrderStatus, downloadOrderId,
				shopOrderStartbutton == 2)) {
		case 1: // download reference code
			Application.OpenURL(urlShopZahlformular + "?OrderId=" + this.downloadOrderId);
			this.downloadStatusShop = 9;
			break;
		case 2: // send confirm
			StartCoroutine(OnlineShopConfirm(downloadOrderId));
			break;
		case 3: // shop auswahl
			this.menu = MenuInit(6, 0);
			break;
		}

		// The last product exits Home. Others go back to menu 29 at position product + 1, because
		// the carousel is 1-based.
		if (this.shopOrderProduct == shopTitel.Length - 1) {
			if (GrafikMenuExit("Home") || GuiKeycheck() == "escape") {
				this.menu = MenuInit(0, 0);
			}
		}
		else {
			if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
				this.menu = MenuInit(29, shopOrderProduct + 1);
			}
		}
	} // MenuShopOrder

	void MenuShopOrderInit(int vorauswahl) {
		// Preselection 1 sets shopOrderStatus 0 against downloadStatusShop 2, so the first frame
		// of MenuShopOrder sees a change and runs ShopOrder. Any other value starts the online
		// request with status 5.
		if (vorauswahl == 1) {
			shopOrderStatus = 0;
			this.downloadStatusShop = 2;
			this.downloadOrderId = string.Empty;
		}
		else {
			shopOrderStatus = 5;
			gameController.messageText = string.Empty;
			StartCoroutine(OnlineShopId(shopOrderProduct, this.shopCost[shopOrderProduct], this.shopTitel[shopOrderProduct]));				
		}
	}

	void MenuShopOrderId() {

		if (shopOrderStatus != downloadStatusShop) {
			if (downloadStatusShop == 2) {
				ShopOrder(this.downloadProduct);
			}
			shopOrderStatus = downloadStatusShop;
			// The order here comes from downloadProduct, and that product becomes the current one.
			shopOrderProduct = downloadProduct;
		}

		if (GrafikShopOrderId(zFrame[1], shopOrderStatus) == 2) {
			// send confirm
			StartCoroutine(OnlineShopConfirm(downloadOrderId));
		}

		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			this.menu = MenuInit(29, this.shopTitel.Length - 1);
		}

	} // MenuShopOrderId
	
	void MenuShopOrderIdInit() {
		// Both statuses start equal at 9, so nothing is handled until a coroutine changes
		// downloadStatusShop.
		shopOrderStatus = 9;
		downloadStatusShop = shopOrderStatus;
		editText = string.Empty;
		editText2 = string.Empty;
	}

}
