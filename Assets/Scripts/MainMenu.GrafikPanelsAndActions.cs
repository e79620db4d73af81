/*
 * Draws the main menu's immediate-mode GUI panels and runs the actions behind them: highscore
 * tables, the rating, bonus, license, update, delete and anti-aliasing dialogs, money and bar
 * displays, sliders, the sound graphic and the ad banner, plus the track preview camera, workshop
 * balancing, shop orders and track scene swapping. The panel methods redraw everything on each GUI
 * pass. Those that return int give 1 only in the pass where their button is pressed and 0
 * otherwise. Shared text styles and GUI.color are changed for single labels and then set back to
 * UpperLeft alignment and white, so later drawing starts from those defaults. The workshop methods
 * edit the shared configPref array and save it through UserProfile(0) after every change.
 */
using UnityEngine;
using System;

public partial class MainMenu : MonoBehaviour {

	/// <summary>
	/// Picks a table by auswahl: 1 is the world ranking, 2 the world track records and 3 the local
	/// track records. For the two downloaded lists, status 1 draws the rows and status 2 shows a
	/// network error. Any other status draws only the header. For an auswahl outside 1 to 3, titel,
	/// beschreibung and anzahl stay empty.
	/// </summary>
	void GrafikHighscoreListe (Rect frame, int auswahl, bool center) {
		float y;
		// Row height is a sixteenth of this sum. If z256, z64 and z16 hold 256, 64 and 16, that is
		// 336/16 = 21 per row.
		float abstand=(z256+z64+z16)/16;
		string titel="";
		string beschreibung="";
		string anzahl="";
		// With the same values the list is 352 high, so about 16.8 rows fit before scrolling.
		Rect liste=new Rect(frame.x+z16,frame.y+z64+z8,frame.width-z32,z256+z64+z32);
		GuiBoxBlur (new Rect(frame.x,frame.y,frame.width,z256+z128+z64), 0);

		switch(auswahl) {
			case 1: // World Ranking
			titel="World Ranking";
			beschreibung="best drivers by sum of personal highscores";
			if (downloadStatusHighscoreList==1) {
				anzahl=downloadHighscoreList.Length+" drivers";
				GUI.Box(liste,"");
				// Content height is rows times row height plus z16 padding. For 16 rows: 16*21+16
				// = 352.
				float groesse=downloadHighscoreList.Length*abstand+z16;
				// When the two heights only differ by a fraction, the content is set to exactly
				// the view height, so a sub-pixel overshoot adds no scrollbar.
				if (Mathf.Round(liste.height)==Mathf.Round(groesse)) {
					groesse=liste.height; // scrollbar, falls passt
				}
				// The touch drag offset is added before the scroll view and subtracted after it,
				// so the stored position leaves out a drag still in progress. When the touch ends,
				// the branch below folds the offset into the stored position and clears it. Only
				// this list scrolls by touch.
				scrollPositionHighscoreList=GUI.BeginScrollView(liste,scrollPositionHighscoreList+touchRelative,new Rect(0,0,liste.width-z16-z8,groesse))-touchRelative;
				if (inputController.TouchActive()) {
					touchRelative=TouchArea(liste);
				}
				else if (touchRelative!=Vector2.zero) {
					scrollPositionHighscoreList=scrollPositionHighscoreList+touchRelative;
					touchRelative=Vector2.zero;
				}
				int platz=0;
				for (int a=0; a<downloadHighscoreList.Length; a++) {
					y=z8+a*abstand;
					// platz always equals a+1, the 1-based rank shown in front of each row.
					platz++;

					GUI.DrawTexture(new Rect(z64,y+4*zoom,z16,11*zoom),flagIcon[downloadHighscoreList[a].flag]);
					// The row whose rank matches downloadRanking is drawn green. GUI.color goes
					// back to white at the end of every row, so the tint never reaches the next
					// entry.
					if (downloadRanking==a+1) {
						GUI.color=Color.green;
					}

					// Right alignment is set only for the rank number and undone at once, because
					// the name label that follows uses left-aligned styles.
					textArialBold18.alignment=TextAnchor.UpperRight;
					GUI.Label(new Rect(z8,y,z32,z16),platz+".",textArialBold18);
					textArialBold18.alignment=TextAnchor.UpperLeft;

					GUI.Label(new Rect(z64+z32,y,z256,z16),downloadHighscoreList[a].namePlayer,textArial18);
					GUI.Label(new Rect(z256+z64+z32,y,z256,z16),"Level "+downloadHighscoreList[a].playerLevel,textArial16);
					textArial16.alignment=TextAnchor.UpperRight;

					textArialBold18.alignment=TextAnchor.UpperRight;
					// Picks singular or plural, so a count of 1 reads "1 highscore".
					if (downloadHighscoreList[a].highscores==1) {
						GUI.Label(new Rect(z512-z64,y,z128,z16),downloadHighscoreList[a].highscores+" highscore",textArial16);
					}
					else {
						GUI.Label(new Rect(z512-z64,y,z128,z16),downloadHighscoreList[a].highscores+" highscores",textArial16);
					}
					GUI.Label(new Rect(z512+z128,y,z64,z16),TimeToString(downloadHighscoreList[a].time),textArialBold18);

					// Both styles go back to left alignment before the next row, which sets them
					// again as it needs.
					textArialBold18.alignment=TextAnchor.UpperLeft;
					textArial16.alignment=TextAnchor.UpperLeft;
					GUI.color=Color.white;
				}
				GUI.EndScrollView();
			}
			else if (downloadStatusHighscoreList==2) {
				textArial18.alignment=TextAnchor.MiddleCenter;
				GUI.Label(frame,"Network Error, please check your network connection.",textArial18);
				textArial18.alignment=TextAnchor.UpperLeft;
			}
			break;
		case 2: // World Track Records
			titel="World Track Records";
			beschreibung="best race time ever of each track";
			if (downloadStatusHighscoreTrack==1) {
				anzahl=downloadHighscoreTrack.Length+" tracks";
				GUI.Box(liste,"");
				float groesse=downloadHighscoreTrack.Length*abstand+z16;
				if (Mathf.Round(liste.height)==Mathf.Round(groesse)) {
					groesse=liste.height; // scrollbar, falls passt
				}
				scrollPositionHighscoreTrack=GUI.BeginScrollView(liste,scrollPositionHighscoreTrack,new Rect(0,0,liste.width-z16-z8,groesse));
				for (int a=0; a<downloadHighscoreTrack.Length; a++) {
					y=z8+a*abstand;

					// Track numbers are 1-based, so track 1 uses streckeMini[0].
					GUI.DrawTexture(new Rect(z16,y+1*zoom,18*zoom,18*zoom),streckeMini[downloadHighscoreTrack[a].track-1]);

					GUI.Label(new Rect(z16+z32,y,z128,z16),downloadHighscoreTrack[a].nameTrack,textArialBold18);
					GUI.DrawTexture(new Rect(z256+z32+z16,y+4*zoom,z16,11*zoom),flagIcon[downloadHighscoreTrack[a].flag]);
					GUI.Label(new Rect(z256+z64+z16,y,z256,z16),downloadHighscoreTrack[a].namePlayer,textArial18);
					GUI.Label(new Rect(z512+z32,y,z256,z16),"Level "+downloadHighscoreTrack[a].playerLevel,textArial16);
					textArialBold18.alignment=TextAnchor.UpperRight;
					GUI.Label(new Rect(z512+z128+z16,y,z64,z16),TimeToString(downloadHighscoreTrack[a].time),textArialBold18);
					textArialBold18.alignment=TextAnchor.UpperLeft;
				}
				GUI.EndScrollView();
			}
			else if (downloadStatusHighscoreTrack==2) {
				textArial18.alignment=TextAnchor.MiddleCenter;
				GUI.Label(frame,"Network Error, please check your network connection.",textArial18);
				textArial18.alignment=TextAnchor.UpperLeft;
			}
			break;
		case 3: // Local Track Records
			titel="Local Track Records";
			beschreibung="best local race time of each track";
			// The local list comes from highscoreTrack and has no download status, so it is always
			// drawn.
			anzahl=highscoreTrack.Length+" tracks";
			GUI.Box(liste,"");
			float hoehe=highscoreTrack.Length*abstand+z16;
			if (Mathf.Round(liste.height)==Mathf.Round(hoehe)) {
				hoehe=liste.height; // scrollbar, falls passt
			}
			scrollPositionHighscoreLocal=GUI.BeginScrollView(liste,scrollPositionHighscoreLocal,new Rect(0,0,liste.width-z16-z8,hoehe));
			for (int a=0; a<highscoreTrack.Length; a++) {
				y=z8+a*abstand;

				GUI.DrawTexture(new Rect(z16,y+1*zoom,18*zoom,18*zoom),streckeMini[highscoreTrack[a].track-1]);

				GUI.Label(new Rect(z16+z32,y,z128,z16),highscoreTrack[a].nameTrack,textArialBold18);
				// Only tracks with a recorded time above zero show the flag, holder, level and
				// time. Tracks never driven show just the icon and name.
				if (highscoreTrack[a].time>0) {
					GUI.DrawTexture(new Rect(z256+z32+z16,y+4*zoom,z16,11*zoom),flagIcon[highscoreTrack[a].flag]);
					GUI.Label(new Rect(z256+z64+z16,y,z256,z16),highscoreTrack[a].namePlayer,textArial18);
					GUI.Label(new Rect(z512+z32,y,z256,z16),"Level "+highscoreTrack[a].playerLevel,textArial16);
					textArialBold18.alignment=TextAnchor.UpperRight;
					GUI.Label(new Rect(z512+z128+z16,y,z64,z16),TimeToString(highscoreTrack[a].time),textArialBold18);
					textArialBold18.alignment=TextAnchor.UpperLeft;
				}
			}
			GUI.EndScrollView();
			break;
		} // auswahl

		// Title and description share a row: the title uses its own style's alignment, while the
		// description and count are right-aligned across the same width.
		textArial16.alignment=TextAnchor.UpperRight;
		textArialBold14.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16,frame.y+z8,frame.width-z32,z64),titel,textArialBold30);
		GUI.Label(new Rect(frame.x+z16,frame.y+12*zoom,frame.width-z32,z64),beschreibung,textArial16);
		GUI.Label(new Rect(frame.x+z16,frame.y+z32+z8,frame.width-z32,z64),anzahl,textArialBold14);
		textArialBold14.alignment=TextAnchor.UpperLeft;
		textArial16.alignment=TextAnchor.UpperLeft;

		// The extra scroll button is drawn only for the centred panel.
		if (center) {
			GuiScrollButton(frame);
		}
	}



	/// <summary>
	/// status picks the footer. 2 shows a plain "Send" box that cannot be pressed. 3 shows the
	/// confirmation text with a tick. Any other value, 4 with a retry notice, offers a Send button
	/// only once editText is not empty. Returns 1 in the pass where Send is pressed.
	/// </summary>
	int GrafikMessageBewertung (Rect frame, int status) {
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256+z64+z32),0);
		GuiBoxBlur(new Rect(frame.x,frame.y+z256+z128,frame.width,z64),1);

		textArial16.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16,frame.y+z8,frame.width-z32,z64),"Rating",textArialBold30);
		GUI.Label(new Rect(frame.x+z16,frame.y+12*zoom,frame.width-z32,z64),"free bonus coins for your rating",textArial16);
		textArial16.alignment=TextAnchor.UpperLeft;

		GUI.Label(new Rect(frame.x+z16+z8,frame.y+z128+z32,z512,z128),textMessageBewertung.text,textArial16);
		// Five star icons, 36*zoom apart.
		for (int a=0; a<5; a++) {
			GUI.DrawTexture(new Rect(frame.x+z32+z16+a*36*zoom,frame.y+z64+z16,z32,z32),stern);
		}
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256,frame.y+z128+z8,z256,z128),shopImage[3]);

		textArial18.alignment=TextAnchor.MiddleLeft;
		textArialBold18.alignment=TextAnchor.MiddleLeft;
		GUI.Label(new Rect(frame.x+z32,frame.y+z256+z32-7*zoom,z256,z32),"app store username",textArialBold18);
		editText=GuiTextField(new Rect(frame.x+z128+z64+z32,frame.y+z256+z32-7*zoom,z256,z32),editText,64,false,false);
		textArialBold18.alignment=TextAnchor.UpperLeft;
		textArial18.alignment=TextAnchor.UpperLeft;

		if (status==2) {
			GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16,frame.y+396*zoom,z128+z32,z32+z8),"Send");
		}
		else if (status==3) {
			GUI.Label(new Rect(frame.x+z32,frame.y+408*zoom,z512+z32,z32),"Your free bonus will be send to you when your rating has been confirmed.",textArial16);
			GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16,frame.y+396*zoom,z128+z32,z32+z8),"");
			GUI.DrawTexture(new Rect(frame.x+frame.width-z64-z32-z8,frame.y+402*zoom,28*zoom,28*zoom),tick);
		}
		else {
			if (status==4) {
				GUI.Label(new Rect(frame.x+z32+z16,frame.y+408*zoom,z512,z32),"Your rating message could not be send. Please try again:",textArial16);
			}
			if (editText.Length>0) {
				if (GuiPushButton(new Rect(frame.x+frame.width-z128-z32-z16,frame.y+396*zoom,z128+z32,z32+z8),"Send")) {
					return 1;
				}
			}
			else {
				GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16,frame.y+396*zoom,z128+z32,z32+z8),"Send");
			}
		}
		return 0;
	}



	/// <summary>
	/// Static panel with text and image only; it has no button and no return value.
	/// </summary>
	void GrafikMessageRaceFinishedBonus (Rect frame) {
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256+z64+z32),0);

		textArial16.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16,frame.y+z8,frame.width-z32,z64),"Race Finished Bonus",textArialBold30);
		GUI.Label(new Rect(frame.x+z16,frame.y+12*zoom,frame.width-z32,z64),"free bonus coins every day",textArial16);
		textArial16.alignment=TextAnchor.UpperLeft;

		GUI.Label(new Rect(frame.x+z16+z8,frame.y+z128+z32,z512,z128),textMessageRaceFinishedBonus.text,textArial16);
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256,frame.y+z128+z8,z256,z128),shopImage[3]);
	}



	/// <summary>
	/// Returns 1 when the Shop button is pressed, else 0. The width of restzeit in the bold style
	/// is measured first, so the waiting-time caption can sit just left of the number.
	/// </summary>
	int GrafikLeagueLicense (Rect frame, int level, int restzeit) {
		Vector2 groesse=textArialBold22.CalcSize(new GUIContent(restzeit.ToString()));
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256+z64+z32),0);
		GuiBoxBlur(new Rect(frame.x,frame.y+z256+z128,frame.width,z64),1);

		textArial16.alignment=TextAnchor.UpperRight;
		textArialBold22.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16,frame.y+z8,frame.width-z32,z64),shopTitel[0],textArialBold30);
		GUI.Label(new Rect(frame.x+z16,frame.y+12*zoom,frame.width-z32,z64),"required license for all levels",textArial16);
		// A z512-wide box, right-aligned, whose right edge is 28*zoom plus the measured number
		// width in from the frame's right edge.
		GUI.Label(new Rect(frame.x+frame.width-28*zoom-groesse.x-z512,frame.y+z256+z128+24*zoom,z512,z32),"alternative waiting time:",textArial16);
		textArial16.alignment=TextAnchor.UpperLeft;

		GUI.Label(new Rect(frame.x+z16+z8,frame.y+z64+z32,z512-z32,z128),textLeagueLicense.text,textArial16);
		// The rich-text color tag tints only the number.
		GUI.Label(new Rect(frame.x+frame.width-z256-z16,frame.y+z256+z128+19*zoom,z256,z32),"<color=lime>"+restzeit+"</color>",textArialBold22);
		textArialBold22.alignment=TextAnchor.UpperLeft;
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256,frame.y+z128,z256,z128),shopImage[0]);
		if (GuiPushButton(new Rect(frame.x+z16,frame.y+396*zoom,z128+z32,z32+z8),"Shop")) {
			return 1;
		}
		return 0;
	}



	/// <summary>
	/// The feature text is measured with wrapping at breite, and its box is centred vertically in
	/// the frame, shifted down by z8.
	/// </summary>
	void GrafikUpdate (Rect frame, float version, string features) {
		float breite=z256+z64;
		float hoehe=textArial18.CalcHeight(new GUIContent(features),breite);
		Rect liste=new Rect(frame.x+z16+z8,frame.y+(frame.height-hoehe)/2+z8,breite,hoehe);

		GuiBoxBlur(frame,0);

		textArial16.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16,frame.y+z8,frame.width-z32,z64),"Update Available",textArialBold30);
		// "#0.00" always prints two decimals and at least one integer digit, so 1.5 shows as
		// "Version 1.50".
		GUI.Label(new Rect(frame.x+z16,frame.y+12*zoom,frame.width-z32,z64),"Version "+version.ToString("#0.00"),textArial16);
		textArial16.alignment=TextAnchor.UpperLeft;

		GUI.Label(liste,features,textArial18);
		GUI.Label(new Rect(frame.x+z16+z8,frame.y+z256-36*zoom,frame.width-z64,z64),"Please update your game version",textArialBold18);
		GUI.color=Color.green;
		GUI.DrawTexture(new Rect(frame.x+z256+z128,frame.y+z64+z32,z64+z32,z64+z32),updatelogo);
		GUI.color=Color.white;
	}



	/// <summary>
	/// Confirmation dialog for deleting the named profile. Returns 1 when Delete is pressed.
	/// </summary>
	int GrafikDelete (Rect frame, string profile) {
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256-z32),0);
		GuiBoxBlur(new Rect(frame.x,frame.y+z256,frame.width,z64),1);

		textArial16.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16,frame.y+z8,frame.width-z32,z64),"Delete Profile",textArialBold30);
		GUI.Label(new Rect(frame.x+z16,frame.y+12*zoom,frame.width-z32,z64),profile,textArial16);
		textArial16.alignment=TextAnchor.UpperLeft;

		GUI.Label(new Rect(frame.x+z16+z8,frame.y+z256-68*zoom,frame.width-z64,z64),"Do you like to delete this profile?",textArialBold18);
		GUI.color=Color.red;
		GUI.DrawTexture(new Rect(frame.x+z256+z128,frame.y+z64,z64+z32,z64+z32),questionlogo);
		GUI.color=Color.white;

		if (GuiPushButton(new Rect(frame.x+frame.width-z16-z128-z32,frame.y+268*zoom,z128+z32,z32+z8),"Delete")) {
			return 1;
		}
		return 0;
	}



	/// <summary>
	/// Confirmation dialog before changing the anti-aliasing level. Returns 1 when Change is
	/// pressed.
	/// </summary>
	int GrafikAntiAliasing (Rect frame) {
		GuiBoxBlur(new Rect(frame.x,frame.y,frame.width,z256-z32),0);
		GuiBoxBlur(new Rect(frame.x,frame.y+z256,frame.width,z64),1);

		textArial16.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16,frame.y+z8,frame.width-z32,z64),"Anti Aliasing",textArialBold30);
		textArial16.alignment=TextAnchor.UpperLeft;

		GUI.Label(new Rect(frame.x+z16+z8,frame.y+z64+z16,frame.width-z64,z128),"At some Android devices,\nchanging the Anti Aliasing level\nmay need a restart of the game.",textArial18);

		GUI.Label(new Rect(frame.x+z16+z8,frame.y+z256-68*zoom,frame.width-z64,z64),"Do you like to change Anti Aliasing level?",textArialBold18);
		GUI.color=Color.red;
		GUI.DrawTexture(new Rect(frame.x+z256+z128,frame.y+z64,z64+z32,z64+z32),questionlogo);
		GUI.color=Color.white;

		if (GuiPushButton(new Rect(frame.x+frame.width-z16-z128-z32,frame.y+268*zoom,z128+z32,z32+z8),"Change")) {
			return 1;
		}
		return 0;
	}



	/// <summary>
	/// Shows the amount right-aligned in gold, leaving z32 at the right for the coin icon.
	/// </summary>
	void GrafikMoney (Rect frame, int money) {
		textArialBold22.alignment=TextAnchor.UpperRight;
		GUI.color=new Color(1,0.8235f,0,1);
		GUI.Label(new Rect(frame.x,frame.y+3*zoom,frame.width-z32,z32),money.ToString(),textArialBold22);
		GUI.color=Color.white;
		GUI.DrawTexture(new Rect(frame.x+frame.width-24*zoom,frame.y+5*zoom,20*zoom,20*zoom),muenze);
		textArialBold22.alignment=TextAnchor.UpperLeft;
	}



	/// <summary>
	/// Draws the unlit bar, then a lit bar over it, cut to anteil/gesamt of the width. When gesamt
	/// is zero or less, the bar is drawn fully lit instead of dividing.
	/// </summary>
	void GrafikLichtbalken (Rect frame, float gesamt, float anteil) {
		float prozent=1;
		if (gesamt>0) {
			prozent=anteil/gesamt;
		}
		GUI.DrawTexture(frame,greenLEDoff);
		GUI.DrawTexture(new Rect(frame.x,frame.y,frame.width*prozent,frame.height),greenLEDon);
	}



	/// <summary>
	/// When regler is true it returns the slider's new value in 0 to gesamt. Otherwise it draws a
	/// read-only bar and returns 0, so callers can use the return only in slider mode.
	/// </summary>
	float GrafikLichtregler (Rect frame, float gesamt, float anteil, string titel, string value, bool regler) {
		GUI.Label(new Rect(frame.x,frame.y,z128,z32),titel,textArialBold18);
		GUI.Label(new Rect(frame.x+frame.width-z128,frame.y+28*zoom,z128,z32),value,textArial16);
		if (regler) {
			return GuiHorizontalSlider(new Rect(frame.x+z8,frame.y+34*zoom-z8,frame.width-160*zoom,24*zoom),anteil,0,gesamt);
		}
		else {
			GrafikLichtbalken(new Rect(frame.x+z8,frame.y+34*zoom,frame.width-160*zoom,z8),gesamt,anteil);
			return 0;
		}
	}



	/// <summary>
	/// Same behaviour as GrafikLichtregler, laid out on one row: a right-aligned title in a
	/// 164*zoom column, the control from 188*zoom and the value at the right.
	/// </summary>
	float GrafikLichtregler2 (Rect frame, float gesamt, float anteil, string titel, string value, bool regler) {
		textArialBold18.alignment=TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x,frame.y,164*zoom,z32),titel,textArialBold18);
		GUI.Label(new Rect(frame.x+frame.width-z128,frame.y+2*zoom,z128,z32),value,textArial16);
		textArialBold18.alignment=TextAnchor.UpperLeft;
		if (regler) {
			return GuiHorizontalSlider(new Rect(frame.x+188*zoom,frame.y,frame.width-336*zoom,24*zoom),anteil,0,gesamt);
		}
		else {
			GrafikLichtbalken(new Rect(frame.x+188*zoom,frame.y+z8,frame.width-336*zoom,z8),gesamt,anteil);
			return 0;
		}
	}



	void GrafikSound (Rect frame, float volumeMain, int soundActive) {
		// One level picture per 30 volume steps: volume 100 gives 3.33, rounded to 3, which shows
		// soundpic[2]. Below 15 no level picture is drawn.
		int balken=(int)Mathf.Round(volumeMain/30);
		if (soundActive==0) {
			balken=0;
		}
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16+z64,frame.y+z64+z8,z64,z128),speaker);
		if (balken>0) {
			GUI.DrawTexture(new Rect(frame.x+frame.width-z128-z16,frame.y+z64+z8,z64,z128),soundpic[balken-1]);
		}
		// The diagram's height grows with volume and is centred on frame.y+z256+z8. At volume 100
		// and zoom 1 it is 128 high, reaching 64 above and below that point. With sound off the
		// height is 0.
		float hoehe=volumeMain*1.28f*zoom;
		if (soundActive==0) {
			hoehe=0;
		}
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16,frame.y+z256+z8-hoehe/2,z256,hoehe),soundDiagram);
	}



	/// <summary>
	/// The banner rectangle comes from AdFrame fitted inside the frame less a z16 margin. The
	/// blurred backdrop reaches z16 past it on every side. Returns GuiBanner's result.
	/// </summary>
	bool GrafikWerbung (Rect frame) {
		Rect banner=AdFrame(new Rect(frame.x+z16,frame.y+z16,frame.width-z32,frame.height-z32),adFrame);
		GuiBoxBlur(new Rect(banner.x-z16,banner.y-z16,banner.width+z32,banner.height+z32),0);
		return GuiBanner(banner,adImage);
	}



	/// <summary>
	/// Builds the track preview: a frame overlay, a camera placed at (1000,100,0) away from the
	/// origin, and the selected track prefab at the origin. The camera plays the animation that the
	/// track's controller names. CameraOff destroys all three objects through the fields set here.
	/// </summary>
	void CameraOn() {
		cameraFrameObject=Instantiate(cameraFramePrefab,new Vector3(0.5f,1,0),Quaternion.identity) as GameObject;
		cameraFrameObject.GetComponent<GUITexture>().pixelInset=cameraFrameRect;
		cameraObject=Instantiate(cameraPrefab,new Vector3(1000,100,0),Quaternion.identity) as GameObject;
		cameraObject.camera.rect=cameraRect;
		cameraOn=true;

		streckeVorschau=Instantiate(gameController.strecke[strecke],new Vector3(0,0,0),Quaternion.identity) as GameObject;
		StreckenController scriptStrecke=streckeVorschau.GetComponent<StreckenController>();
		cameraObject.animation.Play(scriptStrecke.animation);
	}



	void CameraOff() {
		Destroy(cameraObject);
		Destroy(cameraFrameObject);
		Destroy(streckeVorschau);
		cameraOn=false;
	}



	/// <summary>
	/// Every configPref entry stays within 0 to 1. In upgrade mode nr rises by value, and only the
	/// part above 1 is spread to the other entries. For 0.8 plus 0.3, nr becomes 1 and 0.1 goes to
	/// the others. Otherwise value is first limited so nr stays within 0 to 1, and the others move
	/// by -value so the sum stays the same.
	/// </summary>
	void WerkstattBalance(int nr, float value, bool upgrade) {
		if (upgrade) {
			if (configPref[nr]+value>1) {
				value=value-(1-configPref[nr]);
				configPref[nr]=1;
				WerkstattConfigSplit(nr,value);
			}
			else {
				configPref[nr]=configPref[nr]+value;
			}
		}
		else {
			if (value>0 && configPref[nr]+value>1) {
				value=1-configPref[nr];
			}
			else if (value<0 && configPref[nr]+value<0) {
				value=-configPref[nr];
			}
			configPref[nr]=configPref[nr]+value;
			// The split returns what the other entries could not absorb, with the same sign as
			// -value. Adding it back to nr keeps the sum fixed. Raising nr by 0.2 when the others
			// hold only 0.1 in total gives a rest of -0.1, so nr rises by only 0.1.
			configPref[nr]=configPref[nr]+WerkstattConfigSplit(nr,-value);
		}

		// Every change is saved to profile 0 straight away.
		UserProfile user=new UserProfile(0);
		user.SaveConfiguration(configPref);
	}



	/// <summary>
	/// Spreads value over all entries except nr. A positive value is shared in proportion to each
	/// entry's headroom (1 - x), a negative one in proportion to each entry's current value, so no
	/// entry leaves 0 to 1. Returns the part that could not be placed, or 0.
	/// </summary>
	float WerkstattConfigSplit(int nr, float value) {
		float available=0;
		float rest=0;
		if (value>0) {
			for (int a=0; a<configPref.Length; a++) {
				if (a!=nr) {
					// Others at 0.5 and 0.9 give available = 0.5+0.1 = 0.6. For value 0.2 they
					// gain 0.1667 and 0.0333, ending at 0.6667 and 0.9333.
					available=available+(1-configPref[a]);
				}
			}
			if (available<value) {
				rest=value-available;
				value=value-rest;
			}
			// With available 0 nothing moves, and the whole value is returned as rest, so there is
			// no division by zero.
			if (available>0) {
				for (int a=0; a<configPref.Length; a++) {
					if (a!=nr) {
						configPref[a]=configPref[a]+((1-configPref[a])*value/available);
					}
				}
			}
		}
		else if (value<0) {
			for (int a=0; a<configPref.Length; a++) {
				if (a!=nr) {
					available=available+configPref[a];
				}
			}
			// Others at 0.3 and 0.1 against -0.6 give available 0.4, rest -0.2 and value -0.4.
			// Both entries end at 0, and -0.2 is returned.
			if (available<-value) {
				rest=value+available;
				value=value-rest;
			}
			if (available>0) {
				for (int a=0; a<configPref.Length; a++) {
					if (a!=nr) {
						configPref[a]=configPref[a]-(configPref[a]*-value/available);
					}
				}
			}
		}
		return rest;
	}



	/// <summary>
	/// Sets every entry to the mean, so the sum stays the same: 0.2, 0.4 and 0.9 each become 0.5.
	/// </summary>
	void WerkstattSetEqual() {
		float summe=0;
		for (int a=0; a<configPref.Length; a++) {
			summe=summe+configPref[a];
		}
		float allequal=summe/configPref.Length;
		for (int a=0; a<configPref.Length; a++) {
			configPref[a]=allequal;
		}

		UserProfile user=new UserProfile(0);
		user.SaveConfiguration(configPref);
	}



	/// <summary>
	/// Maps each configLevel, starting at 1, onto 0 to 1, with configCost.Length-1 as the top
	/// level. With six costs, level 1 gives 0, level 3 gives 0.5 and level 5 gives 1.
	/// </summary>
	void WerkstattSetUpgrade() {
		int max=configCost.Length-1;
		for (int a=0; a<configPref.Length; a++) {
			configPref[a]=(configLevel[a]-1f)/(max-1f);
		}

		UserProfile user=new UserProfile(0);
		user.SaveConfiguration(configPref);
	}



	/// <summary>
	/// Starts the online order coroutine with the product's cost and title, then grants the product
	/// locally in the same call. The grant does not depend on the coroutine's outcome. Returns true
	/// only for products 0 and 5, which include the league license. Any other number starts the
	/// coroutine but grants nothing.
	/// </summary>
	bool ShopOrder(int product) {
		// Freebie counts are read from this profile and saved back increased.
		UserProfile userTemp=new UserProfile(0);
        StartCoroutine (OnlineShopOrder(product,shopCost[product],shopTitel[product]));

		switch(product) {
			case 0: // Driving License 24h
				userTemp.SaveLeagueLicense(1);
				variables.InitLicense();
				audioDing.Play();
				return true;

			case 1: // Freebie
				userTemp.SaveWerkstattFreebies(userTemp.werkstattFreebies+1);
				audioDing.Play();
				return false;

			case 2: // 3 Freebies
				userTemp.SaveWerkstattFreebies(userTemp.werkstattFreebies+3);
				audioDing.Play();
				return false;

			case 3: // 5000 Coins
				playerMoney=playerMoney+5000;
				userTemp.SaveMoney(playerMoney);
				audioCoinShort.Play();
				return false;

			case 4: // 10000 Coins
				playerMoney=playerMoney+10000;
				userTemp.SaveMoney(playerMoney);
				audioCoinShort.Play();
				return false;

			case 5: // Pro Pack
				playerMoney=playerMoney+10000;
				userTemp.SaveMoney(playerMoney);
				userTemp.SaveWerkstattFreebies(userTemp.werkstattFreebies+3);
				userTemp.SaveLeagueLicense(1);
				variables.InitLicense();
				audioDing.Play();
				return true;

			case 6: // 1000 Coins
				playerMoney=playerMoney+1000;
				userTemp.SaveMoney(playerMoney);
				audioCoinShort.Play();
				return false;
		}

		return false;
	}



	/// <summary>
	/// Records the chosen product and resets the order state, then switches the menu to the online
	/// order screen.
	/// </summary>
	void ShopFreeProduct(int product) {
		shopOrderProduct=product;
		shopOrderStartbutton=0;
		shopOrderStatus=1;
		downloadStatusShop=2;
		menu=30; // shop online order
	}



	/// <summary>
	/// The variables.shopDiscount flag makes the halving happen only once. The formula keeps ".99"
	/// endings: 1.99 becomes 2.00/2-0.01 = 0.99, and 4.99 becomes 2.49. Free products stay at 0.
	/// </summary>
	void ShopDiscount() {
		if (!variables.shopDiscount) {
			variables.shopDiscount=true;
			for (int a=0; a<shopCost.Length; a++) {
				if (shopCost[a]>0) {
					shopCost[a]=(shopCost[a]+0.01f)/2-0.01f;
				}
			}
		}
	}



	/// <summary>
	/// Removal must come first, so the old environment is gone before the new one is instantiated.
	/// </summary>
	void StreckeVorschau() {
		StreckeRemove();
		StreckeLoad();
	}



	/// <summary>
	/// Destroys the first object tagged Strecke and the first tagged Environment, then every object
	/// tagged Terrain, and finally clears the lightmaps.
	/// </summary>
	void StreckeRemove() {
		GameObject terrain;
		 
		GameObject streckeObject=GameObject.FindWithTag("Strecke");
		GameObject environment=GameObject.FindWithTag("Environment");
		if (streckeObject) {
			Destroy(streckeObject);
		}
		if (environment) {
			Destroy(environment);
		}

		bool ende=false;
		do {
			terrain=GameObject.FindWithTag("Terrain");
			if (terrain) {
				// Destroy only takes effect at the end of the frame. Without untagging first,
				// FindWithTag would keep returning the same terrain and the loop would never end.
				terrain.tag="Untagged";
				Destroy(terrain);
			}
			else {
				ende=true;
			}
		}
		while (!ende);

		LightmapSettings.lightmaps=new LightmapData[0];
	}



	/// <summary>
	/// Instantiates at the origin the environment prefab named by the selected track's controller,
	/// using the same strecke index as CameraOn.
	/// </summary>
	void StreckeLoad() {
		StreckenController streckenController=gameController.strecke[strecke].GetComponent<StreckenController>();
		GameObject prefab=streckenController.environment;
		Instantiate(prefab,Vector3.zero,Quaternion.identity);
	}
}
