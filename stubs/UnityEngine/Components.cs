// Plain stand-in for the Unity engine's rendering, audio, animation, particle, terrain and
// settings classes: they hold what the game sets and reads; nothing is drawn or played.
// Written for this project; not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Texture : Object {
		public int width = 64, height = 64;
		internal Texture() { }
		public static void SetGlobalAnisotropicFilteringLimits(int forcedMin, int globalMax) { }
	}
	public class Texture2D : Texture {
		internal Color[] pixels;
		internal Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		internal void SetPixel(int x, int y, Color c) { pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)] = c; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
	}
	public class TextAsset : Object {
		public string text = "";
		internal TextAsset() { }
	}
	public class AudioClip : Object { }
	public class AnimationClip : Object {
		internal float length = 1;
	}
	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Vector4 GetVector(string n) { return vectors.TryGetValue(n, out Vector4 v) ? v : new Vector4(0, 0, 0, 0); }
		public void SetVector(string n, Vector4 v) { vectors[n] = v; }
		public void SetColor(string n, Color c) { colors[n] = c; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer {
		internal Vector3[] positions = new Vector3[0];
		internal float startWidth, endWidth;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
	}
	public class MeshFilter : Component {
		Mesh _mesh;
		public Mesh mesh { get { return _mesh ?? (_mesh = new Mesh()); } set { _mesh = value; } }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public float[] layerCullDistances = new float[32];
		public CameraClearFlags clearFlags;
	}
	public enum CameraClearFlags { SolidColor = 2 }

	public class Light : Behaviour {
		public float intensity = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500;
		public int priority = 128;
		internal bool isPlaying { get; set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}
	public static class AudioListener {
		public static float volume = 1;
		public static bool pause;
		internal static void Reset() { volume = 1; pause = false; }
	}

	public class AnimationState {
		public float speed = 1;
		internal AnimationClip clip;
		internal AnimationState() { }
	}
	public class Animation : Behaviour {
		public AnimationClip clip;
		internal readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		internal string playing;
		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name) { playing = name; return true; }
		public void Stop() { playing = null; }
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public float emissionRate = 10, startSize = 1, startSpeed = 5;
		public void Clear() { }
	}
	public class ParticleEmitter : Component {
		public float minEmission, maxEmission;
		public Vector3 localVelocity;
		public void ClearParticles() { }
	}

	public class GUIText : Behaviour {
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
	}
	public class GUITexture : Behaviour {
		public Color color = Color.gray;
		public Rect pixelInset;
	}

	public struct TreeInstance {
		public Vector3 position;
		public int prototypeIndex;
	}
	public class TerrainData : Object {
		TreeInstance[] trees = new TreeInstance[0];
		internal TerrainData() { }
		/// <summary>Height of the flat surface above the terrain's origin, set by the host.</summary>
		internal float flatHeight;
		// As in Unity, the tree list is handed out and taken in as a copy.
		public TreeInstance[] treeInstances {
			get { return (TreeInstance[])trees.Clone(); }
			set { trees = (TreeInstance[])value.Clone(); }
		}
	}
	public class Terrain : Component {
		public TerrainData terrainData;
		/// <summary>The surface height under a point, from the terrain's origin; the stand-in's terrain is flat.</summary>
		public float SampleHeight(Vector3 worldPosition) { return terrainData != null ? terrainData.flatHeight : 0; }
	}

	public class LightmapData { internal LightmapData() { } }
	public static class LightmapSettings {
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
	public static class RenderSettings {
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}

	public enum AnisotropicFiltering { Disable = 0, ForceEnable = 2 }
	public static class QualitySettings {
		// The game's project has four levels, one per anti-aliasing step that the graphics menu
		// labels them with (off, 2x, 4x, 8x); the menu indexes those labels by the level.
		public static string[] names = { "AA off", "AA 2x", "AA 4x", "AA 8x" };
		static int level = 3;
		public static int pixelLightCount = 1, vSyncCount;
		public static AnisotropicFiltering anisotropicFiltering;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		internal static void Reset() { level = 3; pixelLightCount = 1; vSyncCount = 0; anisotropicFiltering = AnisotropicFiltering.Disable; }
	}

	public struct Resolution {
		public int width, height;
	}
	public static class Screen {
		public static int width = 1280, height = 720;
		public static bool showCursor = true;
		internal static bool fullScreen;
		public static int sleepTimeout;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static Resolution[] resolutions = {
			new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 },
			new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { width = 1280; height = 720; fullScreen = false; showCursor = true; sleepTimeout = 0; }
	}
	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}
	public static class SystemInfo {
		public static string graphicsDeviceName = "Stand-in";
	}
	public struct LayerMask {
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
	}
}
