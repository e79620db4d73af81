/*
 * Runs the main menu's online traffic, its ad handling and its own immediate-mode GUI controls.
 * Each coroutine posts a WWWForm to a URL field and yields until the WWW finishes, then reads the
 * reply with XmlParser. It hands results back through shared fields (variables.online, the
 * download* arrays and status codes, and the ad fields), which the menu drawing code polls frame
 * by frame. The GUI helpers register each control's centre, shifted by the summed offset of open
 * groups, into guiObject and guiObjectType in draw order, so keyboard and touch selection can find
 * them. GuiBeginGroup and GuiEndGroup must be called in matching pairs.
 */
using UnityEngine;
using System.Collections;

public partial class MainMenu : MonoBehaviour {
	
	/// <summary>
	/// Picks a random weather index and fog flag for the selected track.
	/// </summary>
	private void StreckeWetter(){
		StreckenController streckenController = gameController.strecke[strecke].GetComponent<StreckenController>();
		// Seeds from whole seconds since startup, so two calls within the same second produce the
		// same weather and fog.
		Random.seed = (int)Time.time;
		// The int overload excludes the maximum, so the range is -2 to Length-1; the clamp below
		// folds the negatives into 0. For example, with 3 scenes the values -2, -1, 0, 1 and 2 are
		// equally likely, so scene 0 is chosen 3 times in 5.
		wetter = Random.Range(-2, streckenController.scene.Length);
	    if(wetter < 0){
	      wetter = 0;
	    }
		// Range(0, 10) yields 0 to 9 and half of those are below 5, so fog is on about half the
		// time.
		if((Random.Range(0, 10) < 5) == true){
			nebel = true;
		}
		else{
			nebel = false;
		}
	}	

	private bool ChatCommand(string text)
	{
		return false;
	}

