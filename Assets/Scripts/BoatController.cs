/*
 * Simulates one boat as a rigidbody on a water surface and drives its foam, splash, sound, damage
 * and network state. Awake finds the shared GameController, Variables, WaterSurface and camera
 * plus this object's Autopilot and PlayerController, and Start turns a configuration into physics
 * parameters through BoatConfiguration. Each FixedUpdate takes motor and steer from the autopilot,
 * the player controller, a recorded log or, for remote copies, the serialized stream, then applies
 * buoyancy, thrust, drag and steering torques and feeds AudioProcessor. Collision callbacks
 * accumulate damage into collisionCounter and report destruction to the GameController.
 * OnSerializeNetworkView and the NetworkBoatConfiguration RPC keep copies on other peers in step.
 */
using UnityEngine;

public class BoatController : MonoBehaviour
{
	
	/// <summary>
	/// InitPosition copies this object's placement onto the boat and then resets it to the origin;
	/// BoatDelete destroys it.
	/// </summary>
	public GameObject boatMaster;
	public GameObject boatModel;
	public GameObject boatDriver;
	public GameObject boatPropeller1;
	public GameObject boatPropeller2;
	
	
	public GameObject boatAlarm;
	public GameObject boatZeigerLinks;
	public GameObject boatZeigerRechts;
	public GameObject boatZiffernblattLinks;
	public GameObject boatZiffernblattRechts;
	
	
	public GameObject waterFlat;
	public GameObject foamEngine;
	public GameObject foamFloor;
	public GameObject foamSteam;
	public GameObject splashLeft;
	public GameObject splashRight;
	public GameObject splashMiddle;
	public GameObject splashSideRight;
	public GameObject smokeEngine;

	
	/// <summary>
	/// Index into the GameController's per-boat arrays. At -1 the status check in FixedUpdate is
	/// skipped and the stall timer never starts.
	/// </summary>
	public int boatId = -1;
	/// <summary>
	/// Selects the input source: 1 and 4 read the Autopilot, 2 reads the PlayerController, and
	/// OnNetworkInstantiate sets 3 for copies owned by another peer. Modes 2 and 4 also get the
	/// gauges, the Player layer and tag, and the extra audio sources.
	/// </summary>
	public int boatMode = 0; 
	/// <summary>
	/// 0 without networking, 1 when this peer owns the boat, 2 for a copy owned by another peer.
	/// </summary>
	public int networkMode = 0; 
	/// <summary>
	/// Count of WaterSurface triggers currently overlapped; waterInside turns false only when it
	/// falls back to zero.
	/// </summary>
	public int collidersTriggered = 0;
	public Vector3 cameraSwitchPosition;

	
	
	public AudioClip audioEngineClip;
	public AudioClip audioWaterNoiseClip;
	public AudioClip audioWaveNoiseClip;
	public AudioClip audioSplashClip;
	public AudioClip audioPongClip;
	public AudioClip audioScratchRockClip;
	public AudioClip audioScratchMetalClip;
	public AudioClip audioBeepClip;
	
	private AudioSource audioEngine;
	private AudioSource audioWaterNoise;
	private AudioSource audioWaveNoise;
	private AudioSource audioSplash;
	private AudioSource audioPong;
	private AudioSource audioScratchRock;
	private AudioSource audioScratchMetal;
	private AudioSource audioBeep;
	/// <summary>
	/// InitAudio multiplies this by the VolumeMotor preference and, for modes 2 and 4, by
	/// audioMotorPlayerReduce, so 0.5 * 1 * 0.5 gives 0.25.
	/// </summary>
	public float audioMotorVolume = 0.5F; 
	public float audioMotorPlayerReduce = 0.5F; 
	/// <summary>
	/// Starts true, so forces and foam run before the first trigger event arrives.
	/// </summary>
	private bool waterInside = true; 
	private bool splashSound = false; 
	public float audioMinDistanceNormal = 2; 
	public float audioMinDistancePower = 3; 
	public float audioMaxDistanceNormal = 150; 

	
	
	private GameController gameController;
	private GameObject mainCamera;
	public Autopilot autopilot; 
	private Variables variables;
	private PlayerController playerController; 
	private CameraController cameraController; 
	/// <summary>
	/// FixedUpdate writes boatSpeed * 3 here, and Update uses it to step the foamSteam texture
	/// frames.
	/// </summary>
	private float foamFrameRate = 0;
	private bool playerCamera = false; 
	
	
	
	public int configurationTextureIndex = 1;
	public Color configurationColor = Color.red;
	public bool configurationAvailable = false; 
	/// <summary>
	/// Seven fractions from 0 to 1 that BoatConfiguration reads by index, one per tuned parameter,
	/// so their order matters.
	/// </summary>
	public float[] configuration;
	/// <summary>
	/// Running total of the shifts made by BoatConfigurationUpdate, held within plus or minus
	/// variables.dynamicRange.
	/// </summary>
	public float configurationDynamic = 0; 
	public float mass = 2000;
	public float motorForce = 12000;
	public float propellerSensivity = 1.5f;
	public float rudderSensivity = 1500;
	public float tiltSensivity = 250;
	public float speedStabilisation = 0.1f; 
	/// <summary>
	/// Only BoatConfiguration sets this. While it stays 0, the upward thrust term in FixedUpdate
	/// adds nothing.
	/// </summary>
	private float speedStabilisationSqrt; 
	public float waterDragFactor = 8;
	public float angularDrag = 0.5f; 
	public float cogY = -0.5f; 
	public float volume = 12000;
	public Vector3 size = new Vector3 (2, 2, 6.5f);
	/// <summary>
	/// Local-axis drag coefficients (right, up, forward), so sliding sideways is damped far more
	/// than moving along the hull.
	/// </summary>
	private Vector3 drag = new Vector3 (6, 4, 0.2f);
	private float motor = 0;
	private float steer = 0;
	private WaterSurface waterSurface;
	/// <summary>
	/// OnParticleCollision sets this to 0.5 and FixedUpdate drains it by the step time, so a wave
	/// push lasts about half a second.
	/// </summary>
	private float wave = 0; 
	public float rudderVerticalTilt = 200;
	
	/// <summary>
	/// Each range is interpolated by a configuration fraction, from x at 0 to y at 1. Mass and
	/// water drag run downward, so 0.5 gives mass 2500 and drag factor 10.75.
	/// </summary>
	public Vector2 rangeMass = new Vector2 (4000, 1000);
	public Vector2 rangeMotorForce = new Vector2 (6000, 30000);
	public Vector2 rangePropellerSensivity = new Vector2 (0.8f, 2.5f);
	public Vector2 rangeRudderSensivity = new Vector2 (1500, 3000); 
	public Vector2 rangeTiltSensivity = new Vector2 (60, 600);
	public Vector2 rangeSpeedStabilisation = new Vector2 (0.05f, 0.3f); 
	public Vector2 rangeWaterDragFactor = new Vector2 (20, 1.5f);
	
