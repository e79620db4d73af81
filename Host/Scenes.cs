// The scenes and prefabs that the game's scripts expect, built in code because no scene files
// exist: the first scene (Starter), "Intro" and "Main", and the prefabs that the scripts
// instantiate. Inspector values are the plainest that the code works with; art is placeholder.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Host.Build;

namespace Host {
	static class Scenes {
		public const string First = "Starter";
		public const int Tracks = 20, Boats = 7;
		static Game game;
		static Dictionary<string, GameObject> prefabs;

		public static void Register(Game g) {
			game = g;
			prefabs = null;
			Engine.SceneBuilders[First] = StarterScene;
			Engine.SceneBuilders["Intro"] = () => RaceScene(true);
			Engine.SceneBuilders["Main"] = () => RaceScene(false);
		}

		/// <summary>Every string field named url... points at the stand-in server, one path each.</summary>
		public static void Urls(object c) {
			foreach (FieldInfo f in c.GetType().GetFields())
				if (f.FieldType == typeof(string) && f.Name.StartsWith("url"))
					f.SetValue(c, game.ServerUrl + f.Name.Substring(3).ToLowerInvariant());
		}

		static void StarterScene() {
			GameObject logo = Obj("Logo");
			Add<Animation>(logo).clip = new AnimationClip { name = "WS net", length = 2 };
			logo.SetActive(false);
			Add<Starter>(Obj("Starter"), s => s.animation = logo);
		}

		internal static GameObject P(string name) {
			if (prefabs == null) {
				prefabs = new Dictionary<string, GameObject>();
				BuildPrefabs();
			}
			return prefabs[name];
		}

		static void BuildPrefabs() {
			GameObject events = Prefab("OpenIABEventManager");
			Add<OpenIABEventManager>(events);

			GameObject variables = Prefab("Variables", "Variables");
			Add<Variables>(variables, v => { v.openIABEventManager = events; v.gameVersion = 1.1f; v.store = "googlePlay";
				v.gameOpenIAB = !game.Flags.Contains("paypal"); v.gameAdmin = game.Flags.Contains("admin"); v.gameDemo = game.Flags.Contains("demo"); });
			// One SKU per product that the shop's carousel sells (MainMenu.ShopOrder 0..5), in that order.
			Add<OpenIABShop>(variables, s => s.sku = new[] { "driving_license", "freebie_1", "freebies_3", "coins_5000", "coins_10000", "pro_pack" });
			prefabs["Variables"] = variables;

			GameObject network = Prefab("NetworkController", "NetworkController");
			Add<NetworkView>(network);
			Add<NetworkController>(network);
			prefabs["NetworkController"] = network;

			GameObject menu = Prefab("MainMenu");
			Add<MainMenu>(menu, m => {
				Urls(m);
				Sized(m, "flagIcon", new NationFlag().FlagIndex("zw") + 1);
				// The workshop's five profile values, named as PlayerController feeds them to the boat's seven
				// (value 2 feeds Umluft and Kühler, value 3 Dach and Ölsack, value 4 Tasmania).
				m.configTitel = new[] { "Motor", "Steering", "Umluft", "Dach", "Tasmania" };
				m.configBeschreibung = new[] { "Motor", "Steering", "Umluft and Kühler", "Dach and Ölsack", "Tasmania" };
				foreach (string f in new[] { "configImage", "configMini", "configText" }) Sized(m, f, 5);
				// The products of MainMenu.ShopOrder (and shopCost); the last one is the free bonus, not in the carousel.
				m.shopTitel = new[] { "Driving License 24h", "Freebie", "3 Freebies", "5000 Coins", "10000 Coins", "Pro Pack", "1000 Coins" };
				m.shopBeschreibung = (string[])m.shopTitel.Clone();
				foreach (string f in new[] { "shopImage", "shopBag", "shopText" }) Sized(m, f, m.shopTitel.Length);
				GameObject cam = Prefab("Camera"); Add<Camera>(cam); Add<Animation>(cam);
				GameObject frame = Prefab("CameraFrame"); Add<Camera>(frame);
				m.cameraPrefab = cam; m.cameraFramePrefab = frame;
			});
			prefabs["MainMenu"] = menu;
			prefabs["Rotator"] = Prefab("Rotator");
			Add<CameraRotator>(prefabs["Rotator"]);

			prefabs["Boat"] = BoatPrefab();
			Engine.NetworkPrefabs["Boat"] = prefabs["Boat"];
			TextAsset autopilot = Text("autopilot.txt"), reglement = Text("reglement.txt");
			for (int i = 0; i < Tracks; i++) prefabs["Strecke" + i] = TrackPrefab(i, autopilot, reglement);
		}

