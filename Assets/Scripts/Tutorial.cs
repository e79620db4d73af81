/*
 * Runs a scripted in-race tutorial as a two-level state machine driven from OnGUI: `tutorial`
 * picks the stage and `mode` the sub-step inside it, and TutorialInit resets both the sub-step and
 * the stage timer whenever a stage changes. Each stage draws a fading text panel from tutorialText
 * plus control graphics, moves the coach boat with TrainerGo, and advances once the player reaches
 * a track threshold in `position`, uses a control, or a delay has passed. Hints go through
 * GrafikMessage and repeat via Invoke until GrafikMessageClear stops them. A small navigation
 * layer records each button or text field as it is drawn, so that menu input, mouse and touch can
 * move focus and press them. InitSize must run before any drawing, because every size is scaled by
 * zoom.
 */
using UnityEngine;
using System;

/// <summary>
/// Expects tagged GameController, InputController and Variables objects in the scene, and a GameGUI
/// on the controller's GUI object.
/// </summary>
public class Tutorial : MonoBehaviour {
private GameController gameController;
private InputController inputController;
private PlayerController playerController;
private Variables variables;
private GameGUI gameGUI;
public GUISkin guiSkin;
public GUIStyle textArial22;
public GUIStyle textBox;

// Global Variables
public Texture gamepad;
public Texture keyboard;
public Texture keyboardMotor;
public Texture keyboardSteer;
public Texture keyboardPause;
public Texture mobileTouch;
public Texture mobileTurn;
public Texture mobileMotorRight;
public Texture mobileMotorLeft;
public Texture mobilePause;
public Texture pfeilDot;
public Texture pfeilRechts;
public Texture pfeilLinks;
public Texture pfeilOben;
public Texture pfeilUnten;
/// <summary>
/// The smaller of the width and height ratios to the reference screen size, so the layout fits on
/// both axes.
/// </summary>
private float zoom;
private float zoomX;
private float zoomY;
/// <summary>
/// The z-fields are fixed pixel sizes already multiplied by zoom, so layout code can add them
/// directly.
/// </summary>
private float z512;
private float z256;
private float z128;
private float z64;
private float z32;
private float z16;
private float z8;
private int screenWidth;
private int screenHeight;
private float textboxWidth;
/// <summary>
/// Number of controls registered so far in the current OnGUI pass. It is reset to 0 at the start of
/// every pass and is also the index of the next slot.
/// </summary>
private int guiObjectAnz;
/// <summary>
/// Fallback focus index. It is never assigned in this class, so it stays 0, the first control
/// drawn.
/// </summary>
private int guiObjectDefault;
private int guiObjectGroupAnz;
/// <summary>
/// Holds one entry per control drawn in a pass, so at most 20 buttons and text fields may be drawn
/// in one pass.
/// </summary>
private int[] guiObjectType = new int[20];// Types: 1 = button
/// <summary>
/// Anchor of each control: the bottom-centre of its rect plus any open group offsets. It serves
/// both as the control's identity and as its position for directional navigation.
/// </summary>
private Vector2[] guiObject = new Vector2[20];
/// <summary>
/// Stack of open group offsets, limited to two nested groups.
/// </summary>
private Vector2[] guiObjectGroup = new Vector2[2];
private Vector2 guiObjectGroupSum = new Vector2(0, 0);
/// <summary>
/// Latch set while a direction or select is held, so a held stick or key moves focus or presses
/// only once.
/// </summary>
private bool guiObjectChange;
/// <summary>
/// Identifies the focused control by its anchor rather than its index. Mouse and touch handlers can
/// set it without knowing indices, and GuiInputController turns it back into an index.
/// </summary>
private Vector2 guiObjectActPosition = new Vector2(0, 0);
private int guiObjectAct = -1;
/// <summary>
/// True for the single pass in which select was first pressed. GuiPushButton then reports the
/// focused button as clicked.
/// </summary>
private bool guiObjectButtonPressed;
/// <summary>
/// Set when a touch tap is accepted and held until the touch ends, so one tap counts as one click.
/// </summary>
private bool touchClick;
/// <summary>
/// Snapshot of touchClick taken at the start of each pass. While a touch is active it stops
/// GUI.Button's own mouse-emulated click from firing a second time.
/// </summary>
private bool touchControlBlock;
/// <summary>
/// Sub-step within the current tutorial stage. Each stage method advances it itself.
/// </summary>
private int mode;
private int tutorial;
/// <summary>
/// Index of the coach boat, which is the other of boats 0 and 1.
/// </summary>
private int boatTrainer;
/// <summary>
/// Time.time when the current stage or sub-step started. It is the base for all fade timings.
/// </summary>
private float startzeit;
/// <summary>
/// Also used as an offset into tutorialText and as the case in the Grafik methods. It is -1 while
/// the selection screen has no choice.
/// </summary>
private int controller = 3; // Keyboard: 0, Mobile Touch: 1, Mobile Tilt: 2, Gamepad: 3
/// <summary>
/// Progress values of the player's boat at which stages end, one per stage from motor (index 0) to
/// goal (index 10), compared with BoatPositionCounter.
/// </summary>
private int[] position = new int[11]{5, 13, 20, 31, 45, 58, 80, 90, 100, 110, 135};
/// <summary>
/// Copy of the last timed hint, kept so GrafikMessageRepeat can show it again.
/// </summary>
private string messageText;
private float messageTime;
private float messageRepeat;
/// <summary>
/// Time the current hint was last shown. GrafikMessageClear keeps a hint visible for at least 2
/// seconds after this.
/// </summary>
private float messageTimestamp;
private NationFlag nationFlag = new NationFlag();
private string editName;
private string editCountry;
/// <summary>
/// Indexed by text number: 0–3 motor and 4–7 steering (one per controller), 8–11 physics, radar,
/// ranking and highscores, 12–14 pause, 15 line of sight, 16 race goal, 17 end, 18 controller
/// choice, 19 welcome, 20 disqualified.
/// </summary>
public TextAsset[] tutorialText;


// Awake
void Awake()
{
// Init GameController
GameObject goGameController = GameObject.FindWithTag ("GameController");
// Each lookup only logs when the object or component is missing, and the field then stays null.
if (goGameController != null)  
	{ gameController = goGameController.GetComponent<GameController>();}
if (gameController == null)
    { Debug.Log ("Cannot find 'GameController' script"); }

// Init InputController
GameObject goInputController = GameObject.FindWithTag ("InputController");
if (goInputController != null)  
	{ inputController = goInputController.GetComponent<InputController>();}
if (inputController == null)
    { Debug.Log ("Cannot find 'InputController' script"); }

// Init Variables
GameObject goVariables = GameObject.FindWithTag ("Variables");
if (goVariables != null)  
	{ variables = goVariables.GetComponent<Variables>();}
if (variables == null)
    { Debug.Log ("Cannot find 'Variables' script"); }

}


// Use this for initialization
void Start () 
{

// Init GameController
gameGUI = gameController.gameObjectGUI.GetComponent<GameGUI>();

// Init Game Enviroment
InitSize();

}


// Init Size
void InitSize() 
{
// The current size is stored so Update can detect a resize and call this again.
screenWidth = Screen.width;
screenHeight = Screen.height;
// Example: with a reference size of 1280x720 and a 1920x1200 screen, zoomX is 1.5 and zoomY about
// 1.67, so zoom is 1.5 and the layout keeps its aspect ratio.
zoomX = (float)screenWidth / variables.zoomScreenWidth;
zoomY = (float)screenHeight / variables.zoomScreenHeight;
if (zoomX < zoomY) {zoom = zoomX;}
else {zoom = zoomY;}
// Font sizes are rounded to whole points after scaling; a 20 pt base at zoom 1.5 becomes 30.
textArial22.fontSize = (int)Mathf.Round(20*zoom);
textboxWidth = 600*zoom;
guiSkin.box.fontSize = (int)Mathf.Round(17*zoom);
guiSkin.button.fontSize = (int)Mathf.Round(17*zoom);
guiSkin.textField.fontSize = (int)Mathf.Round(21*zoom);
z8 = 8 * zoom;
z16 = 16 * zoom;
z32 = 32 * zoom;
z64 = 64 * zoom;
z128 = 128 * zoom;
z256 = 256 * zoom;
z512 = 512 * zoom;
}


// Graphical User Interface
void OnGUI ()
{
// The skin is set on every OnGUI call. In free game mode the tutorial object destroys itself
// instead of drawing.
GUI.skin = guiSkin;

// Tutorial
if (variables.gameMode == Variables.GameMode.Free) {Destroy (gameObject);}
else {TutorialFrame();}
}


// Update
void Update ()
{
// Scaled sizes and fonts are recomputed only when the screen size actually changes.
if (Screen.width != screenWidth || Screen.height != screenHeight) {InitSize();}
}


// Tutorial
void TutorialFrame () 
{
// OnGUI runs several times per frame (layout, repaint, input events), and controls are registered
// again on each pass. The counter therefore restarts here.
guiObjectAnz = 0;
touchControlBlock = touchClick;


// Disqualification
if (gameController.rennenStatus == GameController.RennenStatus.Disqualifiziert) {
// While the race status stays disqualified, every pass restarts stage 13 at sub-step 0. Its later
// sub-steps only take effect once the status changes.
tutorial = TutorialInit(13);
}


// Stages 0 to 12 follow each other through TutorialInit(tutorial+1). Stage 13 leads back to stage
// 3.
switch (tutorial) {
case 0: TutorialStart();break;
case 1: TutorialWelcome();break;
case 2: TutorialAuswahl();break;
case 3: TutorialMotor();break;
case 4: TutorialSteer();break;
case 5: TutorialPhysics();break;
case 6: TutorialRadar();break;
case 7: TutorialRanking();break;
case 8: TutorialHighscores();break;
case 9: TutorialPauseFunction();break;
case 10: TutorialBlickrichtung();break;
case 11: TutorialRennziel();break;
case 12: TutorialAbschluss();break;
case 13: TutorialDisqualifiziert();break;
}
}


// Tutorial Init
int TutorialInit(int newTutorial) 
{
// Returns the new stage so callers write `tutorial = TutorialInit(...)`. Resetting mode and
// startzeit here means each stage starts at sub-step 0 with a fresh fade-in.
mode = 0;
startzeit = Time.time;
return newTutorial;
}


// Tutorial Start
void TutorialStart() 
{
switch (mode) {
case 0:
// Caches the player's boat controller once the race objects exist. Later stages read its motor and
// steer values.
playerController = gameController.boatPosition[gameController.boatPlayer].GetComponent<PlayerController>();
if (gameController.boatPlayer == 0) {boatTrainer = 1;} else {boatTrainer = 0;}
mode++;
break;


case 1:
// Stage 0 waits here until the race reaches its countdown, then opens the welcome screen.
if (gameController.rennenStatus == GameController.RennenStatus.Countdown) {
	tutorial = TutorialInit(tutorial+1);
	}
break;
}
}


// Tutorial: Welcome and Profile
void TutorialWelcome() 
{
// A target of -1 anchors a racing coach, unless the coach's counter is below -1.
TrainerGo(-1);
Screen.showCursor = true;
switch (mode) {

case 0: 
// Loads profile 0 into edit buffers so the text fields can change them without writing anything
// back yet.
UserProfile profile = new UserProfile(0);
editName = profile.name;
editCountry = profile.country;
mode++;
break;


case 1: // Check for Text
// The blend is startzeit - Time.time + 1: it is 1 at the stage start (hidden) and 0 one second
// later (fully shown), giving a one-second fade-in.
GrafikText(19, startzeit-Time.time+1);


// Check for Action
int action = GrafikWelcome (startzeit-Time.time+1);
if (action == 1) {
				// Only fields that differ from the stored profile are saved. The country is stored
				// together with its flag index.
				UserProfile profileEdit = new UserProfile(0);
				if (editName != profileEdit.name) {profileEdit.SaveName(editName);}
				if (editCountry != profileEdit.country) {profileEdit.SaveCountry(editCountry, nationFlag.FlagIndex(editCountry));}
				tutorial = TutorialInit(tutorial+1);
				}
				break;
}

// Keyboard Input
if (!gameController.gamePause) {GuiInputController();}

}


// Tutorial: Auswahl Tutorial 
void TutorialAuswahl() 
{
// The coach races only while its counter is behind the player's, so it stays level with the player
// during the choice.
TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer));
Screen.showCursor = true;

