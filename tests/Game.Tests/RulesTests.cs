using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
	// The game's own rules that need no frame loop: level prizes and steps, the profile's hash check.
	public class RulesTests {
		public RulesTests() { Fresh.Engine(); }

		[Fact]
		public void LevelPrizesAndStepTracksFollowTheTables() {
			Variables v = new GameObject("Variables").AddComponent<Variables>();
			Assert.Equal(0, v.LevelStartgebuehr(0));
			Assert.Equal(100, v.LevelStartgebuehr(3));
			Assert.Equal(0, v.LevelSiegpraemie(0, 1));
			Assert.Equal(300, v.LevelSiegpraemie(2, 1));
			Assert.Equal(100, v.LevelSiegpraemie(2, 3));
			Assert.Equal(0, v.LevelSiegpraemie(2, 4));
			Assert.Equal(0, v.LevelHighscorepraemieOwn(4, false));
			Assert.Equal(70, v.LevelHighscorepraemieOwn(4, true));
			Assert.Equal(8, v.LevelStepStrecke(2, 3));
			Assert.Equal(0, v.LevelStepStrecke(11, 0));
			Assert.Equal(150, v.LevelSteppraemie(2, 3, 8, 1));
			Assert.Equal(0, v.LevelSteppraemie(2, 3, 7, 1));
			Assert.Equal(0, v.LevelSteppraemie(2, 3, 8, 2));
		}

		[Fact]
		public void ProfileKeepsSavedMoneyAndResetsTamperedMoney() {
			UserProfile up = new UserProfile(1);
			up.SaveLevel(3, 2);
			up.SaveMoney(500);
			Assert.Equal(500, new UserProfile(1).money);
			Assert.Equal(3, new UserProfile(1).level);

			PlayerPrefs.SetInt("PlayerMoney1", 99999);
			UserProfile tampered = new UserProfile(1);
			Assert.Equal(0, tampered.money);
			Assert.Equal(1, tampered.level);
			Assert.Equal(-1, PlayerPrefs.GetInt("PlayerMoney1", -1));
		}

		[Fact]
		public void TamperedDayBonusIsResetOnceWithTheResetValues() {
			Bonus saved = new Bonus(false);
			saved.SetBonus(3);
			saved.SaveBonus();
			PlayerPrefs.SetInt("Bonus", 0);
			List<string> log = new List<string>();
			Engine.LogHandler = log.Add;
			try {
				Assert.True(new Bonus(true).CheckBonus(3));
				Assert.True(new Bonus(true).CheckBonus(15));
			} finally { Engine.LogHandler = System.Console.WriteLine; }
			Assert.Equal(new[] { "Reset Bonus" }, log);
		}
	}

	static class Fresh {
		// Runs work as on a device whose culture writes decimals with a comma and groups thousands with a point.
		public static void OnCommaDecimals(System.Action work) {
			CultureInfo keep = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = ".";
			CultureInfo.CurrentCulture = comma;
			try { work(); } finally { CultureInfo.CurrentCulture = keep; }
		}

		// A new engine with an empty data folder (PlayerPrefs, persistentDataPath).
		public static string Engine() {
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			UnityEngine.Engine.Reset();
			UnityEngine.Engine.DataPath = dir;
			UnityEngine.Engine.GameAssembly = typeof(Variables).Assembly;
			PlayerPrefs.Reload();
			return dir;
		}

		// The host's game on a new data folder (or on dir, as a restart), its scenes registered;
		// without a server its URL is not served.
		public static Host.Game Game(GameServer.Server server = null, string dir = null) {
			return new Host.Game(dir ?? Engine(), server == null ? "http://127.0.0.1:9/" : server.Url);
		}
	}

	// A test's game served by its own stand-in server, which the test closes.
	public abstract class ServedGame : System.IDisposable {
		protected readonly GameServer.Server server = GameServer.Server.Start();
		protected Host.Game game;

		// What the game logs, an exception trace among it.
		protected readonly List<string> log = new List<string>();

		protected ServedGame() { game = Fresh.Game(server); Engine.LogHandler = log.Add; }
		public void Dispose() { Engine.LogHandler = System.Console.WriteLine; server.Dispose(); }
		protected void NoException() { Assert.DoesNotContain(log, l => l.Contains("Exception: ")); }

		protected void Do(params string[] commands) { foreach (string c in commands) game.Command(c, TextWriter.Null); }
		internal static GameController Controller() { return Engine.Objects.Select(g => g.GetComponent<GameController>()).First(c => c != null); }
	}
}