	private float rpmPitch;
	private float rpmMotor;
	private float rpmSpeed;
	private float rpmAngularVelocity;
	private bool alarm = false; 
	
	
	/// <summary>
	/// Accumulated impact strength. Smoke shows above two thirds of collisionDamage, and the boat
	/// is destroyed above collisionDamage.
	/// </summary>
	private float collisionCounter = 0;
	private float collisionDamage = 0;
	/// <summary>
	/// Timer fields use 0 for not running and a positive Time.time for the start. -1 means the
	/// timeout has fired, and it cannot fire again until the condition clears and resets the field
	/// to 0.
	/// </summary>
	private float propellerOutsideTime = 0;
	private float velocityNullTime = 0; 
	public float velocityNullTimeout = 30;
	public float propellerOutsideTimeout = 10;
	
	
	
	/// <summary>
	/// Set by OnSerializeNetworkView when a fresh state arrives, and consumed once by the next
	/// FixedUpdate.
	/// </summary>
	private bool networkUpdate = false;
	private float networkTime = 0;
	private Vector3 networkPosition;
	private Quaternion networkRotation;
	private Vector3 networkVelocity;
	private Vector3 networkAngularVelocity;
	/// <summary>
	/// Fractions of the remaining error closed per physics step when the received pose is near.
	/// </summary>
	public float networkLerpPosition = 0.05f; 
	public float networkLerpRotation = 0.2f; 
	
	
	private float lightSpec = 0;
	/// <summary>
	/// BoatConfiguration enables this when the GameController reports terrainLightmap, and Update
	/// then tints the boat materials.
	/// </summary>
	private bool lightmap = false;
	
	
	public float propellerRotationSpeed = 10.0f;


	/// <summary>
	/// Looks up collaborators by tag or on this object. A failed lookup is only logged, so the
	/// field it fills stays null.
	/// </summary>
	private void Awake() {
		Debug.Log ("Awake");
		
		GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null) {
			gameController = gameControllerObject.GetComponent <GameController>();
		}
		if (gameController == null) {
			Debug.Log ("Cannot find 'GameController' script");
		}		
		
