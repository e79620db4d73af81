/*
 * Each test starts from a fresh game, instantiates a track prefab from the host's scenes and reads
 * the slot arrays its StreckenController parsed on start. The first test instantiates track 5
 * while comma decimals are in force and checks sample entries of the course and checkpoint tables.
 * The second test puts a small autopilot script into track 1's shared prefab just for the
 * instantiation, then restores it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// StreckenController's two parsers, on the course files as the host's track prefabs hold them.
	public class CourseTests {
		public CourseTests() { Fresh.Game(); }

		static StreckenController Track(int nr) {
			return ((GameObject)Object.Instantiate(Host.Scenes.P("Strecke" + nr))).GetComponent<StreckenController>();
		}

		[Fact]
		public void ParsersReadTheCourseFiles() {
			// The files write decimals with a point, whatever the device's culture.
			StreckenController s = null;
			Fresh.OnCommaDecimals(() => s = Track(5));
			Assert.Equal(65, s.dotMakro.Length);
			Assert.Equal(0, s.dotMakro[0]);
			Assert.Equal(new Vector2(0, -72), s.dotLeft[0]);
			Assert.Equal(new Vector2(0, -88), s.dotRight[0]);
			Assert.Equal(4, s.dotMakro[3]);
			Assert.Equal(35f, s.dotLeft[3].x);
			Assert.Equal(1, s.dotMakro[64]);
			Assert.Equal(0f, s.dotLeft[64].x);

			Assert.Equal(41, s.checkDots);
			Assert.Equal(0, s.checkMakro[0]);
			Assert.Equal(1, s.checkMakro[1]);
			Assert.Equal(2, s.checkMakro[4]);
			Assert.Equal(2, s.checkBorderMax);
			Assert.Equal(new Vector2(0, -40), s.checkLeft[0]);
			Assert.Equal(new Vector2(0, -120), s.checkRight[0]);
		}

		[Fact]
		public void AutopilotParserGivesIfThreeSlotsAndJumpsToTheLabelSlot() {
			GameObject prefab = Host.Scenes.P("Strecke1");
			StreckenController p = prefab.GetComponent<StreckenController>();
			TextAsset keep = p.autopilot;
			p.autopilot = new TextAsset { text = "dot(1,2,3,4)\nloop:\nspeed limit(20)\nif (1,1,2,2) (3,3,4,4) goto loop\ngoto loop\ngoto nowhere\n" };
			StreckenController s = Track(1);
			p.autopilot = keep;
			// The label takes no slot and names slot 1. The if fills slots 2 to 4: two code-2
			// slots with its point pairs, then a code-1 jump to 1. "goto loop" also jumps to 1,
			// and the unknown label "nowhere" jumps to 0.
			Assert.Equal(new[] { 0, 4, 2, 2, 1, 1, 1 }, s.dotMakro);
			Assert.Equal(20f, s.dotLeft[1].x);
			Assert.Equal(new Vector2(1, 1), s.dotLeft[2]);
			Assert.Equal(new Vector2(4, 4), s.dotRight[3]);
			Assert.Equal(1f, s.dotLeft[4].x);
			Assert.Equal(1f, s.dotLeft[5].x);
			Assert.Equal(0f, s.dotLeft[6].x);
		}
	}
}
