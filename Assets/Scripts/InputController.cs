/*
 * Maps gamepad, keyboard, touch and tilt input onto driving and menu values, and stores each
 * controller's button mapping. Start picks a mapping for the first connected joystick. A mapping
 * saved in PlayerPrefs comes first, then a built-in table for three device names, then defaults
 * for the current mode. It also reads the touch and tilt settings. Every frame, TouchDevice tracks
 * up to two fingers as a motor finger and a steering finger. Steer, Motor, the Menu and View
 * methods and the edge-triggered button methods combine these sources on demand. Mappings are
 * saved locally as a tagged string and also posted to a URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InputController : MonoBehaviour 
{
	// Werte der gespeicherten Einstellungen GyroTouchMode, TouchSide und von controllerStatus
	public static class GyroTouchMode { public const int BUTTON = 0, TILT = 1; }
	public static class TouchSide { public const int Left = 0, Right = 1; }
	public static class ControllerStatus { public const int Connected = 0; }

    // PlayerPrefs-Key
    // ControllerName (xxx), ControllerMode (1), ControllerButtons (nicht enthalten)
    // TouchSensitivity (1), TouchSide (1), GyroSensitivity (1), GyroTouchMode (1)

    public int mode = 1;            // 1 = Gamepad, 2 = Joystick
    
    /// <summary>
    /// Only when this is 2 can a new finger be classed as a motor finger in TouchDevice; no code in
    /// this class changes it.
    /// </summary>
    public int touchMode = 2;           // 1 = Gyro, 2 = Touch
    public string controller;           // Xbox One For Windows
    /// <summary>
    /// When true, GetAxis and GetButton return neutral values, but the "Key X"/"Key Y" axes and the
    /// keyboard keys still act.
    /// </summary>
    public bool controllerOff = false;          // wenn sehr sensible ausgeschaltet werden, wg. detector
    public bool controllerAvailable;            // ist ein Controller verbunden
    public int controllerStatus = 0;            // Standard (0), feste Konfiguration (1) oder gespeichert (2)
    /// <summary>
    /// Each flag records that its key was already down on an earlier call, so the matching method
    /// reports a press only once.
    /// </summary>
    private bool keypressSelect = false;
    private bool keypressEscape = false;
    private bool keypressPause = false;

    public string urlOnlineControllerSave;          // Detector speichern

    /// <summary>
    /// Indexed by axis number 1 to 10; MaskAxis fills it and DetectAxis skips axes marked true.
    /// </summary>
    private bool[] axisMask = new bool[11];                 // Axis Up 1-10
    /// <summary>
    /// Two finger slots. A slot is free when its touchType is 0, and after release its fingerId is
    /// set to -1.
    /// </summary>
    private int[] fingerId = new int[2];                    // eingelesene Finger (neu)
    /// <summary>
    /// 0 = slot free, 1 = motor finger, 2 = steering finger.
    /// </summary>
    private int[] touchType = new int[2];                   // Type of Finger 1 - Motor / 2 - Lenkung
    private Vector2[] touchStart = new Vector2[2];          // eingelesen
    private Vector2[] touchPosition = new Vector2[2];       // eingelesen
    /// <summary>
    /// Input names for 17 logical functions. An empty string means unassigned. Used indexes: 0/2
    /// steer, 1/3 motor (negated), 4/5/6 view, 7-10 extra motor axes, 11 forward, 12 reverse, 13
    /// select, 14 escape.
    /// </summary>
    public string[] key;                                // abgeleitete Controller Zuordnung
    /// <summary>
    /// Shared scratch slot number; several methods overwrite it before each use, so it carries no
    /// state between calls.
    /// </summary>
    private int index;                                  // aktueller Index
    /// <summary>
    /// Holds a deadline in Time.time. A corner tap sets it 0.5 s ahead, and Pause reports the tap
    /// while it is still in the future.
    /// </summary>
    private float touchpressPause;                  // Pause button aktiv
    /// <summary>
    /// Derived from TouchSide + 1, so Left (0) gives 1 and Right (1) gives 2.
    /// </summary>
    private int touchArea;              // 1=Motor links, 2=Motor rechts
    /// <summary>
    /// Height of the top strip and width of the corner regions that count as pause taps.
    /// </summary>
    private float touchButton;          // Button Range 1/10 Screenheight
    /// <summary>
    /// Current steering drag range; TouchSteer widens it past the default and eases it back.
    /// </summary>
    private float touchRangeHorz;       // wenn kein Finger dann Default
    private float touchRangeHorzDefault;        // Screenwidth
    private float touchRangeVert;       // wenn kein Finger dann Default
    private float touchRangeVertDefault;        // Screenheight
    private float gyroSensitive;
    private int gyroTouchMode;
    private Vector2 touchTarget;
    private float motor;
    private bool motorTouchActive;



    private void Start () 
    {
        InitController();                                   // Joypad verbunden?
        InitGyroTouch();
    }


    public void InitGyroTouch ()
    {
        // A higher sensitivity gives smaller drag ranges. Example: width 1920 at sensitivity 1
        // gives a horizontal range of 1920 / 1 / 6 = 320 px, and at 2 it gives 160 px.
        float sensitivity = PlayerPrefs.GetFloat("TouchSensitivity", 1.0f);
        touchArea = PlayerPrefs.GetInt("TouchSide", 1) + 1;
        touchButton = Screen.height / 10;
        touchRangeHorzDefault = Screen.width / sensitivity / 6;
        touchRangeHorz = touchRangeHorzDefault;
        touchRangeVertDefault = Screen.height / sensitivity / 6;
        touchRangeVert = touchRangeVertDefault;


        gyroSensitive = PlayerPrefs.GetFloat("GyroSensitivity", 1.0f);
        // Default 1 selects tilt steering when no stored value exists.
        gyroTouchMode = PlayerPrefs.GetInt("GyroTouchMode", 1);
    }


    public void InitController ()
    {
        int config;
        string[] joystickNames = Input.GetJoystickNames();

        // Only the first reported joystick name is considered.
        if (joystickNames.Length > 0)
        {
            // The same controller is already set up, so the current key mapping and mode stay
            // untouched.
            if (controllerAvailable && joystickNames[0] == controller)
                return;
            try
            {
                Debug.Log("Joystick: " + joystickNames[0]);
            }
            catch
            {
                joystickNames[0] = "UnKnown";
            }

            controllerAvailable = true;
            controllerStatus = 0;
            controller = joystickNames[0];
            mode = 1;
            // A known name also fills key and sets controllerStatus to 1 as a side effect; the
            // return value is the mode for that device, or 0.
            config = JoystickConfiguration(controller);              // feststehende Konfiguration
        }
        else
        {
            controllerAvailable = false;
            controllerStatus = 0;
            controller = "no controller detected";
            mode = 2;
            config = 0;
        }

        // A saved mapping replaces key completely and wins over both the built-in table and the
        // defaults. The branch below runs only when nothing has been saved.
        if (!JoystickConfigurationLoad(controller, 17))             // Config laden
        {
            // No built-in table matched, so defaults are built for the current mode: a full
            // gamepad layout for 1, a reduced stick layout for 2.
            if (config == 0)            // Standardzuordnung
            {
                key = new string[17];

                if (mode == 1)
                {
                    key[0] = "Axis1";
                    key[1] = "Axis2";
                    key[2] = "Axis3";
                    key[3] = "Axis4";
                    key[4] = "Axis5";
                    key[5] = "Axis6";
                    key[6] = string.Empty;
                    key[7] = string.Empty;
                    key[8] = string.Empty;
                    key[9] = string.Empty;
                    key[10] = string.Empty;
                    key[11] = "Button4";
                    key[12] = "Button5";
                    key[13] = "Button0";
                    key[14] = "Button1";
                    key[15] = "Button2";
                    key[16] = "Button3";
                }
                else if (mode == 2)
                {
                    key[0] = "Axis1";
                    key[1] = "Axis2";
                    key[2] = string.Empty;
                    key[3] = string.Empty;
                    key[4] = "Axis5";
                    key[5] = "Axis6";
                    key[6] = string.Empty;
                    key[7] = string.Empty;
                    key[8] = string.Empty;
                    key[9] = string.Empty;
                    key[10] = string.Empty;
                    key[11] = "Button0";
                    key[12] = "Button1";
                    key[13] = "Button0";
                    key[14] = "Button1";
                    key[15] = string.Empty;
                    key[16] = string.Empty;
                }
            }
            else
                mode = config;
        }
    }



    private void Update () 
    {
        TouchDevice();
    }



    public float GetAxis (int nr)
    {
        // Returns 0 for unassigned entries or when the controller is switched off. nr must be 0 to
        // 16, and key must already be built by InitController.
        if (key[nr] == string.Empty || controllerOff)
            return 0.0f;
        return Input.GetAxis(key[nr]);
    }



    private bool GetButton (int nr)
    {
        if (key[nr] == string.Empty || controllerOff)
            return false;
        return Input.GetButton(key[nr]);
    }



    /// <summary>
    /// Records which of Axis1 to Axis10 sit beyond ±0.5 at rest, for example triggers resting at
    /// -1. Call it while nothing is touched, before DetectAxis, so those axes are not reported as
    /// movement.
    /// </summary>
    public void MaskAxis ()
    {
        float axisValue;
        for (int n = 1; n < 11; n++)
        {
            axisValue = Input.GetAxis("Axis" + n);
            if (axisValue < -0.5f || axisValue > 0.5f)
                axisMask[n] = true;
            else
                axisMask[n] = false;
        }
    }



    /// <summary>
    /// Returns the first unmasked axis beyond ±0.5 and sets direction to -1 or 1. Returns an empty
    /// string with direction 0 when none is found.
    /// </summary>
    public string DetectAxis (out int direction)
    {
        direction = 0;
        float axisValue;
        for (int n = 1; n < 11; n++)
        {
            if (axisMask[n] == false)
            {
                axisValue = Input.GetAxis("Axis" + n);

                if (axisValue < -0.5f)
                    direction = -1;
                if (axisValue > 0.5f)
                    direction = 1;

                if (direction != 0)
                    Debug.Log("Axis" + n + " " + axisValue);

                if (direction != 0)
                    return "Axis" + n;
            }
        }
        return string.Empty;
    }



    /// <summary>
    /// Scans Button0 to Button7 and returns the first one held, or an empty string.
    /// </summary>
    public string DetectButton ()
    {
        for (int n = 0; n < 8; n++)
        {
            if (Input.GetButton("Button" + n))
                return "Button" + n;
        }
        return string.Empty;
    }



    /// <summary>
    /// Only exact matches of three device names have a fixed table. For an unknown name it returns
    /// 0 and leaves key and controllerStatus unchanged.
    /// </summary>
    private int JoystickConfiguration (string name)
    {
         switch (name)
        {
            case "Xbox 360 Controller for Windows":
                // Each array has the same 17 positions as key, so entry positions must keep the
                // index meanings used by the reading methods.
                key = new string[] {    "Axis1", "Axis2", "Axis4", "Axis5", "Axis6", "Axis7", string.Empty,
                                        string.Empty, string.Empty, "Axis10", "Axis9",
                                        "Button4", "Button5", "Button0", "Button1" ,"Button2", "Button3" };
                controllerStatus = 1;
                return 1;
            case "Controller (Xbox One For Windows)":
                key = new string[] {    "Axis1", "Axis2", "Axis4", "Axis5", "Axis7", "Axis8", string.Empty,
                                        string.Empty, string.Empty, "Axis10", "Axis9",
                                        "Button4", "Button5", "Button0", "Button1" ,"Button2", "Button3" };
                controllerStatus = 1;
                return 1;
            case "Logitech Extreme 3D":                         // Flugstick
                key = new string[] {    "Axis1", "Axis2", string.Empty, string.Empty, "Axis5", "Axis6", string.Empty,
                                        string.Empty, string.Empty, string.Empty, string.Empty, 
                                        "Button0", "Button1" ,"Button2", "Button3" , string.Empty, string.Empty  };
                controllerStatus = 1;
                return 2;
        }
        return 0;           // keine feststehende Konfiguration
    }



    private bool JoystickConfigurationLoad (string name, int anz)
    {
        // "xxx" is the default marking that no mapping was ever saved.
        if (PlayerPrefs.GetString("ControllerName", "xxx") != "xxx")
        {
            // The saved mode replaces the one InitController just chose.
            mode = PlayerPrefs.GetInt("ControllerMode", 1);
            string controllerButtons = PlayerPrefs.GetString("ControllerButtons", string.Empty);
            // Entries whose tag is missing from the saved string become empty, so a shorter saved
            // list still yields anz entries.
            key = new string[anz];

            for (int n = 0; n < key.Length; n++)
            {
                // Each entry is stored under a tag named by its index, for example
                // "<13>Button0</13>".
                if (XmlParser(controllerButtons, "controller", "" + n, out key[n]) == false)
                    key[n] = string.Empty;
            }
            
            controllerStatus = 2;
            return true;
        }
        
        return false;
    }



    public void JoystickConfigurationSave (string name)
    {
        // Builds "<controller><0>Axis1</0><1>Axis2</1>...</controller>", the format
        // JoystickConfigurationLoad reads back with XmlParser.
        string controllerButtons = "<controller>";
        
        for (int n = 0; n < key.Length; n++)
            controllerButtons += "<" + n + ">" + key[n] + "</" + n + ">";

        controllerButtons += "</controller>";

        PlayerPrefs.SetString("ControllerName", name);
        PlayerPrefs.SetInt("ControllerMode", mode);
        PlayerPrefs.SetString("ControllerButtons", controllerButtons);

        // Runs the upload as a coroutine after the local save, so a failed upload leaves the local
        // mapping in place.
        StartCoroutine(OnlineControllerSave(name, Application.platform.ToString(), controllerButtons));

        controllerStatus = 2;
    }



    public void JoystickConfigurationRemove (string name)
    {
        // Saved keys are deleted only if they belong to the named controller.
        if (name == PlayerPrefs.GetString("ControllerName", "xxx"))
        {
            PlayerPrefs.DeleteKey("ControllerName");
            PlayerPrefs.DeleteKey("ControllerMode");
            PlayerPrefs.DeleteKey("ControllerButtons");
        }

        // Clearing the name defeats the early return in InitController, so the mapping is rebuilt
        // from the remaining sources.
        controller = string.Empty;
        InitController();
    }



    public float MenuX ()       // x Wert (1,2)
    {
        if (mode == 1)          // Gamepad
            return Mathf.Clamp(Input.GetAxis("Key X") + GetAxis(0) + GetAxis(2) + GetAxis(4), -1.0f, 1.0f);
        else if (mode == 2)     // Joystick
            return Mathf.Clamp(Input.GetAxis("Key X") + GetAxis(0) + GetAxis(4), -1.0f, 1.0f);
        return 0.0f;
    }



    public float MenuY ()       // y Wert (1,2)
    {
        if (mode == 1)          // Gamepad
            return Mathf.Clamp(Input.GetAxis("Key Y") - GetAxis(1) - GetAxis(3) + GetAxis(5) - GetAxis(6), -1.0f, 1.0f);
        else if (mode == 2)     // Joystick
            return Mathf.Clamp(Input.GetAxis("Key Y") - GetAxis(1) + GetAxis(5), -1.0f, 1.0f);
        return 0.0f;
    }



    public float Steer ()       // Links/Rechts lenken -1 .. 0 .. 1
    {
        float gyro = 0.0f;

        // Touch or tilt steering is added only when no joystick is connected.
        if (controllerAvailable == false)
        {
            if (gyroTouchMode == 0)
                gyro = TouchSteer();
            else
                gyro = Input.acceleration.x * 3.0f * gyroSensitive;
        }

        if (mode == 1)          // Gamepad
            return Mathf.Clamp(gyro + Input.GetAxis("Key X") + GetAxis(0) + GetAxis(2), -1.0f, 1.0f);
        else if (mode == 2)     // Joystick
            return Mathf.Clamp(gyro + Input.GetAxis("Key X") + GetAxis(0), -1.0f, 1.0f);
        return 0.0f;
    }



    public float Motor ()       // Vorwärts/Rückwärts Motorregler -1 .. 1
    {
        float touch = 0.0f;
        if (controllerAvailable == false)
            touch = TouchMotor();

        // Forward and reverse keys or buttons override all axes. Forward wins when both are held.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || GetButton(11))
            return 1.0f;
        else if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || GetButton(12))
            return -1.0f;

        if (mode == 1)          // Gamepad
            return Mathf.Clamp(touch + Input.GetAxis("Key Y") - GetAxis(1) - GetAxis(3) + GetAxis(7) - GetAxis(8) - GetAxis(9) + GetAxis(10), -1.0f, 1.0f);
        else if (mode == 2)     // Joystick
            return Mathf.Clamp(touch + Input.GetAxis("Key Y") - GetAxis(1), -1.0f, 1.0f);
        
        return 0.0f;
    }



    public float ViewX ()       // Ansichtregler links/rechts
    {
        return (GetAxis(4));
    }



    public float ViewY ()       // Ansichtregler hoch/runter
    {
        return (GetAxis(5) - GetAxis(6));
    }



    public bool Select()       // Select Taster auf den Joypad
    {
        // Reports true only on the first call while held and re-arms once a call sees it released.
        // LeftControl and RightControl also drive Motor forward.
        if (GetButton(13) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (keypressSelect)
                return false;
            else
            {
                keypressSelect = true;
                return true;
            }
        }
        else
        {
            keypressSelect = false;
            return false;
        }
    }



    public bool Pause()       // Pause button
    {
        if (Input.GetKey(KeyCode.Pause) || Input.GetKey("p"))
        {
            if (keypressPause)
                return false;
            else
            {
                keypressPause = true;
                return true;
            }
        }
        else if (touchpressPause > Time.time)
        {
            touchpressPause = 0.0f;
            return true;
        }
        else
        {
            keypressPause = false;
            return false;
        }
    }



    public bool Escape()       // Escape Taster
    {
        // Escape and EscapeKeyOnly share keypressEscape, so if both are called in one frame, only
        // the first can report the press.
        if (GetButton(14) || Input.GetKey(KeyCode.Escape))
        {
            if (keypressEscape)
                return false;
            else
            {
                keypressEscape = true;
                return true;
            }
        }
        else
        {
            keypressEscape = false;
            return false;
        }
    }



    public bool EscapeKeyOnly()       // Escape nur key
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (keypressEscape)
                return false;
            else
            {
                keypressEscape = true;
                return true;
            }
        }
        else
        {
            keypressEscape = false;
            return false;
        }
    }



//
// Touch Device
//



    private void TouchDevice()
    {
        // Runs every Update; only touches in their Began phase can claim one of the two slots.
        foreach (Touch touch in Input.touches) 
        {
            if (touch.phase == TouchPhase.Began)                                        // Neuer Finger an der Oberfläche
            {                                                                           // Finger wird verwaltet

                // A tap in the top-left or top-right corner square sets the pause deadline. The
                // touch still goes on to claim a slot below.
                if (touch.position.y > Screen.height - touchButton)     // in einem Button Range
                {
                    if (touch.position.x < touchButton || touch.position.x > Screen.width - touchButton)  // Buttons Left/Right für Pause
                        touchpressPause = Time.time + 0.5f;
                }


                // Takes the first free slot; -1 means both fingers are already assigned.
                if (touchType[0] == 0)  index = 0;
                else if (touchType[1] == 0)     index = 1;
                else index = -1;

                if (index >= 0)
                {
                    // Steering is the default. In touch mode, a finger starting in the outer third
                    // on the chosen side becomes the motor finger. Example: width 1200, touchArea
                    // 2, x 900 > 799.2 gives motor.
                    int type = 2;
                    if (touchMode == 2)         // Touch
                    {
                        if (touchArea == 2 && touch.position.x > Screen.width * 0.666f)
                            type = 1;
                        else if (touchArea == 1 && touch.position.x < Screen.width / 3)
                            type = 1;
                    }

                    // -index + 1 is the other slot (0↔1). A finger whose type the other slot
                    // already holds is ignored, so each type has at most one finger.
                    if (touchType[-index + 1] != type)          // type schon im anderen Finger benutzt
                    {
                        fingerId[index] = touch.fingerId;
                        touchType[index] = type;                  // Type wird abgeleitet
                        touchStart[index] = touch.position;
                        touchPosition[index] = touch.position;
                    }
                }


            }
            else if (touch.phase == TouchPhase.Moved)
            {
                // Only tracked fingers update their position; other moving touches are ignored.
                if (fingerId[0] == touch.fingerId)  index = 0;
                else if (fingerId[1] == touch.fingerId)  index = 1;
                else index = -1;

                if (index >= 0)
                {
                    touchPosition[index] = touch.position;                 // Position wird neu aktualisiert
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)     // Finger von der Oberfläche gehoben oder abgebrochen
            {

                if (fingerId[0] == touch.fingerId)  index = 0;
                else if (fingerId[1] == touch.fingerId)  index = 1;
                else index = -1;

                if (index >= 0)
                {
                    // Frees the slot so the next new finger can claim it.
                    fingerId[index] = -1;
                    touchType[index] = 0;
                }
            }
        }
    }



    public bool TouchActive ()
    {
        // True while a steering finger is down.
        if (touchType[0] == 2 || touchType[1] == 2)
            return true;
        return false;
    }



    public bool TouchClick (Rect frame)
    {
        // Uses the steering finger's current position and strict bounds, so a point exactly on an
        // edge is outside.
        if (touchType[0] == 2)         // Lenkung
            index = 0;
        else if (touchType[1] == 2)
            index = 1;
        else
            return false;

        if (touchPosition[index].x > frame.x && touchPosition[index].x < frame.x + frame.width &&
                touchPosition[index].y > frame.y && touchPosition[index].y < frame.y + frame.height)
            return true;

        return false;
    }



    public Vector2 TouchMove (Rect frame)
    {
        if (touchType[0] == 2)         // Lenkung
            index = 0;
        else if (touchType[1] == 2)
            index = 1;
        else
            return Vector2.zero;

        // Membership depends on where the drag started, not where it is now; the result is the
        // drag distance from that start.
        if (touchStart[index].x > frame.x && touchStart[index].x < frame.x + frame.width &&
                touchStart[index].y > frame.y && touchStart[index].y < frame.y + frame.height)
            return touchPosition[index] - touchStart[index];

        return (Vector2.zero);      // nicht in einem gültigen Bereich
    }



    private float TouchSteer()
    {
        if (touchType[0] == 2)                 // Lenkung
            index = 0;
        else if (touchType[1] == 2)
            index = 1;
        else
        {
            // Without a steering finger the range snaps back to the default, so the next drag
            // starts with the default scale.
            touchRangeHorz = touchRangeHorzDefault;
            return (0.0f);                  // Finger nicht am Touch Screen
        }

        float horz = touchPosition[index].x - touchStart[index].x;

        // The range widens to the largest drag so the output stays within ±1. Near the start point
        // it eases back 10% per call toward the default. Example: range 320, drag 160 gives 0.5;
        // drag 480 widens the range to 480 and gives 1.0.
        if (horz > touchRangeHorz)
            touchRangeHorz = horz;         // Inertia beschleunigen
        else if (horz < -touchRangeHorz)
            touchRangeHorz = -horz;         
        else if (touchRangeHorz > touchRangeHorzDefault && Mathf.Abs(horz) < touchRangeHorz / 10.0f)
            touchRangeHorz = Mathf.Lerp(touchRangeHorz, touchRangeHorzDefault, 0.1f);      // Inertia automatisch verlangsamen

        return (horz / touchRangeHorz);
    }



    private float TouchMotor()
    {
        // motor is a latched value; with no motor finger, the last latched value is returned.
        if (touchType[0] == 1)                 // Motor
            index = 0;
        else if (touchType[1] == 1)
            index = 1;
        else
        {
            motorTouchActive = false;
            return (motor);         // Finger nicht am Touch Screen / letzen Status zurückgeben
        }

        // A newly placed motor finger resets the latch to 0.
        if (motorTouchActive == false)
        {
            motorTouchActive = true;
            motor = 0.0f;
        }

        float vert = touchPosition[index].y - touchStart[index].y;

        // A drag up beyond the range latches 1. A drag down beyond it returns -1 and latches 0.
        // Inside the range it returns 1.0 and leaves the latch unchanged.
        if (vert > touchRangeVert)
        {
            motor = 1.0f;
            return 1.0f;
        }
        else if (vert < -touchRangeVert)
        {
            motor = 0.0f;
            return (-1.0f);
        }
        else
            return (1.0f);
    }



    /// <summary>
    /// Clears the latched value returned while no motor finger is down.
    /// </summary>
    public void TouchMotorZero ()
    {
        motor = 0.0f;
    }



// Online Controller Save
    IEnumerator OnlineControllerSave(string controller, string platform, string liste)
    {
        // Posts the controller name, platform string and tagged mapping as form fields to
        // urlOnlineControllerSave.
        WWWForm form = new WWWForm();
        form.AddField("Controller", controller);
        form.AddField("Platform", platform);
        form.AddField("List", liste);

        WWW download = new WWW(urlOnlineControllerSave, form);
        // Suspends the coroutine until the request completes; error and text are read only after
        // that.
        yield return download;

        if (string.IsNullOrEmpty(download.error))
        {
            string textStatus;

            // The reply must contain a status element inside an OnlineControllerSave group;
            // otherwise the reply is logged.
            if (XmlParser(download.text, "OnlineControllerSave", "status", out textStatus))
            {
                int status;
                int.TryParse(textStatus, out status);
            }
            else 
                Debug.Log("XML Error: " + download.text);
        }
        else 
            Debug.Log("Error downloading: " + download.error);
    }



    /// <summary>
    /// Plain substring search, not a real XML parser. It takes the first opening and closing tag of
    /// the group and element, and it handles no attributes, nesting of the same name or escaping.
    /// </summary>
    private bool XmlParser(string text, string gruppe, string element, out string inhalt)
    {
        inhalt = string.Empty;
        
        int gruppeOpen = text.IndexOf("<" + gruppe + ">");
        int gruppeClose = text.IndexOf("</" + gruppe + ">");
            
        if (gruppeOpen >= 0 && gruppeClose > gruppeOpen)            // Gruppe gefunden
        {
            // The element search covers only the group's inner text, from just after "<gruppe>" up
            // to the start of "</gruppe>".
            int open = text.IndexOf("<" + element + ">", gruppeOpen + gruppe.Length + 2, gruppeClose - gruppeOpen - gruppe.Length - 2);
            int close = text.IndexOf("</" + element + ">", gruppeOpen + gruppe.Length + 2, gruppeClose - gruppeOpen - gruppe.Length - 2);

            if (open >= 0 && close > open)          // Gruppeneinträge
            {
                // Example: with "<controller><0>Axis1</0></controller>" and element "0", the value
                // starts 3 characters after "<0>" and is "Axis1". An empty entry "<6></6>" returns
                // true with an empty value.
                inhalt = text.Substring(open + element.Length + 2, close - open - element.Length - 2);
                return true;
            }
        }

        return false;
    }
}
