/*
 * Draws Unity IMGUI screens for highscores, an app rating message and a race-finished bonus
 * message, along with the shared buttons, headlines and info panels that other menu screens call
 * on every GUI pass. MenuHighscoreInit fills highscoreTrack from PlayerPrefs and the track objects
 * and starts the online coroutines. MenuHighscore then draws three panels (previous, current and
 * next selection) and turns a click, a horizontal swipe or a key into a change of auswahl, with a
 * 0.25 second slide through InitAnimation. Slide state is shared through animationStatus and
 * animationRectAkt, and input is ignored while animationStatus[0] is nonzero. Most Grafik helpers
 * lay out zoom-scaled rectangles and return true only when their button is pressed; several change
 * the alignment of a shared GUIStyle and set it back before returning.
 */
using UnityEngine;

public partial class MainMenu : MonoBehaviour {

	// Highscore Menü
    void MenuHighscore()
	{
		// An empty string means no command this frame; a click fills it first, a swipe can
		// overwrite it, and the keyboard is asked only if both left it empty.
		string guiSelect = string.Empty;
		Rect[] zRectCharakter = new Rect[3];

		// A status of 2 clears all three slots to 0, but this frame still draws at the animated
		// rectangles. Because the status is then 0, input is accepted in the same frame.
		if(animationStatus[0] > 0) {
			if(animationStatus[0] == 2) {
				for (int all = 0; all < 3; all++) {
					animationStatus[all] = 0;
				}
			}
			for (int all = 0; all < 3; all++) {
				zRectCharakter[all] = animationRectAkt[all];
			}				
		} else {
			zRectCharakter[0] = zFrame[0];
			zRectCharakter[1] = zFrame[1];
			zRectCharakter[2] = zFrame[2];
		}
		
		// auswahl ranges from 1 to auswahlAnz, so the left neighbour is drawn only above 1 and the
		// right neighbour only below auswahlAnz. Clicking a neighbour selects its direction.
		if(auswahl > 1) {
			GrafikHighscoreListe(zRectCharakter[0],auswahl-1,false);			
			if(GuiClickcheck(zRectCharakter[0])) { guiSelect = "left";}
		}
			
		GrafikHighscoreListe(zRectCharakter[1],auswahl,true);
		
		if(auswahl < auswahlAnz) {
			GrafikHighscoreListe(zRectCharakter[2],auswahl+1,false);
			if(GuiClickcheck(zRectCharakter[2])) { guiSelect = "right";}
		}
		
		// A swipe must pass z16 in either direction. Positive values move to the previous entry
		// and negative values to the next, overriding a click made in the same frame.
		float swipe = TouchAreaHorizontal(zRectCharakter[1]);
		
			if(swipe > z16) { guiSelect = "left";}
			if(swipe < -z16) { guiSelect = "right";}
		
		// Commands are applied only when no slide is running, so repeated input cannot push
		// auswahl past a slide in progress.
		if(animationStatus[0] == 0) {
			if(guiSelect == string.Empty) { guiSelect = GuiKeycheck(); }
			switch(guiSelect)
			{
				case "right":
			    	if(auswahl < auswahlAnz) {
						Debug.Log("Key Right");
			    		auswahl++;
						// Moving right shifts each panel one slot left: slot 0 slides from the
						// centre to the left frame, slot 1 from the right frame to the centre, and
						// slot 2 comes in from one spacing beyond the right frame. With x values
						// 100, 400 and 700, slot 2 starts at 700+700-400 = 1000.
						InitAnimation(0,0.25f,
							zRectCharakter[1],
							zRectCharakter[0],
							0,1);
						InitAnimation(1,0.25f,
							zRectCharakter[2],
							zRectCharakter[1],
							0,1);
						InitAnimation(2,0.25f,
							new Rect(zRectCharakter[2].x+zRectCharakter[2].x-zRectCharakter[1].x,
							zRectCharakter[0].y,
							zRectCharakter[0].width,
							zRectCharakter[0].height),
							zRectCharakter[2],
							0,1);
					}
			    	break;
			    case "left":
			    	if(auswahl > 1) {
						Debug.Log("Key Left");
			    		auswahl--;
						// Moving left mirrors the right move: slot 0 comes in from one spacing
						// left of the left frame (100+100-400 = -200 for the example above) and
						// stops at 100. The other two slots slide one place right.
						InitAnimation(0,0.25f,
							new Rect(zRectCharakter[0].x+zRectCharakter[0].x-zRectCharakter[1].x,
							zRectCharakter[0].y,
							zRectCharakter[0].width,
							zRectCharakter[0].height),
							zRectCharakter[0],
							0,1);
						InitAnimation(1,0.25f,
							zRectCharakter[0],
							zRectCharakter[1],
							0,1);
						InitAnimation(2,0.25f,
							zRectCharakter[1],
							zRectCharakter[2],
							0,1);
					}
			    	break;
				case "escape":
					// Escape replaces menu with what MenuInit(0,0) returns.
					menu = MenuInit(0,0);
					break;
			}
		}
		
		// The Home button is checked even during a slide, so it can leave the screen at any time.
		if(GrafikMenuExit("Home") == true){menu = MenuInit(0,0);}
    }
	
