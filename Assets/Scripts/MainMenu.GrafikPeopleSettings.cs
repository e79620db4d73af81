using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class MainMenu : MonoBehaviour {
	
	/// <summary>
	/// Draws one profile card in the profile list. Returns true only when the card is centered and
	/// its Edit button is pressed.
	/// </summary>
	private bool GrafikPeopleAuswahl(Rect frame, UserProfile user, bool center) { // Grafik für Profil Liste im Menü Einstellungen
		Rect greenLED;
		// The name is cut to fit 400 scaled pixels; the same cut string is measured below to place
		// the flag.
		string name = StringCut(user.name, 400*zoom, textArialBold30);		// Name wird auf größe geprüft
		//Header-Auswahl erstellen
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);						// Hintergrund Unten
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);						// Hintergrund Oben
		// These styles are shared fields, so each alignment change is undone after its labels to
		// leave other drawings unchanged.
		textTransistor23.alignment = TextAnchor.UpperRight;											// Schrift wird rechts, bzw. links angelegt
		textArialBold14.alignment = TextAnchor.UpperRight;											// Schrift wird rechts, bzw. links angelegt
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), name, textArialBold30);	// Name des Spielers
		GUI.Label(new Rect(frame.x+z512+z128+z64-z16, frame.y+12*zoom, z64, z32), "LEVEL "+(user.level), textTransistor23);	// Level anzeige
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z8, frame.width-z32, z64), user.games+" "+text.races, textArialBold14);
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z16+z8, frame.width-z32, z64), user.victories+" "+text.victories, textArialBold14);
		textArialBold14.alignment = TextAnchor.UpperLeft;											// zurücksetzen, bzw. left anchor
		textTransistor23.alignment = TextAnchor.UpperLeft;											// zurücksetzen, bzw. left anchor
		// Flag 0 means no flag; positive values index flagIcon.
		if (user.flag > 0) {																		// Länderflagge, wird bild mit complete Namen rechts angezeigt
			// The flag sits right after the drawn name, using the measured width of the cut name.
			GUI.DrawTexture(new Rect(frame.x+textArialBold30.CalcSize(new GUIContent(name)).x+z32+z16, frame.y+17*zoom, 24*zoom, 16.5f*zoom), flagIcon[user.flag]);
		}
		textArialBold18.alignment = TextAnchor.UpperRight;											// Schrift wird rechts, bzw. links angelegt
		// GUI.color tints everything drawn after it, so it is reset to white right after the coin
		// amount.
		GUI.color = new Color(1,0.8235f,0,1);														// Münzanzeige links von der Münze
		GUI.Label(new Rect(frame.x+z256+z64+z32-38*zoom, frame.y+z64-14*zoom, z256, z32), user.money.ToString(), textArialBold18);
		GUI.color = Color.white;																								// zurücksetzen 
		GUI.DrawTexture(new Rect(frame.x+z512+z64+z32-30*zoom, frame.y+z64-12*zoom, 17*zoom, 17*zoom), muenze);	// Münze
		textArialBold18.alignment = TextAnchor.UpperLeft;															// zurücksetzen, bzw. left anchor
		// Five LEDs; the first sublevel of them are lit, e.g. sublevel 3 lights three.
		for(int i=0; i<5; i++) {																// LED's für das momentante sublevel
			greenLED = new Rect(frame.x+z512+z32+i*20*zoom, frame.y+20*zoom, z16, z8); 				// die einzelne position und größe
			if(user.sublevel>i) {																// wenn subllevel größer wie "i" ist, sollen die LED's leuchten
				GUI.DrawTexture(greenLED, greenLEDon); 												// LED's leuchten
				}
			else {																				// ansonsten
				GUI.DrawTexture(greenLED, greenLEDoff); 												// LED's sind aus
				}
			}
		// textureIndex selects both the picture and the number digit, so profilbild and
		// nummernziffer need matching lengths.
		GUI.DrawTexture(new Rect(frame.x+z512-z16-z8, frame.y+z128-z16-z8, z256, z256-z32), profilbild[user.textureIndex]);			// Profilbild
		GUI.color = user.color;																									// Farbkleckse auf das Profilbild 
		GUI.DrawTexture(new Rect(frame.x+z256+z128, frame.y+68*zoom, z64, z64), farbklecks);									// Farbkleckse auf das Profilbild wird angezeigt
		GUI.color = Color.white;																								// zurücksetzen
		GUI.DrawTexture(new Rect(frame.x+z16+z8, frame.y+z64+z16, z32+z16, z32+z16), nummernkreis);								// Nummernkreis 
		GUI.DrawTexture(new Rect(frame.x+z16+z16, frame.y+z64+z16+z8, z32, z32), nummernziffer[user.textureIndex]);				// Nummer in dem Kreis wird auf "User.textureIndex" eingesetzt
		textArial18.alignment = TextAnchor.MiddleLeft;		// Schrift wird mittig links angelegt
		GUI.Label(new Rect(frame.x+z64+z32, frame.y+z64+z16, z256, z32+z16), "Team "+user.team, textArial18);						// Team Anzeige
		textArial18.alignment = TextAnchor.UpperLeft;		// zurücksetzen, bzw. left anchor
		// The active profile number defaults to 1 when no preference exists.
		if(PlayerPrefs.GetInt("PlayerProfile", 1) == user.userNr) {
			GrafikPeopleActive(frame);
			}
		//Link-Button zur Einstellungs-Detailseite
		if(center) { 																				// wenn center und Bestätigungs-Button gedrückt wird
			if(GuiScrollPushButton(frame, new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), text.Edit)) {		// Edit/Bearbeiten Button, um zum detail Menü des Spielers zu kommen
				return true;																	// return true wird ausgegeben
				}
			}
		else {																// ansonsten 
			// Off-center cards show the Edit label as a plain box so it cannot be pressed.
			GUI.Box(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), text.Edit); 			// Edit/Bearbeiten Button ist nicht aktiv, bzw. nicht auswählbar
			}
		return false;														// return false wird ausgegeben
		}
	/// <summary>
	/// Draws the profile edit page. Returns 1 for Activate, 2 for Delete, 0 otherwise.
	/// </summary>
	private int GrafikPeopleData(Rect frame, UserProfile user) {			// Profil-Detail-Seite des Spielers
		Rect greenLED;
		string name = StringCut(user.name, 400*zoom, textArialBold30);									// Name des Spielers
		//Header-Auswahl erstellen
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);							// Hintergrund Unten
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);							// Hintergrund Oben
		textTransistor23.alignment = TextAnchor.UpperRight;												// Schrift wird rechts, bzw. links angelegt
		textArialBold14.alignment = TextAnchor.UpperRight;												// Schrift wird rechts, bzw. links angelegt
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), name, textArialBold30);		// Name des Spielers
		GUI.Label(new Rect(frame.x+z512+z128+z64-z16, frame.y+12*zoom, z64, z32), "LEVEL "+(user.level), textTransistor23);	// Level anzeige
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z8, frame.width-z32, z64), user.games+" "+text.races, textArialBold14);
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z16+z8, frame.width-z32, z64), user.victories+" "+text.victories, textArialBold14);
		textArialBold14.alignment = TextAnchor.UpperLeft;												// zurücksetzen, bzw. left anchor
		textTransistor23.alignment = TextAnchor.UpperLeft;												// zurücksetzen, bzw. left anchor
		if (user.flag > 0) {
			GUI.DrawTexture(new Rect(frame.x+textArialBold30.CalcSize(new GUIContent(name)).x+z32+z16, frame.y+17*zoom, 24*zoom, 16.5f*zoom), flagIcon[user.flag]);
			}
		textArialBold18.alignment = TextAnchor.UpperRight;												// Schrift wird rechts, bzw. links angelegt
		GUI.color = new Color(1,0.8235f,0,1);															// Münzanzeige links von der Münze
		GUI.Label(new Rect(frame.x+z256+z64+z32-38*zoom, frame.y+z64-14*zoom, z256, z32), user.money.ToString(), textArialBold18);
		GUI.color = Color.white;																										// zurücksetzen 
		GUI.DrawTexture(new Rect(frame.x+z512+z64+z32-30*zoom, frame.y+z64-12*zoom, 17*zoom, 17*zoom), muenze);							// Münze
		textArialBold18.alignment = TextAnchor.UpperLeft;																// zurücksetzen, bzw. left anchor
		for(int i=0; i<5; i++) {																// LED's für das momentante sublevel
			greenLED = new Rect(frame.x+z512+z32+i*20*zoom, frame.y+20*zoom, z16, z8);
			if(user.sublevel>i) {
				GUI.DrawTexture(greenLED, greenLEDon);
				}
			else {
				GUI.DrawTexture(greenLED, greenLEDoff);
				}
			}
		GUI.DrawTexture(new Rect(frame.x+z512-z16-z8, frame.y+z128-z16-z8, z256, z256-z32), profilbild[user.textureIndex]);			// Profilbild
		GUI.color = user.color;																							// Farbkleckse auf das Profilbild 
		GUI.DrawTexture(new Rect(frame.x+z256+z128, frame.y+68*zoom, z64, z64), farbklecks);							// Farbkleckse auf das Profilbild wird angezeigt
		GUI.color = Color.white;																						// zurücksetzen 
		GUI.DrawTexture(new Rect(frame.x+z16+z8, frame.y+z64+z16, z32+z16, z32+z16), nummernkreis);						// Nummernkreis  
		GUI.DrawTexture(new Rect(frame.x+z16+z16, frame.y+z64+z16+z8, z32, z32), nummernziffer[user.textureIndex]);		// Nummer in dem Kreis wird auf "User.textureIndex" eingesetzt
		textArial18.alignment = TextAnchor.MiddleLeft;		// Schrift wird mittig links angelegt
		textArialBold18.alignment = TextAnchor.MiddleLeft;	// Schrift wird mittig links angelegt
		//Infos und Einstellungen für den Spieler "user"
		GUI.Label(new Rect(frame.x+z64+z32, frame.y+z64+z16, z256, z32+z16), "Team "+user.team, textArial18);							// Team Anzeige
		GUI.Label(new Rect(frame.x+z16+z8, frame.y+z128+z32+z8, z256, z32), "Player Name", textArialBold18);							// Beschriftung für Player Name
		GUI.Label(new Rect(frame.x+z16+z8, frame.y+z128+z64+z32, z256, z32), "Country Code", textArialBold18);							// Beschriftung für Country Code
		GUI.Label(new Rect(frame.x+z128+z16+z8, frame.y+z128+z64+z32, z256, z32), "(for your nation flag)", textArial18);				// Beschriftung für (für deine nation Flag)
		// Name input is limited to 24 characters and the country code to 2; both edit fields are
		// held outside this method.
		editText = GuiTextField(new Rect(frame.x+z128+z32+z16+z8, frame.y+z128+z32+z8, z256-z32, z32), editText, 24, false, false);		// Edit-Feld für den Player-Name
		editText2 = GuiTextField(new Rect(frame.x+z256+z128-z16+z8, frame.y+z128+z64+z32, z32, z32), editText2, 2, false, false);		// Edit-Feld für den Country Code
		textArial18.alignment = TextAnchor.UpperLeft;		// zurücksetzen, bzw. left anchor
		textArialBold18.alignment = TextAnchor.UpperLeft;	// zurücksetzen, bzw. left anchor
		//Profilfarbe
		for (int i = 0; i < farbpunkt.Length; i++) {																// Farbauswahl für das Profil
            // Each colour button stores its index together with the boat colour of the same index,
            // so boatColor needs at least as many entries as farbpunkt.
            if(GuiPushPicButton(new Rect(frame.x+i*60*zoom+z16, frame.y+296*zoom, z32+z16, z32+z8), farbpunkt[i])) { // Farbe wird aktiviert
                user.SaveColor(i, gameController.boatColor[i]);																// Farbe wird gespeichert
            	}
        	}
		//Buttons
		if(PlayerPrefs.GetInt("PlayerProfile", 1) != user.userNr) {																	// wenn "PlayerProfile" nicht "user.userNr" entspricht, kann dieser Spieler aktiviert werden
			if(GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Activate")) { 							// Button zum aktivieren des Spielers
				return 1;																											// "return 1" erhält gegenzug "Activate" Button wurde gedrückt
				}
			}
		else {
			GrafikPeopleActive(frame);
			GUI.Box(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Activate");											// der Button kann nicht gedrückt werden, da der Sopiler schon aktiv ist
			}
		// Delete is offered only when more than one profile exists, so the last profile is never
		// deleted from here.
		if(PlayerPrefs.GetInt("PlayerProfiles", 1) > 1) {																			// wenn "PlayerProfiles" ist größer wie 1
			if(GuiPushButton(new Rect(frame.x+frame.width-z16-z128-z32, frame.y+396*zoom, z128+z32, z32+z8), "Delete")) {			// Button zum löschen des aktuellen Spieler
				return 2;																											// "return 2" erhält gegenzug "Delete" Button wurde gedrückt
				}
			}
		else {
			GUI.Box(new Rect(frame.x+frame.width-z16-z128-z32, frame.y+396*zoom, z128+z32, z32+z8), "Delete");						// der Button kann nicht gedrückt werden, da der Spieler der einzige ist
			}
		return 0;																													// "return 0" "Activate/Delete" Button weren nicht gedrückt
		}
	/// <summary>
	/// Marks a card as the active profile with an icon and a label near the bottom.
	/// </summary>
	private void GrafikPeopleActive(Rect frame) {
		GUI.DrawTexture(new Rect(frame.x+z256+z128-z32, frame.y+400*zoom, z32, z32), profile);											// Person ist aktiv, die Grafik "profile" wird angezeigt
        GUI.Label(new Rect(frame.x+z256+z128+z8, frame.y+417*zoom, z32, z16), "active profile", textArialBold14);
		}
	/// <summary>
	/// Draws one settings card (1 graphics, 2 sound, 3 handling, 4 controller) read-only. Returns
	/// true only when centered and Edit is pressed.
	/// </summary>
	private bool GrafikSettingsAuswahl(Rect frame, int auswahl, bool center) { // Grafik für die einzelne Einstellungen
		// Page 3 (touch and tilt steering) only applies on mobile without an external controller;
		// otherwise the same slot shows page 4, the controller settings.
		if (auswahl == 3 && (!variables.gameMobile || inputController.controllerAvailable)) { // wenn auswahl gleich 3, motion und touch ist nicht möglich, bzw.
				auswahl++;																		// ein externer controller ist verbunden
			}
		//Header-Auswahl erstellen
		if (auswahl != 4) {
			GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);							// Hintergrund Unten
			}
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);							// Hintergrund Oben
		//Infos und Einstellungen
		switch (auswahl) {
			case 1:	// Grafik
				textArial16.alignment = TextAnchor.UpperRight;																		// Schrift wird rechts, bzw. links angelegt
				GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Graphic", textArialBold30);						// Überschrift Grafik
				GUI.Label(new Rect(frame.x+z16, frame.y+12*zoom, frame.width-z32, z64), SystemInfo.graphicsDeviceName, textArial16);	// GrakikKarte wird angezeigt
				textArial16.alignment = TextAnchor.UpperLeft;																		// zurücksetzen, bzw. left anchor  
				Resolution[] resolutions = Screen.resolutions;					// Auflösungsvariabel
				int changeReso = 0;												// änderungsvariabel für die Auflösung
				for (int i = 0; i < resolutions.Length; i++) {				// Auflösungscheck
					// Keeps the last entry matching the stored width and height. If none matches,
					// index 0 stays selected, so the first listed resolution is shown.
					if (changeResolutionWidth == (resolutions[i].width) && changeResolutionHeight == (resolutions[i].height)) {	// wenn Auflösung != gleich der Variabel wird aktuelle Auflösung gesetzt
						changeReso = i;
						}
					}
				string changeResolution;
				// With no reported resolutions, the current screen size is shown instead and the
				// array is not indexed.
				if (resolutions.Length > 0) {																						// wenn Auflösung größer wie 0 ist wird Auflösungsvariabel gesetzt
					changeResolution = resolutions[changeReso].width.ToString()+"x"+resolutions[changeReso].height.ToString();		// Auflösungsanzeige wird gesetzt
					}
				else {																																				// ansonsten
					changeResolution = Screen.width+"x"+Screen.height;																								// // Auflösungsanzeige wird übernommen, wie im Desktop eingestellt
					}
				string[] changeAA = {"off", "2x sampling", "4x sampling", "8x sampling"};
				int qualityLevel = PlayerPrefs.GetInt("DetailsLevel", 2);										// Detail-Variabel, zum merken der aktuellen Details
				int qualityAutomatic = PlayerPrefs.GetInt("QualityAutomatic", 1);								// Variabel, zum merken von QualityAutomatic
				string qualityLevelText;																		// Detail-3Deffekte wird auf variable gesetzt
				if (qualityLevel == 0) {
					qualityLevelText = "low"; 
					}
				else if (qualityLevel == 1) {
					qualityLevelText = "middle";
					}
				else {
					qualityLevelText = "high";
					}
				string zoomText;
				if (variables.zoomLevel == 1) {
					zoomText = "mobile";
					}
				else {
					zoomText = "normal";
					}
				string qualityAutomaticText;
				if (qualityAutomatic > 0) {
					qualityAutomaticText = "on"; 
					}
				else {
					qualityAutomaticText = "off";
					}
				// The slider maximum is the last resolution index, e.g. 5 reported resolutions
				// give 0 to 4. The final false draws the slider read-only on this overview card.
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+72*zoom, 480*zoom, z64), Mathf.Clamp(resolutions.Length-1, 0, resolutions.Length-1), changeReso, "Resolution", changeResolution, false);		// Auflösung setzen
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+208*zoom, 480*zoom, z64), changeAA.Length-1, changeQualityLevel, "Anti Aliasing", changeAA[changeQualityLevel], false);
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+140*zoom, 480*zoom, z64), 2, qualityLevel, "Details", qualityLevelText, false);																					// QualityDetails setzen
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, qualityAutomatic, "Quality Automatic", qualityAutomaticText, false);				// QualityDetails setzen
				// The slider is inverted against zoomLevel: zoomLevel 1 ("mobile") gives position
				// 1, zoomLevel 2 ("normal") gives position 0.
				GrafikLichtregler(new Rect(frame.x+z256+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, 2-variables.zoomLevel, "Zoom", zoomText, false);								// Zoom setzen

				// deailPicture is indexed by the stored detail level, so it needs an entry for
				// each level 0 to 2.
				GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16-z8, frame.y+z64+z8, z256, z256), deailPicture[qualityLevel]);	// Beispielbild
				break;
			case 2:	// Sound
				GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Sound", textArialBold30);	// Überschrift Sound
				float volume = PlayerPrefs.GetFloat("VolumeMain", 1)*100;	// Lautstärke
				float volumeMusic = PlayerPrefs.GetFloat("VolumeMusic", 1)*100;	// Musiklaustärke
				float volumeMotor = PlayerPrefs.GetFloat("VolumeMotor", 1)*100;	// Motorlautstärke
				int sound = PlayerPrefs.GetInt("SoundActive", 1);					// Sound einstellungsvariabeln
				int music = PlayerPrefs.GetInt("SoundMusic", 1);					// Music einstellungsvariabeln
				string soundText;
				if (sound > 0) {
					soundText = "on";
					}
				else {
					soundText = "off";
					}
				string musicText;
				if (music > 0) {
					musicText = "on";
					}
				else {
					musicText = "off";
					}
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+72*zoom, 480*zoom, z64), 100, volume, "Volume", (volume).ToString()+"%", false);
				// The music and motor sliders span 60 steps offset by 70, so position 0 is 70% and
				// 60 is 130%; the stored default 1.0 (100%) sits at position 30.
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+140*zoom, 480*zoom, z64), 60, volumeMusic-70, "Music", (volumeMusic).ToString()+"%", false);
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+208*zoom, 480*zoom, z64), 60, volumeMotor-70, "Motor", (volumeMotor).ToString()+"%", false);
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, sound, "Sound", soundText, false);
				GrafikLichtregler(new Rect(frame.x+z256+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, music, "Music", musicText, false);
				GrafikSound(frame, volume, sound);
				break;
			case 3:	// Handling
				GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Handling", textArialBold30);	// Überschrift Handling
				float touchSensitivity = PlayerPrefs.GetFloat("TouchSensitivity", 1)*100;	// TouchSensitivity einstellungsvariabeln
				float gyroSensitivity = PlayerPrefs.GetFloat("GyroSensitivity", 1)*100;		// GyroSensitivity einstellungsvariabeln
				int gyroTouchMode = PlayerPrefs.GetInt("GyroTouchMode", 1);					// GyroTouchMode einstellungsvariabeln
				int touchSide = PlayerPrefs.GetInt("TouchSide", 1);							// TouchSide einstellungsvariabeln
				int mobileVr = 0;															// MobileVR einstellungsvariabel
				string gyroTouchModeText;
				if (gyroTouchMode > 0) {
					gyroTouchModeText = "turn";
					GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z64-z8, z256, z128), mobileTurn);
					}
				else {
					gyroTouchModeText = "touch";
					GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z64-z8, z256, z128), mobileTouch);
					}
				string touchSideText;
				if (touchSide > 0) {
					touchSideText = "right";
					GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z128+z64+z8, z256, z128), mobileMotorRight);
					}
				else {
					touchSideText = "left";
					GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z128+z64+z8, z256, z128), mobileMotorLeft);
					}
				string mobileVrText;
				if (mobileVr > 0) {
					mobileVrText = "on";
					}
				else {
					mobileVrText = "off";
					}
				// Sensitivity sliders are offset by 50 over 100 steps: position 0 is 50%, 50 is
				// the default 100%, 100 is 150%.
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+72*zoom, 480*zoom, z64), 100, touchSensitivity-50, "Touch Sensitivity", (touchSensitivity).ToString()+"%", false);
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+140*zoom, 480*zoom, z64), 100, gyroSensitivity-50, "Turn Sensitivity", (gyroSensitivity).ToString()+"%", false);
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+208*zoom, 224*zoom, z64), 1, gyroTouchMode, "Steer Handling", gyroTouchModeText, false);
				GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, touchSide, "Motor Handling", touchSideText, false);
				GrafikLichtregler(new Rect(frame.x+z256+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, mobileVr, "Display", mobileVrText, false);
				break;
			case 4:	// Controller
				GrafikSettingsController(frame);
				break;
			}
		if (center) {
			// The controller page cannot be edited while no controller is connected.
			if(auswahl == 4 && !inputController.controllerAvailable) {			// wenn auswahl == 4 ist, inputcontroller aktuell nicht verfügbar ist
				GuiScrollButton(frame);											// Button nicht aktiv, da controller nicht verbunden ist
                GUI.Box(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), text.Edit);
				}
			else if(GuiScrollPushButton(frame, new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), text.Edit)) { 	// Button Edit/Bearbeiten, um das Einstellungsmenü "auswahl" einzustellen
				return true;
				}
			}
		else {
			GUI.Box(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), text.Edit);															// Button nicht aktiv, lesend
			}
		return false;
		}
	/// <summary>
	/// Editable graphics page. Returns 1 Default, 2 Fastest, 3 Best, 0 when no button was pressed.
	/// </summary>
	private int GrafikSettingsGrafik(Rect frame) {	// Grafik, für Grafik im fokus
		//Header-Auswahl erstellen
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);							// Hintergrund Unten
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);							// Hintergrund Oben
		//Infos und Einstellungen
		textArial16.alignment = TextAnchor.UpperRight;																		// Schrift wird rechts, bzw. links angelegt
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Graphic", textArialBold30);						// Überschrift Grafik
		GUI.Label(new Rect(frame.x+z16, frame.y+12*zoom, frame.width-z32, z64), SystemInfo.graphicsDeviceName, textArial16);	// GrakikKarte wird angezeigt
		textArial16.alignment = TextAnchor.UpperLeft;																		// zurücksetzen, bzw. left anchor 
		float changed;									// zwischenspeichervariabel
		Resolution[] resolutions = Screen.resolutions;	// Auflösungsvariabel
		int changeReso = 0;												// änderungsvariabel für die Auflösung
		for (int i = 0; i < resolutions.Length; i++) {					// Auflösungscheck
			if (changeResolutionWidth == (resolutions[i].width) && changeResolutionHeight == (resolutions[i].height)) {	// wenn Auflösung != gleich der Variabel wird aktuelle Auflösung gesetzt
				changeReso = i;
				}
			}
		string changeResolution;
		if (resolutions.Length > 0) {										// wenn Auflösung größer wie 0 ist wird Auflösungsvariabel gesetzt
			changeResolution = resolutions[changeReso].width.ToString()+"x"+resolutions[changeReso].height.ToString();
			}
		else {																// ansonsten
			changeResolution = Screen.width+"x"+Screen.height;				// Auflösungsanzeige wird übernommen, wie im Desktop eingestellt
			}
		// Rounded because the slider returns a float; the cast below then gives a valid index into
		// resolutions.
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+72*zoom, 480*zoom, z64), Mathf.Clamp(resolutions.Length-1, 0, resolutions.Length-1), changeReso, "Resolution", changeResolution, true));
		// Only a new position overwrites the remembered width and height; they are kept in fields,
		// not preferences, here.
		if (changed != changeReso) {										// wenn "changed" nicht der aktuelle Auflösung entspricht, wird diese gesetzt
			changeReso = (int)changed;										// neue Auflösungsvariabel
			changeResolutionWidth = resolutions[changeReso].width;			// neue Auflösung wird gesetzt
			changeResolutionHeight = resolutions[changeReso].height;
			}
		string[] changeAA = {"off", "2x sampling", "4x sampling", "8x sampling"};		// Anti-Alias-Anzeige festlegen
		// changeQualityLevel indexes changeAA, so it stays between 0 and 3 as long as it only
		// comes from this four-step slider.
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+208*zoom, 480*zoom, z64), changeAA.Length-1, changeQualityLevel, "Anti Aliasing", changeAA[changeQualityLevel], true));
		if (changed != changeQualityLevel) {	// Anti-Alias änderungen übernehmen bzw. originaleinstellung setzen
			changeQualityLevel = (int)changed;
			}
		int qualityLevel = PlayerPrefs.GetInt("DetailsLevel", 2);	// Detail-Variabel, zum merken der aktuellen Details
		string qualityLevelText;									// Detail-Anzeige umschreiben (Variable zu Anzeige)
		if (qualityLevel == 0) {
			qualityLevelText = "low"; 
			}
		else if (qualityLevel == 1) {
			qualityLevelText = "middle";
			}
		else {
			qualityLevelText = "high";
			}
		// Details has three steps, 0 low, 1 middle, 2 high; any other stored value is labelled
		// high.
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+140*zoom, 480*zoom, z64), 2, qualityLevel, "Details", qualityLevelText, true));
		// The preference is written only on change, so a frame without input does not rewrite it.
		if (changed != qualityLevel) {										// Detailwerte übernehmen bzw. zurücksetzen, je nachdem was vorgegeben wurde
			PlayerPrefs.SetInt("DetailsLevel", (int)changed);
			}
		int qualityAutomatic = PlayerPrefs.GetInt("QualityAutomatic", 1);	// Variabel, zum merken von QualityAutomatic
		string qualityAutomaticText;										// QualityAutomatic wird auf Variable gesetzt
		if (qualityAutomatic > 0) {
			qualityAutomaticText = "on"; 
			}
		else {
			qualityAutomaticText = "off";
			}
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, qualityAutomatic, "Quality Automatic", qualityAutomaticText, true));	// QualityAutomatic ist true oder false, wenn true dann (Variable) "on" ansonsten is Variable "off"
		if (changed != qualityAutomatic) {																									// Variable ändern, bzw. beibehalten
			PlayerPrefs.SetInt("QualityAutomatic", (int)changed);
			}
		string zoomText;																// umschreiben der "zoomLevel" Variablen in worte
		if (variables.zoomLevel == 1) {
			zoomText = "mobile";
			}
		else {
			zoomText = "normal";
			}
		// Reverses the inversion: position 0 stores zoomLevel 2, position 1 stores zoomLevel 1.
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z256+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, 2-variables.zoomLevel, "Zoom", zoomText, true));
		if (changed != 2-variables.zoomLevel) {											// Zoom wurd geändert, bzw. zurücksetzen
			variables.zoomLevel = (int)(2-changed);
			PlayerPrefs.SetInt("ZoomLevel", variables.zoomLevel);
			// InitSize runs after zoomLevel is set so the new sizes come from the new level.
			variables.InitSize();	// neue Werte setzen
			}
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16-z8, frame.y+z64+z8, z256, z256), deailPicture[qualityLevel]);			// Bild für Qualitäts-Auswahl
		//Buttons
		if(GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Default")) { 								// Default Button (Standard-Auflösung und Qualitäts-Einstellungen)
			return 1;																															// return 1
			}
		if(GuiPushButton(new Rect(frame.x+frame.width-z32-z256-z64, frame.y+396*zoom, z128+z32, z32+z8), "Fastest")) {							// Schnell Button (Niedrige Details um die beste Geschwindigkeit zu erreichen)
			return 2;																															// return 2
			}
		if(GuiPushButton(new Rect(frame.x+frame.width-z16-z128-z32, frame.y+396*zoom, z128+z32, z32+z8), "Best")) {								// Best Button (höchste Auflösung und Details für die beste Optik)
			return 3;																															// return 3
			}
		return 0;																																// return 0
		}
	/// <summary>
	/// Editable sound page. Returns 1 Default, 2 Play, 3 Mute, 0 when no button was pressed.
	/// </summary>
	private int GrafikSettingsSound(Rect frame) {													// Grafik, für Sound im fokus
		//Header-Auswahl erstellen
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);							// Hintergrund Unten
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);							// Hintergrund Oben
		//Infos und Einstellungen
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Sound", textArialBold30);	// Überschrift Sound
		float changed;													// zwischenspeichervariabel
		float volume = PlayerPrefs.GetFloat("VolumeMain", 1)*100;		// Lautstärke
		// Volume is stored as 0 to 1 and shown as 0 to 100; e.g. slider 75 stores 0.75.
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+72*zoom, 480*zoom, z64), 100, volume, "Volume", (volume).ToString()+"%", true));	// Lautstärke ändern
		if (changed != volume) {	// Lautstärke festlegen
			PlayerPrefs.SetFloat("VolumeMain", changed/100);
			// A volume change is only audible while sound is on; with sound off the listener stays
			// at 0.
			if (PlayerPrefs.GetInt("SoundActive", 1) > 0) {	// Wenn Sound Aktiv ist, wird die Lautstärke angepasst bzw. controlliert
				AudioListener.volume = PlayerPrefs.GetFloat("VolumeMain", 1);
				}
			else {
				AudioListener.volume = 0;
				}
			}
		float volumeMusic = PlayerPrefs.GetFloat("VolumeMusic", 1)*100;	// Musiklautstärke
		// Adding 70 back turns the slider position into a percentage, e.g. position 30 gives 100
		// and stores 1.0.
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+140*zoom, 480*zoom, z64), 60, volumeMusic-70, "Music", (volumeMusic).ToString()+"%", true)+70);	// Musiklautstärke ändern
		if (changed!=volumeMusic) {											// Musik auf Lautstärke verringern bzw. anheben, prozentual. ein anderwertiger faktor ist die eingestellte Lautstärkenanpassung
			PlayerPrefs.SetFloat("VolumeMusic", changed/100);
			}
		float volumeMotor = PlayerPrefs.GetFloat("VolumeMotor", 1)*100;		// Motorlautstärke
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+208*zoom, 480*zoom, z64), 60, volumeMotor-70, "Motor", (volumeMotor).ToString()+"%", true)+70);
		if (changed!=volumeMotor) {											// Motorlautstärke auf Lautstärke verringern bzw. anheben, prozentual. ein anderwertiger faktor ist die eingestellte Lautstärkenanpassung
			PlayerPrefs.SetFloat("VolumeMotor", changed/100);
			}
		int sound = PlayerPrefs.GetInt("SoundActive", 1);					// Sound einstellungsvariabeln
		string soundText;
		if (sound > 0) {													// Sound ist true oder false, wenn true dann (Variable) "on" ansonsten is Variable "off"
			soundText = "on";
			}
		else {
			soundText = "off";
			}
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, sound, "Sound", soundText, true));
		if (changed != sound) {	// Soundvariable ändern
			PlayerPrefs.SetInt("SoundActive", (int)changed);
			// changed is 0 or 1 here, so this either mutes the listener or restores the stored
			// main volume.
			AudioListener.volume = PlayerPrefs.GetFloat("VolumeMain", 1)*changed;
			}
		int music = PlayerPrefs.GetInt("SoundMusic", 1);	// Musikvariabel wird gesetzt
		string musicText;									// Musik ist true oder false, wenn true dann (Variable) "on" ansonsten is Variable "off"
		if (music > 0) {
			musicText = "on";
			}
		else {
			musicText = "off";
			}
		changed = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z256+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, music, "Music", musicText, true));	// Musikvariabel ändern
		if (changed != music) {	// wenn Musik variable Wert geändert wird, wird der neue Wert zugewiesen bzw. beibehalten
			PlayerPrefs.SetInt("SoundMusic", (int)changed);
			}
		// Uses the volume and sound values read at the top of this frame, before any change above.
		GrafikSound(frame, volume, sound);
		//Buttons
		if(GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Default")) { 								// Default Button (Standard- Lautstärke Einstellungen)
			return 1;																															// return 1
			}
		if(GuiPushButton(new Rect(frame.x+frame.width-z32-z256-z64, frame.y+396*zoom, z128+z32, z32+z8), "Play")) {				// Play Button (Test, wenn Sound aktiv ist, wird man ein Sound hören)
			return 2;																															// return 2
			}
		if(GuiPushButton(new Rect(frame.x+frame.width-z16-z128-z32, frame.y+396*zoom, z128+z32, z32+z8), "Mute")) {				// Mute Button (Sound wird abgestellt, Sound = 0)
			return 3;																															// return 3
			}
		return 0;																																// return 0
		}
	}
