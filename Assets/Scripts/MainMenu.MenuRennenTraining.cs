/*
 * Runs the frame-by-frame menu screens for starting, ending and choosing races and practice runs.
 * Each screen is a pair: an Init method sets shared fields (auswahl, auswahlAnz, auswahlOffset,
 * startTime, animationMode, gameSuccess) and a draw method reads them, handles clicks, swipes and
 * keys, and switches screens by assigning menu = MenuInit(...). The carousel screens slide three
 * frames with animation slots 0 to 2 and take the frame positions from animationRectAkt while a
 * slide runs. The result screens step a state machine, animationMode, forward each time animation
 * slot 1 finishes. MenuPlay copies the chosen settings into variables before loading the race
 * scene.
 */
using UnityEngine;

public partial class MainMenu : MonoBehaviour {

	// Menu Version Check

	void MenuMainVersion() {
		// show message
		if (variables.versionCheckStatus > 1) {
			// show version
			if (variables.versionCheckStatus == 2) {
				// new version online
				GrafikUpdate(new Rect((screenWidth-z512)/2f, (screenHeight-z256)/2f, z512, z256), downloadVersion, downloadVersionFeatures);
			} else 	if (PlayerPrefs.GetInt("TutorialFinished", 0) == 0) {
				// go to training tutorial
				menu = MenuInit(7, 0);
			} else {
				// go to menu main
				menu = MenuInit(0, 0);
			}
		} else if (Time.time > startTime) {
			// go on after timeout
			if (PlayerPrefs.GetInt("TutorialFinished", 0) == 0) {
				// go to training tutorial
				menu = MenuInit(7, 0);
			} else {
				// go to menu main
				menu = MenuInit(0, 0);
			}
	    }
		
		// Exit
		if (variables.versionCheckStatus == 2 && (GrafikMenuExit("Home") || GuiKeycheck() == "escape")) {
			// Exit is only handled while versionCheckStatus is 2. In that case the routing above
			// only draws the update notice, so this assignment is the one way off that screen. A
			// status above 2, or the two-second timeout, routes on directly: to MenuInit(7, 0) if
			// PlayerPrefs "TutorialFinished" is still 0, otherwise to MenuInit(0, 0).
			menu = MenuInit(0, 0);
		}
	}
	
	/// <summary>
	/// MenuMainVersion waits up to two seconds for versionCheckStatus to rise above 1 and moves on
	/// without it after that. startTime is also reused as the countdown end in
	/// MenuPlayLeagueLicense.
	/// </summary>
	void MenuMainVersionInit() {
		startTime = Time.time + 2f;
	}
	
	// Menu Play: Vorbereitung vorbei, Loslegen!

	void MenuPlay() {
		// The guard makes copying the settings and loading the scene happen once. Later calls only
		// draw the info panel below.
		if (!gameStarted) {
			// The track's controller is fetched first because its scene list decides both the
			// wetter reset and which scene gets loaded.
			StreckenController streckenController = gameController.strecke[strecke].GetComponent("StreckenController") as StreckenController;
			gameStarted = true;
			// The race settings chosen in the menu are moved into variables before the scene
			// change.
			variables.gameMode = gameMode;
			variables.gameInfo = gameInfo;
			variables.level = level;
			variables.strecke = strecke;
			variables.boote = boote;
			variables.runden = runden;
			variables.nebel = nebel;
			variables.fairplay = fairplay;
			variables.coplayer = coplayer;
			variables.equalBoats = equalBoats;
			variables.computerBoats = computerBoats;
			// The network state is read from networkController at the moment of starting, not when
			// the menu was set up.
			variables.networkGame = networkController.networkGame;
			variables.networkServer = networkController.networkServer;
			variables.networkMembers = networkController.networkMembers;
			// Without computer boats, a network race has one boat per member and replaces the
			// boote value copied above. Example: 4 members give 4 boats, whatever the track's
			// start position count.
			if (variables.networkGame && !variables.computerBoats) {
				// Network Game member count
				variables.boote = variables.networkMembers;
			}
			// wetter indexes the track's scene array. An out-of-range value falls back to 0.
			// Example: wetter 2 with two scenes becomes 0. With an empty array any wetter becomes
			// 0, and "Main" is loaded below.
			if (wetter >= streckenController.scene.Length) {
				// different sky scene for same track (day/night/sunset)
				wetter = 0;
			}
			
			// The ad is requested here, before the level load starts.
			variables.AdMobRequest();
			
			if (streckenController.scene.Length == 0) {
				// single track file
                Application.LoadLevel("Main");
			} else {
				// various sky scenes
				Application.LoadLevel(streckenController.scene[wetter]);
			}
		}
		
		// The info overlay is drawn on every call while gameInfo is true, including the call that
		// starts the load.
		if (gameInfo) {
			GrafikMenuInfo();
		}
	}
	
