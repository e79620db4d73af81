/*
 * Drives the served game through its host's commands and frame runs, and checks races by their
 * state and the player's money. Each test starts the game and walks the menu with Do and its timed
 * runs. It then reads the first GameController's race and boat statuses, the player's profile and
 * the drawn GUI. The run lengths place each command at a fixed point in the scenes' timing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// Boats driven by their own BoatController and Autopilot on the course, a race from the menu.
	public class RaceTests : ServedGame {
		/// <summary>
		/// Only boats that have a parent count. The intro test pairs boats by index, so it relies
		/// on Engine.Objects keeping the same order between two calls.
		/// </summary>
		static Transform[] Boats() { return Engine.Objects.Where(g => g.name == "Boat" && g.transform.parent != null).Select(g => g.transform).ToArray(); }

		[Fact]
		public void IntroBoatsFloatAtTheWaterLevelAndFollowTheCourse() {
			game.Start();
			// 11 s after the start the intro race shows its five boats. 8 s later each must have
			// gained more than 20 in x while staying between 0 and 1.2 high.
			Engine.Run(11);
			Vector3[] before = Boats().Select(b => b.position).ToArray();
			Assert.Equal(5, before.Length);
			Engine.Run(8);
			Transform[] after = Boats();
			for (int i = 0; i < 5; i++) {
				Assert.InRange(after[i].position.y, 0f, 1.2f);
				Assert.True(after[i].position.x - before[i].x > 20, "boat " + i + " moved along the south straight");
			}
			NoException();
		}

		[Fact]
		public void CoopRaceFromTheMenuEndsOnTheRaceEndScreenWithTheFinishBonus() {
			game.Start();
			// The click at 80, 580 picks the card left of the middle, the one whose text says the
			// trainer drives the player's boat.
			Do("run 28", "button Home", "run 1", "button Race", "run 1", "button Select", "run 1", "click 80 580", "run 1");
			Assert.Contains(GUI.Screen, d => d.text == "trainer drives your boat");
			Do("button Select", "run 60");
			GameController gc = Controller();
			Assert.Equal(2, gc.rennenStatus);
			// 60 s after the start, each of the seven boats has passed more than 10 position
			// counts, so the player's boat moves without input as well.
			Assert.All(Enumerable.Range(0, 7), i => Assert.True(gc.BoatPositionCounter(i) > 10));
			// Read before the finish so that the difference shows only this race's finish bonus of
			// 10.
			int money = new UserProfile(0).money;
			Do("run 140");
			Assert.All(gc.boatStatus, s => Assert.Equal(3, s));
			UserProfile player = new UserProfile(0);
			Assert.Equal(money + 10, player.money);
			// With the trainer driving, no track time is saved for track 1; the league race below
			// saves one of over 100.
			Assert.Equal(0f, player.LoadTrackTime(1));
			Do("button Menu", "run 3");
			Assert.Contains(GUI.Screen, d => d.kind == "Label" && d.text == "Prize Money");
			Assert.Contains(GUI.Screen, d => d.kind == "Label" && d.text == player.money.ToString());
		}
	

		[Fact]
		public void LeagueRaceAtLevelOneDrivenByThePlayerPaysThePrizeAndSavesTheHighscores() {
			game.Start();
			Do("run 28", "button Home", "run 1", "button Race", "run 1", "button Select", "run 1", "button Select", "run 1");
			// A slower switch to the cockpit than the scene's, set before the start lights.
			GameObject.FindWithTag("MainCamera").GetComponent<CameraController>().switchtime = 2;
			Do("run 4");
			// The read-outs show from the start lights on; the camera has reached the cockpit a few seconds later.
			Assert.DoesNotContain(Engine.Objects, g => g.name == "textSpeed");
			GameController gc = Controller();
			Driver d = new Driver(game);
			d.Drive(5);
			Assert.Contains(Engine.Objects, g => g.name == "textSpeed");
			Assert.InRange(Vector3.Distance(GameObject.FindWithTag("MainCamera").transform.position, GameObject.FindWithTag("Player").transform.position), 0, 3);
			NoException();
			// Up to 30 drives of 10 s each, stopping as soon as the player's boat reaches status
			// 3.
			for (int k = 0; k < 30 && gc.boatStatus[0] != 3; k++) d.Drive(10);
			Assert.Equal(3, gc.boatStatus[0]);
			Variables v = Engine.Objects.Select(g => g.GetComponent<Variables>()).First(x => x != null);
			int money = new UserProfile(0).money;
			Do("run 10", "button Menu", "run 15");
			UserProfile player = new UserProfile(0);
			// The money after the end screen is the old money plus the finish bonus of 10, the
			// level 1 prize for the finishing place and the own-highscore prize.
			Assert.Equal(money + 10 + v.LevelSiegpraemie(1, gc.rennenErgebnis) + v.LevelHighscorepraemieOwn(1, true), player.money);
			Assert.Contains(GUI.Screen, x => x.kind == "Label" && x.text == v.LevelSiegpraemie(1, gc.rennenErgebnis).ToString());
			Assert.True(player.LoadTrackTime(1) > 100);
			Assert.StartsWith("<lap0><0>", PlayerPrefs.GetString("Highscore1", ""));
			// Asks the server for track 1's online records; finding lap 2 there shows that the
			// race was uploaded.
			string online = new System.Net.Http.HttpClient().PostAsync(server.Url + "onlinehighscoreload",
				new System.Net.Http.FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("Track", "1") })).Result.Content.ReadAsStringAsync().Result;
			Assert.Contains("<lap2>", online);
			// The next race on the track compares with both records: the online one (top line) and the local one.
			Do("button Back", "run 1", "button Race", "run 1", "button Select", "run 1", "button Select", "run 1");
			new Driver(game).Drive(10);
			string[] records = Engine.Objects.First(g => g.name == "textHighscore").GetComponent<GUIText>().text.Split('\n');
			Assert.All(records, r => Assert.NotEqual("-", r));
		}
	

		[Fact]
		public void LevelTwoRaceWithoutLicenceWaitsOnTheLicenceScreenAndTakesTheEntryFee() {
			// A profile that has reached level 2 and earned money, saved through the game's own profile code.
			UserProfile up = new UserProfile(1);
			up.SaveLevel(2, 0);
			up.SaveMoney(1000);
			game.Start();
			Do("run 28", "button Home", "run 1", "button Race", "run 1", "button Select", "run 1");
			Variables v = Engine.Objects.Select(g => g.GetComponent<Variables>()).First(x => x != null);
			Assert.Equal(0, v.gameLicense);
			Do("button Select", "run 5");
			Assert.Contains(GUI.Screen, d => d.kind == "Button" && d.text == "Shop");
			Assert.Equal("Intro", Application.loadedLevelName);
			Do("run 50");
			Assert.Equal("Main", Application.loadedLevelName);
			Do("run 10");
			// The level 2 entry fee comes off the 1000 saved earlier, and no licence is granted.
			Assert.Equal(1000 - v.LevelStartgebuehr(2), new UserProfile(0).money);
			Assert.Equal(0, PlayerPrefs.GetInt("LeagueLicense", 0));
		}
	}
}
