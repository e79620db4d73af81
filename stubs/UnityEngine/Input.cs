// Plain stand-in for the Unity engine's Input (set by the console host), KeyCode, touches and
// PlayerPrefs kept in a file in the host's data folder. Written for this project; not the engine's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public enum KeyCode {
		None = 0, Backspace = 8, Return = 13, Pause = 19, Escape = 27,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftShift = 304, RightControl, LeftControl, RightAlt, LeftAlt
	}
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		internal static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		internal static readonly HashSet<string> pressed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		internal static bool mouseDown;
		internal static List<string> joysticks = new List<string>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;

		internal static void Reset() { held.Clear(); pressed.Clear(); axes.Clear(); joysticks.Clear(); mouseDown = false; touches = new Touch[0]; acceleration = Vector3.zero; }
		internal static void EndFrame() {
			foreach (string k in pressed) held.Remove(k);
			pressed.Clear(); mouseDown = false;
			// A reported touch is held still from the next frame on; an ended one is gone.
			touches = touches.Where(t => t.phase != TouchPhase.Ended).Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
		}

		/// <summary>Host: holds a key (a KeyCode name, a key name such as "p", or "joystick button N") for one frame or until released.</summary>
		public static void Press(string key, bool once) { held.Add(key); if (once) pressed.Add(key); }
		public static void Release(string key) { held.Remove(key); }
		/// <summary>Host: sets an axis by the name the game asks for ("Axis1", "Key X", ...); "acceleration.x" (.y, .z) tilts the device.</summary>
		public static void SetAxis(string name, float value) {
			switch (name.ToLowerInvariant()) {
			case "acceleration.x": acceleration.x = value; break;
			case "acceleration.y": acceleration.y = value; break;
			case "acceleration.z": acceleration.z = value; break;
			default: axes[name] = value; break;
			}
		}
		public static void PlugJoystick(string name) { joysticks.Add(name); }
		/// <summary>Host: puts a finger down (Began) or moves it (Moved) to a point measured from the screen's bottom left.</summary>
		public static void Finger(int id, Vector2 position) {
			int i = Array.FindIndex(touches, t => t.fingerId == id);
			if (i < 0) touches = touches.Append(new Touch { fingerId = id, position = position, phase = TouchPhase.Began }).ToArray();
			else { touches[i].position = position; if (touches[i].phase != TouchPhase.Began) touches[i].phase = TouchPhase.Moved; }
		}
		/// <summary>Host: lifts a finger; it is reported Ended for one frame.</summary>
		public static void Lift(int id) {
			int i = Array.FindIndex(touches, t => t.fingerId == id);
			if (i >= 0) touches[i].phase = TouchPhase.Ended;
		}

		static string KeyName(KeyCode k) {
			if (k >= KeyCode.A && k <= KeyCode.Z) return k.ToString().ToLowerInvariant();
			return k.ToString();
		}
		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()) || held.Contains(KeyName(key)); }
		public static bool GetKey(string name) {
			if (held.Contains(name)) return true;
			return Enum.TryParse(name, true, out KeyCode k) && held.Contains(k.ToString());
		}
		public static bool GetButton(string name) { return held.Contains(name); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static string[] GetJoystickNames() { return joysticks.ToArray(); }
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static string File_ { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(File_)) foreach (string line in File.ReadAllLines(File_)) {
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string v = Uri.UnescapeDataString(p[2]);
					values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
						: p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
				return values;
			}
		}
		static void Save() {
			Directory.CreateDirectory(Engine.DataPath);
			File.WriteAllLines(File_, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		internal static void Reload() { values = null; }

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
	}
}