// Graphic and Text
GrafikText(18, startzeit-Time.time+1);

// Check for Action
controller = GrafikAuswahl (startzeit-Time.time+1) - 1;
// GrafikAuswahl returns 1–4 for Keyboard, Touch, Turn and Controller, so controller becomes 0–3. A
// return of 0 (nothing pressed) gives -1 and the screen stays.
if (controller >= 0) {
	switch (controller) {
	case 1: // Touch Button
	// Both touch modes store their mode and touch side in PlayerPrefs, mark the gamepad
	// unavailable and then reinitialise touch input.
	PlayerPrefs.SetInt("GyroTouchMode", (int)InputController.GyroTouchMode.BUTTON);
	PlayerPrefs.SetInt("TouchSide", (int)InputController.TouchSide.Left);
	inputController.controllerAvailable = false;
	inputController.InitGyroTouch();
	break;
	
	case 2: // Touch Tilt
	PlayerPrefs.SetInt("GyroTouchMode", (int)InputController.GyroTouchMode.TILT);
	PlayerPrefs.SetInt("TouchSide", (int)InputController.TouchSide.Right);
	inputController.controllerAvailable = false;
	inputController.InitGyroTouch();
	break;
	
	case 3: // Controller?
	// Picking Controller reinitialises gamepad input. Keyboard (0) matches no case and changes no
	// input settings.
	inputController.InitController();
	if (inputController.controllerAvailable && inputController.controllerStatus == InputController.ControllerStatus.Connected) {}
	break;
	}
	// Any choice advances to the motor stage and hides the cursor again.
	tutorial = TutorialInit(tutorial+1);
	Screen.showCursor = false;
}

