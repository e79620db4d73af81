/*
 * Runs the menu screens on Unity's immediate-mode GUI, with an integer `menu` selecting which
 * screen is drawn. Awake finds the tagged controller objects, and Start sets up animation slots,
 * user data, audio and layout before choosing the first screen. On each GUI pass MenuFrame draws
 * the current screen and then the shared headline and side icons. Every screen change goes through
 * MenuInit, which runs the old screen's exit hooks and the new screen's init routine, then returns
 * the id the caller stores in `menu`. Update rescales the layout when the screen size changes and
 * advances the animation slots, with slot 3 driving the zoom transition.
 */
using UnityEngine;

public partial class MainMenu : MonoBehaviour {

	//Data
	private GameController gameController;
	/// <summary>
	/// Set in Awake by looking up objects by tag; Awake runs before Start, so the Init methods can
	/// use these references.
	/// </summary>
	private InputController inputController;
	private NetworkController networkController;
	private Variables variables;
	/// <summary>
	/// Taken from the same tagged object as `variables`.
	/// </summary>
	private OpenIABShop openIAB;

	//Text & Texture & Sound
	private NationFlag nationFlag = new NationFlag();
	private Text text = new Text();
	
	public GUISkin guiSkin;
	public GUIStyle textArial12,textArial16,textArial18,textArial28;
	public GUIStyle textArialBold14,textArialBold18,textArialBold22,textArialBold30,textTransistor23;
	
	public Texture darkglass;
	public Texture boatSmall,boatsSmall;
	public Texture muenze;
	public Texture greenLEDon,greenLEDoff;
	public Texture[] blur = new Texture[9];
	public Texture iconPeople,iconSettings;
	public Texture iconWagen,iconWerkstatt,iconHighscore;
	public Texture iconPeopleAdd,iconRefresh,iconEdit;
	public Texture iconInfo,iconZoom,iconId,iconIllegal;
	public Texture farbklecks;
	public Texture gamepad,lockBig,lockSmall,tick,pokal,lenkrad,profile,speaker,soundDiagram;
	public Texture fairplaylogo,computerBoatslogo,paypallogo,updatelogo,questionlogo;
	public Texture mobileTouch,mobileTurn,mobileMotorRight,mobileMotorLeft;
	public Texture nummernkreis;
	public Texture[] nummernziffer = new Texture[7];
	public Texture[] profilbild = new Texture[7];
	public Texture leaguecard;
	public Texture stern;
	public Texture adRaceFinishedBonus;
	public Texture[] farbskala = new Texture[5];
	public Texture[] farbpunkt = new Texture[7];
	public Texture pfeilDot,pfeilRechts,pfeilLinks,pfeilOben,pfeilUnten;
	public Texture[] mainMenu = new Texture[3];
	public Texture[] flagIcon;
	public Texture[] soundpic = new Texture[3];
	public Texture[] streckeMini = new Texture[16];
	public Texture[] deailPicture = new Texture[3];

	public AudioClip audioDingClip;
	public AudioClip audioCoinLongClip;
	public AudioClip audioCoinShortClip;
	private AudioSource audioDing;
	private AudioSource audioCoinLong;
	private AudioSource audioCoinShort;
	
	public string urlOnlineVersion; 
	public string urlOnlineGame;
	public string urlOnlinePlayerId;
	public string urlOnlineShopConfirm;
	public string urlOnlineShopId;
	public string urlOnlineShopOrder;
	public string urlHighscoreTracks;
	public string urlHighscoreList;
	public string urlOnlineAdRequest;
	public string urlOnlineMessage;
	public string urlShopZahlformular;
	public TextAsset textLeagueLicense;
	public TextAsset textMessageBewertung,textMessageRaceFinishedBonus;
	
