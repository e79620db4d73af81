/*
 * Runs the in-race HUD: it scales a fixed layout to the current screen, fills speed, race time,
 * highscore gaps, the ranking list and a radar each frame, and draws the start lights, money
 * messages and the exit, camera and replay buttons. Start finds the controllers by tag, takes the
 * waypoint arrays and calls InitSize; Update calls InitSize again whenever the screen size
 * changes. OnGUI rebuilds a small registry of button anchor points on every pass, and
 * GuiInputController then uses it to move focus with directional input. The HUD reads
 * GameController state and clears its ranking change flags. Replay, screenshot and movie capture
 * share replayCapture, which hides the replay buttons while a frame is being saved.
 */
using UnityEngine;
using System.Collections;

public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// These four references are filled in Start by finding a tagged object; a lookup that fails
	/// only writes a log line.
	/// </summary>
	private GameController gameController;
	private StreckenController streckenController;
	private InputController inputController;
	private Variables variables;
	
	public GameObject rotatorPrefab;
	private GameObject rotatorObject;
	
	public GameObject[] radarBoat;
	public GameObject radarCamera;
	public GameObject radarNavigation;
	public GameObject radar;
	/// <summary>
	/// Normalized viewport rectangle for the radar camera, worked out from a pixel square in
	/// InitSize.
	/// </summary>
	private Rect radarCameraRect;
	
	public GUISkin guiSkin;
	public GUIStyle styleTime;
	public GUIStyle styleInfo;
	public GUIStyle styleRanking;
	public GUIText textSpeed;
	public GUIText textSpeedKmh;
	public GUIText textTime;
	public GUIText textInfo;
	public GUIText textHighscore;
	public GUIText textRankingName;
	public GUIText textRankingTime;
	public GUITexture boxSpeed;
	public GUITexture boxTime;
	public GUITexture boxInfo;
	public GUITexture boxRanking;
	public GUITexture[] dotRanking;
	public GUITexture boxRadar;
	public GUITexture muenze;
	public Texture ampelEin;
	public Texture ampelAus;
	public Texture cameraPlayer;
	public Texture cameraTop;
	public Texture cameraSide;
	public Texture replayPlay;
	public Texture replayStop;
	public Texture replayPause;
	public Texture replaySlow;
	public Texture replayRight;
	public Texture replayLeft;
	public Texture replayPhoto;
	public Texture replayMovie;
	public Texture replayRotate;
	
	/// <summary>
	/// The smaller of the two axis ratios, so the layout keeps its proportions and fits both
	/// dimensions; zoomY alone sets the vertical position of the start lights.
	/// </summary>
	private float zoom;
	private float zoomX;
	private float zoomY;
	/// <summary>
	/// Screen size at the last layout; Update compares it with Screen.width and Screen.height to
	/// detect a resize.
	/// </summary>
	private int screenWidth;
	private int screenHeight;
	
	/// <summary>
	/// Per-pass button registry, with one slot per button drawn in the current OnGUI pass; more
	/// than 20 buttons in one pass would index past the arrays.
	/// </summary>
	private int[] guiObjectType = new int[20];		//Typen: 0=default, 1=button
	/// <summary>
	/// Anchor of each button: the bottom-center point in GUI coordinates, plus the offset of any
	/// enclosing group.
	/// </summary>
	private Vector2[] guiObject = new Vector2[20];
	/// <summary>
	/// Reset to 0 at the start of each OnGUI pass that draws buttons, so indices are only valid
	/// within one pass.
	/// </summary>
	private int guiObjectAnz;		//Anzahl der aktiven Schaltflächen
	private int guiObjectDefault;
	/// <summary>
	/// Stack of group origins, at most two deep, with their running sum kept in guiObjectGroupSum.
	/// </summary>
	private int guiObjectGroupAnz;
	private Vector2[] guiObjectGroup = new Vector2[2];
	private Vector2 guiObjectGroupSum = new Vector2(0, 0);
	/// <summary>
	/// Latch that lets a held direction or select input act only once until the input returns to
	/// neutral.
	/// </summary>
	private bool guiObjectChange;
	/// <summary>
	/// Set for one pass when select is pressed; on the next pass the button whose anchor equals
	/// guiObjectActPosition reports a click.
	/// </summary>
	private bool guiObjectButtonPressed;
	/// <summary>
	/// Focus is remembered by anchor position rather than index, because indices are rebuilt on
	/// every pass.
	/// </summary>
	private Vector2 guiObjectActPosition = new Vector2(0, 0);
	private int guiObjectAct = -1;
	
	/// <summary>
	/// True while a touch that already triggered a button is still held. touchControlBlock copies
	/// it at the start of a pass, so GUI.Button clicks are ignored for that touch.
	/// </summary>
	private bool touchClick;
	private bool touchControlBlock;
	
	/// <summary>
	/// Start-light state. An ampelTimer of 0 means the lights are shown at full opacity; any other
	/// value is the Time.time at which the fade-out ends.
	/// </summary>
	private bool ampelActive;
	private bool[] ampelRot = new bool[3];
	private float ampelTimer;
	
	private bool continueActive;
	
	private bool cameraActive;
	private bool[] cameraView = new bool[3];
	
	private bool cameraRotator;
	
	/// <summary>
	/// Gap and gap text for each ranking row, allocated in GuiRankingActive; row 0 stays at 0.
	/// </summary>
	private float[] rankingTime;
	private string[] rankingTimeText;
	
	private Rect frameExit;
	private Rect frameCamera;
	private Rect frameReplay;
	private Rect frameContinue;
	/// <summary>
	/// 0 hides the exit bar; values 1 to 4 choose both its label and the GameController call made
	/// on click.
	/// </summary>
	private int exitMode;
	private string exitText;

	/// <summary>
	/// Holds only one level: each MessageText or MessageTextTime call overwrites it with the text
	/// that was shown before.
	/// </summary>
	private string messageTextBackup;
	/// <summary>
	/// State for the counting-up money messages; the values are read every frame by
	/// StartgebuehrUpdate and TagesbonusUpdate.
	/// </summary>
	private bool startgebuehrActive;
	private float startgebuehrTime;
	private int startgebuehrAmmount;
	private bool tagesbonusActive;
	private float tagesbonusTime;
	private int tagesbonusDay;
	private int tagesbonusAmmount;
	/// <summary>
	/// Whether the coin icon belongs to the message currently shown; GuiMessageActive toggles the
	/// coin only while this is set.
	/// </summary>
	private bool muenzeActive;
	
	/// <summary>
	/// Index of the waypoint pair the radar arrow currently aims at. It is kept between frames and
	/// set back to 0 by NavigationssteuerungReset.
	/// </summary>
	private int aktDot;
	/// <summary>
	/// Look-ahead time in seconds for blending toward the next gate; a value of 0 or below turns
	/// the blending off.
	/// </summary>
	public float vorausschau;
	
	private bool replayActive;
	/// <summary>
	/// While true, the replay buttons are not drawn, so they stay out of saved images.
	/// </summary>
	private bool replayCapture;
	private bool movieActive;
	private int movieFramerate = 30;
	/// <summary>
	/// Number of the next movie frame, used in the PNG file name.
	/// </summary>
	private int movieFrame;
	
	/// <summary>
	/// Waypoint data in the x/z plane: each entry is a gate line from dotLeft to dotRight, and
	/// dotMakro holds a code for each entry. For codes 1 and 2, the x of a dotLeft entry holds a
	/// target index.
	/// </summary>
	private int[] dotMakro;
	private Vector2[] dotLeft;
	private Vector2[] dotRight;
	


	/// <summary>
	/// The lookups must come before InitSize, because InitSize calls InitRanking, which reads
	/// gameController and variables.
	/// </summary>
	void Start()
	{
		GameObject script = GameObject.FindWithTag("GameController");
		if (script != null)
		 gameController = script.GetComponent<GameController>();
		if (gameController == null)
		 Debug.Log("Cannot find 'GameController' script");
		
		script = GameObject.FindWithTag("InputController");
		if (script != null)
		 inputController = script.GetComponent<InputController>();
		if (inputController == null)
		 Debug.Log("Cannot find 'InputController' script");
		
		script = GameObject.FindWithTag("Variables");
		if (script != null)
		 variables = script.GetComponent<Variables>();
		if (variables == null)
		 Debug.Log("Cannot find 'Variables' script");
		
		script = GameObject.FindWithTag("Strecke");
		if (script != null)
		 streckenController = script.GetComponent<StreckenController>();
		if (streckenController == null)
		 Debug.Log("Cannot find 'StreckenController' script");
		
		// Waypoint arrays read by Navigationssteuerung and DotDistance for the radar heading.
		dotMakro = streckenController.dotMakro;
		dotLeft = streckenController.dotLeft;
		dotRight = streckenController.dotRight;
		
		
		InitSize();
	}



	/// <summary>
	/// Lays out every HUD element from reference sizes multiplied by zoom. For example, with
	/// reference values of 1024x768 on a 1920x1080 screen, zoomX is 1.875 and zoomY is 1.406, so
	/// zoom is 1.406, and a 17-point font becomes round(23.9) = 24.
	/// </summary>
	void InitSize()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		zoomX = (float)screenWidth / variables.zoomScreenWidth;
		zoomY = (float)screenHeight / variables.zoomScreenHeight;
		if (zoomX < zoomY)
		 zoom = zoomX;
		else
		 zoom = zoomY;
		
		guiSkin.box.fontSize = (int)Mathf.Round(17 * zoom);
		guiSkin.button.fontSize = (int)Mathf.Round(17 * zoom);
		

		
		int styleTimeFont = (int)Mathf.Round(24 * zoom);
		styleTime.fontSize = styleTimeFont;
		// The height of one rendered line is measured so that rows and boxes can be stacked in
		// whole lines whatever the font size.
		float styleTimeHeight = styleTime.CalcHeight(new GUIContent("Zeile"), 200 * zoom);
		
		int styleRankingFont = (int)Mathf.Round(20 * zoom);
		styleRanking.fontSize = styleRankingFont;
		float styleRankingHeight = styleRanking.CalcHeight(new GUIContent("Zeile"), 200 * zoom);
		
		int styleInfoFont = (int)Mathf.Round(36 * zoom);
		styleInfo.fontSize = styleInfoFont;
		textInfo.fontSize = styleInfoFont;
		
		textSpeed.fontSize = (int)(72 * zoom);
		textSpeedKmh.fontSize = (int)(18 * zoom);
		// pixelOffset and pixelInset are screen pixels relative to each object's anchor position,
		// with y pointing up, so negative y values move elements downward.
		textSpeed.pixelOffset = new Vector2(30 * zoom, -10 * zoom);
		textSpeedKmh.pixelOffset = new Vector2(44 * zoom, -75 * zoom);
		boxSpeed.pixelInset = new Rect(-70 * zoom, -78 * zoom, 160 * zoom, 62 * zoom);
		
		textTime.fontSize = styleTimeFont;
		textTime.pixelOffset = new Vector2(-230 * zoom, -14 * zoom);
		
		textHighscore.fontSize = styleRankingFont;
		// Puts the two highscore lines at the bottom of the three-line time box: the box runs down
		// 3 time lines from 14*zoom below the anchor, and this text starts 2 ranking lines above
		// that bottom edge.
		textHighscore.pixelOffset = new Vector2(-230 * zoom, -12 * zoom - styleTimeHeight * 3 + styleRankingHeight * 2);
		// Placeholder for the two lines: the gap to the top time on the first line and the gap to
		// the player's own best on the second.
		textHighscore.text = "-" + "\n" + "-";
		boxTime.pixelInset = new Rect(-318 * zoom, -styleTimeHeight * 3 - 14 * zoom, 94 * zoom, styleTimeHeight * 3);
		
		textRankingName.fontSize = styleRankingFont;
		textRankingTime.fontSize = styleRankingFont;
		textRankingName.pixelOffset = new Vector2(20 * zoom, -16 * zoom);
		textRankingTime.pixelOffset = new Vector2(285 * zoom, -16 * zoom);
		// One status dot per ranking row, each one line height lower than the one before.
		for(int i = 0; i < dotRanking.Length; i++)
		 dotRanking[i].pixelInset = new Rect(294 * zoom, -35.5f * zoom  - styleRankingHeight * i, 16 * zoom, 16 * zoom);
		InitRanking();

		InitInfobox();
		
		// A 192*zoom pixel square set 16*zoom from the right edge and 14*zoom from the top;
		// Camera.rect counts from the bottom-left, hence screenHeight - 206*zoom. At zoom 1 on
		// 1024x768 this gives (816, 562, 192, 192), normalized to (0.797, 0.732, 0.1875, 0.25).
		Rect cameraScreenRect = new Rect(screenWidth - 208 * zoom, screenHeight - 206 * zoom, 192 * zoom, 192 * zoom);
		float cameraScreenX = cameraScreenRect.x / screenWidth;
		float cameraScreenY = cameraScreenRect.y / screenHeight;
		float cameraScreenWidth = cameraScreenRect.width / screenWidth;
		float cameraScreenHeight = cameraScreenRect.height / screenHeight;
		radarCameraRect = new Rect(cameraScreenX, cameraScreenY, cameraScreenWidth, cameraScreenHeight);
		radarCamera.camera.rect = radarCameraRect;
		// Uses the same -208 and -206 offsets as the camera square, so the box frames the radar
		// view.
		boxRadar.pixelInset = new Rect(-208 * zoom, -206 * zoom, cameraScreenRect.width, cameraScreenRect.height);
		
		
		// These frames are in GUI coordinates, with the origin at the top-left: the exit bar is
		// centered at the bottom edge, the camera row sits 192*zoom above the bottom, the replay
		// bar 8*zoom below the top, and the continue button at mid-height.
		frameExit = new Rect((screenWidth - 512 * zoom) / 2, screenHeight - 32 * zoom, 512 * zoom, 32 * zoom);
		frameCamera = new Rect((screenWidth - 384 * zoom) / 2, screenHeight - 192 * zoom, 384 * zoom, 64 * zoom);
		frameReplay = new Rect((screenWidth - 408 * zoom) / 2, 8 * zoom, 408 * zoom, 48 * zoom);
		frameContinue = new Rect((screenWidth - 64 * zoom) / 2, screenHeight / 2f, 64 * zoom, 64 * zoom);		
	}



	/// <summary>
	/// The ranking box grows downward from 14*zoom below its anchor, by one line per entry plus
	/// 4*zoom. Names are shortened in place; calling this again leaves them unchanged, since a
	/// shortened name already fits the 184*zoom limit.
	/// </summary>
	void InitRanking()
	{
		float styleRankingHeight = styleRanking.CalcHeight(new GUIContent("Zeile"), 200 * zoom);
		float boxRankingHeight = styleRankingHeight * gameController.rennenRanking.Length + 4 * zoom;
		boxRanking.pixelInset = new Rect(14 * zoom, -boxRankingHeight - 14 * zoom, 300 * zoom, boxRankingHeight);

		for (int i = 0; i < gameController.rennenRanking.Length; i++)
		 gameController.boatPlayerName[i] = StringCut(gameController.boatPlayerName[i], 184 * zoom, styleRanking);
	}



	/// <summary>
	/// Fits the message box around the text measured with styleInfo: 10*zoom of padding on each
	/// side, 4*zoom below the center line and 6*zoom above it.
	/// </summary>
	void InitInfobox()
	{
		Vector2 textsize = styleInfo.CalcSize(new GUIContent(textInfo.text));
		boxInfo.pixelInset = new Rect(-textsize.x / 2 - 10 * zoom, - textsize.y / 2 - 4 * zoom, textsize.x + 20 * zoom, textsize.y + 10 * zoom);
	}



	/// <summary>
	/// OnGUI can run several times per frame, once for each GUI event. Each pass that draws buttons
	/// rebuilds the registry from zero and ends with GuiInputController.
	/// </summary>
	void OnGUI()
	{
		if (ampelActive)
		{
			// Fades over 3 seconds: after AmpelClear sets the end time to now+3, alpha is (end -
			// now)/3, so it is 0.5 after 1.5 s.
			if (ampelTimer > 0) GUI.color = new Color(1, 1, 1, Mathf.Clamp((ampelTimer - Time.time) / 3, 0, 1));
			
			for(int i = 0; i < 3; i++)
			{
				// Three 64*zoom lights placed 128*zoom apart, with centers at -128, 0 and +128
				// times zoom from the screen center.
				Rect framePic = new Rect(screenWidth / 2f + i * 128 * zoom - 160 * zoom, 160 * zoomY, 64 * zoom, 64 * zoom);
				if (ampelRot[i])
				 GUI.DrawTexture(framePic, ampelEin);
				else
				 GUI.DrawTexture(framePic, ampelAus);
			}
			
			// The color is reset so later GUI draws are not faded, and the lights switch off once
			// the fade time has passed.
			if (ampelTimer > 0)
			{
				GUI.color = Color.white;
				if (ampelTimer <= Time.time)
				 ampelActive = false;
			}			
		}
		
		if (replayActive)
		{
			if (!replayCapture)
			{
				GUI.skin = guiSkin;
				guiObjectAnz = 0;
				// Snapshot for this pass: while an earlier touch is still held, mouse-style clicks
				// on the buttons below are ignored.
				touchControlBlock = touchClick;

				if (variables.gameAdmin)
				{
					// These admin buttons use frameReplay.y as their x, which places them 8*zoom
					// from the left edge, level with the top margin.
					if (GuiPushPicButton(new Rect(frameReplay.y, frameReplay.y, 48 * zoom, frameReplay.height), replayPhoto))
					 StartCoroutine(CaptureScreenshot());
					if (GuiPushPicButton(new Rect(frameReplay.y + 72 * zoom, frameReplay.y, 48 * zoom, frameReplay.height), replayMovie))
					 CaptureMovieStart();
					if (GuiPushPicButton(new Rect(frameReplay.y + 144 * zoom, frameReplay.y, 48 * zoom, frameReplay.height), replayRotate))
					 CameraRotator();
					// Shows the replay position in seconds, counting logIndex as fixed steps: with
					// logIndex 501 and a fixed step of 0.02 it shows 10.00.
					GUI.Box(new Rect(screenWidth - 144 * zoom, frameReplay.y, 128 * zoom, frameReplay.height), ((gameController.logIndex - 1) * Time.fixedDeltaTime).ToString("###0.00"));
				}
			
				// The transport buttons are hidden while the rotating camera is active.
				if(!cameraRotator)
				{
					// Steps the log by 5 seconds' worth of fixed steps, which is 250 entries at a
					// fixed step of 0.02; the last button steps forward by the same amount.
					if (GuiPushPicButton(new Rect(frameReplay.x, frameReplay.y, 48 * zoom, frameReplay.height), replayLeft))
					 gameController.GameLogStep((int)(-5 / Time.fixedDeltaTime));
					if (GuiPushPicButton(new Rect(frameReplay.x + 72 * zoom, frameReplay.y, 48 * zoom, frameReplay.height), replayPlay))
					 gameController.GameLogSpeedNormal();
					if (GuiPushPicButton(new Rect(frameReplay.x + 144 * zoom, frameReplay.y, 48 * zoom, frameReplay.height), replaySlow))
					 gameController.GameLogSpeedSlow();
					if (GuiPushPicButton(new Rect(frameReplay.x + 216 * zoom, frameReplay.y, 48 * zoom, frameReplay.height), replayPause))
					 gameController.GameLogSpeedPause();
					if (GuiPushPicButton(new Rect(frameReplay.x + 288 * zoom, frameReplay.y, 48 * zoom, frameReplay.height), replayStop))
					 gameController.GameLogPlayStop(false);
					if (GuiPushPicButton(new Rect(frameReplay.x + 360 * zoom, frameReplay.y, 48 * zoom, frameReplay.height), replayRight))
					 gameController.GameLogStep((int)(5 / Time.fixedDeltaTime));
				}
			
				// Must run after all buttons are drawn, because it searches the registry built
				// during this pass.
				GuiInputController();
			}
		} 

		else if (exitMode > 0)
		{
			GUI.skin = guiSkin;
			guiObjectAnz = 0;
			touchControlBlock = touchClick;

			if (GuiPushButton(frameExit, exitText))
			{
				if (exitMode == 1)
				 gameController.GameExit();
				if (exitMode == 2)
				 gameController.GameContinue();
				if (exitMode == 3)
				 gameController.RennenRestart();
				if (exitMode == 4)
				 gameController.TutorialRestart();
			}
			if (continueActive && GuiExtraPicButton(frameContinue, replayPlay))
			 gameController.GameContinue();
			
			// Each camera button appears only if its flag in the array passed to Camera is set,
			// and it passes its index 0, 1 or 2 to GameLogPlayStart.
			if (cameraActive)
			{
				if (cameraView[0] && GuiPushPicButton(new Rect(frameCamera.x, frameCamera.y,  96 * zoom, frameCamera.height), cameraPlayer))
				 gameController.GameLogPlayStart(0);
				if (cameraView[1] && GuiPushPicButton(new Rect(frameCamera.x + (frameCamera.width - 96 * zoom) / 2, frameCamera.y,  96 * zoom, frameCamera.height), cameraSide))
				 gameController.GameLogPlayStart(1);
				if (cameraView[2] && GuiPushPicButton(new Rect(frameCamera.x + frameCamera.width - 96 * zoom, frameCamera.y,  96 * zoom, frameCamera.height), cameraTop))
				 gameController.GameLogPlayStart(2);
			}
			
			GuiInputController();
		}
	}



	void Update()
	{
		// A resize redoes the whole layout, including the radar viewport and the button frames.
		if (Screen.width != screenWidth || Screen.height != screenHeight)
		 InitSize();
		
		// Aktuelle Geschwindigkeit
		float speed = Vector3.Dot(gameController.playerBoat.rigidbody.velocity, gameController.playerBoat.transform.forward) * 3.6f;
		// Takes the velocity component along the boat's forward axis and multiplies it by 3.6 (m/s
		// to km/h), so 10 m/s shows as 36; reversing gives a negative value.
		textSpeed.text = speed.ToString("##0");

		// Dauer des aktuellen Rennens
		float timeMinutes = Mathf.Floor(Mathf.Round(gameController.timePlayer * 10) / 600);
		float timeSeconds = Mathf.Round(gameController.timePlayer * 10) / 10 - timeMinutes * 60;
		textTime.text = timeMinutes.ToString("00") + ":" + timeSeconds.ToString("00.0");

		// Abweichung zu Highscore.wert
		if (gameController.timeHighscoreChange)
		{
			// Positive gaps get a "+"; zero or negative gaps are shown in lime. A gap that is not
			// active shows "-".
			if (gameController.timeHighscoreTopActive)
			{
				if (gameController.timeHighscoreTopDifference > 0)
				 textHighscore.text = "+" + gameController.timeHighscoreTopDifference.ToString("###0.0") + "\n";
				else
				 textHighscore.text = "<color=lime>" + gameController.timeHighscoreTopDifference.ToString("####0.0") + "</color>\n";
			}
			else textHighscore.text = "-" + "\n";

			if (gameController.timeHighscoreOwnActive)
			{
				if (gameController.timeHighscoreOwnDifference > 0)
				 textHighscore.text += "+" + gameController.timeHighscoreOwnDifference.ToString("###0.0");
				else
				 textHighscore.text += "<color=lime>" + gameController.timeHighscoreOwnDifference.ToString("####0.0") + "</color>";
			}
			else textHighscore.text += "-";
		}
		
		
		// Radar updaten
		radarCamera.transform.position = new Vector3(gameController.playerBoat.transform.position.x, -900, gameController.playerBoat.transform.position.z);
		// The camera sits above the boat at height -900, looking straight down with pitch 90 and
		// yawed with the boat, so the radar turns with the heading. The arrow at -950 and the boat
		// markers at -1000 lie below it.
		radarCamera.transform.rotation = Quaternion.Euler(90, gameController.playerBoat.transform.rotation.eulerAngles.y, 0);

		radarNavigation.transform.position = new Vector3(gameController.playerBoat.transform.position.x, -950, gameController.playerBoat.transform.position.z);
		// The arrow's yaw is the boat's yaw plus the signed correction in degrees from
		// Navigationssteuerung.
		radarNavigation.transform.rotation = Quaternion.Euler(0, Navigationssteuerung() + gameController.playerBoat.transform.rotation.eulerAngles.y, 0);		
		
		// Markers are indexed by boat index, and radarBoat and boatPosition need at least as many
		// entries as rennenRanking.
		for (int i = 0; i < gameController.rennenRanking.Length; i++)
		{
			radarBoat[i].transform.position = new Vector3(gameController.boatPosition[i].position.x, -1000, gameController.boatPosition[i].position.z);
			radarBoat[i].transform.rotation = gameController.boatPosition[i].rotation;
		}

		
		// Ranking aktualisieren
		if(boxRanking.gameObject.activeSelf)
		{ 
		// Rebuilt only when GameController flags a change. Each row's gap is marked for
		// recomputing and the gap pass below is triggered.
		if (gameController.rennenRankingChange)
		{
			string textRanking = string.Empty;
			int rank;
			
			for (int i = 0; i < gameController.rennenRanking.Length; i++)
			{
				rank = i + 1;
				// Colors each row's dot by the status code of the boat in that row; a code outside
				// 1 to 9 leaves the previous color.
				switch(gameController.boatStatus[gameController.rennenRanking[i]])
				{
				case 1:
					dotRanking[i].color = new Color(0.3f, 0.3f, 0.3f,0.5f);
					break;
				case 2:
					dotRanking[i].color = new Color(0, 0.4f, 0,0.5f);
					break;
				case 3:
					dotRanking[i].color = new Color(1, 1, 1,0.5f);
					break;
				case 4:
					dotRanking[i].color = new Color(0.4f, 0, 0,0.5f);
					break;
				case 5:
					dotRanking[i].color = new Color(0.4f, 0, 0,0.5f);
					break;
				case 6:
					dotRanking[i].color = new Color(0.4f, 0, 0,0.5f);
					break;
				case 7:
					dotRanking[i].color = new Color(1, 1, 1,0.5f);
					break;
				case 8:
					dotRanking[i].color = new Color(0.4f, 0, 0,0.5f);
					break;
				case 9:
					dotRanking[i].color = new Color(0, 0.4f, 0,0.5f);
					break;
				}
				
				if (gameController.rennenRanking[i] == gameController.boatPlayer)
				 textRanking += "<color=lime>" + rank.ToString() + ". " + gameController.boatPlayerName[gameController.rennenRanking[i]] + "</color>" + "\n";
				else if (variables.networkGame && gameController.rennenRanking[i] < variables.networkMembers)
				 textRanking += rank.ToString() + ". <color=yellow>" + gameController.boatPlayerName[gameController.rennenRanking[i]] + "</color>" + "\n";
				else
				 textRanking += rank.ToString() + ". " + gameController.boatPlayerName[gameController.rennenRanking[i]] + "\n";

				
				gameController.rennenRankingTime[i] = true;
			}
			textRankingName.text = textRanking;
			gameController.rennenRankingChange = false;
			gameController.rennenRankingTimeChange = true;
		}
		
		// The gap text starts with a newline because the leader's row (i = 0) shows no gap.
		if (gameController.rennenRankingTimeChange)
		{
			string textGap = "\n";
			
			for (int i = 1; i < gameController.rennenRanking.Length; i++)
			{
				if (gameController.rennenRankingTime[i])
				{
					// If a gap comes out smaller than the row above, it is raised to that row's
					// gap and shown blank, so gaps never shrink down the list. For example, rows
					// with 1.2 then 0.8 store 1.2 and 1.2, and the second row shows nothing.
					rankingTime[i] = -gameController.BoatRankingTime(gameController.rennenRanking[i], 1);
					if (rankingTime[i] < rankingTime[i - 1])
					{
						rankingTime[i] = rankingTime[i - 1];
						rankingTimeText[i] = string.Empty;
					}
					else rankingTimeText[i] = "+" + rankingTime[i].ToString("##0.0");
				}
				
				if (gameController.rennenRanking[i] == gameController.boatPlayer)
				 textGap += "<color=lime>" + rankingTimeText[i] + "</color>" + "\n";
				else
				 textGap += rankingTimeText[i] + "\n";
				// Only rows whose flag was set are recomputed; the other rows reuse their cached
				// text.
				gameController.rennenRankingTime[i] = false;
			}
			textRankingTime.text = textGap;
			gameController.rennenRankingTimeChange = false;
		}
		}
		
		if(startgebuehrActive)
		 StartgebuehrUpdate();
		
		if(tagesbonusActive)
		 TagesbonusUpdate();
		
		if(movieActive)
		 CaptureMovieFrame();		
	}



	public void GuiSpeedActive(bool active)
	{
		boxSpeed.gameObject.SetActive(active);
		textSpeed.gameObject.SetActive(active);
		textSpeedKmh.gameObject.SetActive(active);
	}



	public void GuiTimeActive(bool active)
	{
		boxTime.gameObject.SetActive(active);
		textTime.gameObject.SetActive(active);
		textHighscore.gameObject.SetActive(active);
	}



	public void GuiRankingActive(bool active)
	{
		boxRanking.gameObject.SetActive(active);
		textRankingName.gameObject.SetActive(active);
		textRankingTime.gameObject.SetActive(active);
		for (int i = 0; i < gameController.rennenRanking.Length; i++)
		 dotRanking[i].gameObject.SetActive(active);

		// This is the only place the gap arrays are allocated, so the ranking must be turned on
		// here before Update reaches the gap pass.
		if (active)
		{
			rankingTime = new float[gameController.rennenRanking.Length];
			rankingTimeText = new string[gameController.rennenRanking.Length];
			for (int i = 0; i < gameController.rennenRanking.Length; i++)
			{
				rankingTime[i] = 0;
				rankingTimeText[i] = string.Empty;
			}
			InitRanking();
		}
	}



	public void GuiRadarActive(bool active)
	{
		boxRadar.gameObject.SetActive(active);
		radarNavigation.SetActive(active);

		radarCamera.SetActive(active);
		for (int i = 0; i < gameController.rennenRanking.Length; i++)
		{
			radarBoat[i].SetActive(active);
			// The player's marker is colored green after the loop, so it overrides the yellow
			// given to network members.
			if (variables.networkGame && i < variables.networkMembers) radarBoat[i].renderer.material.color = Color.yellow;
		}
		radarBoat[gameController.boatPlayer].renderer.material.color = Color.green;
	}



	/// <summary>
	/// Mode 0 hides both the exit bar and the cursor; modes 1 to 4 set the button label, and modes
	/// 3 and 4 share "Restart".
	/// </summary>
	public void GuiExitActive(int mode, bool continueButton)
	{
		exitMode = mode;
		continueActive = continueButton;
		inputController.Select();
		
		if (mode == 0) Screen.showCursor = false;
		else Screen.showCursor = true;
		
		if (mode == 1) exitText = "Menu";
		if (mode == 2) exitText = "Continue";
		if (mode == 3) exitText = "Restart";
		if (mode == 4) exitText = "Restart";
	}



	public void GuiMessageActive(bool active)
	{
		textInfo.gameObject.SetActive(active);
		boxInfo.gameObject.SetActive(active);
		if (muenzeActive) muenze.gameObject.SetActive(active);
	}
	
	
	
	/// <summary>
	/// Entering a replay hides the speed, time, ranking, radar and message elements, and leaving it
	/// shows them again. A movie still recording is ended first.
	/// </summary>
	public void GuiReplayActive(bool active)
	{
		replayActive = active;
		GuiSpeedActive(!active);
		GuiTimeActive(!active);
		GuiRankingActive(!active);
		GuiRadarActive(!active);
		GuiMessageActive(!active);
		if(!active && movieActive) CaptureMovieEnd();
		
		Screen.showCursor = true;
	}
	
	

	public void GUIDelete()
	{
		Destroy(radar);
		Destroy(gameObject);
	}

	

	/// <summary>
	/// Turns an inset (pixels relative to the anchor, y up) into a GUI rectangle (top-left origin).
	/// Case 1, for example, turns (14, -h-14, 300, h) into (14, 14, 300, h). Case 0 places the
	/// anchor at the horizontal center and 40% down from the top. Cases 2 and 3 measure from the
	/// right edge. Any other nr returns an empty rectangle.
	/// </summary>
	public Rect GuiCoordinates(int nr)
	{
		Rect rect = new Rect(0, 0, 0, 0);
		
		switch (nr)
		{
		// Meldungsfenster
		case 0:
			rect = (boxInfo.pixelInset);
			rect = new Rect(screenWidth / 2f + rect.x, (screenHeight * 0.4f) - rect.y - rect.height, rect.width, rect.height);
			break;
		// Ranking
		case 1:
			rect = boxRanking.pixelInset;
			rect = new Rect(rect.x, -rect.y - rect.height, rect.width, rect.height);
			break;
		// Zeit
		case 2:
			rect = boxTime.pixelInset;
			rect = new Rect(screenWidth + rect.x, -rect.y - rect.height, rect.width, rect.height);
			break;
		// Radar
		case 3:
			rect = boxRadar.pixelInset;
			rect = new Rect(screenWidth + rect.x, -rect.y - rect.height, rect.width, rect.height);
			break;
		}		

		return rect;
	}



	/// <summary>
	/// The offset is reset because MessageMoney shifts the text left. Any pending timed clear is
	/// cancelled, so this message stays until it is cleared.
	/// </summary>
	public void MessageText(string text)
	{
		messageTextBackup = textInfo.text;
		
		textInfo.text = text;
		InitInfobox();
		textInfo.pixelOffset = new Vector2(-0 * zoom, 0);
		
		textInfo.gameObject.SetActive(true);
		boxInfo.gameObject.SetActive(true);
		
		CancelInvoke("MessageTextClear");
	}



	/// <summary>
	/// Cancels any earlier timer before starting its own, so only the latest timed message controls
	/// when the box disappears.
	/// </summary>
	public void MessageTextTime(string text, float time)
	{
		messageTextBackup = textInfo.text;
		
		textInfo.text = text;
		InitInfobox();
		textInfo.pixelOffset = new Vector2(-0 * zoom, 0);

		textInfo.gameObject.SetActive(true);
		boxInfo.gameObject.SetActive(true);

		CancelInvoke("MessageTextClear");
		Invoke("MessageTextClear", time);
	}



	public void MessageTextClear()
	{
		textInfo.gameObject.SetActive(false);
		boxInfo.gameObject.SetActive(false);
		muenze.gameObject.SetActive(false);
		muenzeActive = false;
		CancelInvoke("MessageTextClear");		
	}



	/// <summary>
	/// The backup is swapped on each call: MessageText first saves the current text, so two
	/// restores in a row go back and forth between two messages.
	/// </summary>
	public void MessageTextRestore()
	{
		MessageText(messageTextBackup);
	}



	/// <summary>
	/// Widens the box by 23*zoom on each side and moves the text 23*zoom left, which leaves room
	/// for the 32*zoom coin placed just to the right of the text. It neither saves a backup nor
	/// cancels a timed clear.
	/// </summary>
	void MessageMoney(string text)
	{
		textInfo.text = text;
		InitInfobox();
		boxInfo.pixelInset = new Rect(boxInfo.pixelInset.x - 23 * zoom, boxInfo.pixelInset.y, boxInfo.pixelInset.width + 46 * zoom, boxInfo.pixelInset.height);
		muenze.pixelInset = new Rect(boxInfo.pixelInset.width / 2 - 43 * zoom, 10.5f * zoom - boxInfo.pixelInset.height / 2, 32 * zoom, 32 * zoom);
		textInfo.pixelOffset = new Vector2(-23 * zoom, 0);
		
		textInfo.gameObject.SetActive(true);
		boxInfo.gameObject.SetActive(true);
		muenze.gameObject.SetActive(true);
		muenzeActive = true;
	}
	
	
	
	/// <summary>
	/// Phases 1 to 3 light one lamp each with a short beep, and phase 4 turns all of them off with
	/// a long beep. The 3-second fade starts 1 second after phase 4.
	/// </summary>
	public void Ampel(int phase)
	{
		switch(phase)
		{
		case 0:
			ampelActive = true;
			ampelTimer = 0;
			ampelRot[0] = false;
			ampelRot[1] = false;
			ampelRot[2] = false;
			break;
		case 1:
			AmpelBeep (0.15f);
			ampelRot[0] = true;
			break;
		case 2:
			AmpelBeep (0.15f);
			ampelRot[1] = true;
			break;
		case 3:
			AmpelBeep (0.15f);
			ampelRot[2] = true;
			break;
		case 4:
			AmpelBeep (1f);
			ampelRot[0] = false;
			ampelRot[1] = false;
			ampelRot[2] = false;
			Invoke("AmpelClear", 1);
			break;
		}
	}
	


	void AmpelClear()
	{
		ampelTimer = Time.time + 3;
	}
	
	
	
	/// <summary>
	/// Plays this object's AudioSource and stops it after the given duration.
	/// </summary>
	public void AmpelBeep(float duration)
	{
		audio.Play();
		Invoke ("AmpelBeepOff", duration);		
	}
	
	
	
	void AmpelBeepOff()
	{
		audio.Stop();		
	}
	
	
	
	/// <summary>
	/// The array is kept as a reference and read at indices 0 to 2 in OnGUI, so it needs at least
	/// three elements.
	/// </summary>
	public void Camera(bool[] view)
	{
		cameraActive = true;
		cameraView = view;
	}



	public void CameraOff()
	{
		cameraActive = false;
	}
	
	

	/// <summary>
	/// Each call switches between creating a rotator from the prefab and calling Exit on the
	/// current one.
	/// </summary>
	void CameraRotator()
	{
		if (cameraRotator)
		{
			cameraRotator = false;
			CameraRotator rotator = rotatorObject.GetComponent<CameraRotator>();
			rotator.Exit();
		}
		else
		{
			cameraRotator = true;
			rotatorObject = Instantiate(rotatorPrefab) as GameObject;
		}
	}
	
	
	
	/// <summary>
	/// Raises quality, picks the next file number stored in PlayerPrefs, and waits a frame before
	/// setting replayCapture. It then waits another frame, so the replay buttons are gone before
	/// the capture, which is saved at twice the screen resolution. Quality and the buttons come
	/// back one frame later.
	/// </summary>
	IEnumerator CaptureScreenshot()
	{
		//Transition
		gameController.quality.QualityMaximum();
		int screenshotNr = PlayerPrefs.GetInt("Screenshot", 0) + 1;
		PlayerPrefs.SetInt("Screenshot", screenshotNr);
		string file = Application.persistentDataPath + "/Speedboat Challange " + screenshotNr.ToString() + ".png"; 
		yield return new WaitForEndOfFrame();

		replayCapture = true;
		yield return new WaitForEndOfFrame();
		

		//Aufnahme		
		Application.CaptureScreenshot(file, 2);
		yield return new WaitForEndOfFrame();

		replayCapture = false;
		gameController.quality.QualityNormal();
		Debug.Log("Screenshot: " + file);
	}
	


	void CaptureMovieStart()
	{
		gameController.quality.QualityMaximum();		

		// Starts the frame numbers at the replay's current time: logIndex 500 with a fixed step of
		// 0.02 at 30 fps gives 300.
		movieFrame = (int)(Mathf.Round(gameController.logIndex * Time.fixedDeltaTime * movieFramerate));
		movieActive = true;
		replayCapture = true;
		// Setting captureFramerate makes game time advance exactly 1/30 s per rendered frame,
		// however long each frame takes to save.
		Time.captureFramerate = movieFramerate;
 		Time.timeScale = 1;
		
		if (cameraRotator) gameController.GameLogPlayView(3);		

		// Holding LeftShift at the start puts the speed and radar back into the recording, without
		// the navigation arrow.
		if (Input.GetKey(KeyCode.LeftShift))
		{
			GuiSpeedActive(true);
			GuiRadarActive(true);
			radarNavigation.SetActive(false);
		}
		
		string file = Application.persistentDataPath + "/Movie" + movieFrame.ToString() + ".png";
		Debug.Log("Movie Start: " + file);
	}
	
	
	
	void CaptureMovieEnd()
	{
		gameController.quality.QualityNormal();

		movieActive = false;
		replayCapture = false;
		// A value of 0 returns the game to real-time stepping.
		Time.captureFramerate = 0;

		string file = Application.persistentDataPath + "/Movie" + movieFrame.ToString() + ".png";
		Debug.Log("Movie Stop: " + file);
	}
	


	/// <summary>
	/// Called from Update while a movie is recording; it saves one PNG per frame at normal
	/// resolution.
	/// </summary>
	void CaptureMovieFrame()
	{
		string file = Application.persistentDataPath + "/Movie" + movieFrame.ToString() + ".png";
		Application.CaptureScreenshot(file, 1);
		movieFrame++;
	}



	/// <summary>
	/// The display counts up from 0. The money is only deducted in StartgebuehrClear, about 6
	/// seconds later.
	/// </summary>
	public void Startgebuehr(int ammount)
	{
		startgebuehrTime = Time.time;
		startgebuehrAmmount = ammount;
		startgebuehrActive = true;
		
		MessageMoney("Entry Fee: " + "<color=#ffc800>" + 0 + "</color>");
		muenze.gameObject.audio.Play();
	}

	

	/// <summary>
	/// Counts up linearly over 2 seconds and then holds the full amount: with 500 at 0.5 s it shows
	/// (int)(500/2*0.5) = 125. The message clears after 6 seconds.
	/// </summary>
	void StartgebuehrUpdate()
	{
		float time = 2;
		float realtime = Time.time - startgebuehrTime;
		int ammount;
		if (realtime > time)
		 ammount = startgebuehrAmmount;
		else
		 ammount = (int)(startgebuehrAmmount / time * realtime);
		MessageMoney("Entry Fee: " + "<color=#ffc800>" + ammount.ToString() + "</color>");
		if(realtime > time * 3)
		 StartgebuehrClear();		
	}



	void StartgebuehrClear()
	{
		UserProfile userProfile = new UserProfile(0);
		userProfile.SaveMoney(userProfile.money - startgebuehrAmmount);
		startgebuehrActive = false;
		MessageTextClear();
	}



	/// <summary>
	/// Unlike the entry fee, the bonus is saved to the profile at once, and the display only
	/// animates it. A day of 0 selects the treasure text.
	/// </summary>
	public void Tagesbonus(int day, int ammount)
	{
		UserProfile userProfile = new UserProfile(0);
		userProfile.SaveMoney(userProfile.money + ammount);
		
		tagesbonusTime = Time.time;
		tagesbonusDay = day;
		tagesbonusAmmount = ammount;
		tagesbonusActive = true;
		
		if (tagesbonusDay == 0)
		 MessageMoney("You have found a Treasure Box! " + "<color=#ffc800>" + 0 + "</color>");
		else
		 MessageMoney("day in row: " + "<color=lime>" + tagesbonusDay.ToString() + "</color>" + "\nRace Finished Bonus: " + "<color=#ffc800>" + 0 + "</color>");
		muenze.gameObject.audio.Play();
	}

	

	void TagesbonusUpdate()
	{
		float time = 2;
		float realtime = Time.time - tagesbonusTime;
		int ammount;
		if (realtime > time)
		 ammount = tagesbonusAmmount;
		else
		 ammount = (int)(tagesbonusAmmount / time * realtime);
		
		if (tagesbonusDay == 0)
		 MessageMoney("You have found a Treasure Box! " + "<color=#ffc800>" + ammount.ToString() + "</color>");
		else
		 MessageMoney("day in row: " + "<color=lime>" + tagesbonusDay.ToString() + "</color>" + "\nRace Finished Bonus: " + "<color=#ffc800>" + ammount.ToString() + "</color>");
		if(realtime > time * 3)
		 TagesbonusClear();		
	}



	/// <summary>
	/// Clears only the treasure message, so other text stays visible. Substring(0,14) needs the
	/// current text to be at least 14 characters long.
	/// </summary>
	void TagesbonusClear()
	{
		tagesbonusActive = false;
		if (textInfo.text.Substring(0,14) == "You have found")
		 MessageTextClear();
	}    
    

    
	/// <summary>
	/// If the text is too wide, its last character is replaced by "..". Each further round removes
	/// the two dots plus one more character and adds ".." back, until the result fits the width.
	/// </summary>
	string StringCut(string text, float width, GUIStyle style)
	{
		Vector2 textsize = style.CalcSize(new GUIContent(text));
		if (textsize.x > width)
		{
			text = text.Substring(0, text.Length-1) + "..";		
			while (style.CalcSize(new GUIContent(text)).x > width)
			 text = text.Substring(0, text.Length-3) + "..";
		}
		return text;
	}


	/// <summary>
	/// Each entry is a gate line running from dotLeft to dotRight. The cross product of the gate
	/// direction with the boat's offset from dotLeft is negative once the boat is on the far side,
	/// and then the index advances. For a gate from (0,0) to (10,0), a boat at (5,-3) gives 30 (not
	/// yet passed) and one at (5,3) gives -30 (passed).
	/// </summary>
	float Navigationssteuerung()
	{
		float angle;
		float sign;
		Vector2 dotDirection;
		Vector2 position;
		float scalar;
		
		// Aktuell zu erreichendes Wegpunktpaar bestimmen
		do 
		{
			dotDirection = dotRight[aktDot] - dotLeft[aktDot];
			position = new Vector2(gameController.playerBoat.transform.position.x - dotLeft[aktDot].x, gameController.playerBoat.transform.position.z - dotLeft[aktDot].y);
			angle = position.x * dotDirection.y - dotDirection.x * position.y;
			if (angle < 0)
			{
				aktDot++;
				// Wraps to the first entry after the last one, and the loop keeps advancing until
				// the current gate is not yet passed.
				if (aktDot == dotMakro.Length) aktDot = 0;
				
				// Makros prüfen
				if (dotMakro[aktDot] > 0)
				{
					switch (dotMakro[aktDot])
					{
					 case 1: // Spring zu Wegpunkt
						aktDot = (int)dotLeft[aktDot].x;
						break;
					 // Compares the boat's distance to this gate and the next one. If the first is
					 // closer, the index jumps to the target stored in dotLeft[aktDot+2].x;
					 // otherwise it skips three entries ahead.
					 case 2:
						float distance1 = DotDistance(new Vector2(gameController.playerBoat.transform.position.x, gameController.playerBoat.transform.position.z), dotLeft[aktDot], dotRight[aktDot]);
						float distance2 = DotDistance(new Vector2(gameController.playerBoat.transform.position.x, gameController.playerBoat.transform.position.z), dotLeft[aktDot+1], dotRight[aktDot+1]);
						if (distance1 < distance2) aktDot = (int)dotLeft[aktDot+2].x;
						else aktDot += 3;
						break;
					 case 3: // Ringtor A
						aktDot += 1;	
						break;
					 case 4: // Ringtor B
						aktDot += 1;
						break;
					 case 5: // Shortcut A
						aktDot += 1;
						break;
					 case 6: // Shortcut B
						aktDot += 1;
						break;
					}
				}				
			}
		} while (angle < 0);
		
		// Bote aktuelle Position und Ausrichtung prüfen
		scalar = Vector2.Dot(dotDirection, position) / dotDirection.magnitude / position.magnitude;
		// Finds the foot point: scalar is the cosine between the gate direction and the boat's
		// offset, and times the offset length it gives the projection along the line. The foot
		// point can lie outside the gate segment.
		Vector2 lot = dotLeft[aktDot] + dotDirection / dotDirection.magnitude * scalar * position.magnitude;
		Vector2 routeDev = new Vector2(lot.x - gameController.playerBoat.transform.position.x, lot.y - gameController.playerBoat.transform.position.z);		
		Vector2 forwardPos = new Vector2(gameController.playerBoat.transform.forward.x, gameController.playerBoat.transform.forward.z);
		// The sign of the cross product of forward with routeDev tells which side the correction
		// lies on, and acos gives its size. With a foot point (5,0), a boat at (5,-3) and forward
		// (0,1), the angle is 0.
		sign = Mathf.Sign(forwardPos.x * routeDev.y - routeDev.x * forwardPos.y);
		if (routeDev.magnitude < 1 || forwardPos.magnitude < 0.1f) // Mindestabstand zum Lot oder Triebstrahl
		 angle = 0;
		else
		 angle = Mathf.Acos(Mathf.Clamp(Vector2.Dot(routeDev, forwardPos) / routeDev.magnitude / forwardPos.magnitude, -1, 1));		
		angle *= sign;
		
		
		if (vorausschau > 0)
		 angle = NavigationssteuerungVorausschau(angle, lot, routeDev.magnitude, vorausschau);
	
		// Converts radians to degrees (180/π ≈ 57.296), with the sign flipped to match the arrow's
		// yaw.
		return angle * -57.296f;
	}
	

	
	float NavigationssteuerungVorausschau(float angle, Vector2 origin, float distance, float reaktionszeit)
	{
		// Distance covered at the current forward speed within the look-ahead time.
		float approximation = Vector3.Dot(gameController.playerBoat.rigidbody.velocity, gameController.playerBoat.transform.forward) * reaktionszeit;
		if (distance < approximation)
		{
			// Blends only toward a next entry that has no macro code, wrapping past the last
			// entry.
			int nextDot = aktDot + 1;
			if (nextDot == dotMakro.Length) nextDot = 0;
			
			if (dotMakro[nextDot] == 0)
			{
				Vector2 routeDev;
				float routeSign;
				float routeAngle;
				float scalar;
				Vector2 lot;
				Vector2 dotDirection;
				Vector2 position;
				Vector2 forwardPos;
	
				dotDirection = dotRight[nextDot] - dotLeft[nextDot];
				// The next gate's correction is measured from the current foot point rather than
				// from the boat, but it still uses the boat's forward direction.
				position = origin - dotLeft[nextDot];
				scalar = Vector2.Dot(dotDirection, position) / dotDirection.magnitude / position.magnitude;
				lot = dotLeft[nextDot] + dotDirection / dotDirection.magnitude * scalar * position.magnitude;
				routeDev = lot - origin;					
				forwardPos = new Vector2(gameController.playerBoat.transform.forward.x, gameController.playerBoat.transform.forward.z);	
				routeSign = Mathf.Sign(forwardPos.x * routeDev.y - routeDev.x * forwardPos.y);
				if (routeDev.magnitude < 1 || forwardPos.magnitude < 0.1f) // Mindestabstand zum Lot oder Triebstrahl
				 routeAngle = 0;
				else
				 routeAngle = Mathf.Acos(Mathf.Clamp(Vector2.Dot(routeDev, forwardPos) / routeDev.magnitude / forwardPos.magnitude, -1, 1));
				

				// Linear blend: with approximation 20 and distance 5, the current angle gets
				// weight 0.25 and the next gate's signed angle gets 0.75.
				return angle * distance / approximation + routeAngle * routeSign * (approximation - distance) / approximation;
			}
		}
		return angle;
	}
	
	

	public void NavigationssteuerungReset()
	{
		aktDot = 0;
	}
	
	
	
	/// <summary>
	/// Distance from the position to the segment between target1 and target2. If the angle at
	/// either end is over 90°, that end is the closest point; otherwise the foot point is. For
	/// example, from (-3,4) to the segment (0,0)-(10,0) the closest point is (0,0), so the distance
	/// is 5.
	/// </summary>
	float DotDistance(Vector2 position, Vector2 target1, Vector2 target2)
	{
		Vector2 direction;
		Vector2 distance;		
		float scalar;
		float angle;
		Vector2 closest;
		
		direction = target2 - target1;
		distance = position - target1;
		scalar = Vector2.Dot(direction, distance) / direction.magnitude / distance.magnitude; 
		angle = Mathf.Acos(scalar);
		
		if (angle > Mathf.PI/2)
		{
			closest = target1;		
		}
		else
		{
			Vector2 directionBack = target1 - target2;
			Vector2 distanceBack = position - target2;
			angle = Mathf.Acos(Vector2.Dot(directionBack, distanceBack) / directionBack.magnitude / distanceBack.magnitude);
			if (angle > Mathf.PI/2)
			 closest = target2;
			else
			 closest = target1 + direction / direction.magnitude * scalar * distance.magnitude;
		}
		
		return Vector2.Distance(position, closest);
	}
	
	

	/// <summary>
	/// Adds the group origin to a running sum, so that anchors registered inside the group are in
	/// screen coordinates. Every call needs a matching GuiEndGroup, and no more than two groups can
	/// be open at once.
	/// </summary>
	void GuiBeginGroup(Rect frame)
	{
		guiObjectGroupSum += new Vector2(frame.x, frame.y);
		guiObjectGroup[guiObjectGroupAnz] = new Vector2(frame.x, frame.y);
		guiObjectGroupAnz++;
		GUI.BeginGroup(frame);
	}



	void GuiEndGroup()
	{
		guiObjectGroupAnz--;
		guiObjectGroupSum -= guiObjectGroup[guiObjectGroupAnz];
		GUI.EndGroup();
	}



	/// <summary>
	/// Registers this button and names its control after its index, so that FocusControl can
	/// highlight it. A mouse press inside it moves focus to it. It returns true for a GUI click
	/// with no touch held, for a select press while it has focus, or for a new touch.
	/// </summary>
	bool GuiPushButton(Rect frame, string text)
	{
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x + frame.width / 2, frame.y + frame.height) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 1;
		guiObjectAnz++;
		
		if (Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition))
		{
			guiObjectActPosition = guiObject[guiObjectAnz - 1];
		}
		
		if (GUI.Button(frame, text) && !touchControlBlock) return true;
		else
		{
			if (guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz - 1]) return true;
			if (TouchClick(frame)) return true;
		}
		return false;
	}



	/// <summary>
	/// Same as GuiPushButton, but draws a texture instead of text.
	/// </summary>
	bool GuiPushPicButton(Rect frame, Texture texture)
	{
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x + frame.width / 2, frame.y + frame.height) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 1;
		guiObjectAnz++;
		
		if (Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition))
		{
			guiObjectActPosition = guiObject[guiObjectAnz - 1];
		}
		
		if (GUI.Button(frame, texture) && !touchControlBlock) return true;
		else
		{
			if (guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz - 1]) return true;
			if (TouchClick(frame)) return true;
		}
		return false;
	}
	
	
	
	/// <summary>
	/// Same as GuiPushPicButton, but draws with the second custom style of the skin.
	/// </summary>
	bool GuiExtraPicButton(Rect frame, Texture texture)
	{
		GUI.SetNextControlName("" + guiObjectAnz);
		guiObject[guiObjectAnz] = new Vector2(frame.x + frame.width / 2, frame.y + frame.height) + guiObjectGroupSum;
		guiObjectType[guiObjectAnz] = 1;
		guiObjectAnz++;
		
		if (Event.current.type == EventType.MouseDown && frame.Contains(Event.current.mousePosition))
		{
			guiObjectActPosition = guiObject[guiObjectAnz - 1];
		}
		
		if (GUI.Button(frame, texture, guiSkin.customStyles[1]) && !touchControlBlock) return true;
		else
		{
			if (guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz - 1]) return true;
			if (TouchClick(frame)) return true;
		}
		return false;
	}



	void GuiInputController()
	{
		// Standardvariablen
		int guiObjectSel = -1;
		bool guiObjectChangePush = false;
		
		// Aktuelle Position prüfen
		if (guiObjectAct < 0 || guiObjectAct >= guiObjectAnz) guiObjectAct = guiObjectDefault;
		if (guiObjectActPosition != guiObject[guiObjectAct])
		{
			guiObjectAct = guiObjectDefault;
			for (int i = 0; i < guiObjectAnz; i++)
			 if (guiObject[i] == guiObjectActPosition) guiObjectAct = i;
			guiObjectActPosition = guiObject[guiObjectAct];
		}
		
		// Input Max
		float x = inputController.MenuX();
		float y = inputController.MenuY();

		// Look Right
		if (x > 0 && x > Mathf.Abs(y)  && guiObjectType[guiObjectAct] == 1)
		{
			guiObjectChangePush = true;
			if (!guiObjectChange)
			{
				for (int i = 0; i < guiObjectAnz; i++)
				{
					if (guiObject[i].x > guiObject[guiObjectAct].x)
					{
						if (guiObjectSel < 0) guiObjectSel = i;
						else if (Mathf.Abs(guiObject[i].y - guiObject[guiObjectAct].y) < Mathf.Abs(guiObject[guiObjectSel].y - guiObject[guiObjectAct].y)) guiObjectSel = i;
						else if (guiObject[i].y == guiObject[guiObjectSel].y && guiObject[i].x < guiObject[guiObjectSel].x) guiObjectSel = i;
					}
				}
			}
		}

		// Look Left
		if (x < 0 && -x > Mathf.Abs(y) && guiObjectType[guiObjectAct] == 1)
		{
			guiObjectChangePush = true;
			if (!guiObjectChange)
			{
				for (int i = 0; i < guiObjectAnz; i++)
				{
					if (guiObject[i].x < guiObject[guiObjectAct].x)
					{
						if (guiObjectSel < 0) guiObjectSel = i;
						else if (Mathf.Abs(guiObject[i].y - guiObject[guiObjectAct].y) < Mathf.Abs(guiObject[guiObjectSel].y - guiObject[guiObjectAct].y)) guiObjectSel = i;
						else if (guiObject[i].y == guiObject[guiObjectSel].y && guiObject[i].x > guiObject[guiObjectSel].x) guiObjectSel = i;
					}
				}
			}
		}
		
		// Look Down
		if (y > 0 && y > Mathf.Abs(x))
		{
			guiObjectChangePush = true;
			if (!guiObjectChange)
			{
				for (int i = 0; i < guiObjectAnz; i++)
				{
					if (guiObject[i].y < guiObject[guiObjectAct].y)
					{
						if (guiObjectSel < 0) guiObjectSel = i;
						else if (Mathf.Abs(guiObject[i].x - guiObject[guiObjectAct].x) < Mathf.Abs(guiObject[guiObjectSel].x - guiObject[guiObjectAct].x)) guiObjectSel = i;
						else if (guiObject[i].x == guiObject[guiObjectSel].x && guiObject[i].y > guiObject[guiObjectSel].y) guiObjectSel = i;
					}
				}
			}
		}

		// Look Up
		if (y < 0 && -y > Mathf.Abs(x))
		{
			guiObjectChangePush = true;
			if (!guiObjectChange)
			{
				for (int i = 0; i < guiObjectAnz; i++)
				{
					if (guiObject[i].y > guiObject[guiObjectAct].y)
					{
						if (guiObjectSel < 0) guiObjectSel = i;
						else if (Mathf.Abs(guiObject[i].x - guiObject[guiObjectAct].x) < Mathf.Abs(guiObject[guiObjectSel].x - guiObject[guiObjectAct].x)) guiObjectSel = i;
						else if (guiObject[i].x == guiObject[guiObjectSel].x && guiObject[i].y < guiObject[guiObjectSel].y) guiObjectSel = i;
					}
				}
			}
		}


		// A held direction moves focus once and then latches until the input goes neutral. Select
		// sets the pressed flag only if it was not latched, so a held select fires once, and the
		// buttons see it on the next pass.
		if (guiObjectChangePush)
		{
			if (guiObjectSel >= 0)
			{
				guiObjectAct = guiObjectSel;
				guiObjectActPosition = guiObject[guiObjectAct];
			}
			guiObjectChange = true;
		}		
		// Select
		else if (inputController.Select())
		{
			guiObjectButtonPressed = !guiObjectChange;
			guiObjectChange = true;
		}
		else
		{
			guiObjectButtonPressed = false;
			guiObjectChange = false;
		}
		
		// Highlights the focused button using the control name set when it was drawn.
		GUI.FocusControl("" + guiObjectAct);
	}
	
	

	/// <summary>
	/// Flips the rectangle to a bottom-left origin for touch input: on a 768-pixel screen, a frame
	/// with y 736 and height 32 becomes y 0. After a touch triggers a button, no other touch click
	/// fires until TouchActive returns false.
	/// </summary>
	bool TouchClick(Rect frame)
	{
		frame.y = Screen.height - frame.y - frame.height;
		
		if (touchClick)
		{
			touchClick = inputController.TouchActive();
		}
		
		else if (inputController.TouchClick(frame))
		{
			touchClick = true;
			return true;
		}
		
		return false;
	}
}
