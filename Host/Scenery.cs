// The scenery of the race scenes ("Intro" and "Main"): one object of each scenery component, with
// plain inspector values that its code works with, placed round the course. The course is an oval
// centred on the origin: straights along x from -125 to 125 at z = -80 and z = 80, half circles of
// radius 80 round (±125, 0), run anticlockwise from the start line at x = 0 on the south straight;
// its borders lie 40 m either side of the centre line and the water top is at y = 0. Things that
// boats must meet stand on the racing line; all else stands off the course.
using System;
using UnityEngine;
using static Host.Build;

namespace Host {
	static class Scenery {
		/// <summary>The flat land stands 1 m above the water.</summary>
		const float Land = 1;

		public static void Build(GameObject terrain, GameObject gui) {
			TerrainWithTrees(terrain);
			Radar(gui.GetComponent<GameGUI>());
			Canal();
			Billboards(terrain.GetComponent<Terrain>());
			Audience();
			OnTheCourse();
			Buoys();
			Sights();
		}

		/// <summary>An object with a mesh to show, and a mesh collider if asked.</summary>
		static GameObject Shape(GameObject g, bool collider = false) {
			Add<MeshFilter>(g);
			Add<MeshRenderer>(g);
			if (collider) Add<MeshCollider>(g);
			return g;
		}

		static GameObject At(string name, float x, float y, float z, GameObject parent = null) {
			return Obj(name, null, parent, new Vector3(x, y, z));
		}

		// A 4000 m square, 512 m high terrain (EditTerrain's units: the water line at 100 m, a metre is
		// 1/512), its origin 100 m under the water and its surface flat at Land; its trees stand on it
		// in a ring round the course, every other one 3 m higher, over the editor action's test height
		// (2 m above the water). The editor action sits on it.
		static void TerrainWithTrees(GameObject g) {
			g.transform.position = new Vector3(-2000, -100, -2000);
			TerrainData data = g.GetComponent<Terrain>().terrainData;
			data.flatHeight = 100 + Land;
			TreeInstance[] trees = new TreeInstance[24];
			for (int i = 0; i < trees.Length; i++) {
				double a = i * Math.PI / 12;
				trees[i] = new TreeInstance { prototypeIndex = i % 4,
					position = new Vector3((float)(2000 + 320 * Math.Cos(a)) / 4000, (data.flatHeight + i % 2 * 3) / 512, (float)(2000 + 320 * Math.Sin(a)) / 4000) };
			}
			data.treeInstances = trees;
			Add<EditTerrain>(g);
		}

		static void Radar(GameGUI g) {
			Add<ModelNavigation>(Shape(g.radarNavigation));
			foreach (GameObject boat in g.radarBoat) Add<ModelRadar>(Shape(boat));
		}

		// A harbour west of the course: canal pieces, a wall with entrances, a tunnel's collider.
		static void Canal() {
			Add<ModelKanalGerade>(Shape(At("KanalGerade", -400, 0, 0), true), k => {
				k.anzahl = 10; k.length = 100; k.height = 5; k.width1 = 20; k.width2 = 30; k.steig1 = 1; k.cut = true;
			});
			Add<ModelKanalKurve>(Shape(At("KanalKurve", -400, 0, 150), true), k => {
				k.anzahl = 8; k.length1 = 20; k.length2 = 20; k.height = 5; k.width = 20; k.radius = 30;
			});
			// A T junction: arm 2 is closed.
			Add<ModelKanalKreuzung>(Shape(At("KanalKreuzung", -400, 0, -150), true), k => {
				k.anzahl = 6; k.radius = 10; k.height = 5; k.length = new float[] { 40, 40, 40, 40 }; k.width = new float[] { 20, 20, 0, 20 };
			});
			Add<ModelKanalWand>(Shape(At("KanalWand", -430, 0, 250)), w => {
				w.heightTotal = 12; w.widthTotal = 60;
				w.positionX = new float[] { 10, 30, 50 }; w.heightBogen = new float[] { 4, 4, 4 }; w.width = new float[] { 6, 6, 6 };
			});
			GameObject tunnel = At("ColliderTunnel", -400, 0, 350);
			Add<MeshCollider>(tunnel);
			Add<ColliderTunnel>(tunnel, t => { t.anzahl = 6; t.length = 20; t.height = 5; t.width = 20; t.radius = 20; });
			// The dome keeps its script's own values.
			Add<ModelKugelhalle>(Shape(At("Kugelhalle", 500, 0, 0), true));
		}