	//general Settings
	private float zoom,zoomX,zoomY;
	/// <summary>
	/// 0 scales to the reference size in `variables`, 1 to a fixed 784×464, and 2 or 3 follow
	/// animation slot 3 until it finishes; Update then subtracts 2. The headline and side icons are
	/// drawn only while this is 0.
	/// </summary>
	private int zoomMode;
	/// <summary>
	/// Multiples of `zoom` recomputed in InitSize, so every layout rectangle built from them scales
	/// uniformly.
	/// </summary>
	private float z512,z256,z128,z64,z32,z16,z8;
	private float zH1,zH2,zW1;
	/// <summary>
	/// Three full-height panels side by side (0 to 2) and a 64-unit strip under each (3 to 5).
	/// </summary>
	private Rect[] zFrame = new Rect[6];
	private int screenWidth,screenHeight;
	/// <summary>
	/// Reset to zero at the start of every MenuFrame pass, so the per-object arrays below are
	/// refilled on each GUI event; they hold at most 20 entries.
	/// </summary>
	private int guiObjectAnz,guiObjectDefault,guiObjectGroupAnz;
	private bool guiObjectChange,guiObjectButtonPressed,guiObjectDefaultScroll;
	private int[] guiObjectType = new int[20];
	private Vector2[] guiObject = new Vector2[20];
	private Vector2[] guiObjectGroup = new Vector2[2];
	private Vector2 guiObjectGroupSum = new Vector2(0f,0f);
	private Vector2 guiObjectActPosition = new Vector2(0f,0f);
	private int guiObjectAct = -1;
	
	private Vector2 scrollPositionChat = new Vector2(0f,0f);
	private Vector2 scrollPositionHighscoreList = new Vector2(0f,0f);
	private Vector2 scrollPositionHighscoreTrack = new Vector2(0f,0f);
	private Vector2 scrollPositionHighscoreLocal = new Vector2(0f,0f);
	private Vector2 touchRelative;
	/// <summary>
	/// Captured once in Start from the input controller and copied into `touchControlBlock` at the
	/// start of every MenuFrame.
	/// </summary>
	private bool touchClick;
	private bool touchControlBlock;
	private bool bannerClick;
	
	/// <summary>
	/// Slot arrays allocated in Start. Status 0 is idle, 1 is running and 2 is finished. MenuInit
	/// resets finished slots to 0.
	/// </summary>
	private int animationen,animationMode;
	private bool animationInit;
	private int[] animationStatus;
	private float[] animationStartzeit,animationDauer;
	private Rect[] animationRectStart,animationRectEnd,animationRectAkt;
	private float[] animationFloatStart,animationFloatEnd,animationFloatAkt;
	private bool scrollPositionChatEnd;
	
	private bool cameraOn;
	private Rect cameraRect,cameraFrameRect;
	private GameObject cameraObject,cameraFrameObject,streckeVorschau;
	public GameObject cameraPrefab,cameraFramePrefab;
	
	//Connection
	private float downloadVersion;
	private string downloadVersionFeatures;
	private int downloadStatusShop;
	private string downloadOrderId;
	private int downloadProduct;
	private int downloadRanking;
	private int downloadStatusHighscoreTrack,downloadStatusHighscoreList;
	private int downloadStatusMessage;
	private HighscoreTrack[] downloadHighscoreTrack;
	private HighscoreList[] downloadHighscoreList;
	private HighscoreTrack[] highscoreTrack;
	
	//shop - Config
	private int config;
	private float[] configPref;
	private int[] configLevel;
	public string[] configTitel,configBeschreibung;
	public Texture[] configImage,configMini;
	public TextAsset[] configText;		
	/// <summary>
	/// Eleven entries, with the first and last set to zero.
	/// </summary>
	private int[] configCost = new int[]{0,1000,1500,2000,3000,5000,7000,10000,15000,20000,0};
	
	public string[] shopTitel,shopBeschreibung;
	public Texture[] shopImage,shopBag;
	public TextAsset[] shopText;
	private float[] shopCost = new float[]{2.99f,1.99f,3.99f,2.99f,3.99f,7.99f,0f};
	private int shopOrderProduct,shopOrderStatus,shopOrderStartbutton;
	

	//Menu
	private int menu = -1;
	private string menuTitle = string.Empty;

	//Main Menu
	private float keycheck;
	
	//Play
	private bool gameStarted;
	private int gameMode;
	private bool gameInfo;
	private int streckeAnzLiga=16,streckeAnzIllegal=3;
	/// <summary>
	/// Holds each value from 0 to 19 exactly once, so it reorders 20 indices without dropping or
	/// repeating any.
	/// </summary>
	private int[] streckeSort = new int[]{0,1,3,16,7,8,2,5,10,4,14,13,9,12,11,6,15,17,18,19};
	/// <summary>
	/// Eleven non-decreasing values that stop at 16, the same number as `streckeAnzLiga`.
	/// </summary>
	private int[] streckeLevel = new int[]{5,7,9,11,13,15,16,16,16,16,16};
	