	void MenuHighscoreInit()
	{
		guiObjectDefaultScroll = true;
		menuTitle = "Highscores";
		// There are three highscore pages, and the view opens on the first.
		auswahlAnz = 3;
		auswahl = 1;
		touchRelative = Vector2.zero;		
		// Both coroutines run in the background; the local list below is built at once without
		// waiting for them.
		StartCoroutine(OnlineHighscoreList());
		StartCoroutine(OnlineHighscoreTracks());
		
		// There is one entry per league track. Track ids are read from streckeSort starting at
		// index 1, so entry 0 takes streckeSort[1], and streckeSort needs at least
		// streckeAnzLiga+1 items.
		highscoreTrack = new HighscoreTrack[streckeAnzLiga];
		for (int all = 0; all < highscoreTrack.Length; all++)
		{
			highscoreTrack[all] = new HighscoreTrack();
			highscoreTrack[all].track = streckeSort[all+1];
			// PlayerPrefs keys are a prefix plus the track number, for example "HighscoreTime"
			// followed by the number. A missing key yields 0 for the time and the level.
			highscoreTrack[all].time = PlayerPrefs.GetFloat("HighscoreTime"+highscoreTrack[all].track.ToString(), 0);
			highscoreTrack[all].playerLevel = PlayerPrefs.GetInt("HighscoreLevel"+highscoreTrack[all].track.ToString(), 0);
			// The track name comes from the StreckenController on the track object whose index is
			// the track id.
			StreckenController streckenData = gameController.strecke[highscoreTrack[all].track].GetComponent<StreckenController>();		
			highscoreTrack[all].nameTrack = streckenData.streckenname;

			int highscorePlayerId = PlayerPrefs.GetInt("HighscorePlayer"+highscoreTrack[all].track.ToString(), 0);
			// A stored player id of 0 means no record holder, so the name stays empty and flag 0
			// is used.
			if(highscorePlayerId > 0)
			{
				UserProfile userData;
				userData = new UserProfile(highscorePlayerId);

				highscoreTrack[all].namePlayer = userData.name;
				highscoreTrack[all].flag = userData.flag;
			} else {
				highscoreTrack[all].namePlayer = string.Empty;
				highscoreTrack[all].flag = 0;
			}
		}			
	}
	
	// Message Menue
    void MenuMessageBewertung()
	{
		// A return value of 1 from the rating box sends the typed editText, prefixed with
		// "AppStore Rating: ", through the OnlineMessage coroutine.
		if(GrafikMessageBewertung(zFrame[1],downloadStatusMessage) == 1) {
			StartCoroutine(OnlineMessage("AppStore Rating: " + editText));			
		}
	
		if(GrafikMenuExit("Home") == true || GuiKeycheck() == "escape"){menu = MenuInit(0,0);}
    }
	
	void MenuMessageBewertungInit()
	{
		// Resets the status passed to the rating box and clears the text field before the message
		// screen is shown.
		downloadStatusMessage = 1;
		editText = string.Empty;
	}
	
	// MessageBox = Bonus fuer gewonnenes Rennen erhalten
    void MenuMessageRaceFinishedBonus()
	{
		GrafikMessageRaceFinishedBonus(zFrame[1]);
	
		if(GrafikMenuExit("Home") == true || GuiKeycheck() == "escape"){menu = MenuInit(0,0);}
    }
	