// Keyboard Input
if (!gameController.gamePause) {GuiInputController();}

}


// Tutorial: Motor
void TutorialMotor() 
{
// The coach is kept one counter step ahead of the player.
TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+1);
switch (mode) {
case 0:
// Graphic and Text
GrafikText(controller, startzeit-Time.time+1);
GrafikMotor(controller, startzeit-Time.time+1);
// After 6 seconds the hint appears for 4 seconds and repeats every 10 seconds until it is cleared.
if (Time.time > startzeit+6) { mode++; GrafikMessage("Move your boat forward", 4, 10);}
break;

case 1:
// Graphic and Text
GrafikText(controller, 0);
GrafikMotor(controller, 0);
// Waits for forward motor input, then restarts the timer so the text fades out 3 to 4 seconds
// later.
if (playerController.motor > 0) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(controller, Time.time-startzeit-3);
// The blend is Time.time - startzeit - 3: it stays negative (fully shown) for 3 seconds, then
// rises to 1 at 4 seconds (hidden).
GrafikMotor(controller, Time.time-startzeit-3);
// The stage ends only when the boat reaches the first threshold. Clearing the hint may be delayed
// by GrafikMessageClear.
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[0]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}


// Tutorial: Lenken
void TutorialSteer() 
{
// In sub-step 0 the coach holds level with the player; afterwards it leads by two steps.
if (mode > 0) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
switch (mode) {
case 0:
// Graphic and Text
GrafikText(controller+4, startzeit-Time.time+1);
GrafikSteer(controller, startzeit-Time.time+1);
if (Time.time > startzeit+6) {mode++; GrafikMessage("Steer around the laser buoy", 4, 10);}
break;

case 1:
// Graphic and Text
GrafikText(controller+4, 0);
GrafikSteer(controller, 0);
// A steering value beyond ±0.1 counts as use, so small stick drift does not advance the step.
if (playerController.steer > 0.1f || playerController.steer < -0.1f) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(controller+4, Time.time-startzeit-3);
GrafikSteer(controller, Time.time-startzeit-3);
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[1]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}


// Tutorial: Physik
void TutorialPhysics() 
{
if (mode > 0) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
switch (mode) {
case 0:
// Graphic and Text
GrafikText(8, startzeit-Time.time+1);
// The physics stage has no control graphic. Its sub-step 1 waits for a track threshold instead of
// an input.
if (Time.time > startzeit+6) {mode++; GrafikMessage("Follow your coach in the red boat", 4, 10);}
break;

case 1:
// Graphic and Text
GrafikText(8, 0);
// Sub-step 1 ends at threshold 2 and the stage ends at threshold 3.
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[2]) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(8, Time.time-startzeit-3);
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[3]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}


// Tutorial: Radar
void TutorialRadar() 
{
if (mode > 0) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
switch (mode) {
case 0:
// Graphic and Text
GrafikText(9, startzeit-Time.time+1);
// Draws a red arrow under GUI element 3 of the game GUI. The ranking and highscores stages use
// elements 1 and 2.
GrafikGuiPfeil(3, startzeit-Time.time+1);
if (Time.time > startzeit+6) {mode++; GrafikMessage("Follow your coach", 4, 10);}
break;

case 1:
// Graphic and Text
GrafikText(9, 0);
GrafikGuiPfeil(3, 0);
// Waiting for motor input marks that the player has continued after reading.
if (playerController.motor > 0) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(9, Time.time-startzeit-3);
GrafikGuiPfeil(3, Time.time-startzeit-3);
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[4]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}


// Tutorial: Ranking
void TutorialRanking() 
{
if (mode > 0) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
switch (mode) {
case 0:
// Graphic and Text
GrafikText(10, startzeit-Time.time+1);
GrafikGuiPfeil(1, startzeit-Time.time+1);
if (Time.time > startzeit+6) {mode++; GrafikMessage("Follow your coach", 4, 10);}
break;

case 1:
// Graphic and Text
GrafikText(10, 0);
GrafikGuiPfeil(1, 0);
if (playerController.motor > 0) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(10, Time.time-startzeit-3);
GrafikGuiPfeil(1, Time.time-startzeit-3);
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[5]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}


// Tutorial: Highscores
void TutorialHighscores() 
{
if (mode > 0) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
switch (mode) {
case 0:
// Graphic and Text
GrafikText(11, startzeit-Time.time+1);
GrafikGuiPfeil(2, startzeit-Time.time+1);
if (Time.time > startzeit+6) {mode++; GrafikMessage("Follow your coach", 4, 10);}
break;

case 1:
// Graphic and Text
GrafikText(11, 0);
GrafikGuiPfeil(2, 0);
if (playerController.motor > 0) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(11, Time.time-startzeit-3);
GrafikGuiPfeil(2, Time.time-startzeit-3);
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[6]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}


// Tutorial: Pause Function
void TutorialPauseFunction() 
{
// The coach leads only in the last sub-step, after the player has paused and resumed.
if (mode > 2) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
// Maps controller to text: keyboard 0 → 12, touch 1 → 13, tilt 2 → 13, gamepad 3 → 14. The two
// mobile modes share one text.
int textId = controller + 12;
if (controller > 1) {textId--;}
switch (mode) {
case 0:
// Graphic and Text
GrafikText(textId, startzeit-Time.time+1);
GrafikPause(controller, startzeit-Time.time+1);
if (Time.time > startzeit+6) {mode++; GrafikMessage("Press pause button", 4, 10);}
// Pausing early skips the wait for the hint. If the hint time has also passed, both increments run
// in the same pass.
if (gameController.gamePause) {mode++;}
break;

case 1:
// Graphic and Text
GrafikText(textId, 0);
GrafikPause(controller, 0);
// Sub-step 1 waits for pause and sub-step 2 for resume. The graphics are hidden while paused,
// because every Grafik method checks gamePause.
if (gameController.gamePause) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(textId, 0);
GrafikPause(controller, 0);
if (!gameController.gamePause) {mode++; GrafikMessage("Follow your coach", 4, 10);}
break;

case 3:
// Graphic and Text
GrafikText(textId, Time.time-startzeit-3);
GrafikPause(controller, Time.time-startzeit-3);
// Requires both the threshold and 3 seconds since pausing began, so the text can finish its
// fade-out.
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[7] && Time.time > startzeit+3) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}


// Tutorial: Blickrichtung Control
void TutorialBlickrichtung() 
{
// The coach starts leading from sub-step 2, after the view has been moved.
if (mode > 1) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
switch (mode) {
// For anything other than a gamepad this stage ends on its first pass without drawing.
case 0:
// Skip step when controler is not available
if (controller != 3) {tutorial = TutorialInit(tutorial+1);}
else {
// Graphic and Text
GrafikText(15, startzeit-Time.time+1);
GrafikBlickrichtung(controller, startzeit-Time.time+1);
if (Time.time > startzeit+6) {mode++; GrafikMessage("Change the line of sight", 4, 10);}
// Any horizontal view input or downward vertical view input counts as use.
if (inputController.ViewX() != 0 || inputController.ViewY() < 0) {mode++;}
}
break;

case 1:
// Graphic and Text
GrafikText(15, 0);
GrafikBlickrichtung(controller, 0f);
if (inputController.ViewX() != 0 || inputController.ViewY() < 0) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(15, Time.time-startzeit-3);
GrafikBlickrichtung(controller, Time.time-startzeit-3);
// After 3 seconds the hint switches to following the coach. If the threshold is reached first, the
// stage ends directly and sub-step 3 is skipped.
if (Time.time > startzeit+3) {mode++; GrafikMessage("Follow your coach", 4, 10);}
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[8]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;

case 3:
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[8]) {tutorial = TutorialInit(tutorial+1); GrafikMessageClear();}
break;
}
}

// Tutorial: Rennziel
void TutorialRennziel() 
{
if (mode > 0) {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+2);}
else {TrainerGo(gameController.BoatPositionCounter(gameController.boatPlayer)+0);}
switch (mode) {
case 0:

		// Graphic and Text
		GrafikText(16, startzeit-Time.time+1);
		if (Time.time > startzeit+6) {mode++; GrafikMessage("Follow your coach", 4, 10);}
	break;

case 1:
// Graphic and Text
GrafikText(16, 0);
if (playerController.motor > 0) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(16, Time.time-startzeit-3);
// Reaching threshold 9 restarts the timer and clears the hint before the final instruction.
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[9]) {mode++; startzeit = Time.time; GrafikMessageClear();}
break;

case 3:
// The last hint follows 3 seconds after the previous clear.
if (Time.time > startzeit+3) {mode++; GrafikMessage("Follow your coach to the end of the track", 4, 10);}
break;

case 4:
// At the end of the track the repeat is cancelled but the current hint is not cleared, so it
// expires after its own 4 seconds.
if (gameController.BoatPositionCounter(gameController.boatPlayer) >= position[10]) {tutorial = TutorialInit(tutorial+1); CancelInvoke("GrafikMessageRepeat");}
break;
}
}


// Tutorial: Tutorial Abschluss
void TutorialAbschluss() 
{
switch (mode) {
case 0:
// Graphic and Text
GrafikText(17, startzeit-Time.time+1);
// Records completion once in sub-step 0. Sub-step 1 then keeps showing the closing text with no
// further transition.
PlayerPrefs.SetInt("TutorialFinished", 1);
mode++;
break;

case 1:
// Graphic and Text
GrafikText(17, startzeit-Time.time+1);
break;
}
}


// Tutorial: Disqualifiziert
void TutorialDisqualifiziert() 
{
// Target 0 anchors a racing coach unless its counter is still below 0.
TrainerGo(0);
switch (mode) {
case 0:
// Stops any repeating hint once. The hint already on screen is left to expire.
CancelInvoke("GrafikMessageRepeat");
mode++;
break;

case 1:
// Graphic and Text
GrafikText(20, startzeit-Time.time+1);
// Waits for the race to return to its preparation state, then starts the 10-second display.
if (gameController.rennenStatus == GameController.RennenStatus.Vorbereitung) {mode++; startzeit = Time.time;}
break;

case 2:
// Graphic and Text
GrafikText(20, Time.time-startzeit-8);
// Restarts the lesson from the motor stage, skipping welcome and controller choice.
if (Time.time > startzeit+10) {tutorial = TutorialInit(3);}
break;
}
}


// Trainer Go
void TrainerGo(int targetPosition) 
{
// Only switches between Anchored and Race. A coach in any other status is left alone.
if (gameController.BoatPositionCounter(boatTrainer) < targetPosition) {
	if (gameController.boatStatus[boatTrainer] == GameController.BoatStatus.Anchored) {gameController.boatStatus[boatTrainer] = GameController.BoatStatus.Race;}
	} else {
	if (gameController.boatStatus[boatTrainer] == GameController.BoatStatus.Race) {gameController.boatStatus[boatTrainer] = GameController.BoatStatus.Anchored;}
	}
}


// Grafik - Information Message
void GrafikMessage(string text, float time, float repeat) 
{
// Stored on every call, including permanent messages, so GrafikMessageClear can enforce its
// 2-second minimum.
messageTimestamp = Time.time;
// A time of 0 shows the text without a time limit and without any repeat.
if (time == 0)
	{ gameGUI.MessageText (text);}
else {
		{ gameGUI.MessageTextTime (text, time);}
		messageText = text;
		messageTime = time;
		messageRepeat = repeat;
		// Message repeat
		CancelInvoke("GrafikMessageRepeat");
		Invoke("GrafikMessageRepeat", repeat);
		}
}

/// <summary>
/// Re-shows the stored hint and schedules itself again. It stops once free mode is set or the race
/// status reaches Finish or a later value in the enum.
/// </summary>
void GrafikMessageRepeat()
{
// Repeat text
if (variables.gameMode != Variables.GameMode.Free && gameController.rennenStatus < GameController.RennenStatus.Finish) {
		messageTimestamp = Time.time;
		gameGUI.MessageTextTime (messageText, messageTime);
		Invoke("GrafikMessageRepeat", messageRepeat);
		}
}

/// <summary>
/// Clears the hint only once it has been visible for 2 seconds. Otherwise it stops the repeat and
/// calls itself again for the rest of the time. Example: shown at 10.0 and cleared at 11.5, it
/// retries 0.5 seconds later.
/// </summary>
void GrafikMessageClear() {
if (variables.gameMode != Variables.GameMode.Free) {
		if (Time.time < (messageTimestamp + 2)) {
				CancelInvoke("GrafikMessageRepeat");
				Invoke ("GrafikMessageClear", messageTimestamp - Time.time + 2);
				} else {
		gameGUI.MessageTextClear ();
		CancelInvoke("GrafikMessageRepeat");}
		}
}


// Grafik - Text
void GrafikText(int nr, float blend) 
{
// Every Grafik method uses this pattern: blend 0 or less is fully opaque, 1 or more is hidden, and
// nothing is drawn while the game is paused.
float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
float textWidth = textboxWidth - z32;
// The panel height follows the wrapped text. The box is anchored at the bottom, with its lower
// edge 32 zoom units above the screen bottom, and grows upward.
float textHigh = textArial22.CalcHeight(new GUIContent(tutorialText[nr].text), textWidth);
GUI.color = new Color(1f, 1f, 1f, fadeOut);
// The box uses textBox and the label uses textArial22, both tinted with GUI.color for the fade.
GUI.Box(new Rect(z32, screenHeight-textHigh-z64, textboxWidth, textHigh+z32), string.Empty, textBox);
GUI.Label(new Rect(z32+z16, screenHeight-textHigh-z32-z16, textWidth, textHigh), tutorialText[nr].text, textArial22);
GUI.color = Color.white;}
}


