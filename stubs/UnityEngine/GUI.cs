// Plain stand-in for the Unity engine's immediate-mode GUI: events, groups, scroll views,
// buttons, text fields, sliders; the Repaint pass records what is drawn (the host's "screen").
// Written for this project; nothing is drawn and CalcSize is a plain estimate from the font size.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine {

	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, Repaint = 7 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, LowerLeft = 6 }

	public class Event {
		public EventType type;
		public Vector2 mousePosition;
		public KeyCode keyCode;
		internal char character;
		internal Event() { }
		/// <summary>
		/// Here isKey is true only for KeyDown, since this enum has no key-up type; in Unity it is
		/// true for both key-down and key-up events.
		/// </summary>
		public bool isKey { get { return type == EventType.KeyDown; } }
		/// <summary>
		/// Outside a GUI pass this stub leaves a Repaint event in current, where Unity gives null
		/// outside OnGUI.
		/// </summary>
		public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
	}

	public class GUIContent {
		internal string text;
		public GUIContent(string text) { this.text = text; }
	}
	public class RectOffset {
		public int top, bottom;
		internal RectOffset() { }
	}
	public class GUIStyle {
		public int fontSize;
		public float fixedWidth, fixedHeight;
		public TextAnchor alignment;
		public RectOffset overflow = new RectOffset();
		internal string name = "";
		internal GUIStyle() { }

		float LineHeight { get { return (fontSize > 0 ? fontSize : 12) * 1.2f; } }
		static string Plain(string t) { return Regex.Replace(t ?? "", "<[^>]+>", ""); }
		public Vector2 CalcSize(GUIContent content) {
			float w = 0;
			string[] lines = Plain(content.text).Split('\n');
			foreach (string l in lines) w = Math.Max(w, l.Length * (fontSize > 0 ? fontSize : 12) * 0.55f);
			return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : lines.Length * LineHeight);
		}
		public float CalcHeight(GUIContent content, float width) {
			if (fixedHeight > 0) return fixedHeight;
			float n = 0;
			foreach (string l in Plain(content.text).Split('\n'))
				n += Math.Max(1, (float)Math.Ceiling(l.Length * (fontSize > 0 ? fontSize : 12) * 0.55f / Math.Max(width, 1)));
			return n * LineHeight;
		}
	}
	public class GUISkin : Object {
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle(),
			horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
		internal GUISkin() { }
	}

	/// <summary>One thing drawn in the Repaint pass, in screen coordinates.</summary>
	public class Drawn {
		public string kind, text;
		public Rect rect;
		public override string ToString() {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} [{1:0},{2:0},{3:0},{4:0}] {5}", kind, rect.x, rect.y, rect.width, rect.height, text);
		}
	}

	public static class GUI {
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();
		public static List<Drawn> Screen = new List<Drawn>();
		static List<Drawn> recording = new List<Drawn>();
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static readonly Stack<Rect> clips = new Stack<Rect>();
		static Vector2 offset;
		static Rect clip;
		static string nextName, focusName;
		static Rect? focusRect;
		static Vector2 mouse, downAt;
		static readonly Queue<Event> events = new Queue<Event>();

		internal static void Reset() { Screen.Clear(); events.Clear(); focusName = null; focusRect = null; color = Color.white; }

		/// <summary>Host: a click at screen position (x, y): mouse down now, mouse up in the next frame.</summary>
		public static void MouseDown(float x, float y) {
			mouse = downAt = new Vector2(x, y);
			Input.mouseDown = true;
			events.Enqueue(new Event { type = EventType.MouseDown });
		}
		public static void MouseUp() { events.Enqueue(new Event { type = EventType.MouseUp }); }
		public static void Key(KeyCode key, char character) { events.Enqueue(new Event { type = EventType.KeyDown, keyCode = key, character = character }); }

		internal static void Frame() {
			int n = events.Count;
			for (int i = 0; i < n; i++) Pass(events.Dequeue(), false);
			Pass(new Event { type = EventType.Repaint }, true);
			Screen = recording;
		}

		static void Pass(Event e, bool repaint) {
			if (repaint) recording = new List<Drawn>();
			Event.current = e;
			offsets.Clear(); clips.Clear();
			offset = Vector2.zero;
			clip = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
			color = Color.white;
			e.mousePosition = mouse;
			Engine.Broadcast("OnGUI");
			Event.current = new Event { type = EventType.Repaint, mousePosition = mouse };
		}

		static Rect ToScreen(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }
		static bool Visible(Rect s) { return s.x < clip.xMax && s.xMax > clip.x && s.y < clip.yMax && s.yMax > clip.y; }
		static bool Hit(Rect s, Vector2 p) { return s.Contains(p) && clip.Contains(p); }
		static bool Same(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		static void Record(string kind, Rect r, string text) {
			Rect s = ToScreen(r);
			if (Event.current.type == EventType.Repaint && Visible(s)) recording.Add(new Drawn { kind = kind, rect = s, text = text ?? "" });
		}
		static void Push(Vector2 move, Rect newClip) {
			offsets.Push(offset); clips.Push(clip);
			offset += move;
			clip = new Rect(Math.Max(clip.x, newClip.x), Math.Max(clip.y, newClip.y), 0, 0) {
				width = Math.Max(0, Math.Min(clip.xMax, newClip.xMax) - Math.Max(clip.x, newClip.x)),
				height = Math.Max(0, Math.Min(clip.yMax, newClip.yMax) - Math.Max(clip.y, newClip.y)) };
			Event.current.mousePosition = mouse - offset;
		}
		static void Pop() {
			if (offsets.Count == 0) return;
			offset = offsets.Pop(); clip = clips.Pop();
			Event.current.mousePosition = mouse - offset;
		}

		public static void BeginGroup(Rect position) { Push(new Vector2(position.x, position.y), ToScreen(position)); }
		public static void EndGroup() { Pop(); }
		/// <summary>
		/// The scroll position is returned unchanged and viewRect is ignored, so there are no
		/// scrollbars and input never scrolls; Unity's BeginScrollView returns the position the
		/// user scrolled to.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			Rect s = ToScreen(position);
			Push(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y), s);
			return scrollPosition;
		}
		public static void EndScrollView() { Pop(); }

		static string Name(Texture t) { return t == null ? "" : t.name; }
		static bool Clicked(Rect r) {
			Rect s = ToScreen(r);
			return Event.current.type == EventType.MouseUp && Hit(s, mouse) && Hit(s, downAt);
		}
		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
		/// <summary>
		/// The style argument is ignored here, as in the Box and Label overloads, where Unity draws
		/// the control with that style.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) {
			nextName = null;
			Record("Button", position, text);
			return Clicked(position);
		}
		public static bool Button(Rect position, Texture image) { return Button(position, image, skin.button); }
		public static bool Button(Rect position, Texture image, GUIStyle style) {
			nextName = null;
			Record("Button", position, Name(image));
			return Clicked(position);
		}
		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, Name(image)); }

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focusName = name; focusRect = null; }

		public static string TextField(Rect position, string text, int maxLength) { return Field(position, text, maxLength, null); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Field(position, password, maxLength, maskChar); }
		static string Field(Rect position, string text, int maxLength, char? mask) {
			string name = nextName; nextName = null;
			Rect s = ToScreen(position);
			Event e = Event.current;
			if (e.type == EventType.MouseDown && Hit(s, mouse)) { focusRect = s; focusName = name; }
			bool focused = (name != null && name == focusName) || (focusRect.HasValue && Same(focusRect.Value, s));
			text = text ?? "";
			if (focused && e.type == EventType.KeyDown) {
				if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (e.character >= ' ' && (maxLength <= 0 || text.Length < maxLength)) text += e.character;
			}
			Record("TextField", position, (mask.HasValue ? new string(mask.Value, text.Length) : text) + (focused ? "|" : ""));
			return text;
		}

		/// <summary>
		/// The value moves only on a mouse-down inside the slider, and dragging does not change it,
		/// unlike a Unity slider.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			nextName = null;
			Rect s = ToScreen(position);
			if (Event.current.type == EventType.MouseDown && Hit(s, mouse) && s.width > 0)
				value = leftValue + (mouse.x - s.x) / s.width * (rightValue - leftValue);
			Record("Slider", position, value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
			return value;
		}
	}
}