	private int installId;
	private int playerId;
	private string playerName;
	private string playerCountry;
	private int playerFlag;
	private int playerLevel,playerSublevel;
	private int playerMoney;
	
	private int level,strecke,boote;
	public  int runden;
	private int wetter;
	private bool nebel,fairplay,coplayer,equalBoats,computerBoats;
	
	private string editText=string.Empty,editText2=string.Empty;
	private int auswahl,auswahlAnz,auswahlSpecial,auswahlOffset;
	
	//Netzwerk
	private int network;
	private float startTime;
	private int onlineRepeater;
	private string[] controllerKey = new string[5];
	
	//Rennende
	private bool gameSuccess;
	private int gamePlayerMoney,gamePlayerPraemie,gameSiegpraemie,gameHighscorepraemieOwn,gameHighscorepraemieTop,gameLevelpraemie;
	private bool gameLevelstep;
	private int displaySiegpraemie,displayHighscorepraemieOwn,displayHighscorepraemieTop,displayLevelpraemie;
	
	//Netzwerk-Auswahl
	private float networkHostPolltime;
	private bool networkHostList;
	private HostData[] networkHostData;
	
	private int[] networkHostIndex,networkHostStatus,networkHostFlag;
	private int[] networkHostStrecke,networkHostLevel,networkHostBoote,networkHostRunden;
	private bool[] networkHostFairplay,networkHostComputerBoats;
	
	private int networkHostConnectionError;
	
	// Ad
	private int adAvailable;
	private string adClickUrl;
	private Texture adImage;
	private Rect adFrame;
	private int adRepeat;
	
	//Einstellungen
	int changeResolutionWidth,changeResolutionHeight;
	int changeQualityLevel,changeQualityMenuTemp,changeQualityLevelTemp;


	/// <summary>
	/// Each lookup logs a message instead of throwing when its tagged object or component is
	/// missing.
	/// </summary>
	void Awake (){
		GameObject gameControllerObject = GameObject.FindWithTag("GameController");
		if(gameControllerObject != null){
			gameController = gameControllerObject.GetComponent<GameController>();}
		if(gameController == null){
			Debug.Log("Cannot find 'GameController' script");}
		
		GameObject inputControllerObject = GameObject.FindWithTag("InputController");
		if(inputControllerObject != null){
			inputController = inputControllerObject.GetComponent<InputController>();}
		if(inputController == null){
			Debug.Log("Cannot find 'InputController' script");}		
		
		GameObject networkControllerObject = GameObject.FindWithTag("NetworkController");
		if(networkControllerObject != null){
			networkController = networkControllerObject.GetComponent<NetworkController>();}
		if(networkController == null){
			Debug.Log("Cannot find 'NetworkController' script");}
		
		GameObject variablesObject = GameObject.FindWithTag("Variables");
		if(variablesObject != null){
			variables = variablesObject.GetComponent<Variables>();
			openIAB = variablesObject.GetComponent<OpenIABShop>();
			}
		if(variables == null){
			Debug.Log("Cannot find 'Variables' script");}
	
		// Copied once here; InitMenu uses it to pick the first screen.
		gameMode = variables.gameMode;
	}
	
	void Start(){
		// Four slots; slot 3 is the one InitSize reads in zoom modes 2 and 3.
		animationen = 4;
		animationStatus = new int[animationen];
		animationStartzeit = new float[animationen];
		animationDauer = new float[animationen];
		animationRectStart = new Rect[animationen];
		animationRectEnd = new Rect[animationen];
		animationRectAkt = new Rect[animationen];
		animationFloatStart = new float[animationen];
		animationFloatEnd = new float[animationen];
		animationFloatAkt = new float[animationen];
		for(int a=0;a<animationen;a++){
			animationStatus[a] = 0;}
		
		// Seeds the `change*` fields with the current resolution and quality level as starting
		// values.
		Resolution resolution = Screen.currentResolution;
		changeQualityLevel = QualitySettings.GetQualityLevel();
		changeResolutionWidth = resolution.width;
		changeResolutionHeight = resolution.height;
		
		// The online version check starts only when the status is 0 on entry; any other value is
		// overwritten with -1.
		if(variables.versionCheckStatus == 0){
			StartCoroutine(OnlineVersion());
		}else{
			variables.versionCheckStatus=-1;}
		
		InitLight();
		InitUser();
		InitAudio();
		InitSize();
		InitMenu();
		
		// Stored for MenuFrame, which copies it into `touchControlBlock` on every pass.
		touchClick = inputController.TouchActive();
	}
	
