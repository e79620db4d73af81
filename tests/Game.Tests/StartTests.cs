/*
 * Starts a fresh game for each test and checks, at fixed points of run time, the logo animation,
 * the intro scene and its label, and the menu that follows. It also checks that Escape or a tap
 * ends the intro at once.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The start-up logo, the intro race, the menu it hands over to.
	public class StartTests {
		readonly Host.Game game = Fresh.Game();

		static bool Drawn(string kind, string text) { return GUI.Screen.Any(d => d.kind == kind && d.text == text); }
		/// <summary>
		/// Returns null when no object has the component, which the tests use to tell that the
		/// intro has ended.
		/// </summary>
		static T Find<T>() where T : Component { return Engine.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null); }

		[Fact]
		public void FirstStartPlaysLogoAndIntroThenOffersTheTutorialAndTheMainMenu() {
			game.Start();
			Engine.Run(0.1f);
			Assert.Equal("WS net", Engine.Objects.First(g => g.name == "Logo").GetComponent<Animation>().playing);
			Engine.Run(3);
			Assert.Equal("Intro", Application.loadedLevelName);
			Engine.Run(14);
			Assert.True(Drawn("Label", "Version 1.10"));
			Engine.Run(8);
			// About 25 s after the start the intro controller is gone and the menu shows track 0.
			Assert.Null(Find<IntroController>());
			Assert.Equal(1, Find<Variables>().gameMode);
			Assert.True(Drawn("Label", "Track 0"));
			game.Command("button Home", TextWriter.Null);
			Engine.Run(0.5f);
			foreach (string tile in new[] { "Practice", "Race", "Multiplayer" }) Assert.True(Drawn("Button", tile), tile);
			Assert.True(Drawn("Button", "iconInfo"));
		}

		[Fact]
		public void EscapeEndsTheIntroAtOnce() {
			game.Start();
			Engine.Run(5);
			Assert.NotNull(Find<IntroController>());
			game.Command("key Escape", TextWriter.Null);
			Engine.Run(0.1f);
			Assert.Null(Find<IntroController>());
			Assert.NotNull(Find<MainMenu>());
		}

		[Fact]
		public void ATapEndsTheIntro() {
			game.Start();
			Engine.Run(5);
			// Finger 0 touches at 640, 360 and lifts before any frame runs.
			game.Command("finger down 0 640 360", TextWriter.Null);
			game.Command("finger lift 0", TextWriter.Null);
			Engine.Run(0.1f);
			Assert.Null(Find<IntroController>());
			Assert.NotNull(Find<MainMenu>());
		}
	}
}
