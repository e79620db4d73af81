/*
 * Draws a swipeable carousel of player profiles, with an edit screen and a delete confirmation for
 * the selected profile. Profiles are numbered from 1. The profile count is stored under
 * "PlayerProfiles" and the active profile under "PlayerProfile". The selection screen shares
 * auswahl, auswahlAnz and the animation arrays with the other carousel menus. Each routine runs
 * once per GUI frame and changes screen by assigning the result of MenuInit to menu.
 */
using UnityEngine;

public partial class MainMenu : MonoBehaviour {

	// **************************************
	// menu personenprofil auswahl
	// **************************************
	void MenuPeopleAuswahl() {

		UserProfile user;
		string animatedAuswahl = string.Empty;
		// The three slots are: 0 for the left neighbour, 1 for the centre (current) card and 2 for
		// the right neighbour.
		Rect[] zn = new Rect[3];

		// While a slide runs, the cards are drawn at the animated rectangles. Status 2 resets all
		// three statuses to 0, but this last frame still uses animationRectAkt. The fixed zFrame
		// positions take over from the next frame.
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

		if (auswahl > 1) {
			user = new UserProfile(auswahl - 1);
			GrafikPeopleAuswahl(zn[0], user, false);
			if (GuiClickcheck(zn[0])) animatedAuswahl = "left";
		}

		// detect button click
		user = new UserProfile(auswahl);
		// Only the centre card reports a click through the drawing call's return value; the
		// neighbours are checked separately with GuiClickcheck.
		if (GrafikPeopleAuswahl(zn[1], user, true)) animatedAuswahl = "select";

		if (auswahl < auswahlAnz) {
			user = new UserProfile(auswahl + 1);
			GrafikPeopleAuswahl(zn[2], user, false);
			if (GuiClickcheck(zn[2])) animatedAuswahl = "right";
		}
		else 
		if (animationStatus[0] == 0 && GrafikMenuExtrabutton(iconPeopleAdd, 2)) {
			// profile add +1
			auswahlAnz++;
			// Only the stored count grows here. The extra button appears only on the last profile
			// while idle, and the carousel can then move right onto the new number.
			PlayerPrefs.SetInt("PlayerProfiles", auswahlAnz);
		}

		// detect touch swipe
		float swipe = TouchAreaHorizontal(zn[1]);
		// A horizontal drag of more than z16 over the centre card overrides any click found above,
		// because it is assigned later.
		if (swipe > z16) animatedAuswahl = "left";
		if (swipe < -z16) animatedAuswahl = "right";

		// animation "selection" and keyboard movement
		if (animationStatus[0] == 0) {
			// Keys are polled only when nothing was clicked or swiped, and all movement is ignored
			// during the 0.25 s slide.
			if (animatedAuswahl == string.Empty) animatedAuswahl = GuiKeycheck();

			// animation for new "selection" on the right side
			if (animatedAuswahl == "right" && auswahl < auswahlAnz) {
				Debug.Log("Key Right");
				// The index changes first, so the cards are drawn with their new profiles as they
				// slide. The incoming right card starts one slot-step beyond slot 2: with zn[1].x
				// = 300 and zn[2].x = 500 it starts at x = 700.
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
			if (animatedAuswahl == "left" && auswahl > 1) {
				Debug.Log("Key Left");
				// This mirrors the right move: the new left card enters from 2*zn[0].x - zn[1].x.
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
			if (animatedAuswahl == "select") {
				this.menu = MenuInit(19, 0);
			}

			if (animatedAuswahl == "escape") {
				this.menu = MenuInit(0, 0);
			}
		}

		if (GrafikMenuExit("Home")) {
			this.menu = MenuInit(0, 0);
		}
	} // MenuPeopleAuswahl

	void MenuPeopleAuswahlInit(int vorauswahl) {
		guiObjectDefaultScroll = true;
		menuTitle = "Profiles";
		auswahlAnz = PlayerPrefs.GetInt("PlayerProfiles", 1);
		auswahlSpecial = PlayerPrefs.GetInt("PlayerProfile", 1);
		// A positive preselection wins; otherwise the carousel opens on the active profile. Both
		// keys default to 1 when unset.
		if (vorauswahl > 0) {
			auswahl = vorauswahl;
		}
		else {
			auswahl = auswahlSpecial;
		}

	} // MenuPeopleAuswahlInit

	void MenuPeopleData() {

		UserProfile user = new UserProfile(auswahl);

		switch (GrafikPeopleData(new Rect(zW1, zH1, z512 + z256, z256 + z64 + z32), user)) {
			// Case 0 writes back only fields that differ from the values loaded by
			// MenuPeopleDataInit. The cached player name, country and flag are refreshed only when
			// the edited profile is the active one.
			case 0: // exit
				if (editText != user.name) {
					user.SaveName(editText);
					if (PlayerPrefs.GetInt("PlayerProfile", 1) == auswahl) {
						playerName = user.name;
					}
				}
				if (editText2 != user.country) {
					user.SaveCountry(editText2, nationFlag.FlagIndex(editText2));
					if (PlayerPrefs.GetInt("PlayerProfile", 1) == auswahl) {
						playerCountry = user.country;
						playerFlag = user.flag;
					}
				}
				break;
			case 1:
		    	// Makes the shown profile the active one, then reloads the player state through
		    	// InitUser.
		    	PlayerPrefs.SetInt("PlayerProfile", auswahl);
		    	InitUser();
				break;
			case 2:
				this.menu = MenuInit(33, 0);
				break;
		}

		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			this.menu = MenuInit(18, auswahl);
		}
	} // MenuPeopleData

	void MenuPeopleDataInit() {
		UserProfile user = new UserProfile(auswahl);
		editText = user.name;
		editText2 = user.country;
	} // MenuPeopleDataInit
	
	void MenuPeopleDelete() {
	
		UserProfile user = new UserProfile(auswahl);
		switch (GrafikDelete(new Rect((screenWidth - z512) / 2, (screenHeight - z256 - z64) / 2, z512, z256), user.name)) {
			case 1:
				// With 4 profiles, deleting 2 clears 2, copies 3 to 2 and 4 to 3, clears 4, and
				// stores a count of 3.
				int anzProfile = PlayerPrefs.GetInt("PlayerProfiles", 1);

				// user - shift all profiles left
				user.DeleteProfile(configTitel.Length, streckeSort.Length - 1);
				for (int i = auswahl + 1; i <= anzProfile; i++) {
					user = new UserProfile(i);
					user.CopyProfile(i - 1, configTitel.Length, streckeSort.Length - 1);
				}

				// delete lastest profile
				user = new UserProfile(anzProfile);
				user.DeleteProfile(configTitel.Length, streckeSort.Length - 1);
				
				PlayerPrefs.SetInt("PlayerProfiles", anzProfile - 1);

				// aktive userPrefs-Profiles change
				int aktProfil = PlayerPrefs.GetInt("PlayerProfile", 1);
				// The active profile index drops by one when it was at or after the deleted one,
				// so it keeps pointing at the same person; deleting profile 1 while it is active
				// makes the next one, now profile 1, the active one.
				if (aktProfil >= auswahl) {
					aktProfil = Mathf.Max(aktProfil - 1, 1);
					PlayerPrefs.SetInt("PlayerProfile", aktProfil);
					InitUser();
				}
				// The selection reopens on the active profile, whether or not it changed.
				this.menu = MenuInit(18, aktProfil);
				break;
		}

		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			this.menu = MenuInit(19, 0);
		}
	} // MenuPeopleDelete

}