	/// <summary>
	/// Both tagged lights must exist, because their `light` components are accessed without a null
	/// check.
	/// </summary>
	private void InitLight(){
		GameObject lightMain = GameObject.FindWithTag("MainLight");
		GameObject lightWater = GameObject.FindWithTag("WaterLight");
		lightMain.light.intensity = 0.5f;
		lightWater.light.intensity = 0.2f;
	}

	/// <summary>
	/// Loads profile slot 0 into the player fields, then copies the per-entry configuration and
	/// boat levels into arrays sized by `configTitel.Length`.
	/// </summary>
	private void InitUser(){
		UserProfile profile = new UserProfile(0);
		playerId = profile.id;
		playerName = profile.name;
		playerCountry = profile.country;
		playerFlag = nationFlag.FlagIndex(playerCountry);
		playerLevel = profile.level;
		playerSublevel = profile.sublevel;
		playerMoney = profile.money;

		// The first time a nonzero player id is seen, it becomes the install id and is saved. For
		// example, with no stored key and player id 42, `installId` becomes 42 and later runs read
		// back 42.
		installId = PlayerPrefs.GetInt("InstallId",0);
		if(installId == 0 && playerId>0){
			installId = playerId;
			PlayerPrefs.SetInt("InstallId",installId);
		}
		
		// A zero id means no player id yet, so one is requested online in a coroutine.
		if(playerId==0){
			StartCoroutine(OnlinePlayerId());
		}		
		
		profile.LoadConfiguration(configTitel.Length,1);
		configPref = new float[configTitel.Length];
		for(int i=0;i<configPref.Length;i++){
			configPref[i] = profile.configuration[i];
		}
		
		profile.LoadBoatLevels(configTitel.Length);
		configLevel = new int[configTitel.Length];
		// `configPref.Length` equals `configTitel.Length`, so this loop covers the same count as
		// the array it fills.
		for(int i=0;i<configPref.Length;i++){
			configLevel[i] = profile.levelBoat[i];
		}
	}
	
	/// <summary>
	/// Creates three child objects with one AudioSource each. They are parented to this object so
	/// they go away with it. The coin sounds are quieter than the ding.
	/// </summary>
	private void InitAudio(){
		GameObject audioDingInstance = new GameObject("AudioDing");
		audioDingInstance.transform.parent = gameObject.transform;
    	audioDing = audioDingInstance.AddComponent("AudioSource") as AudioSource;
   		audioDing.clip = audioDingClip; 
    	audioDing.volume = 0.7f;
    	
    	GameObject audioCoinLongInstance = new GameObject("AudioCoinLong");
		audioCoinLongInstance.transform.parent = gameObject.transform;
    	audioCoinLong = audioCoinLongInstance.AddComponent("AudioSource") as AudioSource;
    	audioCoinLong.clip = audioCoinLongClip; 
    	audioCoinLong.volume = 0.5f;
    	
    	GameObject audioCoinShortInstance = new GameObject("AudioCoinShort");
		audioCoinShortInstance.transform.parent = gameObject.transform;
    	audioCoinShort = audioCoinShortInstance.AddComponent("AudioSource") as AudioSource;
    	audioCoinShort.clip = audioCoinShortClip; 
    	audioCoinShort.volume = 0.5f;
	}
	
