// Stand-in for the Unity engine's services: time, input, prefs, application, resources, debug, physics, audio, rendering and immediate GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>A fixed 1/60 s a frame.</summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get; internal set; }
		/// <summary>Counts frames, not the clock.</summary>
		public static float realtimeSinceStartup { get { return Engine.FrameCount / 60f; } }
	}

	/// <summary>
	/// Five keys only, numbered 0 to 4, unlike Unity's KeyCode, where these names carry other
	/// numbers.
	/// </summary>
	public enum KeyCode { None, Space, Escape, Return, Mouse0 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
		public static bool GetKey(KeyCode key) { return Engine.keysHeld.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable sizes, unlike Unity, where Screen.width and height are read-only and
		/// follow the real display.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	/// <summary>
	/// Ints, floats and strings, kept in the file the host names (none: in memory only).
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>Host side: starts from the file's saved values, or empty when there is none.</summary>
		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts.Length < 3) continue;
				string text = string.Join("\t", parts.Skip(2));
				if (parts[0] == "i") values[parts[1]] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[parts[1]] = float.Parse(text, CultureInfo.InvariantCulture);
				else values[parts[1]] = text;
			}
		}

		public static void Save()
		{
			if (file == null) return;
			File.WriteAllLines(file, values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		/// <summary>
		/// Builds the scene the host registered under that name a second later, drops the old one and
		/// sends OnLevelWasLoaded.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevelAsync(name); }
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Only prints the address, unlike Unity, which opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("Open URL: " + url); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>
	/// Loads the files of src/Resources, which the build embeds in the assembly.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			Assembly assembly = typeof(Resources).Assembly;
			string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith("Resources/" + path + ".", StringComparison.Ordinal));
			if (resource == null) return null;
			using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resource))) {
				// Every found resource comes back as a TextAsset holding its whole text, unlike
				// Unity, which gives the asset's own type, such as a prefab or texture.
				return new TextAsset { name = path, text = reader.ReadToEnd() };
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
		public static void LogError(object message) { Engine.Print("Error: " + message); }
	}

	public class Collider : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 boxCenter;
		[SerializeField] Vector3 boxSize = Vector3.one;

		public Vector3 center { get { return boxCenter; } set { boxCenter = value; } }
		public Vector3 size { get { return boxSize; } set { boxSize = value; } }

		/// <summary>World box: honours the object's scale.</summary>
		public override Bounds bounds {
			get {
				// Rotation is left out: the box is only scaled and moved, unlike Unity, whose
				// bounds enclose the rotated box.
				Vector3 s = transform.lossyScale;
				Vector3 scaled = Vector3.Scale(boxSize, s);
				return new Bounds(transform.position + Vector3.Scale(boxCenter, s), new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z)));
			}
		}
	}

	public static class Physics
	{
		/// <summary>Along z only: hits a live collider whose box holds the origin's x and y.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Engine.Raycast(origin); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets a flag, and nothing is heard. isPlaying stays true until Pause or Stop, unlike
		/// Unity, where it turns false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }

		/// <summary>Nothing is heard here; the last clip played is kept.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { LastClip = clip; }
		public static AudioClip LastClip { get; internal set; }
	}

	public class AudioReverbFilter : Behaviour { }

	public class Material
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
	}

	public class Renderer : Component
	{
		/// <summary>
		/// Each renderer gets its own new material, so setting a float on one changes no other,
		/// unlike Unity, where renderers using the same material asset share it.
		/// </summary>
		public Material sharedMaterial = new Material();
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public enum EventType { mouseDown, mouseUp, mouseDrag, Repaint }

	public class Event
	{
		public static Event current { get; internal set; }

		public EventType type;
		public int button;
		public Vector2 mousePosition;
		public bool isMouse { get { return type != EventType.Repaint; } }
	}

	/// <summary>
	/// Records what is drawn in the repaint pass; a button reports the host's tap on its text.
	/// </summary>
	public static class GUILayout
	{
		static bool Drawing { get { return Event.current != null && Event.current.type == EventType.Repaint; } }

		public static void Label(string text) { if (Drawing) Engine.guiDrawing.Add(text); }

		public static bool Button(string text)
		{
			// Answers only in the repaint pass, unlike Unity, whose Button returns true when the
			// mouse is released on it and false during Repaint.
			if (!Drawing) return false;
			Engine.guiDrawing.Add("[" + text + "]");
			if (Engine.pendingGuiTap != text) return false;
			Engine.pendingGuiTap = null;
			return true;
		}

		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal bool done;
	}
}