	/// <summary>
	/// vorauswahl 1 sets up a quick single race on the last track in gameController.strecke.
	/// vorauswahl 2 sets up arcade mode 5 on the current strecke. Any other value leaves all fields
	/// unchanged.
	/// </summary>
	void MenuPlayInit(int vorauswahl) {
		
		if (vorauswahl == 1) {
			// Single Menu: Rennvorbereitung, Initialisierung
			gameMode = 0;
			gameInfo = true;
			
			// Picks the last entry of the track array.
			strecke = gameController.strecke.Length-1;
			
			fairplay = false;
			coplayer = false;
			equalBoats = false;
			computerBoats = true;
			
			wetter = 0;
			nebel = true;
			
			StreckenController streckenController = gameController.strecke[strecke].GetComponent("StreckenController") as StreckenController;
			// The boat count equals the track's number of start positions, and the lap count comes
			// from the track.
			boote = streckenController.startposition.Length;
			runden = streckenController.runden;
			
			level = playerLevel;
		} else if (vorauswahl == 2) {
			// Arcade Menu: Rennvorbereitung, Initialisierung
			gameMode = 5;
			
			fairplay = false;
			coplayer = false;
			equalBoats = false;
			computerBoats = true;
			
			wetter = 0;
			nebel = false;
			
			// Uses the strecke field as it is, so the caller must already have set it.
			StreckenController streckenController = gameController.strecke[strecke].GetComponent("StreckenController") as StreckenController;
			boote = streckenController.startposition.Length;
			runden = streckenController.runden;
			
			// Arcade runs two levels above the player, clamped to 1..levelMax. Example:
			// playerLevel 9 with levelMax 10 gives 10, and playerLevel -5 gives 1.
			level = Mathf.Clamp(playerLevel+2, 1, variables.levelMax);
		}
	}
	
	/// <summary>
	/// Shows a countdown before a league race. The race starts right away if a licence is held
	/// (gameLicense &gt; 0) or the level is 1. Otherwise it starts once the rounded remaining
	/// seconds reach 0. Until then the licence panel is drawn, and a result of 1 from it opens
	/// MenuInit(29, -1).
	/// </summary>
	void MenuPlayLeagueLicense() {
		// liga spiel, rennlizenz holen
		int sekunden = (int)(Mathf.Round(startTime-Time.time));
		// The seconds are rounded, not floored. Example: 2.4 s left shows 2, and 0.4 s left rounds
		// to 0 and starts the race.
		if (variables.gameLicense > 0 || level == 1 || sekunden <= 0) {
			// Spiel starten
			menu = MenuInit(1, 0);
		} else if (GrafikLeagueLicense(zFrame[1], level, sekunden) == 1) {
			// Menu Coins
			menu = MenuInit(29, -1);
		}
		// This is checked after the start logic, so a Home click or escape in the same call
		// overrides the start.
		if (GrafikMenuExit("Home") || GuiKeycheck() == "escape") {
			// back to menu race track selection
			menu = MenuInit(0, 0);
		}
	}
	
	void MenuPlayLeagueLicenseInit() {
		// The wait in seconds is whatever LevelStartgebuehr returns for the chosen level.
		startTime = Time.time+variables.LevelStartgebuehr(level);
	}
	
	// Renn Ende: Rennergebnis, Siegpraemie, Highscorepraemie, Levelpraemie, Eintragung LongGame Highscoreliste