		static GameObject BoatPrefab() {
			GameObject master = Prefab("Boat");
			GameObject boat = Obj("Boat", "Boat", master);
			Add<Rigidbody>(boat, r => r.mass = 1000);
			Box(boat, new Vector3(2, 2, 6.5f), false);
			Add<NetworkView>(boat);
			Add<AudioSource>(boat);
			Autopilot pilot = Add<Autopilot>(boat, a => a.enabled = false);
			Add<PlayerController>(boat, p => p.enabled = false);
			Add<BoatController>(boat, b => {
				b.boatMaster = master; b.autopilot = pilot;
				Children(b, "boatModel", "boatDriver", "boatPropeller1", "boatPropeller2", "boatAlarm", "boatZeigerLinks", "boatZeigerRechts",
					"boatZiffernblattLinks", "boatZiffernblattRechts", "waterFlat", "foamEngine", "foamFloor", "foamSteam",
					"splashLeft", "splashRight", "splashMiddle", "splashSideRight", "smokeEngine");
				foreach (GameObject g in new[] { b.boatModel, b.boatZiffernblattLinks, b.boatZiffernblattRechts, b.foamEngine, b.foamSteam }) g.AddComponent<MeshRenderer>();
				foreach (GameObject g in new[] { b.foamEngine, b.foamFloor, b.foamSteam, b.smokeEngine }) g.AddComponent<ParticleSystem>();
				foreach (GameObject g in new[] { b.splashLeft, b.splashRight, b.splashMiddle, b.splashSideRight }) g.AddComponent<ParticleEmitter>();
			});
			return master;
		}

		static GameObject TrackPrefab(int nr, TextAsset autopilot, TextAsset reglement) {
			GameObject track = Prefab("Strecke" + nr, "Strecke");
			// One course (Assets/Data) serves every track: an oval around the origin, run anticlockwise,
			// the start line across the south straight at x = 0. The tracks differ in name, laps, level, difficulty.
			// A track is released at the first level whose level steps race on it (Variables' step table).
			Variables steps = P("Variables").GetComponent<Variables>();
			int release = 1;
			while (release <= steps.levelMax && !Enumerable.Range(0, steps.sublevelMax).Any(sub => steps.LevelStepStrecke(release, sub) == nr)) release++;
			if (release > steps.levelMax) release = 1;
			Add<StreckenController>(track, s => {
				s.autopilot = autopilot;
				s.reglement = reglement;
				s.streckenname = "Track " + nr;
				s.beschreibung = "Oval course " + nr;
				s.runden = nr == 0 ? 4 : 3;
				s.rundenlaenge = 1;
				s.cameraDistance = 1000;
				s.damage = 100;
				s.freigabelevel = release;
				s.schwierigkeit = 1 + System.Math.Min(4, (release - 1) / 2);
				s.animation = "Strecke" + nr;
				s.startposition = new[] { new Vector2(-10, -76), new Vector2(-18, -84), new Vector2(-26, -76), new Vector2(-34, -84),
					new Vector2(-42, -76), new Vector2(-50, -84), new Vector2(-58, -76) };
				// Track 0, the tutorial's, starts the player and the coach only.
				if (nr == 0) s.startposition = s.startposition.Take(2).ToArray();
				// The menu's info (intro mode on the last track) loads the scene with the intro's logo and running text.
				if (nr == Tracks - 1) s.scene = new[] { "Intro" };
				s.startrotation = 90;
				s.configuration = new float[7];
			});
			// Track 0 holds the tutorial, a child that destroys itself when the track is used for free training.
			// Its lesson texts (tutorialText[0..20], as Tutorial.GrafikText indexes them) are shown, not parsed.
			if (nr == 0) Add<Tutorial>(Obj("Tutorial", null, track), t => Sized(t, "tutorialText", 21));
			return track;
		}