// Grafik - Welcome to easyRowing
int GrafikWelcome(float blend) 
{
float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
// Width is 488 zoom units and height 190, enough for the two labelled fields and the Continue
// button.
float reiheWidth = z256 + z128 + z64 + z32 + z8;
float reiheHigh = z128 + z32 + 30 * zoom;
Rect frame = gameGUI.GuiCoordinates(0);
// Centred horizontally on screen and vertically inside GUI area 0, then shifted down 48 zoom
// units.
frame = new Rect((screenWidth - reiheWidth) /2f, frame.y + (frame.height - reiheHigh) /2f + z32 + z16, reiheWidth, reiheHigh);

GUI.Box(new Rect(frame.x, frame.y, frame.width, z64 + z32 + z16), string.Empty);
GUI.Label(new Rect(frame.x + z16, frame.y + z16, z256, z32), "<b>Player Name</b>", textArial22);
GUI.Label(new Rect(frame.x + z256 + z64 + z16, frame.y + z16, z256, z32), "<b>Country Code</b>", textArial22);

// Name
string editNameReturn = GuiTextField(new Rect(frame.x + z16, frame.y + z64 - z8, z256 + z32, z32 + z8), editName, 64, false);
// GuiTextField returns this marker instead of text when Enter is pressed in the field. The edit
// buffer then keeps its previous value.
if (editNameReturn == "<ascii>13</ascii>") {return 1;}
else {editName = editNameReturn;}

// Country Code
string editCountryReturn = GuiTextField(new Rect(frame.x + z256 + z64 + z16, frame.y + z64 - z8, z32 + z8, z32 + z8), editCountry, 2, false);
if (editCountryReturn == "<ascii>13</ascii>") {return 1;}
else {editCountry = editCountryReturn;}

// Close
if (fadeOut == 1 && GuiPushButton(new Rect(frame.x+frame.width/2-z64, frame.y+144*zoom, z128, z32), "Continue")) {return 1;}
}
return 0;}