		/// <summary>A density map placeholder in four grey bands across x (0, .25, .5, .75).</summary>
		static Texture2D Map(string name) {
			Texture2D t = new Texture2D(32, 32) { name = name };
			for (int y = 0; y < 32; y++)
				for (int x = 0; x < 32; x++) {
					float grey = x / 8 * 0.25f;
					t.SetPixel(x, y, new Color(grey, grey, grey));
				}
			return t;
		}

		static void Billboards(Terrain terrain) {
			Add<BillboardTrees>(Shape(At("BillboardTrees", -160, 0, 160)), b => {
				b.terrain = terrain; b.map = Map("map"); b.area = new Vector2(320, 320); b.dichte = 0.003f; b.randomize = 1;
				b.treeWidth = 4; b.treeHeight = 8; b.tolleranceWidth = 1; b.tolleranceHeight = 2;
			});
			GameObject bushes = Shape(At("BillboardBushes", -80, 0, -320));
			Add<BillboardBushes>(bushes, b => {
				b.terrain = terrain; b.map = Map("map"); b.area = new Vector2(160, 160); b.dichte = 0.021f; b.randomize = 2;
				b.treeWidth = 2; b.treeHeight = 1.5f; b.tolleranceWidth = 0.3f; b.tolleranceHeight = 0.3f;
			});
			// The bushes sway in the wind: the shader's wave offsets and the wind's strength (w).
			bushes.renderer.material.SetVector("_WaveAndDistance", new Vector4(0, 0, 0.5f, 1));
			Add<WindWaveAnimator>(bushes);
			Add<BillboardGroup>(Shape(At("BillboardGroup", 300, 0, 250)), b => {
				b.terrain = terrain; b.anzahl = 20; b.area = new Vector2(30, 30); b.size = 3; b.tollerance = 0.5f; b.randomize = 3;
			});
			Add<BillboardSeries>(Shape(At("BillboardSeries", -120, 0, 140)), b => {
				b.terrain = terrain; b.anzahl = 12; b.abstand = 8; b.randomize = 4;
				b.treeWidth = 3; b.treeHeight = 6; b.tolleranceWidth = 0.5f; b.tolleranceHeight = 1;
			});
			// A fence between the course and the grandstand.
			Add<BillboardLine>(Shape(At("BillboardLine", -60, 0, -126)), b => { b.terrain = terrain; b.anzahl = 10; b.length = 5; b.height = 1.5f; });
			GameObject cows = Shape(At("BillboardCows", 320, 0, -250));
			Add<DetailsLevel>(cows, d => d.detailsLevelMin = 2);
			Add<BillboardCows>(cows, b => { b.terrain = terrain; b.anzahl = 8; b.area = new Vector2(20, 20); b.size = 1.5f; b.tollerance = 0.3f; b.randomize = 5; });
			Add<BillboardRotator>(Shape(At("BillboardRotator", 280, 0, -150)), b => { b.terrain = terrain; b.width = 4; b.height = 6; });
			Add<TerrainHeight>(At("Signpost", -20, 5, -140), t => t.terrain = terrain);
		}

		static GameObject Spectator(int model) {
			GameObject s = Shape(Prefab("Spectator" + model));
			Add<Animation>(s).clip = new AnimationClip { name = "idle", length = 7.067f };
			GameObject body = Obj("audienceModel", null, s);
			Add<MeshRenderer>(body);
			Add<AudienceAnimator>(s, a => { a.audienceModel = body; a.model = model; a.billboard = true; });
			Add<INF_animSpeedRandomizer1>(s);
			return s;
		}

