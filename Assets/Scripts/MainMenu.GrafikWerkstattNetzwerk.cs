/*
 * Immediate-mode GUI drawing for the main menu's workshop cards (upgrade stages and balance
 * sliders) and network cards (server choice, joining a client game, the lobby with chat, editing
 * track settings, and an error notice). Each method is called every GUI frame to redraw one card
 * and reports button presses back to the caller as a bool or small int code; the caller acts on
 * them. Most cards share one layout: two blurred panels, a header with right-aligned subtitle
 * lines, and a bottom button row at 396*zoom. The methods share the menu's text styles, whose
 * alignment they change temporarily and restore. Some methods also write menu fields directly: the
 * chat draft and scroll position, and the fairplay, computerBoats, runden and boote settings.
 */
using UnityEngine;
using System;

public partial class MainMenu : MonoBehaviour {

	
	// --------------------------------------------------------------
	// Werkstatt

	private bool GrafikWerkstattIllustration(Rect frame, int config, int level, bool center) {
		// Draws one workshop card: a read-only balance summary when config is negative, otherwise
		// the upgrade card for configuration index config at stage level. It returns true only
		// while the card is centred and its push button (Edit, Upgrade or Free Upgrade) is
		// pressed. Off-centre cards show the same controls as plain boxes.
		string textStatus;
		string textKauf = "Upgrade";
		float prozent;

		// The upper panel is z256+z64+z32 tall and the lower one starts at z256+z128 and is z64
		// tall, leaving a gap between them; the integer argument distinguishes the two panels.
		GuiBoxBlur(new Rect(frame.x, frame.y,        frame.width, z256 + z64 + z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64),      1);
		
		// Werkstatt Balance
		if(config < 0){
			// These GUIStyles are shared by every card, so the alignment set here is put back to
			// UpperLeft right after the header labels; leaving it changed would right-align labels
			// drawn later elsewhere.
			textArial16.alignment = TextAnchor.UpperRight;
			textArialBold14.alignment = TextAnchor.UpperRight;
			GUI.Label(new Rect(frame.x + z16, frame.y + z8,  frame.width - z32, z64), "Balance",               textArialBold30);
			GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom,  frame.width - z32, z64), "configures ratio of all modifications",            textArial16);
			GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z8,  frame.width - z32, z64), level + "% upgraded", textArialBold14);
			textArialBold14.alignment = TextAnchor.UpperLeft;
			textArial16.alignment = TextAnchor.UpperLeft;
			for (int i = 0; i < configPref.Length; i++) {
				// configPref holds fractions, turned into whole percentages here, e.g. 0.354
				// becomes 35. The slider gets false as its last argument, so this summary only
				// shows the values; GrafikWerkstattBalance draws the editable version.
				prozent = Mathf.Round(configPref[i] * 100);
				GrafikLichtregler2(new Rect(frame.x + z32, frame.y + 92*zoom + i*50*zoom, 720*zoom, z32), 100, prozent, configTitel[i], prozent + "%", false);
				// Each row sits 50*zoom below the previous one, and its small icon is drawn to the
				// right of the 720*zoom wide slider.
				GUI.DrawTexture(new Rect(frame.x + z512 + z128 + z64 - z8, frame.y + 86*zoom + i*50*zoom, z32, z32), configMini[i]);
			}
			if(center){
				if (GuiScrollPushButton(frame, new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), "Edit")){
					return true;
				}
			}else{
				GUI.Box(   new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), text.Edit);
			}
		// Werkstatt Upgrade
		} else {
			textArial16.alignment = TextAnchor.UpperRight;
			textArial18.alignment = TextAnchor.LowerLeft;
			textArialBold14.alignment = TextAnchor.UpperRight;
			// config must be a valid index into configTitel, configBeschreibung, configText and
			// configImage, since all four are read without a bounds check.
			GUI.Label(new Rect(frame.x + z16, frame.y + z8,  frame.width - z32, z64), configTitel[config],           textArialBold30);
			GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom,  frame.width - z32, z64), configBeschreibung[config],        textArial16);
			GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z8,  frame.width - z32, z64), "Stage " + level,                 textArialBold14);
			GUI.Label(new Rect(frame.x + z16 + z8, frame.y + z16 + z8, z512, z256), configText[config].text, textArial18);
			textArialBold14.alignment = TextAnchor.UpperLeft;
			textArial18.alignment = TextAnchor.UpperLeft;
			textArial16.alignment = TextAnchor.UpperLeft;
			// configCost is indexed by the current stage, so the highest reachable stage is
			// configCost.Length-1. With six costs, for example, stages run up to 5, and the bar
			// gets 4 segments and shows level-1 of them.
			GrafikLichtbalken(new Rect(frame.x + z32, frame.y + z64 + z256 - z8, z512 - z64 - z16, z8), configCost.Length - 2, level - 1);
			GUI.DrawTexture(new Rect(frame.x + frame.width - z256 - z16, frame.y + z64 + z8, z256, z256), configImage[config]);

			// Voll Upgegradet
			if(level == configCost.Length - 1){
				textArial16.alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(frame.x + frame.width - z256 - z16, frame.y + 408*zoom, z256, z32), "fully upgraded", textArial16);
				textArial16.alignment = TextAnchor.UpperLeft;
				GUI.Box(   new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), string.Empty);
				GUI.DrawTexture(      new Rect(frame.x + z64 + z16, frame.y + 402*zoom, 28*zoom, 28*zoom), tick);
				if(center){
					GuiScrollButton(frame);
				}
			// Upgrade Status
			}else{
				// Preis
				textStatus = "upgrade to Stage " + (level + 1) + " of " + (configCost.Length - 1) + ":";
				// The price is measured in textArialBold22 so the right-aligned status label can
				// end just left of it: its z512 wide rect is shifted left by the price width plus
				// 60*zoom from the right edge.
				Vector2 breite = textArialBold22.CalcSize(new GUIContent(configCost[level] + ""));
				textArial16.alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(frame.x + frame.width - 60 * zoom - breite.x - z512, frame.y + 408*zoom, z512, z32), textStatus, textArial16);
				textArial16.alignment = TextAnchor.UpperLeft;
				GrafikMoney(new Rect(frame.x + frame.width - 12*zoom - z256, frame.y + z256 + z128 + z16, z256, z32), configCost[level]);
				// Upgrade Kaufen
				int freebies = PlayerPrefs.GetInt("WerkstattFreebies", 0);
				if(freebies > 0){
					textKauf = "Free Upgrade";
				}
				// The button is only withheld when the price exceeds playerMoney and there are no
				// freebies. For example, with cost 500 and money 300 the coin box appears at 0
				// freebies, but a Free Upgrade button appears at 1 freebie.
				if(configCost[level] > playerMoney && freebies == 0){
					GUI.Box(   new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), string.Empty);
					GUI.DrawTexture(      new Rect(frame.x + z64 + z16, frame.y + 402*zoom, 28*zoom, 28*zoom), muenze);
					if(center){
						GuiScrollButton(frame);
					}
				}else if(center){
					if(GuiScrollPushButton(frame, new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), textKauf)){
						return true;
					}
				}else{
					GUI.Box(new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), textKauf);
				}
			}
		}
		return false;
	}
	
	// Werkstatt Balance
	private int GrafikWerkstattBalance(Rect frame, int level) {
		// Draws the editable balance card and applies slider changes at once through
		// WerkstattBalance. It returns 1 for Equal, 2 for Default and 0 otherwise, leaving those
		// two actions to the caller.
		float prozent;
		float prozentNeu;
		
		GuiBoxBlur(new Rect(frame.x, frame.y,        frame.width, z256 + z64 + z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64),      1);
	
		textArial16.alignment = TextAnchor.UpperRight;
		textArialBold14.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x + z16, frame.y + z8,  frame.width - z32, z64), "Balance",               textArialBold30);
		GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom,  frame.width - z32, z64), "configures ratio of all modifications",            textArial16);
		GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z8,  frame.width - z32, z64), level + "% upgraded", textArialBold14);
		textArialBold14.alignment = TextAnchor.UpperLeft;
		textArial16.alignment = TextAnchor.UpperLeft;

		for (int i = 0; i < configPref.Length; i++) {
			GUI.DrawTexture(new Rect(frame.x + z512 + z128 + z64 - z8, frame.y + 86*zoom + i*50*zoom, z32, z32), configMini[i]);
			// Lichtregler
			prozent = Mathf.Round(configPref[i] * 100);
			// Unlike the summary card, the slider is interactive here, and its result is rounded
			// to a whole percent so that tiny drags below 0.5% don't count as a change.
			prozentNeu = Mathf.Round(GrafikLichtregler2(new Rect(frame.x + z32, frame.y + 92*zoom + i*50*zoom, 720*zoom, z32), 100, prozent, configTitel[i], prozent + "%", true));
			if(prozentNeu != prozent){
				// The change is passed as a fraction relative to the stored value. For example, a
				// stored 0.30 dragged to 45 gives 0.45 - 0.30 = 0.15.
				WerkstattBalance(i, (prozentNeu / 100) - configPref[i], false);
			}
		}

		// The buttons are checked in order, so in a single frame Equal wins and the Default check
		// is not reached.
		if(GuiPushButton(new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), "Equal")){
			return 1;
		}
		
		if(GuiPushButton(new Rect(frame.x + frame.width - z16 - z128 - z32, frame.y + 396*zoom, z128 + z32, z32 + z8), "Default")){
			return 2;
		}
		
		return 0;
	}

	
	// --------------------------------------------------------------
	// Network

	private bool GrafikNetzwerkAuswahlServer(Rect frame, bool center) {		
		// Draws the card for opening a server game; it returns true only while centred and Open is
		// pressed.
		GuiBoxBlur(new Rect(frame.x, frame.y,        frame.width, z256 + z64 + z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64),      1);

		textArial16.alignment = TextAnchor.UpperRight;
		textArialBold14.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x + z16, frame.y + z8,  frame.width - z32, z64), "Server Game",               textArialBold30);
		GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom,  frame.width - z32, z64), "open a server network game",            textArial16);
		// The "master server online" line only appears when networkHostConnectionError is 0; any
		// other value leaves that header line empty.
		if(networkHostConnectionError == 0){
			GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z8,  frame.width - z32, z64), "master server online", textArialBold14);
		}
		textArialBold14.alignment = TextAnchor.UpperLeft;
		textArial16.alignment = TextAnchor.UpperLeft;
		
		// Preview Streckenbilder
		StreckenController streckenController = gameController.strecke[4].GetComponent<StreckenController>();
		// Six fixed track previews are taken from gameController.strecke at indices 4, 13, 5, 7, 8
		// and 3 and laid out in two rows of three. strecke therefore needs at least 14 entries,
		// each carrying a StreckenController. The columns are 245*zoom apart while the images are
		// 246*zoom wide, so neighbouring images overlap slightly.
		GUI.DrawTexture(new Rect(frame.x + z16, frame.y +  z64 + z8, 246*zoom, z128), streckenController.titelbild);
		streckenController = gameController.strecke[13].GetComponent<StreckenController>();
		GUI.DrawTexture(new Rect(frame.x + z16 + 245*zoom, frame.y +  z64 + z8, 246*zoom, z128), streckenController.titelbild);
		streckenController = gameController.strecke[5].GetComponent<StreckenController>();
		GUI.DrawTexture(new Rect(frame.x + z16 + 490*zoom, frame.y +  z64 + z8, 246*zoom, z128), streckenController.titelbild);
		streckenController = gameController.strecke[7].GetComponent<StreckenController>();
		GUI.DrawTexture(new Rect(frame.x + z16, frame.y + z128 + z64 + z8, 246*zoom, z128), streckenController.titelbild);
		streckenController = gameController.strecke[8].GetComponent<StreckenController>();
		GUI.DrawTexture(new Rect(frame.x + z16 + 245*zoom, frame.y + z128 + z64 + z8, 246*zoom, z128), streckenController.titelbild);
		streckenController = gameController.strecke[3].GetComponent<StreckenController>();
		GUI.DrawTexture(new Rect(frame.x + z16 + 490*zoom, frame.y + z128 + z64 + z8, 246*zoom, z128), streckenController.titelbild);
	
		if(center){
			if(GuiScrollPushButton(frame, new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), "Open")){
				return true;
			}
		}else{
			GUI.Box(   new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), "Open");
		}
		return false;
	}

	/// <summary>
	/// Draws the card for a game that can be joined; it returns true only while centred and Join is
	/// pressed. The length is the lap length times the lap count, e.g. 2.5 km times 4 laps gives 10
	/// km.
	/// </summary>
	private bool GrafikNetzwerkAuswahlClient(Rect frame, string titel, int flag, StreckenController streckenController, int level, int boote, int runden, bool fairplay, bool computerBoats, bool center) {
		float laenge = streckenController.rundenlaenge * runden;
		// The title is shortened to 400*zoom in the header font, so the flag placed after it stays
		// within the card.
		string kurztitel = StringCut(titel, 400*zoom, textArialBold30);
			
		GuiBoxBlur(new Rect(frame.x, frame.y,        frame.width, z256 + z64 + z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64),      1);

		textArial16.alignment = TextAnchor.UpperRight;
		textArialBold14.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x + z16, frame.y + z8,  frame.width - z32, z64), kurztitel,               textArialBold30);
		GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom,  frame.width - z32, z64), streckenController.streckenname, textArial16);
		GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z8,  frame.width - z32, z64), runden + " " + text.laps, textArialBold14);
		GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z16 + z8,  frame.width - z32, z64), laenge + " km", textArialBold14);
		GUI.Label(new Rect(frame.x + z16, frame.y + z256 + z32 + z16,  frame.width - z32, z64), boote + " " + text.boats, textArialBold14);
		GUI.Label(new Rect(frame.x + z512 + z64 + z32, frame.y + z32 + 11*zoom, z128, z32), "LEVEL " + level, textTransistor23);
		textArialBold14.alignment = TextAnchor.UpperCenter;
		// schwierigkeit is treated as 1-based: 1 selects the first entry of both text.difficulty
		// and farbskala, and a value of 0 would index -1.
		GUI.Label(new Rect(frame.x + z512 + 76*zoom, frame.y + z256 + z128 + 36*zoom, z128, z16), text.difficulty[streckenController.schwierigkeit - 1], textArialBold14);
		textArial16.alignment = TextAnchor.UpperLeft;
		textArialBold14.alignment = TextAnchor.UpperLeft;
		// Flagge hinter Kurztitel
		if(flag > 0){
			GUI.DrawTexture(new Rect(frame.x + textArialBold30.CalcSize(new GUIContent(kurztitel)).x + z32 + z16, frame.y + 17*zoom, 24*zoom, 16.5f*zoom), flagIcon[flag]);
		}
		GUI.DrawTexture(new Rect(frame.x + z16,               frame.y + z64 + z8,      z512,    z256),   streckenController.titelbild);
		GUI.DrawTexture(new Rect(frame.x + z512 + z32 + z8,   frame.y + z64 + z16 + z8, 200*zoom, 200*zoom), streckenController.streckenverlauf);
		GUI.DrawTexture(new Rect(frame.x + z512 + z32, frame.y + z256 + z32 + z8, z128, z32), boatSmall);
		GUI.DrawTexture(new Rect(frame.x + z512 + 68*zoom, frame.y + z256 + z128 + 12*zoom, z128, z16), farbskala[streckenController.schwierigkeit - 1]);
		
		// Optionen beim Client?
		if(fairplay){
			// Both option indicators are drawn into the same lower-panel rect, in this order.
			GrafikStreckeFairplay(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64));
		}
		if(computerBoats){
			GrafikStreckeComputerBoats(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64));
		}

		// Beitreten Button
		if(center){
			if(GuiScrollPushButton(frame, new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), "Join")){
				return true;
			}
		}else{
			GUI.Box(   new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), "Join");
		}
	
		return false;
	}
	
	/// <summary>
	/// Draws the lobby card with chat, player list and buttons. It returns 1 when a chat message
	/// should be sent (Enter or Send), 2 for Ready or, after results, Close, and 0 otherwise.
	/// </summary>
	private int GrafikNetzwerkGame(Rect frame, string titel, StreckenController streckenController, int level, int boote, int runden, bool endchat) {
		float laenge = streckenController.rundenlaenge * runden;
		string kurzname;
		int anzSpieler = 0;
		
		GuiBoxBlur(new Rect(frame.x, frame.y,        frame.width, z256 + z64 + z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64),      1);

		textArial16.alignment = TextAnchor.UpperRight;
		textArialBold14.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x + z16, frame.y + z8,  frame.width - z32, z64), titel,               textArialBold30);
		GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom,  frame.width - z32, z64), streckenController.streckenname, textArial16);
		GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z8,  frame.width - z32, z64), runden + " " + text.laps, textArialBold14);
		GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z16 + z8,  frame.width - z32, z64), laenge + " km", textArialBold14);
		GUI.Label(new Rect(frame.x + z16, frame.y + z256 + z32 + z16,  frame.width - z32, z64), boote + " " + text.boats, textArialBold14);
		GUI.Label(new Rect(frame.x + z512 + z64 + z32, frame.y + z32 + 11*zoom, z128, z32), "LEVEL " + level, textTransistor23);
		textArial16.alignment = TextAnchor.UpperLeft;
		textArialBold14.alignment = TextAnchor.UpperLeft;
		GUI.DrawTexture(new Rect(frame.x + z512 + z32, frame.y + z256 + z32 + z8, z128, z32), boatSmall);
		
		// Chatbox
		GrafikNetzwerkChat(new Rect(frame.x + z16, frame.y + z64 + z8, z512, z256));
		
		// Spieler Rasterliste

		for(int i = 0; i < networkController.networkMaxMembers; i ++){
			// A slot counts as occupied when its player id is above 0. anzSpieler counts only
			// occupied slots and sets the row, so empty slots leave no gaps in the list, and rows
			// are 24*zoom apart.
			if(networkController.networkPlayerId[i] > 0){
				kurzname = StringCut(networkController.networkPlayerName[i], z128 + z32, textArial16);
				// The name is wrapped in rich-text bold and color tags, so networkPlayerColor must
				// be a hex colour string given without the leading '#'.
				GUI.Label(new Rect(frame.x + z512 + z32 + z16, frame.y + z64 + z32 + anzSpieler*24*zoom, z256, z16), "<b><color=#" + networkController.networkPlayerColor[i] +">" + kurzname + "</color></b>", textArial16);

				// Status 1 and 2 both show a tick and status 3 shows the steering wheel; any other
				// status shows no icon.
				switch(networkController.networkPlayerStatus[i]){
				case 1:case 2:
					GUI.DrawTexture(new Rect(frame.x + frame.width - z32, frame.y + z64 + z32 + anzSpieler*24*zoom, z16, z16), tick);
					break;
				case 3:
					GUI.DrawTexture(new Rect(frame.x + frame.width - z32, frame.y + z64 + z32 + anzSpieler*24*zoom, z16, z16), lenkrad);
					break;
				}
				anzSpieler ++;
			}
		}
		// "lineup complete" appears only when every slot is occupied and the card is not in the
		// after-results chat mode.
		if(anzSpieler == networkController.networkMaxMembers && !endchat){
			GUI.Label(new Rect(frame.x + z512 + z32 + z16, frame.y + z256 + z8, z256, z16), "lineup complete", textArial16);
		}
		
		// Eingabefeld Chat
		string keyboard = GuiTextField(new Rect(frame.x + z16, frame.y + 400*zoom, frame.width - z256 - z16, z32), editText, 1024, false, true);
		// GuiTextField reports Enter (ASCII 13) as this marker string. On that frame editText is
		// left unchanged, so the typed message is still there for the caller to send.
		if(keyboard == "<ascii>13</ascii>"){
			return 1;
		}else{
			editText = keyboard;
		}

		// Senden Button
		if(GuiPushButton(new Rect(frame.x + frame.width - z128 - z64 - z32 - z8, frame.y + 396*zoom, z64 + z32, z32 + z8), "Send")){
			return 1;
		}
		
		// Ready Button nach Spielständen
		if(endchat){
			// After results, Close returns 2, the same code as Ready below, so the caller has to
			// tell them apart by endchat.
			if(GuiPushButton(new Rect(frame.x + frame.width - z128 + z16, frame.y + 396*zoom, z64 + z32, z32 + z8), "Close")){
				return 2;
			}
		}else if(networkController.networkGameReady){
			// Once networkGameReady is set, Ready is replaced by a ticked box, so it cannot be
			// pressed a second time.
			GUI.Box(   new Rect(frame.x + frame.width - z128 + z16, frame.y + 396*zoom, z64 + z32, z32 + z8), string.Empty);
			GUI.DrawTexture(      new Rect(frame.x + frame.width - z64 - z16, frame.y + 402*zoom, 28*zoom, 28*zoom), tick);
		}else if(GuiPushButton(new Rect(frame.x + frame.width - z128 + z16, frame.y + 396*zoom, z64 + z32, z32 + z8), "Ready")){
			return 2;
		}
		return 0;
	}
	
	private void GrafikNetzwerkChat(Rect frame) {
		// The height is measured at frame.width - z32, the same width the chat label uses below,
		// so the scroll content matches the text that is drawn.
		float chatHeight = textArial16.CalcHeight(new GUIContent(networkController.networkChat), frame.width - z32);
		GUI.Box(new Rect(frame.x, frame.y, frame.width, frame.height), string.Empty);
		// Auto-scrolling only runs once per arrival of new lines, because the flag is cleared
		// here. It jumps to the bottom only when the text is taller than the view and the view was
		// already at the end. For example, with height 500, z16 = 16 and frame height 256, y
		// becomes 260.
		if(networkController.networkChatNewLines){
			networkController.networkChatNewLines = false;
				if(chatHeight > frame.height - z16){
					if(scrollPositionChatEnd){
						scrollPositionChat.y = chatHeight + z16 - frame.height;
					}
				}
		}
		// Scroll Area
		scrollPositionChat = GUI.BeginScrollView(frame, scrollPositionChat + touchRelative, new Rect(0, 0, frame.width - z16 - z8, chatHeight + z16)) - touchRelative;
		// The pending touch drag is added before BeginScrollView and subtracted after it, so the
		// drag moves the view without being stored. scrollPositionChatEnd turns true when the
		// remaining distance to the bottom rounds to 0 or less.
		scrollPositionChatEnd = (Mathf.Round(chatHeight + z16 - frame.height - scrollPositionChat.y) <= 0);
		// Touch Scrollen
		if(inputController.TouchActive()){
			touchRelative = TouchArea(frame);
		} else if (touchRelative != Vector2.zero) {
			scrollPositionChat += touchRelative;
			touchRelative = Vector2.zero;
		}
		// Coordinates here are local to the scroll view, so the label starts at z8 and not at
		// frame.x.
		GUI.Label(new Rect(z8, z8, frame.width - z32, chatHeight), networkController.networkChat, textArial16);
		GUI.EndScrollView();
	}
	
	/// <summary>
	/// Draws the editable track settings and writes the changes straight into the fairplay,
	/// computerBoats, runden and boote fields. It returns 1 when Default is pressed and 0
	/// otherwise.
	/// </summary>
	private int GrafikNetzwerkStreckeEdit(Rect frame, StreckenController streckenController, int level) {
		string textStatus;
		float wert;
		float fairplayWert;
		float computerBoatsWert;
		// runden here is the menu field, not a parameter, so the shown length follows the laps
		// slider below on the next frame.
		float laenge = streckenController.rundenlaenge * runden;
		
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256 + z64 + z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64), 1);

		textArial16.alignment = TextAnchor.UpperRight;
		textArialBold14.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x + z16, frame.y + z8, frame.width - z32, z64), streckenController.streckenname, textArialBold30);
		GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom, frame.width - z32, z64), streckenController.beschreibung, textArial16);
		GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z8, frame.width - z32, z64), runden + " " + text.laps, textArialBold14);
		GUI.Label(new Rect(frame.x + z16, frame.y + z32 + z16 + z8, frame.width - z32, z64), laenge + " km", textArialBold14);
		GUI.Label(new Rect(frame.x + z16, frame.y + z256 + z32 + z16, frame.width - z32, z64), boote + " " + text.boats, textArialBold14);
		GUI.Label(new Rect(frame.x + z128 + z64 + z16, frame.y + z256 + z128 + 22*zoom, z128, z32), "LEVEL " + level, textTransistor23);
		textArialBold14.alignment = TextAnchor.UpperLeft;
		textArial16.alignment = TextAnchor.UpperLeft;

		GUI.DrawTexture(new Rect(frame.x + z512 + z32 + z8, frame.y + z64 + z16 + z8, 200*zoom, 200*zoom), streckenController.streckenverlauf);
		GUI.DrawTexture(new Rect(frame.x + z512 + z32, frame.y + z256 + z32 + z8, z128, z32), boatSmall);
		if(fairplay){
			GrafikStreckeFairplay(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64));
		}
		if(computerBoats){
			GrafikStreckeComputerBoats(new Rect(frame.x, frame.y + z256 + z128, frame.width, z64));
		}
		
		// Fairplay
		if(fairplay){
			textStatus = "on";
			fairplayWert = 1;
		} else {
			textStatus = "off";
			fairplayWert = 0;
		}
		// The on/off switch is a slider with range 1 and value 0 or 1. Once rounded, any
		// difference from the current value flips the flag.
		wert = Mathf.Round(GrafikLichtregler2(new Rect(frame.x + z16, frame.y + z128 + z64 + z32 + z8, 400*zoom, z32), 1, fairplayWert, "Fairplay", textStatus, true));
		if(wert != fairplayWert){
			fairplay = !fairplay;
		}
		
		// Computer Boats
		if(computerBoats){
			textStatus = "on";
			computerBoatsWert = 1;
		} else {
			textStatus = "off";
			computerBoatsWert = 0;
		}
		wert = Mathf.Round(GrafikLichtregler2(new Rect(frame.x + z16, frame.y + z256 + z32 - z8, 400*zoom, z32), 1, computerBoatsWert, "Computer Boats", textStatus, true));
		if(wert != computerBoatsWert){
			computerBoats = !computerBoats;
		}
		
		// Anzahl Runden
		wert = Mathf.Round(GrafikLichtregler2(new Rect(frame.x + z16, frame.y + z64 + z32, z512 + z32, z32), 49, runden - 1, "Laps", runden + "", true)) + 1;
		if(wert != runden){
			runden = (int)wert;
		}
		
		// Anzahl Boote
		wert = Mathf.Round(GrafikLichtregler2(new Rect(frame.x + z16, frame.y + z128 + z32 - z16, z512 + z32, z32), streckenController.startposition.Length - 2, boote - 2, "Maximum Boats", boote + "", true)) + 2;
		if(wert != boote){
			boote = (int)wert;
		}

		// Default
		if(GuiPushButton(new Rect(frame.x + z16, frame.y + 396*zoom, z128 + z32, z32 + z8), "Default")){
			return 1;
		}

		return 0;
	}
	
	/// <summary>
	/// Draws a full-frame network error notice: a header with the headline, the reasons text in a
	/// measured box, a result line, and a green-tinted update logo.
	/// </summary>
	private void GrafikNetzwerkError(Rect frame, string headline, string reasons, string result) {
		float boxWidth = z256 + z64;
		float boxHeight = textArial18.CalcHeight(new GUIContent(reasons), boxWidth);
		// The message box is centred vertically on the measured height of reasons, then nudged down
		// by z8.
		Rect boxFrame = new Rect(frame.x + z16 + z8, frame.y + ((frame.height - boxHeight) / 2) + z8, boxWidth, boxHeight);

		GuiBoxBlur(frame, 0);
		textArial16.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x + z16, frame.y + z8,  frame.width - z32, z64), "Network", textArialBold30);
		GUI.Label(new Rect(frame.x + z16, frame.y + 12*zoom,  frame.width - z32, z64), headline, textArial16);
		textArial16.alignment = TextAnchor.UpperLeft;
		GUI.Label(boxFrame, reasons, textArial18);
		GUI.Label(new Rect(frame.x + z16 + z8, frame.y + z256 - 36*zoom, frame.width - z64, z64), result, textArialBold18);
		// Version Update alert
		GUI.color = Color.green;
		GUI.DrawTexture(new Rect(frame.x + z256 + z128, frame.y + z64 + z32, z64 + z32, z64 + z32), updatelogo);
		GUI.color = Color.white;
	}
}