	// Grafikelemente
	bool GrafikMenuWerkstatt()
	{
		// The three top-left icon buttons share one row at y z8 and one square size of z32+z16.
		// They differ only in x: z8, z16+z64 and z8+z16+z128.
		Rect zRect = new Rect(z8,z8,z32+z16,z32+z16);
		return GuiPushPicButton(zRect, iconWerkstatt);
	}
	
	bool GrafikMenuShop()
	{
		Rect zRect = new Rect(z16+z64,z8,z32+z16,z32+z16);
		return GuiPushPicButton(zRect, iconWagen);
	}
	
	bool GrafikMenuSettings()
	{
		Rect zRect = new Rect(z8+z16+z128,z8,z32+z16,z32+z16);
		return GuiPushPicButton(zRect, iconSettings);
	}
	
	bool GrafikMenuInfo()
	{
		// Drawn only in zoomMode 0; in any other mode nothing is drawn and false is returned. A
		// nonzero gameLicense adds the leaguecard picture to the right of the icon.
		if(zoomMode == 0) {
			Rect zRect = new Rect(z16+z32+z64+z128,12*zoom,z32+z8,z32+z8);
			if(variables.gameLicense > 0) {
				GUI.DrawTexture(new Rect(zRect.x+z64,zRect.y+10*zoom,40*zoom,20*zoom), leaguecard);
			}
			return GuiExtraPicButton(zRect, iconInfo, guiSkin.customStyles[1]);
		} else {
			return false;
		}
	}
	
	bool GrafikMenuHighscore()
	{
		// The highscore and people buttons form a bottom-left row at y screenHeight-z64+z8, with
		// the same x values as the first two top icons.
		Rect zRect = new Rect(z8,screenHeight-z64+z8,z32+z16,z32+z16);
		return GuiPushPicButton(zRect, iconHighscore);
	}
	
	bool GrafikMenuPeople()
	{
		Rect zRect = new Rect(z16+z64,screenHeight-z64+z8,z32+z16,z32+z16);
		return GuiPushPicButton(zRect, iconPeople);
	}
	
	bool GrafikMenuFullscreen()
	{
		// Zoom mode 0 uses a larger button with a margin from the corner; every other mode uses a
		// smaller button flush with the bottom-right corner.
		if(zoomMode == 0) {
			return GuiExtraPicButton(new Rect(screenWidth-z32-z8,screenHeight-z32-z8,z32+z8,z32+z8), iconZoom, guiSkin.customStyles[2]);
		} else {
			return GuiExtraPicButton(new Rect(screenWidth-z32,screenHeight-z32,z32,z32), iconZoom, guiSkin.customStyles[2]);
		}		
	}
	
	bool GrafikZoom()
	{
        // Shown only on mobile with zoomLevel 1. A zoomMode other than 0 or 1 falls through to
        // false.
        if ((variables.gameMobile == true) && (variables.zoomLevel == 1)) {
			if(zoomMode == 0) {
				return GuiExtraPicButton(new Rect(screenWidth-z32-z8,screenHeight-z32-z8,z32+z8,z32+z8), iconZoom, guiSkin.customStyles[2]);
			} else if (zoomMode == 1) {
				return GuiExtraPicButton(new Rect(screenWidth-z32,screenHeight-z32,z32,z32), iconZoom, guiSkin.customStyles[2]);
			}
        }
		return false;
	}
	
	bool GrafikMenuExtrabutton(Texture icon, int position)
	{
		if(zoomMode == 0) {	
			// Position 1 centres the button in the gap left of zFrame[1], and position 2 mirrors
			// it on the right. Other positions, and any zoomMode other than 0, return false.
			switch(position)
			{
			case 1:
				return GuiExtraPicButton(new Rect(zFrame[1].x/2 - 28*zoom,zFrame[1].y + z128 + z32,z32+z16+z8,z32+z16+z8), icon, guiSkin.customStyles[1]);
			case 2:
				return GuiExtraPicButton(new Rect(screenWidth - zFrame[1].x/2 - 28*zoom,zFrame[1].y + z128 + z32,z32+z16+z8,z32+z16+z8), icon, guiSkin.customStyles[1]);
			}		
		}
		return false;
	}
	
