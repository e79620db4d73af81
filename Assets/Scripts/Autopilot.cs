/*
 * Produces steer and motor values for one boat that follows a chain of gates; each gate is a left
 * and right point in the XZ plane taken from the track controller. FixedUpdate acts on the boat's
 * status: 2 runs race steering, and 3, 4, 5, 6 and 9 brake. Race steering passes every crossed
 * gate, applies gate macros, aims at the nearest point of the current gate and can blend in the
 * next gate. When stuck, it reverses for a while.
 */
using UnityEngine;

public class Autopilot: MonoBehaviour {
	private GameController gameController;
	private StreckenController streckenController;

	//Controller Impulse
	public int id;
	public float steer;
	public float motor;
	
	//Strecken
	private int[] dotMakro;
	private Vector2[] dotLeft;
	private Vector2[] dotRight;
	
	private Vector2 aktLeft;
	private Vector2 aktRight;
	private int aktDot;
	
	public float steerIntensity = 3;
	public float vorausschau = 1;
	
	/// <summary>
	/// Each holds the index of the macro gate last met, or -1 once that gate's effect has been
	/// applied.
	/// </summary>
	private int speedOffset = -1;
	private int speedQuad = -1;
	private int speedLimit = -1;
	private int steeringLimit = -1;
	private float speedLimitVelo;
	private float steeringLimitValue = 1;
	
	/// <summary>
	/// 0 while driving normally, 1 while reversing out of a stuck spot; rangierNullTime is 0 while
	/// no timer runs.
	/// </summary>
	private int rangierMode;
	private float rangierNullTime;
	public float rangierNullTimeout = 6;
	public float rangierBackTimeout = 3;
	
	void Start () {
		GameObject g = GameObject.FindWithTag("GameController");
		if (g != null) {
			gameController = g.GetComponent<GameController>();
		}
		if (gameController == null) {
			Debug.Log ("Cannot find 'GameController' script");
		}
		
		GameObject st = GameObject.FindWithTag("Strecke");
		if (st != null) {
			streckenController = st.GetComponent<StreckenController>();
		}
		if (streckenController == null) {
			Debug.Log ("Cannot find 'StreckenController' script");
		}
		dotMakro = streckenController.dotMakro;
		dotLeft = streckenController.dotLeft;
		dotRight = streckenController.dotRight;
		
		aktLeft = dotLeft[aktDot];
		aktRight = dotRight[aktDot];
	}
	
	void FixedUpdate () {
		switch (gameController.boatStatus[id]) {
			case 2:
				Rennsteuerung();
				break;
			case 3:
				Parksteuerung();
				break;
			case 4:
				Parksteuerung();
				break;
			case 5:
				Parksteuerung();
				break;
			case 6:
				Parksteuerung();
				break;
			case 9:
				Parksteuerung();
				break;
		}
	}
	
