/*
 * Runs one session of a boat race. Awake links or creates the shared Variables and
 * NetworkController objects, and Start picks intro, menu, training, race or tutorial from
 * variables.gameMode. Track setup instantiates the course, copies its checkpoint lines and start
 * positions, spawns the boats and sizes every per-boat array to rennenBoote. Each frame, Update
 * runs the start phase or the border and checkpoint tests; crossings are detected by the sign of a
 * 2D cross product and feed lap times, the live ranking and highscores kept in PlayerPrefs and
 * posted online. FixedUpdate advances a ring-buffer index used for replays, and network games sync
 * slots, readiness, false starts and exits through RPCs.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 0618
public class GameController : MonoBehaviour
{
	// Werte von rennenStatus und boatStatus[], wie Tutorial.cs sie benennt
	public static class RennenStatus { public const int Vorbereitung = 0, Countdown = 1, Finish = 3, Disqualifiziert = 5; }
	/// <summary>
	/// Status 9 is the only status besides 2 that TutorialCheckSituation also runs border and
	/// checkpoint tests for.
	/// </summary>
	public static class BoatStatus { public const int Race = 2, Anchored = 9; }
   
  	/// <summary>
  	/// Created fresh in Awake. GameFramerate moves its level between levelMin and levelMax.
  	/// </summary>
  	public Quality quality;

	//Variables
	private Variables variables;
	private GameGUI gameGUI;
	private CameraController cameraController;
	private InputController inputController;
	private NetworkController networkController;
	//Prefabs
	public GameObject networkControllerPrefab;
	public GameObject variablesPrefab;
	//Objects
	public GameObject gameObjectGUI;
	public GameObject mainMenu;
	private GameObject mainCamera;
	/// <summary>
	/// Track prefabs indexed by terrainStrecke. The intro always uses the last entry, and
	/// highscores are stored per index.
	/// </summary>
	public GameObject[] strecke;
	public GameObject boatPrefab;
	public GameObject playerBoat;
	public AudioClip audioMusicMainClip;
	public AudioClip audioMusicOpenerClip;
	private AudioSource audioMusic;
	//Online Highscore Datenbank
	public string urlOnlineHighscoreLoad;
	public string urlOnlineHighscoreSave;
	public string urlOnlineHighscoreSum;
	//Terrain
	public Texture2D terrainLightmap;
	/// <summary>
	/// Index into strecke. It also forms the suffix of the PlayerPrefs highscore key and the track
	/// number sent online.
	/// </summary>
	public int terrainStrecke;
	private string terrainAnimation;
	/// <summary>
	/// Per-track factors, one per boat configuration value. A positive entry raises that value for
	/// computer boats in BoatConfiguration, scaled by levelDecimal.
	/// </summary>
	private float[] terrainConfiguration;
	//Rennen
	public int rennenStatus; // 0 Start > 1 Startphase > 2 Rennen > 3 Ende > 5 Disqualifiziert > 4 Fehlstart
	private int rennenRunden;
	private int rennenBoote;
	/// <summary>
	/// Finishing place of the player boat. It is incremented for every boat that crosses the finish
	/// while the player is still racing, including the player's own crossing, so it holds the
	/// player's place when RennenFinish runs.
	/// </summary>
	public int rennenErgebnis;
	/// <summary>
	/// Boat index at each rank, with rank 0 leading. It is the inverse of boatRanking, and
	/// BoatRanking swaps both arrays together.
	/// </summary>
	public int[] rennenRanking;
	/// <summary>
	/// Set for a rank once a boat at that rank has crossed a checkpoint while not leading, which
	/// marks that a time gap exists for it.
	/// </summary>
	public bool[] rennenRankingTime; // memory for fast Boote are in front of slow Boote
	/// <summary>
	/// Raised whenever a status or the order changes. No method in this class ever clears it.
	/// </summary>
	public bool rennenRankingChange;
	public bool rennenRankingTimeChange;
	/// <summary>
	/// Network handshake step: 1 after this peer's boats are placed, 2 after ready is reported, 3
	/// after the server's start broadcast, 4 once the lights go green. NetworkRennenErgebnis posts
	/// results only at 4.
	/// </summary>
	private int rennenNetworkStatus;
	/// <summary>
	/// Counts the player's false starts. RennenStartphase increments it before calling
	/// RennenFalsestart, so the first false start gives a restart and the second (counter 2, above
	/// 1) gives disqualification.
	/// </summary>
	private int rennenFalsestartCounter;
	private bool rennenNetworkErgebnis;
	/// <summary>
	/// Fee computed from the level in TerrainStreckeSetzen. It is shown later by RennenStartgebuehr
	/// only if it is positive.
	/// </summary>
	private int startgebuehr;
	//Boote
	public int boatPlayer; // Running Number as ID
	/// <summary>
	/// Copied from the track's StreckenController and exposed for other components. Nothing in this
	/// class reads it afterwards.
	/// </summary>
	public float boatDamage;
	public Texture[] boatTexture;
	public Color[] boatColor;
	public string[] boatPlayerName;
	/// <summary>
	/// Further codes used below: 6 to 8 are network exits (6 disconnect, 7 exit after finishing, 8
	/// other exit), 9 is anchored in the tutorial, and 10 marks a boat removed by BoatAllDelete.
	/// </summary>
	public int[] boatStatus; // 0: wait > 1: start > 2: race > 3: finished > 4: pause > 5: disqualified
	public Transform[] boatPosition;
	/// <summary>
	/// Completed laps per boat. BoatCheckPoint increments it whenever the boat's checkpoint index
	/// wraps to 0.
	/// </summary>
	private int[] boatRunde;
	/// <summary>
	/// Index of the next checkpoint line each boat must cross. It wraps to 0 at the end of a lap.
	/// </summary>
	private int[] boatCheckPosition;
	/// <summary>
	/// Number of timed crossings per boat. It is also the next free column in boatPositionTime, and
	/// BoatRanking compares it between boats to order them.
	/// </summary>
	private int[] boatPositionCounter;
	/// <summary>
	/// Each row has rennenRunden * checkDots columns. Times are written in crossing order and only
	/// while the boat's lap count is below rennenRunden.
	/// </summary>
	private float[,] boatPositionTime; // assigned to checkpoints and makro points (important for difference compare)
	/// <summary>
	/// Current rank of each boat, with 0 leading. It always mirrors rennenRanking.
	/// </summary>
	private int[] boatRanking;
	private Vector2[] boatStartposition;
	private float boatStartrotation;
	/// <summary>
	/// Server-only table indexed by boat slot. It holds the connection assigned to each network
	/// slot; the server's own slot holds Network.player.
	/// </summary>
	private NetworkPlayer[] boatNetwork;
	/// <summary>
	/// Server-only handshake state per network slot: 0 waiting for the boat, 1 boat configured or
	/// the server's own, 2 ready reported.
	/// </summary>
	private int[] boatNetworkStatus;
	/// <summary>
	/// Server-only map from boat slot to the row in networkController's player tables. It is used
	/// for texture and colour lookups.
	/// </summary>
	private int[] boatNetworkIndex;
	/// <summary>
	/// Counts boats announced through NetworkBoatConfigured. Setup completes when it reaches the
	/// number of other boats.
	/// </summary>
	private int boatNetworkCounter;
	/// <summary>
	/// Ready reports the server has received. It is decreased when a ready boat exits and reset on
	/// a false start.
	/// </summary>
	private int boatNetworkReadyCounter;
	/// <summary>
	/// Exits seen through NetworkBoatExit. They are subtracted from networkMembers when the server
	/// decides that everyone is ready.
	/// </summary>
	private int boatNetworkExitCounter;
	/// <summary>
	/// Set when the server link is lost before the start, so GameExit skips the exit RPC and the
	/// status report.
	/// </summary>
	private bool boatNetworkDisconnected;
	//Checkpunkte
	private int checkDots; // only normal Points
	/// <summary>
	/// Indexed like checkLeft. A 1 opens a border segment for the boat, and a 2 closes only an open
	/// segment whose stored endpoints are exactly equal to that line's endpoints.
	/// </summary>
	private int[] checkMakro; // 0: normal > 1: Border Start > 2: Border End
	//Boundary
	private Vector2[] checkLeft;  // points along Boundary left
	private Vector2[] checkRight; // points along Boundary right
	/// <summary>
	/// Per-boat slots, up to borderMax, for currently open border lines. BoatCheckBorder tests the
	/// boat against each active slot.
	/// </summary>
	private bool[,] borderActive;
	private Vector2[,] borderLeft;
	private Vector2[,] borderRight;
	/// <summary>
	/// Number of active border slots per boat. At zero, BoatCheckBorder skips its loop entirely.
	/// </summary>
	private int[] borderAnz;
	private int borderMax; // matches to border[]
	//Start- und Ziellinie
	private Vector2 startLeft;
	/// <summary>
	/// Start line endpoints, copied from checkpoint 0. After each false start both ends move 10
	/// units back along the player's heading.
	/// </summary>
	private Vector2 startRight;
	//Messung von Rundenzeit und Gesamtzeit
	public GUIText textData;
	/// <summary>
	/// Race clock in scaled seconds. Checkpoint times and highscore comparisons are stamped from
	/// it.
	/// </summary>
	public float timeRace;
	/// <summary>
	/// Follows timeRace while the player is still racing, so it freezes at the player's finish,
	/// disqualification or false start.
	/// </summary>
	public float timePlayer;
	private bool timeRunRace;
	private bool timeRunPlayer;
	//Highscore
	private float[] timeHighscoreOwn;
	/// <summary>
	/// Online record times, laid out like a row of boatPositionTime. They are compared entry by
	/// entry with the player's crossings.
	/// </summary>
	private float[] timeHighscoreTop;
	/// <summary>
	/// Set when the server returns an empty record list. The next qualifying finish is then
	/// submitted online without needing to beat anything.
	/// </summary>
	public bool timeHighscoreTopEmpty;
	public bool timeHighscoreOwnActive;
	public bool timeHighscoreTopActive;
	public bool timeHighscoreOwnSuccess;
	public bool timeHighscoreTopSuccess;
	/// <summary>
	/// Player time minus record time at the same checkpoint. A negative value means the player is
	/// ahead of the record.
	/// </summary>
	public float timeHighscoreOwnDifference;
	public float timeHighscoreTopDifference;
	/// <summary>
	/// The player's total race time, taken from the last column of the player's time row.
	/// </summary>
	public float timeHighscoreValue;
	public bool timeHighscoreChange;
	//Motorsound
	public float audioBoatSpeed;
	//Aufzeichnung und Playback
	public int logIndex; // Array Indices
	/// <summary>
	/// Mode 2 is used during setup and the race itself; GameLogPlayStart switches to 1, and
	/// GameLogRecStop or GameExit set 0.
	/// </summary>
	public int logMode; // 0: disabled > 1: play > 2: record
	/// <summary>
	/// Mode saved when a replay starts. GameLogPlayEnd restores it.
	/// </summary>
	private int logModeMemory;
	/// <summary>
	/// Set by GameLogRecStop to the index where recording stopped. FixedUpdate stops playback when
	/// the index reaches it again.
	/// </summary>
	private int logMemory; // Array Indices
	/// <summary>
	/// Raised by FixedUpdate at the end of playback. Update then calls GameLogPlayEnd, which clears
	/// it.
	/// </summary>
	private bool logStop;
	/// <summary>
	/// True once the buffer has wrapped at least once, so frames older than logMemory around the
	/// ring are valid for replay.
	/// </summary>
	private bool logCycle;
	public bool logEventOutsideWater;
	/// <summary>
	/// Frames per boat in each log array. Awake raises it to logSizeAdmin before Start allocates
	/// the arrays in TerrainBooteSetzen.
	/// </summary>
	private int logSize = 1500;
	private int logSizeAdmin = 25000;
	/// <summary>
	/// Replay length in seconds. It is converted to physics steps by dividing by
	/// Time.fixedDeltaTime, e.g. 10 / 0.02 = 500 frames.
	/// </summary>
	private float logPlayTime = 10f;
	/// <summary>
	/// Extra seconds added to the replay when the player left the water, e.g. 5 / 0.02 = 250 more
	/// frames.
	/// </summary>
	private float logPlayStep = 5f;
	/// <summary>
	/// Time scale restored when GameLogSpeedPause resumes playback.
	/// </summary>
	private float logSpeed = 1f; //backup last logSpeed
	/// <summary>
	/// The log arrays are indexed by boat and frame and allocated in TerrainBooteSetzen. This class
	/// reads only the player's position and rotation from them, to place the replay camera.
	/// </summary>
	public Vector3[,] logPosition;
	public Quaternion[,] logRotation;
	public Vector3[,] logVelocity;
	public Vector3[,] logAngularVelocity;
	public float[,] logMotor;
	public float[,] logSteer;
	public float[,] logCollisionCounter;
	public float cameraDistance; // only transfer for playView
	public bool cameraSwitch;
	/// <summary>
	/// Replay camera selection: 0 pilot, 1 side view, 2 top view, as handled in GameLogPlay and
	/// GameLogPlayEnd.
	/// </summary>
	public int cameraView;
	//Pausieren während Rennen
	public bool gamePause;
	/// <summary>
	/// True while a replay runs. It stops the race clock, the checkpoint checks and the
	/// disqualification handlers.
	/// </summary>
	private bool gameReplay;
	/// <summary>
	/// Asks GameLogPlayEnd to return to the pause screen instead of resuming the game.
	/// </summary>
	private bool gamePauseReplay;
	//Multiplayer Kommunikation beim Rennen
	public string messageText;
	//Framerate
	private bool framerateAutomatic;
	/// <summary>
	/// Starts negative so the first frames after loading are not timed. GameFramerate only sums
	/// frame time once the counter is positive.
	/// </summary>
	private int framerateCounter = -10;
	private float framerateTime;
	//Audio
	public float audioMusicMin = 0.3f;
	public float audioMusicMax = 0.65f;
	/// <summary>
	/// Smoothed music volume. AudioProcessor eases it toward a target each physics step.
	/// </summary>
	private float audioMusicVolume = 0.3f;
	/// <summary>
	/// Music preference from PlayerPrefs, multiplied in last, so a value of 0 silences the music at
	/// any volume.
	/// </summary>
	private float audioMusicVolumePref = 1.0f;
	/// <summary>
	/// Remaining fade-out time. Zero means no fade is running.
	/// </summary>
	private float audioMusicStopTime;
	private float audioMusicStopLevel;

	//-------- Initialisierung der Variablen und Auswahl des Spielmodus -------
	//------------------ BEGIN ------------------

	void Awake()
	{
		// Shared objects are linked before Start uses them. Variables and NetworkController are
		// reused when an object with their tag exists and otherwise created from prefabs; a
		// missing input or camera controller is only logged.
		GameObject referenceObject;
		//Variables Link
		referenceObject = GameObject.FindWithTag("Variables");
		if (referenceObject != null)
		{
			variables = referenceObject.GetComponent<Variables>();
		}
		// Tested apart from the tag search, so a tagged object without the component also falls
		// back to the prefab.
		if (variables == null)
		{
			referenceObject = Instantiate(variablesPrefab) as GameObject;
			variables = referenceObject.GetComponent<Variables>();
		}
		//NetworkController Link
		referenceObject = GameObject.FindWithTag("NetworkController");
		if (referenceObject != null)
		{
			networkController = referenceObject.GetComponent<NetworkController>();
		}
		if (networkController == null)
		{
			referenceObject = Instantiate(networkControllerPrefab) as GameObject;
			networkController = referenceObject.GetComponent<NetworkController>();
		}
		//InputController Link
		GameObject reference = GameObject.FindWithTag("InputController");
		if (reference != null)
		{
			inputController = reference.GetComponent<InputController>();
		}
		if (inputController == null)
		{
			Debug.Log("Cannot find 'InputController' script");
		}
		//CameraController Link
		mainCamera = GameObject.FindWithTag("MainCamera");
		if (mainCamera != null)
		{
			cameraController = mainCamera.GetComponent<CameraController>();
		}
		if (cameraController == null)
		{
			Debug.Log("Cannot find Main Camera");
		}
		//NetworkView activate
		if (!variables.networkGame) {GetComponent<NetworkView>().enabled = false;}
		//GUI
		gameGUI = gameObjectGUI.GetComponent<GameGUI>();
		//Quality
		quality = new Quality();
		// Must happen here, before Start: TerrainBooteSetzen sizes every log array from logSize.
		if (variables.gameAdmin)
		{
			logSize = logSizeAdmin;
		}
	}

	/// <summary>
	/// Audio and framerate settings are read first, then the mode's setup runs. Menu mode 1 builds
	/// no track and no boats.
	/// </summary>
	void Start()
	{
		//Audio
		InitAudio();
		//Framerate
		InitFramerate();
		//Gamemodes
		switch(variables.gameMode)
		{
		case 0:
			InitIntro();
			break;
		case 1:
			InitMenu();
			break;
		case 2:
			InitTraining();
			break;
		case 3:
			InitRennen();
			break;
		case 5:
			InitTutorial();
			break;
		}
	}
	
	/// <summary>
	/// Escape and Pause only act in training, race and tutorial. Escape ends a replay, leaves a
	/// paused or ended session, or pauses; Pause ends a replay and stays paused, resumes, or
	/// pauses.
	/// </summary>
	void Update()
	{
		if (variables.gameMode == 2 || variables.gameMode == 3 || variables.gameMode == 5)
		{
			if (inputController.Escape())
			{
				if (gameReplay)
				{
					GameLogPlayStop(false);
				}
				else if (gamePause)
				{
					GameExit();
				}
				else if (rennenStatus == 3 || rennenStatus == 4 || rennenStatus == 5)
				{
					// Finished, aborted or disqualified sessions leave directly instead of showing
					// the pause screen.
					GameExit();
				}
				else
				{
					GamePause();
				}
			}
			if (inputController.Pause())
			{
				if (gameReplay)
				{
					GameLogPlayStop(true);
				}
				else if (gamePause)
				{
					GameContinue();
				}
				else
				{
					GamePause();
				}
			}
			//Automatische Framerate
			if (framerateAutomatic && !gamePause && !gameReplay)
			{
				GameFramerate();
			}
		}
		//Aufzeichnung stoppen
		if (logStop)
		{
			// FixedUpdate raises logStop; the replay is closed here on the following frame.
			GameLogPlayEnd();
		}
		//Running Time Messung: Race is Game Time and Player is Boat Player Time
		if (timeRunRace && !gameReplay)
		{
			// Uses scaled Time.deltaTime, so slow-motion and a timeScale of 0 also slow or stop
			// the race clock.
			timeRace += Time.deltaTime;
		}
		if (timeRunPlayer && !gameReplay)
		{
			timePlayer = timeRace;
		}
		// Start-phase checks run while rennenStatus is 1. From 2 on, including finished or
		// disqualified states, the per-boat checks keep running for the other boats unless a
		// replay is playing.
		switch(variables.gameMode)
		{
		case 0:
			// Any key, pause or touch skips the intro.
			if (inputController.Escape() || inputController.Pause() || inputController.TouchActive())
			{
				GameIntroFinished();
			}
			break;
		case 1:
			break;
		case 2:
			if (rennenStatus == 1)
			{
				TrainingStartphase();
			}
			else if (rennenStatus > 1 && !gameReplay)
			{
				TrainingCheckSituation();
			}
			break;
		case 3:
			if (rennenStatus == 1)
			{
				RennenStartphase();
			}
			else if (rennenStatus > 1 && !gameReplay)
			{
				RennenCheckSituation();
			}
			break;
		case 5:
			if (rennenStatus == 1)
			{
				TutorialStartphase();
			}
			else if (rennenStatus > 1 && !gameReplay)
			{
				TutorialCheckSituation();
			}
			break;
		}
	}
	
	/// <summary>
	/// Advances the log ring buffer once per physics step while recording or playing. With logSize
	/// 1500, index 1499 steps to 1500, wraps to 0 and sets logCycle. In play mode, reaching
	/// logMemory (where recording stopped) raises logStop.
	/// </summary>
	void FixedUpdate()
	{
		if (logMode > 0 && !logStop)
		{
			//Array Indices
			logIndex ++;
			if (logIndex >= logSize)
			{
				logIndex = 0;
				logCycle = true;
			}
			//Array Stop bei Cycle Indices
			if (logMode == 1 && logIndex == logMemory)
			{
				logStop = true;
			}
		}
		//Continuous Audio Processing
		AudioProcessor();
	}

	//-------------------- END ---------------------

	//------------------- Audio Initialisierung ----------------------

	private void InitAudio()
	{
		//Audio Source from Camera
		audioMusic = GetComponent("AudioSource") as AudioSource;
		//Audio Music Mixer Setting
		audioMusicVolumePref = PlayerPrefs.GetFloat("VolumeMusic", 1);
		//Audio Source from Camera
		float volumeMain = PlayerPrefs.GetFloat("VolumeMain", 1);
		//Audio Mixer Setting
		if (PlayerPrefs.GetInt("SoundActive", 1) == 0)
		{
			// SoundActive 0 mutes everything through the listener, whatever main volume is stored.
			volumeMain = 0;
		}
		// Main volume goes to the global listener. The music preference read above is applied
		// later, each step, in AudioProcessor.
		AudioListener.volume = volumeMain;
	}

	//-------------------- Framerate Initialisierung ---------------------
	
	void InitFramerate()
	{
		// A missing key counts as 1, so automatic quality is on by default.
		framerateAutomatic = PlayerPrefs.GetInt("QualityAutomatic", 1) > 0
			? true : false;
	}

	//-------------------- Methoden Intro ---------------------

	void InitIntro()
	{
		// Fixed intro race: level 10, five boats, on the last track. coplayer hands the player
		// boat to its autopilot in TerrainBooteSetzen.
		Debug.Log("Intro");
		//intro start
		variables.level = 10;
		variables.boote = 5; // number of boats configure
		variables.coplayer = true; // set single player no start dialogue
		terrainStrecke = strecke.Length - 1; //last strecke
		InitTerrain();
		// Music starts half a second after setup.
		Invoke("AudioMusicOpener",0.5f);
		Screen.showCursor = false;
	}

	//--------------------- Methoden Menu ----------------------

	void InitMenu()
	{
		// Back to the menu: stops the track camera animation, parks the camera at a fixed pose,
		// and spawns the menu. Setting gameMode 1 ends the per-mode checks in Update, and
		// AudioMusicStop fades the music out over 3 seconds.
		Debug.Log("Menu");
		mainCamera.GetComponent<Animation>().Stop();
		cameraController.mode = 0;
		mainCamera.transform.position = new Vector3(200, -9950, 1500);
		mainCamera.transform.rotation = Quaternion.Euler(40, 120, 0);
		mainCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		Instantiate(mainMenu, new Vector3(0, 0, 0), Quaternion.identity);
		inputController.touchMode = 1;
		Screen.showCursor = true;
		variables.gameMode = 1;
		AudioMusicStop(3);
	}
	
	//--------------------- Methoden Training --------------------

	void InitTraining()
	{
		// Training, race and tutorial share the same setup. Their differences come later, from
		// gameMode checks inside the shared methods.
		Debug.Log("Training");
		terrainStrecke = variables.strecke;
		InitTerrain();
		Invoke("AudioMusicOpener",0.5f);
		inputController.touchMode = 2;
		Screen.showCursor = false;
	}
	
	//---------------------- Methoden Rennen ---------------------

	void InitRennen()
	{
		Debug.Log("Rennen");
		terrainStrecke = variables.strecke;
		InitTerrain();
		Invoke("AudioMusicOpener",0.5f);
		inputController.touchMode = 2;
		Screen.showCursor = false;
	}

	//-------------------- Methoden Tutorial ---------------------

	void InitTutorial()
	{
		Debug.Log("Tutorial");
		terrainStrecke = variables.strecke;
		InitTerrain();
		Invoke("AudioMusicOpener",0.5f);
		inputController.touchMode = 2;
		Screen.showCursor = false;
	}

	//-------------- Methoden Terrain Initialisieren ----------------

	void InitTerrain()
	{
		// Order matters. The track supplies checkDots, borderMax and start positions, which
		// TerrainBooteSetzen needs to size arrays and place boats; TerrainHighscoreLaden needs
		// rennenRunden and checkDots to parse times.
		TerrainStreckeSetzen(terrainStrecke);
		// On a network client this leaves boatPlayer at -1, so TerrainBooteSetzen returns at once;
		// boats are placed later, when the server's NetworkBoatPosition RPC arrives.
		TerrainBooteZuteilen();
		TerrainBooteSetzen();
		TerrainHighscoreLaden();
	}

	/// <summary>
	/// Copies everything the race needs from the track prefab's StreckenController into this
	/// class's fields.
	/// </summary>
	void TerrainStreckeSetzen(int nr)
	{
		//Strecke instantiate
		GameObject terrain;
		// Uses the prefab at index nr; an index outside strecke throws here.
		terrain = Instantiate(strecke[nr], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		StreckenController streckenController = terrain.GetComponent<StreckenController>();
		//terrain values
		cameraDistance = streckenController.cameraDistance;
		rennenRunden = variables.runden;
		rennenBoote = variables.boote;
		boatStartposition = streckenController.startposition;
		boatStartrotation = streckenController.startrotation;
		boatDamage = streckenController.damage;
		terrainConfiguration = streckenController.configuration;
		terrainAnimation = streckenController.animation;
		// Plays the camera flight that the track names.
		mainCamera.GetComponent<Animation>().Play(terrainAnimation);
		//Startgebühr nur bei lokalem Rennen
		if (variables.gameMode == 3 && !variables.networkGame && !variables.coplayer)
		{
			//calculate startgebuehr
			startgebuehr = variables.LevelStartgebuehr(variables.level);
			//startgebuehr should appear after the camera flight ended
			Invoke("RennenStartgebuehr",1.5f);
		}
		//checkpoints getter
		checkDots = streckenController.checkDots;
		checkMakro = streckenController.checkMakro;
		checkLeft = streckenController.checkLeft;
		checkRight = streckenController.checkRight;
		//border getter
		borderMax = streckenController.checkBorderMax;
		//Startlinie
		startLeft = checkLeft[0];
		startRight = checkRight[0];
	}

	//--------------------- Methoden Boote ---------------------
	void TerrainBooteZuteilen()
	{
		//Boote zuweisen unter Netzwerkspielern
		if (variables.networkGame)
		{		
			// Only the server deals slots. Each of networkMembers members, with member 0 being the
			// server itself, receives a distinct random slot.
			if (variables.networkServer)
			{
				// Seeds from whole seconds of Time.time.
				UnityEngine.Random.seed = (int) Time.time;
				int position;
				int[] boatsRandom = new int[variables.networkMembers];
				boatNetwork = new NetworkPlayer[variables.networkMembers];
				boatNetworkStatus = new int[variables.networkMembers];
				boatNetworkIndex = new int[variables.networkMembers];
				// -1 marks a free slot.
				for (int i = 0; i < variables.networkMembers; i++)
				{
					boatsRandom[i] = -1;
				}
				// Draws random slots until one is free, so every member lands in exactly one slot.
				// With 3 members, slots 0 to 2 end up holding 0, 1 and 2 in some order.
				for (int i = 0; i < variables.networkMembers; i++)
				{
					do
					{
						position = UnityEngine.Random.Range(0, variables.networkMembers);
					}
					while (boatsRandom[position] >= 0);
					boatsRandom[position] = i;
				}
				// Member 0 is the server's own boat and is ready at once. Member k > 0 maps to
				// Network.connections[k-1] and is told its slot by RPC.
				for (int i = 0; i < variables.networkMembers; i++)
				{
					if (boatsRandom[i] == 0)
					{
						//Position Nr ist Boat Player Position Nr vom Server
						boatPlayer = i;
						boatNetwork[i] = Network.player;
						boatNetworkStatus[i] = 1; // 1 = ready
					}
					else
					{
						//ID ist Nr des Players im Network
						boatNetwork[i] = Network.connections[boatsRandom[i]-1];
						boatNetworkStatus[i] = 0; // 0 = wait
						//Position Nr im Array an Client senden
						GetComponent<NetworkView>().RPC("NetworkBoatPosition", boatNetwork[i], i);
					}
				}
				Debug.Log("Boote zugeteilt");
			}
			else
			{
				// Clients wait with no slot until NetworkBoatPosition assigns one.
				boatPlayer = -1;
			}
		}
	}

	/// <summary>
	/// Returns while boatPlayer is negative; otherwise allocates all per-boat arrays, names and
	/// colours the boats, spawns the player's boat and, locally or on the server, the computer
	/// boats.
	/// </summary>
	void TerrainBooteSetzen()
	{
		// nur teilnehmende Boote
		if (boatPlayer < 0) {return;}
		//Boote
		GameObject boot;
		BoatController boatController;
		PlayerController playerController;
		Autopilot autopilot;
		Vector3 startPosition;
		Quaternion startRotation;
		// Profile of the local player; its name and texture index go to the player's slot.
		UserProfile userProfile = new UserProfile(0);
		// Texture index per boat; -1 means not yet chosen, so BoatColor can avoid indices already
		// taken.
		int[] boatColorIndex = new int[rennenBoote];
		Debug.Log("Boote setzen");
		//seed
		UnityEngine.Random.seed = (int) Time.time;
		//Schwierigkeitsgrad für Verteilung festlegen
		if (variables.level == 1)
		{
			// Level 1 uses the small dynamic range; every other level uses the normal one.
			variables.dynamicRange = variables.dynamicRangeSmall;
		}
		else
		{
			variables.dynamicRange = variables.dynamicRangeNormal;
		}
		//boatStatus[] für Rennen Switching Memory
		boatPlayerName = new string[rennenBoote];
		// Reallocated on every call, which discards any earlier state.
		boatStatus = new int[rennenBoote];
		boatPosition = new Transform[rennenBoote];
		//benötigte Felder für Rennen
		boatRunde = new int[rennenBoote];
		boatCheckPosition = new int[rennenBoote];
		boatPositionCounter = new int[rennenBoote];
		// One time column per timed checkpoint over all laps, e.g. 3 laps with 20 checkDots give
		// 60 columns per boat.
		boatPositionTime = new float[rennenBoote, rennenRunden * checkDots];
		boatRanking = new int[rennenBoote];
		rennenRanking = new int[rennenBoote];
		rennenRankingTime = new bool[rennenBoote];
		borderAnz = new int[rennenBoote];
		// Each boat can hold up to borderMax open border lines at once.
		borderActive = new bool[rennenBoote, borderMax];
		borderLeft = new Vector2[rennenBoote, borderMax];
		borderRight = new Vector2[rennenBoote, borderMax];
		// Each log array holds rennenBoote * logSize entries, e.g. 5 boats with the admin size
		// 25000 give 125000 entries per array.
		logPosition = new Vector3[rennenBoote, logSize];
		logRotation = new Quaternion[rennenBoote, logSize];
		logVelocity = new Vector3[rennenBoote, logSize];
		logAngularVelocity = new Vector3[rennenBoote, logSize];
		logMotor = new float[rennenBoote, logSize];
		logSteer = new float[rennenBoote, logSize];
		logCollisionCounter = new float[rennenBoote, logSize];
		//Textures und Player Name setzen und suchen
		int computer = 1;
		for (int i = 0; i < rennenBoote; i++)
		{
			// The local player's own slot takes the profile name and texture.
			if (i == boatPlayer)
			{
				//Boot Namen setzen
				boatPlayerName[i] = userProfile.name;
				//Boot Texture und Startart 
				boatColorIndex[i] = userProfile.textureIndex;
				// The server finds its own row in networkController's tables by comparing
				// connections; boatNetworkIndex exists only on the server.
				if (variables.networkGame && variables.networkServer)
				{
					//Boot Netzwerkswitching Memory
					for (int j = 0; j < networkController.networkMaxMembers; j++)
					{
						if (networkController.networkPlayerId[j] > 0 &&
							boatNetwork[i] == networkController.networkPlayer[j])
						{
							boatNetworkIndex[i] = j;
						}
					}
				}
			}
			else if (!variables.networkGame || i >= variables.networkMembers)
			{
				//Computer Namen setzen
				boatPlayerName[i] = "Computer " + computer.ToString();
				//Boot Texture und Startart 
				boatColorIndex[i] = -1;
				computer++;
			}
			else
			{
				//Network Players
				boatPlayerName[i] = "Network Player";
				//Boot Texture und Startart 
				boatColorIndex[i] = -1;
				// Only the server knows the connections, so on clients other network players keep
				// texture -1.
				if (variables.networkServer)
				{
					for (int j = 0; j < networkController.networkMaxMembers; j++)
					{
						if (networkController.networkPlayerId[j] > 0 &&
							boatNetwork[i] == networkController.networkPlayer[j])
						{
							boatNetworkIndex[i] = j;
						}
					}
					// The player row found above supplies the texture that player chose.
					boatColorIndex[i] = networkController.networkPlayerTextureIndex[boatNetworkIndex[i]];
				}
			}
		}
		//Boot Position und Richtung
		startPosition = new Vector3(
                                boatStartposition[boatPlayer].x,
                                0.0f,
                                boatStartposition[boatPlayer].y);
		// Every boat in the race shares this start heading.
		startRotation = Quaternion.Euler(0, boatStartrotation, 0);
		//Boot Instantiate
		if (variables.networkGame)
		{
			// Network.Instantiate creates the boat on every peer, so each peer spawns only the
			// boats it owns.
			boot = Network.Instantiate(boatPrefab, startPosition, startRotation, 0) as GameObject;
		}
		else
		{
			boot = Instantiate(boatPrefab, startPosition, startRotation) as GameObject;
		}
		//Boot Player Zuordnung
		boatPosition[boatPlayer] = boot.transform.Find("Boat");
		playerController = boatPosition[boatPlayer].GetComponent<PlayerController>();
		playerController.enabled = true;
		playerBoat = boatPosition[boatPlayer].gameObject;
		boatController = boatPosition[boatPlayer].GetComponent<BoatController>();
		// Mode 2 marks the human-driven boat.
		boatController.boatMode = 2;
		boatController.boatId = boatPlayer;
		if (variables.coplayer)
		{
			autopilot = boatPosition[boatPlayer].GetComponent<Autopilot>();
			autopilot.enabled = true;
			autopilot.id = boatPlayer;
			boatController.boatMode = 4; //Autopilot mit Kamerabewegung
		}
		//Boote Position und Richtung
		if (!variables.networkGame || variables.networkServer)
		{
		// Computer boats are spawned only in local games or by the server, and only in slots
		// beyond the network members.
		for (int i = 0; i < rennenBoote; i++)
		{
			if (i != boatPlayer)
			{
				if (!variables.networkGame || i >= variables.networkMembers)
				{
					startPosition = new Vector3(
                                    boatStartposition[i].x,
                                    0.0f,
                                    boatStartposition[i].y);
					//Boot Instantiate
					if (variables.networkGame)
					{
						boot = Network.Instantiate(boatPrefab, startPosition, startRotation, 0) as GameObject;
					}
					else
					{
						boot = Instantiate(boatPrefab, startPosition, startRotation) as GameObject;
					}
					boatPosition[i] = boot.transform.Find("Boat");
					// In a race, picks a random index not already used, and stores it so the next
					// computer boat avoids it too.
					boatColorIndex[i] = BoatColor(boatColorIndex);
					autopilot = boatPosition[i].GetComponent<Autopilot>();
					autopilot.enabled = true;
					autopilot.id = i;
					boatController = boatPosition[i].GetComponent<BoatController>();
					boatController.boatMode = 1;
					boatController.boatId = i;
					boatController.configurationAvailable = true;
					// Computer boats get values from BoatConfiguration(false), scaled to the
					// level.
					boatController.configuration = BoatConfiguration(false);
					boatController.configurationTextureIndex = boatColorIndex[i];
					boatController.configurationColor = boatColor[boatColorIndex[i]];
				}
			}
		}
		}
		//reset status since levels
		for (int i = 0; i < rennenBoote; i++)
		{
			// Same reset as RennenRestart: the rank order starts as slot order, with no laps, no
			// timed crossings and no open border lines.
			boatStatus[i] = 0;
			boatRunde[i] = 0;
			boatCheckPosition[i] = 0;
			boatPositionCounter[i] = 0;
			boatRanking[i] = i;
			rennenRanking[i] = i;
			rennenRankingTime[i] = false;
			for (int j = 0; j < borderMax; j++)
			{
				borderActive[i, j] = false;
			}
			borderAnz[i] = 0;
		}
		//Local Game Preplay on logMode 2
		if (!variables.networkGame || variables.networkMembers == 1)
		{
			// Networked games with other members finish setup only after the other boats report
			// through NetworkBoatConfigured.
			TerrainBooteAbschluss();
		}
	}

	/// <summary>
	/// Final setup step. It shows the GUI, flags a ranking redraw, and sets rennenNetworkStatus to
	/// 1, which GameReady requires before the handshake. It also starts recording the pre-race
	/// phase.
	/// </summary>
	void TerrainBooteAbschluss()
	{
		gameObjectGUI.SetActive(true);
		rennenRankingChange = true;
		rennenRankingTimeChange = true;
		rennenNetworkStatus = 1; // 1 = ready
		logMode = 2; //Local Game Preplay on logMode 2
	}
	
	/// <summary>
	/// Highscores apply only to races run with the track's standard lap count, because stored times
	/// must line up with rennenRunden * checkDots entries.
	/// </summary>
	void TerrainHighscoreLaden()
	{
		StreckenController streckenController = strecke[terrainStrecke].GetComponent<StreckenController>();
		if (variables.gameMode == 3 && rennenRunden == streckenController.runden)
		{
			//local Highscore
			string text = PlayerPrefs.GetString("Highscore"+terrainStrecke, "<>");
			// "<>" is the default for a missing key. Parsing also fails when any lap or checkpoint
			// tag is missing, which leaves timeHighscoreOwnActive false.
			if ((text != "<>") && GameHighscore2List(text, rennenRunden, checkDots, out timeHighscoreOwn))
			{
				timeHighscoreOwnActive = true;
			}
			//online Highscore
			StartCoroutine(OnlineHighscoreLoad(terrainStrecke));
		}
	}

	/// <summary>
	/// Called from RennenFinish. The player's last time entry, at index rennenRunden * checkDots -
	/// 1, is the total race time; it is compared with the profile, the local record and the online
	/// record.
	/// </summary>
	void TerrainHighscoreSichern()
	{
		string text;
		float[] zeitenNeu;
		UserProfile userProfile = new UserProfile(0);
		StreckenController streckenController = strecke[terrainStrecke].GetComponent<StreckenController>();
		if (!variables.coplayer && rennenRunden == streckenController.runden)
		{
			timeHighscoreValue = boatPositionTime[boatPlayer, rennenRunden * checkDots - 1];
			// A stored track time of 0 counts as none, so a first finish is always saved to the
			// profile and triggers the online league sum.
			if (timeHighscoreValue < userProfile.LoadTrackTime(terrainStrecke) ||
			    userProfile.LoadTrackTime(terrainStrecke) == 0)
			{
				userProfile.SaveTrackTime(terrainStrecke, timeHighscoreValue,
				                          strecke.Length - 1, variables.streckeAnzLiga);
				//online Sum
				StartCoroutine(OnlineHighscoreSum(userProfile));
			}
			//local prüfen auf Same or Better
			if (!timeHighscoreOwnActive)
			{
				// With no local record, any finish counts as a new one.
				timeHighscoreOwnSuccess = true;
			}
			else if (timeHighscoreOwn[rennenRunden * checkDots - 1] > timeHighscoreValue)
			{
				timeHighscoreOwnSuccess = true;
			}
			//local save
			if (timeHighscoreOwnSuccess)
			{
				// Copies the player's whole row, so the next run can compare at every checkpoint.
				zeitenNeu = new float[rennenRunden * checkDots];
				for (int i = 0; i < rennenRunden * checkDots; i++)
				{
					zeitenNeu[i] = boatPositionTime[boatPlayer,i];
				}
				// The profile stores only the total time, which is the last entry.
				userProfile.SaveHighscore(terrainStrecke, zeitenNeu[rennenRunden * checkDots - 1]);
				GameHighscore2String(zeitenNeu, rennenRunden, checkDots, out text);
				PlayerPrefs.SetString("Highscore"+terrainStrecke, text);
			}
			//online save
			if (timeHighscoreTopActive && timeHighscoreTop[rennenRunden * checkDots - 1] > timeHighscoreValue)
			{
				// The online record is beaten only when its total time is strictly greater.
				timeHighscoreTopSuccess = true;
			}
			// An empty online list also triggers a submission.
			if (timeHighscoreTopSuccess || timeHighscoreTopEmpty)
			{
				zeitenNeu = new float[rennenRunden * checkDots];
				for (int i = 0; i < rennenRunden * checkDots; i++)
				{
					zeitenNeu[i] = boatPositionTime[boatPlayer,i];
				}
				GameHighscore2String(zeitenNeu, rennenRunden, checkDots, out text);
				StartCoroutine(OnlineHighscoreSave(userProfile, terrainStrecke, timeHighscoreValue, text));
			}
		}
	}

	//-------------------- Methoden Rennen ---------------------

	void RennenStartReady()
	{
		rennenStatus = 1; //Startphase!!!!
		rennenRankingChange = true;
		// Every boat moves to status 1. RennenStartAblauf then runs the lights, and
		// RennenStartphase watches the player for a false start.
		for (int i = 0; i < rennenBoote; i++)
		{
			boatStatus[i] = 1;
		}
		StartCoroutine(RennenStartAblauf());
	}

	/// <summary>
	/// Ends the player's race. It freezes timePlayer, counts a victory for first place and saves
	/// highscores before building the message, so the highscore flags are already set. GameFinished
	/// shows the exit controls after 4 s, and the daily bonus is checked after 8 s.
	/// </summary>
	void RennenFinish()
	{
		rennenStatus = 3;
		rennenRankingChange = true;
		//Running Time Messung
		timeRunPlayer = false;
		//game statistik counter
		if (rennenErgebnis == 1)
		{
			UserProfile userProfile = new UserProfile(0);
			userProfile.SaveVictories(userProfile.victories + 1);
		}
		TerrainHighscoreSichern();
		// For example, a third-place finish with a new local record shows "Finish Position 3"
		// followed by "new Highscore".
		string text = "Finish Position " + rennenErgebnis;
		if (timeHighscoreOwnSuccess)
		{
			text += "\n<color=lime>new Highscore</color>";
		}
		if (timeHighscoreTopSuccess)
		{
			text += "\n<color=orange>new Track Record</color>";
		}
		gameGUI.MessageText(text);
		Invoke("GameFinished",4);
		//einmaliger Tagesbonus
		Invoke("RennenTagesbonus",8.0f);
	}

	/// <summary>
	/// time is the delay before GameFinished shows the exit controls; it is 0 when the boat left
	/// the water.
	/// </summary>
	void RennenDisqualifiziert(string text, float time)
	{
		rennenStatus = 5;
		rennenRankingChange = true;
		//Running Time Messung
		timeRunPlayer = false;
		gameGUI.MessageText(text);
		Invoke("GameFinished",time);
	}

	/// <summary>
	/// On a second false start the player becomes status 5 while the race keeps its status. On a
	/// first false start the race goes to 4, the clocks reset, boats already racing drop to 4, and
	/// a network game restarts ready counting.
	/// </summary>
	void RennenFalsestart(string text)
	{
		//falsestart zähler
		if (rennenFalsestartCounter > 1)
		{
			boatStatus[boatPlayer] = 5; //Boat Disqualification in next Check Situation
			rennenRankingChange = true; 
			//Running Time Messung
			timeRunPlayer = false;
			gameGUI.MessageText("False Start Repeat\nBoat Player disqualified");
			gameGUI.GuiExitActive(1,false);
		}
		else
		{
			rennenStatus = 4; //Falsestart
			rennenRankingChange = true; 
			//Running Time Messung restart
			timeRunPlayer = false;
			timeRunRace = false;
			timeRace = 0;
			//Boote Status Startphase nochmal
			for (int i = 0; i < rennenBoote; i++)
			{
				// Boats that started moving are paused; boats still at status 1 are left
				// unchanged.
				if (boatStatus[i] == 2)
				{
					boatStatus[i] = 4;
				}
			}
			gameGUI.MessageText(text);
			gameGUI.GuiExitActive(3,false);
			//network sync
			if (variables.networkGame)
			{
				// Status 1 lets GameReady run the ready handshake again after the restart.
				boatNetworkReadyCounter = 0;
				rennenNetworkStatus = 1;
			}
		}
	}

	/// <summary>
	/// Puts only the player's boat back at its start position, which earlier false starts may have
	/// moved back, and zeroes its motion. It then resets all per-boat race state and returns the
	/// race to status 0 with the camera start sequence.
	/// </summary>
	public void RennenRestart()
	{
		// The boat is placed 0.45 above the water plane.
		boatPosition[boatPlayer].position = new Vector3(
		                                    	boatStartposition[boatPlayer].x,
		                                    	0.45f,
		                                    	boatStartposition[boatPlayer].y);
		boatPosition[boatPlayer].rotation = Quaternion.Euler(
		                                    	0.0f,
		                                    	boatStartrotation,//eigentlich nur bei mitspielern notwendig
		                                    	0.0f);
		boatPosition[boatPlayer].GetComponent<Rigidbody>().velocity = Vector3.zero;
		boatPosition[boatPlayer].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		//reset status since levels
		for (int i = 0; i < rennenBoote; i++)
		{
			boatStatus[i] = 0;
			boatRunde[i] = 0;
			boatCheckPosition[i] = 0;
			boatPositionCounter[i] = 0;
			boatRanking[i] = i;
			rennenRanking[i] = i;
			rennenRankingTime[i] = false;
			for (int j = 0; j < borderMax; j++)
			{
				borderActive[i, j] = false;
			}
			borderAnz[i] = 0;
		}
		//Local Game Preplay on logMode 2
		if (!variables.networkGame || variables.networkMembers == 1)
		{
			TerrainBooteAbschluss();
		}
		//Spielverlauf Reset
		rennenStatus = 0;
		gameGUI.MessageTextClear();
		gameGUI.GuiExitActive(0,false);
		gameGUI.Ampel(0);
		gameGUI.NavigationssteuerungReset();
		cameraController.StartRepeat();
	}

	//Falschstart fehler solange Boat Player im Startbereich ist
	void RennenStartphase()
	{
		// Crossing the start line while the player is still at status 1, before green, counts as a
		// false start.
		if (BoatCheckStart() && boatStatus[boatPlayer] == 1)
		{
			//2. falsestart == Disqualifikation erst in CheckSituation!
			boatStatus[boatPlayer] = 5; //Boat Disqualification in next CheckSituation
			rennenRankingChange = true;
			//falsestart zähler
			rennenFalsestartCounter++;
			Debug.Log("Boat Player Frühstart");
			//Ziellinie versetzen
			float distance = -10;
			boatStartposition[boatPlayer] += new Vector2(
											 	boatPosition[boatPlayer].forward.x,
											 	boatPosition[boatPlayer].forward.z) * distance;
			startLeft += new Vector2(
			 	boatPosition[boatPlayer].forward.x,
			 	boatPosition[boatPlayer].forward.z) * distance;
			startRight += new Vector2(
			 	boatPosition[boatPlayer].forward.x,
			 	boatPosition[boatPlayer].forward.z) * distance;
			// Other peers learn of the false start and of the counter, which decides between a
			// restart and a disqualification.
			if (variables.networkGame)
			{
				GetComponent<NetworkView>().RPC("NetworkFalsestart",
				       				RPCMode.Others,
				       				boatPlayer,
				                    rennenFalsestartCounter);
			}
			RennenFalsestart("False Start");
		}
	}

	//Warten auf beweglichen Start
	IEnumerator RennenStartAblauf()
	{
		// Runs the start lights: a 3 s wait, then lights 1 to 3 every 1.5 s, 7.5 s in total. It
		// aborts as soon as rennenStatus leaves 1, which is what a first false start does.
		gameGUI.GuiSpeedActive(true);
		gameGUI.GuiTimeActive(true);
		gameGUI.GuiRankingActive(true);
		gameGUI.GuiRadarActive(true);
		gameGUI.Ampel(0);
		yield return new WaitForSeconds(3);
		if (rennenStatus != 1)
		{
			//Falschstart im Startfortgang: Abbruch des Ablaufs
			yield break;
		}
		for (int i = 1; i <= 3; i++)
		{
			gameGUI.Ampel(i);
			yield return new WaitForSeconds(1.5f);
			if (rennenStatus != 1)
			{
				//Falschstart im Startfortgang: Abbruch des Ablaufs
				yield break;
			}
		}
		// Status 1 becomes 2, racing. Network status 4 lets NetworkRennenErgebnis post results
		// later.
		rennenStatus ++;
		rennenRankingChange = true;
		rennenNetworkStatus = 4;
		//Running Time Messung
		timeRunRace = true;
		timeRunPlayer = true;
		// A boat already at status 5 from a second false start turns the player's race into a
		// disqualification.
		if (boatStatus[boatPlayer] == 5)
		{
			rennenStatus = 5; //Disqualifikation eingetreten
		}
		// Only boats still at status 1 start; paused or disqualified boats stay as they are.
		for (int i = 0; i < rennenBoote; i++)
		{
			if (boatStatus[i] == 1)
			{
				boatStatus[i] = 2; //Boote Status starten
			}
		}
		gameGUI.Ampel(4);
		// Main music starts only if the race actually began.
		if (rennenStatus == 2)
		{
			Invoke("AudioMusicMain",2.0f);
		}
	}

	/// <summary>
	/// Runs 1.5 s after track setup. Only if the race is still at status 0 does it count a played
	/// game and show the fee.
	/// </summary>
	void RennenStartgebuehr()
	{
		if (rennenStatus == 0)
		{
			UserProfile userProfile = new UserProfile(0);
			userProfile.SaveGames(userProfile.games + 1);
			//Meldung der Abzüge für Startgebühr
			if (startgebuehr > 0)
			{
				gameGUI.Startgebuehr(startgebuehr);
			}
		}
	}

	void RennenTagesbonus()
	{
		// Only for a finished, online race in race mode.
		if (rennenStatus == 3 && variables.gameMode == 3 && variables.online)
		{
			// The bonus is granted when CheckYesterday is true or row is 0. The shown day is row +
			// 1 and the amount 10 + row * 10, e.g. row 2 gives day 3 and 30.
			Bonus bonus = new Bonus(true);
			if (bonus.CheckYesterday() || bonus.row == 0)
			{
				gameGUI.Tagesbonus(bonus.row+1, 10 + bonus.row*10);
				bonus.UpdateToday();
				bonus.SaveBonus();
			}
		}
	}

	/// <summary>
	/// Each frame, for every racing boat, the border test runs first and the checkpoint test only
	/// while the boat is inside the borders. In network games a peer decides only for its own boat,
	/// and the server also for computer boats, so each outcome is decided once and broadcast.
	/// </summary>
	void RennenCheckSituation()
	{
		int check;
		for (int i = 0; i < rennenBoote; i++)
		{
			//K.O. Check
			if (boatStatus[i] == 2)
			{
				check = BoatCheckBorder(i);
				if (check > 0)
				{
					// Same ownership rule as BoatOutsideTimeout and BoatDestroyed.
					if (!variables.networkGame || i == boatPlayer ||
					    (Network.isServer && i >= variables.networkMembers))
					{
						boatStatus[i] = 5;
						rennenRankingChange = true;
						Debug.Log("Boat " + i + " disqualifiziert");
						if (variables.networkGame)
						{
							GetComponent<NetworkView>().RPC("NetworkBoatGameOver",
							                                RPCMode.Others,
							                                i, boatStatus[i]);
						}
						if (i == boatPlayer)
						{
							RennenDisqualifiziert("Boat Player disqualified", 3);
						}
						if (Network.isServer)
						{
							// The server checks after each change whether all network boats are
							// done.
							NetworkRennenErgebnis();
						}
					}
				}
				else
				{
					//Boote checken
					check = BoatCheckPoint(i);
					//Boot hat Ziel erreicht
					if (check == 1)
					{
						//Position erhöhen vor Statusänderung auf 3!!
						if (boatStatus[boatPlayer] == 2)
						{
							// The player's place is counted before any status becomes 3. Once the
							// player has finished, other boats no longer raise it.
							rennenErgebnis++;
						}
						boatStatus[i] = 3;
						rennenRankingChange = true;
						Debug.Log("Boat " + i + " finished");
						//Boat Player Finish beenden
						if (i == boatPlayer)
						{
							RennenFinish();
						}
						if (Network.isServer)
						{
							NetworkRennenErgebnis();
						}
					}
					// check 2 starts a new lap. The lap number is completed laps + 1, e.g. after
					// the first of 3 laps "Lap 2", and after the second "Final Lap".
					if (check == 2 && i == boatPlayer)
					{
						int runde = boatRunde[boatPlayer] + 1;
						if (runde == rennenRunden)
						{
							gameGUI.MessageTextTime("Final Lap", 3);
						}
						else
						{	
							gameGUI.MessageTextTime("Lap " + runde, 3);
						}
					}
					// Any crossing by the player updates the gaps. boatPositionCounter - 1 is the
					// entry just written, compared with the same entry of the stored record.
					if (check > 0 && i == boatPlayer)
					{
						//Anzeige Highscore Differenz
						if (timeHighscoreOwnActive)
						{
							timeHighscoreOwnDifference = timePlayer - 
								timeHighscoreOwn[boatPositionCounter[boatPlayer] - 1];
							timeHighscoreChange = true;
						}
						if (timeHighscoreTopActive)
						{
							timeHighscoreTopDifference = timePlayer - 
								timeHighscoreTop[boatPositionCounter[boatPlayer] - 1];
							timeHighscoreChange = true;
						}
					}
				}
			}
		}
	}

	//-------------------- Methoden Training ---------------------

	void TrainingStartReady()
	{
		// Same start as a race, without lights or false-start checks.
		rennenStatus = 1; //Startphase
		for (int i = 0; i < rennenBoote; i++)
		{
			boatStatus[i] = 1;
		}
		StartCoroutine(TrainingStartAblauf());
	}

	/// <summary>
	/// Boats still racing are set to 4, so the checks stop for them once the player has finished.
	/// </summary>
	void TrainingFinish()
	{
		rennenStatus = 3;
		rennenRankingChange = true;
		//Running Time Messung
		timeRunPlayer = false;
		//Boote Status
		for (int i = 0; i < rennenBoote; i++)
		{
			if (boatStatus[i] == 2)
			{
				boatStatus[i] = 4;
			}
		}
		gameGUI.MessageText("Training Finished");
		Invoke("GameFinished",3);
	}

	void TrainingDisqualifiziert(string text, float time)
	{
		rennenStatus = 5;
		rennenRankingChange = true;
		//Running Time Messung
		timeRunPlayer = false;
		gameGUI.MessageText(text);
		Invoke("GameFinished",time);
	}

	/// <summary>
	/// Training has no false start: crossing the start line at status 1 starts the clock and all
	/// boats at once.
	/// </summary>
	void TrainingStartphase()
	{
		if (BoatCheckStart())
		{
			rennenStatus ++;
			rennenRankingChange = true;
			//Running Time Messung
			timeRunRace = true;
			timeRunPlayer = true;
			for (int i = 0; i < rennenBoote; i++)
			{
				boatStatus[i] = 2; //Boote Status starten
			}
		}
	}

	//Warten auf Start bei Trainingsrennen
	IEnumerator TrainingStartAblauf()
	{
		// After 3 s the coroutine ends unless the status is 1 or 2. With status 1 and more than
		// one boat, or with coplayer set, it starts the race itself; a lone human boat keeps
		// waiting for the start line crossing.
		gameGUI.GuiSpeedActive(true);
		gameGUI.GuiTimeActive(true);
		gameGUI.GuiRankingActive(true);
		gameGUI.GuiRadarActive(true);
		gameGUI.Ampel(0);
		yield return new WaitForSeconds(3);
		if (rennenStatus != 1 && rennenStatus !=2) {yield break;}
		if ((rennenBoote > 1 && rennenStatus == 1) || variables.coplayer)
		{
			rennenStatus ++;
			rennenRankingChange = true;
			//Running Time Messung
			timeRunRace = true;
			timeRunPlayer = true;
			for (int i = 0; i < rennenBoote; i++)
			{
				boatStatus[i] = 2; //Boote Status starten
			}
		}
		gameGUI.Ampel(4);
	}

	/// <summary>
	/// Training runs no border test; only checkpoints, laps and finish are tracked.
	/// </summary>
	void TrainingCheckSituation()
	{
		for (int i = 0; i < rennenBoote; i++)
		{
			//Boote checken
			if (boatStatus[i] == 2)
			{
				int check = BoatCheckPoint(i);
				//Boot hat Ziel erreicht
				if (check == 1)
				{
					//Position erhöhen vor Statusänderung auf 3!!
					if (boatStatus[boatPlayer] == 2)
					{
						rennenErgebnis++;
					}
					boatStatus[i] = 3;
					rennenRankingChange = true;
					Debug.Log("Boat " + i + " finished");
					//Boat Player Finish beenden
					if (i == boatPlayer)
					{
						TrainingFinish();
					}
				}
				else if (check == 2 && i == boatPlayer)
				{
					int runde = boatRunde[boatPlayer] + 1;
					if (runde == rennenRunden)
					{
						gameGUI.MessageTextTime("Final Lap", 3);
					}
					else
					{	
						gameGUI.MessageTextTime("Lap " + runde, 3);
					}
				}
			}
		}
	}

	//-------------------- Methoden Tutorial ---------------------

	void TutorialStartReady()
	{
		rennenStatus = 1; //Startphase
		for (int i = 0; i < rennenBoote; i++)
		{
			boatStatus[i] = 1;
		}
		StartCoroutine(TutorialStartAblauf());
	}

	/// <summary>
	/// Same end as training, with the tutorial message.
	/// </summary>
	void TutorialFinish()
	{
		rennenStatus = 3;
		rennenRankingChange = true;
		//Running Time Messung
		timeRunPlayer = false;
		//Boote Status
		for (int i = 0; i < rennenBoote; i++)
		{
			if (boatStatus[i] == 2)
			{
				boatStatus[i] = 4;
			}
		}
		gameGUI.MessageText("Tutorial Finished");
		Invoke("GameFinished",3);
	}

	/// <summary>
	/// Unlike race and training, this calls GameRestart after the delay, which shows exit option 4
	/// together with the replay views.
	/// </summary>
	void TutorialDisqualifiziert(string text, float time)
	{
		rennenStatus = 5;
		rennenRankingChange = true;
		//Running Time Messung
		timeRunPlayer = false;
		gameGUI.MessageText(text);
		Invoke("GameRestart",time);
	}

	/// <summary>
	/// Unlike RennenRestart, this puts every boat back at its own start position and resets
	/// collision state and computer autopilots. It does not call TerrainBooteAbschluss.
	/// </summary>
	public void TutorialRestart()
	{
		//Player Boat Taster Reset
		BoatController boatController;
		//reset status
		for (int i = 0; i < rennenBoote; i++)
		{
			boatStatus[i] = 0;
			boatRunde[i] = 0;
			boatCheckPosition[i] = 0;
			boatPositionCounter[i] = 0;
			boatRanking[i] = i;
			rennenRanking[i] = i;
			rennenRankingTime[i] = false;
			//Taster Reset
			boatController = boatPosition[i].GetComponent<BoatController>();
			boatController.CollisionReset();
			if (i != boatPlayer)
			{
				boatController.autopilot.Reset();
			}
			//Position und Rotation
			boatPosition[i].position = new Vector3(
				boatStartposition[i].x,
				0.45f,
				boatStartposition[i].y);
			boatPosition[i].rotation = Quaternion.Euler(
				0.0f,
				boatStartrotation,
				0.0f);
			boatPosition[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
			boatPosition[i].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			for (int j = 0; j < borderMax; j++)
			{
				borderActive[i, j] = false;
			}
			borderAnz[i] = 0;
		}
		//Spielverlauf Reset
		rennenStatus = 0;
		gameGUI.MessageTextClear();
		gameGUI.GuiExitActive(0,false);
		gameGUI.Ampel(0);
		gameGUI.NavigationssteuerungReset();
		cameraController.StartRepeat();
	}

	void TutorialStartphase()
	{
		if (BoatCheckStart())
		{
			rennenStatus ++;
			rennenRankingChange = true;
			//Running Time Messung
			timeRunRace = true;
			timeRunPlayer = true;
			for (int i = 0; i < rennenBoote; i++)
			{
				boatStatus[i] = 2; //Boote Status starten
			}
		}
	}

	//Warten auf Start bei Tutorial
	IEnumerator TutorialStartAblauf()
	{
		// Unlike training, the tutorial always starts by itself after 3 s if still at status 1,
		// whatever the boat count.
		gameGUI.GuiSpeedActive(true);
		gameGUI.GuiTimeActive(true);
		gameGUI.GuiRankingActive(true);
		gameGUI.GuiRadarActive(true);
		gameGUI.Ampel(0);
		yield return new WaitForSeconds(3);
		if (rennenStatus != 1 && rennenStatus !=2) {yield break;}
		if (rennenStatus == 1)
		{
			rennenStatus ++;
			rennenRankingChange = true;
			//Running Time Messung
			timeRunRace = true;
			timeRunPlayer = true;
			for (int i = 0; i < rennenBoote; i++)
			{
				boatStatus[i] = 2; //Boote Status starten
			}
		}
		gameGUI.Ampel(4);
	}
	
	/// <summary>
	/// Like the race check without network ownership rules, and boats at status 9 are also tested.
	/// </summary>
	void TutorialCheckSituation()
	{
		for (int i = 0; i < rennenBoote; i++)
		{
			//K.O. Check
			if (boatStatus[i] == 2 || boatStatus[i] == 9)
			{
				int check = BoatCheckBorder(i);
				if (check > 0)
				{
					boatStatus[i] = 5;
					rennenRankingChange = true;
					Debug.Log("Boat " + i + " disqualifiziert");
					if (i == boatPlayer)
					{
						TutorialDisqualifiziert("Boat Player disqualified", 3);
					}
				}
				else
				{
					//Boote checken
					check = BoatCheckPoint(i);
					//Boot hat Ziel erreicht
					if (check == 1)
					{
						//Position erhöhen vor Statusänderung auf 3!!
						if (boatStatus[boatPlayer] == 2)
						{
							rennenErgebnis++;
						}
						boatStatus[i] = 3;
						rennenRankingChange = true;
						Debug.Log("Boat " + i + " finished");
						//Boat Player Finish beenden
						if (i == boatPlayer)
						{
							TutorialFinish();
						}
					}
				}
			}
		}
	}

	//-------------------- Methoden Intro ---------------------

	void IntroStartReady()
	{
		// The intro skips the lights: every boat races at once and the camera switch is cleared.
		// Update runs no checkpoint checks in mode 0.
		cameraSwitch = false;
		rennenStatus = 1; //Startphase
		for (int i = 0; i < rennenBoote; i++)
		{
			boatStatus[i] = 2;
		}
	}

	//------ Methoden Terrain: Boote Status, Checkpoints, Highscore ------

	public int BoatPositionCounter(int boat)
	{
		// Number of timed crossings for a boat, so other components can compare progress.
		return boatPositionCounter[boat];
	}

	/// <summary>
	/// Tests whether a boat crossed its next checkpoint line, using the line vector from the left
	/// end to the right end and the boat vector from the left end. A negative cross product counts
	/// as crossed, e.g. left (0,0), right (10,0) and boat (5,3) give 5*0 - 10*3 = -30. Returns 0
	/// for no crossing, 1 for finishing the last lap, 2 for a new lap and 3 for an ordinary
	/// checkpoint.
	/// </summary>
	int BoatCheckPoint(int boat)
	{
		int check = boatCheckPosition[boat];
		Vector2 checkVector = new Vector2(
			checkRight[check].x - checkLeft[check].x,
			checkRight[check].y - checkLeft[check].y);
		Vector2 boatVector = new Vector2(
			boatPosition[boat].position.x - checkLeft[check].x,
			boatPosition[boat].position.z - checkLeft[check].y);
		float crossProduct = boatVector.x * checkVector.y - checkVector.x * boatVector.y;
		if (crossProduct < 0)
		{
			//Highscore
			if (boatRunde[boat] < rennenRunden)
			{
				// The time is written at the boat's next column, then ranking is updated, so
				// BoatRanking sees the new count.
				boatPositionTime[boat, boatPositionCounter[boat]] = timeRace;
				boatPositionCounter[boat] ++;
				//BoatRanking checken
				BoatRanking(boat);
			}
			//Checkpoint wechseln
			do
			{
				// Advances at least once and keeps going while the new checkpoint is a border
				// point, so border points are passed without their own crossing test; each one
				// opens or closes a border slot on the way.
				check ++;
				boatCheckPosition[boat] ++;
				// Wrapping to 0 completes a lap, e.g. with 3 laps the third wrap returns 1.
				if (boatCheckPosition[boat] == checkLeft.Length)
				{
					boatCheckPosition[boat] = 0;
					boatRunde[boat] ++;
					if (boatRunde[boat] == rennenRunden)
					{
						//boat finished
						return 1;
					}
					else
					{
						//new runde
						return 2;
					}
				}
				//Abfrage Border sind Makropunkte
				if (checkMakro[check] == 1)
				{
					//in den bereich einfügen
					for (int i = 0; i < borderMax; i++)
					{
						// Uses the first free slot. If all borderMax slots are in use, the line is
						// not stored.
						if (borderActive[boat, i] == false)
						{
							borderAnz[boat]++;
							borderActive[boat, i] = true;
							borderLeft[boat, i] = checkLeft[check];
							borderRight[boat, i] = checkRight[check];
							break;
						}
					}
				}
				if (checkMakro[check] == 2)
				{
					//aus dem bereich entfernen
					for (int i = 0; i < borderMax; i++)
					{
						// Only a slot with identical endpoints is closed.
						if (borderActive[boat, i] == true &&
						    borderLeft[boat, i] == checkLeft[check] &&
						    borderRight[boat, i] == checkRight[check])
						{
							borderAnz[boat]--;
							borderActive[boat, i] = false;
							break;
						}
					}
				}
			}
			while (checkMakro[check] > 0);
			// An ordinary checkpoint was passed.
			return 3;
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 when the boat is past an open border line and within its length. A negative cross
	/// product puts the boat on the outer side, and positive dot products measured from each end
	/// toward the other keep it within the segment. With left (0,0) and right (10,0), a boat at
	/// (4,2) gives cross -20 and dots 40 and 60, so it hits; a boat at (12,2) fails the second dot
	/// with -20.
	/// </summary>
	int BoatCheckBorder(int boat)
	{
		if (borderAnz[boat] > 0)
		{
			for (int i = 0; i < borderMax; i++)
			{
				if (borderActive[boat, i])
				{
					//Vorne
					Vector2 borderVector = new Vector2(
						borderRight[boat, i].x - borderLeft[boat, i].x,
						borderRight[boat, i].y - borderLeft[boat, i].y);
					Vector2 boatVector = new Vector2(
						boatPosition[boat].position.x - borderLeft[boat, i].x,
						boatPosition[boat].position.z - borderLeft[boat, i].y);
					float crossProduct = boatVector.x * borderVector.y - borderVector.x * boatVector.y;
					if (crossProduct < 0 && Vector2.Dot(borderVector, boatVector) > 0)
					{
						//Hinten
						borderVector = new Vector2(
							borderLeft[boat, i].x - borderRight[boat, i].x,
							borderLeft[boat, i].y - borderRight[boat, i].y);
						boatVector = new Vector2(
							boatPosition[boat].position.x - borderRight[boat, i].x,
							boatPosition[boat].position.z - borderRight[boat, i].y);
						if (Vector2.Dot(borderVector, boatVector) > 0)
						{
							return 1;
						}
					}
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Half-plane test of the player boat against the possibly moved start line, without the
	/// segment bounds used for borders.
	/// </summary>
	bool BoatCheckStart()
	{
		Vector2 checkVector = new Vector2(
			startRight.x - startLeft.x,
			startRight.y - startLeft.y);
		Vector2 boatVector = new Vector2(
			boatPosition[boatPlayer].position.x - startLeft.x,
			boatPosition[boatPlayer].position.z - startLeft.y);
		float crossProduct = boatVector.x * checkVector.y - checkVector.x * boatVector.y;
		if (crossProduct < 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Called right after a boat's crossing count grows. It marks the boat's rank as having a gap,
	/// then moves the boat forward past each boat ahead with fewer crossings, swapping both rank
	/// arrays. With ranks [2,0,1], boat 1 at 5 crossings against boat 0 at 4 and boat 2 at 5 gives
	/// [2,1,0] and stops at boat 2, since 5 is not greater than 5.
	/// </summary>
	void BoatRanking(int boat)
	{
		if (boatRanking[boat] > 0)
		{
			rennenRankingTimeChange = true;
			rennenRankingTime[boatRanking[boat]] = true;
			int compareBoat = rennenRanking[boatRanking[boat]-1];
			while (boatPositionCounter[boat] > boatPositionCounter[compareBoat])
			{
				rennenRankingChange = true;
				rennenRanking[boatRanking[boat]] = compareBoat;
				rennenRanking[boatRanking[boat]-1] = boat;
				boatRanking[compareBoat]++;
				boatRanking[boat]--;
				if (boatRanking[boat] == 0) {break;}
				compareBoat = rennenRanking[boatRanking[boat]-1];
			}
		}
	}

	/// <summary>
	/// Otherwise draws from 0 to 6 (the integer Range excludes the upper bound) until the index is
	/// not already in boatColorIndex.
	/// </summary>
	int BoatColor(int[] boatColorIndex)
	{
		//keine Zufallsbootswahl für Training/Tutorial
		if (variables.gameMode == 2 || variables.gameMode == 5)
		{
			return 1; //lime Farbe
		}
		int boatColorCheck;
		bool freeColor;
		do
		{
			boatColorCheck = UnityEngine.Random.Range(0, 7);
			freeColor = true;
			for (int i = 0; i < boatColorIndex.Length; i++)
			{
				if (boatColorIndex[i] == boatColorCheck)
				{
					freeColor = false;
				}
			}
		}
		while(!freeColor);
		return boatColorCheck;
	}
	
	/// <summary>
	/// Time gap between a boat and a reference chosen by compareMode: 1 the leader, 2 the player, 3
	/// the boat one rank ahead, or itself when leading. Both are compared at the last checkpoint
	/// the trailing boat has passed, giving reference time minus boat time. A boat passing a
	/// checkpoint 1.5 s after the leader gets -1.5; equal ranks, or no crossing yet, give 0.
	/// </summary>
	public float BoatRankingTime(int boat, int compareMode)
	{
		int player = -1;
		int boatRank = -1;
		switch (compareMode)
		{
		case 1:
			boatRank = 0;
			player = rennenRanking[boatRank];
			break;
		case 2:
			player = boatPlayer;
			boatRank = boatRanking[player];
			break;
		case 3:
			if (boatRanking[boat] == 0)
			{
				boatRank = 0;
			}
			else
			{
				boatRank = boatRanking[boat]-1;
			}
			player = rennenRanking[boatRank];
			break;
		}
		int idx;
		if (boatRanking[boat] < boatRank)
		{
			idx = boatPositionCounter[player] - 1;
		}
		else if (boatRanking[boat] > boatRank)
		{
			idx = boatPositionCounter[boat] - 1;
		}
		else
		{
			return 0.0f;
		}
		if (idx < 0)
		{
			return 0.0f;
		}
		return boatPositionTime[player, idx] - 
			boatPositionTime[boat, idx];
	}

	/// <summary>
	/// Builds seven values between 0 and 1 for a boat. levelDecimal maps level 1 to levelMax onto 0
	/// to 1, e.g. level 4 of 10 gives 3/9 ≈ 0.33. fairplay sets every value to levelDecimal *
	/// staticConfigurationMultiplier; equalBoats copies the player's five profile values,
	/// duplicating entries 2 and 3, and returns at once.
	/// </summary>
	public float[] BoatConfiguration (bool fairplay)
	{
		int restZaehler = 0;
		float restSumme = 0;
		int configurationAnz = 7;
		int userProfileConfiguration = 5;
		float[] configurationValue = new float[configurationAnz];
		float[] configurationBonus = new float[configurationAnz];
		float levelDecimal = Mathf.Clamp01((variables.level-1f) / (variables.levelMax-1f));
		if (fairplay)
		{
			for(int i = 0; i < configurationValue.Length; i++)
			{
				configurationValue[i] = levelDecimal * variables.staticConfigurationMultiplier;
			}
		}
		else
		{
			UserProfile userProfile = new UserProfile(0);
			if (variables.equalBoats)
			{
				userProfile.LoadConfiguration(userProfileConfiguration,
				                              variables.staticConfigurationMultiplier); 
				configurationValue[0] = userProfile.configuration[0];
				configurationValue[1] = userProfile.configuration[1];
				configurationValue[2] = userProfile.configuration[2];
				configurationValue[3] = userProfile.configuration[2];
				configurationValue[4] = userProfile.configuration[3];
				configurationValue[5] = userProfile.configuration[3];
				configurationValue[6] = userProfile.configuration[4];
				return configurationValue;
			}
			//improve single player deterministic
			if (!variables.networkGame && userProfile.level == variables.level)
			{
				// In single player at the profile's level, sublevel progress raises the fraction,
				// e.g. sublevel 2 with sublevelMax 4 and levelMax 10 adds 2/4/10 = 0.05.
				levelDecimal = Mathf.Clamp01(levelDecimal + (float) userProfile.sublevel / 
					variables.sublevelMax / variables.levelMax);
			}
			for(int i = 0; i < configurationValue.Length; i++)
			{
				if (variables.gameMode == 3 || variables.gameMode == 0)
				{
					// Race and intro spread each value randomly within 0.3 of the level fraction,
					// clamped to 0 and 1.
					configurationValue[i] = Mathf.Clamp01(UnityEngine.Random.Range(
						levelDecimal-0.3f, levelDecimal+0.3f));
				}
				else
				{
					configurationValue[i] = levelDecimal;
				}
			}
		}
		Debug.Log("Boat Configuration Dezimallevel " + levelDecimal);
		//Kollisionsstatisik von Strecken anrechnen
		for(int i = 0; i < configurationValue.Length; i++)
		{
			// A track factor raises a value by as much as value + factor * levelDecimal can grow
			// before clamping at 1, e.g. value 0.9, factor 0.5 and levelDecimal 0.4 give min(1.1,
			// 1) - 0.9 = 0.1. restSumme sums the bonuses and restZaehler counts the raised
			// entries.
			if (terrainConfiguration[i] > 0)
			{
				Debug.Log("Configuration: " + terrainConfiguration[i]);
				configurationBonus[i] = Mathf.Clamp01(configurationValue[i] +
					terrainConfiguration[i] * levelDecimal) - configurationValue[i];
				restSumme += configurationBonus[i];
				restZaehler ++;
			}
			else
			{
				configurationBonus[i] = 0;
			}
		}
		//Stability Bugfix Abwertung
		if (configurationValue[1] > configurationValue[6])
		{
			// When value 1 exceeds value 6, entry 6 is raised to at least value 1, clamped. Its
			// bonus replaces its earlier one in restSumme and is counted once.
			Debug.Log("Stabilitätsausgleich");
			if (configurationBonus[6] == 0) {restZaehler ++;}
			restSumme -= configurationBonus[6];
			configurationBonus[6] = 
				Mathf.Clamp01(configurationValue[1]
				+ configurationBonus[6])
				- configurationValue[6];
			restSumme += configurationBonus[6];
		}
		//Aufrüstung so Einpassen, dass die anderen Werte sich anpassen
		if (restZaehler > 0)
		{
			// Raised entries get their bonus; every other entry loses an equal share of restSumme,
			// e.g. bonuses of 0.2 over two entries take 0.2 / 5 = 0.04 from each of the other
			// five.
			for(int i = 0; i < configurationValue.Length; i++)
			{
				if (configurationBonus[i] > 0)
				{
					Debug.Log("Aufrüstung: " + configurationBonus[i]);
						configurationValue[i] =  Mathf.Clamp01(
						configurationValue[i] + configurationBonus[i]);
				}
				else
				{
					configurationValue[i] -= restSumme / (configurationValue.Length - restZaehler);
				}
			}
		}
		return configurationValue;
	}

	/// <summary>
	/// Called when a boat stays out of the water. It follows the same ownership rule as the race
	/// check, and for the player it sets logEventOutsideWater, which makes the next replay longer
	/// by logPlayStep.
	/// </summary>
	public void BoatOutsideTimeout(int boat)
	{
		if (boatStatus[boat] == 2 && !gameReplay)
		{
			if (!variables.networkGame || boat == boatPlayer ||
			    (Network.isServer && boat >= variables.networkMembers))
			{
				boatStatus[boat] = 5;
				rennenRankingChange = true;
				Debug.Log("Boat " + boat + " aus dem Wasser");
				if (boat == boatPlayer)
				{
					logEventOutsideWater = true;
					if (variables.gameMode == 2)
					{
						TrainingDisqualifiziert("Boat Player out of practice", 0.0f);
					}
					else if (variables.gameMode == 3)
					{
						RennenDisqualifiziert("Boat Player out of race", 0.0f);
					}
				}
				if (variables.networkGame)
				{
					GetComponent<NetworkView>().RPC("NetworkBoatGameOver",
					                                RPCMode.Others,
					                                boat, boatStatus[boat]);
				}
				if (Network.isServer)
				{
					NetworkRennenErgebnis();
				}
			}
		}
	}
	
	/// <summary>
	/// Same flow for a boat destroyed by damage, with a 3 s delay before the exit controls.
	/// </summary>
	public void BoatDestroyed(int boat)
	{
		if (boatStatus[boat] == 2 && !gameReplay)
		{
			if (!variables.networkGame || boat == boatPlayer ||
			    (Network.isServer && boat >= variables.networkMembers))
			{
				boatStatus[boat] = 5;
				rennenRankingChange = true;
				Debug.Log("Boat " + boat + " destroyed");
				if (boat == boatPlayer)
				{
					if (variables.gameMode == 2)
					{
						TrainingDisqualifiziert("Boat Player damaged", 3);
					}
					else if (variables.gameMode == 3)
					{
						RennenDisqualifiziert("Boat Player damaged", 3);
					}
				}
				if (variables.networkGame)
				{
					GetComponent<NetworkView>().RPC("NetworkBoatGameOver",
					                                RPCMode.Others,
					                                boat, boatStatus[boat]);
				}
				if (Network.isServer)
				{
					NetworkRennenErgebnis();
				}
			}
		}
	}
	
	/// <summary>
	/// Maps world x and z from 0 to 2000 onto the lightmap, e.g. x 1000 on a 512-wide texture reads
	/// column 256, and returns that pixel's grayscale brightness.
	/// </summary>
	public float BoatLightmap(int boat)
	{
		int x = (int) Mathf.Round(boatPosition[boat].position.x
			/ 2000.0f * terrainLightmap.width);
		int y = (int) Mathf.Round(boatPosition[boat].position.z
			/ 2000.0f * terrainLightmap.height);
		Color pixel = terrainLightmap.GetPixel(x, y);
		return pixel.grayscale;
	}

	public void BoatAllDelete()
	{
		BoatController boatController; 
		for (int i = 0; i < rennenBoote; i++)
		{
			if (boatStatus[i] < 10)
			{
				// Status 10 marks a removed boat, so a second call skips it.
				boatStatus[i] = 10; 
				boatController = boatPosition[i].GetComponent<BoatController>();
				boatController.BoatDelete();
			}
		}
	}

	//Start Link für Network NetworkController.cs
	public void GameReady()
	{
		// Called when the pre-race phase ends. A network game needs status 1, boats placed;
		// otherwise the server closes connections whose boats never configured. When ready, the
		// peer reports to the server (directly on the server itself, by RPC on a client) and moves
		// to status 2. Local games start at once.
		if (variables.networkGame)
		{
			//Abfrage ob alle am Rennen mitspielen, bevor die Rennvorbereitung startet
			if (rennenNetworkStatus != 1)
			{
				Debug.Log("Netzwerkproblem: nicht alle Player gefunden");
				//nicht gefundene Boote löschen
				if (variables.networkServer)
				{
					for (int i = 0; i < variables.networkMembers; i++)
					{
						if (boatNetworkStatus[i] == 0)
						{
							Network.CloseConnection(boatNetwork[i], true);
							Network.RemoveRPCs(boatNetwork[i]);
						}
					}
				}
			}
			else
			{
				//Bereitschaft an Server melden
				if (variables.networkServer)
				{
					NetworkServerGameReady(boatPlayer, boatPlayerName[boatPlayer]);
				}
				else
				{
					GetComponent<NetworkView>().RPC("NetworkServerGameReady",
					                                RPCMode.Server,
					                                boatPlayer, boatPlayerName[boatPlayer]);
				}
				rennenNetworkStatus = 2;
			}
		}
		else 
		{
			GameStartReady();
		}
	}

	/// <summary>
	/// Sets cameraSwitch and runs the mode's start sequence; mode 4 uses the training start.
	/// </summary>
	void GameStartReady()
	{
		cameraSwitch = true;
		switch(variables.gameMode)
		{
		case 0:
			IntroStartReady();
			break;
		case 2:
			TrainingStartReady();
			break;
		case 3:
			RennenStartReady();
			break;
		case 4:
			TrainingStartReady();
			break;
		case 5:
			TutorialStartReady();
			break;
		}
	}

	//------- Methoden Pause während Rennen: Pause, Continue, Exit -------

	void GamePause()
	{
		// With other network members the world keeps running and only audio pauses. Otherwise time
		// stops, and once the race has started the replay views are offered.
		if (variables.networkGame && variables.networkMembers > 1)
		{
			gamePause = true;
			AudioListener.pause = true;
			gameGUI.MessageText("Multiplayer Game");
			gameGUI.GuiExitActive(1,true);
		}
		else
		{		
			Time.timeScale = 0.0f;
			gamePause = true;
			AudioListener.pause = true;
			gameGUI.MessageText("Game Paused");
			gameGUI.GuiExitActive(1,true);
			if (rennenStatus > 1)
			{
				gameGUI.Camera(GameLogCalculate());
			}
		}
	}

	/// <summary>
	/// Undoes both the time stop and the audio pause.
	/// </summary>
	void GamePauseEnd()
	{
		Time.timeScale = 1.0f;
		gamePause = false;
		AudioListener.pause = false;	
	}
	
	/// <summary>
	/// Finished, aborted or disqualified sessions restore their final message instead of clearing
	/// it.
	/// </summary>
	public void GameContinue()
	{
		GamePauseEnd();
		if (rennenStatus == 3  || rennenStatus == 4 || rennenStatus == 5)
		{
			gameGUI.MessageTextRestore();
			gameGUI.GuiExitActive(1,false);
		}
		else 
		{
			gameGUI.MessageTextClear();
			gameGUI.GuiExitActive(0,false);
			gameGUI.CameraOff();
		}
	}

	/// <summary>
	/// Invoked after the finish or disqualification delay. It stops recording so the replay buffer
	/// ends here, offers the replay views, and redraws the pause screen if the player paused in the
	/// meantime.
	/// </summary>
	void GameFinished()
	{
		if (variables.gameMode != 1)
		{
			GameLogRecStop();
			gameGUI.GuiExitActive(1,false);
			gameGUI.Camera(GameLogCalculate());
			if (gamePause)
			{
				GamePause();
			}
		}
	}

	/// <summary>
	/// Tutorial-only counterpart of GameFinished, with exit option 4.
	/// </summary>
	void GameRestart()
	{
		if (variables.gameMode == 5)
		{
			GameLogRecStop();
			gameGUI.GuiExitActive(4,false);
			gameGUI.Camera(GameLogCalculate());
			if (gamePause)
			{
				GamePause();
			}
		}
	}
	
	/// <summary>
	/// Leaves the session for the menu. It unpauses (stopping the music), marks an unfinished race
	/// as 4, and stops the clocks and recording. Network games announce the exit to all peers, with
	/// 7 after finishing and 8 otherwise, unless already disconnected; local games delete all
	/// boats.
	/// </summary>
	public void GameExit()
	{
		if (variables.gameMode != 1)
		{
			if (gamePause)
			{
				audioMusic.Stop();
				GamePauseEnd();
			}
			if (rennenStatus != 3 && rennenStatus != 5)
			{
				rennenStatus = 4; //Falsestart; Abbruch
			}
			//Running Time Messung
			timeRunRace = false;
			timeRunPlayer = false;
			gameGUI.GUIDelete();
			logMode = 0;
			//network exit
			if (variables.networkGame)
			{
				int boatExit = 8;
				if (boatStatus[boatPlayer] == 3) {boatExit = 7;}
				if (Network.isClient || Network.isServer)
				{
					if (!boatNetworkDisconnected)
					{
						GetComponent<NetworkView>().RPC("NetworkBoatExit",
						                                RPCMode.All,
						                                boatPlayer, boatExit);
						if (networkController.networkServer)
						{
							networkController.NetworkServerStatusInfo(Network.player, 4);
						}
						else
						{
							networkController.NetworkPlayerStatus(4);
						}
					}
				}
			}
			else
			{
				//Boote löschen
				BoatAllDelete();
			}
			InitMenu();
		}
	}

	/// <summary>
	/// Ends the intro: removes the GUI, the boats and the intro objects, then opens the menu.
	/// </summary>
	public void GameIntroFinished()
	{
		if (variables.gameMode == 0)
		{
			rennenStatus = 4; //Falsestart; Abbruch
			gameGUI.GUIDelete();
			//Boote löschen
			BoatAllDelete();
			GameObject logo = GameObject.FindWithTag("IntroController");
			Destroy(logo);
			//LogoAnimation
			GameObject logoAnimation = GameObject.FindWithTag("LogoAnimation");
			if (logoAnimation != null)
			{
				Destroy(logoAnimation);
			}
			//Menu
			InitMenu();
		}
	}

	/// <summary>
	/// Leaving the track area disqualifies the player through the current mode's handler, with a 3
	/// s delay.
	/// </summary>
	public void GameAreaExit()
	{
		boatStatus[boatPlayer] = 5;
		switch (variables.gameMode)
		{
		case 2:
			TrainingDisqualifiziert("Boat Player disqualified", 3);
			break;
		case 3:
			RennenDisqualifiziert("Boat Player disqualified", 3);
			break;
		case 5:
			TutorialDisqualifiziert("Boat Player disqualified", 3);
			break;
		}
	}

	//---------- Methoden Wiederholung mit CameraControle -----------

	private bool[] GameLogCalculate()
	{
		// The three replay views are offered only outside multiplayer and outside the tutorial.
		bool[] view = new bool[3];
		if (variables.networkGame && variables.networkMembers > 1 ||
		    variables.gameMode == 5)
		{
			view[0] = false;
			view[1] = false;
			view[2] = false;
		}
		else
		{
			view[0] = true;
			view[1] = true;
			view[2] = true;
		}
		return view;
	}

	/// <summary>
	/// Admin games play a short beep as feedback.
	/// </summary>
	public void GameLogSpeedNormal()
	{
		Time.timeScale = 1;
		if (variables.gameAdmin)
		{
			gameGUI.AmpelBeep(0.1f);
		}
	}

	/// <summary>
	/// Toggles between half and normal speed.
	/// </summary>
	public void GameLogSpeedSlow()
	{
		if (Time.timeScale == 0.5f)
		{
			Time.timeScale = 1;
		}
		else
		{
			Time.timeScale = 0.5f;
		}
	}

	/// <summary>
	/// Pausing stores the current speed so resuming restores it, e.g. half speed stays half speed.
	/// </summary>
	public void GameLogSpeedPause()
	{
		if (Time.timeScale == 0)
		{
			Time.timeScale = logSpeed;
		}
		else
		{
			logSpeed = Time.timeScale;
			Time.timeScale = 0;
		}
	}

	/// <summary>
	/// Holding Shift reduces the step to one frame in the same direction, e.g. -50 becomes -1.
	/// </summary>
	public void GameLogStep(int frames)
	{
		if (Input.GetKey(KeyCode.LeftShift))
		{
			frames = (int) Mathf.Sign(frames);
		}
		GameLogPlay(frames);
	}

	/// <summary>
	/// Moves logIndex by a number of frames within the recorded window and aims the replay camera.
	/// The window [ltBegin, ltTop] is given in unwrapped indices and ends at logMemory. With
	/// logSize 1500, logMemory 300 and logIndex 200, ltTop is 300 and ltBegin is -1200, or 0 before
	/// the buffer has wrapped.
	/// </summary>
	public void GameLogPlay(int frames)
	{
		int playView = -1;
		int ltTop, ltBegin;
		if (logMemory >= logIndex)
		{
			ltTop = logMemory;
			ltBegin = logMemory - logSize;
		}
		else
		{
			ltTop = logMemory + logSize;
			ltBegin = logMemory;
		}
		if (!logCycle) {ltBegin = 0;}
		// Steps are clamped to stay one frame inside either end. Reaching the newest end also
		// restores normal speed and pins the look point at the current index.
		if (frames < 0)
		{
			if (logIndex + frames <= ltBegin)
			{
				frames = ltBegin - logIndex + 1;	
			}
		}
		else
		{
			if (logIndex + frames >= ltTop)
			{
				frames = ltTop - logIndex - 1;
				//playView Offset
				playView = logIndex;
				GameLogSpeedNormal();
			}
		}
		logIndex += frames;
		//playView Offset
		if (playView < 0)
		{
			//playView vorschieben, um halbes playTimeIntervall
			playView = logIndex + (int) (logPlayTime / Time.fixedDeltaTime / 2);
		}
		// The camera normally sits half the replay length ahead, e.g. 10 / 0.02 / 2 = 250 frames;
		// past ltTop it moves halfway to it instead.
		if (playView > ltTop)
		{
			//nur halbe differenz aufrufen
			playView = logIndex + (ltTop - logIndex)/2;
		}
		//playView wrap around zählen
		if (playView < 0)        {playView += logSize;}
		if (playView >= logSize) {playView -= logSize;}
		//index wrap around zählen
		if (logIndex < 0)        {logIndex += logSize;}
		if (logIndex >= logSize) {logIndex -= logSize;}
		Debug.Log("Game Log Play Index:" + logIndex);
		//Camera Parameter setzen
		
		switch (cameraView)
		{
		// Side view: the camera sits 5 units beside the boat's logged position at playView, at
		// least 4 high. It goes to the right unless a ray hits within 5.5 units, then to the left,
		// then straight at the path, and looks at the boat's position at logIndex.
		case 1:
			float playViewMax = 4;
			float distanceView = 5;
			if (logPosition[boatPlayer, playView].y > playViewMax) {playViewMax = logPosition[boatPlayer, playView].y;}
			//Auto Seite (links rechts) ermitteln
			Quaternion buggyViewRotation = Quaternion.Euler(
				0.0f,
				logRotation[boatPlayer, playView].eulerAngles.y,
				0.0f);
			Vector3 direction = new Vector3(
				logPosition[boatPlayer, playView].x,
				playViewMax,
				logPosition[boatPlayer, playView].z);
			Vector3 sideRay = buggyViewRotation * Vector3.right;
			if (Physics.Raycast(direction, sideRay, (distanceView + 0.5f)))
			{
				Debug.Log("Hit right");
				sideRay = buggyViewRotation * Vector3.left;
				if (Physics.Raycast(direction, sideRay, (distanceView + 0.5f)))
				{
					Debug.Log("Hit left");
					sideRay = Vector3.zero;
				}
			}
			cameraSwitch = false;
			cameraController.view = 1;
			cameraController.SetCameraLook(direction + sideRay * distanceView, logPosition[boatPlayer, logIndex]);
			mainCamera.GetComponent<Camera>().nearClipPlane = variables.cameraNearClipPlaneSite;
			break;
		// Top view: 50 high and 10 units aside, trying left first, looking at a point 5 units
		// ahead of the boat's logged heading.
		case 2:
			playViewMax = 50;
			distanceView = 10;
			//Auto Seite (links rechts) ermitteln
			buggyViewRotation = Quaternion.Euler(
				0.0f,
				logRotation[boatPlayer, playView].eulerAngles.y,
				0.0f);
			direction = new Vector3(
				logPosition[boatPlayer, playView].x,
				playViewMax,
				logPosition[boatPlayer, playView].z);
			sideRay = buggyViewRotation * Vector3.left;
			if (Physics.Raycast(direction, sideRay, (distanceView + 0.5f)))
			{
				Debug.Log("Hit left");
				sideRay = buggyViewRotation * Vector3.right;
				if (Physics.Raycast(direction, sideRay, (distanceView + 0.5f)))
				{
					Debug.Log("Hit right");
					sideRay = Vector3.zero;
				}
			}
			cameraSwitch = false;
			cameraController.view = 2;
			cameraController.SetCameraLook(direction + sideRay * distanceView,
                     logPosition[boatPlayer, logIndex] + logRotation[boatPlayer, logIndex] * new Vector3(0.0f, 0.0f, 5));
			mainCamera.GetComponent<Camera>().nearClipPlane = variables.cameraNearClipPlaneTop;
			break;
		}
		// Applies the selected frame to every boat at once.
		GameLogFramePlay();
	}

	public void GameLogPlayView(int view)
	{
		cameraView = view; //Set Camera View
		cameraController.view = view;
	}

	/// <summary>
	/// Replays the last logPlayTime seconds, plus logPlayStep after the boat left the water, capped
	/// at logSize - 1 frames. It leaves pause, stops recording so logMemory marks the end, jumps
	/// back and switches to play mode; FixedUpdate then advances until logMemory.
	/// </summary>
	public void GameLogPlayStart(int view)
	{
		Debug.Log("Game Log Play Start:" + view);
		//Setwert
		int playTime = (int) (logPlayTime / Time.fixedDeltaTime);
		if (logEventOutsideWater)
		{
			playTime += (int) (logPlayStep / Time.fixedDeltaTime);
		}
		if (playTime > (logSize-1))
		{
			playTime = (logSize-1);
		}
		if (gamePause)
		{
			gamePauseReplay = true;
			GameContinue();
		}
		logModeMemory = logMode;
		GameLogRecStop();
		Debug.Log("Game Log Play IndexBefore:" + logIndex);
		cameraView = view;
 		GameLogPlay(-playTime);
		logMode = 1;
		gameReplay = true;
		gameGUI.CameraOff();
		gameGUI.GuiReplayActive(true);
	}

	/// <summary>
	/// Jumps to one frame before logMemory, so the next FixedUpdate reaches it and raises logStop;
	/// logMemory 0 wraps to logSize - 1.
	/// </summary>
	public void GameLogPlayStop(bool pause)
	{
		if (pause)
		{
			gamePauseReplay = true;
		}
		GameLogSpeedNormal();
		logIndex = logMemory - 1;
		if (logIndex < 0) {logIndex = logSize - 1;}
	}

	/// <summary>
	/// Restores the saved log mode and the pilot camera and applies the current frame. It then
	/// either returns to pause or offers the replay views again.
	/// </summary>
	private void GameLogPlayEnd()
	{
		logStop = false; //Abschaltung Logstop
		logMode = logModeMemory;
		gameReplay = false;
		cameraView = 0; //Set Pilot
		cameraSwitch = true;
		cameraController.view = 0;
		mainCamera.GetComponent<Camera>().nearClipPlane = variables.cameraNearClipPlanePilot;
		GameLogFramePlay();
		gameGUI.GuiReplayActive(false);
		//pause control
		if (gamePauseReplay)
		{
			gamePauseReplay = false;
			GamePause();
		}
		else
		{
			GameLogSpeedNormal();
			gameGUI.Camera(GameLogCalculate());
		}
	}

	/// <summary>
	/// Only when logMode is already 0 does it ask each boat to record a frame first. logMemory then
	/// marks the end of the valid log.
	/// </summary>
	private void GameLogRecStop()
	{
		if (logMode == 0) {GameLogFrameRecord();}
		logMode = 0;
		logMemory = logIndex;
	}
	
	/// <summary>
	/// Each boat's controller records its own state at the current logIndex.
	/// </summary>
	private void GameLogFrameRecord()
	{
		BoatController boatController;
		for (int i = 0; i < rennenBoote; i++)
		{
			boatController = boatPosition[i].GetComponent<BoatController>();
			boatController.LogRecord();
		}
	}
	
	/// <summary>
	/// Particles and collision smoke are refreshed after each jump, so effects match the replayed
	/// frame.
	/// </summary>
	private void GameLogFramePlay()
	{
		BoatController boatController;
		for (int i = 0; i < rennenBoote; i++)
		{
			boatController = boatPosition[i].GetComponent<BoatController>();
			boatController.LogPlay();
			boatController.InitParticles();
			boatController.CollisionSmokeCheck();
		}
	}

	//------------------ Methoden Highscore --------------------

	private bool GameHighscore2List(string text, int runden, int punkte,
	                                out float[] time)
	{
		// Parses times stored as <lapN><j>time</j></lapN> into a flat array at index lap * punkte
		// + j, e.g. lap 1, point 3 with 20 points goes to index 23. Any missing tag returns false;
		// an unparsable number leaves 0.
		time = new float[runden * punkte];
		string floatString;
		for (int i = 0; i < runden; i++)
		{
			for (int j = 0; j < punkte; j++)
			{
				if (variables.XmlParser(text, "lap" + i.ToString(), j.ToString(), out floatString))
				{
					float.TryParse(floatString, out time[i*punkte + j]);
				}
				else
				{
					return false;
				}
			}
		}
		return true;
	}

	private bool GameHighscore2String(float[] time, int runden, int punkte,
	                                 out string text)
	{
		// Inverse of GameHighscore2List. It returns false with empty text when the array size
		// differs from runden * punkte. The format ###0.# keeps one decimal, e.g. 63.27 becomes
		// 63.3 and 12.0 becomes 12.
		text = string.Empty;
		if (time.Length != (runden * punkte))
		{
			return false;
		}
		for (int i = 0; i < runden; i++)
		{
			text = text + "<lap" + i.ToString() + ">";
			for (int j = 0; j < punkte; j++)
			{
				text = text  + "<" + j.ToString() + ">"
				       + time[i * punkte + j].ToString("###0.#") + "</" + j.ToString() + ">";
			}
			text = text + "</lap" + i.ToString() + ">";
		}
		return true;
	}

	//------------------ Framrate Step Kontrolle ----------------

	void GameFramerate()
	{
		// Adaptive quality. Frame time is summed once the counter turns positive. Beyond 30
		// frames, an average below 25 fps lowers the quality and above 40 raises it, restarting
		// the count at -2; e.g. 31 frames in 1.55 s is 20 fps. In between, at 100 frames the count
		// and time are trimmed each frame, which keeps a sliding average.
		framerateCounter ++;
		if (framerateCounter > 0)
		{
			framerateTime += Time.deltaTime; 
		}
		if (framerateCounter > 30)
		{
			float framerate = (framerateCounter / framerateTime);
			if (framerate < 25)
			{
				if (quality.level > quality.levelMin)
				{
					quality.QualityDecrease();
					framerateCounter = -2;
					framerateTime = 0;
					Debug.Log("Quality Level: " + quality.level.ToString());
				}
			}
			else if (framerate > 40)
			{
				if (quality.level < quality.levelMax)
				{
					quality.QualityIncrease();
					framerateCounter = -2;
					framerateTime = 0;
					Debug.Log("Quality Level: " + quality.level.ToString());
				}
			}
			if (framerateCounter == 100)
			{
				framerateCounter --;
				framerateTime -= framerateTime/100;
			}
		}
	}

	//------------------ Fortlaufende Audio-Kontrolle ----------------

	void AudioProcessor()
	{
		//music
		float audioMusicVolumeMax;
		// While racing, the target music volume rises with boat speed, e.g. 0.3 + 30 / 150 = 0.5,
		// capped at audioMusicMax; the current volume eases toward it.
		if (rennenStatus == 2)
		{
			audioMusicVolumeMax = Mathf.Clamp(audioMusicMin + audioBoatSpeed / 150,
				audioMusicMin, audioMusicMax);
		}
		else
		{
			audioMusicVolumeMax = audioMusicMin;
		}
		audioMusicVolume = Mathf.Lerp(audioMusicVolume, audioMusicVolumeMax, Time.deltaTime * 0.3f);
		// During a fade, the volume is scaled by remaining time over total time each step; at 0
		// the source stops.
		if (audioMusicStopTime > 0)
		{
			audioMusicVolume = audioMusicVolume * audioMusicStopLevel * audioMusicStopTime;
			audioMusicStopTime -= Time.deltaTime;
			if (audioMusicStopTime <= 0)
			{
				audioMusicStopTime = 0;
				audioMusic.Stop();
			}
		}
		audioMusic.volume = audioMusicVolume * audioMusicVolumePref;
	}

	/// <summary>
	/// stopLevel is 1 / time, so stopLevel * remaining time runs from 1 down to 0 over the fade.
	/// </summary>
	void AudioMusicStop(float time)
	{
		audioMusicStopTime = time;
		audioMusicStopLevel = 1 / audioMusicStopTime;
	}
	
	/// <summary>
	/// The main loop plays only in training and race, and only if music is enabled.
	/// </summary>
	void AudioMusicMain()
	{
		if (PlayerPrefs.GetInt("SoundMusic", 1) > 0)
		{
			if (variables.gameMode == 2 || variables.gameMode == 3)
			{
				audioMusic.clip = audioMusicMainClip;
				audioMusic.loop = true;
				audioMusic.Play();
			}
		}
	}
	
	/// <summary>
	/// The opener plays once, in every mode that builds a track.
	/// </summary>
	void AudioMusicOpener()
	{
		if (PlayerPrefs.GetInt("SoundMusic", 1) > 0)
		{
			if (variables.gameMode == 2 || variables.gameMode == 3 ||
			    variables.gameMode == 5 || variables.gameMode == 0)
			{
				audioMusic.clip = audioMusicOpenerClip;
				audioMusic.loop = false;
				audioMusic.Play();
			}
		}
	}

	//------------------ Online Kontakt ----------------

	IEnumerator OnlineHighscoreLoad(int strecke)
	{
		// Create a form object for sending high score data to the server
		WWWForm form = new WWWForm();
		// Posts the track number and waits for the reply. Success marks variables.online and
		// parses the list; an empty list sets timeHighscoreTopEmpty so the next finish is
		// submitted; a transfer error marks the game offline.
		form.AddField("Track", strecke);

		// Create a download object
		WWW download = new WWW(urlOnlineHighscoreLoad, form);

		// Wait until the download is done
		yield return download;
		
		if(string.IsNullOrEmpty(download.error))
		{
			variables.online = true;
			string textList;
			if (variables.XmlParser(download.text, "OnlineHighscoreLoad", "list", out textList))
			{
				if (textList != string.Empty)
				{
					if (GameHighscore2List(textList, rennenRunden, checkDots, out timeHighscoreTop))
					{
						timeHighscoreTopActive = true;
					}
					else
					{
						Debug.Log("Highscore XML Error: " + textList);
					}
				}
				else
				{
					timeHighscoreTopEmpty = true;
				}
			}
			else
			{
				Debug.Log("XML Error: " + download.text);
			}
		}
		else
		{
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
		}
    }
	
	/// <summary>
	/// Submits a finished time and its checkpoint list. The MD5 hash is built from the same values
	/// sent in the form, in a fixed order, plus a fixed code.
	/// </summary>
	IEnumerator OnlineHighscoreSave (UserProfile userProfile, int strecke, float zeit, string liste)
    {
		string code = "<HIGHSCORE_SAVE_SECRET>";
		string key = userProfile.id.ToString()
			+ userProfile.name
			+ userProfile.level.ToString()
			+ variables.gameVersion.ToString()
			+ variables.GamePlatform()
			+ strecke.ToString()
			+ zeit.ToString()
			+ liste
			+ code;
		string hash = variables.CalculateMD5Hash(key);
		//Create a form object for sending high score data to the server
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", userProfile.id);
		form.AddField("Name", userProfile.name);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("PlayerLevel", userProfile.level);
		form.AddField("Track", strecke);
		form.AddField("Time", zeit.ToString());
		form.AddField("List", liste);
		form.AddField("Hash", hash);
		//Create a download object
		WWW download = new WWW(urlOnlineHighscoreSave, form);
		//Wait until the download is done
		yield return download;
        if(string.IsNullOrEmpty(download.error))
        {
			variables.online = true;
			//server Answer
			string textStatus;
			if (variables.XmlParser(download.text, "OnlineHighscoreSave", "status", out textStatus))
			{
				int status;
				int.TryParse(textStatus, out status);
			}
			else
			{
				Debug.Log("XML Error: " + download.text);
			}
        }
        else
        {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
        }
	}
    
	/// <summary>
	/// Sends the number of league tracks with a time and the sum of those times, hashed the same
	/// way as OnlineHighscoreSave.
	/// </summary>
	IEnumerator OnlineHighscoreSum(UserProfile userProfile)
    {
		int anz = userProfile.CalculateTrackTimeAnz(variables.streckeAnzLiga);
		float sum = userProfile.CalculateTrackTimeSum(variables.streckeAnzLiga);
		string code = "<HIGHSCORE_SUM_SECRET>";
		string key = userProfile.id.ToString()
			+ userProfile.name
			+ userProfile.level.ToString()
			+ variables.gameVersion.ToString()
			+ variables.GamePlatform()
			+ anz.ToString()
			+ sum.ToString()
			+ code;
		string hash = variables.CalculateMD5Hash(key);
		//Create a form object for sending high score data to the server
		WWWForm form = new WWWForm();
		form.AddField("PlayerId", userProfile.id);
		form.AddField("Name", userProfile.name);
		form.AddField("Version", variables.gameVersion.ToString());
		form.AddField("Platform", variables.GamePlatform());
		form.AddField("License", variables.gameLicense);
		form.AddField("PlayerLevel", userProfile.level);
		form.AddField("Highscores", anz);
		form.AddField("Time", sum.ToString());
		form.AddField("Hash", hash);
		//Create a download object
		WWW download = new WWW(urlOnlineHighscoreSum, form);
		//Wait until the download is done
		yield return download;
        if(string.IsNullOrEmpty(download.error))
        {
			variables.online = true;
			//server Answer
			string textStatus;
			if (variables.XmlParser(download.text, "OnlineHighscoreSum", "status", out textStatus))
			{
				int status;
				int.TryParse(textStatus, out status);
			}
			else
			{
				Debug.Log("XML Error: " + download.text);
			}
        }
        else
        {
			variables.online = false;
			Debug.Log("Error downloading: " + download.error);
        }
	}
	
    /// <summary>
    /// Keeps the last received text in messageText.
    /// </summary>
    void MessageReceiver(string text)
    {
        messageText = text;
    }

	//-------------- Network Disconnect Controller -------------

	void OnPlayerDisconnected(NetworkPlayer player)
	{
		// Server callback: gives the boat of the dropped connection exit status 6 on all peers.
		if (variables.gameMode == 2 || variables.gameMode == 3)
		{
			Debug.Log("Game Controller: Player disconnected");
			Network.RemoveRPCs(player);
			for (int i = 0; i < variables.networkMembers; i++)
			{
				if (boatNetwork[i] == player)
				{
					Debug.Log("Game Controller: Player disconnected boat " + i);
					GetComponent<NetworkView>().RPC("NetworkBoatExit",
					                                RPCMode.All,
					                                i, 6);
				}
			}
		}
	}
	/// <summary>
	/// Before the race starts, a lost server link sends the player to the menu without an exit RPC.
	/// </summary>
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		if (variables.gameMode == 2 || variables.gameMode == 3)
		{
			Debug.Log("Game Controller: Player disconnected from Server");
			if (rennenStatus < 2)
			{
				boatNetworkDisconnected = true;
				GameExit();
			}
		}
	}

	//----------------- Network Rennauswertung ------------------

	void NetworkRennenErgebnis()
	{
		//all boote finished
		for (int i = 0; i < variables.networkMembers; i++)
		{
			// Returns until every network player's boat has status 3 or higher. Then, once per
			// race and only after the start, the ranking is sent as chat lines: a title, a blank,
			// one line per boat and a blank. Network players are shown in their lobby colour.
			if (boatStatus[i] < 3)
			{
				return;
			}
		}
		//Rennende ermitteln
		int platzNr = 0;
		int[] rennenAusgabe = new int[rennenBoote];
		string[] text = new string[rennenBoote + 3];
		// rennenNetworkErgebnis makes later calls send nothing.
		if (!rennenNetworkErgebnis && rennenNetworkStatus == 4)
		{
			//nur 1x senden
			rennenNetworkErgebnis = true;
			for (int i = 0; i < rennenBoote; i++)
			{
				rennenAusgabe[i] = rennenRanking[i];
			}
			for (int i = 0; i < rennenBoote; i++)
			{
				platzNr ++;
				if (rennenAusgabe[i] < variables.networkMembers)
				{
				text[i+2] = "<b>" + platzNr + ".</b> " + "<color=#" +
						networkController.networkPlayerColor 
							[boatNetworkIndex[rennenAusgabe[i]]] +
							">" + boatPlayerName[rennenAusgabe[i]] + "</color>";
				}
				else
				{
					text[i+2] = "<b>" + platzNr + ".</b> " + boatPlayerName[rennenAusgabe[i]];
				}
			}
			text[0] = "<b>Final Race Results</b>";
			text[1] = string.Empty;
			text[text.Length-1] = string.Empty;
			//Chat Newline Reset over other Messages
			if (networkController.networkChat != string.Empty )
			{
				// An empty line is sent first if chat text is pending.
				networkController.NetworkChatSend(string.Empty, false);
			}
			//Chat Ausgabe
			for (int i = 0; i < text.Length; i++)
			{
				networkController.NetworkChatSend(text[i], false);
			}
		}
	}

	//----------------- Network Komponenten und RPC's ------------------

	public void NetworkBoatConfigured(int id, Transform transform)
	{
		// Records another peer's boat as it reports in. The server waits for networkMembers - 1
		// boats and a client for boote - 1, since each peer placed its own boat already.
		boatPosition[id] = transform;
		boatNetworkCounter ++;
		if (variables.networkServer)
		{
			boatNetworkStatus[id] = 1;
			//alle Boot Configurations fertig: Start first and fair for other Boats
			if (boatNetworkCounter == variables.networkMembers-1)
			{
				TerrainBooteAbschluss();
			}
		}
		else
		{
			//alle Boot Configurations fertig: Start first and fair for other Boats
			if (boatNetworkCounter == variables.boote-1)
			{
				TerrainBooteAbschluss();
			}
		}
		Debug.Log("Network Boat Configured: " + id);
	}

	private bool BoatIndexValid(int boat)
	{
		// Guards the RPC handlers: false before TerrainBooteSetzen allocated boatStatus, or for
		// slots outside it.
		return boatStatus != null && boat >= 0 && boat < boatStatus.Length;
	}

	//Status zeiten
	[RPC]
	void NetworkBoatGameOver(int boat, int status)
	{
		// Takes the owning peer's status for that boat as it is.
		if (!BoatIndexValid(boat)) {return;}
		Debug.Log("Network Boat Game Over: " + boat);
		boatStatus[boat] = status;
		rennenRankingChange = true;
		//Network Check for all Member Events
		if (Network.isServer)
		{
			NetworkRennenErgebnis();
		}
	}

	[RPC]
	void NetworkBoatExit(int boat, int status)
	{
		// Records an exit status from any peer. The server updates the results and stops counting
		// a boat that had reported ready. Once every network boat has status 6 or more, it sets
		// all boats below 3 to 4 and informs the other peers.
		if (!BoatIndexValid(boat)) {return;}
		Debug.Log("Network Boat Exit: " + boat);
		boatNetworkExitCounter ++;
		//Boat Disqualification oder Boat Player Fehlstart
		boatStatus[boat] = status;
		rennenRankingChange = true;
		if (variables.networkServer)
		{
			NetworkRennenErgebnis();
			if (boatNetworkStatus != null && boat < boatNetworkStatus.Length &&
			    boatNetworkStatus[boat] == 2)
			{
				boatNetworkReadyCounter --;
			}
			bool gameOver = false;
			// The flag becomes true while any network boat is still below status 6.
			for (int i = 0; i < variables.networkMembers; i++)
			{
				//rennen wird aktuell gespielt
				if (boatStatus[i] < 6)
				{
					gameOver = true;
				}
			}
			//Alle Netzwerkspieler sind fertig dieses Rennens
			if (!gameOver)
			{
				//rest Computer disqualifizieren
				for (int i = 0; i < rennenBoote; i++)
				{
					if (boatStatus[i] < 3)
					{
						boatStatus[i] = 4;
						GetComponent<NetworkView>().RPC("NetworkBoatExit",
						                                RPCMode.Others,
						                                i, boatStatus[i]);
					}
				}
			}
		}
	}

	[RPC]
	void NetworkBoatPosition(int position)
	{
		Debug.Log("Network Boat Position: " + position);
		// Client side of the slot deal: slots outside the boat and start-position arrays are
		// ignored; otherwise the boats are placed.
		if (position < 0 || position >= rennenBoote ||
		    boatStartposition == null || position >= boatStartposition.Length)
		{
			return;
		}
		boatPlayer = position;
		TerrainBooteSetzen();
	}

	[RPC]
	void NetworkGameStartReady(int members, string names) // Actual Members after Join needed
	{
		// Broadcast by the server once everyone is ready. Names come from
		// <boat><i>name</i></boat>, status becomes 3, and the mode's start sequence runs.
		Debug.Log("Network Game Start Ready");
		//Name setzen
		for (int i = 0; i < rennenBoote; i++)
		{
			variables.XmlParser(names, "boat", i.ToString(), out boatPlayerName[i]);
		}
		//Message Start Ready: Wartezeiten Synchronisieren
		rennenNetworkStatus = 3;
		GameStartReady();
	}
	
	[RPC]
	void NetworkFalsestart(int boat, int counter)
	{
		// Another peer's false start: a repeat marks that boat 5, while a first one runs the local
		// false-start reset with that boat's name.
		if (!BoatIndexValid(boat)) {return;}
		Debug.Log("Boat Player " + boat + " Fr" + "ü" + "hstart");
		if (counter > 1)
		{
			boatStatus[boat] = 5; //2. Falsestart == Disqualifikation in next CheckSituation
		}
		else
		{
			RennenFalsestart("False Start " + boatPlayerName[boat]);
		}
	}

	[RPC]
	void NetworkServerGameReady(int boat, string name)
	{
		// Server collects ready reports from its own boat and from clients.
		if (!BoatIndexValid(boat) || boatNetworkStatus == null ||
		    boat >= boatNetworkStatus.Length || boat >= boatNetwork.Length)
		{
			return;
		}
		Debug.Log("Network Server Game Ready: Boat " + boat + " - " + name);
		//namen aller boote speichern für den start
		boatPlayerName[boat] = name;
		boatNetworkStatus[boat] = 2;
		networkController.NetworkServerStatusInfo(boatNetwork[boat], 3);
		boatNetworkReadyCounter++; 
		// When ready reports equal members minus exits, all names are sent in the tag format that
		// NetworkGameStartReady parses.
		if (boatNetworkReadyCounter == variables.networkMembers - boatNetworkExitCounter)
		{
			string boatPlayerNames = "<boat>";
			for (int i = 0; i < rennenBoote; i++)
			{
				boatPlayerNames = boatPlayerNames  + "<"
					+ i.ToString() + ">" + boatPlayerName[i] + "</" + i.ToString() + ">";
			}
			boatPlayerNames = boatPlayerNames + "</boat>";
			GetComponent<NetworkView>().RPC("NetworkGameStartReady",
			                                RPCMode.All,
			                                boatNetworkReadyCounter,
			                                boatPlayerNames);
		}
	}
}
