// Helpers the host builds its scenes and prefabs with, in place of the Unity editor's inspector:
// objects with tags and children, components with the values that the scene would hold, and blank
// placeholder art named after its field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host {
	static class Build {
		public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "data");

		public static GameObject Obj(string name, string tag = null, GameObject parent = null, Vector3? at = null) {
			GameObject g = new GameObject(name);
			if (tag != null) g.tag = tag;
			if (parent != null) g.transform.parent = parent.transform;
			if (at.HasValue) g.transform.localPosition = at.Value;
			return g;
		}

		public static GameObject Prefab(string name, string tag = null) { return Engine.Prefab(Obj(name, tag)); }

		/// <summary>Adds a component with Unity's serialized defaults filled in, then sets the values given.</summary>
		public static T Add<T>(GameObject g, Action<T> set = null) where T : Component {
			T c = g.AddComponent<T>();
			Defaults(c);
			set?.Invoke(c);
			return c;
		}

		static readonly Type[] assets = { typeof(Texture), typeof(AudioClip), typeof(Material), typeof(GUISkin), typeof(TextAsset), typeof(AnimationClip), typeof(Mesh) };
		static bool IsAsset(Type t) { return Array.Exists(assets, a => a.IsAssignableFrom(t)); }

		/// <summary>What Unity's serializer gives a script's public fields: "" strings, empty arrays,
		/// new GUIStyles and serializable classes, and here a blank placeholder for each asset field.</summary>
		public static void Defaults(object c) {
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsInitOnly || f.IsNotSerialized) continue;
				object v = f.GetValue(c);
				Type t = f.FieldType;
				if (t == typeof(string)) { if (v == null) f.SetValue(c, ""); }
				else if (t == typeof(GUIStyle)) { if (v == null) f.SetValue(c, new GUIStyle { name = f.Name }); }
				else if (IsAsset(t)) { if (v == null) f.SetValue(c, Asset(t, f.Name)); }
				else if (t.IsArray && t.GetArrayRank() == 1) {
					Array a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
					if (IsAsset(t.GetElementType()))
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Asset(t.GetElementType(), f.Name + "[" + i + "]"), i);
					if (t.GetElementType() == typeof(string))
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue("", i);
					f.SetValue(c, a);
				}
			}
		}

		/// <summary>Sizes an asset array field and fills it with placeholders.</summary>
		public static void Sized(object c, string field, int size) {
			FieldInfo f = c.GetType().GetField(field);
			Array a = Array.CreateInstance(f.FieldType.GetElementType(), size);
			for (int i = 0; i < size; i++) a.SetValue(Asset(f.FieldType.GetElementType(), field + "[" + i + "]"), i);
			f.SetValue(c, a);
		}

		public static object Asset(Type t, string name) {
			if (t == typeof(Texture) || t == typeof(Texture2D)) return Blank(name, 64, 64, Color.gray);
			if (t == typeof(GUISkin)) {
				GUISkin s = new GUISkin { name = name, customStyles = new GUIStyle[3] };
				for (int i = 0; i < 3; i++) s.customStyles[i] = new GUIStyle { name = name + ".customStyles[" + i + "]" };
				return s;
			}
			if (t == typeof(TextAsset)) return new TextAsset { name = name, text = name };
			Object o = (Object)Activator.CreateInstance(t);
			o.name = name;
			return o;
		}

		public static Texture2D Blank(string name, int w, int h, Color c) {
			Texture2D t = new Texture2D(w, h) { name = name };
			for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) t.SetPixel(x, y, c);
			return t;
		}

		/// <summary>A TextAsset from a file of Assets/Data (copied beside the host).</summary>
		public static TextAsset Text(string file) {
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(Path.Combine(DataFolder, file)) };
		}

		/// <summary>For each named GameObject field of c that is empty: a child object of that name.</summary>
		public static void Children(Component c, params string[] fields) {
			foreach (string n in fields) {
				FieldInfo f = c.GetType().GetField(n);
				if (f.FieldType == typeof(GameObject)) f.SetValue(c, Obj(n, null, c.gameObject));
				else if (f.FieldType == typeof(Transform)) f.SetValue(c, Obj(n, null, c.gameObject).transform);
				else {
					GameObject g = Obj(n, null, c.gameObject);
					f.SetValue(c, g.AddComponent(f.FieldType.Name));
				}
			}
		}

		public static BoxCollider Box(GameObject g, Vector3 size, bool trigger, Vector3 center = default(Vector3)) {
			return Add<BoxCollider>(g, b => { b.size = size; b.isTrigger = trigger; b.center = center; });
		}
	}
}
