// Variablenklasse. Hält globale Daten für die gesamte Applikation bereit. In dieser Klasse angelegter Code überlebt alle Szenenwechsel
// hängt an Game Objekt "Variabeln" im Objekt "VariablenObjekt", liegt im Ordner App
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Global settings object. It survives scene changes and holds the level prize tables.
/// </summary>
public class Variables : MonoBehaviour {

	// Werte von gameMode, wie Tutorial.cs sie benennt (2 = freies Training)
	public static class GameMode { public const int Free = 2; }
	
	public GameObject openIABEventManager;
	public float gameVersion;
	public bool 	gameGold;				// Goldversion
	public bool 	gameAdmin;				// Adminversion
	public bool 	gameDemo;				// Demoversion ohne Pilotensteuerung
	public bool 	gameOpenIAB;				// OpenIAB aktiv		
	public string 	store;					// Verkaufskanal {googlePlay, tstore, aptoide}
	public bool	gameMobile;				// Handyversion			-> englisch			
	public int 		gameMode;				// 1=Realer Wert, 3D-Grafik, PHY-Simulation; 2=Dynamischer Wert, 3D-Grafik, PHY-Simulation; 
	public int 		gameLicense;				// Lizenz: 0=Offline-Demo 1=Online-Liga
	public bool 	gameInfo;				// Information über Gamemode
	public bool	shopDiscount;				// Flag im Shop: Rabatt-Angebot aktiv
	public string 	admobId = "ca-app-pub-0000000000000000/0000000000";			// Goldversion Android
	
	public bool 	online;					// Online-Bearbeitung (Spielverlauf über ausgewählte Rennstrekcen)	
	
	public int 	level;					// 1=Startlevel
	public int 	strecke;				// Rennstrecke
	public int 	boote;					// Anzahl Computerboote
	public int 	runden;					// Anzahl Runden
	public bool 	nebel;
	public bool 	fairplay;
	public bool	coplayer;				// Bediener wird einem Pilot zugewiesen
	public bool	equalBoats;				// Alle Boote sind gleichstark
	public bool	computerBoats;					// Alle computergesteuert
	public float 	dynamicSpeed = 0.002f;	// je höher der Wert, umso schneller ändern sich die Attribute der Regler
	public float	dynamicRange;			// Anpassung Einstellung Anzeige
	public float	dynamicRangeNormal = 0.15f;	// je höher der Wert, umso schneller ändern sich die Attribute der Regler bei Anzeigeänderung
	public float	dynamicRangeSmall = 0.10f;	// Alternativ: gestaucht
	public float	staticConfigurationMultiplier = 0.98f;	// Stutzung Konfiguration
	public int	versionCheckStatus;		// 0=nicht geprüft; 1=Version checked; 2=der letzte nicht geupdatet
	
	public int	zoomLevel;				// 1=Handystufe; 2= auf 1280x720 hochgezoomt
	public int	zoomScreenWidth;			// Breite bei einer Auflösung
	public int	zoomScreenHeight;			// Höhe bei einer Auflösung
	
	public bool	networkGame;				// Spiel über Internet
	public bool	networkServer;			// true=Server; false=Client
	public int	networkMembers;			// Anzahl Spielermitglieder
	
	
	
	
	public int streckeAnzLiga = 16;
	private GoogleMobileAds.Api.InterstitialAd interstitial;

	// Kameraposition
	public float cameraNearClipPlanePilot = 0.3f;
	public float cameraNearClipPlaneTop   = 3.0f;
	public float cameraNearClipPlaneSite  = 0.5f;
	
	// Levelbedingungen:
	//-------------------------------------------------------------------------------
	// allgemein
	public int 	levelMax = 10;							// Anzahl Level
	public int 	sublevelMax = 5;						// Anzahl Teillevel

	// Levelkonfiguration: Setup Schwierigkeitsstufen (Teillevel)
	private int [] levelStep = {											
		1, 3, 16, 7, 8,  2, 3, 5, 8, 7,  10, 1, 16, 4, 2,  14, 5, 10, 8, 13,  7, 9, 3, 12, 16,  14, 11, 4, 6, 1, 15,  
		13, 9, 10, 12, 2,  5, 11, 4, 14, 6,  9, 15, 12, 11, 13,  1, 3, 6, 15, 0
	};
	