// Grafik - Auswahl
int GrafikAuswahl (float blend) 
{float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
// Mobile builds get four columns (keyboard, touch, tilt, gamepad) 1072 zoom units wide. Other
// builds get two columns, keyboard and gamepad, 544 units wide.
float reiheWidth;
float reiheHigh;
Rect frame;
if (variables.gameMobile) {
	reiheWidth = z512 + z512 + z32 + z16;
	reiheHigh = z128 + z64;
	frame = gameGUI.GuiCoordinates(0);
	frame = new Rect((screenWidth - reiheWidth) /2f, frame.y + (frame.height - reiheHigh) /2f + z32 + z16, reiheWidth, reiheHigh);
	GUI.color = new Color(1f, 1f, 1f, fadeOut);
	GUI.DrawTexture(new Rect(frame.x + 38 * zoom, frame.y + 17 * zoom, 180 * zoom, 110 * zoom), keyboard);
	GUI.DrawTexture(new Rect(frame.x + z256 + z16, frame.y + z8, z256, z128), mobileTouch);
	GUI.DrawTexture(new Rect(frame.x + z512 + z32, frame.y + z8, z256, z128), mobileTurn);
	GUI.DrawTexture(new Rect(frame.x + 871 * zoom, frame.y + 26 * zoom, 200 * zoom, 100 * zoom), gamepad);
	GUI.color = Color.white;
	// Buttons appear only at full opacity. The images fade in on their own.
	if (fadeOut == 1) {
		if (GuiPushButton(new Rect(frame.x + z64, frame.y + z128 + z16 + z8, z128, z32), "Keyboard")) {return 1;}
		if (GuiPushButton(new Rect(frame.x + z256 + z64 + z16, frame.y + z128 + z16 + z8, z128, z32), "Touch")) {return 2;}
		if (GuiPushButton(new Rect(frame.x + z512 + z64 + z32, frame.y + z128 + z16 + z8, z128, z32), "Turn")) {return 3;}
		// The Controller button is live only when Unity reports at least one joystick name.
		// Otherwise a plain box in the same spot shows the option as unavailable.
		if (Input.GetJoystickNames().Length > 0) {if (GuiPushButton(new Rect(frame.x + z512 + z256 + z64 + z32 + z16, frame.y + z128 + z16 + z8, z128, z32), "Controller")) {return 4;}} else {
		GUI.Box(new Rect(frame.x + z512 + z256 + z64 + z32 + z16, frame.y + z128 + z16 + z8, z128, z32), "Controller");}
	}
	} else {
		reiheWidth = z512 + z32;
		reiheHigh = z128 + z64;
		frame = gameGUI.GuiCoordinates(0);
		frame = new Rect((screenWidth - reiheWidth) /2f, frame.y + (frame.height - reiheHigh) /2f + z32 + z16, reiheWidth, reiheHigh);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(new Rect(frame.x + 38 * zoom, frame.y + 17 * zoom, 180 * zoom, 110 * zoom), keyboard);
		GUI.DrawTexture(new Rect(frame.x + 343 * zoom, frame.y + 26 * zoom, 200 * zoom, 100 * zoom), gamepad);
		GUI.color = Color.white;
		if (fadeOut == 1) {
			if (GuiPushButton(new Rect(frame.x + z64, frame.y + z128 + z16 + z8, z128, z32), "Keyboard")) {return 1;}
			if (Input.GetJoystickNames().Length > 0) {if (GuiPushButton(new Rect(frame.x + z256 + z64 + z32, frame.y + z128 + z16 + z8, z128, z32), "Controller")) {return 4;}} else {
			GUI.Box(new Rect(frame.x + z256 + z64 + z32, frame.y + z128 + z16 + z8, z128, z32), "Controller");}
		}
	}
}
return 0;}