	void GrafikMenuHeadline1()
	{
		// The headline box is 400*zoom wide and anchored z16 from the right edge. Money, level and
		// LEDs are placed relative to it, while the title uses fixed screen coordinates.
		float zBreite = 400*zoom;
		Rect zHeadline = new Rect(screenWidth-zBreite-z16, z16, zBreite, z32);		
		GUI.Box(zHeadline,string.Empty);
		GrafikMoney(new Rect(zHeadline.x,zHeadline.y,zHeadline.width-4*zoom,z32),playerMoney);	
			
		GUI.Label(new Rect(zHeadline.x+z16, zHeadline.y+3f*zoom, zBreite, z32), "LEVEL "+playerLevel.ToString(), textTransistor23);
		
		// Five LEDs show playerSublevel as a count of lit lamps: a sublevel of 3 lights the first
		// three, and 0 or less leaves all five off.
		for (int all = 0; all < 5; all++)
		{
			Rect greenLED = new Rect(zHeadline.x + z128 + all*20*zoom, zHeadline.y+11f*zoom, z16, z8);
			if(playerSublevel > all) {GUI.DrawTexture(greenLED, greenLEDon);} else {GUI.DrawTexture(greenLED, greenLEDoff);}
		}
	
		GUI.Label(new Rect(z256-z16,14*zoom,z512,z32), menuTitle, textArial28);
    }
	
	void GrafikMenuHeadline()
	{
		float zBreite = 640*zoom;
		Rect zHeadline = new Rect(screenWidth-zBreite-z16, z16, zBreite, z32);
		// The name is cut to fit z256-z32 before measuring. Its x is then set so the text centres
		// on zHeadline.x+368*zoom, and it moves 18*zoom further left when a flag icon follows it.
		string zText = StringCut(playerName, z256-z32, textArialBold18);
		float zTextBreite = textArialBold18.CalcSize(new GUIContent(zText)).x;
		float zTextX = zHeadline.x+216*zoom+152*zoom - zTextBreite/2;		// Text ungefaehr im Rahmen zentreiert; keine genaue Textbreitenermittlung moeglich
		if(playerFlag > 0) { zTextX = zTextX - 18*zoom; }
		GUI.Box(zHeadline,string.Empty);
		// This alignment is set on the shared style and restored to UpperLeft further down; other
		// callers of textArialBold18 depend on that reset.
		textArialBold18.alignment = TextAnchor.MiddleLeft;
		GrafikMoney(new Rect(zHeadline.x,zHeadline.y,zHeadline.width-4*zoom,z32),playerMoney);	
			
		GUI.Label(new Rect(zHeadline.x+z16, zHeadline.y+3f*zoom, zBreite, z32), "LEVEL "+playerLevel.ToString(), textTransistor23);
		
		GUI.Label(new Rect(zTextX,zHeadline.y,zTextBreite,z32), zText, textArialBold18);
		textArialBold18.alignment = TextAnchor.UpperLeft;
		
		if(playerFlag > 0) {
			// The flag is drawn z16 to the right of the measured text, so it follows the name at
			// any length.
			GUI.DrawTexture(new Rect(zTextX+zTextBreite+z16,zHeadline.y+z8,20f*zoom,13.75f*zoom), flagIcon[playerFlag]);
		}
		
		for (int all = 0; all < 5; all++)
		{
			Rect greenLED = new Rect(zHeadline.x + z128 + all*20*zoom, zHeadline.y+11f*zoom, z16, z8);
			if(playerSublevel > all) {GUI.DrawTexture(greenLED, greenLEDon);} else {GUI.DrawTexture(greenLED, greenLEDoff);}
		}
	
		GUI.Label(new Rect(z256-z16,14*zoom,z512,z32), menuTitle, textArial28);
    }
	
	void GrafikMenuFlag()
	{
	}
	
	void GrafikMenuUsername()
	{
		UserProfile playerData;
		// The name is read from a UserProfile built with id 1 on every call. The box is sized to
		// the measured text plus z16 in width and z8 in height, placed right of the icon slot and
		// vertically centred on it.
		playerData = new UserProfile(1);	
		Vector2 zTextBreite = textArialBold18.CalcSize(new GUIContent(playerData.name));
		Rect zIconRect = new Rect(z8+z128, z8, z32+z16, z32+z16);
		
		zTextBreite = new Vector2(zTextBreite.x+z16,zTextBreite.y+z8);
		zIconRect = new Rect(zIconRect.x+zIconRect.width+z16,zIconRect.y+zIconRect.height/2-zTextBreite.y/2,zTextBreite.x,zTextBreite.y);
		GUI.Box(zIconRect,string.Empty);
		textArialBold18.alignment = TextAnchor.MiddleCenter;
		GUI.Label(zIconRect, playerData.name, textArialBold18);
		textArialBold18.alignment = TextAnchor.UpperLeft;
	}