	/// <summary>
	/// Only the exact, case-sensitive text "#admin" opens menu 20 and returns true to report the
	/// text as consumed; anything else returns false.
	/// </summary>
	private bool ChatAdmin(string text)
	{
		if(text == "#admin") {
			menu = MenuInit(20, 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// adRepeat is a countdown filled from the server's repeat value in OnlineAdRequest. A negative
	/// value blocks requests, and a positive value skips this call and decrements. So repeat 3 lets
	/// the fourth call go through. Returns true when a request was started or the local bonus ad
	/// was set.
	/// </summary>
	private bool AdRequest()
	{
		if(adRepeat < 0) {
			return false;
		}
		else if(adRepeat > 0) {
			adRepeat--;
			return false;
		}
		          
		if(variables.online) {
			// Resetting to 0 marks the ad as pending until the coroutine sets 1 on success or -1
			// on failure.
			adAvailable = 0;		
			StartCoroutine(OnlineAdRequest());
			return true;
		}
		else if(Random.Range(0, 3) == 1) {
			// Destroys the texture held from an earlier ad before the reference is replaced.
			if(adImage) {
				Destroy(adImage);
			}
			adImage = adRaceFinishedBonus;
			adFrame = new Rect(0, 0, adImage.width, adImage.height);
			// AdClick recognises this marker and opens menu 36 instead of a browser.
			adClickUrl = "racefinishedbonus";
			adAvailable = 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fits the ad into the area with one uniform scale, the smaller axis ratio capped at 2, then
	/// centres it. Example: area 400x300, ad 100x100 gives ratios 4 and 3. The minimum is 3, capped
	/// to 2, so the result is 200x200 offset by 100 horizontally and 50 vertically.
	/// </summary>
	private Rect AdFrame(Rect frameArea, Rect frameAd)
	{
		float scale;
		float scaleX = frameArea.width / frameAd.width;
		float scaleY = frameArea.height / frameAd.height;
		
		if(scaleX < scaleY) {
			scale = scaleX;
		}
		else {
			scale = scaleY;
		}
		
		// max. Faktor 2
		if(scale > 2.0f) {
			scale = 2.0f;
		}
		
		Rect frame = new Rect(0, 0, frameAd.width*scale, frameAd.height*scale);
		frame.x = frameArea.x + ((frameArea.width - frame.width) / 2);
		frame.y = frameArea.y + ((frameArea.height - frame.height) / 2);
		return frame;
	}
	
	/// <summary>
	/// Dispatches on adClickUrl. "shop:N" opens menu 29 with product N; a failed parse gives 0, the
	/// same as "discount". "rating:URL" opens menu 34 and the URL, while "rating" without the colon
	/// opens menu 34 only. "racefinishedbonus" opens menu 36. Any other non-empty text is opened as
	/// a URL.
	/// </summary>
	private void AdClick()
	{
		bool ok = false;
		
		if(adClickUrl.StartsWith("shop:", System.StringComparison.Ordinal)) {
			int product;
			string textProduct = adClickUrl.Substring(5);
			int.TryParse(textProduct, out product);
			menu = MenuInit(29, product);
		}
		else if(adClickUrl == "discount") {
			menu = MenuInit(29, 0);
		}
		else if(adClickUrl.StartsWith("rating", System.StringComparison.Ordinal)) {
			if(adClickUrl.StartsWith("rating:", System.StringComparison.Ordinal)) {
				// Overwrites adClickUrl with the bare URL. A later click on the same ad therefore
				// goes to the generic branch, unless the remaining text matches an earlier case.
				adClickUrl = adClickUrl.Substring(7);
				ok = true;
			}
			else {
				adClickUrl = string.Empty;
			}
			menu = MenuInit(34, 0);
		}
		else if(adClickUrl == "racefinishedbonus") {
			menu = MenuInit(36, 0);
		}
		else if(adClickUrl != string.Empty) {
			ok = true;
		}

		// Only the rating-with-URL branch and the generic branch set ok; the menu branches never
		// open a browser.
		if(adClickUrl != string.Empty && ok) {
			Application.OpenURL(adClickUrl);
		}
	}

	/// <summary>
	/// Rounds to tenths before splitting so that minutes and seconds agree. Example: 59.96 rounds
	/// to 600 tenths, which gives minute 1 and seconds 0.0, so the output is "01:00.0" rather than
	/// "00:60.0".
	/// </summary>
	private string TimeToString(float time)
	{
		float minute = Mathf.Floor(Mathf.Round(time * 10) / 600);
		float sekunde = Mathf.Round(time * 10) / 10 - minute * 60;
		return minute.ToString("00") + ":" + sekunde.ToString("00.0");
	}

	/// <summary>
	/// Shortens text with a ".." suffix until it fits the width. The first step swaps the last
	/// character for "..". Each loop then drops the two dots plus one character and re-adds "..".
	/// Example: "Abcdef" becomes "Abcde..", then "Abcd..".
	/// </summary>
	private string StringCut(string text, float width, GUIStyle style)
	{
		if(style.CalcSize(new GUIContent(text)).x > width) {
			text = text.Substring(0, text.Length-1) + "..";
			while(style.CalcSize(new GUIContent(text)).x > width) {
				text = text.Substring(0, text.Length-3) + "..";
			}
		}
		return text;
	}
	
	/// <summary>
	/// versionCheckStatus is 1 while the request is pending and 3 once a reply or error arrives. It
	/// becomes 2 when the server reports status 1 with a feature text. Server status 2 grants a
	/// bonus product through ShopFreeProduct instead.
	/// </summary>
	IEnumerator OnlineVersion() {
		variables.versionCheckStatus = 1;
		WWWForm form = new WWWForm();
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("InstallId", installId);
			
		WWW download = new WWW(urlOnlineVersion, form);
		yield return download;
		variables.versionCheckStatus = 3;
		
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textVersion;
			string textStatus;
			if(XmlParser(download.text, "OnlineVersion", "version", out textVersion) &&
			   XmlParser(download.text, "OnlineVersion", "status", out textStatus)) {
				int status;
				int.TryParse(textStatus, out status);
				
				// The version is stored whatever the status value is; a failed parse gives 0.
				float.TryParse(textVersion, out downloadVersion);
				
				if(status == 1) {
					XmlParser(download.text, "OnlineVersion", "features", out downloadVersionFeatures);
					variables.versionCheckStatus = 2;
				}
				else if(status == 2) {
					string textBonus;
					XmlParser(download.text, "OnlineVersion", "bonus", out textBonus);
					if(textBonus == "Coins1000") {
						// "Coins1000" maps to the last entry of the shop title list.
						ShopFreeProduct(shopTitel.Length-1);
					}
					int bonus;
					// "ShopN" grants product N.
					if(textBonus.Substring(0, 4) == "Shop" && int.TryParse(textBonus.Substring(4), out bonus)) {
						ShopFreeProduct(bonus);
					}
				}
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}

	/// <summary>
	/// Reports a finished race. The hash covers the sent values plus the code constant,
	/// concatenated in this fixed order with the same ToString formatting as the fields. Changing
	/// the order or formatting changes the hash.
	/// </summary>
	IEnumerator OnlineGame(string type, int strecke, int level, int position, float zeit) {
		string code = "<ONLINE_GAME_CODE>";

		string key = playerId.ToString()+playerName+playerCountry+playerLevel.ToString()+variables.gameVersion.ToString()+variables.GamePlatform()+type+strecke.ToString()+level.ToString()+position.ToString()+zeit.ToString()+code;
		string hash = variables.CalculateMD5Hash(key);

		
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Name", playerName);
		form.AddField("Country", playerCountry);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("PlayerLevel", playerLevel);
		form.AddField("GameType", type);
		form.AddField("GameLevel", level);
		form.AddField("Track", strecke);
		form.AddField("Position", position);
		form.AddField("Time", zeit.ToString());
		form.AddField("Hash", hash);
			
		WWW download = new WWW(urlOnlineGame, form);
		yield return download;
		
		// The reply only updates variables.online and logs a parse failure.
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textPlayerId;
			string textStatus;
			if(XmlParser(download.text, "OnlineGame", "playerId", out textPlayerId) &&
			   XmlParser(download.text, "OnlineGame", "status", out textStatus)) {
				int status;
				int.TryParse(textStatus, out status);
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Registers the player. When the server answers status 1, the returned id is saved through
	/// UserProfile. If no install id exists yet (0), the player id also becomes the install id and
	/// is persisted in PlayerPrefs.
	/// </summary>
	IEnumerator OnlinePlayerId() {
		string code = "<ONLINE_PLAYERID_CODE>";

		string key = playerName+playerCountry+playerLevel.ToString()+variables.gameVersion.ToString()+variables.GamePlatform()+code;
		string hash = variables.CalculateMD5Hash(key);

		
		WWWForm form = new WWWForm();
		form.AddField("Name", playerName);
		form.AddField("Country", playerCountry);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("Store", variables.store);
		form.AddField("License", variables.gameLicense);
		form.AddField("PlayerLevel", playerLevel);
		form.AddField("InstallId", installId);
		form.AddField("Hash", hash);
			
		WWW download = new WWW(urlOnlinePlayerId, form);
		yield return download;
		
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textPlayerId;
			string textStatus;
			if(XmlParser(download.text, "OnlinePlayerId", "playerId", out textPlayerId) &&
			   XmlParser(download.text, "OnlinePlayerId", "status", out textStatus)) {
				int status;
				int.TryParse(textStatus, out status);
				// playerId is overwritten from the reply even when status is not 1; a failed parse
				// sets it to 0.
				int.TryParse(textPlayerId, out playerId);
				if(status == 1) {
					UserProfile userProfile = new UserProfile(0);
					userProfile.SavePlayerId(playerId);
					if(installId == 0) {
						installId = playerId;
						PlayerPrefs.SetInt("InstallId", installId);
					}
				}
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}
	
	
	/// <summary>
	/// downloadStatusShop is 1 while pending and 3 once the reply arrives. It becomes 2 when status
	/// is 1 and the echoed order id matches the one sent. Any other status gives 4, with the status
	/// stored negated in downloadProduct. For example, status 3 gives -3. Network or XML errors
	/// leave it at 3.
	/// </summary>
	IEnumerator OnlineShopConfirm(string orderId) {

		downloadStatusShop = 1;
		
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("OrderId", orderId);
			
		WWW download = new WWW(urlOnlineShopConfirm, form);
		yield return download;
		
		downloadStatusShop = 3;
		
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textProduct;
			string textStatus;
			string textOrderId;
			if(XmlParser(download.text, "OnlineShopConfirm", "product", out textProduct) &&
			   XmlParser(download.text, "OnlineShopConfirm", "status", out textStatus) &&
			   XmlParser(download.text, "OnlineShopConfirm", "orderId", out textOrderId)) {
				int status;
				int.TryParse(textStatus, out status);
				int product;
				int.TryParse(textProduct, out product);
				if(status == 1 && orderId == textOrderId) {
					downloadOrderId = orderId;
					downloadProduct = product;
					downloadStatusShop = 2;
				}
				else {
					downloadOrderId = orderId;
					downloadProduct = -status;
					downloadStatusShop = 4;
				}
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}

	/// <summary>
	/// Clears the order and product first so values from an earlier purchase cannot carry over.
	/// downloadStatusShop is 5 while pending, 7 after the reply, and 6 on success with the server's
	/// order id. It is 8 when the status is not 1 or the echoed product differs.
	/// </summary>
	IEnumerator OnlineShopId(int product, float price, string title) {
		downloadOrderId = string.Empty;
		downloadProduct = 0;
		downloadStatusShop = 5;
		
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("Product", product);
		form.AddField("Price", price.ToString());
		form.AddField("Title", title);

		WWW download = new WWW(urlOnlineShopId, form);
		yield return download;
		
		downloadStatusShop = 7;
		
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textProduct;
			string textStatus;
			string textOrderId;
			if(XmlParser(download.text, "OnlineShopId", "product", out textProduct) &&
			   XmlParser(download.text, "OnlineShopId", "status", out textStatus) &&
			   XmlParser(download.text, "OnlineShopId", "orderId", out textOrderId)) {
				int status;
				int.TryParse(textStatus, out status);
				int product_return;
				int.TryParse(textProduct, out product_return);
				if(status == 1 && product == product_return) {
					downloadOrderId = textOrderId;
					downloadProduct = product;
					downloadStatusShop = 6;
				}
				else {
					downloadOrderId = string.Empty;
					downloadProduct = -status;
					downloadStatusShop = 8;
				}
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}

	/// <summary>
	/// Posts an order. Its reply is read under the "OnlineMessage" tag names and only affects
	/// variables.online.
	/// </summary>
	IEnumerator OnlineShopOrder(int product, float price, string title) {
		
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("Product", product);
		form.AddField("Price", price.ToString());
		form.AddField("Title", title);
			
		WWW download = new WWW(urlOnlineShopOrder, form);
		yield return download;
		
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textPlayerId;
			string textStatus;
			if(XmlParser(download.text, "OnlineMessage", "playerId", out textPlayerId) &&
			   XmlParser(download.text, "OnlineMessage", "status", out textStatus)) {
				int status;
				int.TryParse(textStatus, out status);
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// downloadStatusHighscoreTrack is 0 while pending, 2 after the reply and 1 once the array is
	/// filled. Each entry is read from a parent tag named by its 1-based number.
	/// </summary>
	IEnumerator OnlineHighscoreTracks() {
		downloadStatusHighscoreTrack = 0;
		
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Name", playerName);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
			
		WWW download = new WWW(urlHighscoreTracks, form);
		yield return download;
		
		downloadStatusHighscoreTrack = 2;
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textStatus;
			string textAnzahl;
			if(XmlParser(download.text, "OnlineHighscoreTracks", "status", out textStatus) &&
			   XmlParser(download.text, "OnlineHighscoreTracks", "anzahl", out textAnzahl)) {
				int status;
				int.TryParse(textStatus, out status);
				int anzahl;
				int.TryParse(textAnzahl, out anzahl);
				if(status == 1 && anzahl > 0) {
					downloadHighscoreTrack = new HighscoreTrack[anzahl];
					int eintrag = 1;
					for(int i=0; i<anzahl; i++) {
						// An entry whose tags fail to parse stays a default HighscoreTrack, and
						// the loop continues with the next number.
						downloadHighscoreTrack[i] = new HighscoreTrack();
						string textTrack;
						string textName;
						string textLevel;
						string textDatum;
						string textTime;
						string textCountry;
						if(XmlParser(download.text, eintrag.ToString(), "track", out textTrack) &&
						   XmlParser(download.text, eintrag.ToString(), "name", out textName) &&
						   XmlParser(download.text, eintrag.ToString(), "playerLevel", out textLevel) &&
						   XmlParser(download.text, eintrag.ToString(), "datum", out textDatum) &&
						   XmlParser(download.text, eintrag.ToString(), "time", out textTime) &&
						   XmlParser(download.text, eintrag.ToString(), "country", out textCountry)) {
							int.TryParse(textTrack, out downloadHighscoreTrack[i].track);
							int.TryParse(textLevel, out downloadHighscoreTrack[i].playerLevel);
							float.TryParse(textTime, out downloadHighscoreTrack[i].time);
							// The track index from the reply selects the track object whose name
							// is shown.
							StreckenController streckenController = gameController.strecke[downloadHighscoreTrack[i].track].GetComponent<StreckenController>();
							downloadHighscoreTrack[i].namePlayer = textName;
							downloadHighscoreTrack[i].flag = nationFlag.FlagIndex(textCountry);
							downloadHighscoreTrack[i].nameTrack = streckenController.streckenname;
							downloadHighscoreTrack[i].datum = textDatum;
						}
						else {
							Debug.Log("Error OnlineHighscoreTracks");
						}
						eintrag++;
					}
					downloadStatusHighscoreTrack = 1;
				}
				else {
					Debug.Log("Error OnlineHighscoreTracks");
				}
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}

	/// <summary>
	/// Asks for 100 entries and fills downloadHighscoreList the same way as the track list.
	/// downloadStatusHighscoreList moves 0, then 2, then 1 on success.
	/// </summary>
	IEnumerator OnlineHighscoreList() {
		downloadStatusHighscoreList = 0;
		
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Name", playerName);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("Anzahl", 100);
			
		WWW download = new WWW(urlHighscoreList, form);
		yield return download;

		downloadStatusHighscoreList = 2;
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textStatus;
			string textAnzahl;
			if(XmlParser(download.text, "OnlineHighscoreList", "status", out textStatus) &&
			   XmlParser(download.text, "OnlineHighscoreList", "anzahl", out textAnzahl)) {
				int status;
				int.TryParse(textStatus, out status);
				int anzahl;
				int.TryParse(textAnzahl, out anzahl);
				if(status == 1 && anzahl > 0) {
					downloadHighscoreList = new HighscoreList[anzahl];
					int eintrag = 1;
					for(int i=0; i<anzahl; i++) {
						downloadHighscoreList[i] = new HighscoreList();
						string textName;
						string textLevel;
						string textHighscores;
						string textTime;
						string textCountry;
						if(XmlParser(download.text, eintrag.ToString(), "name", out textName) &&
						   XmlParser(download.text, eintrag.ToString(), "playerLevel", out textLevel) &&
						   XmlParser(download.text, eintrag.ToString(), "highscores", out textHighscores) &&
						   XmlParser(download.text, eintrag.ToString(), "time", out textTime) &&
						   XmlParser(download.text, eintrag.ToString(), "country", out textCountry)) {
							
							int.TryParse(textLevel, out downloadHighscoreList[i].playerLevel);
							int.TryParse(textHighscores, out downloadHighscoreList[i].highscores);
							float.TryParse(textTime, out downloadHighscoreList[i].time);
							downloadHighscoreList[i].namePlayer = textName;
							downloadHighscoreList[i].flag = nationFlag.FlagIndex(textCountry);
						}
						else {
							Debug.Log("Error OnlineHighscoreList");
						}
						eintrag++;
					}
					// The player's ranking is optional in the reply and falls back to 0.
					string textRanking;
					if(XmlParser(download.text, "OnlineHighscoreList", "ranking", out textRanking)) {
						int.TryParse(textRanking, out downloadRanking);
					}
					else {
						downloadRanking = 0;
					}
					downloadStatusHighscoreList = 1;
				}
				else {
					Debug.Log("Error OnlineHighscoreList");
				}
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Works in two stages: ad metadata first, then the image from the URL it names. adAvailable
	/// ends at 1 after the image loads and at -1 on every failure path. The server's repeat value
	/// refills the countdown that AdRequest uses.
	/// </summary>
	IEnumerator OnlineAdRequest() {		
		adAvailable = 0;
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Country", playerCountry);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("Store", variables.store);
		form.AddField("License", variables.gameLicense);
		form.AddField("InstallId", installId);
			
		WWW download = new WWW(urlOnlineAdRequest, form);
		yield return download;

		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			if(!string.IsNullOrEmpty(download.text)) {
				string textStatus;
				string textRepeat;
				if(XmlParser(download.text, "OnlineAdRequest", "status", out textStatus) &&
				   XmlParser(download.text, "OnlineAdRequest", "repeat", out textRepeat)) {
					int status;
					int.TryParse(textStatus, out status);
					int.TryParse(textRepeat, out adRepeat);
					
					if(status == 1) {
						string imgUrl;
						string textWidth;
						string textHeight;
						if(XmlParser(download.text, "ad", "clickUrl", out adClickUrl) &&
						   XmlParser(download.text, "image", "url", out imgUrl) &&
						   XmlParser(download.text, "image", "width", out textWidth) &&
						   XmlParser(download.text, "image", "height", out textHeight)) {
							int adWidth;
							int.TryParse(textWidth, out adWidth);
							int adHeight;
							int.TryParse(textHeight, out adHeight);
							// The frame uses the width and height declared in the XML, not the
							// size of the downloaded texture.
							adFrame = new Rect(0, 0, adWidth, adHeight);
							Debug.Log("Ad Request Response: " + download.text);
							Debug.Log("Ad Request Image: " + imgUrl);
						
							// Reuses the same variable for a plain GET of the image.
							download = new WWW(imgUrl);
							yield return download;
							if(string.IsNullOrEmpty(download.error)) {
								if(adImage) {
									Destroy(adImage);
								}
								adImage = download.texture;
								adAvailable = 1;
								
								// A "discount" ad applies the shop discount only once its image
								// has loaded.
								if(adClickUrl == "discount") {
									ShopDiscount();
								}
							}
							else {
								adAvailable = -1;
								Debug.Log("Error downloading: " + download.error);
							}
						}
						else {
							adAvailable = -1;
							Debug.Log("XML Error: " + download.text);
						}
					}
					else {
						adAvailable = -1;
						Debug.Log("Ad Request - no Ad available");
					}			
				}
				else {
					adAvailable = -1;
					Debug.Log("XML Error: " + download.text);
				}
			}
			else {
				adAvailable = -1;
				Debug.Log("Ad Request - empty Reply");
			}
		}
		else {
			variables.online = false;
			adAvailable = -1;
			Debug.Log("Error downloading: " + download.error);
		}
	}

	/// <summary>
	/// downloadStatusMessage is 2 while sending and 4 once a reply or error arrives. It becomes 3
	/// when the reply parses. The hash is built like the race report's, with the message text in
	/// place of the race values.
	/// </summary>
	IEnumerator OnlineMessage(string message) {
		string code = "<ONLINE_MESSAGE_CODE>";

		string key = playerId.ToString()+playerName+playerCountry+playerLevel.ToString()+variables.gameVersion.ToString()+variables.GamePlatform()+message+code;
		string hash = variables.CalculateMD5Hash(key);
		
		downloadStatusMessage = 2;
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", playerId);
		form.AddField("Name", playerName);
		form.AddField("Country", playerCountry);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("PlayerLevel", playerLevel);
		form.AddField("Message", message);
		form.AddField("InstallId", installId);
		form.AddField("Hash", hash);
			
		WWW download = new WWW(urlOnlineMessage, form);
		yield return download;

		downloadStatusMessage = 4;
		if(string.IsNullOrEmpty(download.error)) {
			variables.online = true;
			string textPlayerId;
			string textStatus;
			if(XmlParser(download.text, "OnlineMessage", "playerId", out textPlayerId) &&	
			   XmlParser(download.text, "OnlineMessage", "status", out textStatus)) {
				int status;
				int.TryParse(textStatus, out status);
				downloadStatusMessage = 3;			   
			}
			else {
				Debug.Log("XML Error: " + download.text);
			}			
		}
		else {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Re-sends the confirmation for downloadOrderId every 2 seconds while menu 30 is shown, until
	/// onlineRepeater reaches 0. The caller must set onlineRepeater first; a value of 5 sends five
	/// requests. Leaving menu 30 ends the chain at the next call.
	/// </summary>
	void OnlineShopConfirmRepeater() {
		if(menu == 30) {
			StartCoroutine(OnlineShopConfirm(downloadOrderId));
			onlineRepeater--;
			if(onlineRepeater > 0) {
				Invoke("OnlineShopConfirmRepeater", 2);
			}
		}
	}
	
	// Convert screen point to gui point
	private Vector2 GuiScreenToGUIPoint(Vector2 point)
	{
	    // Screen coordinates grow upward from the bottom and GUI coordinates grow downward from
	    // the top, so y is mirrored against screenHeight.
	    point.y = screenHeight - point.y;
	    return point;
	}
	
	// Tastatur Menu-Interpretation
	private string GuiKeycheck() {
		// Left and right fire at most once per 0.3 seconds, and only while the active control is a
		// scroll button. Escape fires once per press: keycheck stays set until all input is
		// released and returns to 0. A held left or right also keeps escape from firing until
		// release.
		if(inputController.MenuX() > 0) {
			if(keycheck < Time.time-0.3f && GuiScrollcheck()) {
				keycheck = Time.time;
				return "right";
			}
		}
		else if(inputController.MenuX() < 0) {
			if(keycheck < Time.time-0.3f && GuiScrollcheck()) {
				keycheck = Time.time;
				return "left";
			}
		}
		else if(inputController.Escape()) {
			if(keycheck == 0) {
				keycheck = Time.time;
				return "escape";
			}
		}
		else if(keycheck > 0) {
			keycheck = 0;
		}
		return string.Empty;
	}
	
	// ScrollButton checken
	private bool GuiScrollcheck() {
		// Type 2 marks controls registered by GuiScrollButton; a match also becomes the default
		// control.
		if(guiObjectAct >= 0 && guiObjectType[guiObjectAct] == 2) {
			guiObjectDefault = guiObjectAct;
			return true;
		}
		return false;
	}
	
	// Beliebiges Objekt anklicken
	private bool GuiClickcheck(Rect frame) {
		// Edges count as inside. Event.current.mousePosition is relative to the current GUI group,
		// so the frame must be in the same space.
		if(Input.GetMouseButtonDown(0)) {
			Vector2 point = Event.current.mousePosition;
			if( point.x >= frame.x && point.x <= frame.x + frame.width
			&&  point.y >= frame.y && point.y <= frame.y + frame.height) {
				return true;
			}
		}
		return false;
	}
	
	// Gruppe beginnen
	private void GuiBeginGroup(Rect frame)
	{
		// guiObjectGroupSum holds the total offset of all open groups so registered centres are
		// absolute. guiObjectGroup stores each offset as a stack so it can be removed later.
		guiObjectGroupSum += new Vector2(frame.x, frame.y);
		guiObjectGroup[guiObjectGroupAnz] = new Vector2(frame.x, frame.y);
		guiObjectGroupAnz++;
		GUI.BeginGroup(frame);
	}

	// Gruppe beenden
	private void GuiEndGroup()
	{
		// Pops the last offset and subtracts exactly what GuiBeginGroup added.
		guiObjectGroupAnz--;
		guiObjectGroupSum -= guiObjectGroup[guiObjectGroupAnz];
		GUI.EndGroup();
	}

	// Blur Box
	private void GuiBoxBlur(Rect frame, int type)
	{
		// The blur texture is drawn first and the box is drawn over it.
		GUI.DrawTexture(frame, blur[type]);
		GUI.Box(frame, string.Empty);
	}

	// Text-Eingabefeld
	private string GuiTextField(Rect frame, string text, int len, bool password, bool steuercodes)
	{
		// The control name is its registration index, so focus can be set by index.
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x+frame.width/2, frame.y+frame.height/2) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 1;
		guiObjectAnz++;

		// Controls are identified by their absolute centre, so a mouse-down inside this frame
		// makes it the active control.
		if(Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition)) {
			guiObjectActPosition = guiObject[guiObjectAnz-1];
		}

		if(password) {
			text = GUI.PasswordField(frame, text, '*', len);
		}
		else {
			text = GUI.TextField(frame, text, len);
		}
		
		if(steuercodes) {
			// With steuercodes set, Return in the active field returns the marker
			// "<ascii>13</ascii>" instead of the text. The caller must check for the marker before
			// storing the result.
			if(Event.current.isKey && Event.current.keyCode == KeyCode.Return && guiObjectActPosition == guiObject[guiObjectAnz-1]) {
				return "<ascii>13</ascii>";
			}
		}
		return text;  
    }

	// Button
	private bool GuiPushButton(Rect frame, string text)
    {
		// Registers as type 1. Returns true on an IMGUI click unless touch control is blocked, on
		// a keyboard or controller press while this is the active control, or on TouchClick.
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x+frame.width/2, frame.y+frame.height/2) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 1;
		guiObjectAnz++;

		if(Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition)) {
			guiObjectActPosition = guiObject[guiObjectAnz-1];
		}

		if(GUI.Button(frame, text) && !touchControlBlock) {
			return true;
		}

		if(guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz-1]) {
			return true;
		}

		if(TouchClick(frame)) {
			return true;
		}
		return false;
    }
	
	// Picture Button
	private bool GuiPushPicButton(Rect frame, Texture texture)
    {
		// Same registration and three click sources as GuiPushButton, with a texture in place of
		// text.
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x+frame.width/2, frame.y+frame.height/2) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 1;
		guiObjectAnz++;

		if(Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition)) {
			guiObjectActPosition = guiObject[guiObjectAnz-1];
		}

		if(GUI.Button(frame, texture) && !touchControlBlock) {
			return true;
		}

		if(guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz-1]) {
			return true;
		}

		if(TouchClick(frame)) {
			return true;
		}
		return false;
    }
	
	// Extra Picture Button
	private bool GuiExtraPicButton(Rect frame, Texture texture, GUIStyle style)
    {
		// Same as GuiPushPicButton, but drawn with the given style.
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x+frame.width/2, frame.y+frame.height/2) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 1;
		guiObjectAnz++;

		if(Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition)) {
			guiObjectActPosition = guiObject[guiObjectAnz-1];
		}

		if(GUI.Button(frame, texture, style) && !touchControlBlock) {
			return true;
		}

		if(guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz-1]) {
			return true;
		}

		if(TouchClick(frame)) {
			return true;
		}
		return false;
    }
	
	// ScrollButton
	private void GuiScrollButton(Rect frame) {
		// Registers as type 2, which enables left and right stepping in GuiKeycheck.
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x+frame.width/2, frame.y+frame.height/2) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 2;
		guiObjectAnz++;

		// guiObjectDefaultScroll is a one-shot request: it makes this scroll button active, clears
		// guiObjectAct to -1 and then resets itself.
		if(guiObjectDefaultScroll) {
			guiObjectAct = -1;
			guiObjectActPosition = guiObject[guiObjectAnz-1];
			guiObjectDefaultScroll = false;
		}

		if(Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition)) {
			guiObjectActPosition = guiObject[guiObjectAnz-1];
		}

		// A zero-size button with the custom style gives the control a named entry for focus
		// without covering the frame.
		GUI.Button(new Rect(frame.x, frame.y, 0, 0), string.Empty, guiSkin.customStyles[0]);
	}
}