// Grafik - Motor Control
void GrafikMotor(int controller, float blend) 
{
float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
// Graphics are placed at the left edge, vertically centred on GUI area 0.
Rect frame = gameGUI.GuiCoordinates(0);
switch (controller) {
	case 0:
		frame = new Rect(z32, frame.y + frame.height / 2 - z64, z256, z128);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, keyboardMotor);
		GUI.color = Color.white;
		break;

	case 1:
		frame = new Rect(z32, frame.y + frame.height / 2 - z64, z256, z128);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, mobileMotorLeft);
		GUI.color = Color.white;
		break;

	case 2:
		frame = new Rect(z32, frame.y + frame.height / 2 - z64, z256, z128);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, mobileMotorRight);
		GUI.color = Color.white;
		break;

	case 3:
		// The gamepad image is drawn at 70% scale, and marker offsets are in image pixels times
		// faktor. At zoom 1 the pad is 358.4 by 179.2 pixels, with 22.4-pixel arrows.
		float faktor = zoom * 0.7f;
		float guiSize = 32 * faktor;
		frame = new Rect(z32, frame.y + frame.height / 2 - 128 * faktor, 512 * faktor, 256 * faktor);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, gamepad);
		GUI.color = new Color(0f, 1f, 0f, fadeOut);
		GUI.DrawTexture(new Rect(frame.x + 58 * faktor, frame.y + 26 * faktor, guiSize, guiSize), pfeilOben);
		GUI.DrawTexture(new Rect(frame.x + 58 * faktor, frame.y + 80 * faktor, guiSize, guiSize), pfeilUnten);
		GUI.DrawTexture(new Rect(frame.x + 223 * faktor, frame.y + 99 * faktor, guiSize, guiSize), pfeilOben);
		GUI.DrawTexture(new Rect(frame.x + 223 * faktor, frame.y + 153 * faktor, guiSize, guiSize), pfeilUnten);
		// The red arrow is drawn just above the pad's top edge, outside the image.
		GUI.color = new Color(1f, 0f, 0f, fadeOut);
		GUI.DrawTexture(new Rect(frame.x + 76 * faktor, frame.y - guiSize, guiSize, guiSize), pfeilUnten);
		GUI.color = Color.white;
		break;
	}
}
}


// Grafik - Steer Control
void GrafikSteer(int controller, float blend) 
{
float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
Rect frame = gameGUI.GuiCoordinates(0);
switch (controller) {
	case 0:
		frame = new Rect(z32, frame.y + frame.height / 2 - z64, z256, z128);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, keyboardSteer);
		GUI.color = Color.white;
		break;

	case 1:
		frame = new Rect(z32, frame.y + frame.height / 2 - z64, z256, z128);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, mobileTouch);
		GUI.color = Color.white;
		break;

	case 2:
		frame = new Rect(z32, frame.y + frame.height / 2 - z64, z256, z128);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, mobileTurn);
		GUI.color = Color.white;
		break;

	case 3:
		float faktor = zoom * 0.7f;
		float guiSize = 32 * faktor;
		frame = new Rect(z32, frame.y + frame.height / 2 - 128 * faktor, 512 * faktor, 256 * faktor);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, gamepad);
		GUI.color = new Color(0f, 1f, 0f, fadeOut);
		GUI.DrawTexture(new Rect(frame.x + 31 * faktor, frame.y + 53 * faktor, guiSize, guiSize), pfeilLinks);
		GUI.DrawTexture(new Rect(frame.x + 85 * faktor, frame.y + 53 * faktor, guiSize, guiSize), pfeilRechts);
		GUI.DrawTexture(new Rect(frame.x + 196 * faktor, frame.y + 126 * faktor, guiSize, guiSize), pfeilLinks);
		GUI.DrawTexture(new Rect(frame.x + 250 * faktor, frame.y + 126 * faktor, guiSize, guiSize), pfeilRechts);
		GUI.color = Color.white;
		break;
	}
}
}