		GameObject variablesObject = GameObject.FindWithTag ("Variables");
		if (variablesObject != null) {
			variables = variablesObject.GetComponent <Variables>();
		}
		if (variables == null) {
			Debug.Log ("Cannot find 'Variables' script");
		}	
		GameObject waterSurfaceObject = GameObject.FindWithTag ("WaterSurface");
		if (waterSurfaceObject != null) {
			waterSurface = waterSurfaceObject.GetComponent <WaterSurface>();
		}
		if (waterSurface == null) {
			Debug.Log ("Cannot find 'WaterSurface' script");
		}
		autopilot = GetComponent <Autopilot>();
		if (autopilot == null) {
			Debug.Log ("Cannot find 'Autopilot' script");
		}
		playerController = GetComponent <PlayerController>();
		if (playerController == null) {
			Debug.Log ("Cannot find 'Player Controller' script");
		}
		mainCamera = GameObject.FindWithTag ("MainCamera");
		if (mainCamera != null) {
			cameraController = mainCamera.GetComponent <CameraController>();
		}
		if (cameraController == null) {
			Debug.Log ("Cannot find Main Camera");
		}
		// Placement happens here, before Start sets up physics and networking.
		InitPosition();
	}

	private void Start () {
		// Only modes 2 and 4 pull their configuration, texture and colour from the
		// PlayerController; other modes keep the inspector values or wait for the network RPC.
		if (boatMode == 2 || boatMode == 4) {
			playerController.Configuration (variables.level, variables.gameMode);
			configurationAvailable = true; 
			configuration = playerController.configuration;
			configurationTextureIndex = playerController.configurationTextureIndex;
			configurationColor = playerController.configurationColor;
			// In a networked fairplay game the GameController's configuration replaces the
			// player's own, while texture and colour stay the player's.
			if (variables.networkGame && variables.fairplay) {
				configuration = gameController.BoatConfiguration (true); 
			}
			boatZeigerLinks.gameObject.SetActive(true);
			boatZeigerRechts.gameObject.SetActive(true);
			boatZiffernblattLinks.gameObject.SetActive(true);
			boatZiffernblattRechts.gameObject.SetActive(true);
			boatModel.layer = LayerMask.NameToLayer ("Player");
			boatDriver.layer = LayerMask.NameToLayer ("Player");
			boatAlarm.layer = LayerMask.NameToLayer ("Player");
			boatZeigerLinks.layer = LayerMask.NameToLayer ("Player");
			boatZeigerRechts.layer = LayerMask.NameToLayer ("Player");
			boatZiffernblattLinks.layer = LayerMask.NameToLayer ("Player");
			boatZiffernblattRechts.layer = LayerMask.NameToLayer ("Player");
			this.gameObject.layer = LayerMask.NameToLayer ("Player"); 
			this.gameObject.tag = "Player";
		}
		// collisionDamage is read once, so later changes to gameController.boatDamage do not reach
		// this boat.
		collisionDamage = gameController.boatDamage;
		// Linear drag is kept small because FixedUpdate applies its own water drag, and
		// FixedUpdate rewrites angularDrag every step.
		rigidbody.mass = mass;
		rigidbody.drag = 0.05f;
		rigidbody.angularDrag = angularDrag;
		// Putting the centre of mass at cogY below the origin makes the hull resist rolling over.
		rigidbody.centerOfMass = new Vector3 (0, cogY, 0);
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		// Without a configuration, the inspector values for mass, force and sensitivities stay in
		// force.
		if (configurationAvailable) {
			BoatConfiguration();
		}
		InitAudio();
		InitNetwork();
		// Dynamic rebalancing runs only for a local autopilot boat (mode 1, no network) in game
		// mode 3 with positive dynamicSpeed. It repeats about every two seconds, with the delay
		// and interval drawn once.
		if (boatMode == 1 && networkMode == 0 && variables.gameMode == 3 && variables.dynamicSpeed > 0) {
			Debug.Log ("Dynamic Boat Configuration on");
			InvokeRepeating("BoatConfigurationUpdate", Random.Range (1.9f, 2.1f), Random.Range (1.9f, 2.1f));
		}
	}
	
	/// <summary>
	/// Inputs and network corrections come first, then effects and timers, and forces last. Leaving
	/// the water returns early, which skips every force but keeps effects, audio and timers
	/// running.
	/// </summary>
	private void FixedUpdate() {
		// Log playback overwrites pose, velocities and inputs from the recorded slot and bypasses
		// autopilot, player and network input.
		if (gameController.logMode == 1) { 
			LogPlay();
		} else {
			if (boatMode == 1 || boatMode == 4) {
				motor = autopilot.motor;
				steer = autopilot.steer;
			} else if (boatMode == 2) {
				motor = playerController.motor;
				steer = playerController.steer;
			}
			// A boatStatus outside 1..3 cuts the motor, and for mode 2 the PlayerController is
			// told to zero its own motor as well.
			if (boatId >= 0) {
				if (gameController.boatStatus [boatId] < 1 || gameController.boatStatus [boatId] > 3) { 
					motor = 0;
					if (boatMode == 2) {
						playerController.MotorZero();
					}
				}
			}
			// An error over 1 snaps to the received pose, 0.1 to 1 blends position and rotation,
			// and below 0.1 only rotation blends. The received velocities are then copied, so the
			// following steps continue the sender's motion.
			if (networkUpdate) {
				float distance = Vector3.Distance (rigidbody.position, networkPosition);
				if (distance > 1) {
					transform.position = networkPosition; 
					transform.rotation = networkRotation;
				} else if (distance > 0.1f) {
					transform.position = Vector3.Lerp (rigidbody.position, networkPosition, networkLerpPosition);
					transform.rotation = Quaternion.Lerp (rigidbody.rotation, networkRotation, networkLerpRotation);
				} else { 
					transform.rotation = Quaternion.Lerp (rigidbody.rotation, networkRotation, networkLerpRotation);
				}
				rigidbody.velocity = networkVelocity; 
				rigidbody.angularVelocity = networkAngularVelocity;
				networkUpdate = false;
			}
			// Recording comes after inputs are final, so the log holds the values this step
			// actually used.
			if (gameController.logMode == 2) { 
				LogRecord();
			}
		}
		float cameraDistance = Vector3.Distance (transform.position, mainCamera.transform.position);
		// The top of the water collider's bounds serves as a single flat water height.
		float waterSurfaceY = waterSurface.collider.bounds.max.y;
		float submerged = transform.position.y - waterSurfaceY;
		// Fraction of the hull height below water. With size.y 2, a centre 0.5 below the surface
		// gives (0.5 + 1) / 2 = 0.75, the centre at the surface gives 0.5, and 1 or more above
		// gives 0.
		float perSubmerged = Mathf.Clamp01 ((-submerged + 0.5f * size.y) / size.y); 
		// Speed along the hull's forward axis, negative when reversing.
		float boatSpeed = Vector3.Dot (rigidbody.velocity, transform.forward);

		
		// Effect objects stay level at water height and follow the boat's heading but not its
		// pitch or roll.
		waterFlat.transform.position = new Vector3 (transform.position.x, waterSurfaceY, transform.position.z);
		waterFlat.transform.rotation = Quaternion.LookRotation (new Vector3 (transform.forward.x, 0, transform.forward.z));
		foamEngine.transform.position = new Vector3 (transform.position.x, waterSurfaceY + 0.02f, transform.position.z) - 4.65f * waterFlat.transform.forward;
		if (waterInside) {
			foamEngine.particleSystem.startColor = new Color (1, 1, 1, 0.1f + Mathf.Abs (motor) * 0.9f);
		} else {
			foamEngine.particleSystem.startColor = new Color (1, 1, 1, 0.0f);
		}
		foamFloor.transform.position = new Vector3 (transform.position.x, waterSurfaceY + 0.02f, transform.position.z);
		foamFloor.particleSystem.startSize = 2 + Mathf.Abs (boatSpeed) / 12;
		// Floor foam thins as speed and throttle rise: speed 10 at full motor gives 125 - 40 = 85,
		// and the clamp caps the value at 100 when slow.
		foamFloor.particleSystem.emissionRate = Mathf.Clamp (125 - boatSpeed * Mathf.Abs (motor) * 4, 0, 100);
		// Steam foam only runs while foamEngine is visible, the camera is within 150 and the hull
		// is in water.
		if (foamEngine.renderer.isVisible && cameraDistance < 150 && waterInside) {
			foamFrameRate = boatSpeed * 3;
			foamSteam.particleSystem.emissionRate = Mathf.Abs (motor) * 300;
			foamSteam.particleSystem.startSize = Mathf.Abs (motor);
		} else {
			foamSteam.particleSystem.emissionRate = 0;
		}
		// Splash emission is twice the forward speed, capped at 50. The middle splash gets three
		// times that except in camera view 2.
		if (foamEngine.renderer.isVisible && cameraDistance < 100 && boatSpeed > 0 && waterInside) {
			float emissionRate = Mathf.Clamp (boatSpeed * 2, 0, 50); 
			splashLeft.particleEmitter.minEmission = emissionRate;
			splashLeft.particleEmitter.maxEmission = emissionRate;
			splashRight.particleEmitter.minEmission = emissionRate;
			splashRight.particleEmitter.maxEmission = emissionRate;
			if (gameController.cameraView != 2){
			splashMiddle.particleEmitter.minEmission = emissionRate * 3;
			splashMiddle.particleEmitter.maxEmission = emissionRate * 3;
			} else {
			splashMiddle.particleEmitter.minEmission = 0;
			splashMiddle.particleEmitter.maxEmission = 0;
			}
			// Upward particle speed is half the boat speed clamped to 5..10, so speed 8 gives 5
			// and speed 30 gives 10.
			Vector3 localVelocity = new Vector3 (0, Mathf.Clamp (boatSpeed / 2, 5, 10), 0); 
			splashLeft.particleEmitter.localVelocity = localVelocity;
			splashRight.particleEmitter.localVelocity = localVelocity;
			splashMiddle.particleEmitter.localVelocity = localVelocity; 
		} else {
			splashLeft.particleEmitter.minEmission = 0;
			splashLeft.particleEmitter.maxEmission = 0;
			splashRight.particleEmitter.minEmission = 0;
			splashRight.particleEmitter.maxEmission = 0;
			splashMiddle.particleEmitter.minEmission = 0;
			splashMiddle.particleEmitter.maxEmission = 0;
			splashSideRight.particleEmitter.minEmission = 0;
			splashSideRight.particleEmitter.maxEmission = 0;
		}
		// This low point, three quarters of the hull length aft, decides the out-of-water timer,
		// whether thrust applies, and the propellerUnderWater flag for audio.
		Vector3 waterSplashPosition = new Vector3 (0, -size.y * 0.7f, -size.z * 0.75f);
		Vector3 splashPosition = transform.TransformPoint (waterSplashPosition);
		Vector3 localAngularVelocity = transform.InverseTransformDirection (rigidbody.angularVelocity);
		AudioProcessor (motor, boatSpeed, wave, localAngularVelocity.x, perSubmerged, splashPosition.y < waterSurfaceY);
		// After propellerOutsideTimeout seconds with the point above water, the GameController is
		// told once, and the -1 blocks repeats until the point is submerged again.
		if (splashPosition.y > waterSurfaceY) {
			if (propellerOutsideTime > 0) {
				if (Time.time - propellerOutsideTime > propellerOutsideTimeout) {
					gameController.BoatOutsideTimeout (boatId);
					propellerOutsideTime = -1;
				}
			} else if (propellerOutsideTime == 0) {
				propellerOutsideTime = Time.time;
			}
		} else {
				propellerOutsideTime = 0;
			}
		// The stall timer starts only for a boat with an id in game mode 3 whose status is 2, but
		// once started it runs until boatSpeed reaches 1.
		if (boatSpeed < 1) {
			if (velocityNullTime > 0) {
				if (Time.time - velocityNullTime > velocityNullTimeout) {
					gameController.BoatOutsideTimeout (boatId); 
					velocityNullTime = -1;
				}
			} else if (velocityNullTime == 0 && boatId >= 0 && variables.gameMode == 3 && gameController.boatStatus [boatId] == 2) {
				velocityNullTime = Time.time;
			}
		} else {
			velocityNullTime = 0;
		}
		// Out of the water no forces are added, and angular drag is halved so the airborne hull
		// keeps more of its spin.
		if (!waterInside) {
			rigidbody.angularDrag = angularDrag / 2;
			return;
		}
		// Shifts the force point toward the lower end of the hull. With the bow up, forward.y is
		// positive and the point moves aft, so lift there levels the boat.
		Vector3 wavePosition = transform.TransformPoint (-new Vector3 (transform.right.y * size.x * 0.5f, 0, transform.forward.y * size.z * 0.5f)); 
		if (wave > 0) {
			// Gravity points down, so this pushes up. At wave 0.5 and speed 10 the multiplier is
			// -(0.5 * 20 * 10) - 5 = -105 times gravity.
			rigidbody.AddForceAtPosition ((-wave * 20 * Mathf.Abs (boatSpeed) - wave * 10) * Physics.gravity, wavePosition + waterSurface.wavePosition * 10);
			wave -= Time.deltaTime;
		}
		// Buoyancy grows with the submerged fraction. Volume 12000 at fraction 0.5 gives 6000
		// times gravity upward, about 58900 with default gravity.
		rigidbody.AddForceAtPosition (-volume * perSubmerged * Physics.gravity, wavePosition + waterSurface.wavePosition);
		// Thrust only applies while the stern point is under water.
		if (splashPosition.y < waterSurfaceY) {
			float directionAngle = steer * propellerSensivity * Mathf.PI/180f;
			Vector3 direction = transform.forward * Mathf.Cos (directionAngle) - transform.right * Mathf.Sin (directionAngle);
			// Moving forward adds an upward component that grows with speed, pushing up at the
			// stern point where thrust is applied.
			if (boatSpeed >0) {
			direction += transform.up * boatSpeed * speedStabilisationSqrt / 100f; 
			}
			rigidbody.AddForceAtPosition (direction * motorForce * motor, splashPosition);
		}
		
		Vector3 relativeVelocity = transform.InverseTransformDirection (rigidbody.velocity);
		// Local velocity scaled per axis by the drag coefficients and negated, so it always
		// opposes motion.
		Vector3 forceWater = - Vector3.Scale (relativeVelocity, drag);
		// Depth below water where drag acts. A level hull of size (2, 2, 6.5) gives 0 + 1 = 1, and
		// a steep pitch moves the point deeper by half the length.
		float boatProfile = Mathf.Abs (transform.forward.y) * size.z * 0.5f + Mathf.Abs (transform.up.y) * size.y * 0.5f;
		Vector3 waterDragPosition = new Vector3 (transform.position.x, waterSurfaceY - boatProfile, transform.position.z);
		// Quadratic drag, scaled by speed and by how deep the hull sits. waterDragFactor 8 at
		// fraction 0.5 multiplies it by 1 + 0.5 * 7 = 4.5.
		rigidbody.AddForceAtPosition (transform.TransformDirection (forceWater) * rigidbody.velocity.magnitude * (1 + perSubmerged * (waterDragFactor - 1)), waterDragPosition);
		// A second, linear drag at the centre of mass, 500 times the local drag vector.
		rigidbody.AddForce (transform.TransformDirection (forceWater) * 500);
		// Yaw, roll and pitch torques all scale with forward speed, so steering has no effect at
		// rest and reverses direction when going backward.
		rigidbody.AddTorque (transform.up * boatSpeed * rudderSensivity * steer);
		rigidbody.AddTorque (transform.forward * boatSpeed * tiltSensivity * -steer);
		rigidbody.AddTorque (transform.right * boatSpeed * Mathf.Abs (steer) * -rudderVerticalTilt);
		// The smaller of the two angular-drag candidates is used; angularDragSubmerged shrinks
		// toward angularDrag / 2 as the hull leaves the water.
		float angularDragSpeed = angularDrag + Mathf.Abs (boatSpeed) * speedStabilisation;
		// With angularDrag 0.5, speedStabilisation 0.1, speed 10 and fraction 0.5, the speed term
		// is 1.5 and this term is 0.25 + 0.75 + 3 = 4, so 1.5 is used.
		float angularDragSubmerged = angularDrag / 2 + angularDrag * perSubmerged * 3 + Mathf.Abs (boatSpeed) * speedStabilisation * perSubmerged * 6;
		if (angularDragSpeed < angularDragSubmerged)
			rigidbody.angularDrag = angularDragSpeed;
		else
			rigidbody.angularDrag = angularDragSubmerged;
	}
	
	/// <summary>
	/// Per-frame visuals only: foam texture animation, propeller spin, gauges, lighting tint and
	/// the camera switch.
	/// </summary>
	private void Update() {
		// The texture offset is turned back into a frame index, advanced by foamFrameRate times
		// the frame time, rounded, and wrapped above 35 by subtracting 36.
		float offsetX = foamSteam.renderer.material.mainTextureOffset.x / 0.02778f;
		float offsetFrame = foamFrameRate * Time.deltaTime;
		offsetX = Mathf.Round (offsetX + offsetFrame);
		while (offsetX > 35) {
			offsetX -= 36;
		}
		foamSteam.renderer.material.mainTextureOffset = new Vector2 (offsetX * 0.02778f, 0);
		// The propellers turn by a fixed angle each rendered frame, independent of motor or frame
		// time.
		Vector3 rotationVector = new Vector3 (0, propellerRotationSpeed, 0); 
		boatPropeller1.transform.Rotate (rotationVector);
		boatPropeller2.transform.Rotate (rotationVector);
		if (boatMode == 2 || boatMode == 4) {
			// Speed 0 puts the needle at 135 degrees and speed 70 or more at -135; speed 35 gives
			// 0.
			boatZeigerLinks.transform.localRotation = Quaternion.Euler (0, 0, (Mathf.Clamp01 (rpmSpeed / 70) * -270) + 135);
			// The same sweep driven by rpmPitch, full at 1.5.
			boatZeigerRechts.transform.localRotation = Quaternion.Euler (0, 0, (Mathf.Clamp01 (rpmPitch / 1.5f) * -270) + 135);
		}
		if (lightmap) {
			// The tint eases toward 0.75 times the GameController's lightmap value for this boat,
			// and the dials get half of it.
			float lightmapSpec = gameController.BoatLightmap (boatId) * 0.75f;
			if (lightmapSpec != lightSpec) {
				lightSpec = Mathf.Lerp (lightSpec, lightmapSpec, Time.deltaTime * 10);
				boatModel.renderer.material.SetColor ("_SpecColor", new Color (lightSpec, lightSpec, lightSpec));
				boatModel.renderer.material.SetColor ("_Color", new Color (lightSpec + 0.25f, lightSpec + 0.25f, lightSpec + 0.25f));
				if (boatMode == 2 || boatMode == 4) {
					lightmapSpec = lightSpec / 2;
					boatZiffernblattLinks.renderer.material.SetColor ("_SpecColor", new Color (lightmapSpec, lightmapSpec, lightmapSpec));
					boatZiffernblattRechts.renderer.material.SetColor ("_SpecColor", new Color (lightmapSpec, lightmapSpec, lightmapSpec));
				}
			}
		}
		if (boatMode == 2 || boatMode == 4) {
			// cameraSwitchPosition is a local point. The player camera is requested when its world
			// height is at or below 0.1 with slight tilt, below -0.3, when up.y drops under 0.95
			// (about 18 degrees of tilt), or when out of the water.
			float camPositionY = transform.TransformPoint (cameraSwitchPosition).y;
			float upDirectionY = transform.up.y;
			if ((camPositionY <= 0.1f && upDirectionY < 0.99f) || 
			     camPositionY < -0.3f || 
			     upDirectionY < 0.95f || 
			     !waterInside) {
				// Switching to the player camera needs gameController.cameraSwitch, but switching
				// back does not; playerCamera stops the request from repeating every frame.
				if (!playerCamera && gameController.cameraSwitch) {
					cameraController.PlayerCamera (true);
					playerCamera = true;
				}
				
			} else {
				if (playerCamera) {
					cameraController.PlayerCamera (false);
					playerCamera = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Stores this boat's state at the shared logIndex. LogPlay reads the same slots back, so both
	/// must cover the same fields.
	/// </summary>
	public void LogRecord() {
		gameController.logPosition [boatId, gameController.logIndex] = transform.position;
		gameController.logRotation [boatId, gameController.logIndex] = transform.rotation;
		gameController.logVelocity [boatId, gameController.logIndex] = rigidbody.velocity;
		gameController.logAngularVelocity [boatId, gameController.logIndex] = rigidbody.angularVelocity;
		gameController.logMotor [boatId, gameController.logIndex] = motor;
		gameController.logSteer [boatId, gameController.logIndex] = steer;
		gameController.logCollisionCounter [boatId, gameController.logIndex] = collisionCounter;
	}
	
	public void LogPlay() {
		transform.position = gameController.logPosition [boatId, gameController.logIndex]; 
		transform.rotation = gameController.logRotation [boatId, gameController.logIndex];
		rigidbody.velocity = gameController.logVelocity [boatId, gameController.logIndex];
		rigidbody.angularVelocity = gameController.logAngularVelocity [boatId, gameController.logIndex];
		motor = gameController.logMotor [boatId, gameController.logIndex];
		steer = gameController.logSteer [boatId, gameController.logIndex];
		collisionCounter = gameController.logCollisionCounter [boatId, gameController.logIndex];
	}
	
	
	/// <summary>
	/// One contact stronger than 30 destroys the boat at once. Weaker hits add powerMax, not
	/// powerSum, so with collisionDamage 90 smoke starts past 60 and destruction past 90.
	/// </summary>
	private void Collision(float powerSum, float powerMax, float speed) {
		if (powerMax > 30) { 
			CollisionDestroy (1); 
		} else {
			collisionCounter += powerMax; 
			if (collisionCounter > collisionDamage * 0.6667f) { 
				CollisionSmokeActive (true);
			}
			if (collisionCounter > collisionDamage) { 
				CollisionDestroy (2);
			}
		}
		Debug.Log ("Collision Boat " + boatId + ": " + powerSum + " " + powerMax);
	}
	
	/// <summary>
	/// Mode 1 fills the counter to collisionDamage so later smoke checks agree with the destroyed
	/// state.
	/// </summary>
	public void CollisionDestroy (int mode) { 
		if (mode == 1) {
			collisionCounter = collisionDamage; 
			CollisionSmokeActive (true);
		}
		gameController.BoatDestroyed (boatId);	
	}
	
	/// <summary>
	/// Clears damage and turns off smoke and the alarm.
	/// </summary>
	public void CollisionReset() { 
		collisionCounter = 0;
		CollisionSmokeActive (false);
	}
	
	/// <summary>
	/// The alarm accompanies smoke only for modes 2 and 4 in game modes 2 and 3.
	/// </summary>
	private void CollisionSmokeActive (bool active) {
		smokeEngine.gameObject.SetActive (active);
		if (boatMode == 2 || boatMode == 4) {
			if (variables.gameMode == 2 || variables.gameMode == 3) {
				BoatAlarm (active);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds smoke and alarm from the current counter, using the same two-thirds threshold as
	/// Collision.
	/// </summary>
	public void CollisionSmokeCheck () { 
		if (collisionCounter > collisionDamage * 0.6667f) {
			CollisionSmokeActive (true);
		} else {
			CollisionSmokeActive (false);
		}
	}
	
	
	/// <summary>
	/// Re-entering the water plays a splash scaled by downward speed: a vertical velocity of -4
	/// gives volume 0.6 and pitch 1.4.
	/// </summary>
	private void OnTriggerEnter (Collider other) { 
		if (other.tag == "WaterSurface") {
			collidersTriggered ++;
			if (!waterInside) {
				waterInside = true;
				audioSplash.volume = Mathf.Clamp01 (rigidbody.velocity.y * -0.15f);
				audioSplash.pitch = 1.6f + rigidbody.velocity.y * 0.05f;
				audioSplash.Play ();
			}
		}
	}
	
	/// <summary>
	/// waterInside falls only after every overlapped water trigger has been left.
	/// </summary>
	private void OnTriggerExit (Collider other) {
		if (other.tag == "WaterSurface") {
			collidersTriggered --;
			if (collidersTriggered == 0) { 
				waterInside = false;
			}		
		}
	}
	
	/// <summary>
	/// Each contact's impact is the relative velocity along its normal, summed and maximised. A tag
	/// that matches none of the checked tags zeroes the sum, and Boje contacts play a sound but
	/// never cause damage.
	/// </summary>
	private void OnCollisionEnter (Collision collision) {
		float powerCollision; 
		float powerMax = 0;
		float powerSum = 0;
		for (int i = 0; i < collision.contacts.Length; i++) {
			powerCollision = Mathf.Abs (Vector3.Dot(collision.contacts[i].normal, collision.relativeVelocity));
			powerSum += powerCollision;
			if (powerCollision > powerMax) { 
				powerMax = powerCollision;
			}
		}
		float speed = collision.relativeVelocity.magnitude;
		if (collision.gameObject.tag == "Boat") {
			audioScratchMetal.volume = Mathf.Clamp01 (powerSum / 5);
			audioScratchMetal.pitch = 0.5f + speed * 0.05f;
			audioScratchMetal.Play ();
	
		} else if (collision.gameObject.tag == "Terrain") { 
			audioScratchRock.volume = Mathf.Clamp01 (powerSum / 5);
			audioScratchRock.pitch = 0.5f + speed * 0.05f;
			audioScratchRock.Play ();
		} else if (collision.gameObject.tag == "Boje") { 
			audioPong.volume = Mathf.Clamp01 (powerSum / 10);
			audioPong.Play ();
			powerSum = 0; 
		} else { 
			powerSum = 0;
		}
		
		if (powerSum > 10) {
			Collision (powerSum, powerMax, speed);
		}
	}
	
	/// <summary>
	/// Runs every physics step while touching, so sustained scraping adds damage each step in which
	/// the summed power tops 10. Sounds are retuned here but not restarted, and every other tag,
	/// Boje included, deals no damage.
	/// </summary>
	private void OnCollisionStay (Collision collision) {
		float powerCollision;
		float powerMax = 0;
		float powerSum = 0;
		for (int i = 0; i < collision.contacts.Length; i++) {
			powerCollision = Mathf.Abs (Vector3.Dot(collision.contacts[i].normal, collision.relativeVelocity));
			powerSum += powerCollision;
			if (powerCollision > powerMax) { 
				powerMax = powerCollision;
			}
		}
		float speed = collision.relativeVelocity.magnitude;
		if (collision.gameObject.tag == "Boat") {
			audioScratchMetal.volume = Mathf.Clamp01 (powerSum / 5);
			audioScratchMetal.pitch = 0.5f + speed * 0.05f;
		} else if (collision.gameObject.tag == "Terrain") { 
			audioScratchRock.pitch = 0.5f + speed * 0.05f;
			audioScratchRock.volume = Mathf.Clamp01 (powerSum / 5);
		} else { 
			powerSum = 0;
		}
		
		if (powerSum > 10) {
			Collision (powerSum, powerMax, speed);
		}
	}
	
	/// <summary>
	/// Pauses the matching scrape so a later Play resumes it.
	/// </summary>
	private void OnCollisionExit(Collision collision) {
		if (collision.gameObject.tag == "Boat") {
			audioScratchMetal.Pause ();
		} else if (collision.gameObject.tag == "Terrain") {
			audioScratchRock.Pause ();
		}
	}
	
	/// <summary>
	/// Any particle hit except the boat's own engine foam starts a wave push.
	/// </summary>
	private void OnParticleCollision(GameObject gameObjectParticles) {
		if (gameObjectParticles != foamEngine) {
			wave = 0.5f; 
		}
	}
	
	
	/// <summary>
	/// The owning peer simulates normally in networkMode 1. Other peers get networkMode 2 and
	/// boatMode 3, which takes no autopilot or player input.
	/// </summary>
	private void OnNetworkInstantiate (NetworkMessageInfo info) {
		Debug.Log ("Network instantiated:" + networkView.isMine);
		if (networkView.isMine) { 
			networkMode = 1; 
		} else {
			networkMode = 2; 
			boatMode = 3; 
		}
	}
	
	private void OnDisconnectedFromServer (NetworkDisconnection info) {
		networkView.enabled = false; 
	}
	
	
	/// <summary>
	/// Both branches must serialize the same fields in the same order, because the stream is read
	/// back positionally. The writer sends the live rigidbody state through locals.
	/// </summary>
	private void OnSerializeNetworkView (BitStream stream, NetworkMessageInfo info) {
		if (stream.isWriting) { 
			Vector3 networkPosition = rigidbody.position; 
			Quaternion networkRotation = rigidbody.rotation;
			Vector3 networkVelocity = rigidbody.velocity;
			Vector3 networkAngularVelocity = rigidbody.angularVelocity;
			stream.Serialize (ref motor);
			stream.Serialize (ref steer);
			stream.Serialize (ref networkPosition);
			stream.Serialize (ref networkRotation);
			stream.Serialize (ref networkVelocity);
			stream.Serialize (ref networkAngularVelocity);
		} else { 
			stream.Serialize (ref motor);
			stream.Serialize (ref steer);
			stream.Serialize (ref networkPosition);
			stream.Serialize (ref networkRotation);
			stream.Serialize (ref networkVelocity);
			stream.Serialize (ref networkAngularVelocity);
			// The received position is extrapolated by the message age plus one physics step. At
			// 0.08 s age and 0.02 s step, velocity 10 moves it forward by 1.
			double transitTime = Network.time - info.timestamp + Time.fixedDeltaTime;
			networkPosition += networkVelocity * (float)transitTime;
			// States a second or more old are only logged and never applied.
			if (transitTime < 1) {
				networkUpdate = true;
			} else {
				Debug.Log ("Outstanding TransitTime: " + transitTime);
			}
		}
	}
	
	/// <summary>
	/// Only an owning peer announces its configuration. OthersBuffered also delivers the RPC to
	/// peers that join later, and networkMode 0 disables the NetworkView entirely.
	/// </summary>
	private void InitNetwork() {
		NetworkView networkView = gameObject.GetComponent <NetworkView>();
		if (networkMode > 0) {
			if (networkMode == 1) { 
				int networkBoatMode;
				if (boatMode == 1) {
					networkBoatMode = 1;
				} else { 
					networkBoatMode = 3;
				}
				float[] networkColor = {configurationColor.r, configurationColor.g, configurationColor.b};
				networkView.RPC ("NetworkBoatConfiguration", RPCMode.OthersBuffered, networkBoatMode, boatId, configuration, configurationTextureIndex, networkColor);
			}
		} else {
			networkView.enabled = false;
		}
		Debug.Log ("Network init");
	}
	
	
	/// <summary>
	/// The boat takes boatMaster's x, z and rotation but keeps its own height, and boatMaster
	/// returns to the origin.
	/// </summary>
	private void InitPosition () {
		Vector3 boatInitPosition = boatMaster.transform.position;
		Quaternion boatInitRotation = boatMaster.transform.rotation;
		boatMaster.transform.position = Vector3.zero;
		boatMaster.transform.rotation = Quaternion.identity;
		transform.position = new Vector3 (boatInitPosition.x, transform.position.y, boatInitPosition.z);
		transform.rotation = boatInitRotation;
	}
	
	/// <summary>
	/// Clears the effect particles and re-levels the water and foam objects at the boat's current
	/// spot.
	/// </summary>
	public void InitParticles() { 
		foamEngine.particleSystem.Clear();
		foamFloor.particleSystem.Clear();
		foamSteam.particleSystem.Clear();
		smokeEngine.particleSystem.Clear();
		splashLeft.particleEmitter.ClearParticles();
		splashRight.particleEmitter.ClearParticles();
		splashMiddle.particleEmitter.ClearParticles();
		float waterSurfaceY = waterSurface.collider.bounds.max.y;
		waterFlat.transform.position = new Vector3 (transform.position.x, waterSurfaceY, transform.position.z);
		waterFlat.transform.rotation = Quaternion.LookRotation (new Vector3 (transform.forward.x, 0, transform.forward.z));
		foamEngine.transform.position = new Vector3 (transform.position.x, waterSurfaceY + 0.01f, transform.position.z) - 4.65f * waterFlat.transform.forward;
		foamFloor.transform.position = new Vector3 (transform.position.x, waterSurfaceY + 0.01f, transform.position.z);
	}
	
	
	/// <summary>
	/// Creates one child object with an AudioSource per sound. AudioProcessor and the collision
	/// handlers rely on this set, where water noise needs mode 2 or 4 or DetailsLevel 2 (default
	/// 2), and wave noise and the beep need mode 2 or 4.
	/// </summary>
	private void InitAudio() {
		if (boatMode == 2 || boatMode == 4 || PlayerPrefs.GetInt ("DetailsLevel", 2) == 2) { 
			splashSound = true;
		}
		GameObject engineObject = new GameObject ("AudioEngine");
		engineObject.transform.parent = gameObject.transform;
		engineObject.transform.position = gameObject.transform.position;
		audioEngine = engineObject.AddComponent ("AudioSource") as AudioSource;
		audioEngine.clip = audioEngineClip;
		audioEngine.minDistance = audioMinDistanceNormal;
		audioEngine.volume = 0;
		audioEngine.loop = true;
		// Priority 0 is the highest Unity audio priority, keeping the engine sound from being
		// culled.
		audioEngine.priority = 0;
		audioEngine.Play ();
		if (splashSound) { 
			GameObject waterNoiseObject = new GameObject ("AudioWaterNoise");
			waterNoiseObject.transform.parent = gameObject.transform;
			waterNoiseObject.transform.position = gameObject.transform.position;
			audioWaterNoise = waterNoiseObject.AddComponent ("AudioSource") as AudioSource;
			audioWaterNoise.clip = audioWaterNoiseClip;
			audioWaterNoise.minDistance = audioMinDistanceNormal;
			audioWaterNoise.maxDistance = audioMaxDistanceNormal;
			audioWaterNoise.volume = 0;
			audioWaterNoise.loop = true;
			if (boatMode == 2 || boatMode == 4) {
				audioWaterNoise.priority = 0;
			}
			audioWaterNoise.Play ();
		}
		if (boatMode == 2 || boatMode == 4) {
			GameObject waveNoiseObject = new GameObject ("AudioWave1");
			waveNoiseObject.transform.parent = gameObject.transform;
			waveNoiseObject.transform.position = gameObject.transform.position;
			audioWaveNoise = waveNoiseObject.AddComponent ("AudioSource") as AudioSource;
			audioWaveNoise.clip = audioWaveNoiseClip;
			audioWaveNoise.minDistance = audioMinDistanceNormal;
			audioWaveNoise.maxDistance = audioMaxDistanceNormal;
			audioWaveNoise.volume = 0;
			audioWaveNoise.pitch = 0.5f;
			audioWaveNoise.loop = true;
			audioWaveNoise.priority = 0;
			audioWaveNoise.Play ();
		}
		GameObject splashObject = new GameObject ("AudioSplash");
		splashObject.transform.parent = gameObject.transform;
		splashObject.transform.position = gameObject.transform.position;
		audioSplash = splashObject.AddComponent ("AudioSource") as AudioSource;
		audioSplash.clip = audioSplashClip;
		audioSplash.minDistance = audioMinDistanceNormal;
		audioSplash.maxDistance = audioMaxDistanceNormal;
		if (boatMode == 2 || boatMode == 4) {
			audioSplash.priority = 0;
		}
		GameObject pongObject = new GameObject ("AudioPong");
		pongObject.transform.parent = gameObject.transform;
		pongObject.transform.position = gameObject.transform.position;
		audioPong = pongObject.AddComponent ("AudioSource") as AudioSource;
		audioPong.clip = audioPongClip;
		audioPong.minDistance = audioMinDistancePower;
		audioPong.maxDistance = audioMaxDistanceNormal;
		if (boatMode == 2 || boatMode == 4) {
			audioPong.priority = 0;
		}
		GameObject scratchRockObject = new GameObject ("AudioScratchRock");
		scratchRockObject.transform.parent = gameObject.transform;
		scratchRockObject.transform.position = gameObject.transform.position;
		audioScratchRock = scratchRockObject.AddComponent ("AudioSource") as AudioSource;
		audioScratchRock.clip = audioScratchRockClip;
		audioScratchRock.loop = true;
		audioScratchRock.minDistance = audioMinDistancePower;
		audioScratchRock.maxDistance = audioMaxDistanceNormal;
		if (boatMode == 2 || boatMode == 4) {
			audioScratchRock.priority = 0;
		}
		GameObject scratchMetalObject = new GameObject ("AudioScratchMetal");
		scratchMetalObject.transform.parent = gameObject.transform;
		scratchMetalObject.transform.position = gameObject.transform.position;
		audioScratchMetal = scratchMetalObject.AddComponent ("AudioSource") as AudioSource;
		audioScratchMetal.clip = audioScratchMetalClip;
		audioScratchMetal.minDistance = audioMinDistancePower;
		audioScratchMetal.maxDistance = audioMaxDistanceNormal;
		if (boatMode == 2 || boatMode == 4) {
			audioScratchMetal.priority = 0;
		}
		if (boatMode == 2 || boatMode == 4) {
			GameObject beepObject = new GameObject ("AudioBeep");
			beepObject.transform.parent = gameObject.transform;
			beepObject.transform.position = gameObject.transform.position;
			audioBeep = beepObject.AddComponent ("AudioSource") as AudioSource;
			audioBeep.clip = audioBeepClip;
			audioBeep.volume= 0.2f;
			audioBeep.priority = 1;
		}
		audioMotorVolume = audioMotorVolume * PlayerPrefs.GetFloat ("VolumeMotor", 1f);
		if (boatMode == 2 || boatMode == 4) {
			audioMotorVolume = audioMotorVolume * audioMotorPlayerReduce;
		}
	}
	
	/// <summary>
	/// Reverse throttle counts at 0.7 of its size, so -1 becomes 0.7. Doubling with the propeller
	/// out of water comes after rpmMotor is updated, so it raises pitch but not volume.
	/// </summary>
	private void AudioProcessor(float motor, float speed, float wave, float angularVelocity, float percentUnderWater, bool propellerUnderWater) {
		if (motor < 0) { 
			motor *= -0.7f;
		}
		// Volume follows the throttle smoothly, closing the gap at twice the step time per call.
		rpmMotor = Mathf.Lerp (rpmMotor, motor, Time.deltaTime * 2);
		if (!propellerUnderWater) { 
			motor *= 2;
		}
		// Volume keeps a floor of 0.3 before scaling, so rpmMotor 0.7 with audioMotorVolume 0.25
		// gives 0.25.
		audioEngine.volume = Mathf.Clamp01 ((0.3f + rpmMotor) * audioMotorVolume);
		
		rpmPitch = Mathf.Lerp (rpmPitch, motor, Time.deltaTime * 0.4f);
		// Pitch lags further. A propeller in air at full throttle drives rpmPitch toward 2, and so
		// pitch toward 1.7.
		audioEngine.pitch = 0.3f + 0.7f * rpmPitch;
		if (splashSound) {
			// Raw speed, unsmoothed, also drives the left gauge in Update.
			rpmSpeed = Mathf.Abs (speed);
			rpmAngularVelocity = Mathf.Lerp (rpmAngularVelocity, Mathf.Abs (angularVelocity), Time.deltaTime * 2);
		
			// Noise rises with throttle, speed, roll rate and wave, and scales with how submerged
			// the hull is.
			audioWaterNoise.volume = Mathf.Clamp01 ((rpmMotor * 0.5f + rpmSpeed * 0.01f + rpmAngularVelocity + wave * rpmSpeed * 0.02f) * percentUnderWater * 3.5f);
			if (boatMode == 2 || boatMode == 4) {
				audioWaveNoise.volume = Mathf.Clamp01 (rpmMotor * 0.2f + rpmSpeed * 0.01f + rpmAngularVelocity + wave * rpmSpeed * 0.02f) * percentUnderWater;
				gameController.audioBoatSpeed = rpmSpeed; 
			}
		}
	}
	
	
	/// <summary>
	/// Maps the seven fractions onto the ranges in index order: mass, motor force, propeller,
	/// rudder, tilt, water drag, then stabilisation. Index 6 must exist, which is why the RPC
	/// checks for at least seven entries.
	/// </summary>
	private void BoatConfiguration() {
		mass = Mathf.Lerp (rangeMass.x, rangeMass.y, configuration [0]);
		motorForce = Mathf.Lerp (rangeMotorForce.x, rangeMotorForce.y, configuration [1]);
		propellerSensivity = Mathf.Lerp (rangePropellerSensivity.x, rangePropellerSensivity.y, configuration [2]);
		rudderSensivity = Mathf.Lerp (rangeRudderSensivity.x, rangeRudderSensivity.y, configuration [3]);
		tiltSensivity = Mathf.Lerp (rangeTiltSensivity.x, rangeTiltSensivity.y, configuration [4]);
		waterDragFactor = Mathf.Lerp (rangeWaterDragFactor.x, rangeWaterDragFactor.y, configuration [5]);
		speedStabilisation = Mathf.Lerp (rangeSpeedStabilisation.x, rangeSpeedStabilisation.y, configuration [6]);
		// Stabilisation 0.09 gives 0.3 / 3 = 0.1 for the upward thrust term.
		speedStabilisationSqrt = Mathf.Sqrt (speedStabilisation) / 3; 
		rigidbody.mass = mass;
		boatModel.renderer.material.mainTexture = gameController.boatTexture [configurationTextureIndex];
		if (gameController.terrainLightmap) {
			lightmap = true;
		}
	}
	
	/// <summary>
	/// The shift is the GameController's ranking value times dynamicSpeed, clamped to ±0.01. With
	/// range 0.05, total 0.045 and shift -0.01, the total reaches 0.055, so the shift is cut to
	/// -0.005 and the total capped at 0.05.
	/// </summary>
	private void BoatConfigurationUpdate() {
		float changeConfiguration = Mathf.Clamp (gameController.BoatRankingTime (boatId, 2) * variables.dynamicSpeed, -0.01f, 0.01f); 
		configurationDynamic -= changeConfiguration;
		if (configurationDynamic > variables.dynamicRange) {
			changeConfiguration += (configurationDynamic - variables.dynamicRange);
			configurationDynamic = variables.dynamicRange;
		} else if (configurationDynamic < -variables.dynamicRange) {
			changeConfiguration += (configurationDynamic + variables.dynamicRange);
			configurationDynamic = -variables.dynamicRange;
		}
		// Tiny shifts are ignored to avoid reapplying the configuration for nothing.
		if (Mathf.Abs (changeConfiguration) > 0.0001f) {
			// Every entry moves by the same amount, and clamping to 0..1 can absorb part of the
			// shift while configurationDynamic still records it.
			for (int i = 0; i < configuration.Length; i++) {
				configuration[i] = Mathf.Clamp01 (configuration [i] - changeConfiguration);
			}
			BoatConfiguration();
		}
	}

	public void BoatDelete() { 
		Destroy (boatMaster);
	}  
	
	/// <summary>
	/// Turning on starts the blink cycle only once; turning off clears the flag and the light.
	/// </summary>
	private void BoatAlarm (bool active) {
		if (active) {
			if (!alarm) {
				alarm = true;
				BoatAlarmLightOn();
			}
		} else {
			alarm = false;
			BoatAlarmLightOff();
		}
	}
	
	/// <summary>
	/// Lights the alarm, beeps, and schedules the off half 0.5 s later; nothing happens in game
	/// mode 1 or below.
	/// </summary>
	private void BoatAlarmLightOn() {
		if (alarm && variables.gameMode > 1) {
			boatAlarm.gameObject.SetActive (true);
			audioBeep.Play ();
			Invoke ("BoatAlarmLightOff", 0.5f);	
		}
	}
	
	/// <summary>
	/// Each off call schedules the next on call while alarm holds, so the light blinks every half
	/// second until BoatAlarm(false).
	/// </summary>
	private void BoatAlarmLightOff() {
		boatAlarm.gameObject.SetActive (false);
		if (alarm) {
			Invoke ("BoatAlarmLightOn", 0.5f);
		} 
	}
	
	private void NetworkClose() {
		networkView.enabled = false; 
	}
	
	
	[RPC]
	private void NetworkBoatConfiguration(int networkBoatMode, int networkBoatId, float[] networkConfiguration, int networkTextureIndex, float[] networkColor, NetworkMessageInfo info) { 
		if (networkConfiguration == null || networkConfiguration.Length < 7 ||
		    networkColor == null || networkColor.Length < 3 ||
		    networkTextureIndex < 0 || networkTextureIndex >= gameController.boatTexture.Length ||
		    networkBoatId < 0 || networkBoatId >= gameController.boatStatus.Length) {
			Debug.Log ("Invalid network boat configuration");
			return;
		}
		boatMode = networkBoatMode;
		boatId = networkBoatId;
		configuration = networkConfiguration;
		configurationTextureIndex = networkTextureIndex;
		configurationColor = new Color (networkColor [0], networkColor [1], networkColor [2]);
		// Autopilot boats also run their Autopilot on this peer, identified by the received id.
		if (boatMode == 1) {
			autopilot.enabled = true;
			autopilot.id = boatId;
		}
		BoatConfiguration();
		// Reports the boat once it is configured, passing its transform.
		gameController.NetworkBoatConfigured (boatId, this.gameObject.transform);
	}
	
}