	bool GrafikMenuExit(string text)
	{
		// The exit button is z512 wide, centred horizontally on the bottom edge, and exists only
		// in zoomMode 0.
		if(zoomMode == 0) {
			Rect zRect = new Rect((screenWidth-z512)/2,screenHeight-z32,z512,z32);
			return GuiPushButton(zRect,text);
		} else {
			return false;
		}
	}
	
	bool GrafikMainMenu(Rect frame, int auswahl)
	{
		string label1 = string.Empty;
		string label2 = string.Empty;
		
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256+z64+z32),2);
		GuiBoxBlur(new Rect(frame.x,frame.y+z256+z128,frame.width,z64),3);
		// auswahl 1 to 3 picks the labels, and mainMenu[auswahl-1] picks the picture. Any other
		// value leaves both labels empty, and case 2 needs playerLevel of at least 1 to index
		// streckeLevel.
		switch(auswahl) {
			case 1:
				label1 = "Practice";
				label2 = "16 tracks";
				break;
			case 2:
				label1 = "Race";
				label2 = streckeLevel[playerLevel-1].ToString()+" races";
				break;
			case 3:
				label1 = "Multiplayer";
				if(variables.online == true) {label2 = "online";}
				break;
		}
		textArial16.alignment = TextAnchor.UpperRight;		
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), label1, textArialBold30);
		GUI.Label(new Rect(frame.x+z16, frame.y+12*zoom, frame.width-z32, z64), label2, textArial16);
		textArial16.alignment = TextAnchor.UpperLeft;
		GUI.DrawTexture(new Rect(frame.x+z16,frame.y+z64+z8,z256,z256), mainMenu[auswahl-1]);
			
		// The push button repeats label1, and the method returns true only in the frame it is
		// pressed.
		if(GuiPushButton(new Rect(frame.x+48f*zoom, frame.y+396f*zoom,z128+z64,z32+z8), label1) == true) 
		{
			return true;
		}
		return false;
	}
	
	void GrafikRennenEnde(Rect frame, int nr, StreckenController streckenController, string label, float zahl, int money, bool active)
	{
		// The blur style is nr+3. Panels above 1 show their label, grey when inactive, and show
		// money only when active; GUI.color is then reset to white.
		GuiBoxBlur(frame, nr+3);
		if(nr > 1) {
			if(!active) {
				GUI.color = Color.gray;
			}
			GUI.Label(new Rect(frame.x+z16, frame.y+z16, z128, z32), label, textArialBold22);
			if(active) {
				GrafikMoney(new Rect(frame.x + frame.width - 12*zoom - z256,frame.y+z16,z256,z32), money);
			}
			GUI.color = Color.white;
		}	
		if(active) {
			// The content for each panel is drawn only when active. Panel 1 shows track details,
			// panel 2 shows a place number with a dot (3 becomes "3."), and panel 5 shows the
			// qualification note.
			switch (nr) {
				case 1:
					GUI.Label(new Rect(frame.x+z16, frame.y+z8, z512, z64), streckenController.streckenname, textArialBold30);
					GUI.Label(new Rect(frame.x+z16, frame.y+46f*zoom, z512, z64), streckenController.beschreibung, textArial16);
					GUI.Label(new Rect(frame.x+z16,frame.y+frame.height-36f*zoom,z128,z32), "LEVEL "+variables.level.ToString(), textTransistor23);
					GUI.DrawTexture(new Rect(frame.x+frame.width-352f*zoom,frame.y+z8,224f*zoom,112f*zoom), streckenController.titelbild);
					GUI.DrawTexture(new Rect(frame.x+frame.width-120f*zoom,frame.y+z8,112f*zoom,112f*zoom), streckenController.streckenverlauf);
					break;
				case 2:
					GUI.Label(new Rect(frame.x + z256 + z16, frame.y+z8+5*zoom, z128, z32), zahl.ToString()+".", textArialBold30);
					break;
				case 3:
					// Panels 3 and 4 treat zahl as seconds: 125.4 is shown as "02:05.4".
					label = TimeToString(zahl);
					GUI.color = Color.green;
	                GUI.Label(new Rect(frame.x + z256, frame.y + z16 + 3f*zoom, z128, z32), label, textArial18);
		            GUI.color = Color.white;
					break;
				case 4:
					label = TimeToString(zahl);
					GUI.color = Color.green;
	                GUI.Label(new Rect(frame.x + z256, frame.y + z16 + 3f*zoom, z128, z32), label, textArial18);
		            GUI.color = Color.white;
					break;
				case 5:
					// The frame is moved back z64+z32 left and z256+z128 up because
					// GrafikStreckeQualifikation places its items at fixed offsets such as
					// 400*zoom below the frame top.
					GrafikStreckeQualifikation(new Rect(frame.x - z64 - z32, frame.y - z256 - z128, frame.width, frame.height));
					break;
			}
		}
	}

	bool GrafikStreckenauswahl(Rect frame, StreckenController streckenController, bool freigabe, bool center)
	{
		// The boat count is the number of start positions, and the total length is lap length
		// times laps. For example, 1.5 times 4 is shown as "6 km".
		int anzStart = streckenController.startposition.Length;
		float laenge = streckenController.rundenlaenge*streckenController.runden;
				
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256+z64+z32),0);
		GuiBoxBlur(new Rect(frame.x,frame.y+z256+z128,frame.width,z64),1);
		textArial16.alignment = TextAnchor.UpperRight;		
		textArialBold14.alignment = TextAnchor.UpperRight;		
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), streckenController.streckenname, textArialBold30);
		GUI.Label(new Rect(frame.x+z16, frame.y+12f*zoom, frame.width-z32, z64), streckenController.beschreibung, textArial16);
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z8, frame.width-z32, z64), streckenController.runden.ToString()+" "+text.laps, textArialBold14);
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z16+z8, frame.width-z32, z64), laenge.ToString()+" km", textArialBold14);
		GUI.Label(new Rect(frame.x+z16, frame.y+z256+z32+z16, frame.width-z32, z64), anzStart.ToString()+" "+text.boats, textArialBold14);
		
		textArialBold14.alignment = TextAnchor.UpperCenter;
		// schwierigkeit is used 1-based for both text.difficulty and farbskala, so a value of 0
		// would index -1.
		GUI.Label(new Rect(frame.x+z512+76f*zoom, frame.y+z256+z128+36f*zoom,z128,z16), text.difficulty[streckenController.schwierigkeit-1], textArialBold14);
		textArial16.alignment = TextAnchor.UpperLeft;
		textArialBold14.alignment = TextAnchor.UpperLeft;
		
		GUI.DrawTexture(new Rect(frame.x+z512+z32+z8, frame.y+z64+z16+z8, 200f*zoom,200f*zoom), streckenController.streckenverlauf);
		GUI.DrawTexture(new Rect(frame.x+z512+z32, frame.y+z256+z32+z8, z128, z32), boatSmall);
		
		GUI.DrawTexture(new Rect(frame.x+z512+68f*zoom, frame.y+z256+z128+12f*zoom,z128, z16), farbskala[streckenController.schwierigkeit-1]);
		
		// A track is open when its freigabelevel is at or below playerLevel, or when freigabe
		// forces it. Only the centred panel gets a working Select button; the others show a plain
		// box.
		if(streckenController.freigabelevel <= playerLevel || freigabe == true) {
			GUI.DrawTexture(new Rect(frame.x+z16,frame.y+z64+z8,z512,z256), streckenController.titelbild);
			
			if(center == true) {
				if(GuiScrollPushButton(frame, new Rect(frame.x+z16,frame.y+396f*zoom,z128+z32,z32+z8), text.Select) == true) 
				{
					return true;
				}
			} else {
				GUI.Box(new Rect(frame.x+z16,frame.y+396f*zoom,z128+z32,z32+z8), text.Select);
			}
		} else {
			// A locked track shows darkened glass, a lock and its release level. The centred panel
			// still gets a scroll button so the list can be moved.
			GUI.DrawTexture(new Rect(frame.x+z16,frame.y+z64+z8,z512,z256), darkglass);
			GUI.DrawTexture(new Rect(frame.x+z128+z64+z16,frame.y+z128,z128,z128), lockBig);
			textArial16.alignment = TextAnchor.UpperCenter;		
			GUI.Label(new Rect(frame.x+z16, frame.y+z256+z16, z512, z256), "released for Level "+streckenController.freigabelevel.ToString(), textArial16);
			textArial16.alignment = TextAnchor.UpperLeft;
			
			if(center == true) {
				GuiScrollButton(frame);
			}
		}
		return false;
	}
	
	void GrafikStreckeQualifikation(Rect frame)
	{
		GUI.DrawTexture(new Rect(frame.x+z256+z128-z32, frame.y+400f*zoom,z32,z32), pokal);
		GUI.Label(new Rect(frame.x+z256+z128+z8, frame.y+401f*zoom,z32,z16), "qualification", textArialBold14);
		GUI.Label(new Rect(frame.x+z256+z128+z8, frame.y+417f*zoom,z32,z16), "race", textArialBold14);
	}

	void GrafikStreckeAutopilot(Rect frame)
	{
		GUI.DrawTexture(new Rect(frame.x+z256+z128-34f*zoom, frame.y+z16,z32,z32), lenkrad);
		GUI.Label(new Rect(frame.x+z256+z128+z8, frame.y+17f*zoom,z32,z16), "demonstration run", textArialBold14);
		GUI.Label(new Rect(frame.x+z256+z128+z8, frame.y+33f*zoom,z32,z16), "trainer drives your boat", textArialBold14);
	}

	void GrafikStreckeFairplay(Rect frame)
	{
		GUI.DrawTexture(new Rect(frame.x+z256+z128-34f*zoom, frame.y,z64,z64), fairplaylogo);
	}

	void GrafikStreckeComputerBoats(Rect frame)
	{
		GUI.DrawTexture(new Rect(frame.x+z256+z128+z64, frame.y+z16,z128,z32), computerBoatslogo);
	}
	
	void GrafikStrecke(Rect frame, StreckenController streckenController, int runden, int boote)
	{
		// Unlike GrafikStreckenauswahl, the caller passes laps and boats here, and there is no
		// lock state or button.
		float laenge = streckenController.rundenlaenge*runden;
		
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256+z64+z32),0);
		textArial16.alignment = TextAnchor.UpperRight;		
		textArialBold14.alignment = TextAnchor.UpperRight;		
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), streckenController.streckenname, textArialBold30);
		GUI.Label(new Rect(frame.x+z16, frame.y+12f*zoom, frame.width-z32, z64), streckenController.beschreibung, textArial16);
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z8, frame.width-z32, z64), runden.ToString()+" "+text.laps, textArialBold14);
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z16+z8, frame.width-z32, z64), laenge.ToString()+" km", textArialBold14);
		GUI.Label(new Rect(frame.x+z16, frame.y+z256+z32+z16, frame.width-z32, z64), boote.ToString()+" "+text.boats, textArialBold14);
		textArial16.alignment = TextAnchor.UpperLeft;
		textArialBold14.alignment = TextAnchor.UpperLeft;
		GUI.DrawTexture(new Rect(frame.x+z16,frame.y+z64+z8,z512,z256), streckenController.titelbild);
		GUI.DrawTexture(new Rect(frame.x+z512+z32+z8, frame.y+z64+z16+z8, 200f*zoom,200f*zoom), streckenController.streckenverlauf);
		GUI.DrawTexture(new Rect(frame.x+z512+z32, frame.y+z256+z32+z8, z128, z32), boatSmall);
		
	}
	
	bool GrafikLevelStrecke(Rect frame, int level, bool network, bool center)
	{
		// Network races show a fee of 0. The measured width of the fee text keeps "Entry Fee:" to
		// the left of the money display.
		int startgebuehr = variables.LevelStartgebuehr(level);
		
		if (network) {
			startgebuehr = 0;
		}
		
		Vector2 breite = textArialBold22.CalcSize(new GUIContent(startgebuehr.ToString()));
		GuiBoxBlur(frame,1);
		// Level 0 stands for the player's current level and adds the demonstration-run caption.
		if(level == 0) {
			level = playerLevel;
			GrafikStreckeAutopilot(frame);
		}
		textArial16.alignment = TextAnchor.UpperRight;		
		GUI.Label(new Rect(frame.x+frame.width-60f*zoom-breite.x-z512,frame.y+24f*zoom,z512,z32), "Entry Fee:", textArial16);
		
		GUI.Label(new Rect(frame.x+z128+z64+z16, frame.y+22f*zoom, z128, z32), "LEVEL "+level, textTransistor23);
		textArial16.alignment = TextAnchor.UpperLeft;
		GrafikMoney(new Rect(frame.x + frame.width - 12*zoom - z256,frame.y+z16,z256,z32), startgebuehr);
		// There are three outcomes. A level above playerLevel shows a lock, an unaffordable fee
		// shows a coin with no Select, and otherwise the centred panel gets a Select button that
		// returns true.
		if(level <= playerLevel) {
			if(startgebuehr > playerMoney) {
				GUI.Box(new Rect(frame.x+z16, frame.y+12f*zoom, z128+z32, z32+z8), string.Empty);
				GUI.DrawTexture(new Rect(frame.x+z64+z16, frame.y+18f*zoom,28f*zoom,28f*zoom), muenze);
			
				if(center == true) {
					GuiScrollButton(frame);
				}
			} else {
				if(center == true) {
					if(GuiScrollPushButton(frame, new Rect(frame.x+z16,frame.y+12f*zoom,z128+z32,z32+z8), "Select")) {
						return true;
					}
				} else {
					GUI.Box(new Rect(frame.x+z16, frame.y+12f*zoom, z128+z32, z32+z8), text.Select);		
				}
			}
		} else {
			GUI.Box(new Rect(frame.x+z16, frame.y+12f*zoom, z128+z32, z32+z8), string.Empty);
			GUI.DrawTexture(new Rect(frame.x+z64+z16, frame.y+z16,28f*zoom,28f*zoom), lockSmall);
			if(center == true) {
				GuiScrollButton(frame);
			}
		}
		return false;
	}
	
	bool GrafikTrainingStrecke(Rect frame, int mode, bool center)
	{
		bool boat = true;
		string label1 = string.Empty;
		string label2 = string.Empty;
		
		// Modes 0 to 3 choose the captions. Modes 1 and 2 switch the picture to boatsSmall, and
		// any other mode leaves both captions empty with the single-boat picture.
		switch (mode) {
			case 0:
				label1 = "demonstration run";
				label2 = "trainer drives your boat";
				break;
			case 1:
				label1 = "test race";
				label2 = "trainer drives Level "+playerLevel.ToString()+" boat";
				boat = false;
				break;
			case 2:
				label1 = "test race";
				label2 = "trainer drives similar boat";
				boat = false;
				break;
			case 3:
				label1 = "free practice";
				label2 = "player boat only";
				break;
		}
		
		GuiBoxBlur(frame,1);
		GUI.DrawTexture(new Rect(frame.x+z256+z128-34f*zoom, frame.y+z16,z32,z32), lenkrad);
		GUI.Label(new Rect(frame.x+z256+z128+z8, frame.y+17f*zoom,z32,z16), label1, textArialBold14);
		GUI.Label(new Rect(frame.x+z256+z128+z8, frame.y+33f*zoom,z32,z16), label2, textArialBold14);
		GUI.Label(new Rect(frame.x+z128+z64+z16, frame.y+22f*zoom, z128, z32), "LEVEL "+level, textTransistor23);
		if(boat) {
			GUI.DrawTexture(new Rect(frame.x+z512+z128-z16, frame.y+z16,z128, z32), boatSmall);
		} else {
			GUI.DrawTexture(new Rect(frame.x+z512+z128-z16, frame.y+z16,z128, z32), boatsSmall);
		}
		// As in the other panels, only the centred panel has a working button, and it returns true
		// when pressed.
		if(center == true) {
			if(GuiScrollPushButton(frame, new Rect(frame.x+z16,frame.y+12f*zoom,z128+z32,z32+z8), "Select")) {
				return true;			
			}		
		} else {
			GUI.Box(new Rect(frame.x+z16, frame.y+12f*zoom, z128+z32, z32+z8), "Select");		
		}
		return false;
	}
}