// Grafik - Pause Control
void GrafikPause(int controller, float blend) 
{
float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
Rect frame = gameGUI.GuiCoordinates(0);
switch (controller) {
	case 0:
		frame = new Rect(z64, frame.y + frame.height / 2 - z64 + z16, 192 * zoom, 96 * zoom);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, keyboardPause);
		GUI.color = Color.white;
		break;

	// Both mobile modes show the same pause image.
	case 1: case 2:
		frame = new Rect(z32, frame.y + frame.height / 2 - z64, z256, z128);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, mobilePause);
		GUI.color = Color.white;
		break;

	case 3:
		float faktor = zoom * 0.7f;
		// Pause and line-of-sight markers are smaller (24 instead of 32 image units) than the
		// motor and steer arrows.
		float guiSize = 24 * faktor;
		frame = new Rect(z32, frame.y + frame.height / 2 - 128 * faktor, 512 * faktor, 256 * faktor);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, gamepad);
		GUI.color = new Color(0f, 1f, 0f, fadeOut);
		GUI.DrawTexture(new Rect(frame.x + 314 * faktor, frame.y + 58 * faktor, guiSize, guiSize), pfeilDot);
		GUI.color = Color.white;
		break;
	}
}
}


// Grafik - Blickrichtung Control
void GrafikBlickrichtung(int controller, float blend) 
{
float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
// Only the gamepad has a line-of-sight graphic; other controllers draw nothing.
switch (controller) {
	case 3: // Gamepad
		float faktor = zoom * 0.7f;
		float guiSize = 24 * faktor;
		Rect frame = gameGUI.GuiCoordinates(0);
		frame = new Rect(z32, frame.y + frame.height / 2 - 128 * faktor, 512 * faktor, 256 * faktor);
		GUI.color = new Color(1f, 1f, 1f, fadeOut);
		GUI.DrawTexture(frame, gamepad);
		GUI.color = new Color(0f, 1f, 0f, fadeOut);
		GUI.DrawTexture(new Rect(frame.x + 116 * faktor, frame.y + 152 * faktor, guiSize, guiSize), pfeilDot);
		GUI.DrawTexture(new Rect(frame.x + 94 * faktor, frame.y + 130 * faktor, guiSize, guiSize), pfeilDot);
		GUI.DrawTexture(new Rect(frame.x + 138 * faktor, frame.y + 130 * faktor, guiSize, guiSize), pfeilDot);
		GUI.color = Color.white;
		break;
	}
}
}


// Grafik - GUI Pfeil
void GrafikGuiPfeil (int nr, float blend) 
{
float fadeOut = 1 - Mathf.Clamp01(blend); if (fadeOut > 0 && !gameController.gamePause) {
// The arrow points up at GUI element nr: horizontally centred under it and 8 zoom units below its
// bottom edge.
Rect frame = gameGUI.GuiCoordinates(nr);
GUI.color = new Color(1f, 0f, 0f, fadeOut);
GUI.DrawTexture(new Rect(frame.x + frame.width / 2 - z32, frame.y + frame.height + z8, z64, z64), pfeilOben);
GUI.color = Color.white;
}
}


// GUI Begin and End Group
void GuiBeginGroup(Rect frame) 
{
// Pushes the group's offset so controls drawn inside it still record screen-space anchors. It must
// be paired with GuiEndGroup, and at most two groups may be open at once.
guiObjectGroupSum = guiObjectGroupSum + new Vector2(frame.x, frame.y);
guiObjectGroup [guiObjectGroupAnz] = new Vector2 (frame.x, frame.y);
guiObjectGroupAnz = guiObjectGroupAnz + 1;
GUI.BeginGroup(frame);
}
void GuiEndGroup() 
{
// Pops in reverse order, removing exactly the offset the matching GuiBeginGroup added.
guiObjectGroupAnz = guiObjectGroupAnz - 1;
guiObjectGroupSum = guiObjectGroupSum - guiObjectGroup[guiObjectGroupAnz];
GUI.EndGroup();
}


// GUI Text-Field
string GuiTextField(Rect frame, string text, int len, bool password) 
{
// Registers the field: its index becomes its control name for GUI.FocusControl, and its anchor is
// stored for navigation. Controls must be drawn in the same order every pass so indices stay
// stable.
GUI.SetNextControlName (guiObjectAnz.ToString()); guiObject [guiObjectAnz] = new Vector2 (frame.x + frame.width / 2, frame.y + frame.height) + guiObjectGroupSum; guiObjectType [guiObjectAnz] = 1; guiObjectAnz = guiObjectAnz + 1;
// Clicking inside the field moves menu focus to it, so mouse and gamepad focus stay in step.
if (Event.current.type == EventType.MouseDown) {
		if (frame.Contains (Event.current.mousePosition)) {guiObjectActPosition = guiObject[guiObjectAnz-1];}
		}
if (password)
	{
	text = GUI.PasswordField(frame, text, '*', len);
	} else {
	text = GUI.TextField(frame, text, len);}


// Check for... ENTER
if (Event.current.isKey && Event.current.keyCode == KeyCode.Return && guiObjectActPosition == guiObject[guiObjectAnz-1])
	{
	// Enter is reported only for the focused field, and only on key events.
	return "<ascii>13</ascii>";
}


return text;
}

// GUI Push Button
bool GuiPushButton (Rect frame, string text) 
{
// Same registration as GuiTextField, so buttons and fields share one list for navigation.
GUI.SetNextControlName (guiObjectAnz.ToString()); guiObject [guiObjectAnz] = new Vector2 (frame.x + frame.width / 2, frame.y + frame.height) + guiObjectGroupSum; guiObjectType [guiObjectAnz] = 1; guiObjectAnz = guiObjectAnz + 1;
// A mouse press on the button makes it the focused control before the click is read.
if (Event.current.type == EventType.MouseDown && frame.Contains (Event.current.mousePosition)) {
		guiObjectActPosition = guiObject[guiObjectAnz-1];
		}
// A mouse click is ignored while a touch tap is still held, so one touch is not counted twice.
if (GUI.Button(frame, text) && !touchControlBlock) {return true;} // Mouse Click GUI
// A menu select counts as a click only for the button whose anchor matches the focus.
if (guiObjectButtonPressed && guiObjectActPosition == guiObject[guiObjectAnz-1]) {return true;} // GUI Input Controller Button Pressed
// Touch is checked last and independently of focus.
if (TouchClick(frame)) {return true;} // Mobile Touch GUI
return false;
}