	/// <summary>
	/// Example for mode 1 on a 1568×464 screen: zoomX is 2 and zoomY is 1, so zoom is 1 and fonts
	/// keep their base sizes. On 1568×928 both factors are 2, so the 12-point style becomes 24.
	/// </summary>
	private void InitSize(){		
		screenWidth = Screen.width;
		screenHeight = Screen.height;

		switch(zoomMode) {
		case 0:
			zoomX = (float)screenWidth / variables.zoomScreenWidth;
			zoomY = (float)screenHeight / variables.zoomScreenHeight;
			break;
		case 1:
			zoomX = screenWidth / 784f;
			zoomY = screenHeight / 464f;
			break;
		case 2:
		case 3:
			// Modes 2 and 3 take both factors from the value Update interpolates, so the layout
			// zooms smoothly while slot 3 runs.
			zoomX = animationFloatAkt[3];
			zoomY = animationFloatAkt[3];
			break;
		default:
			break;
		}

		if(zoomX < zoomY){
			zoom = zoomX;}
		else{
			zoom = zoomY;}
		
		textArial12.fontSize = (int)Mathf.Round(12f * zoom);
		textArial16.fontSize = (int)Mathf.Round(16f * zoom);
		textArial18.fontSize = (int)Mathf.Round(18f * zoom);
		textArial28.fontSize = (int)Mathf.Round(28f * zoom);

		textArialBold14.fontSize = (int)Mathf.Round(14f * zoom);
		textArialBold18.fontSize = (int)Mathf.Round(18f * zoom);
		textArialBold22.fontSize = (int)Mathf.Round(22f * zoom);
		textArialBold30.fontSize = (int)Mathf.Round(30f * zoom);
		textTransistor23.fontSize = (int)Mathf.Round(23f * zoom);
		
		guiSkin.box.fontSize = (int)Mathf.Round(17f * zoom);
		guiSkin.button.fontSize = (int)Mathf.Round(17f * zoom);
		guiSkin.textField.fontSize = (int)Mathf.Round(17f * zoom);
		guiSkin.horizontalSlider.overflow.top = (int)Mathf.Round(-8f * zoom);
		guiSkin.horizontalSlider.overflow.bottom = guiSkin.horizontalSlider.overflow.top;
		guiSkin.horizontalSlider.fixedHeight = (int)Mathf.Round(24f * zoom);
		guiSkin.horizontalSliderThumb.fixedWidth = (int) Mathf.Round(24f * zoom);
		guiSkin.horizontalSliderThumb.fixedHeight = (int) Mathf.Round(24f * zoom);
		
		z8 = 8f * zoom;
		z16 = 16f * zoom;
		z32 = 32f * zoom;
		z64 = 64f * zoom;
		z128 = 128f * zoom;
		z256 = 256f * zoom;
		z512 = 512f * zoom;

		// Example at zoom 1 on 784×464: zW1 = (784 − 768) / 2 = 8, zH1 = (464 − 448) / 2 = 8 and
		// zH2 = 8 + 384 = 392, so the top panels are 448 high and the strips fill the remaining
		// height down to 456.
		zW1 = (screenWidth - z512 - z256)/2f;
		zH1 = (screenHeight - z256 - z128 - z64 )/2f;
		zH2 = zH1 + z256 + z128 ;
		
		float zSep = z64;
		// Zoom level 1 halves the gap between neighbouring panels.
		if(variables.zoomLevel == 1) {
			zSep = z32;}

		// Side panels sit one panel width plus the gap to the left and right of the centred panel.
		// At zoom 1 on 784 width, panel 0 starts at 8 − 768 − 64 = −824 and panel 2 at 840, both
		// outside the screen.
		zFrame[0] = new Rect( (screenWidth - z512 - z256)/2f - z512 - z256 - zSep , zH1 , z512+z256 , z256+z128+z64 );
		zFrame[1] = new Rect( (screenWidth - z512 - z256)/2f , zFrame[0].y , zFrame[0].width , zFrame[0].height );
		zFrame[2] = new Rect( zFrame[1].x + zFrame[1].width + zSep , zFrame[0].y , zFrame[0].width , zFrame[0].height );
		zFrame[3] = new Rect( zFrame[0].x , zH2 , zFrame[0].width , z64 );
		zFrame[4] = new Rect( zFrame[1].x , zH2 , zFrame[1].width , zFrame[3].height );
		zFrame[5] = new Rect( zFrame[2].x , zH2 , zFrame[2].width , zFrame[3].height );

		Rect rectCam = new Rect (zW1+z16,zH1+z64+z32+z16+z8,z512+z256-z32,z256);
		// Divides the pixel rectangle by the screen size to get the 0-to-1 fractions a camera
		// viewport uses.
		cameraRect = new Rect(rectCam.x/screenWidth,rectCam.y/screenHeight,rectCam.width/screenWidth,rectCam.height/screenHeight);
		cameraFrameRect = new Rect( (z512+z256)/-2f, -zH1-z256-z64-z32, z512+z256, z256+z64+z32);

		// When the preview camera is active, the new rectangles are applied right away so a resize
		// keeps it aligned with the panel.
		if(cameraOn) {
			cameraObject.camera.rect = cameraRect;
			cameraFrameObject.GetComponent<GUITexture>().pixelInset = cameraFrameRect;
		}
	}
	
