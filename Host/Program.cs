// The console host: plays the Unity player's part. It builds the scenes and prefabs (Scenes.cs),
// starts the stand-in game server, runs the frame loop and reads typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace Host {
	public static class Program {
		public static int Main(string[] args) {
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			string data = "data", server = null, build = "";
			var ads = new System.Collections.Generic.List<string>();
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "--data") data = args[++i];
				else if (args[i] == "--server") server = args[++i];
				else if (args[i] == "--build") build = args[++i];
				else if (args[i] == "--ad") ads.Add(args[++i]);
			}
			GameServer.Server own = null;
			if (server == null) {
				own = GameServer.Server.Start(data);
				server = own.Url;
				// As the server's operator would: an ad by its click URL, in the banner size.
				foreach (string ad in ads) own.AddAd(ad, 468, 60);
				Console.WriteLine("Server: " + server);
			}
			Game game = new Game(data, server, build);
			game.Start();
			string line;
			while (!Application.quit && (line = Console.ReadLine()) != null) {
				if (!game.Command(line, Console.Out)) break;
			}
			own?.Dispose();
			return 0;
		}
	}

	/// <summary>One running game: the engine set up with this host's scenes, and the commands.</summary>
	public class Game {
		public readonly string ServerUrl;
		/// <summary>The build's Variables flags, as its inspector sets them: "paypal" (the order-form shop, no in-app billing), "admin", "demo".</summary>
		public readonly string[] Flags;

		public Game(string dataFolder, string serverUrl, string build = "") {
			ServerUrl = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
			Flags = build.Split(',');
			Engine.Reset();
			Engine.DataPath = dataFolder;
			MasterServer.url = ServerUrl + "masterserver/";
			Engine.GameAssembly = typeof(GameController).Assembly;
			PlayerPrefs.Reload();
			Scenes.Register(this);
		}

		public void Start() { Engine.LoadScene(Scenes.First); }

		public bool Command(string line, TextWriter output) {
			string[] w = Words(line);
			if (w.Length == 0) return true;
			switch (w[0]) {
			case "run": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "screen":
				foreach (Drawn d in GUI.Screen) output.WriteLine(d);
				// The GUIText lines that the scene shows over the 3D view (speed, time, ranking, messages).
				foreach (GameObject g in Engine.Objects) foreach (GUIText t in g.components.OfType<GUIText>()) if (t.enabled && t.text != "")
					output.WriteLine("GUIText " + g.name + " " + t.text.Replace("\n", " | "));
				break;
			case "click": Click(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); break;
			case "button":
				Drawn b = GUI.Screen.LastOrDefault(d => d.kind == "Button" && d.text == w[1])
					?? GUI.Screen.LastOrDefault(d => d.kind == "Button" && d.text.Contains(w[1]));
				if (b == null) output.WriteLine("no button " + w[1]);
				else Click(b.rect.x + b.rect.width / 2, b.rect.y + b.rect.height / 2);
				break;
			case "key":
				Input.Press(w[1], true);
				if (Enum.TryParse(w[1], true, out KeyCode k)) GUI.Key(k, '\0');
				Engine.Step();
				break;
			case "hold": Input.Press(w[1], false); break;
			case "release": Input.Release(w[1]); break;
			case "axis": Input.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
			case "joystick": Input.PlugJoystick(w[1]); break;
			case "finger":
				// finger down|move ID X Y (X, Y from the top left, as click takes them), finger lift ID: one frame.
				if (w[1] == "lift") Input.Lift(int.Parse(w[2]));
				else Input.Finger(int.Parse(w[2]), new Vector2(float.Parse(w[3], CultureInfo.InvariantCulture), Screen.height - float.Parse(w[4], CultureInfo.InvariantCulture)));
				Engine.Step();
				break;
			case "type":
				foreach (char c in line.Substring(line.IndexOf("type", StringComparison.Ordinal) + 4).TrimStart())
					GUI.Key(KeyCode.None, c);
				Engine.Step();
				break;
			case "objects": foreach (GameObject g in Engine.Objects) output.WriteLine(Describe(g)); break;
			case "context": Context(w[1], w[2], output); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + w[0]); break;
			}
			return true;
		}

		static void Click(float x, float y) {
			GUI.MouseDown(x, y);
			Engine.Step();
			GUI.MouseUp();
			Engine.Step();
		}

		static string Describe(GameObject g) {
			Vector3 p = g.transform.position;
			string s = string.Format(CultureInfo.InvariantCulture, "{0} [{1}] ({2:0.00}, {3:0.00}, {4:0.00}) {5}", g.name, g.tag, p.x, p.y, p.z,
				string.Join(",", g.components.Where(c => !(c is Transform)).Select(c => c.GetType().Name)));
			MeshFilter mf = g.GetComponent<MeshFilter>();
			if (mf != null) s += " vertices " + mf.mesh.vertices.Length + " triangles " + mf.mesh.triangles.Length / 3;
			MeshCollider mc = g.GetComponent<MeshCollider>();
			if (mc != null && mc.sharedMesh != null) s += " collider vertices " + mc.sharedMesh.vertices.Length + " triangles " + mc.sharedMesh.triangles.Length / 3;
			ParticleSystem ps = g.GetComponent<ParticleSystem>();
			if (ps != null) s += string.Format(CultureInfo.InvariantCulture, " particle size {0:0.00}", ps.startSize);
			LineRenderer line = g.GetComponent<LineRenderer>();
			if (line != null) s += line.enabled ? " line on" : " line off";
			return s;
		}

		static void Context(string objectName, string item, TextWriter output) {
			GameObject g = Engine.Objects.FirstOrDefault(o => o.name == objectName);
			if (g == null) { output.WriteLine("no object " + objectName); return; }
			foreach (Component c in g.components)
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.GetCustomAttribute<ContextMenu>()?.menuItem == item) { m.Invoke(c, null); return; }
			output.WriteLine("no context item " + item);
		}

		static string[] Words(string line) {
			// Words split at spaces; "quoted text" is one word.
			return System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)")
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
		}
	}
}
