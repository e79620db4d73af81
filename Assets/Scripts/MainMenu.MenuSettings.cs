/*
 * Runs the settings carousel and the screens it opens: graphics, sound, touch controls and
 * game-controller setup. A chosen option is staged in fields and PlayerPrefs. The quality level is
 * applied only after a confirmation step driven by MenuSettingsGrafikExit. Controller calibration
 * is a frame-by-frame state machine in animationMode and animationInit. It fills controllerKey and
 * saves it to inputController at the end. Each sub-screen returns to menu 21, passing its own
 * position so the carousel reopens on it.
 */
using UnityEngine;

public partial class MainMenu : MonoBehaviour {

	void MenuSettingsAuswahl() {
		string animatedChoice = string.Empty;
		Rect[] zn = new Rect[3];

		// While animationStatus[0] is non-zero, cards use the animated rectangles; status 2 clears
		// all three statuses, but this frame still draws at the animated positions.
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
			GrafikSettingsAuswahl(zn[0], auswahl - 1, false);
			if (GuiClickcheck(zn[0])) animatedChoice = "left";
		}

		// detect button click
		if (GrafikSettingsAuswahl(zn[1], auswahl, true)) animatedChoice = "select";

		if (auswahl < auswahlAnz) {
			GrafikSettingsAuswahl(zn[2], auswahl + 1, false);
			if (GuiClickcheck(zn[2])) animatedChoice = "right";
		}

		// detect touch swipe
		float swipe = TouchAreaHorizontal(zn[1]);
		// A drag beyond z16 on the centre card overrides a click, because it is assigned last.
		if (swipe > z16) animatedChoice = "left";
		if (swipe < -z16) animatedChoice = "right";

		// animation "selection" and keyboard movement
		if (animationStatus[0] == 0) {
			// Keyboard input is read only when idle and when no click or swipe was found this
			// frame.
			if (animatedChoice == string.Empty) animatedChoice = GuiKeycheck();

			// animation for new "selection" on the right side
			if (animatedChoice == "right" && auswahl < auswahlAnz) {
				Debug.Log("Key Right");
				auswahl++;
				// The incoming card starts at 2*zn[2].x - zn[1].x, one slot-step right of slot 2,
				// and slides into it.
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
				// This mirrors the right move: the new left card starts one slot-step left of slot
				// 0.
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

			// selection pressed, menu start option window
			if (animatedChoice == "select") {
				// When the carousel is shortened to three items, the third one opens menu 25
				// instead of 24. For example, auswahl 3 becomes 4, and 4 + 21 = 25.
				if (auswahl >= 3) {
					// compensation for missing menu options / skip menu item
					if (!variables.gameMobile || inputController.controllerAvailable) auswahl++;
				}
				this.menu = MenuInit(auswahl + 21, 0);
			}

			if (animatedChoice == "escape") {
				this.menu = MenuInit(0, 0);
			}
		}

		if (GrafikMenuExit("Home")) {
			this.menu = MenuInit(0, 0);
		}
	}

	void MenuSettingsAuswahlInit(int vorauswahl) {
		guiObjectDefaultScroll = true;
		inputController.InitController();
		menuTitle = "Settings";
		// There are four items by default. On desktop, or when a controller is present, one item
		// is hidden.
		auswahlAnz = 4;
		auswahl = 1;
		
		if (!variables.gameMobile || inputController.controllerAvailable) {
			auswahlAnz--;
			// This keeps return positions aligned with the shortened list: the controller screen
			// returns with 4, which becomes 3 here.
			if (vorauswahl > 3) vorauswahl--;
		}

		if (vorauswahl > 0) {
			auswahl = vorauswahl;
		}
	}

