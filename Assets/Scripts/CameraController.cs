/*
 * Drives the main camera through a race. After a delay it blends from the start view into a
 * cockpit view behind the player boat and then follows that boat in every LateUpdate; views 1 and
 * 2 instead turn the camera from a fixed point toward the boat. Start finds the game controller,
 * input controller and shared variables by tag, sets per-layer cull distances, field of view and
 * culling masks, and schedules StartReady by game mode. StartReady trims the far clip, records the
 * start pose, fetches the player boat and sets mode 1. StartRepeat restores that pose and
 * schedules StartReady again.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	private GameController gameController;
	private InputController inputController;
	private Variables variables;

	private GameObject player;
	public GameObject cameraPlayer;
	
	/// <summary>
	/// 0 idle, 1 blending into the cockpit view, 2 following; LateUpdate moves nothing while this
	/// is 0.
	/// </summary>
	public int mode;
    /// <summary>
    /// 0 cockpit, 1 looking from fixedPosition at the boat, 2 looking from fixedPosition at a point
    /// ahead of the boat.
    /// </summary>
    public int view;
	
	public float distanceCockpit;
	public float heightCockpit;
    public float toleranceCockpit;
    public float angle;
	public float angleLerp = 0.2f;
	public float switchtime;
	
    /// <summary>
    /// Vertical eye offset that reacts to the boat's vertical acceleration, kept within plus or
    /// minus toleranceCockpit.
    /// </summary>
    private float heightDriver;
    private float upVelocity;
    private float lerpCounter;
	private float lerpStep;
	
	private Vector3 lerpPositionStart;
	private Quaternion lerpRotationStart;

    private Vector3 startPosition;
    private Quaternion startRotation;

    public Vector3 fixedPosition;

	private int cullingMaskAll;
	private int cullingMaskNoUI;

	/// <summary>
	/// Blends toward the raised outside view, driven by roll (Horz) and pitch (Vert); outsideLerp
	/// is the smoothed larger of the two.
	/// </summary>
	private float outsideLerpHorz;
    private float outsideLerpVert;
	private float outsideLerp;
    private float outsideHeightHorz = 2f;
    private float outsideHeightVert = 5f;
	private float outsideHeight;
    private float outsideBacktime = 2f;

	
	// Use this for initialization
	void Start () 
	{
		GameObject go;
		
		go = GameObject.FindWithTag("GameController");
		if(go != null)
		{
			gameController = go.GetComponent<GameController>();
		}
		if(gameController == null)
		{
			Debug.Log("Cannot find 'GameController' script");
		}
		
		go = GameObject.FindWithTag("InputController");
		if(go != null)
		{
			inputController = go.GetComponent<InputController>();
		}
		if(inputController == null)
		{
			Debug.Log("Cannot find 'InputController' script");
		}
		
		go = GameObject.FindWithTag("Variables");
		if(go != null)
		{
			variables = go.GetComponent<Variables>();
		}
		if(variables == null)
		{
			Debug.Log("Cannot find 'Variables' script");
		}
		
		
		// Camera Culling
	    float[] distances = new float[32];
		// A zero entry leaves that layer at the far clip plane; layers 8 to 14 get shorter cull
		// distances of 100 to 1500.
		for(int i = 0; i < 32; i ++)
		{
			distances[i] = 0f;
		}
	    distances[8] = 100f;
	    distances[9] = 200f;
	    distances[10] = 300f;
	    distances[11] = 500f;
	    distances[12] = 750f;
	    distances[13] = 1000f;
	    distances[14] = 1500f;
	    camera.layerCullDistances = distances;

		// Camera Player
		cullingMaskNoUI = camera.cullingMask;
		// The full mask adds the UI and Player layers; PlayerCamera switches between the two
		// masks.
		cullingMaskAll = cullingMaskNoUI | 1<<LayerMask.NameToLayer("UI") | 1<<LayerMask.NameToLayer("Player");
		camera.cullingMask = cullingMaskAll;
	
        float fov = 60f;
		float aspect = (float)Screen.width/(float)Screen.height;
		// Screens narrower than 1.2:1, such as portrait ones, get 65 degrees instead of 60, and
		// both cameras share the value.
		if(aspect < 1.2f)
		{
			fov = 65f;
		}
		camera.fieldOfView = fov;
		cameraPlayer.camera.fieldOfView = fov;

		if(variables.gameMode == 2 || variables.gameMode == 3 || variables.gameMode == 5) //Training or Evaluation or WM
		{
			Invoke("StartReady", 12f);
		}
		else
		if(variables.gameMode == 0) 	//Test
		{
			Invoke("StartReady",10f);
		}
	}
	
	void LateUpdate () 
	{
		if(mode > 0)
		{
            switch(view)
            {
                case 0: // Cockpit
				    Vector3 position;
				    Quaternion rotation;
				
			        float upDelta = player.rigidbody.velocity.y - upVelocity;
			        // Change in vertical speed since the last frame, compressed by a square root,
			        // e.g. a change of 4 gives 2*0.05 = 0.1.
			        upDelta = Mathf.Pow(Mathf.Abs(upDelta),0.5f) * Mathf.Sign(upDelta) * 0.05f;
			        // The push is scaled by the room left before the limit, so it weakens near the
			        // bounds, and the clamp keeps it inside; the next line eases it back toward 0.
			        heightDriver = Mathf.Clamp(heightDriver  - upDelta * (toleranceCockpit - Mathf.Abs(heightDriver)), -toleranceCockpit, toleranceCockpit) ;
			        heightDriver = Mathf.SmoothStep(heightDriver,0f,Time.deltaTime * 2f);
				    upVelocity = player.rigidbody.velocity.y;
				    // 69% of heightCockpit, less 0.67 plus the lag, follows the boat's up axis,
				    // while the other 31% is added straight up, so only part of the height tilts
				    // with the boat.
				    float height = heightCockpit * 0.69f + heightDriver - 0.67f;
				    position = player.transform.position - player.transform.forward * distanceCockpit
				                                         + player.transform.up *  height;
				    position = new Vector3(position.x, position.y + heightCockpit * 0.31f, position.z);
				    float horz = inputController.ViewX();
                    float vert = inputController.ViewY();
                    // Any downward look shows the rear; otherwise horizontal input turns the view
                    // up to 80 degrees to either side.
                    if(vert < 0f) // Rear
                    {
				        rotation = Quaternion.Euler(angle, player.transform.rotation.eulerAngles.y + 180f, player.transform.rotation.eulerAngles.z);
                    }
                    else
                    {
				        rotation = Quaternion.Euler(angle, player.transform.rotation.eulerAngles.y + horz*80f, player.transform.rotation.eulerAngles.z);
                    }
			        // Euler angles arrive in 0..360; values over 180 are folded to a positive
			        // tilt, e.g. a roll of 350 becomes 10, and pitch values up to 180 get 25
			        // added, so that direction crosses the threshold 25 degrees sooner.
			        float angleRight = player.transform.rotation.eulerAngles.z;
			        float angleUp = player.transform.rotation.eulerAngles.x;
                    if(angleRight > 180f)
                    {
                        angleRight = (angleRight - 360f) * -1f;
                    }
                    if(angleUp > 180f)
                    {
                        angleUp = (angleUp - 360f)*-1f;
                    }
                    else
                    {
                        angleUp += 25f;
                    }
                    
                    // Above 25 degrees of tilt the camera rises out of the cockpit, reaching full
                    // at 90 degrees, and falls back over outsideBacktime seconds.
                    if(angleRight > 25f || angleUp > 25f || outsideLerpHorz > 0f || outsideLerpVert > 0f)
                    {
                        // Both blends decay by 1/outsideBacktime per second, and a larger target
                        // from the current tilt overrides the decay, e.g. a roll of 57.5 gives
                        // (57.5-25)/65 = 0.5.
                        outsideLerpHorz = Mathf.Clamp01(outsideLerpHorz - Time.deltaTime/outsideBacktime);
                        outsideLerpVert = Mathf.Clamp01(outsideLerpVert - Time.deltaTime/outsideBacktime);
                        float searchLerpHorz = Mathf.Clamp01((angleRight - 25f) / 65f);
                        float searchLerpVert = Mathf.Clamp01((angleUp - 25f) / 65f);
                        if(searchLerpHorz > outsideLerpHorz)
                        {
                            outsideLerpHorz = searchLerpHorz;
                        }
                        if(searchLerpVert > outsideLerpVert)
                        {
                            outsideLerpVert = searchLerpVert;
                        }
                        if(outsideLerpHorz > outsideLerpVert)
                        {
                            outsideLerp = Mathf.SmoothStep(0f,1f,outsideLerpHorz);
                        }
                        else
                        {
                            outsideLerp = Mathf.SmoothStep(0f,1f, outsideLerpVert);
                        }
                        // Raised height goes from 2 above the boat for pure roll to 5 for full
                        // pitch.
                        outsideHeight = outsideHeightHorz + (outsideHeightVert - outsideHeightHorz) * outsideLerpVert;
                        Vector3 outsidePosition = new Vector3(position.x, player.transform.position.y + outsideHeight, position.z);
	                    position = Vector3.Lerp(position, outsidePosition, outsideLerp);
                    }
				
				    if(mode == 1)
				    {
					    // The blend step decays by 66% per switchtime, so the intro slows down; the
					    // steps add up to 1/0.66, and mode 2 is reached once the counter hits 1.
					    float lerp = Mathf.SmoothStep(0f, 1f, lerpCounter);
					    lerpCounter += lerpStep * Time.deltaTime;
					    lerpStep -= lerpStep  * Time.deltaTime * 0.66f / switchtime;
					    transform.position = Vector3.Lerp(lerpPositionStart, position, lerp);
					    transform.rotation = Quaternion.Lerp(lerpRotationStart, rotation, lerp);
					    // lerpStep turns negative only on a frame longer than switchtime/0.66, and
					    // that also ends the blend.
					    if(lerpCounter >= 1f || lerpStep < 0f) mode = 2;
				    }
				    else
				    {
   					    transform.position = position;
				        transform.rotation = rotation;	
				    }
                break;
                case 1: // Outside located
				    rotation = Quaternion.LookRotation(player.transform.position - fixedPosition);
                    // Dividing by angleLerp sets the catch-up rate, e.g. 0.2 at 60 fps covers
                    // about 8% of the remaining turn per frame.
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime / angleLerp);
                break;
                case 2: // Outside located far
				    // Aims 5 units ahead of the boat and turns five times slower than view 1.
				    rotation = Quaternion.LookRotation(player.transform.position + player.transform.forward*5f - fixedPosition);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime / angleLerp / 5f);
                break;
             }
		}
	}
	
	void StartReady()
	{
		if(variables.gameMode == 2 || variables.gameMode == 3 || variables.gameMode == 5) //Training or Evaluation or WM
		{
			// Only acts while rennenStatus is 0; otherwise the delayed call does nothing.
			if(gameController.rennenStatus == 0)
			{
				// The far clip only shrinks, to a positive cameraDistance below the current value.
				if(gameController.cameraDistance > 0f && gameController.cameraDistance < camera.farClipPlane) 
				{
					camera.farClipPlane = gameController.cameraDistance;
				}
				// Saved for StartRepeat, which puts the camera back here.
				startPosition = camera.transform.position;
				startRotation = camera.transform.rotation;
				// The blend counter first advances by 1/switchtime per second, then slows as the
				// step decays.
				lerpStep = 1f/switchtime;
				lerpCounter = 0f;
				lerpPositionStart = transform.position;
				lerpRotationStart = transform.rotation;
				player = gameController.playerBoat;
				gameController.GameReady();
				mode = 1;
			}
		}
		else
		if(variables.gameMode == 0) 	//Test
		{
			gameController.GameReady();
		}
	}

	public void StartRepeat()
	{
		camera.transform.position = startPosition;
		camera.transform.rotation = startRotation;
		// Mode 0 keeps LateUpdate from moving the camera until StartReady runs a second later.
		mode = 0;
		Invoke("StartReady",1f);
	}

	public void PlayerCamera(bool active)
	{
		if(active)
		{
			camera.cullingMask = cullingMaskNoUI;
			cameraPlayer.gameObject.SetActive(true);
		}
		else
		{
			camera.cullingMask = cullingMaskAll;
			cameraPlayer.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Places the camera at cameraPosition facing targetPosition and stores that point as
    /// fixedPosition for views 1 and 2.
    /// </summary>
    public void SetCameraLook(Vector3 cameraPosition, Vector3 targetPosition)
    {
        Debug.Log("Set Camera Look:" + targetPosition.ToString());
        fixedPosition = cameraPosition;
        transform.position = cameraPosition;
        transform.rotation = Quaternion.LookRotation(targetPosition - cameraPosition);
    }
}