	void MenuRennenEnde() {
		// Uses variables.strecke, the track copied at race start, not the menu's strecke field.
		StreckenController streckenController = gameController.strecke[variables.strecke].GetComponent("StreckenController") as StreckenController;
		
		// size calculations
		float zGesamt = z512+z64;
		float zZeiger = z64;
		float zZeilenSpalte = z128;
		float zZeile = zZeiger+z16;
		float zSpalte = zZeilenSpalte+z16+z8;
		// Centres the block vertically: a header of height zZeilenSpalte, four rows of zZeile
		// each, and z8 of spacing.
		float zOffY = (screenHeight-4*zZeile-zZeilenSpalte-z8)/2f;
		float zOffX = (screenWidth-zGesamt)/2f;
		
		Rect zFrame;
		Rect zFrameSchild;
		
		zFrame = new Rect(0, 0, 0, 0);
		// The sign frame starts z64+z32 left of the rows and is z512+z256 wide, so it frames the
		// z512+z64-wide rows with a margin.
		zFrameSchild = new Rect(zOffX-z64-z32, zOffY, z512+z256, 4*zZeile+zZeilenSpalte+z8);
	
		
		// Slot 1 reaching status 2 is the tick that moves the state machine. In mode 1 without
		// gameSuccess the machine stays in mode 1 and draws the ad while adAvailable is 1. It only
		// moves on once gameSuccess is true, for example when adAvailable is -1. In every other
		// case slot 1 is cleared and the next mode is entered with animationInit set.
		if (animationStatus[1]==2) {
			if (animationMode==1 && !gameSuccess) {
				// Werbung anzeigen
				if (adAvailable == 1) {
					if (GrafikWerbung(new Rect(zFrameSchild.x, zOffY+zSpalte, zFrameSchild.width, 3*zZeile+zZeiger))) {
						AdClick();
					}
				} else if (adAvailable == -1) {
					// Werbung wurde nie angezeigt, Animation ohne Verzögerung starten
					gameSuccess = true;
				}
			} else {
				animationStatus[1] = 0;
				animationInit = true;
				animationMode++;
			}
		}

		if (animationStatus[1]==0) {
			// Modes 2 to 5 each pay one prize (win, track record, own highscore, level), 6 handles
			// the level step, and 7 saves. Mode 8 matches no case, so the machine stops there.
			// Mode 0 only waits for the initial slot 1 animation.
			switch (animationMode) {
			case 1:
				// Banner Render-Ende
				InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
				break;
			case 2:
				// Siegpraemie
				if (animationInit) {
					// Cases 3 to 5 repeat this pattern for their own prize. A zero prize skips
					// straight to the next mode. animationInit stays true, so the next case sets
					// itself up on the following call.
					if (gameSiegpraemie > 0) {
						gamePlayerMoney = playerMoney;
						gamePlayerPraemie = gameSiegpraemie;
						// Slot 0 counts a value from 0 up to the prize over two seconds, and the
						// else branch reads it back through animationFloatAkt[0].
						InitAnimation (0, 2f, zFrame, zFrame, 0f, gameSiegpraemie);
						animationInit = false;
						audioCoinLong.Play();
					} else {
						animationMode++;
					}
				} else {
					// Money rises and the remaining prize falls by the same counted amount, so
					// their sum stays constant. Example: money 500 and prize 100 with 40 counted
					// give money 540 and 60 remaining. MenuRennenEndeExit relies on this to credit
					// only the remainder.
					playerMoney = gamePlayerMoney+(int)animationFloatAkt[0];
					gameSiegpraemie = gamePlayerPraemie-(int)animationFloatAkt[0];
					displaySiegpraemie = (int)animationFloatAkt[0];
					// When counting ends, a short slot 1 animation starts. Its completion advances
					// the mode through the block above.
					if (animationStatus[0]==2) {
						InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
					}
				}
				break;
			case 3:
				// Highscorepraemie Top
				if (animationInit) {
					if (gameHighscorepraemieTop > 0) {
						gamePlayerMoney = playerMoney;
						gamePlayerPraemie = gameHighscorepraemieTop;
						InitAnimation (0, 2f, zFrame, zFrame, 0f, gameHighscorepraemieTop);
						animationInit = false;
						audioCoinLong.Play();
					} else {
						animationMode++;
					}
				} else {
					playerMoney = gamePlayerMoney+(int)animationFloatAkt[0];
					gameHighscorepraemieTop = gamePlayerPraemie-(int)animationFloatAkt[0];
					displayHighscorepraemieTop = (int)animationFloatAkt[0];
					if (animationStatus[0]==2) {
						InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
					}
				}
				break;
			case 4:
				// Highscorepraemie Eigen
				if (animationInit) {
					if (gameHighscorepraemieOwn > 0) {
						gamePlayerMoney = playerMoney;
						gamePlayerPraemie = gameHighscorepraemieOwn;
						InitAnimation (0, 2f, zFrame, zFrame, 0f, gameHighscorepraemieOwn);
						animationInit = false;
						audioCoinLong.Play();
					} else {
						animationMode++;
					}
				} else {
					playerMoney = gamePlayerMoney+(int)animationFloatAkt[0];
					gameHighscorepraemieOwn = gamePlayerPraemie-(int)animationFloatAkt[0];
					displayHighscorepraemieOwn = (int)animationFloatAkt[0];
					if (animationStatus[0]==2) {
						InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
					}
				}
				break;
			case 5:
				// Levelpraemie
				if (animationInit) {
					if (gameLevelpraemie > 0) {
						gamePlayerMoney = playerMoney;
						gamePlayerPraemie = gameLevelpraemie;
						InitAnimation (0, 2f, zFrame, zFrame, 0f, gameLevelpraemie);
						animationInit = false;
						audioCoinLong.Play();
					} else {
						animationMode++;
					}
				} else {
					playerMoney = gamePlayerMoney+(int)animationFloatAkt[0];
					gameLevelpraemie = gamePlayerPraemie-(int)animationFloatAkt[0];
					displayLevelpraemie = (int)animationFloatAkt[0];
					if (animationStatus[0]==2) {
						InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
					}
				}
				break;
			case 6:
				// Levelstep
				if (animationInit) {
					if (gameLevelstep) {
						// The sublevel is raised at once. gameLevelstep is cleared so
						// MenuRennenEndeExit does not raise it a second time.
						playerSublevel++;
						gameLevelstep = false;
						// Reaching sublevelMax below levelMax starts a slot 0 timer that raises
						// the level when it ends. Otherwise slot 1 runs and the mode advances
						// without a level change.
						if (playerSublevel == variables.sublevelMax && playerLevel < variables.levelMax) {
							InitAnimation (0, 1f, zFrame, zFrame, 0f, 0.1f);
						} else {
							InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
						}
						animationInit = false;
						audioDing.Play();
					} else {
						animationMode++;
					}
				} else if (animationStatus[0]==2) {
					// A full level up wraps the sublevel back to 0.
					playerLevel++;
					playerSublevel = 0;
					InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
				}
				break;
			case 7:
				// Speichern
				UserProfile userProfile = new UserProfile(0);
				userProfile.SaveMoney(playerMoney);
				userProfile.SaveLevel(playerLevel, playerSublevel);
				animationMode++;
				break;
			}
		}
		
		// Rows appear as the mode passes them: the header from mode 1, then one reward row per
		// finished stage.
		if (animationMode > 0) {			
			GrafikRennenEnde(new Rect(zFrameSchild.x, zOffY, zFrameSchild.width, zZeilenSpalte), 1, streckenController, "", 0f, 0, true);
		}
		if (animationMode > 1) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte, zGesamt, zZeiger), 2, streckenController, "Prize Money", gameController.rennenErgebnis, displaySiegpraemie, displaySiegpraemie>0);
		}
		if (animationMode > 2) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte+zZeile, zGesamt, zZeiger), 3, streckenController, "Track Record", gameController.timeHighscoreValue, displayHighscorepraemieTop, displayHighscorepraemieTop>0);
		}
		if (animationMode > 3) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte+2*zZeile, zGesamt, zZeiger), 4, streckenController, "Highscore", gameController.timeHighscoreValue, displayHighscorepraemieOwn, displayHighscorepraemieOwn>0);
		}
		if (animationMode > 4) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte+3*zZeile, zGesamt, zZeiger), 5, streckenController, "Level Step", 0, displayLevelpraemie, displayLevelpraemie>0);
		}

	    // Back is accepted at any stage, including mid-animation.
	    if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			// back to menu race track selection
			menu = MenuInit(3, 0);
	    }
	}

	void MenuRennenEndeInit() {
		Debug.Log ("Rennen Ende");
		
		guiObjectActPosition = new Vector2((screenWidth-z512)/2f, screenHeight-z32); // Rückgängig-Knopf unten

		// A co-player race gets no prizes and no highscore upload, and gameSuccess is false.
		if (!variables.coplayer) {
			// Any rennenStatus other than 3 zeroes the result before the prize functions use it.
			if (gameController.rennenStatus != 3) {
				// kein regulärer Sieger
				gameController.rennenErgebnis = 0;
			}
			
			gameSiegpraemie = variables.LevelSiegpraemie(variables.level, gameController.rennenErgebnis);
			gameHighscorepraemieTop = variables.LevelHighscorepraemieTop(variables.level, gameController.timeHighscoreTopSuccess);
			gameHighscorepraemieOwn = variables.LevelHighscorepraemieOwn(variables.level, gameController.timeHighscoreOwnSuccess);
			// The level prize only applies when the race was run at the player's own level.
			if (playerLevel == variables.level) {
				gameLevelpraemie = variables.LevelSteppraemie(playerLevel, playerSublevel, variables.strecke, gameController.rennenErgebnis);
			} else {
				gameLevelpraemie = 0;
			}
			// gameLevelstep drives mode 6 and the level-up in MenuRennenEndeExit.
			if (gameLevelpraemie > 0) {
				gameLevelstep = true;
			}
			
			// Spiel, Ergebnis und Zeit in HighScore-Liste speichern
			StartCoroutine(OnlineGame ("single", variables.strecke, variables.level, gameController.rennenErgebnis, gameController.timePlayer));
	
			// Only the three race prizes count here; the level prize does not. gameSuccess true
			// skips the ad pause in mode 1.
			if (gameSiegpraemie > 0
				||  gameHighscorepraemieTop > 0
				||  gameHighscorepraemieOwn > 0) {
				// Leistung erbracht -> Werbung anzeigen
				gameSuccess = true;
			} else {
				gameSuccess = false;
			}
		} else {
			gameSuccess = false;
		}
		
		animationInit = false;
		animationMode = 0;
		// Starts from mode 0. This short slot 1 animation, when done, moves the machine into mode
		// 1.
		InitAnimation (1, 0.1f, new Rect(0,0,0,0), new Rect(0,0,0,0), 0f, 0.1f);
		
		// If no ad can be requested, gameSuccess is forced true so mode 1 does not wait.
		if (!gameSuccess && !AdRequest()) {
			// Werbung bleib im Cache -> Animation ohne Verzögerung starten
			gameSuccess = true;
		}
	}
	
	/// <summary>
	/// Credits whatever the animation has not yet paid, using the mode to tell which stages are
	/// unfinished. The prize fields already hold only the uncounted remainder, so nothing is paid
	/// twice. Example: leaving in mode 2 with 60 of a 100 win prize left adds 60 plus the later
	/// prizes in full. All of this only applies when gameSuccess is true.
	/// </summary>
	void MenuRennenEndeExit() {
		if (gameSuccess) {
			if (animationMode <= 2) {
				// Prämie Sieg
				playerMoney += gameSiegpraemie;
			}
			if (animationMode <= 3) {
				// Prämie Highscore Top
				playerMoney += gameHighscorepraemieTop;
			}
			if (animationMode <= 4) {
				// Prämie Highscore Eigen
				playerMoney += gameHighscorepraemieOwn;
			}
			if (animationMode <= 5) {
				// Prämie Level
				playerMoney += gameLevelpraemie;
			}
			// gameLevelstep is still true only if mode 6 has not consumed it yet.
			if (gameLevelstep) {
				// Level hochsetzen
				playerSublevel++;
			}
			// This also finishes a level up that mode 6 started but whose slot 0 timer had not
			// ended.
			if (playerSublevel == variables.sublevelMax && playerLevel < variables.levelMax) {
				playerLevel++;
				playerSublevel=0;
			}
			// At mode 8 the state machine has already saved.
			if (animationMode <= 7) {
				// Speichern
				UserProfile userProfile = new UserProfile(0);
				userProfile.SaveMoney(playerMoney);
				userProfile.SaveLevel(playerLevel, playerSublevel);
			}
		}
	}

	// Menu Renn Auswahl: Strecke wählen

	void MenuRennenAuswahl() {
		// Carousel of tracks. auswahl is a 1-based position in the current list, and the track
		// index is streckeSort[auswahl + auswahlOffset]. auswahlOffset is 0 for league tracks and
		// streckeAnzLiga for the illegal list.
		StreckenController streckenController;
		string name="";
		
		Rect[] zFrame = new Rect[3];
		
		// During a slide the three frames follow animationRectAkt. When slot 0 finishes, all three
		// slots are cleared, so the next call uses the fixed frames again.
		if (animationStatus[0]>0) {
			// Animationsende
			if (animationStatus[0]==2) {
				for (int i=0; i<3; i++) {
					animationStatus[i] = 0; // alte Animationen löschen
				}
			}
			for (int i=0; i<3; i++) {
				// Animationsablauf festsetzen
				zFrame[i] = animationRectAkt[i];
			}
		} else {
			// Position festlegen
			zFrame[0] = this.zFrame[0]; // links
			zFrame[1] = this.zFrame[1]; // mitte
			zFrame[2] = this.zFrame[2]; // rechts
		}
		
		// Grafik
		if (auswahl > 1) {
			// The left neighbour only exists past position 1.
			streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset-1]].GetComponent("StreckenController") as StreckenController;
			GrafikStreckenauswahl (zFrame[0], streckenController, false, false);
			if (GuiClickcheck(zFrame[0])) {
				name = "left";
			}
			// The qualification badge goes on whichever frame shows position auswahlSpecial.
			if (auswahl-1 == auswahlSpecial) {
				GrafikStreckeQualifikation(zFrame[0]);
			}
		}
		streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset]].GetComponent("StreckenController") as StreckenController;
		if (GrafikStreckenauswahl (zFrame[1], streckenController, false, true)) {
			name = "select";
		}
		if (auswahl == auswahlSpecial) {
			GrafikStreckeQualifikation(zFrame[1]);
		}
		// The right neighbour only exists before the last position, auswahlAnz.
		if (auswahl < auswahlAnz) {
			streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset+1]].GetComponent("StreckenController") as StreckenController;
			GrafikStreckenauswahl (zFrame[2], streckenController, false, false);
			if (GuiClickcheck(zFrame[2])) {
				name = "right";
			}
			if (auswahl+1 == auswahlSpecial) {
				GrafikStreckeQualifikation(zFrame[2]);
			}
		}
		// Zusatzknopf illegale Strecken
		if (animationStatus[0] == 0 && auswahl == 1 && auswahlOffset == 0 && GrafikMenuExtrabutton(iconIllegal, 1)) {
			// Only offered at rest on the first league track. vorauswahl streckeAnzLiga+1 makes
			// the Init switch to the illegal list at position 1.
			menu = MenuInit(3, streckeAnzLiga+1); // Offset für illegale Strecken
		}

		// Touch-Steuerung
		float tTouch = TouchAreaHorizontal (zFrame[1]);
		// A horizontal swipe beyond z16 overrides any click found above.
		if (tTouch > z16) {
			name = "left";
		}
		if (tTouch < -z16) {
			name = "right";
		}
		// Tastatur-Steuerung
		if (animationStatus[0] == 0) {
			// Keys are only read when no click or swipe gave an action.
			if (name == "") {
				name = GuiKeycheck();
			}
			switch (name) {
			case "right":
				if (auswahl < auswahlAnz) {
					Debug.Log ("Key Right");
					auswahl++;
					// On a move right, centre slides to left and right slides to centre. The new
					// right frame enters from one spacing further right, at x = 2*right.x -
					// centre.x. Example: centre 400 and right 700 give 1000.
					InitAnimation (0, 0.25f, zFrame[1],  zFrame[0], 0, 1);
					InitAnimation (1, 0.25f, zFrame[2],  zFrame[1], 0, 1);
					InitAnimation (2, 0.25f, new Rect(zFrame[2].x+zFrame[2].x-zFrame[1].x, zFrame[0].y, zFrame[0].width, zFrame[0].height), zFrame[2], 0, 1);
				}
				break;
			case "left":
				if (auswahl > 1) {
					Debug.Log ("Key Left");
					auswahl--;
					// Mirror of the right move: the new left frame enters from x = 2*left.x -
					// centre.x.
					InitAnimation (0, 0.25f, new Rect(zFrame[0].x+zFrame[0].x-zFrame[1].x, zFrame[0].y, zFrame[0].width, zFrame[0].height), zFrame[0], 0, 1);
					InitAnimation (1, 0.25f, zFrame[0],  zFrame[1], 0, 1);
					InitAnimation (2, 0.25f, zFrame[1],  zFrame[2], 0, 1);
				}
				break;
			case "select":
				// The chosen position is mapped back to a real track index through streckeSort.
				strecke = streckeSort[auswahl+auswahlOffset];
				menu = MenuInit(4, 0); // Einzelspiel: Streckenmenu
				break;
			case "escape":
				menu = MenuInit(0, 0); // Hauptmenu
				break;
			}
		}
		

		// Back
	    if (GrafikMenuExit("Home")) {
	    	menu = MenuInit(0, 0); // Hauptmenu
	    }
	}
	
	/// <summary>
	/// vorauswahl 0 selects the league list, and a value above streckeAnzLiga selects the illegal
	/// list. Values from 1 to streckeAnzLiga leave auswahlOffset as it was.
	/// </summary>
	void MenuRennenAuswahlInit(int vorauswahl) {
		// Menu: Strecke wählen, Einzelspiel
		guiObjectDefaultScroll = true;
		menuTitle = "Race";
		// Init
		if (vorauswahl == 0) {
			// legale Strecken festlegen
			auswahlOffset = 0;
		} else if (vorauswahl > streckeAnzLiga) {
			// illegale Strecke vorauswählen, Offset setzen
			auswahlOffset = streckeAnzLiga;
		}
		if (auswahlOffset == 0) {
			// legale Strecken
			auswahlAnz = streckeAnzLiga; // Anzahl Strecken in der Liste festlegen
			// A positive result names the track whose race can give the next level step. Its
			// position in streckeSort becomes both the start position and the badge position. If
			// it appears more than once, the loop keeps the last match.
			int levelStepStrecke = variables.LevelStepStrecke(playerLevel, playerSublevel); // strecke index for player level
			if (levelStepStrecke > 0) {
				// Levelstep möglich -> entsprechende Strecknansicht anzeigen
				for (int i=1; i<streckeSort.Length; i++) {
					if (streckeSort[i] == levelStepStrecke) {
						auswahl = i;
						auswahlSpecial = auswahl;
					}
				}
			} else {
				// kein Levelstep möglich -> alle Strecken anzeigen
				auswahl = 1;
				// Position 0 is never shown in this list, so no badge appears.
				auswahlSpecial = 0; // regulär nicht erreichbar
			}
			// An explicit preselection overrides the level-step position.
			if (vorauswahl>0) {
				// vorauswählen
				auswahl = vorauswahl;
			}
		} else {
			// illegale Strecken
			auswahlAnz = streckeAnzIllegal; // Anzahl Strecken in der Liste festlegen
			auswahl = 1;
			auswahlSpecial = 0; // regulär nicht erreichbar
			if (vorauswahl>0) {
				// vorauswählen
				auswahl = vorauswahl-auswahlOffset;
			}
		}
	}
	
	// Menu Renn Strecke: Level wählen, Startposition

	void MenuRennenStrecke() {
		// Carousel of levels for one track. auswahl 0 is the co-op entry and 1..levelMax are
		// levels. Because auswahlAnz is levelMax+1, the last position is auswahlAnz-1.
		StreckenController streckenController;
		
		string name="";
		
		Rect[] zFrame = new Rect[5];
		
		if (animationStatus[0]>0) {		
			// Animationsende
			if (animationStatus[0]==2) {
				for (int i=0; i<3; i++) {
					animationStatus[i] = 0; // alte Animationen löschen
				}
			}
			for (int i=0; i<3; i++) {
				// Animationsablauf festsetzen
				zFrame[i] = animationRectAkt[i];
			}
		} else {
			// Position festlegen
			zFrame[0] = this.zFrame[3];
			zFrame[1] = this.zFrame[4];
			zFrame[2] = this.zFrame[5];
		}
		// Fixed frame for the track's details, independent of the carousel.
		zFrame[4] = new Rect(zW1, zH1, z512+z256, z256+z64+z32);
		
		// Grafik
		streckenController = gameController.strecke[strecke].GetComponent("StreckenController") as StreckenController;
		GrafikStrecke(zFrame[4], streckenController, streckenController.runden, streckenController.startposition.Length);
		if (auswahl > 0) {
			GrafikLevelStrecke (zFrame[0], auswahl-1, false, false);

			// Qualifizierung für nächsten Level anzeigen
			if (strecke == variables.LevelStepStrecke(playerLevel, playerSublevel) && auswahl-1 == playerLevel) {
				GrafikStreckeQualifikation(new Rect(zFrame[0].x, zH1, zFrame[0].width, zFrame[0].height));
			}
			
			if (GuiClickcheck(zFrame[0])) {
				 name = "left";
			}
		}
		if (GrafikLevelStrecke (zFrame[1], auswahl, false, true)) {
			name = "select";
		}
		// Qualifizierung für nächsten Level anzeigen
		int levelStepStrecke = variables.LevelStepStrecke(playerLevel, playerSublevel); // strecke index for player level
		if (strecke == levelStepStrecke && auswahl == playerLevel) {
			GrafikStreckeQualifikation(new Rect(zFrame[1].x, zH1, zFrame[1].width, zFrame[1].height));
		}
		if (auswahl < auswahlAnz-1) {
			GrafikLevelStrecke (zFrame[2], auswahl+1, false, false);

			// Qualifizierung für nächsten Level anzeigen
			if (strecke == variables.LevelStepStrecke(playerLevel, playerSublevel) && auswahl+1 == playerLevel) {
				GrafikStreckeQualifikation(new Rect(zFrame[2].x, zH1, zFrame[2].width, zFrame[2].height));
			}
			
			if (GuiClickcheck(zFrame[2])) {
				name = "right";
			}
		}
		
		// Touch-Steuerung
		float tTouch = TouchAreaHorizontal (zFrame[1]);
		if (tTouch > z16) {
			name = "left";
		}
		if (tTouch < -z16) {
			name = "right";
		}
		// Tastatur-Steuerung
		if (animationStatus[0] == 0) {
			if (name == "") {
				name = GuiKeycheck();
			}
			switch (name) {
			case "right":
				if (auswahl < auswahlAnz-1) {
					Debug.Log ("Key Right");
					auswahl++;
					InitAnimation (0, 0.25f, zFrame[1],  zFrame[0], 0, 1);
					InitAnimation (1, 0.25f, zFrame[2],  zFrame[1], 0, 1);
					InitAnimation (2, 0.25f, new Rect(zFrame[2].x+zFrame[2].x-zFrame[1].x, zFrame[0].y, zFrame[0].width, zFrame[0].height), zFrame[2], 0, 1);
				}
				break;
			case "left":
				if (auswahl > 0) {
					Debug.Log ("Key Left");
					auswahl--;
					InitAnimation (0, 0.25f, new Rect(zFrame[0].x+zFrame[0].x-zFrame[1].x, zFrame[0].y, zFrame[0].width, zFrame[0].height), zFrame[0], 0, 1);
					InitAnimation (1, 0.25f, zFrame[0],  zFrame[1], 0, 1);
					InitAnimation (2, 0.25f, zFrame[1],  zFrame[2], 0, 1);
				}
				break;
			case "select":
				// Choosing position 0 joins as co-player and keeps level as set in Init; any other
				// position sets the race level.
				if (auswahl == 0) {
					// Koop-Spiel: mitspielen
					coplayer = true;
				} else {
					level = auswahl;
				}
				menu = MenuInit(6, 0); // Startzeitpunkt bestimmen
				break;
			case "escape":
				// Returns to the track list positioned on this track, as its 1-based index in
				// streckeSort. If it appears more than once, the last match wins.
				for (int i=1; i<streckeSort.Length; i++) {
					if (streckeSort[i] == strecke) {
						menu = MenuInit(3, i); // Strecken Menu
					}
				}
				break;
			}
		}
		
		// Back
	    if (GrafikMenuExit("Back")) {
			for (int i=1; i<streckeSort.Length; i++) {
				if (streckeSort[i] == strecke) {
					menu = MenuInit(3, i); // Strecken Menu
				}
			}
	    }
	}

	/// <summary>
	/// Opens at the player's own level with one boat per start position and the track's lap count.
	/// gameMode 3 and fairplay true are set, and co-op is cleared.
	/// </summary>
	void MenuRennenStreckeInit() {
		// Menu: Startposition, Einzelspiel
		guiObjectDefaultScroll = true;
		StreckenController streckenController = gameController.strecke[strecke].GetComponent("StreckenController") as StreckenController;
		auswahlAnz = variables.levelMax+1; // mit Koop-Spiel
		auswahl = playerLevel;
		boote = streckenController.startposition.Length; // Anzahl = Anzahl Startpositionen
		runden = streckenController.runden;
		level = playerLevel;
		coplayer = false;
		equalBoats = false;
		computerBoats = true;
		fairplay = true;
		gameMode = 3; // Training
		StreckeWetter();
	}
	
	// Menu Training Ende: Trainingsergebnis
	
	void MenuTrainingEnde() {
		// Same layout as the race result, but nothing is paid. Once the header is shown, mode 2
		// jumps straight to 8, so all four rows appear together, greyed (false) and with zero
		// values.
		StreckenController streckenController = gameController.strecke[variables.strecke].GetComponent("StreckenController") as StreckenController;
		
		// size calculations
		float zGesamt = z512+z64;
		float zZeiger = z64;
		float zZeilenSpalte = z128;
		float zZeile = zZeiger+z16;
		float zSpalte = zZeilenSpalte+z16+z8;
		float zOffY = (screenHeight-4*zZeile-zZeilenSpalte-z8)/2f;
		float zOffX = (screenWidth-zGesamt)/2f;
		Rect zFrame;
		Rect zFrameSchild;
		
		zFrame = new Rect(0, 0, 0, 0);
		zFrameSchild = new Rect(zOffX-z64-z32, zOffY, z512+z256, 4*zZeile+zZeilenSpalte+z8);


		if (animationStatus[1]==2) {
			if (animationMode==1 && !gameSuccess) {
				// Werbung anzeigen
				if (adAvailable == 1) {
					if (GrafikWerbung(new Rect(zFrameSchild.x, zOffY+zSpalte, zFrameSchild.width, 3*zZeile+zZeiger))) {
						AdClick();
					}
				} else if (adAvailable == -1) {
					// Werbung wurde nie angezeigt, Animation ohne Verzögerung starten
					gameSuccess = true;
				}
			} else {
				animationStatus[1] = 0;
				animationInit = true;
				animationMode++;
			}
		}

		if (animationStatus[1]==0) {
			switch (animationMode) {
			case 1:
				// Banner Render-Ende
				InitAnimation (1, 1f, zFrame, zFrame, 0f, 0.1f);
				break;
			case 2:
				// Animation kurzschließen
				animationMode = 8;
				break;
			}
		}

		if (animationMode > 0) {			
			GrafikRennenEnde(new Rect(zFrameSchild.x, zOffY, zFrameSchild.width, zZeilenSpalte), 1, streckenController, "", 0f, 0, true);
		}
		// alle Balken anzeigen und ausgrauen
		if (animationMode > 1) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte, zGesamt, zZeiger), 2, streckenController, "Prize Money", 0f, 0, false);
		}
		if (animationMode > 2) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte+zZeile, zGesamt, zZeiger), 3, streckenController, "Track Record", 0f, 0, false);
		}
		if (animationMode > 3) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte+2*zZeile, zGesamt, zZeiger), 4, streckenController, "Highscore", 0f, 0, false);
		}
		if (animationMode > 4) {
			GrafikRennenEnde(new Rect(zOffX, zOffY+zSpalte+3*zZeile, zGesamt, zZeiger), 5, streckenController, "Level Step", 0, 0, false);
		}

	    if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			// back to menu training course selection
			menu = MenuInit(7, 0);
	    }
	}

	/// <summary>
	/// An ad that can be requested makes mode 1 wait for it. Otherwise gameSuccess true lets the
	/// rows appear at once.
	/// </summary>
	void MenuTrainingEndeInit() {
		Debug.Log ("Training Ende");
		
		guiObjectActPosition = new Vector2((screenWidth-z512)/2f, screenHeight-z32); // Rückgängig-Knopf unten
		
		animationInit = false;
		animationMode = 0;
		InitAnimation (1, 0.1f, new Rect(0,0,0,0), new Rect(0,0,0,0), 0f, 0.1f);
		
		if (AdRequest()) {	
			gameSuccess = false;
		} else {
			// Werbung bleib im Cache -> Animation ohne Verzögerung starten
			gameSuccess = true;
		}
	}
	
	// Training - Auswahl: Strecke wählen

	void MenuTrainingAuswahl() {
		// Practice version of the track carousel. In the league list position 0 is also reachable:
		// the test reads auswahl > 1 || (auswahl > 0 && auswahlOffset == 0), since && binds first.
		// The illegal list still stops at 1.
		StreckenController streckenController;
		string name="";
		
		Rect[] zFrame = new Rect[3];
		
		if (animationStatus[0]>0) {
			// Animationsende
			if (animationStatus[0]==2) {
				for (int i=0; i<3; i++) {
					animationStatus[i] = 0; // alte Animationen löschen
				}
			}
			for (int i=0; i<3; i++) {
				// Animationsablauf festsetzen
				zFrame[i] = animationRectAkt[i];
			}
		} else {
			// Position festlegen
			zFrame[0] = this.zFrame[0]; // links
			zFrame[1] = this.zFrame[1]; // mitte
			zFrame[2] = this.zFrame[2]; // rechts
		}
		
		// Grafik
		if (auswahl > 1 || auswahl > 0 && auswahlOffset == 0) {
			streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset-1]].GetComponent("StreckenController") as StreckenController;
			GrafikStreckenauswahl (zFrame[0], streckenController, true, false);
			if (GuiClickcheck(zFrame[0])) {
				name = "left";
			}
		}
		streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset]].GetComponent("StreckenController") as StreckenController;
		if (GrafikStreckenauswahl (zFrame[1], streckenController, true, true)) {
			name = "select";
		}
		if (auswahl < auswahlAnz) {
			streckenController = gameController.strecke[streckeSort[auswahl+auswahlOffset+1]].GetComponent("StreckenController") as StreckenController;
			GrafikStreckenauswahl (zFrame[2], streckenController, true, false);
			if (GuiClickcheck(zFrame[2])) {
				name = "right";
			}
		}
		// Zusatzknopf illegale Strecken
		if (animationStatus[0] == 0 && auswahl == 0 && auswahlOffset == 0 && GrafikMenuExtrabutton(iconIllegal, 1)) {
			menu = MenuInit(7, streckeAnzLiga+1); // Offset für illegale Strecken
		}

		// Touch-Steuerung
		float tTouch = TouchAreaHorizontal (zFrame[1]);
		if (tTouch > z16) {
			name = "left";
		}
		if (tTouch < -z16) {
			name = "right";
		}
		// Tastatur-Steuerung
		if (animationStatus[0] == 0) {
			if (name == "") {
				name = GuiKeycheck();
			}
			switch (name) {
			case "right":
				if (auswahl < auswahlAnz) {
					Debug.Log ("Key Right");
					auswahl++;
					InitAnimation (0, 0.25f, zFrame[1],  zFrame[0], 0, 1);
					InitAnimation (1, 0.25f, zFrame[2],  zFrame[1], 0, 1);
					InitAnimation (2, 0.25f, new Rect(zFrame[2].x+zFrame[2].x-zFrame[1].x, zFrame[0].y, zFrame[0].width, zFrame[0].height), zFrame[2], 0, 1);
				}
				break;
			case "left":
				if (auswahl > 1 || auswahl > 0 && auswahlOffset == 0) {
					Debug.Log ("Key Left");
					auswahl--;
					InitAnimation (0, 0.25f, new Rect(zFrame[0].x+zFrame[0].x-zFrame[1].x, zFrame[0].y, zFrame[0].width, zFrame[0].height), zFrame[0], 0, 1);
					InitAnimation (1, 0.25f, zFrame[0],  zFrame[1], 0, 1);
					InitAnimation (2, 0.25f, zFrame[1],  zFrame[2], 0, 1);
				}
				break;
			case "select":
				strecke = streckeSort[auswahl+auswahlOffset];
				// Track index 0 goes to MenuInit(1, 2) instead of the track menu.
				if (strecke == 0) {
					menu = MenuInit(1, 2);
				} else {
					menu = MenuInit(8, 0); // Einzelspiel: Streckenmenu
				}
				break;
			case "escape":
				menu = MenuInit(0, 0); // Hauptmenu
				break;
			}
		}
		
		// Back
	    if (GrafikMenuExit("Home")) {
	    	menu = MenuInit(0, 0); // Hauptmenu
	    }
	}
	
	/// <summary>
	/// Like the race Init, but without a badge position. While "TutorialFinished" is 0, the league
	/// list opens at position 0 unless vorauswahl gives a position.
	/// </summary>
	void MenuTrainingAuswahlInit(int vorauswahl) {
		// Menu: Strecke wählen, Training
		guiObjectDefaultScroll = true;
		menuTitle = "Practice";
		// Init
		if (vorauswahl == 0) {
			// legale Strecken festlegen
			auswahlOffset = 0;
		} else if (vorauswahl > streckeAnzLiga) {
			// illegale Strecke vorauswählen, Offset setzen
			auswahlOffset = streckeAnzLiga;
		}
		if (auswahlOffset == 0) {
			// legale Strecken
			auswahlAnz = streckeAnzLiga; // Anzahl Strecken in der Liste festlegen
			int levelStepStrecke = variables.LevelStepStrecke(playerLevel, playerSublevel); // strecke index for player level
			if (levelStepStrecke > 0) {
				// Levelstep möglich -> entsprechende Strecknansicht anzeigen
				for (int i=1; i<streckeSort.Length; i++) {
					if (streckeSort[i] == levelStepStrecke) {
						auswahl = i;
					}
				}
			} else {
				// kein Levelstep möglich -> alle Strecken anzeigen
				auswahl = 1;
			}
			// Tutorial-Modus
			if (PlayerPrefs.GetInt("TutorialFinished", 0) == 0) {
				auswahl = 0;
			}
			if (vorauswahl>0) {
				// vorauswählen
				auswahl = vorauswahl;
			}
		} else {
			// illegale Strecken
			auswahlAnz = streckeAnzIllegal; // Anzahl Strecken in der Liste festlegen
			auswahl = 1;
			if (vorauswahl>0) {
				// vorauswählen
				auswahl = vorauswahl-auswahlOffset;
			}
		}
	}
}