	/// <summary>
	/// Maps the game mode to the first screen. In mode 0, a positive version status wins, then an
	/// unfinished tutorial, then the main screen. Mode 3 opens the network or local race-end
	/// screen, modes 2 and 5 open screen 35, and any other mode falls back to 0.
	/// </summary>
	private void InitMenu(){
		Debug.Log("Init Menu: " + gameMode + " - " + gameController.rennenStatus);
		switch(gameMode) {
			case 0:
				if(variables.versionCheckStatus > 0){
					 menu = MenuInit(5,0);
				}else if(PlayerPrefs.GetInt("TutorialFinished",0) == 0){
					menu = MenuInit(7,0);
				}else{
					menu = MenuInit(0,0);
				}
				break;
			case 1:
				menu = MenuInit(0,0);
				break;
			case 2:
				menu = MenuInit(35,0);
				break;
			case 3:
				if(variables.networkGame){
					menu = MenuInit(17,0);
				}else{
					menu = MenuInit(2,0);
				}
				break;
			 case 5:
			 	menu = MenuInit(35,0);
				break;
			default:
				menu = MenuInit(0,0);
				break;
		}
	}
	
	/// <summary>
	/// `nr` must be from 0 to 3. The current values start at the start values, so before Update's
	/// next step the animation shows its starting state.
	/// </summary>
	private void InitAnimation(int nr,float dauer,Rect rectStart,Rect rectEnd,float floatStart,float floatEnd){
		animationStatus[nr] = 1;
		animationStartzeit[nr] = Time.time;
		animationDauer[nr] = dauer;
		animationRectStart[nr] = rectStart;
		animationRectEnd[nr] = rectEnd;
		animationRectAkt[nr] = rectStart;
		animationFloatStart[nr] = floatStart;
		animationFloatEnd[nr] = floatEnd;
		animationFloatAkt[nr] = floatStart;
		
	}
	
	/// <summary>
	/// The skin is set before any drawing so every control in MenuFrame uses it. MenuFrame runs
	/// once for each GUI event, not once per frame.
	/// </summary>
	void OnGUI(){
		GUI.skin = guiSkin;
		MenuFrame ();
	}
	
	void Update() {
		// Rebuilds the layout only when the window size changes, apart from the zoom modes below.
		if (Screen.width != screenWidth || Screen.height != screenHeight){
			InitSize();
		}

		// Linear interpolation: with a 0.5 s duration started at 10.0, at time 10.2 t is 0.4, so a
		// value going from 1 to 2 reads 1.4. A zero duration takes the finished branch at once, so
		// nothing is divided by zero.
		for(int i=0;i<animationen;i++){
			if(animationStatus[i] == 1){
				if(animationStartzeit[i]+ animationDauer[i] <= Time.time){
					animationStatus[i]=2;
					animationRectAkt[i] = animationRectEnd[i];
					animationFloatAkt[i] = animationFloatEnd[i];
				}else{
					float t = (Time.time - animationStartzeit[i]) / animationDauer[i];
					animationRectAkt[i].x = animationRectStart[i].x + (animationRectEnd[i].x - animationRectStart[i].x) * t;
					animationRectAkt[i].y = animationRectStart[i].y + (animationRectEnd[i].y - animationRectStart[i].y) * t;
					animationRectAkt[i].width = animationRectStart[i].width + (animationRectEnd[i].width - animationRectStart[i].width) * t;
					animationRectAkt[i].height = animationRectStart[i].height + (animationRectEnd[i].height - animationRectStart[i].height) * t;
					animationFloatAkt[i] = animationFloatStart[i] + (animationFloatEnd[i] - animationFloatStart[i]) * t;
				}
			}
		}
		
		// Runs after the animation step so the layout uses this frame's zoom value. When slot 3
		// has finished, one last InitSize applies the end value before the mode drops from 2 or 3
		// to 0 or 1.
		if(zoomMode > 1) {
			InitSize();
			if(animationStatus[3] == 2) {
				zoomMode = zoomMode - 2;
				animationStatus[3] = 0;
			}
		}
	}
	
