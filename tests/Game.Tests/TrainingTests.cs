using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The training modes on track 1 and the tutorial on track 0, from the first start's training choice.
	public class TrainingTests : ServedGame {
		static bool Drawn(string kind, string text) { return GUI.Screen.Any(d => d.kind == kind && d.text == text); }
		static BoatController[] Boats() { return Engine.Objects.Select(g => g.GetComponent<BoatController>()).Where(b => b != null).ToArray(); }
		// The lesson text that the tutorial shows (its tutorialText placeholders are named after their index), or -1.
		static int Lesson() {
			Drawn d = GUI.Screen.FirstOrDefault(x => x.kind == "Label" && x.text.StartsWith("tutorialText["));
			return d == null ? -1 : int.Parse(d.text.Substring(13).TrimEnd(']'));
		}
		static void AssertTrainingEndScreen() {
			foreach (string bar in new[] { "Track 1", "Prize Money", "Track Record", "Highscore", "Level Step" }) Assert.True(Drawn("Label", bar), bar);
			Assert.True(Drawn("Button", "Back"));
		}

		[Fact]
		public void EachTrainingModeRacesItsBoatsToTheTrainingEndScreenAndBackToTheChoice() {
			game.Start();
			Do("run 28");
			// The workshop's values of the player's boat, so that "equal boats" differs from the level 1 test race.
			new UserProfile(0).SaveConfiguration(new[] { 0f, 0f, 0f, 0f, 0.5f });
			// The mode cards: test race in the middle; demonstration to its left, equal boats and free practice to its right.
			string[][] pick = { new[] { "click 80 580" }, new string[0], new[] { "click 1200 580" }, new[] { "click 1200 580", "run 1", "click 1200 580" } };
			for (int mode = 0; mode < 4; mode++) {
				Do("click 1200 300", "run 1", "button Select", "run 1");
				Do(pick[mode]);
				Do("run 1", "button Select", "run 14");
				GameController gc = Controller();
				BoatController[] boats = Boats();
				Assert.Equal(mode == 1 || mode == 2 ? 2 : 1, boats.Length);
				BoatController player = boats.First(b => b.boatId == gc.boatPlayer);
				Assert.Equal(mode == 0 ? 4 : 2, player.boatMode);
				if (boats.Length == 2) {
					float stabilisation = boats.First(b => b != player).configuration[6];
					if (mode == 1) Assert.Equal(0f, stabilisation);
					else Assert.True(stabilisation > 0.4f, "the trainer's boat has the player's stabilisation");
				}
				if (mode == 3) {
					// Free practice starts when the player crosses the start line.
					Assert.Equal(1, gc.rennenStatus);
					for (int k = 0; k < 100 && gc.rennenStatus < 2; k++) Do("hold LeftControl", "run 0.1");
				}
				Driver d = new Driver(game);
				for (int k = 0; k < 40 && gc.boatStatus[gc.boatPlayer] != 3; k++) {
					if (mode == 0) Do("run 10"); else d.Drive(10);
				}
				Assert.True(gc.boatStatus[gc.boatPlayer] == 3, "mode " + mode + " status " + gc.boatStatus[gc.boatPlayer] + " at " + gc.BoatPositionCounter(gc.boatPlayer));
				Do("run 5", "button Menu", "run 3");
				AssertTrainingEndScreen();
				Do("button Back", "run 1");
				Assert.True(Drawn("Label", "Practice"));
				Assert.True(Drawn("Label", "Track 0"));
			}
			NoException();
		}

		[Fact]
		public void TutorialTakesNameAndControlsRestartsAfterLeavingTheCourseAndFinishingSetsTheFlag() {
			game.Start();
			Do("run 28", "button Select", "run 14");
			// Lesson 1: name and country.
			Assert.Equal(19, Lesson());
			Assert.Contains(GUI.Screen, d => d.kind == "TextField" && d.text.TrimEnd('|') == "Guest");
			Do("click 542 320", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "type Tester", "click 770 320", "type de", "button Continue", "run 1");
			UserProfile profile = new UserProfile(0);
			Assert.Equal("Tester", profile.name);
			Assert.Equal("de", profile.country);
			// Lesson 2: the controls; without a controller plugged in its button is a plain box.
			Assert.Equal(18, Lesson());
			Assert.True(Drawn("Box", "Controller"));
			Do("button Keyboard", "run 1");
			Assert.Equal(0, Lesson());
			Assert.True(Drawn("Texture", "keyboardMotor"));

			// Full throttle straight on leaves the course at the first bend: disqualified, restart, lesson 3 again.
			GameController gc = Controller();
			Assert.Equal(0, gc.boatPlayer);
			// The tutorial races the player and the coach only.
			Assert.Equal(2, gc.rennenRanking.Length);
			Do("hold LeftControl");
			for (int k = 0; k < 60 && gc.rennenStatus != 5; k++) Do("run 1");
			Do("release LeftControl", "run 4");
			Assert.Contains(Engine.Objects, g => g.name == "textInfo" && g.GetComponent<GUIText>().text == "Boat Player disqualified");
			Do("button Restart", "run 1");
			Assert.Equal(20, Lesson());
			Do("run 12");
			Assert.Equal(0, Lesson());

			// The lessons follow the player's checkpoints; the coach (boat 1) waits ahead of the player.
			List<int> lessons = new List<int>();
			HashSet<int> coach = new HashSet<int>();
			int behind = 0;
			bool paused = false;
			Driver d = new Driver(game);
			for (int t = 0; t < 400 && gc.rennenStatus != 3; t++) {
				d.Drive(1);
				int lesson = Lesson();
				if (lesson >= 0 && (lessons.Count == 0 || lessons[lessons.Count - 1] != lesson)) lessons.Add(lesson);
				coach.Add(gc.boatStatus[1]);
				if (gc.boatStatus[1] == 2 || gc.boatStatus[1] == 9) behind = System.Math.Max(behind, gc.BoatPositionCounter(0) - gc.BoatPositionCounter(1));
				// The pause lesson (its keyboard text) goes on after a pause and a continue.
				if (lesson == 12 && !paused) { Do("key p", "run 1", "key p"); paused = true; }
			}
			Assert.Equal(new[] { 0, 4, 8, 9, 10, 11, 12, 16, 17 }, lessons);
			// The coach waited (anchored, 9) and sailed on (2), never more than a checkpoint behind the player.
			Assert.Contains(9, coach);
			Assert.InRange(behind, 0, 1);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialFinished", 0));
			Do("run 5", "button Menu", "run 3");
			foreach (string bar in new[] { "Track 0", "Prize Money", "Level Step" }) Assert.True(Drawn("Label", bar), bar);
			Do("button Back", "run 1");
			Assert.True(Drawn("Label", "Practice"));
			NoException();
		}
	}
}
