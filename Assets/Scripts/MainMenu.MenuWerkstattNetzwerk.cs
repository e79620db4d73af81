/*
 * Draws and drives several immediate-mode GUI screens of MainMenu: a training mode picker for one
 * track, a shipyard carousel with upgrade and balance screens, and the multiplayer flow from the
 * host list through track and level choice to the lobby and the race-end screen. Most draw methods
 * share one carousel pattern. Three frames show the previous, current and next entry, taken from
 * fixed zFrame slots or, during a slide, from animationRectAkt. Clicks, horizontal swipes and keys
 * are reduced to one action string, which is evaluated only while animationStatus[0] is 0. The
 * ...Init methods set the shared fields (auswahl, config, network, level, boote and others) that
 * the matching draw method reads later, and screens switch by assigning MenuInit's result to menu.
 */
using UnityEngine;
using System.Xml.Serialization;

public partial class MainMenu : MonoBehaviour {
	
/////////////////////////////////////////////////////////////// GUI-Menüs (OnGUI)
	
///////////////////////////////////////////////////////////////
void MenuTrainingStrecke() {
	StreckenController		streckenController;

	string action = string.Empty;
	// Slots 0 to 2 hold the previous, current and next carousel frames, and slot 4 holds the track
	// graphic area.
	Rect[] zFrameActive = new Rect[5];
	
	// Animation
	if (animationStatus[0] > 0) {
		// A status of 2 clears all three animation slots, but this frame still draws from
		// animationRectAkt. The next frame falls back to the fixed positions and accepts input
		// again.
		if (animationStatus[0] == 2) {
			for(int i=0; i<3; i++) {
				animationStatus[i] = 0;
			}
		}
		for(int i=0; i<3; i++) {
			zFrameActive[i] = animationRectAkt[i];
		}
	}
	else {
		// feste Positionen
		zFrameActive[0] = zFrame[3];
		zFrameActive[1] = zFrame[4];
		zFrameActive[2] = zFrame[5];
	}
	// The track graphic sits above the carousel and is sized independently of the animated frames.
	zFrameActive[4] = new Rect(zW1, zH1, z512+z256, z256+z64+z32);		
	
	// Grafik Strecke
	streckenController = gameController.strecke[strecke].GetComponent<StreckenController>();
	// The lap count and boat count come from the track itself, not from the runden and boote
	// fields.
	GrafikStrecke(zFrameActive[4], streckenController, streckenController.runden, streckenController.startposition.Length);

	// Grafik Schaltflaechen
	if (auswahl > 0) {
		// The left preview exists only when there is a lower entry, and clicking it counts as a
		// move left.
		GrafikTrainingStrecke(zFrameActive[0], auswahl-1, false);
		if (GuiClickcheck(zFrameActive[0]))
			action = "left";
	}
	
	// Only the centre frame's draw call reports a press, which becomes "select".
	if (GrafikTrainingStrecke(zFrameActive[1], auswahl, true))
		action = "select";
	
	if (auswahl < auswahlAnz-1) {
		GrafikTrainingStrecke(zFrameActive[2], auswahl+1, false);
		if (GuiClickcheck(zFrameActive[2]))
			action = "right";
	}
	
	// TouchAreaHorizontal
	float delta = TouchAreaHorizontal(zFrameActive[1]);
	if (delta > z16) 	action = "left";
	if (delta < -z16)	action = "right";

	if (animationStatus[0] == 0) {
		// keyboardAction
		if (action == string.Empty)		action = GuiKeycheck();
		
		// Tastenauswertung
		switch (action) {
		case "right":
			if(auswahl < auswahlAnz-1) {
				Debug.Log("Key Right");
				auswahl += 1;
				// Moving right slides the centre frame into the left slot and the right frame into
				// the centre. The new right frame enters from one frame-step further right, at x =
				// 2*x2 - x1: with x1 = 300 and x2 = 600 it starts at 900.
				InitAnimation(0, 0.25f, zFrameActive[1], zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[2], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, new Rect(zFrameActive[2].x+zFrameActive[2].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[2], 0, 1);
			}
			break;
		case "left":
			if(auswahl > 0) {
				Debug.Log("Key Left");
				auswahl -= 1;
				// The mirror of the right move: the new left frame enters from 2*x0 - x1, so with
				// x0 = 0 and x1 = 300 it starts at -300.
				InitAnimation(0, 0.25f, new Rect(zFrameActive[0].x+zFrameActive[0].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[0], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, zFrameActive[1], zFrameActive[2], 0, 1);
			}
			break;
		case "select":
			// Maps the four entries to race setups: 0 is one boat with a co-player, 1 is two
			// boats, 2 is two equal boats, and 3 is one boat. Flags not set here keep the values
			// from MenuTrainingStreckeInit.
			switch (auswahl) {
			case 0:
				boote = 1;
				coplayer = true;
				break;
			case 1:
				boote = 2;
				break;
			case 2:
				boote = 2;
				equalBoats = true;
				break;
			case 3:
				boote = 1;
				break;
			}
			menu = MenuInit (1, 0);
			break;
		case "escape":
			// Searches streckeSort from index 1 for the current track and passes its index on. If
			// the track is not found, menu stays unchanged.
			for (int i=1; i<streckeSort.Length; i++)
				if (streckeSort[i] == strecke)
					menu = MenuInit (7, i);
			break;
		}
	}

	// The Back button sits outside the animation gate, so it also works during a slide.
	if (GrafikMenuExit ("Back")) {
		for (int i=1; i<streckeSort.Length; i++)
			if (streckeSort[i] == strecke)
				menu = MenuInit (7, i);
	}
}
///////////////////////////////////////////////////////////////
void MenuTrainingStreckeInit() {
	guiObjectDefaultScroll = true;

	StreckenController 			streckenController = gameController.strecke[strecke].GetComponent<StreckenController>();

	// Four modes, with entry 1 (two boats) preselected.
	auswahlAnz = 4;
	auswahl = 1;
	boote = 2;
	runden = streckenController.runden;
	level = playerLevel;
	coplayer = false;
	equalBoats = false;
	computerBoats = true;
	fairplay = true;
	gameMode = 2;

	// Wetter
	StreckeWetter();
}
///////////////////////////////////////////////////////////////
void MenuWerkstattLevel() {
	string action = string.Empty;
	int zConfigPref = 0;
	Rect[] zFrameActive = new Rect[3];
	
	// Animation
	if (animationStatus[0] > 0) {
		if (animationStatus[0] == 2) {
			for(int i=0; i<3; i++) {
				animationStatus[i] = 0;
			}
		}
		for(int i=0; i<3; i++) {
			zFrameActive[i] = animationRectAkt[i];
		}
	}
	else {
		// feste Positionen
		zFrameActive[0] = zFrame[0];
		zFrameActive[1] = zFrame[1];
		zFrameActive[2] = zFrame[2];
	}

	// config runs from -1 (the balance entry) up to configTitel.Length-1. At 0 the left preview is
	// the balance entry, and at -1 there is no left preview.
	if (config >= 0) {
		if (config > 0) {
			GrafikWerkstattIllustration(zFrameActive[0], config-1, configLevel[config-1], false);
			if (GuiClickcheck(zFrameActive[0]))
				action = "left";
		} else {
			float balance = 0;
			for (int i=0; i<configPref.Length; i++)
				balance += configPref[i];
			// Averages configPref and scales it to percent, rounded: {0.5, 1.0} gives 0.75, which
			// becomes 75.
			zConfigPref = (int) Mathf.Round(balance / configPref.Length * 100f);
			GrafikWerkstattIllustration(zFrameActive[0], -1, zConfigPref, false);
			if (GuiClickcheck(zFrameActive[0]))
				action = "left";
		}
	}
	
	// When config is -1, the centre shows the balance entry with the averaged preference instead
	// of a level.
	if (config >= 0) {
		if (GrafikWerkstattIllustration(zFrameActive[1], config, configLevel[config], true))
			action = "select";
	} else {
		float balance = 0;
		for (int i=0; i<configPref.Length; i++)
			balance += configPref[i];
		zConfigPref = (int) Mathf.Round(balance / configPref.Length * 100f);
		if (GrafikWerkstattIllustration(zFrameActive[1], -1, zConfigPref, true))
			action = "select";
	}

	// The right preview appears only while another config entry follows.
	if (config < configTitel.Length-1) {
		GrafikWerkstattIllustration(zFrameActive[2], config+1, configLevel[config+1], false);
		if (GuiClickcheck(zFrameActive[2]))
			action = "right";
	}
	
	// TouchAreaHorizontal
	float delta = TouchAreaHorizontal(zFrameActive[1]);
	if (delta > z16) 	action = "left";
	if (delta < -z16)	action = "right";

	if (animationStatus[0] == 0) {
		// keyboardAction
		if (action == string.Empty)		action = GuiKeycheck();
		
		// Tastenauswertung
		switch (action) {
		case "right":
			if(config < configTitel.Length-1) {
				Debug.Log("Key Right");
				config += 1;
				InitAnimation(0, 0.25f, zFrameActive[1], zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[2], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, new Rect(zFrameActive[2].x+zFrameActive[2].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[2], 0, 1);
			}
			break;
		case "left":
			// Moving left is allowed down to -1, so the balance entry can be reached.
			if(config >= 0) {
				Debug.Log("Key Left");
				config -= 1;
				InitAnimation(0, 0.25f, new Rect(zFrameActive[0].x+zFrameActive[0].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[0], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, zFrameActive[1], zFrameActive[2], 0, 1);
			}
			break;
		case "select":
			// The balance entry and the regular entries lead to different menus.
			if (config < 0)
				menu = MenuInit (11, 0);
			else
				menu = MenuInit (10, 0);
			break;
		case "escape":
			menu = MenuInit (0, 0);
			break;
		}
	}
	
	if (GrafikMenuExit ("Home")) {
		menu = MenuInit (0, 0);
	}
}
///////////////////////////////////////////////////////////////
void MenuWerkstattLevelInit(int vorauswahl) {
	guiObjectDefaultScroll = true;
	menuTitle = "Shipyard";
	
	// Any value from -1 upwards is kept, including -1 for the balance entry. Anything lower resets
	// to the first entry.
	if (vorauswahl > -2)
		config = vorauswahl;
	else
		config = 0;
}
///////////////////////////////////////////////////////////////
void MenuWerkstattUpgrade() {
	// This screen stays only while the key check reports "select". It then returns with config
	// preselected, so the carousel shows the upgraded entry.
	if (GuiKeycheck() != "select")
		menu = MenuInit (9, config);
}
///////////////////////////////////////////////////////////////
void MenuWerkstattUpgradeInit() {
	UserProfile userProfile = new UserProfile(0);
	// zBoatLevels is the number of upgrade steps, and WerkstattBalance receives its reciprocal as
	// the step. With 7 cost entries there are 5 steps, and the step is 0.2.
	int zBoatLevels = configCost.Length-2;		// 0=Freebies, 1=maximallevel (MenuWerkstatt.cs)
	
	// Upgrade Boat
	configLevel[config] += 1;
	userProfile.SaveBoatLevels(configLevel);
	WerkstattBalance(config, 1f/zBoatLevels, true);
	
	// A freebie is used up in place of money when one is left.
	if (userProfile.werkstattFreebies > 0) {
		userProfile.SaveWerkstattFreebies(userProfile.werkstattFreebies - 1);
		audioDing.Play();
	} else {
		// Raising a level from 2 to 3 charges configCost[2].
		playerMoney -= configCost[configLevel[config]-1];
		userProfile.SaveMoney(playerMoney);
		audioCoinShort.Play();
	}
}
///////////////////////////////////////////////////////////////
void MenuWerkstattBalance() {
	int action, zConfigPref;
	
	float balance = 0;
	for (int i=0; i<configPref.Length; i++)
		balance += configPref[i];
	zConfigPref = (int) Mathf.Round(balance / configPref.Length * 100f);
	
	// The balance graphic returns 1 or 2 when one of its two buttons is pressed, and 0 otherwise.
	action = GrafikWerkstattBalance(new Rect(zW1, zH1, z512+z256, z256+z64+z32), zConfigPref);
	if (action == 1) WerkstattSetEqual();
	if (action == 2) WerkstattSetUpgrade();
	
	if (GrafikMenuExit ("Back") || GuiKeycheck() == "escape") {
		// Returns with -1, the value config uses for the balance entry.
		menu = MenuInit (9, -1);
	}
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkAuswahl() {
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkGamelist() {
	StreckenController 	streckenController;
	string				action = string.Empty;
	int					zGameStatus;
	int					count=0;
	float				netzwerkVersion;
	Rect[]				zFrameActive = new Rect[3];
	
	// Animation
	if (animationStatus[0] > 0) {
		if (animationStatus[0] == 2) {
			for(int i=0; i<3; i++) {
				animationStatus[i] = 0;
			}
		}
		for(int i=0; i<3; i++) {
			zFrameActive[i] = animationRectAkt[i];
		}
	}
	else {
		// feste Positionen
		zFrameActive[0] = zFrame[0];
		zFrameActive[1] = zFrame[1];
		zFrameActive[2] = zFrame[2];
	}
	
	// Hostdatenaufbereitung
	if (networkHostList) {
		count = networkHostIndex.Length;
		
	} else if (MasterServer.PollHostList().Length>0) {
		networkHostData = MasterServer.PollHostList();
		networkHostList = true;
		
		// parsing comment
		string	xmltext;	// xml gametags
		string	xmltag;		// xml gametag
		
		// selection
		for(int i=0; i<networkHostData.Length; i++) {
			// A host qualifies only with status 0, a version within
			// networkVersionMin..networkVersionMax, a free player slot and a valid track index.
			if (XmlParser(networkHostData[i].comment, "game", "status", out xmltext) && XmlParser(networkHostData[i].comment, "game", "version", out xmltag)) {		// get data
				int.TryParse(xmltext, out zGameStatus);		        // convert string to value
				float.TryParse(xmltag, out netzwerkVersion);		// convert string to value
				if (zGameStatus == 0 && netzwerkVersion >= networkController.networkVersionMin && netzwerkVersion <= networkController.networkVersionMax && networkHostData[i].connectedPlayers < networkHostData[i].playerLimit && NetworkHostStreckeValid(networkHostData[i].comment)) {
					count += 1;
				}
			}
		}
		
		// index erstellen
		networkHostIndex = new int[count];
		networkHostStatus = new int[count];
		networkHostFlag = new int[count];
		networkHostStrecke = new int[count];
		networkHostLevel = new int[count];
		networkHostBoote = new int[count];
		networkHostRunden = new int[count];
		networkHostFairplay = new bool[count];
		networkHostComputerBoats = new bool[count];
		
		// selection
		int zcount = 0;
		// The second pass uses the same filter as the first, so zcount ends equal to count and the
		// arrays are filled completely.
		for(int i=0; i<networkHostData.Length; i++) {
			if (XmlParser(networkHostData[i].comment, "game", "status", out xmltag) && XmlParser(networkHostData[i].comment, "game", "version", out xmltext)) {
				int.TryParse(xmltag, out zGameStatus);		        // convert string to value
				float.TryParse(xmltext, out netzwerkVersion);		// convert string to value
				if (zGameStatus == 0 && netzwerkVersion >= networkController.networkVersionMin && netzwerkVersion <= networkController.networkVersionMax && networkHostData[i].connectedPlayers < networkHostData[i].playerLimit && NetworkHostStreckeValid(networkHostData[i].comment)) {
					// transfer data
					networkHostIndex[zcount] = i;
					networkHostStatus[zcount] = zGameStatus;
					XmlParser(networkHostData[i].comment, "game", "country", out xmltag);
					networkHostFlag[zcount] = nationFlag.FlagIndex(xmltag);
					XmlParser(networkHostData[i].comment, "game", "strecke", out xmltag);
					int.TryParse(xmltag, out networkHostStrecke[zcount]);
					XmlParser(networkHostData[i].comment, "game", "level", out xmltag);
					int.TryParse(xmltag, out networkHostLevel[zcount]);
					XmlParser(networkHostData[i].comment, "game", "boote", out xmltag);
					int.TryParse(xmltag, out networkHostBoote[zcount]);
					XmlParser(networkHostData[i].comment, "game", "runden", out xmltag);
					int.TryParse(xmltag, out networkHostRunden[zcount]);
					XmlParser(networkHostData[i].comment, "game", "fairplay", out xmltag);
					bool.TryParse(xmltag, out networkHostFairplay[zcount]);
					XmlParser(networkHostData[i].comment, "game", "computerBoats", out xmltag);
					bool.TryParse(xmltag, out networkHostComputerBoats[zcount]);
					
					zcount += 1;
				}
			}
		}
	} else if (networkHostConnectionError > 0) {
		string headline = "connection problem";
		string reasons = "- there may be no internet connection\n- master server may be down";
		GrafikNetzwerkError(new Rect((screenWidth - z512)/2, (screenHeight - z256)/2, z512, z256), headline, reasons, "You can not play a multiplayer game");
	}
	
	// nur wenn in der Zwischenzeit noch keine Games erstellt / geloescht wurden, ansonsten aendern die Menuanzeigen uneinheitlich
	if (network >= count) {
		// network ranges from -1, the "create game" entry, to count-1. If the list shrank, the
		// selection is clamped, and an empty list leaves -1.
		network = count - 1;
	}
	
	// Grafik Schaltflaechen
	if (network >= 0) {
		// At network 0 the left preview is the create-game entry, and at -1 there is no left
		// preview.
		if (network > 0) {
			streckenController = gameController.strecke[networkHostStrecke[network-1]].GetComponent<StreckenController>();
			GrafikNetzwerkAuswahlClient(zFrameActive[0], networkHostData[networkHostIndex[network-1]].gameName, networkHostFlag[network-1], streckenController, networkHostLevel[network-1], networkHostBoote[network-1], networkHostRunden[network-1], networkHostFairplay[network-1], networkHostComputerBoats[network-1], false);
			if (GuiClickcheck(zFrameActive[0]))
				action = "left";
		} else {
			GrafikNetzwerkAuswahlServer(zFrameActive[0], false);
			if (GuiClickcheck(zFrameActive[0]))
				action = "left";
		}
	}
	
	// At -1 the centre is the create-game entry. Otherwise it shows the selected host's track,
	// level, boats, laps and flags.
	if (network >= 0) {
		streckenController = gameController.strecke[networkHostStrecke[network]].GetComponent<StreckenController>();
		if (GrafikNetzwerkAuswahlClient(zFrameActive[1], networkHostData[networkHostIndex[network]].gameName, networkHostFlag[network], streckenController, networkHostLevel[network], networkHostBoote[network], networkHostRunden[network], networkHostFairplay[network], networkHostComputerBoats[network], true))
			action = "select";			
	} else if (GrafikNetzwerkAuswahlServer(zFrameActive[1], true))
		action = "select";
	
	if (network < count-1) {
		streckenController = gameController.strecke[networkHostStrecke[network+1]].GetComponent<StreckenController>();
		GrafikNetzwerkAuswahlClient(zFrameActive[2], networkHostData[networkHostIndex[network+1]].gameName, networkHostFlag[network+1], streckenController, networkHostLevel[network+1], networkHostBoote[network+1], networkHostRunden[network+1], networkHostFairplay[network+1], networkHostComputerBoats[network+1], false);					
		if (GuiClickcheck(zFrameActive[2]))
			action = "right";
	} else {
		// The last entry shows a refresh button instead of a right preview. Refresh clears the
		// master server list and requests it again under the game key.
		if (animationStatus[0] == 0 && GrafikMenuExtrabutton(iconRefresh, 2)) {
			MasterServer.ClearHostList();
			MasterServer.RequestHostList (networkController.networkGameKennung);
		}
	}
	
	// TouchAreaHorizontal
	float delta = TouchAreaHorizontal(zFrameActive[1]);
	if (delta > z16) 	action = "left";
	if (delta < -z16)	action = "right";
	
	if (animationStatus[0] == 0) {
		// keyboardAction
		if (action == string.Empty)		action = GuiKeycheck();
		
		// Tastenauswertung
		switch (action) {
		case "right":
			if(network < count-1) {
				Debug.Log("Key Right");
				network += 1;
				InitAnimation(0, 0.25f, zFrameActive[1], zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[2], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, new Rect(zFrameActive[2].x+zFrameActive[2].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[2], 0, 1);
		    }
			break;
		case "left":
			if(network >= 0) {
				Debug.Log("Key Left");
				network = network-1;
				InitAnimation(0, 0.25f, new Rect(zFrameActive[0].x+zFrameActive[0].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[0], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, zFrameActive[1], zFrameActive[2], 0, 1);
			}
			break;
		case "select":
			// Choosing the create-game entry makes this side the server. Choosing a host copies
			// its track, level, boats and laps and makes this side a client.
			if (network < 0) {
				networkController.networkServer = true;
				menu = MenuInit (15, 0);
			} else {
				strecke = networkHostStrecke[network];
				level = networkHostLevel[network];
				boote = networkHostBoote[network];
				runden = networkHostRunden[network];
				networkController.networkServer = false;
				menu = MenuInit (14, 0);
			}
			break;
		case "escape":
			menu = MenuInit (0, 0);
			break;
		}
	}

	if (GrafikMenuExit ("Home")) {
		menu = MenuInit (0, 0);
	}
}
///////////////////////////////////////////////////////////////
private bool NetworkHostStreckeValid(string comment) {
	string xmltag;
	int zStrecke;
	// A missing or unparsable strecke tag yields 0 from TryParse, which counts as a valid index.
	XmlParser(comment, "game", "strecke", out xmltag);
	int.TryParse(xmltag, out zStrecke);
	return zStrecke >= 0 && zStrecke < gameController.strecke.Length;
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkGamelistInit() {
	guiObjectDefaultScroll = true;
	// Starts below zero, so no error panel shows until an error is recorded.
	networkHostConnectionError = -1;
	menuTitle = "Multiplayer";

	// Gamesuche starten
	networkHostList = false;
	// The cached flag is cleared first so the gamelist screen rebuilds its arrays from the new
	// poll.
	MasterServer.ClearHostList();
	MasterServer.RequestHostList (networkController.networkGameKennung);
	
	// Spieldefaults
	network = -1;
	wetter = 0;
	nebel = false;
	fairplay = true;
	coplayer = false;
	equalBoats = false;
	computerBoats = true;

	// update host list until request finished 
	networkHostPolltime = 5.0f;
	// Schedules NetworkMasterServerPoll after the poll time.
	Invoke ("NetworkMasterServerPoll", networkHostPolltime);
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkGame() {
	if (networkController.networkGame) {
		// Assigning menu does not end the method, so the rest of this frame still runs after a
		// switch.
		if (networkController.networkGameStart) menu = MenuInit (1, 0);
		// When neither a client nor a server connection remains, the session is closed and the
		// player is sent back.
		if (!Network.isClient && !Network.isServer) {
			NetworkClose();
			menu = MenuInit (13, 0);
		}

		StreckenController		streckenController = gameController.strecke[networkController.strecke].GetComponent<StreckenController>();
		// The graphic returns 1 when chat text is submitted and 2 when the player confirms
		// readiness.
		int gameState = GrafikNetzwerkGame(new Rect(zW1, zH1, z512+z256, z256+z64+z32), networkController.networkGameName, streckenController, networkController.level, networkController.boote, networkController.runden, false);
		switch (gameState) {
		case 1:
			// chat anhand "/commands" auswerten
			if (ChatCommand(editText) == false)
				networkController.NetworkChatSend (editText, true);
			editText = string.Empty;
			break;
		case 2:
			// The player's own race fields take the session's settings before readiness is
			// reported, so the race uses the host's setup.
			level = networkController.level;
			strecke = networkController.strecke;
			boote = networkController.boote;
			runden = networkController.runden;
			wetter = networkController.wetter;
			nebel = networkController.nebel;
			fairplay = networkController.fairplay;
			computerBoats = networkController.computerBoats;
			networkController.NetworkGameReady();
			break;
		}
	} else if(networkController.networkConnectionError > 0) {
		string headline = "connection problem";
		string reasons = "- game may has been closed\n- connection may be broken\n- master server may be down";
		// Error code 2 means the race is full or has started, and any other positive code is a
		// connection problem.
		if (networkController.networkConnectionError == 2) {
			headline = "lineup complete";
			reasons = "- race may has already been started\n- all starting position may be occupied";
		}
		GrafikNetzwerkError(new Rect((screenWidth - z512)/2, (screenHeight - z256)/2, z512, z256), headline, reasons, "You can not join the game");
	}

	if (GrafikMenuExit ("Back") || GuiKeycheck() == "escape") {
		menu = MenuInit (13, 0);
	}
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkGameInit() {
	// Netzwerk starten
	networkController.NetworkInit(strecke, level, boote, runden, wetter, nebel, fairplay, computerBoats);
	if (networkController.networkServer) {
		// Allows boote-1 incoming connections, because the host takes one of the boats: 6 boats
		// allow 5 clients. NAT is used when there is no public address.
		NetworkConnectionError networkError = Network.InitializeServer(boote-1, networkController.networkPort, !Network.HavePublicAddress());
		// On failure only a log entry is written, and the screen then waits on the controller's
		// state.
		if (networkError != 0) {
			Debug.Log("Netzwerkfehler");
		} else {
			networkController.networkGameName = playerName;
			networkController.NetworkMasterserverRegisterHost(0);
		}
	} else {
		NetworkConnectionError networkError  = NetworkConnectionError.NoError;
		// The client connects to the selected entry's host through the filtered index map.
		networkError = Network.Connect(networkHostData[networkHostIndex[network]]);
		if (networkError != 0) {
			// nur noch wenn durch packeting der message verbindung abgebrochen wurde einen Verbindungsfehler melden
			if (networkController.networkConnectionError == 0)
				networkController.networkConnectionError = 1;
			Debug.Log("Netzwerkfehler");
		}
	}
	
	// Netzwerspieldefaults
	networkController.networkChat = string.Empty;
	touchRelative = Vector2.zero;
	editText = string.Empty;

	gameMode = 3;
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkStreckenauswahl() {
	StreckenController		streckenController;
	string					action = string.Empty;
	Rect[] zFrameActive = new Rect[3];
	
	// Animation
	if (animationStatus[0] > 0) {
		if (animationStatus[0] == 2) {
			for(int i=0; i<3; i++) {
				animationStatus[i] = 0;
			}
		}
		for(int i=0; i<3; i++) {
			zFrameActive[i] = animationRectAkt[i];
		}
	}
	else {
		// feste Positionen
		zFrameActive[0] = zFrame[0];
		zFrameActive[1] = zFrame[1];
		zFrameActive[2] = zFrame[2];
	}
	
	// Grafik Schaltflaechen
	if (auswahl > 1) {
		streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset-1]].GetComponent<StreckenController>();
		GrafikStreckenauswahl(zFrameActive[0], streckenController, false, false);
		if (GuiClickcheck(zFrameActive[0]))
			action = "left";
	}
	
	streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset]].GetComponent<StreckenController>();
	if (GrafikStreckenauswahl(zFrameActive[1], streckenController, false, true))
		action = "select";

	// The right preview appears while auswahl is below the group size auswahlAnz.
	if (auswahl < auswahlAnz) {
		streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset+1]].GetComponent<StreckenController>();
		GrafikStreckenauswahl(zFrameActive[2], streckenController, false, false);
		if (GuiClickcheck(zFrameActive[2]))
			action = "right";
	}
	// This extra button appears only on the first track of the first group, and it jumps to the
	// second group.
	if (animationStatus[0] == 0 && auswahl == 1 && auswahlOffset == 0 && GrafikMenuExtrabutton(iconIllegal, 1)) {
		menu = MenuInit(15, streckeAnzLiga+1);
	}
	
	// TouchAreaHorizontal
	float delta = TouchAreaHorizontal(zFrameActive[1]);
	if (delta > z16) 	action = "left";
	if (delta < -z16)	action = "right";

	if (animationStatus[0] == 0) {
		// keyboardAction
		if (action == string.Empty)		action = GuiKeycheck();
		
		// Tastenauswertung
		switch (action) {
		case "right":
			if(auswahl < auswahlAnz) {
				Debug.Log("Key Right");
				auswahl += 1;
				InitAnimation(0, 0.25f, zFrameActive[1], zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[2], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, new Rect(zFrameActive[2].x+zFrameActive[2].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[2], 0, 1);
			}
			break;
		case "left":
			if(auswahl > 1) {
				Debug.Log("Key Left");
				auswahl -= 1;
				InitAnimation(0, 0.25f, new Rect(zFrameActive[0].x+zFrameActive[0].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[0], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, zFrameActive[1], zFrameActive[2], 0, 1);
		    }
			break;
		case "select":
			// The chosen track is stored in strecke as the track index from streckeSort.
			strecke = streckeSort[auswahl+auswahlOffset];
			menu = MenuInit (16, 0);
			break;
		case "escape":
			menu = MenuInit (13, 0);
			break;
		}
	}
	
	if (GrafikMenuExit ("Back")) {
		menu = MenuInit (13, 0);
	}
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkStreckenauswahlInit(int vorauswahl) {
	guiObjectDefaultScroll = true;
	
	// vorauswahl 0 resets to the first group. A value above streckeAnzLiga switches to the second
	// group. Values in between keep the current group.
	if (vorauswahl == 0)
		auswahlOffset = 0;
	else if (vorauswahl > streckeAnzLiga)
		auswahlOffset = streckeAnzLiga;

	if (auswahlOffset == 0) {
		auswahlAnz = streckeAnzLiga;		// Defaults
		// Looks up the track tied to the player's level step and preselects its streckeSort index,
		// also keeping that index in auswahlSpecial. If no entry matches, auswahl stays as it was.
		int zStreckenwahl = variables.LevelStepStrecke(playerLevel, playerSublevel);
		if (zStreckenwahl > 0) {
			for (int i=1; i<streckeSort.Length; i++) {
				if (streckeSort[i] == zStreckenwahl) {
					auswahl = i;							// auf welche Strecke an neues Highlevel herangepasst werden soll (streckeSort Array Index)
					auswahlSpecial = auswahl;				// welche der neuen Strecken wurde optional eingefuegt (streckeSort Array Index)
				}
			}
		} else {
			auswahl = 1;
			auswahlSpecial = 0;
		}
		if (vorauswahl > 0)
			auswahl = vorauswahl;
	} else {
		auswahlAnz = streckeAnzIllegal;
		auswahl = 1;
		auswahlSpecial = 0;
		// The group offset is removed from the index: with streckeAnzLiga = 10, vorauswahl 12
		// gives offset 10 and auswahl 2.
		if (vorauswahl > 0)
			auswahl = vorauswahl - auswahlOffset;
	}
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkStrecke() {
	StreckenController		streckenController;
	string					action = string.Empty;
	Rect[] zFrameActive = new Rect[5];
	
	// Animation
	if (animationStatus[0] > 0) {
		if (animationStatus[0] == 2) {
			for(int i=0; i<3; i++) {
				animationStatus[i] = 0;
			}
		}
		for(int i=0; i<3; i++) {
			zFrameActive[i] = animationRectAkt[i];
		}
	}
	else {
		// feste Positionen
		zFrameActive[0] = zFrame[3];
		zFrameActive[1] = zFrame[4];
		zFrameActive[2] = zFrame[5];
	}
	// This track area is shorter than the training one, by z32.
	zFrameActive[4] = new Rect(zW1, zH1, z512+z256, z256+z64);		

	// Strecke
	streckenController = gameController.strecke[strecke].GetComponent<StreckenController>();
	// Uses the runden and boote fields, so values changed on the edit screen show here.
	GrafikStrecke(zFrameActive[4], streckenController, runden, boote);
	
	// Hinweis editier /chat-command Moeglichkeit
	if (GrafikMenuExtrabutton(iconEdit, 2)) {
		menu = MenuInit (20, 0);
	}
	
	// Level
	if (level > 1) {
		GrafikLevelStrecke(zFrameActive[0], level-1, true, false);
		if (fairplay) GrafikStreckeFairplay(zFrameActive[0]);
		if (computerBoats) GrafikStreckeComputerBoats(zFrameActive[0]);
		if (GuiClickcheck(zFrameActive[0]))
			action = "left";
	}
	
	if (GrafikLevelStrecke(zFrameActive[1], level, true, true))
		action = "select";
	if (fairplay) GrafikStreckeFairplay(zFrameActive[1]);
	if (computerBoats) GrafikStreckeComputerBoats(zFrameActive[1]);
	
	if (level < variables.levelMax) {
		GrafikLevelStrecke(zFrameActive[2], level+1, true, false);
		if (fairplay) GrafikStreckeFairplay(zFrameActive[2]);
		if (computerBoats) GrafikStreckeComputerBoats(zFrameActive[2]);
		if (GuiClickcheck(zFrameActive[2]))
			action = "right";
	}
	
	// TouchAreaHorizontal
	float delta = TouchAreaHorizontal(zFrameActive[1]);
	if (delta > z16) 	action = "left";
	if (delta < -z16)	action = "right";

	if (animationStatus[0] == 0) {
		// keyboardAction
		if (action == string.Empty)		action = GuiKeycheck();
		
		// Tastenauswertung
		switch (action) {
		case "right":
			if(level < variables.levelMax) {
				Debug.Log("Key Right");
				level += 1;
				InitAnimation(0, 0.25f, zFrameActive[1], zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[2], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, new Rect(zFrameActive[2].x+zFrameActive[2].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[2], 0, 1);
			}
			break;
		case "left":
			if(level > 1) {
				Debug.Log("Key Left");
				level -= 1;
				InitAnimation(0, 0.25f, new Rect(zFrameActive[0].x+zFrameActive[0].x-zFrameActive[1].x, zFrameActive[0].y, zFrameActive[0].width, zFrameActive[0].height), zFrameActive[0], 0, 1);
				InitAnimation(1, 0.25f, zFrameActive[0], zFrameActive[1], 0, 1);
				InitAnimation(2, 0.25f, zFrameActive[1], zFrameActive[2], 0, 1);
			}
			break;
		case "select":
			menu = MenuInit (14, 0);
			break;
		case "escape":
			// Searches streckeSort for the current track and passes its index on, so the track
			// list can reopen on it.
			for (int i=1; i<streckeSort.Length; i++)
				if (streckeSort[i] == strecke)
					menu = MenuInit (15, i);
			break;
		}
	}
	
	if (GrafikMenuExit ("Back")) {
		for (int i=1; i<streckeSort.Length; i++)
			if (streckeSort[i] == strecke)
				menu = MenuInit (15, i);
	}
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkStreckeInit(int vorauswahl) {
	guiObjectDefaultScroll = true;

	StreckenController 			streckenController = gameController.strecke[strecke].GetComponent<StreckenController>();
	
	// vorauswahl 0 sets up a new game: the network version is the minimum, or the maximum for a
	// track beyond streckeAnzLiga, and boats and laps come from the track.
	if (vorauswahl == 0) {
		networkController.networkVersion = networkController.networkVersionMin;
		if (strecke > streckeAnzLiga)
			networkController.networkVersion = networkController.networkVersionMax;
		
		boote = streckenController.startposition.Length;
		runden = streckenController.runden;
		level = playerLevel;
		coplayer = false;
		equalBoats = false;
		computerBoats = true;
		fairplay = true;
		
		gameMode = 3;
	} else {
		// A nonzero value only restores the level, so boats, laps and flags changed earlier are
		// kept.
		level = vorauswahl;
	}
	
	// Wetter
	StreckeWetter();
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkStreckeEdit() {
	StreckenController streckenController = gameController.strecke[strecke].GetComponent<StreckenController>();
	// Action 1 restores the track's default boats and laps and switches fairplay and computer
	// boats back on.
	int action = GrafikNetzwerkStreckeEdit(zFrame[1], streckenController, level);
	if (action == 1) {
		fairplay = true;
		computerBoats = true;
		boote = streckenController.startposition.Length;
		runden = streckenController.runden;
	}
	
	if (GrafikMenuExit ("Back") || GuiKeycheck() == "escape") {
		// Returns with the current level, so the level carousel reopens on it.
		menu = MenuInit (16, level);
	}
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkRennenEnde() {
	// A lost connection closes the session and leaves, and the rest of this frame still draws.
	if (!Network.isClient && !Network.isServer) {
		NetworkClose();
		menu = MenuInit (13, 0);
	}
	
	StreckenController		streckenController = gameController.strecke[networkController.strecke].GetComponent<StreckenController>();
	// The final true draws the lobby graphic in its race-end form.
	int gameState = GrafikNetzwerkGame(new Rect(zW1, zH1, z512+z256, z256+z64+z32), networkController.networkGameName, streckenController, networkController.level, networkController.boote, networkController.runden, true);
	switch (gameState) {
	case 1:
		// Unlike the lobby, chat text here is sent as typed, without a ChatCommand check.
		networkController.NetworkChatSend (editText, true);
		editText = string.Empty;
		break;
	case 2:
		menu = MenuInit (13, 0);
		break;
	}

	if (GrafikMenuExit ("Back") || GuiKeycheck() == "escape") {
		menu = MenuInit (13, 0);
	}
}
///////////////////////////////////////////////////////////////
void MenuNetzwerkRennenEndeInit() {
	// The finished race's settings are copied back from variables so the screen shows that race.
	strecke = variables.strecke;
	level = variables.level;
	boote = variables.boote;
	runden = variables.runden;
	touchRelative = Vector2.zero;
	editText = string.Empty;
	
	// Wieder das komplette Chatten aller Info-Messages erlauben..
	networkController.networkChatNewLines = true;
	scrollPositionChatEnd = true;
	
	// Race status 3 submits the race result with the player's time. Status 5 submits 0 as the
	// result with the time.
	switch (gameController.rennenStatus) {
	case 3:
		StartCoroutine(OnlineGame("multi", variables.strecke, variables.level, gameController.rennenErgebnis, gameController.timePlayer));
		break;
	case 5:
		StartCoroutine(OnlineGame("multi", variables.strecke, variables.level, 0, gameController.timePlayer));
		break;
	}
}
}
