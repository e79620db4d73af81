/*
 * Checks the settings screens by driving a fresh game from its menu with host commands. It then
 * reads PlayerPrefs, the saved prefs file, the quality level, the screen size and the server.
 * Sliders and cards are hit by clicks computed from the rects of drawn labels and controls, so the
 * helpers depend on the GUI's draw order.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The settings screens, driven through the host's commands from the first start's menu.
	public class SettingsTests {
		readonly StringWriter output = new StringWriter();

		void Run(Host.Game game, params string[] commands) {
			foreach (string c in commands) game.Command(c, output);
		}

		// Clicks the slider drawn after the label with this title, at this fraction of its length.
		void Slider(Host.Game game, string title, float at) {
			int label = GUI.Screen.FindIndex(d => d.kind == "Label" && d.text == title);
			// The slider taken is the first one drawn after that label, so the label and its
			// slider must keep their draw order.
			Drawn s = GUI.Screen.Skip(label).First(d => d.kind == "Slider");
			// Clicks at the slider's vertical middle, at the given fraction of its width; at 0.99
			// on a slider 400 wide at x 100, that is x 496.
			Run(game, "click " + (s.rect.x + at * s.rect.width) + " " + (s.rect.y + s.rect.height / 2), "run 0.1");
		}

		// Clicks the settings card with this title (a neighbour card turns the carousel to it).
		void Card(Host.Game game, string title) {
			Drawn l = GUI.Screen.Last(d => d.kind == "Label" && d.text == title);
			// Clicks 10 px inside the label's top-left corner; the half second lets the carousel
			// turn.
			Run(game, "click " + (l.rect.x + 10) + " " + (l.rect.y + 10), "run 0.5");
		}

		/// <summary>
		/// 28 s of runs take the first start to its menu before the settings icon is pressed.
		/// </summary>
		static Host.Game ToSettings(string server) {
			Host.Game game = new Host.Game(Fresh.Engine(), server);
			game.Start();
			game.Command("run 28", TextWriter.Null);
			game.Command("button iconSettings", TextWriter.Null);
			game.Command("run 0.5", TextWriter.Null);
			return game;
		}

		[Fact]
		public void GraphicsChangeIsSavedAndAppliedAfterTheQualityPrompt() {
			// Best takes the highest quality level; the first start has set level 1.
			Host.Game game = ToSettings("http://127.0.0.1:9/");
			Run(game, "button Edit", "run 0.5", "button Best", "run 0.1");
			Slider(game, "Resolution", 0.99f);
			Slider(game, "Details", 0.01f);
			Slider(game, "Quality Automatic", 0.01f);
			Assert.Equal(0, PlayerPrefs.GetInt("DetailsLevel", -1));
			Assert.Equal(0, PlayerPrefs.GetInt("QualityAutomatic", -1));
			// The sliders save their prefs at once, but the quality level stays at 1 until the
			// prompt is answered.
			Assert.Equal(1, QualitySettings.GetQualityLevel());

			Run(game, "button Back", "run 0.5");
			Assert.Contains(GUI.Screen, d => d.text == "Do you like to change Anti Aliasing level?");
			// The resolution slider, set near its end, has already applied a width of 1920.
			Assert.Equal(1920, Screen.width);
			Run(game, "button Change", "run 0.5");
			Assert.Equal(3, QualitySettings.GetQualityLevel());
			Assert.Contains(GUI.Screen, d => d.text == "Settings");

			// The prefs file stores each int as a tab-separated line of i, key and value.
			string prefs = File.ReadAllText(Path.Combine(Engine.DataPath, "PlayerPrefs.txt"));
			Assert.Contains("i\tDetailsLevel\t0", prefs);
			Assert.Contains("i\tQualityAutomatic\t0", prefs);
		}

		[Fact]
		public void ControllerCalibrationIsSavedLocallyAndOnlineAndReset() {
			using GameServer.Server server = GameServer.Server.Start();
			Host.Game game = ToSettings(server.Url);
			Run(game, "joystick Pad", "button iconSettings", "run 0.5");
			Card(game, "Sound");
			Card(game, "Controller");
			Run(game, "button Edit", "run 0.5");
			Assert.Contains(GUI.Screen, d => d.text == "not configured");

			Run(game, "button Configure", "run 0.2");
			// Each axis is pushed to one side and let back to 0. The order of the axes fills slots
			// 0 to 5, the buttons after them fill 11 to 16, and 6 to 10 stay empty.
			foreach (string a in new[] { "Axis1 -1", "Axis2 -1", "Axis4 1", "Axis5 1", "Axis6 -1", "Axis3 1" })
				Run(game, "axis " + a, "run 0.1", "axis " + a.Split(' ')[0] + " 0", "run 0.1");
			foreach (int b in new[] { 4, 5, 0, 1, 2, 3 })
				Run(game, "key Button" + b, "run 0.1");
			Run(game, "run 1");

			string layout = "<controller><0>Axis1</0><1>Axis2</1><2>Axis4</2><3>Axis5</3><4>Axis6</4><5>Axis3</5><6></6><7></7><8></8><9></9><10></10>"
				+ "<11>Button4</11><12>Button5</12><13>Button0</13><14>Button1</14><15>Button2</15><16>Button3</16></controller>";
			Assert.Contains(GUI.Screen, d => d.text == "manually configured");
			Assert.Equal("Pad", PlayerPrefs.GetString("ControllerName", ""));
			Assert.Equal(1, PlayerPrefs.GetInt("ControllerMode", 0));
			Assert.Equal(layout, PlayerPrefs.GetString("ControllerButtons", ""));
			// The online copy goes over real HTTP without waiting: give it up to 10 s of real time.
			string online = null;
			for (int i = 0; i < 200 && (online = server.ControllerLayout("Pad", Application.platform.ToString())) == null; i++)
				System.Threading.Thread.Sleep(50);
			Assert.Equal(layout, online);

			Run(game, "button Reset", "run 0.5");
			Assert.Contains(GUI.Screen, d => d.text == "not configured");
			// Reset deletes the name key, so the default comes back, and it empties the layout.
			Assert.Equal("xxx", PlayerPrefs.GetString("ControllerName", "xxx"));
			Assert.Equal("", PlayerPrefs.GetString("ControllerButtons", ""));
		}
	}
}