	void MenuSettingsGrafik() {
		// Each case stores a pending quality level in changeQualityLevel and sets
		// "QualityAutomatic" to 1. Case 1 picks level 0 on mobile and 1 elsewhere with details 2.
		// Case 2 picks level 0 with details 0. Case 3 picks the last named quality level with
		// details 2.
		switch (GrafikSettingsGrafik(new Rect(zW1, zH1, z512 + z256, z256 + z64 + z32))) {
		case 1:
			if (variables.gameMobile) {
				changeQualityLevel = 0;
			}
			else {
				changeQualityLevel = 1;
			}
			PlayerPrefs.SetInt("DetailsLevel", 2);
			PlayerPrefs.SetInt("QualityAutomatic", 1);
			break;
		case 2:
			changeQualityLevel = 0;
			PlayerPrefs.SetInt("DetailsLevel", 0);
			PlayerPrefs.SetInt("QualityAutomatic", 1);
			break;
		case 3:
			changeQualityLevel = QualitySettings.names.Length - 1;
			PlayerPrefs.SetInt("DetailsLevel", 2);
			PlayerPrefs.SetInt("QualityAutomatic", 1);
			break;
		} // switch

		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			this.menu = MenuInit(21, 1);
		}
	}

	int MenuSettingsGrafikExit(int newMenu) {
		// A pending resolution is applied only when it differs from the current screen size;
		// InitSize then recomputes layout sizes.
		if (screenWidth != changeResolutionWidth || screenHeight != changeResolutionHeight) {
			Screen.SetResolution(changeResolutionWidth, changeResolutionHeight, true);
		}

		InitSize();

		// A changed quality level is not applied here. The target menu and level are stashed, the
		// pending value is reset to the current level, and menu 37 is returned instead of newMenu.
		// If the level is unchanged, newMenu passes through.
		if (changeQualityLevel != QualitySettings.GetQualityLevel()) {
			changeQualityMenuTemp = newMenu;
			changeQualityLevelTemp = changeQualityLevel;
			changeQualityLevel = QualitySettings.GetQualityLevel();
			return 37;
		}
		else {
			return newMenu;
		}

	}

	void MenuSettingsGrafikAntiAliasing() {
		switch (GrafikAntiAliasing(new Rect((screenWidth - z512) / 2, (screenHeight - z256 - z64) / 2, z512, z256))) {
		case 1:
			// Confirming applies the level stashed by MenuSettingsGrafikExit, with expensive
			// changes such as anti-aliasing included, then continues to the menu that was
			// originally requested.
			changeQualityLevel = changeQualityLevelTemp;
			QualitySettings.SetQualityLevel(changeQualityLevel, true);
			this.menu = MenuInit(changeQualityMenuTemp, 0);
			break;
		}

		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			// Backing out leaves the quality level as it is, because it was never applied.
			this.menu = MenuInit(22, 0);
		}
	}

	void MenuSettingsSound() {
		switch (GrafikSettingsSound(new Rect(zW1, zH1, z512 + z256, z256 + z64 + z32))) {
			case 1:
				// Sounds + Musik
				PlayerPrefs.SetFloat("VolumeMain", 1.0f);
				PlayerPrefs.SetFloat("VolumeMusic", 1.0f);
				PlayerPrefs.SetFloat("VolumeMotor", 1.0f);
				PlayerPrefs.SetInt("SoundActive", 1);
				PlayerPrefs.SetInt("SoundMusic", 1);
				AudioListener.volume = 1.0f;
				break;
			case 2:
				// Sounds
				PlayerPrefs.SetInt("SoundActive", 1);
				// Sound-only mode leaves "SoundMusic" unchanged and restores the listener volume
				// from the stored main volume, defaulting to 1.
				AudioListener.volume = PlayerPrefs.GetFloat("VolumeMain", 1.0f);
				break;
			case 3:
				// Aus
				PlayerPrefs.SetInt("SoundActive", 0);
				AudioListener.volume = 0;
				break;
		}

		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			this.menu = MenuInit(21, 2);
		}
	}

	void MenuSettingsSteuerung() {
		switch (GrafikSettingsSteuerung(new Rect(zW1, zH1, z512 + z256, z256 + z64 + z32))) {
		case 1:
			PlayerPrefs.SetFloat("TouchSensitivity", 1f);
			PlayerPrefs.SetFloat("GyroSensitivity", 1f);
			break;
		case 2:
			// Mode and side are always written together: case 2 sets both to 0 and case 3 sets
			// both to 1.
			PlayerPrefs.SetInt("GyroTouchMode", 0);
			PlayerPrefs.SetInt("TouchSide", 0);
			break;
		case 3:
			PlayerPrefs.SetInt("GyroTouchMode", 1);
			PlayerPrefs.SetInt("TouchSide", 1);
			break;
		}
		
		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			this.menu = MenuInit(21, 3);
		}
	}

	void MenuSettingsController() {
		Rect zn = new Rect(zW1, zH1, z512 + z256, z256 + z64 + z32);
	
		GrafikSettingsController(zn);
		// auswahl is reused here for the button result. Buttons 1 to 3 open menus 26, 27 and 28.
		auswahl = GrafikSettingsControllerButtons(zn, true);
		switch (auswahl) {
		case 1:
			// info
			this.menu = MenuInit(26, 0);
			break;
		case 2:
			// calibrate
			this.menu = MenuInit(27, 0);
			break;
		case 3:
			// reset
			this.menu = MenuInit(28, 0);
			break;
		}

		if (GrafikMenuExit("Back") || GuiKeycheck() == "escape") {
			this.menu = MenuInit(21, 4);
		}
	}

	void MenuSettingsControllerDisplay() {
		string text = string.Empty;
		int axisSign = 0;
		int detectKey = -1;
		Rect zn = new Rect(zW1, zH1, z512 + z256, z256 + z64 + z32);
		Rect zK = new Rect(zn.x + 198 * zoom, zn.y + z64 + z16, z512, z256);

		// Set every frame so that game input stays off while inputs are being tested.
		inputController.controllerOff = true;

		GrafikSettingsController(zn);
		if (GrafikSettingsControllerButtons(zn, false) == 1) {
			this.menu = MenuInit(25, 0);
		}

		// Any axis or button is matched against the key names. A button is checked after the axis
		// and so wins; among several matches the highest index wins. detectKey stays -1 when
		// nothing matches.
		string detectAxis = inputController.DetectAxis(out axisSign);
		if (detectAxis != string.Empty) {
			for (int i = 0; i < inputController.key.Length; i++) {
				if (detectAxis == inputController.key[i]) detectKey = i;
			}
		}
		
		string detectButton = inputController.DetectButton();
		if (detectButton != string.Empty) {
			for (int i = 0; i < inputController.key.Length; i++) {
				if (detectButton == inputController.key[i]) detectKey = i;
			}
		}

		GUI.Label(new Rect(zn.x + z32 + z16, zn.y + z128 + z16, z256, z32), 
			"please press:", textArial16);
		GUI.Label(new Rect(zn.x + z32 + z16, zn.y + z128 + 40*zoom, z256, z32),
			"any button", textArialBold18);
		GUI.Label(new Rect(zn.x + z32 + z16, zn.y + z128 + 60*zoom, z256, z32),
			"or stick", textArialBold18);

		text = GrafikSettingsControllerActivity(zK, detectKey, axisSign, Color.green);

		if (text != string.Empty) {
			GUI.Label(new Rect(zn.x + z512 + z64 + z16, zn.y + z128 + z16, z256, z32), 
				"pressed:", textArial16);
			GUI.Label(new Rect(zn.x + z512 + z64 + z16, zn.y + z128 + 40*zoom, z256, z32),
				text, textArialBold18);
			if (editText != string.Empty) {
				GUI.Label(new Rect(zn.x + z512 + z64 + z32, zn.y + z256 + z16, z256, z32),
					"game action:", textArial16);
				GUI.Label(new Rect(zn.x + z512 + z64 + z32, zn.y + z256 + 40*zoom, z256, z32),
					editText, textArialBold18);
			}
		}

		// Only the escape key leaves, so that controller buttons can be pressed for testing
		// without quitting.
		if (GrafikMenuExit("Back") || inputController.EscapeKeyOnly()) {
			this.menu = MenuInit(25, 0);
		}
	}

	void MenuSettingsControllerDisplayInit() {
		inputController.MaskAxis();
	}

	void MenuSettingsControllerCalibrate() {
		string detect;
		string text = string.Empty;
		int axisSign = 0;

		Rect zn = new Rect(zW1, zH1, z512 + z256, z256 + z64 + z32);
		Rect zK = new Rect(zn.x + 198 * zoom, zn.y + z64 + z16, z512, z256);

		inputController.controllerOff = true;

		GrafikSettingsController(zn);
		if (GrafikSettingsControllerButtons(zn, false) == 1) {
			this.menu = MenuInit(25, 0);
		}

		// Each step first waits with a red marker (animationInit false) until an input is seen and
		// stores it in its slot. It then shows green and advances only after all input is
		// released. This stops one held stick or button from filling the next step too. Steps 1 to
		// 5 record axes into slots 0 to 4, step 6 records the throttle, and steps 7 to 12 record
		// buttons into slots 11 to 16. Slots 7 to 10 stay empty.
		switch (animationMode) {
			case 1: // left stick left middle right
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 0, -1, Color.green);

					if (inputController.DetectAxis(out axisSign) == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 0, -1, Color.red);

					detect = inputController.DetectAxis(out axisSign);
					if (detect != string.Empty) {
						controllerKey[0] = detect;
						animationInit = true;
					}
				}
				break;

			case 2: // left stick up middle down
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 1, -1, Color.green);

					if (inputController.DetectAxis(out axisSign) == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 1, -1, Color.red);

					detect = inputController.DetectAxis(out axisSign);
					if (detect != string.Empty) {
						controllerKey[1] = detect;
						animationInit = true;
					}
				}
				break;

			case 3: // right stick left middle right
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 2, -1, Color.green);

					if (inputController.DetectAxis(out axisSign) == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 2, -1, Color.red);
					
					detect = inputController.DetectAxis(out axisSign);
					if (detect != string.Empty) {
						controllerKey[2] = detect;
						animationInit = true;
					}
				}
				break;

			case 4: // right stick up middle down
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 3, -1, Color.green);

					if (inputController.DetectAxis(out axisSign) == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 3, -1, Color.red);

					detect = inputController.DetectAxis(out axisSign);
					if (detect != string.Empty) {
						controllerKey[3] = detect;
						animationInit = true;
					}
				}
				break;

			case 5: // global sensitivity
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 4, -1, Color.green);

					if (inputController.DetectAxis(out axisSign) == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 4, -1, Color.red);

					detect = inputController.DetectAxis(out axisSign);
					if (detect != string.Empty) {
						controllerKey[4] = detect;
						animationInit = true;
					}
				}
				break;

			case 6: // throttle
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 5, 1, Color.green);

					if (inputController.DetectAxis(out axisSign) == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 5, 1, Color.red);

					detect = inputController.DetectAxis(out axisSign);
					if (detect != string.Empty) {
						// The throttle goes to slot 5 when the detected axis sign is 1, and to
						// slot 6 for any other sign.
						if (axisSign == 1) {
							// nicht gespiegelt => Differential 1
							controllerKey[5] = detect;
						}
						else {
							// gespiegelt => Differential 2
							controllerKey[6] = detect;
						}
						animationInit = true;
					}
				}
				break;

			case 7: // trick
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 11, 0, Color.green);

					if (inputController.DetectButton() == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 11, 0, Color.red);

					detect = inputController.DetectButton();
					if (detect != string.Empty) {
						controllerKey[11] = detect;
						animationInit = true;
					}
				}
				break;

			case 8: // accelerate
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 12, 0, Color.green);

					if (inputController.DetectButton() == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 12, 0, Color.red);
					
					detect = inputController.DetectButton();
					if (detect != string.Empty) {
						controllerKey[12] = detect;
						animationInit = true;
					}
				}
				break;

			case 9: // jump
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 13, 0, Color.green);

					if (inputController.DetectButton() == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 13, 0, Color.red);
					
					detect = inputController.DetectButton();
					if (detect != string.Empty) {
						controllerKey[13] = detect;
						animationInit = true;
					}
				}
				break;

			case 10: // brake
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 14, 0, Color.green);

					if (inputController.DetectButton() == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 14, 0, Color.red);

					detect = inputController.DetectButton();
					if (detect != string.Empty) {
						controllerKey[14] = detect;
						animationInit = true;
					}
				}
				break;

			case 11: // pause
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 15, 0, Color.green);

					if (inputController.DetectButton() == string.Empty) {
						animationMode++;
						animationInit = false;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 15, 0, Color.red);

					detect = inputController.DetectButton();
					if (detect != string.Empty) {
						controllerKey[15] = detect;
						animationInit = true;
					}
				}
				break;

			case 12: // special
				if (animationInit) {
					text = GrafikSettingsControllerActivity(zK, 16, 0, Color.green);

					if (inputController.DetectButton() == string.Empty) {
						animationInit = false;
						animationMode++;
					}
				}
				else {
					text = GrafikSettingsControllerActivity(zK, 16, 0, Color.red);

					detect = inputController.DetectButton();
					if (detect != string.Empty) {
						controllerKey[16] = detect;
						animationInit = true;
					}
				}
				break;

			case 13: // ende
				// The recorded array replaces the controller's key array and is saved for the
				// current controller. The next frame's step 14 then leaves to menu 25.
				inputController.key = controllerKey;
				inputController.JoystickConfigurationSave(inputController.controller);
				animationMode++;
				break;

			case 14:
				this.menu = MenuInit(25, 0);
				break;
		} // switch

		// Prompts are drawn only during the recording steps 1 to 12.
		if (animationMode < 13) {

			if (animationInit) {
				GUI.Label(new Rect(zn.x + z512 + z64 + z16, zn.y + z128 + z16, z256, z32), 
					"pressed:", textArial16);
				GUI.Label(new Rect(zn.x + z512 + z64 + z16, zn.y + z128 + 40*zoom, z256, z32),
					text, textArialBold18);
			}
			else {
				GUI.Label(new Rect(zn.x + z32 + z16, zn.y + z128 + z16, z256, z32), 
					"please press:", textArial16);
				GUI.Label(new Rect(zn.x + z32 + z16, zn.y + z128 + 40*zoom, z256, z32),
					text, textArialBold18);
			}
		}

		if (GrafikMenuExit("Back") || inputController.EscapeKeyOnly()) {
			this.menu = MenuInit(25, 0);
		}
	}

	void MenuSettingsControllerCalibrateInit() {
		// Calibration starts at step 1 in the waiting state.
		animationMode = 1; // start
		animationInit = false;
		inputController.MaskAxis();

		// A fresh array, the same length as the controller's keys, with every entry empty, so
		// unrecorded slots stay empty.
		controllerKey = new string[inputController.key.Length];
		for (int i = 0; i < controllerKey.Length; i++) {
			controllerKey[i] = string.Empty;
		}
	}

	void MenuSettingsControllerReset() {
		// The reset happens in MenuSettingsControllerResetInit; this screen only returns at once
		// to menu 25.
		this.menu = MenuInit(25, 0);
	}

	void MenuSettingsControllerResetInit() {
		inputController.JoystickConfigurationRemove(inputController.controller);
	}

}