	//Menu Allgemein
	private void MenuFrame(){
		// Per-pass reset. The object counter restarts, and the controller is switched back on each
		// time; the screen code may switch it off during this pass.
		guiObjectAnz = 0;
		inputController.controllerOff = false;
		
		touchControlBlock = touchClick;
		
		switch (menu) {
			 case 0:
				MenuMain();
				break;
			 case 1:
				MenuPlay();			
				break;
			 case 2:
				MenuRennenEnde();
				break;
			 case 3:
				MenuRennenAuswahl();
				break;
			 case 4:
				MenuRennenStrecke();					
				break;
			case 5:
				MenuMainVersion();
				break;
			case 6:
				MenuPlayLeagueLicense();
				break;
			case 7:
				MenuTrainingAuswahl();
				break;
			case 8:
				MenuTrainingStrecke();
				break;
			case 9:
				MenuWerkstattLevel();
				break;
			case 10:
				MenuWerkstattUpgrade();
				break;
			case 11:
				MenuWerkstattBalance();
				break;
			case 12:
				MenuNetzwerkAuswahl();
				break;
			case 13:
				MenuNetzwerkGamelist();
				break;
			case 14:
				MenuNetzwerkGame();			
				break;
			case 15:
				MenuNetzwerkStreckenauswahl();
				break;
			case 16:
				MenuNetzwerkStrecke();					
				break;
			case 17:
				MenuNetzwerkRennenEnde();
				break;
			case 18:
				MenuPeopleAuswahl();
				break;
			case 19:
				MenuPeopleData();
				break;
			case 20:
				MenuNetzwerkStreckeEdit();
				break;
			case 21:
				MenuSettingsAuswahl();
				break;
			case 22:
				MenuSettingsGrafik();
				break;
			case 23:
				MenuSettingsSound();
				break;
			case 24:
				MenuSettingsSteuerung();
				break;
			case 25:
				MenuSettingsController();
				break;
			case 26:
				MenuSettingsControllerDisplay();
				break;
			case 27:
				MenuSettingsControllerCalibrate();
				break;
			case 28:
				MenuSettingsControllerReset();
				break;
			case 29:
				MenuShopAuswahl();
				break;
			case 30:
				MenuShopOrder();
				break;
			case 31:
				MenuShopOrderId();
				break;
			case 32:
				MenuHighscore();
				break;
			case 33:
				MenuPeopleDelete();
				break;
			case 34:
				MenuMessageBewertung();
				break;
			case 35:
				MenuTrainingEnde();
				break;
			case 36:
				MenuMessageRaceFinishedBonus();
				break;
			case 37:
				MenuSettingsGrafikAntiAliasing();
				break;
		}
		
		// Each icon assigns `menu` separately, so if two report a press in the same pass, the
		// later check wins. The workshop is entered with a preselection of −2.
		if(zoomMode == 0) {
			
			GrafikMenuHeadline();
			
			GrafikMenuFlag();
			if(GrafikMenuWerkstatt()){
				menu = MenuInit(9,-2);}
			if(GrafikMenuShop()){
				menu = MenuInit(29,0);}
			if(GrafikMenuSettings()){
				menu = MenuInit(21,0);}
			if(GrafikMenuPeople()){
				menu = MenuInit(18,0);}
			if(GrafikMenuHighscore()){
				menu = MenuInit(32,0);}
		}
		// The zoom toggle is hidden on screens 0, 1 and 5, the same screens on which MenuInit
		// resets zoom.
		if(menu != 0 && menu != 1 && menu != 5 && GrafikZoom()){
			GuiZoomSwitch();}
		
		// Runs last, after the screen and icons have registered their GUI objects for this pass.
		GuiInputController();
	}
	