// GUI Input Controller
void GuiInputController() 
{
// Index of the best candidate in the pressed direction, or -1 if none exists.
int best = -1;
bool change = false;

// Controll GUI objects
if (guiObjectAct < 0 || guiObjectAct >= guiObjectAnz) {guiObjectAct = guiObjectDefault;} // Check existenz of guiObjectAct
// Mouse or touch may have moved focus, or indices may have shifted. The index is then recovered by
// searching for the matching anchor, falling back to the default.
if (guiObjectActPosition != guiObject[guiObjectAct]) { // The actual guiObjectActPosition has changed (by mouse or touch)
			guiObjectAct = guiObjectDefault; // Set default value	
			for (int i=0; i<guiObjectAnz; i++) {
					if (guiObject[i] == guiObjectActPosition) {
																guiObjectAct = i;
																}
					}
			guiObjectActPosition = guiObject[guiObjectAct];
			}

// Positive horizontal values mean right and positive vertical values mean up. The larger axis
// decides the direction.
float horiz = inputController.MenuX();
float vert = inputController.MenuY();

// Menu right guiObjectType = 1 Button
if (horiz > 0 && horiz > Mathf.Abs(vert) && guiObjectType[guiObjectAct] == 1) 
		{
		// Among controls to the right, picks the one with the smallest vertical distance; on equal
		// height it picks the nearer one. Example: from (100,200), candidates (300,200) and
		// (200,200) give (200,200).
		change = true;
		// The search runs only on the first pass of a held direction, since guiObjectChange stays
		// true until input goes neutral.
		if (!guiObjectChange) {
					for (int i=0; i<guiObjectAnz; i++) {
							if (guiObject[i].x > guiObject[guiObjectAct].x) {	
									if (best < 0) {best = i;} 
									else if (Mathf.Abs(guiObject[i].y - guiObject[guiObjectAct].y) < Mathf.Abs(guiObject[best].y - guiObject[guiObjectAct].y)) {	
											best = i;} 
									else if (guiObject[i].y ==  guiObject[best].y && guiObject[i].x < guiObject[best].x) {best = i;}
									}
							}
					}
		}


// Menu left guiObjectType = 1 Button
if (horiz < 0 && -horiz > Mathf.Abs(vert) && guiObjectType[guiObjectAct] == 1) 
		{
		// Mirror of moving right: candidates lie to the left, and on equal height the one with the
		// larger x wins.
		change = true;
		if (!guiObjectChange) {
					for (int i=0; i<guiObjectAnz; i++) {
							if (guiObject[i].x < guiObject[guiObjectAct].x) {	
									if (best < 0) {best = i;} 
									else if (Mathf.Abs(guiObject[i].y - guiObject[guiObjectAct].y) < Mathf.Abs(guiObject[best].y - guiObject[guiObjectAct].y)) {	
											best = i;} 
									else if (guiObject[i].y ==  guiObject[best].y && guiObject[i].x > guiObject[best].x) {best = i;}
									}
							}
					}
		}	


// Menu up
if (vert > 0 && vert > Mathf.Abs(horiz)) 
{
		// GUI y grows downward, so "up" looks for smaller y, preferring the smallest horizontal
		// offset and then the nearest row.
		change = true;
		if (!guiObjectChange) {
			for (int i=0; i<guiObjectAnz; i++) {
					if (guiObject[i].y < guiObject[guiObjectAct].y) {	
							if (best < 0) {best = i;} 
							else if (Mathf.Abs(guiObject[i].x - guiObject[guiObjectAct].x) < Mathf.Abs(guiObject[best].x - guiObject[guiObjectAct].x)) {	
									best = i;} 
							else if (guiObject[i].x ==  guiObject[best].x && guiObject[i].y > guiObject[best].y) {best = i;}
							}
					}
			}
}

// Menu down
if (vert < 0 && -vert > Mathf.Abs(horiz)) 
{
 		// "Down" looks for larger y with the same preference order.
 		change = true;
		if (!guiObjectChange) {
			for (int i=0; i<guiObjectAnz; i++) {
					if (guiObject[i].y > guiObject[guiObjectAct].y) {	
							if (best < 0) {best = i;} 
							else if (Mathf.Abs(guiObject[i].x - guiObject[guiObjectAct].x) < Mathf.Abs(guiObject[best].x - guiObject[guiObjectAct].x)) {	
									best = i;} 
							else if (guiObject[i].x ==  guiObject[best].x && guiObject[i].y < guiObject[best].y) {best = i;}
							}
					}
			}
}




// Input
if (change) {
			// GUI Input Cursor
			if (best >= 0) { // Found best GuiObject
											// With no candidate in that direction, focus stays
											// where it is but the latch is still set. The focus is
											// applied through GUI.FocusControl by control name.
											guiObjectAct = best;
											guiObjectActPosition = guiObject[guiObjectAct];
											}
			guiObjectChange = true;
			} else 
		if (inputController.Select()) {
			// Select presses only on its first pass; further passes while held keep it false.
			guiObjectButtonPressed = !guiObjectChange;
			guiObjectChange = true;
		} 
		else {
			guiObjectButtonPressed = false;
			// Neutral input re-arms both the direction latch and select.
			guiObjectChange = false;
			}

// Focus on... GUI Object
GUI.FocusControl(guiObjectAct.ToString());

}

// Touch Click
bool TouchClick(Rect frame) 
{
// The GUI rect's y is flipped to bottom-up screen coordinates before the touch test.
frame.y = Screen.height - frame.y - frame.height;
// While a tap is held, no new tap is accepted; touchClick clears only once the touch has ended.
if (touchClick) { // Wait for touch finish
			touchClick = inputController.TouchActive();
		  } else if (inputController.TouchClick(frame)) { // Touch Phase Began
		  																					touchClick = true;
		  																					return true;
		  																					}
return false;
}


}
