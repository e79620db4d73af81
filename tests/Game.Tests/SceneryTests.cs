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
