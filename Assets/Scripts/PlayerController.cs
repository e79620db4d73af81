using UnityEngine;

public class PlayerController : MonoBehaviour {
	private InputController inputController;
	private Variables variables;

	public bool configurationAvailable;
	public Color configurationColor = new Color(1f, 0.831f, 0.463f);
	
	public float[] configuration;
	public float configurationUpgradeLevel1 = 0.1f;
	public float configurationUpgradeLevel2 = 0.05f;
	public float configurationUpgradeMaxLevel1 = 0.15f;
	public float configurationUpgradeMaxLevel2 = 0.1f;
	public int configurationTextureIndex;
	
	public float steer;
	public float motor;

	
	void Awake () {
		GameObject inputControllerObject = GameObject.FindWithTag("InputController");	
		if (inputControllerObject != null) {
			inputController = inputControllerObject.GetComponent<InputController>();
		}
		if (inputController == null) {
			Debug.Log("Cannot find 'InputController' script");
		}

		GameObject variablesObject = GameObject.FindWithTag ("Variables");
		if (variablesObject != null) {
			variables = variablesObject.GetComponent <Variables>();
		}
		if (variables == null) {
			Debug.Log ("Cannot find 'Variables' script");
		}
	}
	
	void FixedUpdate () {
		motor = inputController.Motor();
		steer = inputController.Steer();
	}
	
	
	
	
	public void MotorZero () {
		inputController.TouchMotorZero();
	}

	
	
	/// <summary>
	/// Fills configuration only once per instance, and configurationAvailable guards any later
	/// calls.
	/// </summary>
	public void Configuration (int level, int gameMode) {
		if (!configurationAvailable) {
			UserProfile userProfile = new UserProfile(0); //Hardcoded index 0!
			
			// Alternativ: Array mit den Autos
			int numParameters = 7;
			
			// Motor, Steering, Umluft, Kühler, Dach, Ölsack, Tasmania
			configuration = new float[numParameters];

			int userProfileVersion = 5;
			userProfile.LoadConfiguration(userProfileVersion, variables.staticConfigurationMultiplier);
			
			// In mode 0 every parameter gets the same level-based value, and the profile is used
			// only for texture and colour.
			if (gameMode == 0) { // Autos fest voreingestellt
				// Autos haben unterschiedliche Leistung - Rennen werden mit steigendem Schwierigkeitsgrad immer schwerer
				
				float configurationUpgradeLevel = Mathf.Clamp01((level-1f)/(variables.levelMax-1)); // 1-3 / 1-2
				
				for (int i=0; i<numParameters; i++) {
					configuration[i] = configurationUpgradeLevel;
				}
			} else { // eigenes Auto
				// The profile holds five values. Profile value 2 feeds both Umluft and Kühler, and
				// profile value 3 feeds both Dach and Ölsack.
				configuration[0] = userProfile.configuration [0];	// Motor
				configuration[1] = userProfile.configuration [1];	// Steering
				configuration[2] = userProfile.configuration [2];	// Umluft
				configuration[3] = userProfile.configuration [2];	// Kühler
				configuration[4] = userProfile.configuration [3];	// Dach
				configuration[5] = userProfile.configuration [3];	// Ölsack
				configuration[6] = userProfile.configuration [4];	// Tasmania

				for (int i=0; i<numParameters; i++) {
					// Parameters that already reach the cap are left as they are. Example with a
					// value of 0.08 on a level 1 race: 0.08 + 0.1 = 0.18, which is clamped to
					// 0.15.
					if ((level == 1) && (configuration[i] < configurationUpgradeMaxLevel1)) {
						// Level 1 Rennen: Schwelle zum Eigentümer
						// Der Eigentümer erhält die gleiche Leistung wie das günstigste Fremdauto: damit soll ein Spieler angefixt werden.
						configuration[i] += configurationUpgradeLevel1;
						if (configuration[i] > configurationUpgradeMaxLevel1) {
							configuration[i] = configurationUpgradeMaxLevel1;
						}
					}

					if ((level == 2) && (configuration[i] < configurationUpgradeMaxLevel2)) {
						// Level 2 Rennen: Schwelle zum Champion
						// paar Upgrades, damit der Spieler Lust auf Tuning bekommt, aber immer noch nicht soviel, dass Level 3 noch erreichbar ist.
						configuration[i] += configurationUpgradeLevel2;
						if (configuration[i] > configurationUpgradeMaxLevel2) {
							configuration[i] = configurationUpgradeMaxLevel2;
						}
					}
				}
			}

			configurationTextureIndex = userProfile.textureIndex;
			configurationColor = userProfile.color;
			configurationAvailable = true;
		}
	}
}
