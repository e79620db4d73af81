using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The network game between two hosts: a second host process finds the test's game at the master
	// server, joins its lobby, both chat, both get ready and the race starts on both.
	public class NetworkTests {
		[Fact]
		public void SecondHostJoinsChatsAndStartsTheRace() {
			List<string> log = new List<string>(), lines = new List<string>();
			Action<string> console = UnityEngine.Engine.LogHandler;
			GameServer.Server server = GameServer.Server.Start();
			Process other = null;
			try {
				UnityEngine.Engine.LogHandler = l => { lock (log) log.Add(l); };
				Host.Game game = new Host.Game(Fresh.Engine(), server.Url);
				game.Start();
				string Run(params string[] commands) { StringWriter o = new StringWriter(); foreach (string c in commands) game.Command(c, o); return o.ToString(); }
				bool Logged(string text) { lock (log) return log.Contains(text); }

				// The second host: commands on its standard input, each batch ended by a mark that it answers as unknown.
				other = Process.Start(new ProcessStartInfo("dotnet") {
					ArgumentList = { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--data", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), "--server", server.Url },
					RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
				other.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
				other.BeginOutputReadLine();
				int marks = 0;
				Func<string> Send(params string[] commands) {
					string mark = "mark" + ++marks;
					int from;
					lock (lines) from = lines.Count;
					foreach (string c in commands.Append(mark)) other.StandardInput.WriteLine(c);
					return () => {
						for (int i = 0; i < 3000; i++, Thread.Sleep(20)) lock (lines) {
							int end = lines.IndexOf("unknown command: " + mark);
							if (end >= 0) return string.Join("\n", lines.Skip(from).Take(end - from));
						}
						throw new TimeoutException("the second host did not answer " + mark);
					};
				}
				string Other(params string[] commands) { return Send(commands)(); }
				bool Said(string text) { lock (lines) return lines.Contains(text); }

				// Host 1 opens a game: the server card, a track, a level, the lobby; it registers at the master server.
				Run("run 30", "button Home", "run 1", "button Multiplayer", "run 1", "button Open", "run 1", "button Select", "run 1", "button Select", "run 1");
				for (int i = 0; i < 100 && !Logged("Server registrated Event: 1 players"); i++, Thread.Sleep(50)) Run("run 0.1");
				Assert.True(Logged("Server registrated Event: 1 players"));

				// Host 2 lists it and joins.
				Other("run 30", "button Home", "run 1", "button Multiplayer", "run 1");
				string list = "";
				for (int i = 0; i < 50 && !list.Contains("Box [1142,560,186,46] Join"); i++, Thread.Sleep(100)) list = Other("run 0.2", "screen");
				Assert.Contains("Label [1142,114,855,74] Track 1", list);
				Other("click 1200 300", "run 0.5", "button Join", "run 0.2");
				for (int i = 0; i < 3; i++) { Run("run 0.3"); Other("run 0.3"); }
				Assert.True(Said("Network: aufgenommen auf Platz 1"));
				NetworkController network = GameObject.FindWithTag("NetworkController").GetComponent<NetworkController>();
				Assert.Equal(2, network.networkMembers);

				// A chat line from each side shows on both.
				Other("click 400 580", "type hello from two", "key Return", "run 0.2");
				Run("type hi from one", "key Return", "run 0.3");
				Other("run 0.3");
				Run("run 0.3");
				foreach (string screen in new[] { Run("screen"), Other("screen") }) {
					Assert.Contains("hello from two", screen);
					Assert.Contains("hi from one", screen);
				}

				// Both ready: the race scene loads on both with both players' boats and the computer boats, then starts.
				Run("button Ready");
				Other("button Ready", "run 0.2");
				for (int i = 0; i < 40 && !(Logged("Network Game Start Ready") && Said("Network Game Start Ready")); i++) {
					Func<string> wait = Send("run 1");
					Run("run 1");
					wait();
				}
				Assert.True(Logged("Network Game Start Ready") && Said("Network Game Start Ready"));
				Assert.Equal(7, UnityEngine.Engine.Objects.Count(g => g.GetComponent<BoatController>() != null));
				Assert.Equal(7, Other("objects").Split('\n').Count(l => l.StartsWith("Boat [")));
				Other("run 3");
				Assert.DoesNotContain(log.Concat(lines), l => l.Contains("Exception: "));
			} finally {
				if (other != null) { other.StandardInput.WriteLine("quit"); if (!other.WaitForExit(5000)) other.Kill(); }
				UnityEngine.Engine.LogHandler = console;
				UnityEngine.Engine.Reset();
				server.Dispose();
			}
		}
	}
}