		// The grandstand south of the start line, its people facing the course, and the crowd's
		// noise and camera flashes, which swell when a boat passes its trigger.
		static void Audience() {
			GameObject stand = Shape(At("AudienceGroup", -30, Land, -130));
			stand.transform.rotation = Quaternion.Euler(0, 180, 0);
			Add<AudienceGroup>(stand, g => {
				g.audience = new[] { Spectator(0), Spectator(1), Spectator(2), Spectator(3) };
				g.anzahl = 20; g.distance = 1.2f; g.tollerance = 0.2f; g.tolleranceScale = 0.1f; g.billboardQuota = 0.3f;
			});
			Add<ModelTreppe>(Shape(At("Treppe", -42, 0, -138)), t => { t.anzahl = 10; t.width = 24; t.height = 0.3f; t.length = 0.5f; });

			GameObject noise = At("AudienceController", 15, 0, -80);
			Box(noise, new Vector3(4, 10, 80), true);
			Add<AudioSource>(noise);
			GameObject[] flashes = new GameObject[3];
			for (int i = 0; i < flashes.Length; i++) {
				flashes[i] = At("Fotoblitz" + i, -50 - 5 * i, 2, -50, noise);
				Add<Light>(flashes[i]);
				flashes[i].SetActive(false);
			}
			Add<AudienceController>(noise, a => { a.fotoblitz = flashes; a.durationSoundStart = 1; a.durationSoundActive = 3; a.durationSoundStop = 2; });
		}

		// On the south straight, in the order the boats meet them: crowd (x = 15), torches (30), switch
		// (40..60), fire ring (75); the treasure box on the north straight, which the intro's 20 s race
		// does not reach; rocks that destroy a boat beyond the east curve's outer border.
		static void OnTheCourse() {
			GameObject torches = At("FackelController", 30, 0, -80);
			Box(torches, new Vector3(4, 10, 80), true);
			Add<FackelController>(torches, f => {
				Children(f, "fackel1", "fackel2", "fackel3");
				f.fackel1.transform.localPosition = new Vector3(0, 2, 40);
				f.fackel2.transform.localPosition = new Vector3(0, 2, -40);
				f.fackel3.transform.localPosition = new Vector3(-4, 2, -40);
				foreach (GameObject g in new[] { f.fackel1, f.fackel2, f.fackel3 }) { Add<ParticleSystem>(g); Add<AudioSource>(g); }
				f.durationBurnStart = 0.5f; f.durationBurnActive = 2; f.durationBurnStop = 1.5f;
			});

			GameObject off = At("SwitchObject1", 50, 3, -125), on = At("SwitchObject2", 50, 3, -125);
			Add<Light>(on);
			GameObject sw = At("Switch", 50, 0, -80);
			Box(sw, new Vector3(20, 10, 80), true);
			Add<Switch>(sw, s => { s.switchNr = 1; s.gameObject1 = off; s.gameObject2 = on; });

			GameObject ring = At("FeuerringController", 75, 0, -80);
			Box(ring, new Vector3(4, 10, 80), true);
			Add<ParticleSystem>(ring);
			Add<AudioSource>(ring);
			Add<FeuerringController>(ring, f => { f.durationBurnStart = 0.5f; f.durationBurnActive = 2; f.durationBurnStop = 1.5f; });

			GameObject box = At("TreasureBox", 0, 0.5f, 80);
			Add<MeshRenderer>(box);
			Box(box, new Vector3(4, 4, 16), true);
			Add<TreasureBox>(box);

			// 20 m beyond the outer border (radius 120 round (125, 0)), where a boat goes that misses the turn.
			GameObject rocks = At("Rocks", 250, 0, -80);
			Box(rocks, new Vector3(10, 10, 60), true);
			Shape(rocks).GetComponent<MeshFilter>().mesh = Block(new Vector3(5, 2, 30), -6);
			Add<MeshDistort>(rocks);
			Add<DestroyByContact>(rocks);
		}

