/*
 * Draws menu buttons, sliders and banners with immediate-mode GUI and lets mouse, touch and a
 * directional controller drive the same controls. As each control is drawn it stores its centre,
 * offset by guiObjectGroupSum, and a type at index guiObjectAnz, and takes that index as its
 * control name, so GuiInputController can pick a neighbour by direction and focus it by name.
 * guiObjectActPosition ties these together: hover during Repaint writes it, the controller maps it
 * back to an index, and buttons compare against it to accept a controller select. Touch and banner
 * clicks use latch flags so that one press fires once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class MainMenu : MonoBehaviour {
	 
	 //***** FUKTIONEN IN GUI *****  
	private bool GuiScrollPushButton(Rect frame, Rect button, string text) {
		// The registration order sets the index, and the control's name is that slot number, which
		// GUI.FocusControl in GuiInputController uses to focus it.
		GUI.SetNextControlName(guiObjectAnz.ToString());
		guiObject[guiObjectAnz] = new Vector2(frame.x + (frame.width/2), frame.y + (frame.height/2)) + guiObjectGroupSum;
		// Type 2 keeps left/right controller input on this control, because GuiInputController
		// only moves sideways away from type 1 controls.
		guiObjectType[guiObjectAnz] = 2;
		guiObjectAnz++;
		
		// One-shot request: act is set to -1, so the controller falls back to the default and then
		// searches for this stored position, which makes this control the focused one.
		if (guiObjectDefaultScroll) {
			guiObjectAct = -1;
			guiObjectActPosition = guiObject[guiObjectAnz -1];
			guiObjectDefaultScroll = false;
		}
		
		// Hover is only read during Repaint, so the control under the mouse pointer becomes the
		// controller focus.
		if (Event.current.type == EventType.Repaint && frame.Contains(Event.current.mousePosition)) {
			guiObjectActPosition = guiObject[guiObjectAnz -1];
		}
		
		// It fires in three cases: a mouse click unless touchControlBlock is set, a controller
		// select while this control holds focus, or a new touch on the button rect.
		if (GUI.Button(button, text) && !touchControlBlock) {
			return true;
		}
		if (guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz -1]) {
			return true;
		}
		if (TouchClick(button)) {
			return true;
		}
		return false;
	}
	
	private float GuiHorizontalSlider(Rect frame, float wert, float start, float end) {
		GUI.SetNextControlName(guiObjectAnz.ToString());
		guiObject[guiObjectAnz] = new Vector2(frame.x + (frame.width/2), frame.y + (frame.height/2)) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 2;
		guiObjectAnz++;
		
		if (Event.current.type == EventType.Repaint && frame.Contains(Event.current.mousePosition)) {
			guiObjectActPosition = guiObject[guiObjectAnz -1];
		}
		wert = GUI.HorizontalSlider(frame, wert, start, end);
		// Left/right keys act after the mouse slider and are clamped, so a right press at 9.6 in
		// the range 0 to 10 gives 10.
		if (guiObjectActPosition == guiObject[guiObjectAnz -1]) {
			string keyboard = GuiKeycheck();
			if (keyboard == "right") {
				return Mathf.Clamp(wert +1, start, end);
			}
			if (keyboard == "left") {
				return Mathf.Clamp(wert -1, start, end);
			}
		}
		return wert;
	}
	
	private bool GuiBanner(Rect frame, Texture texture) {
		GUI.DrawTexture(frame, texture);
		// bannerClick latches after a hit and stays set while the click or touch goes on, so a
		// held press returns true only on its first frame.
		if (bannerClick) {
			bannerClick = GuiClickcheck(frame) || TouchClick(frame);
			return false;
		} else if (GuiClickcheck(frame) || TouchClick(frame)) {
			bannerClick = true;
			return true;
		}
		return false;
	}


	//***** ARBEITSFUNKTIONEN *****  
	private void GuiInputController() {
		int act = -1;
		bool actChange = false;
		// An out-of-range index, for example after fewer controls were drawn, falls back to
		// guiObjectDefault.
		if (guiObjectAct < 0 || guiObjectAct >= guiObjectAnz) {
			guiObjectAct = guiObjectDefault;
		}
		
		// When the remembered position no longer matches that slot's centre, the last control with
		// that centre is used, or guiObjectDefault if there is none.
		if (guiObjectActPosition != guiObject[guiObjectAct]) {
			guiObjectAct = guiObjectDefault;
			for (int i = 0; i < guiObjectAnz; i++) {
				if (guiObject[i] == guiObjectActPosition) {
					guiObjectAct = i;
				}
			}
			guiObjectActPosition = guiObject[guiObjectAct];
		}
		
		float moveX = inputController.MenuX();
		float moveY = inputController.MenuY();
		
		// Among controls strictly to the right, the smallest vertical offset wins, and a candidate
		// on the current pick's row replaces it if it is nearer in x. The x input must outweigh
		// the y input.
		if (moveX > 0 && moveX > Mathf.Abs(moveY) && guiObjectType[guiObjectAct] == 1) {
			actChange = true;
			if (!guiObjectChange) {
				for (int i = 0; i < guiObjectAnz; i++) {
					if (guiObject[i].x > guiObject[guiObjectAct].x) {
						if (act < 0) {
							act = i;
						} else if (Mathf.Abs(guiObject[i].y - guiObject[guiObjectAct].y) < Mathf.Abs(guiObject[act].y - guiObject[guiObjectAct].y)) {
							act = i;
						} else if (guiObject[i].y == guiObject[act].y && guiObject[i].x < guiObject[act].x) {
							act = i;
						}
					
					}
				}
			}
		}
		if (moveX < 0 && moveX < -Mathf.Abs(moveY) && guiObjectType[guiObjectAct] == 1) {
			actChange = true;
			if (!guiObjectChange) {
				for (int i = 0; i < guiObjectAnz; i++) {
					if (guiObject[i].x < guiObject[guiObjectAct].x) {
						if (act < 0) {
							act = i;
						} else if (Mathf.Abs(guiObject[i].y - guiObject[guiObjectAct].y) < Mathf.Abs(guiObject[act].y - guiObject[guiObjectAct].y)) {
							act = i;
						} else if (guiObject[i].y == guiObject[act].y && guiObject[i].x > guiObject[act].x) {
							act = i;
						}
					}
				}
			}
		}
		// GUI y grows downward, so a positive MenuY searches the controls above. This search
		// minimises the horizontal offset and prefers the nearer y within the same column.
		if (moveY > 0 && moveY > Mathf.Abs(moveX)) {
			actChange = true;
			if (!guiObjectChange) {
				for (int i = 0; i < guiObjectAnz; i++) {
					if (guiObject[i].y < guiObject[guiObjectAct].y) {
						if (act < 0) {
							act = i;
						} else if (Mathf.Abs(guiObject[i].x - guiObject[guiObjectAct].x) < Mathf.Abs(guiObject[act].x - guiObject[guiObjectAct].x)) {
							act = i;
						} else if (guiObject[i].x == guiObject[act].x && guiObject[i].y > guiObject[act].y) {
							act = i;
						}
					}
				}
			}
		}
		if (moveY < 0 && moveY < -Mathf.Abs(moveX)) {
			actChange = true;
			if (!guiObjectChange) {
				for (int i = 0; i < guiObjectAnz; i++) {
					if (guiObject[i].y > guiObject[guiObjectAct].y) {
						if (act < 0) {
							act = i;
						} else if (Mathf.Abs(guiObject[i].x - guiObject[guiObjectAct].x) < Mathf.Abs(guiObject[act].x - guiObject[guiObjectAct].x)) {
							act = i;
						} else if (guiObject[i].x == guiObject[act].x && guiObject[i].y < guiObject[act].y) {
							act = i;
						}
					}
				}
			}
		}
		// guiObjectChange latches after any move or select. A held direction therefore moves focus
		// only once, and a held select sets guiObjectButtonPressed only on its first frame.
		// Neutral input clears both.
		if (actChange) {
			if (act >= 0) {
				guiObjectAct = act;
				guiObjectActPosition = guiObject[guiObjectAct];
			}
			guiObjectChange = true;
		} else if (inputController.Select()) {
			guiObjectButtonPressed = !guiObjectChange;
			guiObjectChange = true;
		} else {
			guiObjectButtonPressed = false;
			guiObjectChange = false;
		}
		GUI.FocusControl(guiObjectAct.ToString());
	}
	
	// Wechsel von Zoom
	private void GuiZoomSwitch() {
		float xFactor, yFactor, factor1, factor2;
		Rect pos = new Rect (0, 0, 0, 0);
		
		// factor1 fits the zoom size to the screen and factor2 fits a fixed 784 by 464 size, each
		// taking the smaller axis ratio; a 1568 by 1000 screen gives factor2 = min(2, 2.16) = 2.
		xFactor = (float)screenWidth / variables.zoomScreenWidth;
		yFactor = (float)screenHeight / variables.zoomScreenHeight;

		if (xFactor < yFactor) {
			factor1 = xFactor;
		} else {
			factor1 = yFactor;
		}

		xFactor = screenWidth / 784f;
		yFactor = screenHeight / 464f;
		if (xFactor < yFactor) {
			factor2 = xFactor;
		} else {
			factor2 = yFactor;
		}
		
		// Mode 0 passes factor1 then factor2 and becomes 3, while mode 1 passes them swapped and
		// becomes 2; any other mode is left unchanged.
		if (zoomMode == 0) {
			InitAnimation(3, 0.1f, pos, pos, factor1, factor2);
			zoomMode = 3;
		} else if (zoomMode == 1) {
			InitAnimation(3, 0.1f, pos, pos, factor2, factor1);
			zoomMode = 2;
		}
	}
	
	// Reset von Zoom
	private void GuiZoomReset() {
		if (zoomMode > 0) {
			zoomMode = 0;
			InitSize();
		}
	}
	
	
	
	//***** SONSTIGE FUNKTIONEN *****  
	private bool XmlParser(string text, string gruppe, string element, out string inhalt) {
		// This is a plain substring search: the first <gruppe> and </gruppe> bound the search, and
		// the first element pair inside gives the text. For example, "<a><b>x</b></a>" with a and
		// b yields "x"; on false, inhalt stays empty.
		inhalt = string.Empty;
		
		int indexGroupStart = text.IndexOf("<"+gruppe+">");
		int indexGroupFinish = text.IndexOf("</"+gruppe+">");
		if (indexGroupStart >= 0 && indexGroupFinish > indexGroupStart) {
			int indexElementStart = text.IndexOf("<"+element+">", indexGroupStart+gruppe.Length+2, indexGroupFinish-indexGroupStart-gruppe.Length-2);
			int indexElementFinish = text.IndexOf("</"+element+">", indexGroupStart+gruppe.Length+2, indexGroupFinish-indexGroupStart-gruppe.Length-2);
			if (indexElementStart >= 0 && indexElementFinish > indexElementStart) {
				inhalt = text.Substring(indexElementStart+element.Length+2, indexElementFinish-indexElementStart-element.Length-2);
				return true;
			}
		}
		return false;
	}
	
	private bool TouchClick(Rect frame) {
		// Moves the GUI rect, whose origin is top-left, into Screen coordinates with a bottom-left
		// origin before the touch test.
		frame.y = Screen.height - frame.y - frame.height;
		// touchClick stays latched until no touch is active, so one touch reports true only once.
		if (touchClick) {
			touchClick = inputController.TouchActive();
			return false;
		} else if (inputController.TouchClick(frame)) {
			touchClick = true;
			return true;
		}
		return false;
	}
	
	private Vector2 TouchArea(Rect frame) {
		frame.y = Screen.height - frame.y - frame.height;
		return inputController.TouchMove(frame);		
	}
	
	private float TouchAreaHorizontal(Rect frame) {
		Vector2 touchArea = TouchArea(frame);
		// Returns the x movement only when it outweighs the y movement, otherwise 0.
		if (Mathf.Abs(touchArea.x) > Mathf.Abs(touchArea.y)) {
			return touchArea.x;
		}
		return 0f;
	}
	
	
	
	//***** NETZWERKFUNKTIONEN *****  
	void OnMasterServerEvent(MasterServerEvent masterServerEvent) {	
		if (masterServerEvent == MasterServerEvent.RegistrationSucceeded) {
			Debug.Log("Server registrated Event: "+ networkController.networkMembers.ToString() +" players");
		} else if (masterServerEvent == MasterServerEvent.HostListReceived) {
			// A received host list clears the error state and the networkHostList flag.
			networkHostConnectionError = 0;
			networkHostList = false;
		} else {
			Debug.Log("MasterServer Event");
		}
	}
	
	void OnFailedToConnectToMasterServer(NetworkConnectionError error) {
		Debug.Log("Failed to connect to MasterServer");
        networkHostConnectionError = 1;
	}
	
	void NetworkClose() {
		networkController.NetworkClose();
		gameController.BoatAllDelete();
	}
	
	private void NetworkMasterServerPoll() {
		if (menu == 13) {
			MasterServer.ClearHostList();
			MasterServer.RequestHostList(networkController.networkGameKennung);
			// Doubling before each Invoke gives waits of 2, 4, 8 and so on times the starting
			// value. The chain ends once menu leaves 13, and Invoke looks the method up by this
			// name string.
			networkHostPolltime = networkHostPolltime * 2f;
			Invoke("NetworkMasterServerPoll", networkHostPolltime);
		}
	}
}
