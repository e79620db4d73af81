using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The scenery of the race scenes as the host builds it (Host/Scenery.cs), in the intro scene.
	public class SceneryTests {
		readonly Host.Game game = Fresh.Game();

		public SceneryTests() {
			game.Start();
			Engine.Run(3);
		}

		static Mesh Mesh(string name) { return Engine.Objects.First(g => g.name == name).GetComponent<MeshFilter>().mesh; }

		static void Counts(string name, int vertices, int triangles) {
			Mesh m = Mesh(name);
			Assert.Equal((vertices, triangles), (m.vertices.Length, m.triangles.Length / 3));
		}

		[Fact]
		public void CanalAndBillboardMeshesHaveTheCountsTheirParametersGive() {
			// 10 segments: 11 rings of 15 vertices + 2 for the slope, 28 + 4 triangles a segment.
			Counts("KanalGerade", 11 * 17, 10 * 32);
			// Along each ring, slope points too, v climbs from 0 to 1 at the ring's one u; the cut end ring's u is shifted by height.
			Vector2[] uv = Mesh("KanalGerade").uv;
			for (int ring = 0; ring < 11; ring++)
				for (int i = 1; i < 17; i++) {
					Assert.True(uv[ring * 17 + i].y >= uv[ring * 17 + i - 1].y, "ring " + ring + " vertex " + i);
					if (ring < 10) Assert.Equal(uv[ring * 17].x, uv[ring * 17 + i].x);
				}
			// 8: entry, straight, 6 arc and end rings of 15 vertices, 28 triangles between two.
			Counts("KanalKurve", 9 * 15, 8 * 28);
			// A T junction of 6 steps: 2 corners of 9 rings of 8 vertices (8 strips of 14 triangles), 2 end caps of 2 rings (1 strip).
			Counts("KanalKreuzung", 2 * 9 * 8 + 2 * 2 * 8, 2 * 8 * 14 + 2 * 14);
			Counts("KanalWand", 3 * 17, 3 * 12);
			// The dome's own 40 x 20: 4 quarters of 13 rings of 11 vertices, 12 strips of 10 quads.
			Counts("Kugelhalle", 4 * 13 * 11, 4 * 12 * 10 * 2);
			// Density map in four grey bands (0, .25, .5, .75) of 8 x 32 pixels: grey sum 384.
			// Trees: 384 x 0.003 x (10 m)^2 = 115.2 -> 115; bushes: 384 x 0.021 x (5 m)^2 = 201.6 -> 201. Two quads each.
			Counts("BillboardTrees", 115 * 8, 115 * 4);
			Counts("BillboardBushes", 201 * 8, 201 * 4);
			Counts("BillboardGroup", 20 * 8, 20 * 4);
			Counts("BillboardLine", 10 * 4, 10 * 2);
			Counts("BillboardCows", 8 * 4, 8 * 2);
			// Trees stand on the terrain's flat land, 1 m above the water.
			Assert.All(Mesh("BillboardTrees").vertices.Where((v, i) => i % 4 < 2), v => Assert.Equal(1f, v.y, 3));
		}

		[Fact]
		public void CowsWithoutATerrainAndACurveOfThreeSegmentsAreBuilt() {
			GameObject cows = new GameObject("Cows");
			cows.AddComponent<MeshFilter>();
			cows.AddComponent<BillboardCows>().anzahl = 2;
			GameObject curve = new GameObject("Curve");
			curve.AddComponent<MeshFilter>();
			MeshCollider collider = curve.AddComponent<MeshCollider>();
			ModelKanalKurve k = curve.AddComponent<ModelKanalKurve>();
			k.anzahl = 3; k.length1 = 20; k.length2 = 20; k.height = 5; k.width = 20; k.radius = 30;
			Engine.Run(0.02f);
			Assert.Equal(2 * 4, cows.GetComponent<MeshFilter>().mesh.vertices.Length);
			// The collider: entry, straight and end profiles of 4 vertices, two walls of 2 triangles between two.
			Assert.Equal((3 * 4, 2 * 4), (collider.sharedMesh.vertices.Length, collider.sharedMesh.triangles.Length / 3));
		}

		[Fact]
		public void BuoyListSkipsBrokenLinesAndReadsDecimalPointsOnACommaCulture() {
			TerrainBojen t = new GameObject("Buoys").AddComponent<TerrainBojen>();
			t.boje3 = new GameObject("Boje3");
			t.bojen = new TextAsset { text = "x\nboje(3,7\nboje(3,1.5,-2.5)\nboje(3,4.5,-3.5\n" };
			Fresh.OnCommaDecimals(() => Engine.Run(0.02f));
			Vector3[] placed = Engine.Objects.Where(g => g.transform.parent == t.transform).Select(g => g.transform.position).ToArray();
			Assert.Equal(new[] { new Vector3(1.5f, 0, -2.5f) }, placed);
		}

		[Fact]
		public void LightningRunsFromItsStartPointDownToItsEndPoint() {
			LineRenderer line = Engine.Objects.First(g => g.name == "Lightning").GetComponent<LineRenderer>();
			// Until the first flash the line holds no points.
			for (int i = 0; i < 500 && line.positions[0].y == 0; i++) Engine.Run(0.02f);
			// The zigzag's offsets stay under a metre from the start point's x and z (400, 300).
			Assert.All(line.positions, p => Assert.True(Mathf.Abs(p.x - 400) < 1 && Mathf.Abs(p.z - 300) < 1, p.ToString()));
			Assert.Equal(120f, line.positions[0].y, 3);
			Assert.Equal(0f, line.positions[11].y, 3);
		}

		[Fact]
		public void TestContextShiftsTheTreesUnderTheTestHeight() {
			List<string> log = new List<string>();
			Engine.LogHandler = log.Add;
			try { game.Command("context Terrain \"Test Context\"", TextWriter.Null); }
			finally { Engine.LogHandler = System.Console.WriteLine; }
			// Of the terrain's 24 trees the even ones stand 1 m above the water, under the water line + 2 m; the odd ones 4 m above it.
			TreeInstance[] trees = GameObject.FindWithTag("Terrain").GetComponent<Terrain>().terrainData.treeInstances;
			Assert.Equal(Enumerable.Range(0, 24).Select(i => i % 4 + (i % 2 == 0 ? 4 : 0)), trees.Select(t => t.prototypeIndex));
			Assert.Equal(new[] { "Anzahl Bäume: 24", "Anzahl Bäume unter Testhöhe: 12" }, log);
		}
	}
}