		/// <summary>A plain block, x and z half sizes, from y = top down to y = bottom; 8 vertices, 12 triangles.</summary>
		static Mesh Block(Vector3 half, float bottom) {
			Mesh m = new Mesh { name = "mesh" };
			Vector3[] v = new Vector3[8];
			for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 4) == 0 ? bottom : half.y, (i & 2) == 0 ? -half.z : half.z);
			m.vertices = v;
			m.triangles = new[] { 0, 1, 3, 0, 3, 2, 4, 6, 7, 4, 7, 5, 0, 4, 5, 0, 5, 1, 2, 3, 7, 2, 7, 6, 0, 2, 6, 0, 6, 4, 1, 5, 7, 1, 7, 3 };
			m.RecalculateNormals();
			return m;
		}

		static GameObject Buoy(int type) {
			GameObject b = Prefab("Boje" + type);
			Add<MeshRenderer>(b);
			if (type == 1) {
				GameObject flash = Obj("flash", null, b, new Vector3(0, 1.5f, 0));
				Add<MeshRenderer>(flash);
				Add<BojeFlashController>(b, c => c.flash = flash);
			} else if (type == 2) {
				LineRenderer laser = Add<LineRenderer>(b);
				laser.SetVertexCount(2);
				laser.SetPosition(1, new Vector3(0, 30, 0));
				Add<BojeLaserController>(b);
			}
			return b;
		}

		// The buoys along the borders, from the list in Assets/Data/bojen.txt.
		static void Buoys() {
			GameObject g = At("TerrainBojen", 0, 0, 0);
			Add<TerrainBojen>(g, t => {
				t.boje1 = Buoy(1); t.boje2 = Buoy(2); t.boje3 = Buoy(3); t.boje4 = Buoy(4); t.boje5 = Buoy(5); t.boje6 = Buoy(6);
				t.bojen = Text("bojen.txt");
			});
			Add<TerrainController>(g, t => { t.modul = "oval"; t.eingang = 1; t.ausgang = 1; });
		}

		static void Sights() {
			GameObject whale = At("Whale", 0, -0.5f, 0);
			Add<Rigidbody>(whale, r => r.useGravity = false);
			Add<Animation>(whale).clip = new AnimationClip { name = "dive", length = 3 };
			Add<MeshRenderer>(whale);
			Add<WhaleController>(whale, w => { w.area = new Vector2(100, 30); w.speed = 3; });

			Add<BirdsSoundController>(Add<AudioSource>(At("Birds", -100, 10, 140)).gameObject, b => {
				b.maxDistance = 200; b.soundPeriodeMin = 3; b.soundPeriodeMax = 8; b.soundDoubleMin = 0.2f; b.soundDoubleMax = 0.5f;
				b.soundPitchMin = 0.8f; b.soundPitchMax = 1.2f; b.soundDoubleRandom = 0.5f;
			});
			Add<FlashController>(At("Lightning", 400, 0, 300), f => {
				f.size = 0.5f; f.pos1 = new Vector3(400, 120, 300); f.pos2 = new Vector3(400, 0, 300); f.timePauseMax = 6;
			});
			Add<LandingSpotSynchronizer>(At("LandingSpot", 0, 0, 0));
			GameObject sign = At("LevelSign", 10, Land, -140);
			Add<MeshRenderer>(sign);
			Add<PositionByLevel>(sign);
			GameObject video = At("VideoWall", 0, 10, -160);
			Add<MeshRenderer>(video);
			Add<VideoEntertainment>(video);
			GameObject car = At("Car", -400, Land, 600);
			Add<Rigidbody>(car, r => r.useGravity = false);
			Add<MeshRenderer>(car);
			Add<CarController>(car, c => { c.speed = new Vector3(15, 0, 0); c.position = new Vector3(-400, Land, 600); c.controlX = 1; c.triggerX = -200; });
			Add<CaptureScreenshot>(At("CaptureScreenshot", 0, 0, 0));
			FloatingBoat();
		}

		// A boat moored on the water inside the oval; BoatFloat moves its master's pose onto its hull.
		static void FloatingBoat() {
			GameObject master = At("BoatFloating", -60, 0, 25);
			master.transform.rotation = Quaternion.Euler(0, 30, 0);
			GameObject hull = At("Hull", 0, 0.3f, 0, master);
			Add<Rigidbody>(hull);
			Box(hull, new Vector3(2, 2, 6.5f), false);
			Add<BoatFloat>(hull, b => {
				b.boatMaster = master;
				Children(b, "boatModel", "waterFlat", "foamEngine", "foamFloor");
				Add<MeshRenderer>(b.boatModel);
				Add<ParticleSystem>(b.foamEngine);
				Add<ParticleSystem>(b.foamFloor);
			});
		}
	}
}