	// Bonus				
	private int [] levelStartgebuehr = {										// Gebühr, bezogen auf Level (ungekürzt: value * 10)
		0, 50, 100, 150, 200,  300, 500, 700, 1000, 1500, 2000
	};
	private int [] levelSieg1 = { 											// Siegprämie Platz 1 (ungekürzt: value * 10)
		200, 300, 500, 700, 1000, 1500, 2000, 3000, 5000, 7000, 10000
	};
	private int [] levelSieg2 = { 											// Siegprämie Platz 2 (ungekürzt: value * 10)
		100, 150, 200, 300, 500, 700, 1000, 1500, 2000, 3000, 5000
	};
	private int [] levelSieg3 = { 											// Siegprämie Platz 3 (ungekürzt: value * 10)
		70, 100, 150, 200, 300, 500, 700, 1000, 1500, 2000, 3000
	};
	private int [] levelHighscoreOwn = { 									// Highscoreprämie eigen (ungekürzt: value * 10)
		20, 30, 50, 70, 100, 150, 200, 300, 500, 700, 1000
	};	
	private int [] levelHighscoreTop = { 									// Highscoreprämie gesamt (ungekürzt: value * 10)
		200, 300, 500, 700, 1000, 1500, 2000, 3000, 5000, 7000, 10000
	};
	private int [] levelSteppraemie = { 										// Steppraemie Platz 1 (ungekürzt: value * 10)
		100, 150, 200, 300, 500, 700, 1000, 1500, 2000, 3000, 5000
	};

	
	// Awake wird beim Laden der Applikation ausgeführt. DontDestroyOnLoad(transform...) stellt sicher, dass diese Klasse bei Szenenwechsel nicht gelöscht wird. Die Variabeln bleiben erhalten.
	void Awake() {
		DontDestroyOnLoad(transform.gameObject);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		gameMobile = true;
		// The event manager must exist before InitLicense and InitVersion run.
		if (gameOpenIAB) {
			Instantiate(openIABEventManager);
		}
		InitSize();
		InitLicense();		
		InitVersion();
	}
	
// Anzeigegröße
	public void InitSize() {
		// A stored ZoomLevel of 1 forces the small layout and 2 forces the large one. Any other
		// value follows gameMobile.
		bool gameZoom = gameMobile;
		zoomLevel = PlayerPrefs.GetInt("ZoomLevel", 0);
		if (zoomLevel == 1) {gameZoom = true;}
		if (zoomLevel == 2) {gameZoom = false;}
			if (gameZoom) {
				zoomLevel = 1;
				zoomScreenWidth = 1100;
				zoomScreenHeight = 620;
			} else {
				zoomLevel = 2;
				zoomScreenWidth = 1280;
				zoomScreenHeight = 720;
			}
	}
	
//Prüft welche Lizenz verwendet wird
	public void InitLicense() {
		if (gameGold) {
			gameLicense = 1;			
		} else {
			gameLicense = PlayerPrefs.GetInt("LeagueLicense", 0);
		}
	}
	
// Prüft Aktualität der Variabelnversion
	void InitVersion() {
		// Runs migration whenever the stored version differs from gameVersion. The new version is
		// stored last, so the checks inside still see the old value.
		if (gameVersion != PlayerPrefs.GetFloat("Version", 0f)) {			
			//------------------------------------
			//Manipulation
			Bonus bonus = new Bonus(false);
			bonus.SaveBonus();

			//------------------------------------
			// Version 1.02
			if (PlayerPrefs.GetFloat("Version",0) < 1.02f) {
				if (QualitySettings.GetQualityLevel() > 1) {	// wenn Qualitätseinstellung höher als Android, dann auf auf Android setzen
					QualitySettings.SetQualityLevel(1, false);
				}
	
				// neue Demoversion
				if (gameDemo) {
					InitDemoversion();
				}
				
				// Treuebonus
				UserProfile up = new UserProfile(0);
				up.SaveLeagueLicense(up.leagueLicense);
				int anzUserProfile = PlayerPrefs.GetInt("PlayerProfiles", 1);
				for (int i = 1; i <= anzUserProfile; i++) {
					up = new UserProfile(i);
					// Saving track 1 again with its own time rebuilds the tracks hash over 17
					// slots while hashing only the league tracks.
					up.SaveTrackTime(1, up.LoadTrackTime(1), 17, streckeAnzLiga); // 17. Strecke= Versionsankündigung -> löschen	
					up.LoadConfiguration(5, 1f);
					// Reloads with multiplier 1 and saves, so the hash matches the unscaled
					// values.
					up.SaveConfiguration(up.configuration);  // Speichern für HashCode
				}				
		
			}
	
			// Version speichern
			PlayerPrefs.SetFloat("Version", gameVersion);
		}
	}
	
// Demoversion Default Profildaten speichern		
	void InitDemoversion() {
		int level = 0;
		if (gameDemo) {
			UserProfile up;
			int userProfileNr = 3;
			PlayerPrefs.SetInt("PlayerProfiles", userProfileNr);
			NationFlag nations = new NationFlag();
			for (int i = 1; i <= userProfileNr; i++) {
				up = new UserProfile(i);	
				up.LoadBoatLevels(5);				
				up.LoadConfiguration(5, 1f);									
				switch (i) {
					case 1:
					level = 1;
					up.SaveName("Testplayer 1");		
					up.SaveCountry("us", nations.FlagIndex("us"));
					break;
					case 2:
					level = 5;
					up.SaveName("Testplayer 2");		
					up.SaveCountry("fr", nations.FlagIndex("fr"));
					up.SaveColor(2, new Color(0f,1f,0f));
					up.SaveMoney(5000);
					break;
					case 3:
					level = 9;
					up.SaveName("Testplayer 3");		
					up.SaveCountry("de", nations.FlagIndex("de"));
					up.SaveColor(3, new Color(.5f,.5f,1f));
					up.SaveMoney(9000);
					break;
				}
				// Configuration grows by one ninth for each level: level 1 gives 0, level 5 gives
				// about 0.444, level 9 gives about 0.889.
				float config = 0.11111111f*(level-1f);
				up.SaveLevel(level, 0);
				// These arrays are set directly, then saved so their hashes are written.
				up.levelBoat = new int[] {level, level, level, level, level};
				up.configuration = new float[] {config, config, config, config, config};
				up.SaveBoatLevels(up.levelBoat);						// Speichern für Hashcode
				up.SaveConfiguration(up.configuration);				// Speichern für Hashcode
			}
		}
	}
	
// Levelbedingung: Startgebühr
	public int LevelStartgebuehr(int level) {
		// Level 0 has no fee. Any other level must be between 1 and 11.
		if (level == 0) {return 0;} else return levelStartgebuehr[level-1];
	}
	
// Levelbedingung: Siegprämie
	public int LevelSiegpraemie(int level, int position) {						
		if (level == 0) {return 0;}
		switch (position) {
			case 1: return levelSieg1[level-1];
			case 2: return levelSieg2[level-1];
			case 3: return levelSieg3[level-1];
			default: return 0;
		}
	}

// Levelbedingung: Highscoreprämie eigen
	public int LevelHighscorepraemieOwn(int level, bool highscore) {
		// Unlike the fee and place prizes, this has no level-0 guard, so level must be at least 1
		// whenever highscore is true.
		if (highscore) {
			return levelHighscoreOwn[level-1];
		} else return 0;
	}
	
// Levelbedingung: Highscoreprämie gesamt
	public int LevelHighscorepraemieTop(int level, bool highscore) {
		if (highscore) {
			return levelHighscoreTop[level-1];
		} else return 0;
	}
	
// Levelbedingung: Steppraemie
	public int LevelSteppraemie(int level, int sublevel, int strecke, int position) {						
		if (position == 1) {
			if (LevelStepStrecke(level, sublevel) == strecke) {
				return levelSteppraemie[level-1];
			}
		} 
		return 0;
	}
	
// Steppst in Strecke fest
	public int LevelStepStrecke(int level, int sublevel) {
		// For example, level 2 sublevel 3 gives step 8, which is track 8 in levelStep.
		int step = (level-1) * sublevelMax + sublevel;
		if (step < levelStep.Length)	return levelStep[step];
		else return 0;
	}		
	
	
///Utilities	
		