	/// <summary>
	/// Callers must store the result in `menu`. While this runs, `menu` still holds the old screen,
	/// which the exit hooks below depend on. Screens with no case in the switch (such as 11, 12,
	/// 20, 22 to 25, 33, 36 and 37) change without an init step.
	/// </summary>
	int MenuInit (int newMenu, int vorauswahl){
	
		// Any move to a screen other than 14, 17 or 1 closes an open network game.
		if (networkController.networkGame && newMenu!=14 && newMenu!=17 && newMenu!=1) {
			NetworkClose();}
		
		if(newMenu==0 || newMenu==1 || newMenu==5) {
			GuiZoomReset();}
		if(menu==2) {
			MenuRennenEndeExit();}
		if(menu==2 || menu==35){
			variables.AdMobShow();}
		// Leaving screen 22 may replace the target screen with the value its exit routine returns.
		if(menu==22) {
			newMenu = MenuSettingsGrafikExit(newMenu);}
		
		// Only finished slots are cleared, so animations still running carry over into the new
		// screen.
		for(int i=0;i<animationen;i++){
			if(animationStatus[i]>1){
				animationStatus[i] = 0;}
		}
		
		switch (newMenu) {
			case 0:
				MenuMainInit();
				break;
			case 1:
				MenuPlayInit(vorauswahl);
				break;
			case 2:
				MenuRennenEndeInit();
				break;
			case 3:
				MenuRennenAuswahlInit(vorauswahl);
				break;
			case 4:
				MenuRennenStreckeInit();
				break;
			case 5:
				MenuMainVersionInit();
				break;
			case 6:
				MenuPlayLeagueLicenseInit();
				break;
			case 7:
				MenuTrainingAuswahlInit(vorauswahl);
				break;
			case 8:
				MenuTrainingStreckeInit();
				break;
			case 9:
				MenuWerkstattLevelInit(vorauswahl);
				break;
			case 10:
				MenuWerkstattUpgradeInit();
				break;
			case 13:
				MenuNetzwerkGamelistInit();
				break;
			case 14:
				MenuNetzwerkGameInit();
				break;
			case 15:
				MenuNetzwerkStreckenauswahlInit(vorauswahl);
				break;
			case 16:
				MenuNetzwerkStreckeInit(vorauswahl);
				break;
			case 17:
				MenuNetzwerkRennenEndeInit();
				break;
			case 18:
				MenuPeopleAuswahlInit(vorauswahl);
				break;
			case 19:
				MenuPeopleDataInit();
				break;
			case 21:
				MenuSettingsAuswahlInit(vorauswahl);
				break;
			case 26:
				MenuSettingsControllerDisplayInit();
				break;
			case 27:
				MenuSettingsControllerCalibrateInit();
				break;
			case 28:
				MenuSettingsControllerResetInit();
				break;
			case 29:
				MenuShopAuswahlInit(vorauswahl);
				break;
			case 30:
				MenuShopOrderInit(vorauswahl);
				break;
			case 31:
				MenuShopOrderIdInit();
				break;
			case 32:
				MenuHighscoreInit();
				break;
			case 34:
				MenuMessageBewertungInit();
				break;
			case 35:
				MenuTrainingEndeInit();
				break;
		}
		
		return newMenu;
	}

	//Seitenaufbau Struktur
	
	void MenuMain(){
		
		//Game Start
		float h = z256+z128+z64;
		// Three cards, each w wide, separated by z32 gaps, for a total width of 3w + z64, which is
		// centred horizontally; the cards are also centred vertically.
		float w = z256+z32;
		float y = (screenHeight-h)/2f;
		float x1 = (screenWidth-3f*w-z64)/2f;
		float x2 = x1 + w + z32;
		float x3 = x2 + w + z32;
		// The cards open screens 7, 3 and 13. The info icon opens screen 1 with preselection 1.
		if(GrafikMainMenu(new Rect(x1,y,w,h),1)){
			menu = MenuInit(7,0);}
		if(GrafikMainMenu(new Rect(x2,y,w,h),2)){
			menu = MenuInit(3,0);}
		if(GrafikMainMenu(new Rect(x3,y,w,h),3)){
			menu = MenuInit(13,0);}
		if(GrafikMenuInfo()){
			menu = MenuInit(1,1);}
		
		//Exit
		bool exit = false;
		// Desktop builds draw an Exit button. Mobile builds quit when the key check returns
		// "escape", the key Unity reports for the Android back button.
		if(!variables.gameMobile){
			exit = GrafikMenuExit("Exit");
		}else if(GuiKeycheck() == "escape"){
			exit = true;
		}
		if(exit){
			Application.Quit();
		}
	}
	/// <summary>
	/// Empties the title shown on this screen.
	/// </summary>
	void MenuMainInit(){
		menuTitle = string.Empty;
	}
}