		static void RaceScene(bool intro) {
			Add<InputController>(Obj("InputController", "InputController"), Urls);

			GameObject camera = Obj("Main Camera", "MainCamera");
			Add<Camera>(camera);
			Add<Animation>(camera);
			Add<AudioSource>(camera);
			GameObject playerCamera = Obj("CameraPlayer", null, camera);
			Add<Camera>(playerCamera);
			Add<CameraController>(camera, c => { c.cameraPlayer = playerCamera; c.distanceCockpit = 1; c.heightCockpit = 1.5f; c.toleranceCockpit = 0.3f; c.angle = 10; c.switchtime = 1; });

			GameObject water = Obj("WaterSurface", "WaterSurface", null, new Vector3(0, -1, 0));
			Box(water, new Vector3(4000, 2, 4000), true);
			Add<WaterSurface>(water);

			Add<Light>(Obj("MainLight", "MainLight"));
			Add<Light>(Obj("WaterLight", "WaterLight"));
			Obj("Environment", "Environment");
			GameObject terrain = Obj("Terrain", "Terrain", null, new Vector3(-2000, -30, -2000));
			Add<Terrain>(terrain, t => t.terrainData = new TerrainData());

			GameObject controller = Obj("GameController", "GameController");
			GameObject gui = Obj("GameGUI", "GameGUI");
			Add<NetworkView>(controller);
			Add<AudioSource>(controller);
			Add<GameController>(controller, g => {
				Urls(g);
				g.variablesPrefab = P("Variables");
				g.networkControllerPrefab = P("NetworkController");
				g.mainMenu = P("MainMenu");
				g.boatPrefab = P("Boat");
				g.strecke = new GameObject[Tracks];
				for (int i = 0; i < Tracks; i++) g.strecke[i] = P("Strecke" + i);
				Sized(g, "boatTexture", 7);
				g.boatColor = new[] { Color.white, Color.red, Color.green, Color.yellow, Color.gray, new Color(0, 0, 1), new Color(1, 0.5f, 0) };
				g.textData = Add<GUIText>(Obj("TextData", null, controller));
			});
			controller.GetComponent<GameController>().gameObjectGUI = gui;
			Add<AudioSource>(gui);
			Add<GameGUI>(gui, g => {
				Children(g, "radarCamera", "radarNavigation", "radar", "textSpeed", "textSpeedKmh", "textTime", "textInfo", "textHighscore",
					"textRankingName", "textRankingTime", "boxSpeed", "boxTime", "boxInfo", "boxRanking", "boxRadar", "muenze");
				g.radarCamera.AddComponent<Camera>();
				g.muenze.gameObject.AddComponent<AudioSource>();
				g.rotatorPrefab = P("Rotator");
				g.radarBoat = new GameObject[Boats];
				g.dotRanking = new GUITexture[Boats];
				for (int i = 0; i < Boats; i++) {
					g.radarBoat[i] = Obj("RadarBoat" + i, null, g.radar);
					g.dotRanking[i] = Add<GUITexture>(Obj("DotRanking" + i, null, gui));
				}
			});
			Scenery.Build(terrain, gui);
			// The GUI and its read-outs (all under it but the radar boats' holder) start hidden: the game shows them
			// (TerrainBooteAbschluss, the Gui*Active methods).
			foreach (GameObject g in gui.transform.Hierarchy()) if (g != gui.GetComponent<GameGUI>().radar) g.SetActive(false);

			if (intro) {
				GameObject black = Obj("Black", null);
				Add<MeshRenderer>(black);
				Add<IntroController>(Obj("IntroController", "IntroController"), c => c.black = black);
				GameObject logo = Obj("LogoAnimation", "LogoAnimation");
				Add<LogoAnimation>(logo, l => {
					Children(l, "background", "alreRex", "water1", "water2", "water3", "entertainment");
					foreach (GameObject g in new[] { l.background, l.alreRex, l.water1, l.water2, l.water3, l.entertainment }) Add<MeshRenderer>(g);
				});
			}
		}
	}
}