	public string CalculateMD5Hash(string originalKey) {
		//calculate MD5 hash from input
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(originalKey);
		System.Security.Cryptography.MD5CryptoServiceProvider cryptoServiceProvider = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hash = cryptoServiceProvider.ComputeHash(inputBytes);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (byte b in hash)
		{
		    stringBuilder.Append(b.ToString("x2").ToLower());
		}
		return stringBuilder.ToString();
	}

// GamePlatform ermitteln
	public string GamePlatform () {
		string platform = string.Empty;
		
		platform = "Android";
		
		return platform;	
	}
	
// Werbung: Request
	public void AdMobRequest() {
		// Ads are loaded only without a league license. AdMobShow also requires a prior request.
		if (gameLicense == 0) {
			interstitial = new InterstitialAd(admobId);
			AdRequest request = new AdRequest.Builder().Build();
			interstitial.LoadAd(request);
		}
	}

// Werbung: anzeigen	
	public void AdMobShow() {
		if (gameLicense == 0 && interstitial.IsLoaded()) {
			interstitial.Show();
		}
	}
	
// XML-Parser
	public  bool XmlParser(string text, string gruppe, string element, out string inhalt) {
		inhalt = string.Empty;
		
		int anfangGruppe = text.IndexOf("<" + gruppe + ">");
		int endeGruppe = text.IndexOf("</" + gruppe + ">");
		if (anfangGruppe >= 0 && endeGruppe > anfangGruppe) {
			// The search starts just after "<gruppe>" and is limited to the text before
			// "</gruppe>".
			int anfangElement = text.IndexOf("<" + element + ">", anfangGruppe + gruppe.Length + 2, endeGruppe - anfangGruppe - gruppe.Length - 2);
			int endeElement = text.IndexOf("</" + element + ">", anfangGruppe + gruppe.Length + 2, endeGruppe - anfangGruppe - gruppe.Length - 2);
			if (anfangElement >= 0 && endeElement > anfangElement) {
				inhalt = text.Substring(anfangElement + element.Length + 2, endeElement - anfangElement - element.Length - 2); 
				return true;
			}
		}
		return false;
	}	

}
