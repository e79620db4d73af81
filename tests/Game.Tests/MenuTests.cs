using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The profiles and the workshop, driven like the console: from the intro to the main menu, then the icons.
	public class MenuTests {
		Host.Game game;

		string Do(params string[] commands) {
			StringWriter output = new StringWriter();
			foreach (string c in commands) game.Command(c, output);
			return output.ToString();
		}

		string[] Screen() { return Do("screen").Split('\n'); }

		// Clicks the middle of the drawn item of that kind whose text starts with text (the last one, or number nth).
		void ClickOn(string kind, string text, int nth = -1) {
			string[] found = Screen().Where(l => l.StartsWith(kind + " [") && l.Substring(l.IndexOf(']') + 2).StartsWith(text)).ToArray();
			string line = found[nth < 0 ? found.Length - 1 : nth];
			float[] r = Regex.Match(line, @"\[(.*?)\]").Groups[1].Value.Split(',').Select(float.Parse).ToArray();
			Do("click " + (r[0] + r[2] / 2) + " " + (r[1] + r[3] / 2), "run 0.5");
		}

		void ToMainMenu() {
			game.Start();
			Do("run 28", "button Home", "run 1");
		}

		[Fact]
		public void ProfileIsAddedEditedActivatedAndDeleted() {
			game = Fresh.Game();
			ToMainMenu();
			Do("button iconPeople", "run 1", "button iconPeopleAdd", "run 1");
			Assert.Equal(2, PlayerPrefs.GetInt("PlayerProfiles", 1));

			Do("click 1200 300", "run 1", "button Edit", "run 1");
			ClickOn("TextField", "Guest");
			Do("key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "type Captain Nemo of the Nautilus");
			ClickOn("TextField", "");
			Do("type de", "button farbpunkt[2]", "run 0.5", "button Activate", "run 0.5");
			UserProfile two = new UserProfile(2);
			Assert.Equal("Captain Nemo of the Naut", two.name);
			Assert.Equal("de", two.country);
			Assert.Equal(new NationFlag().FlagIndex("de"), two.flag);
			Assert.Equal(2, two.textureIndex);
			Assert.Equal(Color.green, two.color);
			Assert.Equal(2, PlayerPrefs.GetInt("PlayerProfile", 1));
			string[] page = Screen();
			Assert.Contains(page, l => l.StartsWith("Texture") && l.EndsWith("flagIcon[" + two.flag + "]"));
			Assert.Contains(page, l => l.StartsWith("Label") && l.Contains("Captain Nemo of the ..") && !l.Contains("Naut"));

			// Delete profile 1: profile 2 moves down to 1 and stays the active one.
			Do("button Back", "run 1", "click 100 300", "run 1", "button Edit", "run 0.5", "button Delete", "run 0.5");
			Assert.Contains(Screen(), l => l.EndsWith("Do you like to delete this profile?"));
			Do("button Delete", "run 1");
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerProfiles", 1));
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerProfile", 1));
			Assert.Equal("Captain Nemo of the Naut", new UserProfile(1).name);
			Assert.Equal(2, new UserProfile(1).textureIndex);
			Assert.Equal("", PlayerPrefs.GetString("PlayerName2", ""));

			// Delete the active profile 1: the added profile moves down to 1 and becomes the active one.
			Do("button iconPeopleAdd", "run 1", "button Edit", "run 1", "button Delete", "run 0.5", "button Delete", "run 1");
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerProfile", 1));
			Assert.Equal("Guest", new UserProfile(1).name);
		}

		[Fact]
		public void UpgradePaidWithMoneyIsSavedAndKeptOverARestart() {
			string dir = Fresh.Engine();
			new UserProfile(1).SaveMoney(2500);
			game = Fresh.Game(dir: dir);
			ToMainMenu();
			Do("button iconWerkstatt", "run 1");
			Assert.Contains(Screen(), l => l.EndsWith("upgrade to Stage 2 of 10:"));
			Do("button Upgrade", "run 1");
			Assert.Equal(1500, new UserProfile(1).money);
			Do("button Upgrade", "run 1");
			// Stage 4 costs 2000, more than is left, and there is no freebie: no Upgrade button.
			Assert.Contains("no button Upgrade", Do("button Upgrade", "run 1"));

			UserProfile one = new UserProfile(1);
			Assert.Equal(0, one.money);
			one.LoadBoatLevels(5);
			Assert.Equal(new[] { 3, 1, 1, 1, 1 }, one.levelBoat);
			one.LoadConfiguration(5, 1);
			Assert.Equal(2f / 9, one.configuration[0], 4);

			game = Fresh.Game(dir: dir);
			ToMainMenu();
			Do("button iconWerkstatt", "run 1");
			string[] cards = Screen();
			Assert.Contains(cards, l => l.EndsWith("Stage 3"));
			Assert.Contains(cards, l => l.EndsWith("upgrade to Stage 4 of 10:"));

			// The balance: a slider moved up takes its share from the others; Equal and Default as the code sets them.
			Do("click 100 300", "run 1", "button Edit", "run 1");
			Assert.Contains(Screen(), l => l.EndsWith("4% upgraded"));
			ClickOn("Slider", "", 1);
			Assert.Equal(new[] { "0", "22", "0", "0", "0" }, Sliders());
			Do("button Equal", "run 0.5");
			Assert.Equal(new[] { "4", "4", "4", "4", "4" }, Sliders());
			Do("button Default", "run 0.5");
			Assert.Equal(new[] { "22", "0", "0", "0", "0" }, Sliders());
		}

		string[] Sliders() {
			return Screen().Where(l => l.StartsWith("Slider")).Select(l => l.Substring(l.IndexOf(']') + 2).Trim()).ToArray();
		}
	}
}