	private void Rennsteuerung () {
		float botSign;
		float autoSign;
		float steerVal;
		float offset;
		float steerOffset;
		float angle;

		Vector2 parallel;
		Vector2 botVect;
		Vector2 target;
		Vector2 targetDir;
		Vector2 forwardDir;
		
		do {
			parallel = aktRight - aktLeft;
			botVect = new Vector2(transform.position.x - aktLeft.x, transform.position.z - aktLeft.y);

			// This 2D cross product turns negative once the boat is past the gate line; the loop
			// repeats, so one step can pass several gates.
			botSign = botVect.x * parallel.y - parallel.x * botVect.y;

			if (botSign < 0) {
				aktDot ++;
				//Wenn das letzte Dot erreicht wird, wieder bei 0 anfangen
				if (aktDot == dotMakro.Length) {
					aktDot = 0;
				}
			
				//Warten auf Sondersteuerung
				if (dotMakro[aktDot] > 0) {
					// Macro 1 jumps to the index stored in dotLeft.x. Macro 2 jumps to the index
					// in dotLeft.x two entries on if the boat is nearer the first of the next two
					// gates, else moves three entries on. Macros 3–6 remember their own index and
					// move on.
					switch (dotMakro[aktDot]) {
						case 1: //Stop
							aktDot = (int)dotLeft[aktDot].x;
							break;
						case 2: //auto select slower track
							if (DotDistance(new Vector2(transform.position.x, transform.position.z), dotLeft[aktDot], dotRight[aktDot]) < DotDistance(new Vector2(transform.position.x, transform.position.z), dotLeft[aktDot + 1], dotRight[aktDot + 1])) { // 0eht towards target, skip to other
								aktDot = (int)dotLeft[aktDot + 2].x;
							} else { // skip to other directly
								aktDot += 3;
							}
							break;
						case 3: //speed offset
							speedOffset = aktDot;
							aktDot ++;
							break;
						case 4: //set speed limit
							speedLimit = aktDot;
							aktDot ++;
							break;
						case 5: //set steering limit
							steeringLimit = aktDot;
							aktDot ++;
							break;
						case 6: //speed quad
							speedQuad = aktDot;
							aktDot ++;
							break;
					}
				}

				aktLeft = dotLeft[aktDot];
				aktRight = dotRight[aktDot];
				
				//Sondersteuerung
				if (speedOffset >= 0) {
					float speed = Vector3.Dot(rigidbody.velocity, transform.forward);
					aktLeft += dotLeft[speedOffset] * speed;
					aktRight += dotRight[speedOffset] * speed;
					speedOffset = -1;
				}
				if (speedQuad >= 0) {
					float speed = Vector3.Dot(rigidbody.velocity, transform.forward);
					aktLeft += dotLeft[speedQuad] * speed * speed / 30;
					aktRight += dotRight[speedQuad] * speed * speed / 30;
					speedQuad = -1;
				}
				// Limits last until the next gate is passed; the speed limit then returns to 0
				// (off) and the steering limit to 1.
				if (speedLimit >= 0) {
					speedLimitVelo = dotLeft[speedLimit].x;
					speedLimit = -1;
				} else {
					speedLimitVelo = 0;
				}
				if (steeringLimit >= 0) {
					steeringLimitValue = dotLeft[steeringLimit].x;
					steeringLimit = -1;
				} else {
					steeringLimitValue = 1;
				}
			}
		} while (botSign < 0);
			
		// offset is the cosine between the gate and boat vectors. Beyond either end, the target is
		// that end; otherwise it is the boat's projection, e.g. left (0,0), right (10,0), boat
		// (4,3): cosine 0.8, length 5, target (4,0).
		offset = Vector2.Dot(parallel, botVect) / parallel.magnitude / botVect.magnitude;
		botSign = Mathf.Acos(offset);

		if (botSign > Mathf.PI / 2) {
			target = aktLeft;
		} else {
			Vector2 leftDir = aktLeft - aktRight;
			Vector2 botDir = new Vector2(transform.position.x - aktRight.x, transform.position.z - aktRight.y);
			autoSign = Mathf.Acos(Vector2.Dot(leftDir, botDir) / leftDir.magnitude / botDir.magnitude);
			
			if (autoSign > Mathf.PI / 2) {
				target = aktRight;
			} else {
				target = aktLeft + ((parallel / parallel.magnitude) * offset * botVect.magnitude);
			}
		}
		
		targetDir = new Vector2(target.x - transform.position.x, target.y - transform.position.z);
		forwardDir = new Vector2(transform.forward.x, transform.forward.z);
		// The cross product gives the side; the size is the angle to the target, or 0 within 1 m
		// of it.
		autoSign = Mathf.Sign(forwardDir.x * targetDir.y - targetDir.x * forwardDir.y);
			
		if (targetDir.magnitude < 1 || forwardDir.magnitude < 0.1f) {
			steerVal = 0;
		} else {
			steerVal = Mathf.Acos(Mathf.Clamp(Vector2.Dot(targetDir, forwardDir) / (targetDir.magnitude) / (forwardDir.magnitude), -1, 1));
		}

		steerVal *= autoSign;
		
		if (vorausschau > 0) {
			steerVal = RennsteuerungVorausschau(steerVal, target, targetDir.magnitude, vorausschau);
		}
		
		// For example, 0.2 rad * -3 = -0.6, which is then bounded by the gate's steering limit.
		steer = Mathf.Clamp(steerVal * -steerIntensity, -steeringLimitValue, steeringLimitValue);
			
		motor = 1f;

		//Geschwindigkeitsbegrenzung
		if (speedLimitVelo > 0) {
			// For example, with limit 8 the throttle is -0.4 at 12 m/s and 0.5 at 3 m/s.
			motor = -Mathf.Clamp((Vector3.Dot(rigidbody.velocity, transform.forward) - speedLimitVelo) / 10, -1, 1);
		}
		
		angle = transform.eulerAngles.x;
		
		//Umkehr falls Boot kopf steht
		if (angle > 180 && angle < 350) {
			// The throttle falls by 0.1 per degree of pitch below 350°, so motor 1 gives 0 at 340°
			// and -1 at 300°.
			motor = Mathf.Clamp(motor + ((angle - 360) / 10) + 1, -1, 1);
		}
		
		//Steuerung im Rangiermodus
		if (rangierMode > 0) {
			motor = -motor;
			steer = -steer;
			
			// Clearing the timer here restarts the stuck check on the next step.
			if (Time.time - rangierNullTime > rangierBackTimeout) {
				rangierMode = 0;
				rangierNullTime = 0;
			}
		} else {
			//Wenn das Boot langsamer als 1 m/sec ist
			if (Vector3.Dot(rigidbody.velocity, transform.forward) < 1) {
				//Wenn Timer schon läuft prüfen wie lange schon, ansonsten Timer starten
				if (rangierNullTime > 0) {
					// Slower than 1 m/s for over rangierNullTimeout seconds counts as stuck;
					// reversing starts on the next step.
					if (Time.time - rangierNullTime > rangierNullTimeout) {
						rangierMode = 1;
						rangierNullTime = Time.time;
					}
				} else if (rangierNullTime == 0) {
					rangierNullTime = Time.time;
				}
			} else { //Timer reseten
				rangierNullTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Runs when the target is closer than the distance covered in reaktionszeit seconds. It aims
	/// from that target at the next gate, moving the index for macros but skipping their effects,
	/// and blends by distance. For example, speed 10, time 1 and distance 4 give 0.4 × aktSteer +
	/// 0.6 × the look-ahead angle.
	/// </summary>
	private float RennsteuerungVorausschau (float aktSteer, Vector2 origin, float distance, float reaktionszeit) {
		float reaktionsstrecke = Vector3.Dot(rigidbody.velocity, transform.forward) * reaktionszeit;
 
		if (distance < reaktionsstrecke) {
			Vector2 parallel;
			Vector2 botVect;
			float angle;
			
			Vector2 target;
			Vector2 targetDir;
			Vector2 forwardDir;
			float angleSign;
			float steerVal;
			
			float leftAngle;
			float offset;
			Vector2 leftDir;
			Vector2 botDir;
			float rightAngle;
			
			int vorausDot = aktDot + 1;
			
			//Wenn das letzte Dot erreicht wird, wieder bei 0 anfangen
			if (vorausDot == dotMakro.Length) {
				vorausDot = 0;
			}

			//Warten auf Sondersteuerung
			switch (dotMakro[vorausDot]) {
		        case 1: //Stop
					vorausDot = (int)dotLeft[vorausDot].x;
					break;
				case 2: //auto select slower track
					if (DotDistance(new Vector2(transform.position.x, transform.position.z), dotLeft[vorausDot], dotRight[vorausDot]) < DotDistance(new Vector2(transform.position.x, transform.position.z), dotLeft[vorausDot + 1], dotRight[vorausDot + 1])) { // 0eht towards target, skip to other
						vorausDot = (int)dotLeft[vorausDot + 2].x;
					} else { // skip to other directly
						vorausDot += 3;
					}
					break;
				case 3: //speed offset
					vorausDot ++;
					break;
				case 4: //set speed limit
					vorausDot ++;
					break;
				case 5: //set steering limit
					vorausDot ++;
					break;
				case 6: //speed quad
					vorausDot ++;
					break;
			}
				
			parallel = dotRight[vorausDot] - dotLeft[vorausDot];
			botVect = origin - dotLeft[vorausDot];
			offset = Vector2.Dot(parallel, botVect) / parallel.magnitude / botVect.magnitude;
			leftAngle = Mathf.Acos(offset);

			if (leftAngle > Mathf.PI / 2) {
				target = dotLeft[vorausDot];
			} else {
				leftDir = dotLeft[vorausDot] - dotRight[vorausDot];
				botDir = origin - dotRight[vorausDot];
				rightAngle = Mathf.Acos(Vector2.Dot(leftDir, botDir) / leftDir.magnitude / botDir.magnitude);
				
				if (rightAngle > Mathf.PI / 2) {
					target = dotRight[vorausDot];
				} else {
					target = dotLeft[vorausDot] + ((parallel / parallel.magnitude) * offset * botVect.magnitude);
				}
			}
				
			targetDir = target - origin;
			forwardDir = new Vector2(transform.forward.x, transform.forward.z);
			angleSign = Mathf.Sign(forwardDir.x * targetDir.y - targetDir.x * forwardDir.y);
				
			if (targetDir.magnitude < 1 || forwardDir.magnitude < 0.1f) {
				steerVal = 0;
			} else {
				steerVal = Mathf.Acos(Mathf.Clamp(Vector2.Dot(targetDir, forwardDir) / (targetDir.magnitude) / (forwardDir.magnitude), -1, 1));
			}

			angle = steerVal * angleSign;
			
			return (aktSteer * distance / reaktionsstrecke) + (angle * (reaktionsstrecke - distance) / reaktionsstrecke);
		}
		return aktSteer;
	}
	
	private void Parksteuerung() {
		// Brakes in proportion to forward speed, e.g. -0.5 at 5 m/s, and gives 0 at rest or when
		// reversing.
		motor = -Mathf.Clamp01(Vector3.Dot(rigidbody.velocity, transform.forward) / 10);
		steer = 0;
	}
	
	public void Reset() {
		motor = 0;
		steer = 0;
		
		aktDot = 0;
		aktLeft = dotLeft[aktDot];
		aktRight = dotRight[aktDot];
	}
	
	/// <summary>
	/// Returns the distance to the nearest point of segment target1–target2, using the same
	/// end-angle test as the race steering.
	/// </summary>
	private float DotDistance (Vector2 position, Vector2 target1, Vector2 target2) {
		Vector2 target;
	
		Vector2 parallel = target2 - target1;
		Vector2 botVect = position - target1;
		float offset = Vector2.Dot(parallel, botVect) / parallel.magnitude / botVect.magnitude;
		float leftAngle = Mathf.Acos(offset);
		
		if (leftAngle > Mathf.PI / 2) {
			target = target1;
		} else {
			Vector2 leftDir = target1 - target2;
			Vector2 botDir = position - target2;
			float rightAngle = Mathf.Acos(Vector2.Dot(leftDir, botDir) / leftDir.magnitude / botDir.magnitude);
			
			if (rightAngle > Mathf.PI / 2) {
				target = target2;
			} else {
				target = target1 + ((parallel / parallel.magnitude) * offset * botVect.magnitude);
			}
		}

		return Vector2.Distance(position, target);
	}
}
