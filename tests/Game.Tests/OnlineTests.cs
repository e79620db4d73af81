using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The online calls of the menu (version, player id, results, ad request, rating message)
	// and the highscores screen, on the stand-in server and without one.
	public class OnlineTests : System.IDisposable {
		GameServer.Server server;
		Host.Game game;

		public void Dispose() { server?.Dispose(); }

		string Do(params string[] commands) {
			StringWriter output = new StringWriter();
			foreach (string c in commands) game.Command(c, output);
			return output.ToString();
		}

		static bool Shown(string kind, string text) { return GUI.Screen.Any(d => d.kind == kind && d.text == text); }
		void Click(Drawn d) { Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", d.rect.x + d.rect.width / 2, d.rect.y + d.rect.height / 2)); }
		static Variables Vars() { return Engine.Objects.Select(g => g.GetComponent<Variables>()).First(v => v != null); }
		static string Time(float t) { return Mathf.Floor(t / 60).ToString("00") + ":" + (t - Mathf.Floor(t / 60) * 60).ToString("00.0"); }

		// The labels of the highscore page in the middle of the screen, below the header: its entries, then title, description, count.
		static string[] Page() {
			return GUI.Screen.Where(d => d.kind == "Label" && d.rect.x >= 194 && d.rect.x < 1086 && d.rect.y >= 90).Select(d => d.text).ToArray();
		}

		// The arrow key (axis "Key X") to the next page on the right.
		void Right() { Do("axis \"Key X\" 1", "run 0.1", "axis \"Key X\" 0", "run 0.5"); }

		// Main menu -> Race -> Select (track 1) -> Select (level 1), driven to the finish, back to the main menu.
		void LeagueRace() {
			Do("button Race", "run 1", "button Select", "run 1", "button Select", "run 12");
			GameController gc = Engine.Objects.Select(g => g.GetComponent<GameController>()).First(c => c != null);
			Driver d = new Driver(game);
			for (int k = 0; k < 30 && gc.boatStatus[0] != 3; k++) d.Drive(10);
			Assert.Equal(3, gc.boatStatus[0]);
			Do("run 10", "button Menu", "run 15", "button Back", "run 1");
		}

		[Fact]
		public void HighscoresScreenShowsTheServersRankingAndTrackRecordsAndTheLocalRecords() {
			server = GameServer.Server.Start();
			server.AddAd("rating", 468, 60);
			game = Fresh.Game(server);
			game.Start();
			Do("run 28");
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerId1", 0));
			Assert.True(Shown("Label", "Track 0"));

			// The tutorial left at once ends on the training end screen, which shows the server's ad;
			// the rating ad opens the rating message (screen 34), which the server keeps.
			Do("button Select", "run 8", "key Escape", "run 1", "button Menu", "run 3");
			Click(GUI.Screen.Last(d => d.kind == "Texture" && d.text == server.Url + "adimage?Nr=1"));
			Do("run 0.5");
			Assert.True(Shown("Label", "Rating"));
			Click(GUI.Screen.Last(d => d.kind == "TextField"));
			Do("type Nemo", "button Send", "run 1");
			Assert.Equal(new[] { "1: AppStore Rating: Nemo" }, server.Messages());
			Assert.True(Shown("Label", "Your free bonus will be send to you when your rating has been confirmed."));
			Do("button Home", "run 1");
			Assert.True(Vars().online);
			Assert.True(Shown("Label", "online"));

			LeagueRace();
			// A second profile, named Nemo and activated, gets its player id from the server, then races too.
			Do("button iconPeople", "run 1", "button iconPeopleAdd", "run 1", "click 1200 300", "run 1", "button Edit", "run 1");
			Click(GUI.Screen.First(d => d.kind == "TextField" && d.text.StartsWith("Guest")));
			Do("key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "type Nemo", "button Activate", "run 1");
			Assert.Equal(2, PlayerPrefs.GetInt("PlayerId2", 0));
			Do("button Back", "run 1", "button Home", "run 1");
			LeagueRace();

			float guest = new UserProfile(1).LoadTrackTime(1), nemo = new UserProfile(2).LoadTrackTime(1);
			Assert.True(guest > 100 && nemo > 100);
			string[] byTime = guest < nemo ? new[] { "Guest", "Nemo" } : new[] { "Nemo", "Guest" };
			float best = Mathf.Min(guest, nemo);

			Do("button iconHighscore", "run 1");
			string[] page = Page();
			Assert.Equal(new[] { "1.", byTime[0], "Level 1", "1 highscore", Time(best), "2.", byTime[1], "Level 1", "1 highscore", Time(Mathf.Max(guest, nemo)),
				"World Ranking", "best drivers by sum of personal highscores", "2 drivers" }, page);

			Right();
			page = Page();
			Assert.Equal(new[] { "Track 1", byTime[0], "Level 1", Time(best), "World Track Records", "best race time ever of each track", "1 tracks" }, page);

			Right();
			page = Page();
			Assert.Equal("Local Track Records", page[page.Length - 3]);
			Assert.Equal("16 tracks", page[page.Length - 1]);
			Assert.Equal(new[] { "Track 1", byTime[0], "Level 1", Time(PlayerPrefs.GetFloat("HighscoreTime1", 0)), "Track 3" }, page.Take(5));
			Assert.Equal(best, PlayerPrefs.GetFloat("HighscoreTime1", 0), 2);
		}

		[Fact]
		public void WithoutAServerEveryCallFailsAndTheMenuGoesOnOffline() {
			game = Fresh.Game();
			game.Start();
			Do("run 28");
			// The version check failed at once: the version screen went on to the tutorial choice; no player id.
			Assert.True(Shown("Label", "Track 0"));
			Assert.False(Vars().online);
			Assert.Equal(0, PlayerPrefs.GetInt("PlayerId1", 0));
			Do("button Home", "run 1");
			Assert.True(Shown("Button", "Multiplayer"));
			Assert.False(Shown("Label", "online"));

			// A race offline: the record load, sum and result calls fail; the race end pays and the record is kept locally.
			LeagueRace();
			Assert.False(Vars().online);
			float time = PlayerPrefs.GetFloat("HighscoreTime1", 0);
			Assert.True(time > 100);
			Do("button iconHighscore", "run 1");
			Assert.Equal(new[] { "Network Error, please check your network connection.", "World Ranking", "best drivers by sum of personal highscores", "" }, Page());
			Right();
			Assert.Equal(new[] { "Network Error, please check your network connection.", "World Track Records", "best race time ever of each track", "" }, Page());
			Right();
			string[] page = Page();
			Assert.Equal(new[] { "Track 1", "Guest", "Level 1", Time(time), "Track 3", "Track 16" }, page.Take(6));
			Assert.Equal(new[] { "Local Track Records", "best local race time of each track", "16 tracks" }, page.Skip(page.Length - 3));
			Assert.Equal(0, PlayerPrefs.GetInt("PlayerId1", 0));
		}
	}
}
